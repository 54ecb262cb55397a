using System.Collections.Generic;
using System.Windows.Forms;

sealed partial class SignalListForm
{
    /// <summary>
    /// The sortable columns (added with their stored configuration) and the sort state: a click
    /// on the sorted column turns the direction, a click on another sorts it ascending.
    /// </summary>
    private sealed partial class RowComparer
    {
        readonly HashSet<int> mSortable = new HashSet<int>();

        internal void Add(int col, AppBase.DataGridViewColConf conf)
        {
            mSortable.Add(col);
            mDataGridView.Columns[col].SortMode = DataGridViewColumnSortMode.Programmatic;
        }

        /// <summary>The current direction, shown as the glyph of the sorted column.</summary>
        internal SortOrder AddOrSet()
        {
            return mDataGridViewSortDir;
        }

        internal SortOrder AddOrSet(int col)
        {
            if (!mSortable.Contains(col))
                return mDataGridViewSortDir;
            if (col == mDataGridViewSortCol)
                mDataGridViewSortDir = mDataGridViewSortDir == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                mDataGridView.Columns[mDataGridViewSortCol].HeaderCell.SortGlyphDirection = SortOrder.None;
                mDataGridViewSortCol = col;
                mDataGridViewSortDir = SortOrder.Ascending;
            }
            return mDataGridView.Columns[col].HeaderCell.SortGlyphDirection = mDataGridViewSortDir;
        }
    }
}
