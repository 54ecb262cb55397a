/*
 * Shows a read-only table that compares memory-segment checksums computed from loaded data files
 * with checksums read from the connected ECU. On construction, createData walks the non-empty data
 * segments of each data file. It adds one row per segment holding the checksum of the file bytes.
 * For the first file it also adds a RAM row and a FLASH row whose checksum starts at
 * uint.MaxValue, meaning not yet read. When the form is shown, workerTaskAction fills those
 * checksums on a background task, and each result is marshalled to the UI thread, where
 * setControlsFinished compares rows and repaints the virtual grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.Properties;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.Helpers;
using bravelia.Comm;
using bravelia.VaMEditor;

internal sealed partial class MemoryChecksumDialog : DiagnoseDialogBase
{
  /// <summary>
  /// Virtual-mode grid built in setupDataGridView over segmentRows; it holds no cell data of its
  /// own and asks each SegmentRow for text and icons.
  /// </summary>
  private AppBase.VirtualDataGridViewOwnerDraw<MemoryChecksumDialog.SegmentRow> dataGridView;
  /// <summary>
  /// Row list shared by the grid, the worker task (which writes Checksum and IsOnline) and
  /// setControlsFinished; it is filled only in the constructor.
  /// </summary>
  private readonly List<MemoryChecksumDialog.SegmentRow> segmentRows = new List<MemoryChecksumDialog.SegmentRow>();
  private readonly A2LCCP_TP_BLOB blobTransferer;
  private IContainer components;
  private Panel panelLogTab;

  /// <summary>
  /// MinimumWidth 32 is also the base width that ScaleControl multiplies by the form's scale
  /// factor.
  /// </summary>
  internal static DataGridViewTextBoxColumn CreateTextColumn(string headerText) => new DataGridViewTextBoxColumn()
  {
    HeaderText = headerText,
    AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
    MinimumWidth = 32
  };

  /// <summary>
  /// Builds only the form layout, with no buttons, rows or grid.
  /// </summary>
  private MemoryChecksumDialog()
    : base(DialogForm.ButtonsType.None, false)
  {
    this.InitializeComponent();
  }

  public MemoryChecksumDialog(
    A2LMODULE module,
    CommMaster commMaster,
    ChecksumType checksumEDCType,
    A2LCCP_TP_BLOB blobTransferer = null)
    : base(DialogForm.ButtonsType.Close, module, commMaster, true)
  {
    // Must run before setupDataGridView, which adds the grid to panelLogTab created here.
    this.InitializeComponent();
    this.Icon = Icon.FromHandle(Resources.CompareData.GetHicon());
    this.blobTransferer = blobTransferer;
    this.setupDataGridView();
    // The rows must exist before RowCount is set, because in virtual mode the grid uses RowCount
    // to decide which list indexes it reads.
    this.createData(module, checksumEDCType);
    this.dataGridView.RowCount = this.segmentRows.Count;
    this.dataGridView.AutoResizeColumns();
  }

  private void createData(A2LMODULE module, ChecksumType checksumEDCType)
  {
    // Out-parameter of buildChecksum; it is shared across all segments and not read afterwards.
    byte checksumError = 0;
    try
    {
      this.dataGridView.SuspendLayout();
      List<A2LMEMORY_SEGMENT> nodeList = module.RefModPar.getNodeList<A2LMEMORY_SEGMENT>(false);
      List<IDataFile> dataFiles = ((ProjectTag) module.Parent.Tag).DataFiles;
      for (int fileIndex = 0; fileIndex < dataFiles.Count; ++fileIndex)
      {
        IDataFile dataFile = dataFiles[fileIndex];
        // The file name is used as a row prefix only when several files are loaded; with one file
        // rowName starts empty and becomes just the A2L segment name.
        string fileLabel = dataFiles.Count > 1 ? Path.GetFileName(dataFile.SourceFilename) : string.Empty;
        foreach (MemorySegment segment in dataFile.SegmentList)
        {
          if (segment.Size != 0 && segment.IsDataSegment)
          {
            string rowName = fileLabel;
            // Picks the first A2L memory segment that the data segment's checkNode accepts; if
            // none matches, the row keeps only the file label, which may be empty.
            A2LMEMORY_SEGMENT a2lSegment = nodeList.FirstOrDefault<A2LMEMORY_SEGMENT>(n => segment.checkNode(n));
            if (a2lSegment != null)
            {
              if (rowName.Length <= 0)
                rowName = a2lSegment.Name;
              else
                rowName = rowName + " - " + a2lSegment.Name;
            }
            // ECU rows are added once, taken from the first file's segments, so later files only
            // add rows holding file checksums.
            if (fileIndex == 0)
            {
              // pageRow 0 gives the RAM row and 1 the FLASH row; uint.MaxValue marks the checksum
              // as unread so workerTaskAction will fetch it.
              for (int pageRow = 0; pageRow < 2; ++pageRow)
                this.segmentRows.Add(new MemoryChecksumDialog.SegmentRow(rowName, string.Empty, checksumEDCType, (byte) 0, segment.Address, (uint) segment.Size, uint.MaxValue, pageRow == 0 ? ECUPage.RAM : ECUPage.FLASH));
            }
            // Checksums the whole segment from offset 0 with the same method shown in the
            // compare-type column.
            uint fileChecksum = Checksum.buildChecksum(checksumEDCType, segment.Data, 0, segment.Size, ref checksumError);
            this.segmentRows.Add(new MemoryChecksumDialog.SegmentRow(rowName, EnumDescConverter.GetDescription<MEMORYPRG_TYPE>(segment.PrgType), checksumEDCType, (byte) 0, segment.Address, (uint) segment.Size, fileChecksum, ECUPage.NotSet));
          }
        }
      }
    }
    finally
    {
      this.dataGridView.ResumeLayout();
    }
  }

  private void setupDataGridView()
  {
    DataGridViewTextBoxColumn nameColumn = MemoryChecksumDialog.CreateTextColumn(Resources.strName);
    DataGridViewTextBoxColumn typeColumn = MemoryChecksumDialog.CreateTextColumn(Resources.strType);
    DataGridViewTextBoxColumn typeToCompareColumn = MemoryChecksumDialog.CreateTextColumn(Resources.strTypeToCompare);
    DataGridViewTextBoxColumn addressColumn = MemoryChecksumDialog.CreateTextColumn(Resources.strAddress);
    DataGridViewTextBoxColumn sizeColumn = MemoryChecksumDialog.CreateTextColumn(Resources.strSize);
    DataGridViewTextBoxColumn valueColumn = MemoryChecksumDialog.CreateTextColumn(bravelia.VaMEditor.Properties.Resources.strValue);
    DataGridViewTextBoxColumn valueToCompareColumn = MemoryChecksumDialog.CreateTextColumn(Resources.strValueToCompare);
    this.dataGridView = new AppBase.VirtualDataGridViewOwnerDraw<MemoryChecksumDialog.SegmentRow>(this.segmentRows);
    this.dataGridView.AllowUserToOrderColumns = true;
    this.dataGridView.BackgroundColor = SystemColors.Window;
    this.dataGridView.BorderStyle = BorderStyle.None;
    this.dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
    this.dataGridView.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle()
    {
      WrapMode = DataGridViewTriState.False
    };
    this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
    this.dataGridView.Columns.AddRange(nameColumn, typeColumn, typeToCompareColumn, addressColumn, sizeColumn, valueColumn, valueToCompareColumn);
    this.dataGridView.Dock = DockStyle.Fill;
    this.dataGridView.ReadOnly = true;
    // One chained assignment sets all ten of these properties to false.
    this.dataGridView.RowHeadersVisible = this.dataGridView.AllowUserToAddRows = this.dataGridView.AllowUserToDeleteRows = this.dataGridView.AllowUserToResizeColumns = this.dataGridView.AllowUserToResizeRows = this.dataGridView.MultiSelect = this.dataGridView.ShowCellErrors = this.dataGridView.ShowCellToolTips = this.dataGridView.ShowEditingIcon = this.dataGridView.ShowRowErrors = false;
    this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    this.dataGridView.TabIndex = 0;
    // Required for the owner-draw grid to pull cell values from segmentRows instead of storing
    // them.
    this.dataGridView.VirtualMode = true;
    this.dataGridView.StandardTab = this.dataGridView.StandardEnter = true;
    this.panelLogTab.Controls.Add(this.dataGridView);
  }

  protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
  {
    // Skipped before setupDataGridView has run and when there is no horizontal scaling.
    if (this.dataGridView != null && factor.Width != 1.0)
    {
      foreach (DataGridViewColumn column in this.dataGridView.Columns)
      {
        // Example: MinimumWidth 32 with AutoScaleFactor.Width 1.5 gives 48, which becomes both the
        // width and the new minimum.
        int scaledWidth = (int) Math.Round((double) (column.MinimumWidth * this.AutoScaleFactor.Width));
        column.Width = scaledWidth;
        column.MinimumWidth = scaledWidth;
      }
      this.dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
    }
    base.ScaleControl(factor, specified);
  }

  protected override void OnShown(EventArgs e)
  {
    base.OnShown(e);
    this.dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
    this.DescriptionText = Resources.strPleaseWait;
    // Disposes any task left from an earlier showing before starting a new one in the same field.
    this.downloadTask?.Dispose();
    // Runs the ECU reads on the thread pool so the dialog stays responsive while "please wait" is
    // shown.
    this.downloadTask = Task.Factory.StartNew(new Action(this.workerTaskAction));
  }

  private void workerTaskActionFinished()
  {
    // BeginInvoke queues the update on the UI thread without blocking the worker, since the grid
    // and buttons may only be touched there.
    this.BeginInvoke(new Action(this.setControlsFinished));
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    this.panelLogTab = new Panel();
    this.SuspendLayout();
    this.panelLogTab.BackColor = SystemColors.Window;
    this.panelLogTab.Dock = DockStyle.Fill;
    this.panelLogTab.Location = new Point(0, 48);
    this.panelLogTab.Name = "panelLogTab";
    this.panelLogTab.Padding = new Padding(10);
    this.panelLogTab.Size = new Size(784, 290);
    this.panelLogTab.TabIndex = 257;
    this.ClientSize = new Size(784, 381);
    this.Controls.Add(this.panelLogTab);
    this.HeaderText = "compare";
    this.Name = nameof (MemoryChecksumDialog);
    this.Controls.SetChildIndex(this.panelLogTab, 0);
    this.ResumeLayout(false);
    this.PerformLayout();
  }

  private void workerTaskAction()
  {
    // Remembered so the ECU can be switched back to its original page after the reads.
    ECUPage savedPage = this.commMaster.ActivePage;
    try
    {
      foreach (MemoryChecksumDialog.SegmentRow row in this.segmentRows)
      {
        // Only ECU rows that are still unread are handled, and a row is skipped when switching to
        // its page fails.
        if (row.Page != ECUPage.NotSet && row.Checksum == uint.MaxValue && this.commMaster.setPage(row.Page))
        {
          uint address = row.Address;
          // Address translation applies only when a blob transferer was passed in and the CCP
          // translation setting is on; otherwise the A2L address is used as is.
          if (this.blobTransferer != null && bravelia.ASAP2.Properties.Settings.Default.CCPAddressTranslation)
            address = this.blobTransferer.computeAddress(row.AddressExtension, row.Address, row.Page);
          // Writes the result straight into the row's Checksum field, which the UI thread then
          // shows.
          this.commMaster.getChecksum(row.AddressExtension, address, row.Size, ref row.Checksum);
          if (row.Page == ECUPage.FLASH)
            row.IsOnline = true;
          // This is called after every row that is read, and once more at the end. Comparison,
          // repaint and enabling Close therefore happen after each read.
          this.workerTaskActionFinished();
        }
      }
    }
    catch
    {
    }
    finally
    {
      // Runs even after an exception ends the loop early, so the final status update and enabling
      // Close always happen.
      this.workerTaskActionFinished();
      // Restores the page only while still connected and only if it changed.
      if (this.commMaster != null && this.commMaster.Connected && savedPage != this.commMaster.ActivePage)
        this.commMaster.setPage(savedPage);
    }
  }

  private void setControlsFinished()
  {
    this.DescriptionText = Resources.strAnalysisComplete;
    foreach (MemoryChecksumDialog.SegmentRow check in this.segmentRows)
    {
      // Uses the first row that checkSegment accepts for this row; when that is a different row,
      // IsOnline records whether the two checksums are equal.
      MemoryChecksumDialog.SegmentRow firstMatch = this.segmentRows.FirstOrDefault<MemoryChecksumDialog.SegmentRow>(n => n.checkSegment(check));
      if (firstMatch != null && firstMatch != check)
        check.IsOnline = firstMatch.Checksum == check.Checksum;
    }
    this.dataGridView.Invalidate();
    this.dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
    // Close stays disabled until the first update arrives from the worker.
    this.SetButtonState(DialogForm.ButtonsType.Close, true);
  }

  private sealed partial class SegmentRow : IDataGridViewRowData
  {
    public string Name;
    public string PageLabel;
    public ChecksumType ChecksumMethod;
    public byte AddressExtension;
    public uint Address;
    public uint Size;
    public uint Checksum;
    /// <summary>
    /// NotSet marks a row holding a file checksum; RAM or FLASH marks a row to be read from the
    /// ECU.
    /// </summary>
    public ECUPage Page;
    /// <summary>
    /// Chooses the green icon over the orange one in the status column.
    /// </summary>
    public bool IsOnline;

    public SegmentRow(
      string name,
      string pageLabel,
      ChecksumType checksumEDCType,
      byte addressExtension,
      uint address,
      uint size,
      uint checksum,
      ECUPage page = ECUPage.NotSet)
    {
      this.Name = name;
      this.PageLabel = pageLabel;
      this.ChecksumMethod = checksumEDCType;
      this.AddressExtension = addressExtension;
      this.Address = address;
      this.Size = size;
      this.Checksum = checksum;
      this.Page = page;
    }

    public void getCellPaintData(
      int columnIndex,
      out string text,
      out System.Drawing.Image rImage,
      out System.Drawing.Color rForeColor,
      out System.Drawing.Color rBackColor)
    {
      rForeColor = SystemColors.WindowText;
      rBackColor = SystemColors.Window;
      text = null;
      this.getText(columnIndex, ref text);
      rImage = null;
      switch (columnIndex)
      {
        case 0:
          // The icon tells ECU page rows apart from data-file rows.
          rImage = this.Page != ECUPage.NotSet ? Resources.app.ToBitmap() : Resources.database;
          break;
        case 6:
          // Offline icon while unread (uint.MaxValue), online when IsOnline is set, orange
          // otherwise.
          rImage = this.Checksum == uint.MaxValue ? AppBase.Properties.Resources.offline : (this.IsOnline ? AppBase.Properties.Resources.online : AppBase.Properties.Resources.onlineOrange);
          break;
      }
    }

    public void getText(int columnIndex, ref string rText)
    {
      switch (columnIndex)
      {
        case 0:
          rText = this.Name;
          break;
        case 1:
          // File rows show the program type stored in PageLabel; ECU rows, whose label is empty,
          // show the page description.
          rText = string.IsNullOrEmpty(this.PageLabel) ? EnumDescConverter.GetDescription<ECUPage>(this.Page) : this.PageLabel;
          break;
        case 2:
          rText = EnumDescConverter.GetDescription<ChecksumType>(this.ChecksumMethod);
          break;
        case 3:
          rText = string.Format("0x{0:X08}", this.Address);
          break;
        case 4:
          // Example: Size 2048 gives "2048 byte (2.00 Kb)".
          rText = string.Format("{0} byte ({1:0.00} Kb)", this.Size, this.Size / 1024.0);
          break;
        case 5:
          // uint.MaxValue is the unread sentinel, so it is shown as "not performed" instead of as
          // a hex value.
          rText = this.Checksum != uint.MaxValue ? string.Format("0x{0:X08}", this.Checksum) : Resources.strCompareHasNotBeenPerformed;
          break;
        case 6:
          // The status column is icon-only.
          rText = string.Empty;
          break;
        // Other indexes leave rText unchanged, which is null when called from getCellPaintData.
        default:
          break;
      }
    }
  }
}
