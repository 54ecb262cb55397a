using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using bravelia.Comm.LIN;
using ASAP2Demo.Logs;
using Properties = ASAP2Demo.Properties;

internal sealed class LinLogGrid : LogViewControl {

  internal AppBase.VirtualDataGridViewOwnerDraw<LinLogRow> grid;
  private IContainer components;
  private readonly System.Collections.Generic.List<LinLogRow> m_data = new System.Collections.Generic.List<LinLogRow>();
  public LinLogGrid() {
    InitializeComponent();
  }

  internal override DataGridView GetDataGridView() {
    return grid;
  }

  internal override void ApplyLayout() {
    this.grid = new AppBase.VirtualDataGridViewOwnerDraw<LinLogRow>(m_data);
    this.grid.SuspendLayout();
    
    AppBase.FilteredTextBoxColumn[] cols = new AppBase.FilteredTextBoxColumn[6];
    for (int i = 0; i < cols.Length; ++i) { cols[i] = new AppBase.FilteredTextBoxColumn(); }
    grid.Columns.AddRange(cols);

    for (int i = 0; i < cols.Length; ++i) {
      AppBase.FilteredTextBoxColumn col = (AppBase.FilteredTextBoxColumn)grid.Columns[i];
      col.HeaderCell.Style.WrapMode = col.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
      col.PreferredWidthNeeded += new EventHandler<AppBase.FilteredTextBoxColumn.DataGridViewPreferredWidthArgs>(
        grid.colPreferredWidthNeeded
      );
      col.Enabled = false;
      switch (i) {
        case 0:
          col.HeaderText = Properties.Resources.strMsgLogTimeHeader;
          if (Properties.Settings.Default.LogLINColTime != null)
            AppBase.ExDataGridView.setColConf(col, Properties.Settings.Default.LogLINColTime);
          col.HeaderCell.ToolTipText = Properties.Resources.strTTLogColTime;
          break;
        case 1:
          col.HeaderText = Properties.Resources.strMsgLogSourceHeader;
          col.Width += 50;
          if (Properties.Settings.Default.LogLINColSource != null) 
            AppBase.ExDataGridView.setColConf(col, Properties.Settings.Default.LogLINColSource);
          col.HeaderCell.ToolTipText = Properties.Resources.strTTLogColSource;
          break;
        case 2:
          col.HeaderText = Properties.Resources.strMsgLogIdHeader;
          col.HeaderCell.Style.Alignment = col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
          col.Width -= 20;
          if (Properties.Settings.Default.LogLINColID != null)
            AppBase.ExDataGridView.setColConf(col, Properties.Settings.Default.LogLINColID);
          col.HeaderCell.ToolTipText = Properties.Resources.strTTLogColLINId;
          break;
        case 3:
          col.HeaderText = Properties.Resources.strMsgLogLenHeader;
          col.HeaderCell.Style.Alignment = col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
          col.Width -= 60;
          if (Properties.Settings.Default.LogLINColLen != null)
            AppBase.ExDataGridView.setColConf(col, Properties.Settings.Default.LogLINColLen);
          col.HeaderCell.ToolTipText = Properties.Resources.strTTLogColLen;
          break;
        case 4:
          col.HeaderText = Properties.Resources.strMsgLogDataHeader;
          if (Properties.Settings.Default.LogLINColData != null)
            AppBase.ExDataGridView.setColConf(col, Properties.Settings.Default.LogLINColData);
          col.HeaderCell.ToolTipText = Properties.Resources.strTTLogColData;
          break;
        case 5:
          col.HeaderText = Properties.Resources.strMsgLogASCIIHeader;
          col.Width -= 20;
          if (Properties.Settings.Default.LogLINColAData != null)
            AppBase.ExDataGridView.setColConf(col, Properties.Settings.Default.LogLINColAData);
          col.HeaderCell.ToolTipText = Properties.Resources.strTTLogColASCII;
          break;
      }
    }
    ConfigureGrid(grid);
    this.grid.ResumeLayout();

    Controls.Add(grid);
    Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
    bravelia.ASAP2.Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
  }

