using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// The values offered in a column's filter list: key (sorts the list) to shown text.
    /// </summary>
    public sealed class FilterContentEventArgs : EventArgs
    {
        public FilterContentEventArgs(int colIndex)
        {
            ColIndex = colIndex;
        }

        public int ColIndex { get; }

        public Dictionary<object, string> FilterContents { get; } = new Dictionary<object, string>();
    }

    /// <summary>
    /// A data grid whose column layout goes to and from <see cref="DataGridViewColConf"/>
    /// settings, with column filters in the headers (<see cref="FilteredHeaderCell"/>), and key
    /// and wheel input forwarded from other controls.
    /// </summary>
    public class ExDataGridView : DataGridView
    {
        /// <summary>
        /// Asks for the values of a column's filter list.
        /// </summary>
        public event EventHandler<FilterContentEventArgs> GetFilterContents;

        /// <summary>
        /// Raised when the user changed a column's filter (the column's Tag holds it).
        /// </summary>
        public event EventHandler FilterUpdate;

        public ExDataGridView()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// How a column is sized when the user double-clicks its divider.
        /// </summary>
        public DataGridViewAutoSizeColumnMode AutoSizeModeOnDividerClick { get; set; } = DataGridViewAutoSizeColumnMode.AllCells;

        /// <summary>
        /// True lets Enter go to the form (its accept button) instead of moving to the next row.
        /// </summary>
        public bool StandardEnter { get; set; }

        protected override void OnColumnDividerDoubleClick(DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            base.OnColumnDividerDoubleClick(e);
            if (e.Handled || e.ColumnIndex < 0)
                return;
            AutoResizeColumn(e.ColumnIndex, AutoSizeModeOnDividerClick);
            e.Handled = true;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (StandardEnter && keyData == Keys.Enter)
            {
                var accept = FindForm()?.AcceptButton;
                if (accept == null)
                    return false;
                accept.PerformClick();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (StandardEnter && e.KeyData == Keys.Enter)
                return ProcessDialogKey(e.KeyData);
            return base.ProcessDataGridViewKey(e);
        }

        /// <summary>
        /// Sets width, position and visibility of col as conf keeps them; null leaves it alone.
        /// </summary>
        public static void setColConf(DataGridViewColumn col, DataGridViewColConf conf)
        {
            if (conf == null)
                return;
            if (conf.Width > 0)
                col.Width = conf.Width;
            col.Visible = conf.Visible;
            if (col.DataGridView != null && conf.DisplayIndex >= 0 && conf.DisplayIndex < col.DataGridView.Columns.Count)
                col.DisplayIndex = conf.DisplayIndex;
        }

        /// <summary>
        /// The layout of col to keep in the settings.
        /// </summary>
        public static DataGridViewColConf getColConf(DataGridViewColumn col) => new DataGridViewColConf(col);

        /// <summary>
        /// Handles a key message another control received as if the grid had it, e.g. to move
        /// through the rows while a search box keeps the focus.
        /// </summary>
        public bool processKey(ref Message msg)
        {
            var keyData = (Keys)(int)(long)msg.WParam | ModifierKeys;
            return ProcessDataGridViewKey(new KeyEventArgs(keyData));
        }

        /// <summary>
        /// Scrolls the grid by the wheel turn another control received.
        /// </summary>
        public void onMouseWheel(MouseEventArgs e)
        {
            if (RowCount == 0 || FirstDisplayedScrollingRowIndex < 0)
                return;
            int lines = -e.Delta * SystemInformation.MouseWheelScrollLines / 120;
            FirstDisplayedScrollingRowIndex = Math.Max(0, Math.Min(RowCount - 1, FirstDisplayedScrollingRowIndex + lines));
        }

        /// <summary>
        /// Hides the rows with the given texts of column colIndex (none: no filter) and raises
        /// <see cref="FilterUpdate"/>.
        /// </summary>
        public void setFilter(int colIndex, ICollection<string> hiddenTexts)
        {
            Columns[colIndex].Tag = hiddenTexts != null && hiddenTexts.Count > 0 ? new HashSet<string>(hiddenTexts) : null;
            InvalidateCell(Columns[colIndex].HeaderCell);
            FilterUpdate?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the filter list of a column below its header: every value the column holds,
        /// checked when shown.
        /// </summary>
        internal void showFilter(int colIndex)
        {
            var args = new FilterContentEventArgs(colIndex);
            GetFilterContents?.Invoke(this, args);
            var keys = new List<object>(args.FilterContents.Keys);
            keys.Sort(Comparer<object>.Default);
            var hidden = Columns[colIndex].Tag as HashSet<string>;
            var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None, IntegralHeight = false, Width = Math.Max(150, Columns[colIndex].Width) };
            foreach (var key in keys)
            {
                var text = args.FilterContents[key] ?? string.Empty;
                list.Items.Add(text, hidden == null || !hidden.Contains(text));
            }
            list.Height = Math.Min(300, Math.Max(1, list.Items.Count) * Math.Max(list.ItemHeight, list.Font.Height + 6) + 4);
            var host = new ToolStripControlHost(list) { AutoSize = false, Size = list.Size };
            var drop = new ToolStripDropDown { Padding = Padding.Empty };
            drop.Items.Add(host);
            drop.Closed += (s, e) =>
            {
                var texts = new List<string>();
                for (int i = 0; i < list.Items.Count; i++)
                    if (!list.GetItemChecked(i))
                        texts.Add((string)list.Items[i]);
                if (!(hidden == null && texts.Count == 0) && !(hidden != null && hidden.SetEquals(texts)))
                    setFilter(colIndex, texts);
            };
            var rect = GetCellDisplayRectangle(colIndex, -1, false);
            drop.Show(this, new Point(rect.Left, rect.Bottom));
        }
    }

    /// <summary>
    /// A column header with a filter button at its right end, a square as wide as the header is
    /// tall. The button shows the column's filter list; it is drawn filled while a filter is set.
    /// </summary>
    public class FilteredHeaderCell : DataGridViewColumnHeaderCell
    {
        private bool filterEnabled => !(OwningColumn is FilteredTextBoxColumn col) || col.Enabled;

        internal Rectangle buttonBounds(Rectangle cellBounds) =>
            new Rectangle(cellBounds.Right - cellBounds.Height, cellBounds.Top, cellBounds.Height, cellBounds.Height);

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (!filterEnabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // The text and sort glyph take the cell without the button.
            var b = buttonBounds(cellBounds);
            base.Paint(graphics, clipBounds, new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - b.Width, cellBounds.Height), rowIndex, dataGridViewElementState,
                value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            using (var back = new SolidBrush(cellStyle.BackColor))
                graphics.FillRectangle(back, b);
            graphics.DrawLine(SystemPens.ControlDark, b.Left, b.Top + 3, b.Left, b.Bottom - 4);
            graphics.DrawLine(SystemPens.ControlDark, b.Left, b.Bottom - 1, b.Right, b.Bottom - 1);
            int cx = b.Left + b.Width / 2, cy = b.Top + b.Height / 2;
            var arrow = new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
            if (OwningColumn?.Tag != null)
                graphics.FillPolygon(SystemBrushes.Highlight, arrow);
            else
                graphics.DrawPolygon(SystemPens.ControlDarkDark, arrow);
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (filterEnabled && e.Button == MouseButtons.Left && DataGridView is ExDataGridView grid
                && e.X > OwningColumn.Width - Size.Height)
                grid.showFilter(e.ColumnIndex);
        }
    }

    /// <summary>
    /// A text column with a filter in its header (while <see cref="Enabled"/>); the column's Tag
    /// holds the texts filtered out. In a virtual grid its preferred width is asked for through
    /// <see cref="PreferredWidthNeeded"/>.
    /// </summary>
    public class FilteredTextBoxColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// The width a column needs; Width starts with the width of the header.
        /// </summary>
        public sealed class DataGridViewPreferredWidthArgs : EventArgs
        {
            public DataGridViewPreferredWidthArgs(int columnIndex, int width, DataGridViewAutoSizeColumnMode mode = DataGridViewAutoSizeColumnMode.AllCells)
            {
                ColumnIndex = columnIndex;
                Width = width;
                Mode = mode;
            }

            /// <summary>
            /// Which cells the width is measured over.
            /// </summary>
            public DataGridViewAutoSizeColumnMode Mode { get; }

            public int ColumnIndex { get; }

            public int Width { get; set; }
        }

        public event EventHandler<DataGridViewPreferredWidthArgs> PreferredWidthNeeded;

        public FilteredTextBoxColumn()
        {
            DefaultHeaderCellType = typeof(FilteredHeaderCell);
            HeaderCell = new FilteredHeaderCell();
        }

        /// <summary>
        /// Whether the header shows the filter button.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// True if text is filtered out.
        /// </summary>
        public bool isFiltered(string text) => Tag is HashSet<string> hidden && hidden.Contains(text ?? string.Empty);

        public override int GetPreferredWidth(DataGridViewAutoSizeColumnMode autoSizeColumnMode, bool fixedHeight)
        {
            int width = base.GetPreferredWidth(autoSizeColumnMode, fixedHeight);
            if (PreferredWidthNeeded == null)
                return width;
            var args = new DataGridViewPreferredWidthArgs(Index, width, autoSizeColumnMode);
            PreferredWidthNeeded(this, args);
            return args.Width;
        }
    }

    /// <summary>
    /// A filtered column whose cells show a check box before their text, for rows that are
    /// <see cref="IDataGridViewRowDataChecked"/>; the owner-drawn grid draws it, the grid's owner
    /// toggles it on a click.
    /// </summary>
    public class FilteredCheckBoxColumn : FilteredTextBoxColumn
    {
    }
}
