/*
 * Shows every signal of a DBC file as a flat, sortable, virtual grid with live values, plus a
 * bit-layout panel for the selected signal. PopulateRows walks sources, messages and signals,
 * optionally filtered, into the shared signalRows list, and the virtual grid reads that list by
 * row index through SignalRow.getText. Selecting a row pushes the signal to the property grid and
 * to the bitmask control; RefreshValues is then expected to be called repeatedly to repaint the
 * value and time columns and overlay the current raw bits. Column layout and the font live in
 * application settings: they are restored in the constructor, saved in Dispose, and the form
 * reacts to setting changes while it is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;
using bravelia.ASAP2;
using WeifenLuo.WinFormsUI.Docking;
using bravelia.DBC;
using bravelia.VaMEditor;
using bravelia.VaMEditor.Controls;
using AppBase;

sealed partial class SignalListForm : DockContent
{
    /// <summary>
    /// Data source for all rows; its NameChanged event is subscribed here and removed again in
    /// Dispose.
    /// </summary>
    DBCFile mDBCFile;
    /// <summary>
    /// Virtual grid built over signalRows, so grid row i always shows signalRows[i]; any reorder of
    /// the list must be followed by a refresh.
    /// </summary>
    internal VirtualDataGridViewOwnerDraw<SignalRow> grid;
    /// <summary>
    /// Backing list shared with the grid; selection handlers index into it directly with grid row
    /// numbers.
    /// </summary>
    internal List<SignalRow> signalRows;
    /// <summary>
    /// Comparer used to re-sort signalRows when a column header cell is double-clicked.
    /// </summary>
    RowComparer mDataGridViewFilter;
    IContainer components;
    /// <summary>
    /// Bit-layout view in the lower split panel, fed from the selected signal's mask, start bit and
    /// live raw value.
    /// </summary>
    internal BitmaskCtrl bitmask;
    private System.Windows.Forms.ToolTip mTooltip;
    private System.Windows.Forms.ContextMenuStrip mCtxSignal;
    private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem mShowSignalProps;
    internal System.Windows.Forms.SplitContainer splitter;

    private SignalListForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The grid is created here rather than in the designer because it is generic over SignalRow
    /// and bound to the signalRows list.
    /// </summary>
    internal SignalListForm(DBCFile f) : this()
    {
        mDBCFile = f;
        mDBCFile.NameChanged += new EventHandler(DBCFile_NameChanged);
        Icon = global::ASAP2Demo.Properties.Resources.doc;
        mTooltip.SetToolTip(bitmask, ASAP2Demo.Properties.Resources.strTTBMLegend);
        refreshToolStripMenuItem.Image = AppBase.Properties.Resources.Refresh;

        signalRows = new List<SignalRow>();
        grid = new VirtualDataGridViewOwnerDraw<SignalRow>(signalRows);

        grid.SuspendLayout();
        // Six columns in a fixed order (source, message, signal, value, unit, time); getText,
        // RowComparer and the saved settings all rely on these indices.
        grid.Columns.AddRange(
          new System.Windows.Forms.DataGridViewColumn[] { 
      new AppBase.FilteredTextBoxColumn(),
      new AppBase.FilteredTextBoxColumn(),
      new AppBase.FilteredTextBoxColumn(),
      new AppBase.FilteredTextBoxColumn(),
      new AppBase.FilteredTextBoxColumn(),
      new AppBase.FilteredTextBoxColumn()});

        int ic;
        AppBase.FilteredTextBoxColumn c;
        for (ic = 0; ic < grid.Columns.Count; ic++)
        {
            c = (AppBase.FilteredTextBoxColumn)grid.Columns[ic];
            c.HeaderCell.Style.WrapMode = c.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
            c.PreferredWidthNeeded += new EventHandler<AppBase.FilteredTextBoxColumn.DataGridViewPreferredWidthArgs>(c_PreferredWidthNeeded);
            // Columns are created disabled, and each asks c_PreferredWidthNeeded for its width
            // instead of measuring itself.
            c.Enabled = false;
            switch (ic)
            {
                case 0:
                    c.HeaderText = "Source";
                    break;
                case 1:
                    c.HeaderText = bravelia.VaMEditor.Properties.Resources.strMessage;
                    break;
                case 2:
                    c.HeaderText = "Signal";
                    break;
                case 3:
                    c.HeaderText = bravelia.VaMEditor.Properties.Resources.strValue;
                    c.HeaderCell.Style.Alignment = c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight; break;
                case 4:
                    c.HeaderText = bravelia.VaMEditor.Properties.Resources.strUnit;
                    break;
                case 5:
                    c.HeaderText = AppBase.Properties.Resources.strTimeLabel;
                    break;
                default:
                    break;
            }
        }

        // Saved column configurations are applied only when a setting exists; every column except
        // the value column is also registered with the comparer.
        mDataGridViewFilter = new RowComparer(this.grid);
        mDataGridViewFilter.Add(1, ASAP2Demo.Properties.Settings.Default.LogDBCColMsg);
        if (ASAP2Demo.Properties.Settings.Default.LogDBCColSrc != null)
        {
            AppBase.ExDataGridView.setColConf(grid.Columns[0], ASAP2Demo.Properties.Settings.Default.LogDBCColSrc);
            mDataGridViewFilter.Add(0, ASAP2Demo.Properties.Settings.Default.LogDBCColSrc);
        }
        if (ASAP2Demo.Properties.Settings.Default.LogDBCColMsg != null)
        {
            AppBase.ExDataGridView.setColConf(grid.Columns[1], ASAP2Demo.Properties.Settings.Default.LogDBCColMsg);
            mDataGridViewFilter.Add(1, ASAP2Demo.Properties.Settings.Default.LogDBCColMsg);
        }
        if (ASAP2Demo.Properties.Settings.Default.LogDBCColSignal != null)
        {
            AppBase.ExDataGridView.setColConf(grid.Columns[2], ASAP2Demo.Properties.Settings.Default.LogDBCColSignal);
            mDataGridViewFilter.Add(2, ASAP2Demo.Properties.Settings.Default.LogDBCColSignal);
        }
        if (ASAP2Demo.Properties.Settings.Default.LogDBCColValue != null)
        {
            AppBase.ExDataGridView.setColConf(grid.Columns[3], ASAP2Demo.Properties.Settings.Default.LogDBCColValue);
            grid.Columns[3].MinimumWidth = 140;
        }
        if (ASAP2Demo.Properties.Settings.Default.LogDBCColUnit != null)
        {
            AppBase.ExDataGridView.setColConf(grid.Columns[4], ASAP2Demo.Properties.Settings.Default.LogDBCColUnit);
            mDataGridViewFilter.Add(4, ASAP2Demo.Properties.Settings.Default.LogDBCColUnit);
            grid.Columns[4].MinimumWidth = 40;
        }
        if (ASAP2Demo.Properties.Settings.Default.LogDBCColUpdate != null)
        {
            AppBase.ExDataGridView.setColConf(grid.Columns[5], ASAP2Demo.Properties.Settings.Default.LogDBCColUpdate);
            mDataGridViewFilter.Add(5, ASAP2Demo.Properties.Settings.Default.LogDBCColUpdate);
            grid.Columns[5].MinimumWidth = 70;
        }

        // Layout options are set while layout is suspended; rows are never added by the user, and
        // cells are read-only because all content comes from SignalRow.
        LogViewControl.EnsureColumnsVisible(grid);
        grid.VirtualMode = true;
        grid.AllowUserToAddRows = 
        grid.AllowUserToDeleteRows = 
        grid.AllowUserToResizeRows = false;
        grid.AllowUserToOrderColumns = true;
        grid.BackgroundColor = System.Drawing.SystemColors.Window;
        grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
        grid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
        grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        grid.EditMode = DataGridViewEditMode.EditProgrammatically;
        grid.EnableHeadersVisualStyles = true;
        grid.MultiSelect = false;
        grid.RowHeadersVisible = false;
        grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        grid.ShowEditingIcon = false;
        grid.ShowRowErrors = false;
        grid.ShowCellErrors = false;
        grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        // Chained assignment: StandardEnter, StandardTab and ReadOnly all become true.
        grid.StandardEnter = grid.StandardTab = grid.ReadOnly = true;
        grid.Dock = System.Windows.Forms.DockStyle.Fill;
        grid.AlwaysFillLastColumn = true;
        grid.EnableOnDemandTooltip = true;
        grid.ShowCellToolTips = false;
        grid.ContextMenuStrip = this.mCtxSignal;
        grid.TooltipTextNeeded += new EventHandler<AppBase.ToolTipTextNeededEventArgs>(mDataGridView_TooltipTextNeeded);
        grid.SelectionChanged += new EventHandler(mDataGridView_SelectionChanged);

        grid.ResumeLayout();

        grid.Font = ASAP2Demo.Properties.Settings.Default.ViewFont;
        grid.MouseDoubleClick += new MouseEventHandler(mDataGridView_MouseDoubleClick);
        splitter.Panel1.Controls.Add(grid);
        // Both settings objects are static and outlive the form, so these handlers must be removed
        // in Dispose.
        ASAP2Demo.Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
        bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Null filters list every signal of the file; columns are then sized to the rows that are
        // actually on screen.
        PopulateRows(null, null, null);
        grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
    }

    /// <summary>
    /// Shift plus mouse wheel zooms the grid font one point per notch, kept within 6 to 72 points
    /// (for example 8.25 becomes 7.25 on a downward notch); the new font is written to settings and
    /// applied through Settings_PropertyChanged.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        if (grid.Focused && (Control.ModifierKeys & Keys.Shift) > 0)
        {
            if ((e.Delta < 0 && grid.Font.Size > 6) || (e.Delta > 0 && grid.Font.Size < 72))
            {
                ASAP2Demo.Properties.Settings.Default.ViewFont = new Font(grid.Font.FontFamily,
                    e.Delta < 0 ? grid.Font.Size - 1 : grid.Font.Size + 1);
            }
        }
    }

    /// <summary>
    /// Ctrl+Shift+Space gives the same action as the context menu entry, whose display string names
    /// this shortcut; returning true stops further key processing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == (Keys.Shift | Keys.Space | Keys.Control))
        {
            mShowSignalProps_Click(mShowSignalProps, EventArgs.Empty);
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Shared handler for both settings objects, so only the property name decides the action.
    /// </summary>
    private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "ViewFont":
                // A null font is ignored so the grid keeps its current font.
                if (ASAP2Demo.Properties.Settings.Default.ViewFont == null)
                {
                    break;
                }
                grid.Font = ASAP2Demo.Properties.Settings.Default.ViewFont;
                grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                break;

            case "ValueFormat":
                // Column 4 holds the unit, which is shown only in physical value format.
                grid.InvalidateColumn(4);
                break;
        }
    }

    /// <summary>
    /// Resets the grid font to 8.25 points; applying and resizing happen in
    /// Settings_PropertyChanged.
    /// </summary>
    private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
    {
        ASAP2Demo.Properties.Settings.Default.ViewFont = new Font(grid.Font.FontFamily, 8.25f);
    }

    /// <summary>
    /// Double-clicking any column except the value column re-sorts by that column; the selection is
    /// captured first and restored after sorting so the same signal stays selected.
    /// </summary>
    private void DataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.ColumnIndex < 0 || e.ColumnIndex > 6)
        {
            return;
        }
        if (e.ColumnIndex != 3)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                int c;
                SignalRow[] ae = grid.getSelectedEntries<SignalRow>(this.signalRows, out c);
                mDataGridViewFilter.AddOrSet(e.ColumnIndex);
                signalRows.Sort(mDataGridViewFilter);
                grid.Refresh();
                grid.setSelectedEntries<SignalRow>(ae, this.signalRows, c);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
    }

    /// <summary>
    /// Returns null when nothing is selected; the grid row index is used as the index into
    /// signalRows.
    /// </summary>
    internal DBCFile.SignalType GetSelectedSignal()
    {
        int r = this.grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        return r < 0 ? null : this.signalRows[r].Signal;
    }

    /// <summary>
    /// Rebuilds the list from scratch; each null argument means no filter on that level, and a
    /// signal group matches signals by name through its SignalRefs.
    /// </summary>
    internal void PopulateRows(DBCFile.SourceType source, DBCFile.MsgType msg, DBCFile.SignalGroupType sigGrp)
    {
        this.signalRows.Clear();
        // Iterate all signals and flat out hierarchy to sorted vector
        foreach (DBCFile.SourceType s in mDBCFile.Sources.Values)
        {
            if (source == null || source == s)
            {
                foreach (DBCFile.MsgType m in s.Messages)
                {
                    if (msg == null || msg == m)
                    {
                        foreach (DBCFile.SignalType sig in m.Signals)
                        {
                            if (sigGrp == null || sigGrp.SignalRefs.Contains(sig.Name))
                            {
                                signalRows.Add(new SignalRow(sig));
                            }
                        }
                    }
                }
            }
        }
        // Default order is source name, then message name, then signal name; the first non-zero
        // comparison decides.
        signalRows.Sort(delegate(SignalRow x, SignalRow y)
        {
            if (x == y)
            {
                return 0;
            }
            DBCFile.SignalType sigX = x.Signal;
            DBCFile.SignalType sigY = y.Signal;

            int iCmp;
            string s0 = sigX.Msg.Source.Name;
            string s1 = sigY.Msg.Source.Name;
            iCmp = s0.CompareTo(s1);
            if (iCmp != 0)
            {
                return iCmp;
            }

            s0 = sigX.Msg.Name;
            s1 = sigY.Msg.Name;
            iCmp = s0.CompareTo(s1);
            if (iCmp != 0)
            {
                return iCmp;
            }

            s0 = sigX.Name;
            s1 = sigY.Name;
            return s0.CompareTo(s1);
        });
        // In virtual mode setting RowCount is enough, since cell text is pulled from signalRows on
        // demand; the bit overlay is cleared because no live value belongs to the new list yet.
        grid.Rows.Clear();
        grid.RowCount = signalRows.Count;
        this.grid.Refresh();
        bitmask.OverlayValue = 0;
    }

    /// <summary>
    /// Width is the header text width, raised to the widest displayed cell text; the first three
    /// columns get one line height of extra room. With no displayed rows, last is negative and only
    /// the header is measured.
    /// </summary>
    void c_PreferredWidthNeeded(object sender, FilteredTextBoxColumn.DataGridViewPreferredWidthArgs e)
    {
        Size s = System.Windows.Forms.TextRenderer.MeasureText(grid.Columns[e.ColumnIndex].HeaderText, grid.Font);
        int first = grid.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
        int last = grid.Rows.GetLastRow(DataGridViewElementStates.Displayed);
        if (last >= 0)
        {
            // Only displayed rows are measured, so large lists cost no more than a screenful of
            // text measurements.
            for (int i = last; i >= first; i--)
            {
                SignalRow t = this.signalRows[i];
                string s0 = string.Empty;
                t.getText(e.ColumnIndex, ref s0);
                s.Width = Math.Max(System.Windows.Forms.TextRenderer.MeasureText(s0, grid.Font).Width, s.Width);
            }
        }
        e.Width = e.ColumnIndex < 3 ? s.Width + (int)grid.Font.GetHeight() : s.Width;
    }

    void mDataGridView_TooltipTextNeeded(object sender, AppBase.ToolTipTextNeededEventArgs e)
    {
        // Tooltips appear only on the signal name column and only when the editor's ViewToolTips
        // setting is on; otherwise both strings are cleared so no tooltip is shown.
        if (e.ColumnIndex == 2 && global::bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips)
        {
            DBCFile.IDBCComment c = this.signalRows[e.RowIndex].Signal;
            e.TooltipTitle = c.Name;
            e.TooltipText = c.toToolTipString();
        }
        else
        {
            e.TooltipTitle = e.TooltipText = string.Empty;
        }
    }

    /// <summary>
    /// Out-of-range indices are ignored, which covers an empty selection and the moment just after
    /// the list is rebuilt.
    /// </summary>
    void mDataGridView_SelectionChanged(object sender, EventArgs e)
    {
        int r = this.grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        if (r < 0 || r >= this.signalRows.Count)
        {
            return;
        }

        DBCFile.SignalType sig = this.signalRows[r].Signal;

        // Only the first property grid form found among the dock contents receives the signal.
        foreach (WeifenLuo.WinFormsUI.Docking.IDockContent il in DockPanel.Contents)
        {
            PropertyGridDockForm p = il as PropertyGridDockForm;
            if (p != null)
            {
                p.propertyGrid.setObjectName(sig.Name, global::bravelia.VaMEditor.Properties.Resources.Measurement);
                p.propertyGrid.SelectedObject = sig;
                break;
            }
        }

        // The bitmask spans the whole message, e.g. DLC 8 gives 64 bits; the signal's mask is
        // shifted to its LSB position, so a mask of 0xF starting at bit 4 yields 0xF0.
        this.bitmask.BitCount = sig.Msg.DLC * 8;
        this.bitmask.Value = sig.Mask << sig.GetLsbStart();
        // Multiplexor signals are drawn in orange, all others in blue.
        this.bitmask.BitSetColor = sig.IsMultiplexSignal ? Color.DarkOrange : Color.Blue;
        // For a multiplexed signal, the multiplexor's bit positions are shown as well so both
        // fields can be seen together; otherwise MuxValue is 0.
        DBCFile.SignalType m = sig.IsMultiplexed ? sig.Msg.getMultiplexSignal() : null;
        this.bitmask.MuxValue = (ulong)(m == null ? 0 : (long)m.Mask << m.GetLsbStart());

        // The bitmask panel is revealed once a signal has been selected.
        splitter.Panel2Collapsed = false;
    }

    void ctxSignal_Opening(object sender, CancelEventArgs e)
    {
        int r = this.grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
        // The context menu opens only when a row is selected, since both entries act on the
        // selection.
        e.Cancel = r < 0;
    }

    void mDataGridView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        DataGridView.HitTestInfo hit = this.grid.HitTest(e.Location.X, e.Location.Y);
        // Clicks on headers or empty space give a negative or out-of-range row and are ignored.
        if (hit.RowIndex < 0 || hit.RowIndex >= this.signalRows.Count)
        {
            return;
        }
        this.mShowSignalProps_Click(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Searches by reference from the end of the list; if the signal is not present the selection
    /// stays unchanged.
    /// </summary>
    internal void SelectSignalRow(DBCFile.SignalType sig)
    {
        for (int ir = this.signalRows.Count - 1; ir >= 0; ir--)
        {
            if (sig == this.signalRows[ir].Signal)
            {
                grid.ClearSelection();
                grid.selectSingleRow(ir);
                return;
            }
        }
    }

    /// <summary>
    /// Safe to call before the window exists because it returns early without a handle; only the
    /// visible value and time columns are invalidated, which makes the grid ask SignalRow for new
    /// text.
    /// </summary>
    internal void RefreshValues(object sender, EventArgs e)
    {
        if (!this.IsHandleCreated)
        {
            return;
        }
        if (grid.Columns[3].Visible)
        {
            grid.InvalidateColumn(3);
        }
        if (grid.Columns[5].Visible)
        {
            grid.InvalidateColumn(5);
        }

        DBCFile.SignalType sig = this.GetSelectedSignal();
        // The bit overlay is updated only when exactly one row is selected.
        if (sig != null && this.grid.SelectedRows.Count == 1)
        {
            long data;
            BigInteger mask;
            DateTime time;
            bool valid = sig.getRawValue(out data, out time);
            // The raw value is moved to the signal's bit position, e.g. raw 3 with LSB start 8
            // gives 0x300.
            mask = data << sig.GetLsbStart();
            // For a multiplexed signal, the multiplexor's current raw value is ORed into the same
            // overlay, if it has one.
            if (valid && sig.IsMultiplexed)
            {
                DBCFile.SignalType m = sig.Msg.getMultiplexSignal();
                if (m.getRawValue(out data, out time))
                {
                    mask |= data << m.GetLsbStart();
                }
            }
            bitmask.OverlayValue = mask;
        }
    }

    /// <summary>
    /// Message and signal names are read through SignalRow on each paint, so invalidating is enough
    /// to show renamed items.
    /// </summary>
    void DBCFile_NameChanged(object sender, EventArgs e)
    {
        this.grid.Invalidate();
    }

    /// <summary>
    /// Each DbcTreeDockForm is asked to select the signal's node until one reports success; the
    /// grid row is then reselected, as focus may have moved.
    /// </summary>
    void mShowSignalProps_Click(object sender, EventArgs e)
    {
        DBCFile.SignalType sig = this.GetSelectedSignal();
        if (sig != null)
        {
            foreach (WeifenLuo.WinFormsUI.Docking.IDockContent il in DockPanel.Contents)
            {
                DbcTreeDockForm dlg = il as DbcTreeDockForm;
                if (dlg != null && dlg.SelectSignalNode(sig))
                {
                    break;
                }
            }
            SelectSignalRow(sig);
        }
    }

    /// <summary>
    /// Column configurations are saved in the same column order the constructor restores them from.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            int ic = 0;
            ASAP2Demo.Properties.Settings.Default.LogDBCColSrc = AppBase.ExDataGridView.getColConf(grid.Columns[ic++]);
            ASAP2Demo.Properties.Settings.Default.LogDBCColMsg = AppBase.ExDataGridView.getColConf(grid.Columns[ic++]);
            ASAP2Demo.Properties.Settings.Default.LogDBCColSignal = AppBase.ExDataGridView.getColConf(grid.Columns[ic++]);
            ASAP2Demo.Properties.Settings.Default.LogDBCColValue = AppBase.ExDataGridView.getColConf(grid.Columns[ic++]);
            ASAP2Demo.Properties.Settings.Default.LogDBCColUnit = AppBase.ExDataGridView.getColConf(grid.Columns[ic++]);
            ASAP2Demo.Properties.Settings.Default.LogDBCColUpdate = AppBase.ExDataGridView.getColConf(grid.Columns[ic++]);
        }
        // A new delegate with the same target and method equals the subscribed one, so this
        // removes the earlier handlers and the static settings no longer keep the form alive.
        ASAP2Demo.Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Settings_PropertyChanged);
        bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(Settings_PropertyChanged);
        if (mDBCFile != null)
        {
            mDBCFile.NameChanged -= new EventHandler(DBCFile_NameChanged);
            mDBCFile = null;
        }
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup: the bitmask sits in the fixed lower panel of a horizontal splitter, and the
    /// grid is added to the upper panel later by the constructor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.bitmask = new bravelia.VaMEditor.Controls.BitmaskCtrl();
        this.mTooltip = new System.Windows.Forms.ToolTip(this.components);
        this.mCtxSignal = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.mShowSignalProps = new System.Windows.Forms.ToolStripMenuItem();
        this.splitter = new System.Windows.Forms.SplitContainer();
        this.mCtxSignal.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitter)).BeginInit();
        this.splitter.Panel2.SuspendLayout();
        this.splitter.SuspendLayout();
        this.SuspendLayout();
        // 
        // bitmask
        // 
        this.bitmask.BackColor = System.Drawing.SystemColors.Window;
        this.bitmask.BitCount = 64;
        this.bitmask.BitSetColor = System.Drawing.Color.Blue;
        this.bitmask.Dock = System.Windows.Forms.DockStyle.Fill;
        this.bitmask.ForeColor = System.Drawing.Color.Yellow;
        this.bitmask.Location = new System.Drawing.Point(0, 0);
        this.bitmask.Name = "mMask";
        this.bitmask.ReadOnly = true;
        this.bitmask.Size = new System.Drawing.Size(801, 73);
        this.bitmask.TabIndex = 2;
        // 
        // mTooltip
        // 
        this.mTooltip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
        this.mTooltip.ToolTipTitle = "Legend";
        // 
        // mCtxSignal
        // 
        this.mCtxSignal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.refreshToolStripMenuItem,
        this.mShowSignalProps});
        this.mCtxSignal.Name = "mCtxSignal";
        this.mCtxSignal.Size = new System.Drawing.Size(185, 70);
        this.mCtxSignal.Opening += new System.ComponentModel.CancelEventHandler(this.ctxSignal_Opening);
        // 
        // refreshToolStripMenuItem
        // 
        this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
        this.refreshToolStripMenuItem.Size = new System.Drawing.Size(184, 22);
        this.refreshToolStripMenuItem.Text = "Restore original width";
        this.refreshToolStripMenuItem.Click += new System.EventHandler(this.restoreToolStripMenuItem_Click);
        // 
        // mShowSignalProps
        // 
        this.mShowSignalProps.Name = "mShowSignalProps";
        this.mShowSignalProps.ShortcutKeyDisplayString = "CTRL + SHIFT + SPACE";
        this.mShowSignalProps.Size = new System.Drawing.Size(184, 22);
        this.mShowSignalProps.Text = "Show signal propeties";
        this.mShowSignalProps.ToolTipText = "Show signal propeties";
        this.mShowSignalProps.Click += new System.EventHandler(this.mShowSignalProps_Click);
        // 
        // splitter
        // 
        this.splitter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
        this.splitter.Location = new System.Drawing.Point(0, 0);
        this.splitter.Name = "mPanelSplitContainer";
        this.splitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // splitter.Panel2
        // 
        this.splitter.Panel2.Controls.Add(this.bitmask);
        this.splitter.Panel2MinSize = 66;
        this.splitter.Size = new System.Drawing.Size(801, 262);
        this.splitter.SplitterDistance = 185;
        this.splitter.TabIndex = 3;
        // 
        // SignalListForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(801, 262);
        this.CloseButtonVisible = false;
        this.Controls.Add(this.splitter);
        this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
        this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Name = "DBCLogView";
        this.Text = "DBC View";
        this.mCtxSignal.ResumeLayout(false);
        this.splitter.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitter)).EndInit();
        this.splitter.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    /// <summary>
    /// Adapter that turns one signal into the grid's per-column text; it holds no copy of the
    /// values, so every paint reads the signal's current state.
    /// </summary>
    sealed internal class SignalRow : AppBase.IDataGridViewRowData
    {
        public readonly DBCFile.SignalType Signal;

        public SignalRow(DBCFile.SignalType s)
        {
            this.Signal = s;
        }
        public void getText(int colIndex, ref string res)
        {
            // Indices outside 0 to 5 leave res unchanged.
            if (colIndex < 0 || colIndex > 5)
            {
                return;
            }

            switch (colIndex)
            {
                case 0:
                    res = this.Signal.Msg.Source.Name;
                    break;
                case 1:
                    // Message column text has the form name (ID= id) using the message's ID
                    // string.
                    res = this.Signal.Msg.Name + " (ID= " + this.Signal.Msg.IDString + ")"; 
                    break;
                case 2:
                    res = this.Signal.Name;
                    break;
                case 3:
                    res = this.Signal.toStringValue(bravelia.VaMEditor.Properties.Settings.Default.ValueFormat, 3, true);
                    break;
                case 4:
                    // The unit is shown only for the Physical value format and is blank for
                    // others.
                    res = (bravelia.VaMEditor.Properties.Settings.Default.ValueFormat == bravelia.Helpers.ValueObjectFormat.Physical ? this.Signal.Unit : string.Empty);
                    break;
                case 5:
                    DateTime dt = this.Signal.LastUpdate;
                    // DateTime.MinValue marks a signal with no update yet and shows as an empty
                    // cell.
                    res = dt == DateTime.MinValue ? string.Empty : dt.ToString(AppBase.Properties.Resources.strTimeFmt);
                    break;
            }
        }
        /// <summary>
        /// No image and empty colors, so the grid paints with its default styles.
        /// </summary>
        public void getCellPaintData(int colIndex, out string text, out Image image, out Color foreColor, out Color backColor)
        {
            text = string.Empty;
            getText(colIndex, ref text);
            image = null;
            foreColor = backColor = Color.Empty;
        }
    }

    private sealed partial class RowComparer : IComparer<SignalRow>
    {
        /// <summary>
        /// Grid whose header sort glyph is set when the comparer is created.
        /// </summary>
        DataGridView mDataGridView;
        SortOrder mDataGridViewSortDir;
        /// <summary>
        /// Column index of the active sort key; the constructor starts with column 0, descending.
        /// </summary>
        int mDataGridViewSortCol = -1;
        internal RowComparer(DataGridView s)
        {
            mDataGridView = s;
            mDataGridViewSortCol = 0;
            mDataGridViewSortDir = SortOrder.Descending;
            // The header glyph of column 0 is set from the value AddOrSet returns.
            mDataGridView.Columns[0].HeaderCell.SortGlyphDirection = AddOrSet();
        }
        /// <summary>
        /// Compares by the active column, then by message name when that column ties (unless
        /// message name is already the key), and reverses the sign for descending order.
        /// </summary>
        public int Compare(SignalRow x, SignalRow y)
        {
            if (x == y) return 0;

            int iCmp = 0;
            switch (mDataGridViewSortCol)
            {
                case 0:
                    iCmp = x.Signal.Msg.Source.Name.CompareTo(y.Signal.Msg.Source.Name);
                    break;
                case 1:
                    iCmp = x.Signal.Msg.Name.CompareTo(y.Signal.Msg.Name);
                    break;
                case 2:
                    iCmp = x.Signal.Name.CompareTo(y.Signal.Name);
                    break;
                case 3:
                    // The value column gives no order of its own, so rows fall through to the
                    // message name comparison.
                    iCmp = 0; // No sorting value col
                    break;
                case 4:
                    iCmp = x.Signal.Unit.CompareTo(y.Signal.Unit);
                    break;
                case 5:
                    // Time sorting uses the message's last update, not the signal's own timestamp
                    // shown in column 5.
                    iCmp = x.Signal.Msg.LastUpdate.CompareTo(y.Signal.Msg.LastUpdate);
                    break;
            }
            if (mDataGridViewSortCol != 1 && iCmp == 0)
            {
                iCmp = x.Signal.Msg.Name.CompareTo(y.Signal.Msg.Name);
            }

            // Descending swaps the result's sign, e.g. -1 becomes 1 and 0 stays 0.
            return (mDataGridViewSortDir == SortOrder.Descending) ? ((iCmp < 0) ? 1 : ((iCmp > 0) ? -1 : 0)) : iCmp;
        }
    }
}
