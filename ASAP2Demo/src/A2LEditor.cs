/*
 * Provides two WinForms pieces around an A2L project. ValueSelector is a drop-down editor. It
 * lists the entries of a conversion table and selects the one matching a characteristic's current
 * raw value. When the user commits a choice, it converts the text back, stores it in the value and
 * passes it to AsciiValueEditor.CommitValue. SyncPage takes the symbol updates computed from a
 * symbol file against the parsed A2L and shows them in a virtual grid that can be filtered and
 * sorted; SaveA2L writes an updated copy. In SyncPage, mAllVars holds every row and
 * mDisplayedEntries the filtered, sorted subset the grid reads by row index.
 */
using AppBase;
using AppBase.TaskDialog;
using bravelia.ASAP2;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

sealed class ValueSelector : UserControl {
    /// <summary>
    /// The value being edited; Bind replaces it and the commit handler writes into it.
    /// </summary>
    private ICharValue ctValue;
    /// <summary>
    /// Gate for the commit handler: Bind sets it false while it refills and selects items and true
    /// again in its finally, and lstValues_SelectionChangeCommitted acts only while it is true.
    /// </summary>
    private bool ctIgnoreEvents;
    /// <summary>
    /// Table the list was built from; the commit handler tests its type in the same order as Bind
    /// to pick the reverse conversion.
    /// </summary>
    private A2LCOMPU_TAB_BASE ctCompuTab;

    public ValueSelector() {
        InitializeComponent();
        lstValues.Font = Extensions.getUIFont(27);
    }//ctor

