// The rest of CalibrationView (CalibrationView.cs): the grid's columns, the row sorter's state and
// which editors the detail panel shows.
using System.Collections.Generic;
using System.Windows.Forms;
using AppBase;

sealed partial class CalibrationView
{
    /// <summary>
    /// The grid's columns, in grid order.
    /// </summary>
    enum ColumnKind
    {
        Type,
        Name,
        Value,
        Unit,
    }

    sealed partial class RowSorter
    {
        readonly HashSet<int> m_Sortable = new HashSet<int>();

        /// <summary>
        /// A visible configured column sorts on a header click.
        /// </summary>
        internal void SetSortableColumnIdx(int columnIndex, DataGridViewColConf conf)
        {
            if (conf == null || conf.Visible)
                m_Sortable.Add(columnIndex);
        }

        /// <summary>
        /// Sorts by the column, ascending first; again on the same column reverses the order.
        /// </summary>
        internal void ToggleSortColumn(int columnIndex)
        {
            if (!m_Sortable.Contains(columnIndex))
                return;
            m_SortOrder = columnIndex == m_SortColumn && m_SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            m_SortColumn = columnIndex;
        }

        internal int GetSortColumn() { return m_SortColumn; }

        internal SortOrder GetSortOrder() { return m_SortOrder; }
    }

    sealed partial class DetailPanel
    {
        /// <summary>
        /// Shows only the given editors (null: none) of the splitter's panels.
        /// </summary>
        internal void CreateCtrlList(List<Control> controls)
        {
            foreach (Control c in detailSplitter.Panel1.Controls)
                c.Visible = controls != null && controls.Contains(c);
            foreach (Control c in detailSplitter.Panel2.Controls)
                c.Visible = controls != null && controls.Contains(c);
            detailSplitter.Visible = controls != null && controls.Count > 0;
        }

        /// <summary>
        /// The time slider serves the chart of a connected master only.
        /// </summary>
        internal void UpdateStatus(bravelia.Comm.CommMaster master)
        {
            rangeSlider.Visible = chart.Visible && master.Connected;
        }
    }
}
