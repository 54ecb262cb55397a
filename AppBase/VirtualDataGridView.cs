using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// The tool tip of a cell; the handler sets text and title (no text: no tool tip).
    /// </summary>
    public sealed class ToolTipTextNeededEventArgs : EventArgs
    {
        public ToolTipTextNeededEventArgs(int columnIndex, int rowIndex)
        {
            ColumnIndex = columnIndex;
            RowIndex = rowIndex;
        }

        public int ColumnIndex { get; }

        public int RowIndex { get; }

        public string TooltipText { get; set; }

        public string TooltipTitle { get; set; }
    }

    /// <summary>
    /// A grid over a list the caller keeps: rows are list indices (the caller sets VirtualMode, or
    /// adds its rows). Selection can be kept across a new order of the list, tool tips are asked
    /// for on demand, and the last column can fill the grid's width.
    /// </summary>
    public class VirtualDataGridView : ExDataGridView
    {
        private readonly ToolTip toolTip = new ToolTip { UseAnimation = false, UseFading = false };
        private Point toolTipCell = new Point(-1, -1);
        private bool alwaysFillLastColumn;

        /// <summary>
        /// Asks for the tool tip of the cell under the mouse while <see cref="EnableOnDemandTooltip"/>.
        /// </summary>
        public event EventHandler<ToolTipTextNeededEventArgs> TooltipTextNeeded;

        public VirtualDataGridView()
        {
            ShowCellToolTips = false;
        }

        public bool EnableOnDemandTooltip { get; set; }

        private Point hotCell = new Point(-1, -1);

        /// <summary>
        /// Marks the cell under the mouse with a pale highlight.
        /// </summary>
        public bool CellHighlight { get; set; }

        /// <summary>
        /// Widens the last visible column to the grid's free width.
        /// </summary>
        public bool AlwaysFillLastColumn
        {
            get => alwaysFillLastColumn;
            set
            {
                alwaysFillLastColumn = value;
                fillLastColumn();
            }
        }

        /// <summary>
        /// The list entries of the selected rows in row order; firstIndex is the first selected
        /// row's distance from the top row shown (-1 without selection).
        /// </summary>
        public T[] getSelectedEntries<T>(List<T> list, out int firstIndex)
        {
            var rows = new List<int>();
            foreach (DataGridViewRow row in SelectedRows)
                if (row.Index >= 0 && row.Index < list.Count)
                    rows.Add(row.Index);
            rows.Sort();
            firstIndex = rows.Count > 0 ? rows[0] - Math.Max(0, FirstDisplayedScrollingRowIndex) : -1;
            return rows.ConvertAll(i => list[i]).ToArray();
        }

        /// <summary>
        /// Selects the rows of the given entries in list and scrolls so that the first of them is
        /// firstIndex rows below the top row shown.
        /// </summary>
        public void setSelectedEntries<T>(T[] entries, List<T> list, int firstIndex)
        {
            ClearSelection();
            if (entries == null || entries.Length == 0)
                return;
            var wanted = new HashSet<T>(entries);
            int first = -1;
            for (int i = 0; i < list.Count && i < RowCount; i++)
            {
                if (!wanted.Contains(list[i]))
                    continue;
                if (first < 0)
                {
                    first = i;
                    CurrentCell = Rows[i].Cells[firstVisibleColumn()];
                }
                Rows[i].Selected = true;
            }
            if (first >= 0 && firstIndex >= 0)
                FirstDisplayedScrollingRowIndex = Math.Max(0, first - firstIndex);
        }

        public void setSelectedEntries<T>(T[] entries, List<T> list) => setSelectedEntries(entries, list, -1);

        /// <summary>
        /// Selects only the given row and scrolls it into view.
        /// </summary>
        public void selectSingleRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
                return;
            ClearSelection();
            CurrentCell = Rows[rowIndex].Cells[firstVisibleColumn()];
            Rows[rowIndex].Selected = true;
        }

        private int firstVisibleColumn() => Columns.GetFirstColumn(DataGridViewElementStates.Visible)?.Index ?? 0;

        /// <summary>
        /// Copies the texts of the selected (or all) rows to the clipboard, cells separated by
        /// separator, one row a line.
        /// </summary>
        public void copyToClipboard(bool selectedOnly, char separator = '\t')
        {
            var sb = new StringBuilder();
            var columns = new List<DataGridViewColumn>();
            for (var col = Columns.GetFirstColumn(DataGridViewElementStates.Visible); col != null; col = Columns.GetNextColumn(col, DataGridViewElementStates.Visible, DataGridViewElementStates.None))
                columns.Add(col);
            for (int r = 0; r < RowCount; r++)
            {
                if (selectedOnly && !Rows.SharedRow(r).Selected && !Rows[r].Selected)
                    continue;
                for (int c = 0; c < columns.Count; c++)
                {
                    if (c > 0)
                        sb.Append(separator);
                    sb.Append(getCellText(r, columns[c].Index));
                }
                sb.AppendLine();
            }
            SafeClipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// The text shown in a cell.
        /// </summary>
        protected virtual string getCellText(int rowIndex, int columnIndex) => Rows[rowIndex].Cells[columnIndex].FormattedValue?.ToString() ?? string.Empty;

        protected override void OnCellMouseMove(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseMove(e);
            if (!EnableOnDemandTooltip || TooltipTextNeeded == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= RowCount)
                return;
            var cell = new Point(e.ColumnIndex, e.RowIndex);
            if (cell == toolTipCell)
                return;
            toolTipCell = cell;
            var args = new ToolTipTextNeededEventArgs(e.ColumnIndex, e.RowIndex);
            TooltipTextNeeded(this, args);
            toolTip.ToolTipTitle = args.TooltipTitle ?? string.Empty;
            if (string.IsNullOrEmpty(args.TooltipText))
                toolTip.Hide(this);
            else
            {
                var rect = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                toolTip.Show(args.TooltipText, this, rect.Left + e.X, rect.Bottom + 2, Properties.Settings.Default.ToolTipDelay * 1000);
            }
        }

        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseEnter(e);
            setHotCell(new Point(e.ColumnIndex, e.RowIndex));
        }

        private void setHotCell(Point cell)
        {
            if (!CellHighlight || cell == hotCell)
                return;
            var old = hotCell;
            hotCell = cell;
            if (old.X >= 0 && old.Y >= 0 && old.Y < RowCount)
                InvalidateCell(old.X, old.Y);
            if (cell.X >= 0 && cell.Y >= 0)
                InvalidateCell(cell.X, cell.Y);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (CellHighlight && e.ColumnIndex == hotCell.X && e.RowIndex == hotCell.Y && e.RowIndex >= 0)
                e.CellStyle.BackColor = ControlPaint.LightLight(SystemColors.Highlight);
            base.OnCellPainting(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            setHotCell(new Point(-1, -1));
            toolTipCell = new Point(-1, -1);
            toolTip.Hide(this);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            fillLastColumn();
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            if (e.Column != Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None))
                fillLastColumn();
        }

        private bool filling;

        private void fillLastColumn()
        {
            if (!alwaysFillLastColumn || filling)
                return;
            var last = Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
            if (last == null || last.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                return;
            int others = RowHeadersVisible ? RowHeadersWidth : 0;
            foreach (DataGridViewColumn col in Columns)
                if (col.Visible && col != last)
                    others += col.Width;
            int free = ClientSize.Width - others - (VerticalScrollBar.Visible ? VerticalScrollBar.Width : 0) - 2;
            filling = true;
            last.Width = Math.Max(last.MinimumWidth, free);
            filling = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A row of an owner-drawn grid: it gives each cell's text and paint data.
    /// </summary>
    public interface IDataGridViewRowData
    {
        void getText(int column, ref string text);

        void getCellPaintData(int column, out string text, out Image image, out Color foreColor, out Color backColor);
    }

    /// <summary>
    /// A row with a check box in the grid's first column.
    /// </summary>
    public interface IDataGridViewRowDataChecked
    {
        bool IsChecked { get; }

        void SetChecked(bool value);
    }

    /// <summary>
    /// A virtual grid that draws its rows from a list of <see cref="IDataGridViewRowData"/>:
    /// text, image and colours per cell, a check box in the first column for checked rows, and
    /// the parts matching <see cref="SearchPattern"/> marked. A click on a header sorts the list by
    /// that column's text (sort mode Programmatic).
    /// </summary>
    public class VirtualDataGridViewOwnerDraw<T> : VirtualDataGridView where T : IDataGridViewRowData
    {
        private int sortColumn = -1;
        private SortOrder sortOrder = SortOrder.None;

        public VirtualDataGridViewOwnerDraw(List<T> rowData)
        {
            RowData = rowData;
        }

        /// <summary>
        /// The rows; the caller keeps it and sets RowCount after changing it.
        /// </summary>
        public List<T> RowData { get; }

        /// <summary>
        /// Text to mark in the cells (case-insensitive); null or empty marks nothing.
        /// </summary>
        public string SearchPattern { get; set; }

        /// <summary>
        /// True marks the pattern anywhere in a text, false only at its start.
        /// </summary>
        public bool SearchModeContainsOnly { get; set; }

        public T[] getSelectedEntries(out int firstIndex) => getSelectedEntries(RowData, out firstIndex);

        /// <summary>
        /// Sets a column's preferred width to its widest text (header included); a handler for
        /// <see cref="FilteredTextBoxColumn.PreferredWidthNeeded"/>.
        /// </summary>
        public void colPreferredWidthNeeded(object sender, FilteredTextBoxColumn.DataGridViewPreferredWidthArgs e)
        {
            int width = TextRenderer.MeasureText(Columns[e.ColumnIndex].HeaderText ?? string.Empty, ColumnHeadersDefaultCellStyle.Font ?? Font).Width + ColumnHeadersHeight;
            foreach (var row in RowData)
            {
                string text = null;
                row.getText(e.ColumnIndex, ref text);
                width = Math.Max(width, TextRenderer.MeasureText(text ?? string.Empty, Font).Width + 8);
            }
            if (e.ColumnIndex == 0 && typeof(IDataGridViewRowDataChecked).IsAssignableFrom(typeof(T)))
                width += RowTemplate.Height;
            e.Width = width;
        }

        protected override string getCellText(int rowIndex, int columnIndex)
        {
            string text = null;
            if (rowIndex < RowData.Count)
                RowData[rowIndex].getText(columnIndex, ref text);
            return text ?? string.Empty;
        }

        /// <summary>
        /// Sorts the rows by the texts of a column; again on the same column reverses the order.
        /// </summary>
        public void sortByColumn(int columnIndex)
        {
            sortOrder = columnIndex == sortColumn && sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            sortColumn = columnIndex;
            var comparer = StringComparer.CurrentCultureIgnoreCase;
            int sign = sortOrder == SortOrder.Descending ? -1 : 1;
            var selected = getSelectedEntries(RowData, out int first);
            var keyed = RowData.ConvertAll(r =>
            {
                string text = null;
                r.getText(columnIndex, ref text);
                return new KeyValuePair<string, T>(text ?? string.Empty, r);
            });
            // A stable sort keeps rows with equal texts in their order.
            var order = new List<int>(keyed.Count);
            for (int i = 0; i < keyed.Count; i++)
                order.Add(i);
            order.Sort((a, b) =>
            {
                int c = sign * comparer.Compare(keyed[a].Key, keyed[b].Key);
                return c != 0 ? c : a.CompareTo(b);
            });
            RowData.Clear();
            foreach (int i in order)
                RowData.Add(keyed[i].Value);
            foreach (DataGridViewColumn col in Columns)
                col.HeaderCell.SortGlyphDirection = col.Index == columnIndex ? sortOrder : SortOrder.None;
            Invalidate();
            setSelectedEntries(selected, RowData, first);
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            var col = Columns[e.ColumnIndex];
            bool onFilterButton = col.HeaderCell is FilteredHeaderCell && e.X > col.Width - col.HeaderCell.Size.Height;
            if (e.Button == MouseButtons.Left && !onFilterButton && col.SortMode == DataGridViewColumnSortMode.Programmatic)
                sortByColumn(e.ColumnIndex);
            base.OnColumnHeaderMouseClick(e);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            e.Value = getCellText(e.RowIndex, e.ColumnIndex);
            base.OnCellValueNeeded(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.Handled || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= RowData.Count)
                return;
            var row = RowData[e.RowIndex];
            row.getCellPaintData(e.ColumnIndex, out string text, out Image image, out Color fore, out Color back);
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            var bounds = e.CellBounds;
            using (var brush = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : back.IsEmpty ? e.CellStyle.BackColor : back))
                e.Graphics.FillRectangle(brush, bounds);
            var content = new Rectangle(bounds.Left + 2, bounds.Top, bounds.Width - 4, bounds.Height);
            if (e.ColumnIndex == 0 && row is IDataGridViewRowDataChecked check)
            {
                int size = Math.Min(13, bounds.Height - 2);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(content.Left + (bounds.Height - size) / 2, bounds.Top + (bounds.Height - size) / 2),
                    check.IsChecked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                content = new Rectangle(content.Left + bounds.Height, content.Top, content.Width - bounds.Height, content.Height);
            }
            if (image != null)
            {
                e.Graphics.DrawImage(image, content.Left, content.Top + (content.Height - image.Height) / 2, image.Width, image.Height);
                content = new Rectangle(content.Left + image.Width + 2, content.Top, content.Width - image.Width - 2, content.Height);
            }
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | alignment(e.CellStyle.Alignment);
            if (!string.IsNullOrEmpty(SearchPattern) && !string.IsNullOrEmpty(text))
            {
                int at = text.IndexOf(SearchPattern, StringComparison.CurrentCultureIgnoreCase);
                if ((at == 0 || at > 0 && SearchModeContainsOnly) && (flags & (TextFormatFlags.Right | TextFormatFlags.HorizontalCenter)) == 0)
                {
                    int left = TextRenderer.MeasureText(e.Graphics, text.Substring(0, at), e.CellStyle.Font, content.Size, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix).Width;
                    int width = TextRenderer.MeasureText(e.Graphics, text.Substring(at, SearchPattern.Length), e.CellStyle.Font, content.Size, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix).Width;
                    e.Graphics.FillRectangle(Brushes.Yellow, content.Left + left + 2, content.Top + 2, width, content.Height - 4);
                }
            }
            TextRenderer.DrawText(e.Graphics, text, e.CellStyle.Font, content, selected ? e.CellStyle.SelectionForeColor : fore.IsEmpty ? e.CellStyle.ForeColor : fore, flags);
            e.Paint(bounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.Focus);
            e.Handled = true;
        }

        private static TextFormatFlags alignment(DataGridViewContentAlignment align)
        {
            switch (align)
            {
                case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    return TextFormatFlags.Right;
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    return TextFormatFlags.HorizontalCenter;
                default:
                    return TextFormatFlags.Left;
            }
        }
    }
}