    /// <summary>
    /// Fills the list according to the table type and selects the text for the value's current raw
    /// value. With preservePointer true the items are kept and only the selection moves, so pass
    /// true only when the list already holds this table's entries. If compuTab is none of the three
    /// handled types the list is left untouched, but the finally still runs.
    /// </summary>
    internal void Bind(ICharValue value, A2LCOMPU_TAB_BASE compuTab, bool preservePointer) {
        try {
            // Disables the commit handler first, so selection changes raised while refilling are
            // not written back.
            ctIgnoreEvents = false;
            // EndUpdate sits in the finally, so the list is redrawn even if a conversion throws.
            lstValues.BeginUpdate();
            ctValue = value;
            ctCompuTab = compuTab;
            A2LCOMPU_VTAB vtab = compuTab as A2LCOMPU_VTAB;
            if (vtab != null) {
                if (!preservePointer) {
                    lstValues.Items.Clear();
                    string[] texts = new String[vtab.Verbs.Count];
                    // Verb tables list the texts of their Verbs Values collection; toPhysical maps
                    // the raw value to one of those texts, and that text becomes the selection.
                    vtab.Verbs.Values.CopyTo(texts, 0);
                    lstValues.Items.AddRange(texts);
                }
                lstValues.SelectedItem = vtab.toPhysical((double)value.Value);
                return;
            }
            A2LCOMPU_VTAB_RANGE vtabRange = compuTab as A2LCOMPU_VTAB_RANGE;
            if (vtabRange != null) {
                if (!preservePointer) {
                    lstValues.Items.Clear();
                    string[] texts = new String[vtabRange.Verbs.Count];
                    // Range tables list the Keys collection instead, and toPhysical yields the
                    // matching key text.
                    vtabRange.Verbs.Keys.CopyTo(texts, 0);
                    lstValues.Items.AddRange(texts);
                }
                lstValues.SelectedItem = vtabRange.toPhysical((double)value.Value);
                return;
            }
            A2LCOMPU_TAB ctab = compuTab as A2LCOMPU_TAB;
            if (ctab != null) {
                if (!preservePointer) {
                    lstValues.Items.Clear();
                    double[] vals = new Double[ctab.Values.Count];
                    ctab.Values.Values.CopyTo(vals, 0);
                    string[] texts = new String[vals.Length];
                    // Numbers are shown as invariant-culture text, and the selection below is
                    // formatted the same way, so the string handed to SelectedItem equals a list
                    // item. Because lstValues is Sorted, entries appear in text order, e.g. "10"
                    // before "2".
                    for (int i = vals.Length - 1; i >= 0; --i)
                        texts[i] = vals[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    lstValues.Items.AddRange(texts);
                }
                lstValues.SelectedItem = ctab.toPhysical((double)value.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        finally {
            lstValues.EndUpdate();
            // Read-only characteristics keep the list visible but disabled; this runs after every
            // bind, even when no table type matched.
            lstValues.Enabled = !ctValue.Characteristic.isReadOnly();
            // The commit handler is enabled again only after the list is fully rebuilt.
            ctIgnoreEvents = true;
        }
    }//Bind

    /// <summary>
    /// Re-raises key releases from the inner list as this control's own KeyUp, so a host subscribed
    /// to ValueSelector receives them.
    /// </summary>
    void lstValues_KeyUp(object sender, KeyEventArgs e) {
        OnKeyUp(e);
    }//lstValues_KeyUp

    /// <summary>
    /// Converts the chosen text back according to the table type. For numeric tables the value
    /// format decides: Physical stores the parsed number as shown, Raw runs toRaw on the text. The
    /// finally commits ctValue and refocuses the list even when no branch assigned it; an
    /// unsupported format still propagates its NotSupportedException after that commit.
    /// </summary>
    void lstValues_SelectionChangeCommitted(object sender, EventArgs e) {
        if (!ctIgnoreEvents)
            return;
        try {
            // DropDownList style limits the selection to strings added in Bind.
            string syms = (string)lstValues.SelectedItem;
            A2LCOMPU_VTAB vtab = ctCompuTab as A2LCOMPU_VTAB;
            if (vtab != null) {
                ctValue.Value = vtab.toRaw(syms);
                return;
            }
            A2LCOMPU_VTAB_RANGE vtabRange = ctCompuTab as A2LCOMPU_VTAB_RANGE;
            if (vtabRange != null) {
                ctValue.Value = vtabRange.toRaw(syms);
                return;
            }
            A2LCOMPU_TAB ctab = ctCompuTab as A2LCOMPU_TAB;
            if (ctab != null) {
                switch (ctValue.ValueFormat) {
                    case bravelia.Helpers.ValueObjectFormat.Physical:
                        ctValue.Value = bravelia.Helpers.Extensions.parse2DoubleVal(syms);
                        break;
                    case bravelia.Helpers.ValueObjectFormat.Raw:
                        ctValue.Value = ctab.toRaw(syms);
                        break;
                    default:
                        throw new NotSupportedException(ctValue.ValueFormat.ToString());
                }
            }
        }
        finally {
            AsciiValueEditor.CommitValue(this, ctValue);
            lstValues.Focus();
        }
    }//lstValues_SelectionChangeCommitted

    protected override void Dispose(bool disposing) {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }//Dispose

    private void InitializeComponent() {
        this.lstValues = new System.Windows.Forms.ComboBox();
        this.SuspendLayout();
        // 
        // lstValues
        // 
        this.lstValues.Dock = System.Windows.Forms.DockStyle.Top;
        this.lstValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.lstValues.Location = new System.Drawing.Point(6, 6);
        this.lstValues.Name = "lstValues";
        this.lstValues.Size = new System.Drawing.Size(394, 21);
        this.lstValues.Sorted = true;
        this.lstValues.TabIndex = 0;
        this.lstValues.SelectionChangeCommitted += new System.EventHandler(this.lstValues_SelectionChangeCommitted);
        this.lstValues.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstValues_KeyUp);
        // 
        // ValueSelector
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.lstValues);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Name = "ValueEditCtrl";
        this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 0);
        this.Size = new System.Drawing.Size(406, 150);
        this.ResumeLayout(false);

    }
    private System.Windows.Forms.ComboBox lstValues;
    private IContainer components;
}//ValueSelector

/// <summary>
/// Displays all elf symbol changes and creates updated <see cref="A2LFile"/>.
/// </summary>
sealed partial class SyncPage : TabPage {
    /// <summary>
    /// Symbol file used both to compute the updates and to write the updated A2L.
    /// </summary>
    readonly bravelia.Symbols.SymbolFile ctELF;
    /// <summary>
    /// Parsed A2L; its FileName feeds the tooltip and the default save path.
    /// </summary>
    readonly A2LParser ctParser;
    readonly VirtualDataGridViewOwnerDraw<RowData> ctGrid;
    /// <summary>
    /// Every row built from ctSymbolUpdates; filters never remove from it.
    /// </summary>
    readonly List<RowData> mAllVars = new List<RowData>();
    /// <summary>
    /// Filtered, sorted rows; this same instance is passed to the grid constructor, so it is only
    /// cleared and refilled, never replaced.
    /// </summary>
    readonly List<RowData> mDisplayedEntries = new List<RowData>();
    readonly RowComparer mComparer;
    /// <summary>
    /// Computed once in the constructor and handed unchanged to updateAndWriteA2L; stays null when
    /// no project is loaded.
    /// </summary>
    readonly IList<bravelia.Symbols.UpdateData> ctSymbolUpdates;