  private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e) {
    string name = e.PropertyName;
    if (name == "MaxLogCount" || name == "LINMsgProcMode") {
      SetGridSuspended(true);
      return;
    }
    if (name != "LogLINFramesToFile") 
      return;
    LINFrameQueue.Instance.updateFileLogSetting(Properties.Settings.Default.LogLINFramesToFile, Properties.Settings.Default.LogFramesFilePath);
    ((LogsDlg)TopLevelControl).linLogToFileToolStripMenuItem.Checked = LINFrameQueue.Instance.IsWritingToFile;
  }

  #region helpers
  override protected void OnHandleCreated(System.EventArgs e) {
    base.OnHandleCreated(e);
    if (DesignMode) { return; }
    if (Parent != null && Properties.Settings.Default.LINLogActive) {
      SetGridSuspended(true);
      grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
    }
  }
  #endregion

  #region event-handlers (dialog)

  internal override void OnViewRefresh(object sender, EventArgs e) {
    LogsDlg frm = TopLevelControl as LogsDlg;
    if (frm == null) { return; }
    if ( !Properties.Settings.Default.LINLogActive) { return; }
    ScrollToLastRow(this, grid);
  }

  internal override void UpdateRowHeights() {
    LINFrameQueue.Instance.clear();
    DefaultFontSize = bravelia.Helpers.TimeBase.Elapsed.TotalSeconds;
    SetGridSuspended(true);
  }

  internal override void OnContentReset() {
    grid.copyToClipboard(true, '\t');
  }

  protected override void OnMouseWheel(MouseEventArgs e) { grid.onMouseWheel(e); }

  #endregion

  /// <summary>Fetches a list of <see cref="LinLogRow"/>s from <see cref="LINFrameQueue.Instance"/>.</summary>
  /// <param name="clearFirst">If true, all frames in queue are fetched. Otherwise only the unread ones.</param>
  private LinLogRow[] getLogEntries(bool clearFirst, out int logMaxCount) {
    LINFrame[] frms = clearFirst ? LINFrameQueue.Instance.getFrames(out logMaxCount) : LINFrameQueue.Instance.getUnreadFrames(out logMaxCount);
    System.Collections.Generic.List<LinLogRow> entries = new System.Collections.Generic.List<LinLogRow>(frms.Length);
    for (int i = 0; i < frms.Length; ++i) { entries.Add(new LinLogRow(frms[i])); }
    return entries.ToArray();
  }
  
  /// <inheritdoc/>
  protected override void SetGridSuspended(bool clearFirst) {
    // get selected row, if needed
    LINFrame selLogFrame = null;
    int scrollDelta = 0;
    if (clearFirst && grid.CurrentCell != null) {
      int curRowIdx = grid.CurrentCell.RowIndex;
      scrollDelta = curRowIdx - grid.FirstDisplayedScrollingRowIndex;
      selLogFrame = m_data[curRowIdx].Frame;
    }

    // update frames
    int logMaxCount;
    LinLogRow[] entries = getLogEntries(clearFirst, out logMaxCount);
    if (clearFirst) { m_data.Clear(); }
    m_data.AddRange(entries);
    bool clearRows = clearFirst || m_data.Count > logMaxCount;

    // remove oldest frames which exceed user's MaxLogCount
    if ( m_data.Count > logMaxCount ) m_data.RemoveRange(0, m_data.Count - logMaxCount);

    // (re)load data grid
    if ( clearRows ) grid.Rows.Clear();
    grid.RowCount = m_data.Count;

    // re-select entry, if any
    if (selLogFrame != null) {
      for (int i = m_data.Count - 1; i >= 0; --i) {
        if (m_data[i].Frame == selLogFrame) {
          grid.setSelectedEntries(new LinLogRow[]{ m_data[i] }, m_data, scrollDelta);
        }
      }
    }
    LogsDlg dlg = TopLevelControl as LogsDlg;
    if (dlg == null) { return; }
    dlg.linLogCountStripLbl.Text = string.Format(Properties.Resources.strMsgLogCount, m_data.Count);
  }

  protected override void Dispose(bool disposing) {
    Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
    bravelia.ASAP2.Properties.Settings.Default.PropertyChanged -= Default_PropertyChanged;
    if (disposing && components != null) {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    this.components = new Container();
    this.SuspendLayout();
    this.AutoScaleDimensions = new SizeF(6F, 13F);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.Name = "LinLogGrid";
    this.Size = new Size(327, 354);
    this.ResumeLayout(false);
  }

  /// <summary>LIN data entry for LogsDialog.</summary>
  internal sealed class LinLogRow : AppBase.IDataGridViewRowData {
    private readonly LINFrame m_Frame;
    /// <summary>creates a grid entry from passed frame</summary>
    public LinLogRow(LINFrame frm) { m_Frame = frm; }
    /// <summary>
    /// Gets text of requested column.
    /// </summary>
    public void getText(int col, ref string text) {
      if (col < 0 || col > 5) return;
      switch (col) {
        case 0: text = Frame.getTimeStr(LogViewControl.DefaultFontSize); break;
        case 1: text = Frame.BusID; break;
        case 2: text = LINProvider.toLINIDString(Frame.ID); break;
        case 3: text = Frame.Data.Length.ToString(); break;
        case 4: text = Frame.getDataStr(); break;
        case 5: text = Frame.getDataASCIIStr('\0'); break;
      }
    }
    public void getCellPaintData(int col, out string text, out Image image, out Color foreColor, out Color backColor) {
      text = string.Empty;
      getText(col, ref text);
      image = null;
      foreColor = backColor = Color.Empty;
    }
    /// <summary>The <see cref="LINFrame"/> associated to this entry</summary>
    public LINFrame Frame { get { return m_Frame; } }
  } // LinLogRow

} // LinLogGrid
