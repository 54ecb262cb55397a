using System.Collections.Generic;
using System.Windows.Forms;
using AppBase;
using bravelia.Comm;
using bravelia.VaMEditor.Controls;
using Settings = ASAP2Demo.Properties.Settings;

sealed partial class CalibrationView
{
    /// <summary>
    /// The grid's columns in their order.
    /// </summary>
    enum ColumnKind { Type, Name, Value, Unit }

    sealed partial class RowSorter
    {
        /// <summary>
        /// The column at idx sorts by a header click.
        /// </summary>
        internal void SetSortableColumnIdx(int idx, DataGridViewColConf conf)
        {
            m_Grid.Columns[idx].SortMode = DataGridViewColumnSortMode.Programmatic;
        }

        /// <summary>
        /// A click on the sorted column reverses the order; another sortable column sorts
        /// ascending.
        /// </summary>
        internal void ToggleSortColumn(int idx)
        {
            if (m_Grid.Columns[idx].SortMode != DataGridViewColumnSortMode.Programmatic)
                return;
            if (idx == m_SortColumn)
                m_SortOrder = m_SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                m_SortColumn = idx;
                m_SortOrder = SortOrder.Ascending;
            }
        }

        internal int GetSortColumn() => m_SortColumn;

        internal SortOrder GetSortOrder() => m_SortOrder;
    }

    sealed partial class DetailPanel
    {
        /// <summary>
        /// Shows only the given editors (none for null); the range slider belongs to the chart.
        /// </summary>
        internal void CreateCtrlList(List<Control> ctrls)
        {
            foreach (Control c in new Control[] { chart, asciiCtrl, compuTabCtrl, bitmaskCtrl, valueCtrl, multiValueGL, multiValueCtrl })
                c.Visible = ctrls?.Contains(c) == true;
            rangeSlider.Visible = chart.Visible;
            detailSplitter.Panel1Collapsed = false;
            detailSplitter.Panel2Collapsed = !multiValueCtrl.Visible;
        }

        /// <summary>
        /// While measuring online only vertical pan is allowed; offline, time can also be panned
        /// and zoomed.
        /// </summary>
        internal void UpdateStatus(CommMaster master)
        {
            rangeSlider.AllowedPan = master.Connected && Settings.Default.OnlineMeasuring ? PanType.Y : PanType.Y | PanType.X | PanType.Zoom;
        }
    }
}