    public SyncPage(bravelia.Symbols.SymbolFile elf, A2LParser parser)
        : base(ASAP2Demo.Properties.Resources.strELFSynchronize) {
        InitializeComponent();
        this.ImageIndex = 2;
        ctELF = elf;
        ctParser = parser;
        mnuiCopy.Image = AppBase.Properties.Resources.Copy;
        // Rows and the summary label exist only with a parsed project; without one the grid stays
        // empty.
        if ((parser != null) && (parser.Project != null)) {
            string tooltip = ASAP2Demo.Properties.Resources.strSynchronizeWith + Path.GetFileName(parser.FileName);
            int multiply = ASAP2Demo.Properties.Settings.Default.ELFSyncMultiply;
            // The multiplier appears in the tooltip only above 1, but it is always passed to
            // getValuesToSynchronize.
            if (multiply > 1)
                tooltip += String.Format(ASAP2Demo.Properties.Resources.strMemSizeMultiply, multiply);
            this.ToolTipText = tooltip;
            ulong memStart, memEnd;
            ctSymbolUpdates = ctELF.getValuesToSynchronize(parser, out memStart, out memEnd, multiply);
            int cntUpdates = 0, cntAnyChanges = 0, cntDeletes = 0;
            foreach (bravelia.Symbols.UpdateData upd in ctSymbolUpdates) {
                switch (upd.Type) {
                    case bravelia.Symbols.UpdateType.Create:
                        ++cntUpdates;
                        break;
                    case bravelia.Symbols.UpdateType.Delete:
                        ++cntDeletes;
                        // Deletes fall through into the Change count. For example, 2 Change and 1
                        // Delete give cntAnyChanges 3 and cntDeletes 1. Creates go to cntUpdates,
                        // and other types only count toward ctSymbolUpdates.Count.
                        goto case bravelia.Symbols.UpdateType.Change;
                    case bravelia.Symbols.UpdateType.Change:
                        ++cntAnyChanges;
                        break;
                    default:
                        break;
                }
                mAllVars.Add(new RowData(upd));
            }
            Label l = new Label();
            l.Text = String.Format(ASAP2Demo.Properties.Resources.strELFSyncMsg, ctSymbolUpdates.Count,
                    cntAnyChanges, cntDeletes, cntUpdates);
            l.Dock = DockStyle.Bottom;
            l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Controls.Add(l);
        }
        ctGrid = new VirtualDataGridViewOwnerDraw<RowData>(mDisplayedEntries);
        ctGrid.SuspendLayout();
        // Column order is fixed: 0 name, 1 size, 2 A2L address, 3 ELF address, 4 type.
        // RowData.getText, RowComparer.Compare and gridGetFilterContents all rely on these
        // indexes.
        DataGridViewColumn[] cols = new DataGridViewColumn[5];
        for (int i = 0; i < cols.Length; ++i) {
            FilteredTextBoxColumn col = new FilteredTextBoxColumn();
            col.HeaderCell.Style.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            col.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            col.PreferredWidthNeeded += ctGrid.colPreferredWidthNeeded;
            col.Enabled = false;
            // The grid never sorts by itself; gridheaderMouseClick and gridFilter sort
            // mDisplayedEntries through mComparer.
            col.SortMode = DataGridViewColumnSortMode.Programmatic;
            cols[i] = col;
            switch (i) {
                case 0:
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    col.HeaderText = ASAP2Demo.Properties.Resources.strName;
                    col.HeaderCell.ToolTipText = ASAP2Demo.Properties.Resources.strTTELFSynchronizeObject;
                    col.Width = col.MinimumWidth = 90;
                    break;
                case 1:
                    col.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                    col.HeaderText = ASAP2Demo.Properties.Resources.strSize;
                    col.HeaderCell.ToolTipText = ASAP2Demo.Properties.Resources.strTTELFSynchronizeSize;
                    col.Enabled = true;
                    col.Width = col.MinimumWidth = 62;
                    break;
                case 2:
                    col.HeaderCell.Style.Alignment = col.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                    col.HeaderText = ASAP2Demo.Properties.Resources.strHexAddress;
                    col.HeaderCell.ToolTipText = ASAP2Demo.Properties.Resources.strTTELFSynchronizeA2LAddress;
                    col.Enabled = true;
                    col.Width = col.MinimumWidth = 76;
                    break;
                case 3:
                    col.HeaderCell.Style.Alignment = col.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                    col.HeaderText = ASAP2Demo.Properties.Resources.strELFAddress;
                    col.HeaderCell.ToolTipText = ASAP2Demo.Properties.Resources.strTTELFSynchronizeELFAddress;
                    col.Enabled = true;
                    col.Width = col.MinimumWidth = 76;
                    break;
                case 4:
                    col.HeaderText = ASAP2Demo.Properties.Resources.strType;
                    col.Enabled = true;
                    col.Width = col.MinimumWidth = 90;
                    break;
            }
        }
        // In virtual mode rows hold no data; gridFilter sets RowCount from mDisplayedEntries.
        ctGrid.VirtualMode = true;
        ctGrid.Columns.AddRange(cols);
        ctGrid.AllowUserToDeleteRows = ctGrid.AllowUserToAddRows = ctGrid.AllowUserToResizeRows = false;
        ctGrid.AllowUserToOrderColumns = true;
        ctGrid.BackgroundColor = System.Drawing.SystemColors.Window;
        ctGrid.BorderStyle = BorderStyle.None;
        ctGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
        ctGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        ctGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
        ctGrid.EnableHeadersVisualStyles = false;
        ctGrid.MultiSelect = false;
        ctGrid.ColumnHeadersVisible = true;
        ctGrid.RowHeadersVisible = false;
        ctGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        ctGrid.ShowEditingIcon = ctGrid.ShowRowErrors = ctGrid.ShowCellErrors = false;
        ctGrid.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        ctGrid.StandardEnter = ctGrid.StandardTab = ctGrid.ReadOnly = true;
        ctGrid.Dock = DockStyle.Fill;
        ctGrid.AlwaysFillLastColumn = true;
        ctGrid.Font = Extensions.getMonospcedFont(8f);
        ctGrid.EnableOnDemandTooltip = true;
        ctGrid.ShowCellToolTips = false;
        ctGrid.ContextMenuStrip = mnuResult;
        ctGrid.FilterUpdate += gridFilter;
        ctGrid.ColumnHeaderMouseClick += gridheaderMouseClick;
        ctGrid.ResumeLayout();
        ctGrid.GetFilterContents += gridGetFilterContents;
        ctGrid.TooltipTextNeeded += gridTooltipTextNeeded;
        this.Controls.Add(ctGrid);
        // Index 0 makes the grid dock last, so Fill takes only the space left beside the
        // bottom-docked summary label.
        this.Controls.SetChildIndex(ctGrid, 0);
        // Must come before the gridFilter call below, which sorts with mComparer.
        mComparer = new RowComparer(ctGrid);
        gridFilter(null, EventArgs.Empty);
    }//SyncPage

