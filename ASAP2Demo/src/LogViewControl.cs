/*
 * A base user control for log grids: ConfigureGrid makes a read-only, virtual-mode,
 * full-row-select grid and gives it the stored log font or an 8-point monospaced default. The font
 * lives in the shared settings, so Ctrl+mouse wheel writes a new font there and the
 * PropertyChanged handler pushes it back into the grid from GetDataGridView and resets row
 * heights. Subclasses supply the grid and the refresh hooks. ScrollToLastRow keeps the view on the
 * newest row while the current cell sits on the last row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.Properties;

class LogViewControl : UserControl
{
    static internal Double DefaultFontSize;

    public LogViewControl()
    {
        Settings.Default.PropertyChanged += Default_PropertyChanged;
    }
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        if (DesignMode)
            return;

        // Applies the stored font once the handle exists; in the designer the settings are not
        // read.
        Default_PropertyChanged(this, new PropertyChangedEventArgs("ViewLogFont"));
    }
    void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "ViewLogFont")
        {
            // Only a size change is applied, so equal sizes skip the row height update. With no
            // stored font the grid keeps the one ConfigureGrid gave it.
            if (Settings.Default.ViewLogFont == null || GetDataGridView().Font.Size == Settings.Default.ViewLogFont.Size) return;

            this.GetDataGridView().Font = Settings.Default.ViewLogFont;
            // Row height follows the font height so rows fit the text; UpdateRowHeights lets the
            // subclass resize rows already shown.
            this.GetDataGridView().RowTemplate.Height = Settings.Default.ViewLogFont.Height;
            UpdateRowHeights();
        }
    }

    protected void ConfigureGrid(VirtualDataGridView dgv)
    {
        EnsureColumnsVisible(dgv);

        dgv.VirtualMode = dgv.AllowUserToOrderColumns = true;
        dgv.AllowUserToAddRows = dgv.AllowUserToDeleteRows = dgv.AllowUserToResizeRows = false;
        dgv.BackgroundColor = SystemColors.Window;
        dgv.BorderStyle = BorderStyle.None;
        dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
        dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgv.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        dgv.EditMode = DataGridViewEditMode.EditProgrammatically;
        dgv.EnableHeadersVisualStyles = true;
        dgv.MultiSelect = dgv.RowHeadersVisible = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.ShowCellErrors = dgv.ShowEditingIcon = dgv.ShowRowErrors = false;
        dgv.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        dgv.ReadOnly = dgv.StandardEnter = dgv.StandardTab = true;
        dgv.Dock = DockStyle.Fill;


        dgv.AlwaysFillLastColumn = true;
        // A filter change from the grid leads to SetGridSuspended(true), a refresh of the complete
        // view.
        dgv.FilterUpdate += (sender, e) => clBtFilter_Click(sender, e);

        dgv.Font = Settings.Default.ViewLogFont == null ? AppBase.Extensions.getMonospcedFont(8) : Settings.Default.ViewLogFont;
        dgv.PreviewKeyDown += dataGridView_PreviewKeyDown;
        dgv.MouseWheel += dataGridView_MouseWheel;

        dgv.RowTemplate.Height = dgv.Font.Height;
    }
    protected override void Dispose(bool disposing)
    {
        // Settings.Default is static, so without this the control would stay subscribed after
        // disposal.
        Settings.Default.PropertyChanged -= Default_PropertyChanged;
        base.Dispose(disposing);
    }
    private void clBtFilter_Click(object sender, EventArgs e)
    {
        SetGridSuspended(true);
    }

    internal virtual void ApplyLayout() { }
    internal virtual void OnViewRefresh(object sender, EventArgs e) { }
    internal virtual void OnContentReset() {}
    internal virtual void UpdateRowHeights() { }
    /// <summary>
    /// Subclasses return the grid that the font and scrolling code act on; the base returns null.
    /// </summary>
    internal virtual DataGridView GetDataGridView() { return null; }
    protected virtual void SetGridSuspended(Boolean refreshCompleteView) { }

    void dataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        if (e.KeyData == Keys.Escape)
        {
            (TopLevelControl as Form)?.Close();
        }

    }
    void dataGridView_MouseWheel(object sender, MouseEventArgs e)
    {
        if (GetDataGridView() == null) return;
        if (GetDataGridView().Focused && (ModifierKeys & Keys.Control) > 0)
        {
            // Each Ctrl+wheel notch steps the size by one point within 6 to 72: at 8 pt a negative
            // Delta gives 7 pt, and at 6 pt it does nothing. Setting the property raises
            // PropertyChanged, which applies the font.
            if (e.Delta < 0 && GetDataGridView().Font.Size > 6 || e.Delta > 0 && GetDataGridView().Font.Size < 72)
                Settings.Default.ViewLogFont = new Font(GetDataGridView().Font.FontFamily, e.Delta < 0 ? GetDataGridView().Font.Size - 1 : GetDataGridView().Font.Size + 1);
        }
    }

    static internal void EnsureColumnsVisible(VirtualDataGridView dgv)
    {
        Int32 i = 0;
        foreach (DataGridViewColumn col in dgv.Columns)
            if (!col.Visible) ++i;

        // Only when every column is hidden are all shown again: 3 of 3 hidden makes all visible, 2
        // of 3 leaves them as they are.
        if (i < dgv.Columns.Count) return;

        foreach (DataGridViewColumn col in dgv.Columns)
            col.Visible = true;
    }

    protected internal void ScrollToLastRow<T>(LogViewControl tview, VirtualDataGridViewOwnerDraw<T> dvRf) where T : IDataGridViewRowData
    {
        // Skipped while a mouse button is held so scrolling does not interfere with a drag or
        // selection.
        if (MouseButtons > 0) return;

        // No current cell counts as being at the end; the column is kept so the jump stays in the
        // same column.
        Boolean curLast = dvRf.CurrentCell == null;
        Int32 iColonne = 0;

        if (!curLast)
        {
            curLast = dvRf.CurrentCell.RowIndex == dvRf.RowData.Count - 1;
            iColonne = dvRf.CurrentCell.ColumnIndex;
        }

        // The position is read before this refresh, so the last-row test uses the row count from
        // before it.
        tview.SetGridSuspended(false);

        if (curLast && dvRf.RowData.Count > 0)
        {
            try
            {
                dvRf.CurrentCell = dvRf.Rows[dvRf.RowData.Count - 1].Cells[iColonne];
                dvRf.FirstDisplayedScrollingColumnIndex = iColonne;
                // Puts the last row at the bottom: 100 rows with 20 fully shown gives 80. Errors
                // from setting the cell or scroll index are ignored.
                dvRf.FirstDisplayedScrollingRowIndex = dvRf.RowCount - dvRf.DisplayedRowCount(true);
            }
            catch { }
        }
    }
}
