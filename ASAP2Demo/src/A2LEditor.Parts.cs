// The rest of SyncPage (A2LEditor.cs): the row's update and check state, and the comparer's sort state.
using System.Drawing;
using System.Windows.Forms;

partial class SyncPage {
    sealed partial class RowData {
        bool isChecked;

        public bravelia.Symbols.UpdateData Item => ctItem;

        public bool IsChecked => isChecked;

        public void SetChecked(bool value) => isChecked = value;

        public void getCellPaintData(int column, out string text, out Image image, out Color foreColor, out Color backColor) {
            text = null;
            getText(column, ref text);
            image = null;
            backColor = Color.Empty;
            foreColor = SystemColors.WindowText;
        }//getCellPaintData
    }//RowData

    sealed partial class RowComparer {
        internal int SortedColumnIndex => mSortedColumnIndex;

        internal SortOrder CurrentSortOrder => mOrder;

        /// <summary>
        /// A second call on the same column reverses the order.
        /// </summary>
        internal void SortColumn(int column) {
            mOrder = (column == mSortedColumnIndex && mOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            mSortedColumnIndex = column;
        }//SortColumn
    }//RowComparer
}//SyncPage