    protected override void OnCreateControl() {
        base.OnCreateControl();
        // Column widths are measured once the control exists, then the comparer is set to column
        // 0.
        ctGrid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        mComparer.SortColumn(0);
    }//OnCreateControl

    /// <summary>
    /// Rebuilds mDisplayedEntries from all rows. It drops the rows that each column with a non-null
    /// Tag filters out, then sorts the rest, resizes the virtual grid and restores the earlier
    /// selection.
    /// </summary>
    void gridFilter(object sender, EventArgs e) {
        Cursor.Current = Cursors.WaitCursor;
        try {
            int selIndex;
            // The selection is captured before Clear, since the list it refers to is about to be
            // refilled.
            RowData[] selEntries = ctGrid.getSelectedEntries(mDisplayedEntries, out selIndex);
            mDisplayedEntries.Clear();
            List<RowData> itemsLeftAfterFilter = new List<RowData>(mAllVars);
            for (int i = 0; i < ctGrid.Columns.Count; ++i) {
                FilteredTextBoxColumn column = ctGrid.Columns[i] as FilteredTextBoxColumn;
                if ((column != null) && (column.Tag != null)) {
                    // Walks backwards so RemoveAt does not shift rows not yet checked.
                    for (int j = itemsLeftAfterFilter.Count - 1; j >= 0; --j) {
                        RowData sym = itemsLeftAfterFilter[j];
                        string s = null;
                        // s starts as null; getText leaves it unchanged for indexes outside 0 to
                        // 4.
                        sym.getText(i, ref s);
                        if (column.isFiltered(s))
                            itemsLeftAfterFilter.RemoveAt(j);
                    }
                }
            }
            mDisplayedEntries.AddRange(itemsLeftAfterFilter);
            mDisplayedEntries.Sort(mComparer);
            // Clearing rows and then setting RowCount makes the virtual grid fetch cells for the
            // new list.
            ctGrid.Rows.Clear();
            ctGrid.RowCount = mDisplayedEntries.Count;
            foreach (DataGridViewColumn column in ctGrid.Columns)
                column.HeaderCell.SortGlyphDirection = SortOrder.None;
            // Only columns above 0 receive a glyph here.
            if (mComparer.SortedColumnIndex > 0)
                ctGrid.Columns[mComparer.SortedColumnIndex].HeaderCell.SortGlyphDirection = mComparer.CurrentSortOrder;
            ctGrid.setSelectedEntries(selEntries, mDisplayedEntries, selIndex);
        }
        finally {
            Cursor.Current = Cursors.Default;
        }//finally
    }//gridFilter

    /// <summary>
    /// Builds a column's filter choices from all rows, not just the displayed ones. Size and the
    /// two address columns are keyed by their numeric value with the formatted text as display,
    /// while other columns are keyed by the text itself; two rows of size 4 both write key 4 shown
    /// as "4".
    /// </summary>
    void gridGetFilterContents(object sender, FilterContentEventArgs e) {
        for (int i = 0; i < mAllVars.Count; ++i) {
            RowData sym = mAllVars[i];
            string item = String.Empty;
            sym.getText(e.ColIndex, ref item);
            switch (e.ColIndex) {
                default:
                    e.FilterContents[item] = item;
                    break;
                case 1: // Size
                    e.FilterContents[sym.Item.AddressRef.getMemorySize()] = item;
                    break;
                case 2: // A2L address
                    e.FilterContents[sym.Item.AddressRef.Address] = item;
                    break;
                case 3: // ELF address
                    e.FilterContents[sym.Item.Address] = item;
                    break;
            }
        }//for i
    }//gridGetFilterContents

    /// <summary>
    /// Tooltips appear only on the name column and only when the ViewToolTips setting is on;
    /// otherwise title and text are cleared.
    /// </summary>
    void gridTooltipTextNeeded(object sender, ToolTipTextNeededEventArgs e) {
        RowData entry = mDisplayedEntries[e.RowIndex];
        if ((e.ColumnIndex == 0)
                && (bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips)) {
            e.TooltipTitle = entry.Item.AddressRef.Name;
            // With a symbol link, the tooltip starts with the link name and its offset.
            string prefix = String.IsNullOrEmpty(entry.Item.AddressRef.SymbolLink) ? String.Empty
                    : String.Format(ASAP2Demo.Properties.Resources.strSymLinkOffset, entry.Item.AddressRef.SymbolLink,
                    entry.Item.AddressRef.SymbolOffset);
            e.TooltipText = prefix + entry.Item.AddressRef
                .getDescriptionAndAnnotation(false, bravelia.VaMEditor.Properties.Settings.Default.MaxToolTipLines);
        }
        else
            e.TooltipTitle = e.TooltipText = string.Empty;
    }//gridTooltipTextNeeded

    void gridheaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
        // Only left clicks on the five known columns sort.
        if ((e.Button != MouseButtons.Left) || (e.ColumnIndex > 4))
            return;
        DataGridViewColumn col = ctGrid.Columns[e.ColumnIndex];
        // Clicks in a strip at the header's right edge, as wide as the header is tall, do not
        // sort; e.g. width 90 and height 20 ignore X above 70.
        if (e.X > col.Width - col.HeaderCell.Size.Height)
            return;
        int selIndex;
        RowData[] selEntries = ctGrid.getSelectedEntries(mDisplayedEntries, out selIndex);
        if (mComparer != null) {
            mComparer.SortColumn(e.ColumnIndex);
            mDisplayedEntries.Sort(mComparer);
        }
        // RowCount is unchanged, so a redraw is enough for the virtual rows to show the re-sorted
        // list.
        ctGrid.Refresh();
        ctGrid.setSelectedEntries(selEntries, mDisplayedEntries, selIndex);
    }//gridheaderMouseClick

    void copyCellTextToClipboard(object sender, EventArgs e) {
        ctGrid.copyToClipboard(true);
    }//copyCellTextToClipboard

    /// <summary>
    /// Returns early without a license for the feature. Otherwise it asks for a target path, writes
    /// the updated A2L and offers follow-up commands.
    /// </summary>
    internal void SaveA2L() {
        if (!AppBase.Licensing.LV.isL<ASAP2Demo.License>(this, ASAP2Demo.Properties.Resources.ResourceManager, nameof(ASAP2Demo.License.SyncFromELFFile)))
            return;
        SaveFileDialog dlg = ApplicationPaths.getSaveFileDlg();
        dlg.Title = this.Text;
        dlg.Filter = ASAP2Demo.Properties.Resources.strA2LFileFilter;
        // The default name is the source name plus "_upd", e.g. engine.a2l becomes engine_upd.a2l
        // in the same folder.
        string fileName = Path.GetFileNameWithoutExtension(ctParser.FileName) + "_upd.a2l";
        dlg.InitialDirectory = Path.GetDirectoryName(ctParser.FileName);
        dlg.FileName = fileName;
        dlg.DefaultExt = Path.GetExtension(fileName);
        dlg.OverwritePrompt = true;
        if (System.Windows.Forms.DialogResult.OK != dlg.ShowDialog(this))
            return;
        try {
            // Returns the number of updates applied; the two sync settings are passed through
            // unchanged.
            uint cntUpdates = ctELF.updateAndWriteA2L(ctSymbolUpdates, dlg.FileName, ctParser,
                ASAP2Demo.Properties.Settings.Default.ELFSyncIgnoreSizeChanges,
                ASAP2Demo.Properties.Settings.Default.ELFSyncDeleteNodes);
            switch (CommonTaskDialog.ShowCommandBox(this, Application.ProductName, this.Text,
                String.Format(ASAP2Demo.Properties.Resources.strCAppSymbolResult, cntUpdates, ctSymbolUpdates.Count, fileName),
                null, null, null,
                ASAP2Demo.Properties.Resources.strELFSyncTasks, true,
                AppBase.TaskDialog.eIcons.Information, AppBase.TaskDialog.eIcons.Information)) {
                // Command 0 opens the written file as a project and 1 opens its folder; any other
                // result does nothing.
                case 0:
                    AppState.GetMainView().projectOpen(dlg.FileName);
                    break;
                case 1:
                    Extensions.executeProcess(Path.GetDirectoryName(dlg.FileName));
                    break;
            }//switch
        }
        catch (Exception ex) {
            // Failures from writing or from the follow-up command are reported here instead of
            // propagating.
            MessageBox.Show(this, String.Format(AppBase.Properties.Resources.strFailedToSaveFile,
                dlg.FileName, ex.Message), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }//SaveA2L

    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        this.mnuResult = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.mnuiCopy = new System.Windows.Forms.ToolStripMenuItem();
        this.mnuResult.SuspendLayout();
        this.SuspendLayout();
        // 
        // mnuResult
        // 
        this.mnuResult.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.mnuiCopy});
        this.mnuResult.Name = "mnuResult";
        this.mnuResult.Size = new System.Drawing.Size(179, 26);
        // 
        // mnuiCopy
        // 
        this.mnuiCopy.Name = "mnuiCopy";
        this.mnuiCopy.Size = new System.Drawing.Size(178, 22);
        this.mnuiCopy.Text = "Copy";
        this.mnuiCopy.Click += new System.EventHandler(this.copyCellTextToClipboard);
        // 
        // SyncPage
        // 
        this.Name = "SymbolsTabPage";
        this.mnuResult.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    protected override void Dispose(bool disposing) {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }//Dispose

    private ContextMenuStrip mnuResult;
    private System.Windows.Forms.ToolStripMenuItem mnuiCopy;
    private IContainer components;

    sealed partial class RowData : IDataGridViewRowData, IDataGridViewRowDataChecked {
        /// <summary>
        /// The update this row shows; every column text and sort key is read from it.
        /// </summary>
        readonly private bravelia.Symbols.UpdateData ctItem;

        public RowData(bravelia.Symbols.UpdateData upd) {
            ctItem = upd;
        }//ctor

        /// <summary>
        /// Writes column text into s only for indexes 0 to 4, so callers preset s to the value they
        /// want otherwise.
        /// </summary>
        public void getText(int index, ref String s) {
            if ((index < 0) || (index > 4))
                return;
            switch (index) {
                case 0:
                    s = ctItem.AddressRef.Name;
                    break;
                case 1:
                    s = ctItem.AddressRef.getMemorySize().ToString();
                    break;
                case 2:
                    s = ctItem.AddressRef.Address.ToString(ASAP2Demo.Properties.Resources.strHexAddress);
                    break;
                case 3:
                    // Create rows show an empty ELF address.
                    s = (ctItem.Type == bravelia.Symbols.UpdateType.Create) ? String.Empty :
                        ctItem.Address.ToString(ASAP2Demo.Properties.Resources.strHexAddress);
                    break;
                case 4:
                    s = EnumDescConverter.GetDescription(ctItem.Type);
                    break;
            }//switch
        }//getText
    }//RowData

    sealed partial class RowComparer : System.Collections.Generic.IComparer<RowData> {
        readonly DataGridView ctList;
        /// <summary>
        /// -1 means no column chosen yet; Compare then matches no case and falls back to the name.
        /// </summary>
        private int mSortedColumnIndex = -1;
        private SortOrder mOrder;

        internal RowComparer(DataGridView lstView) {
            ctList = lstView;
        }//ctor

        /// <summary>
        /// Orders rows by the sorted column, then by name on ties. For example, two Change rows
        /// named b and a sorted by type tie at 0 and then order a before b.
        /// </summary>
        public int Compare(RowData x, RowData y) {
            if (x == y)
                return 0;
            else {
                bravelia.Symbols.UpdateData itemX = x.Item;
                bravelia.Symbols.UpdateData itemY = y.Item;
                int result = 0;
                switch (mSortedColumnIndex) {
                    case 0:
                        result = itemX.AddressRef.Name.CompareTo(itemY.AddressRef.Name);
                        break;
                    case 1:
                        result = itemX.AddressRef.getMemorySize().CompareTo(itemY.AddressRef.getMemorySize());
                        break;
                    case 2: // A2L address
                        result = itemX.AddressRef.Address.CompareTo(itemY.AddressRef.Address);
                        break;
                    case 3: // ELF: address
                        result = itemX.Address.CompareTo(itemY.Address);
                        break;
                    case 4: // type
                        result = itemX.Type.CompareTo(itemY.Type);
                        break;
                }
                // If the elements are equal, sort by name
                if ((mSortedColumnIndex != 1) && (result == 0))
                    result = itemX.AddressRef.Name.CompareTo(itemY.AddressRef.Name);
                // If descending order, switch results
                if (mOrder == SortOrder.Descending)
                    result = (result < 0) ? 1 : (result > 0) ? (-1) : 0;
                return result;
            }
        }//Compare
    }//RowComparer
}//SyncPage
