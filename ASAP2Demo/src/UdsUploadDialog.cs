/*
 * Reads a memory range from an ECU over UDS and saves it to a file. The user sets a hex start
 * address and length, picks the upload service and, for ReadMemoryByAddress, a block size.
 * Address, length and block size are bound to application settings; the service is restored on
 * show and stored on close. Clicking Upload reads the inputs on the UI thread, then runs session
 * opening, the upload request and the memory transfer on a background task. The progress callback
 * drives the bar through BeginInvoke and turns the _isCanceled flag, set by the Cancel button,
 * into a cancellation request.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using bravelia.Diagnose.Comm.UDS;
using bravelia.Helpers;

using AppBase;
using ASAP2Demo;
using Properties = ASAP2Demo.Properties;

sealed class UdsUploadDialog : DiagnoseDialogBase
{
  /// <summary>
  /// Shared with the background task, which sets its DefaultReadBlockLength and UploadService
  /// before each upload.
  /// </summary>
  readonly UDSClient _uds;
  /// <summary>
  /// Written on the UI thread and read in onUpload; reset at the start of each upload.
  /// </summary>
  bool _isCanceled;

  IContainer components;
  ProgressBar progressBar1;
  Button btUpload;
  Label lbMsg;
  ExNumericUpDown neAddr;
  ExNumericUpDown neLen;
  ComboBox cbUDSService;
  ExNumericUpDown neBlockSize;

  /// <summary>
  /// Only builds the controls; the public constructor completes the setup.
  /// </summary>
  UdsUploadDialog() : base(DialogForm.ButtonsType.Cancel, false)
  {
    this.initializeComponent();
  }

  public UdsUploadDialog(UDSClient client) : this()
  {
    _uds = client;

    // Address and length span 0..uint.MaxValue because the upload casts both to UInt32.
    this.neLen.Minimum = this.neAddr.Minimum = 0;
    this.neLen.Maximum = this.neAddr.Maximum = uint.MaxValue;

    // Only these two services are offered, and the selection decides whether block size applies.
    this.cbUDSService.Items.AddRange(new object[] { SID.TransferData, SID.ReadMemoryByAddress });

    // Capped at int.MaxValue to match the int cast in onBtUploadClick.
    this.neBlockSize.Maximum = int.MaxValue;
  }

  protected override void OnShown(EventArgs e)
  {
    base.OnShown(e);
    // Upload stays disabled for a zero length. Setting SelectedItem raises SelectedIndexChanged,
    // which enables block size only for ReadMemoryByAddress.
    this.btUpload.Enabled = this.neLen.Value > 0;
    this.cbUDSService.SelectedItem = Properties.Settings.Default.UDSUploadService;
  }

  protected override void OnFormClosing(FormClosingEventArgs e)
  {
    base.OnFormClosing(e);
    // The service is saved only when the close actually proceeds.
    if (e.Cancel)
      return;

    Properties.Settings.Default.UDSUploadService = (SID)this.cbUDSService.SelectedItem;
  }

  void onBtUploadClick(object sender, EventArgs e)
  {
    // A click while an upload is still running is ignored.
    if (this.downloadTask != null && !this.downloadTask.IsCompleted)
      return;
    // All control values are read here on the UI thread; the task uses only these copies as
    // inputs.
    SID u = (SID)this.cbUDSService.SelectedItem;
    int bs = (int)this.neBlockSize.Value;
    long len = (long)this.neLen.Value, addr = (long)this.neAddr.Value;
    this.btUpload.Enabled = false;
    this.lbMsg.ForeColor = SystemColors.WindowText;
    this.lbMsg.Text = Properties.Resources.strUploading;
    this._isCanceled = false;
    // Only a completed task gets past the guard above, so the previous task can be disposed here.
    this.downloadTask?.Dispose();
    this.downloadTask = Task.Factory.StartNew(() =>
    {
      this._uds.DefaultReadBlockLength = bs;
      this._uds.UploadService = u;

      // The upload continues only if the session comes back as the extended diagnostic session;
      // any other result turns the message red and stops.
      if (this._uds.openSession() != DiagnosticSessionType.ExtendedDiagnosticSession)
      {
        // Invoke is needed because this lambda runs on a worker thread, not the UI thread.
        this.Invoke(new Action(() =>
          this.lbMsg.ForeColor = Color.Red
          ));
        this.getMainView().showOutput(string.Concat(this._uds, ": Upload canceled because openSession() failed"));
        return;
      }

      UInt32 ECUAddr = (UInt32)addr, MemLen = (UInt32)len, Len;

      // The upload request must succeed before the transfer starts.
      if (!this._uds.requestUpload(ECUAddr, MemLen, out Len))
      {
        this.Invoke(new Action(() =>
          this.lbMsg.ForeColor = Color.Red
          ));
        this.getMainView().showError(string.Concat("Upload canceled because ", Properties.Resources.strFailedToReqUpld));
        return;
      }

      byte[] buf1;
      // onUpload is called with progress updates and can stop the transfer through e.Cancel.
      if (!this._uds.uploadMemory(ECUAddr, MemLen, out buf1, onUpload))
      {
        this.Invoke(new Action(() =>
          this.lbMsg.ForeColor = Color.Red
          ));
        this.getMainView().showError(string.Concat("Failed to upload from ", this._uds.ToString()));
      }

      // The buffer is saved whenever uploadMemory leaves it non-null, even after it reported
      // failure. The name holds address and length as 8 hex digits; for example, 0x8000 and 0x100
      // give "Upload_00008000-00000100".
      buf1?.saveAs(string.Concat("Upload_", ECUAddr.ToString("X8"), "-", MemLen.ToString("X8")), true);
    });
  }

  void onUpload(object sender, ProgressArgs e)
  {
    // Once the flag is set, every following progress call passes the cancel request back through
    // e.Cancel.
    if (this._isCanceled)
      e.Cancel = true;
    // BeginInvoke posts the bar update to the UI thread without waiting for it.
    this.BeginInvoke((Action)(() =>
    {
      // Percent (0..100) fits the bar's default 0–100 range.
      this.progressBar1.Value = e.Percent;
      this.progressBar1.Invalidate();
    }));
  }

  void onButtonClicked(object sender, EventArgs e)
  {
    // Only Cancel during a running upload is intercepted. The user must confirm, and the default
    // answer is Cancel.
    if ((DialogForm.ButtonsType)((Button)sender).Tag == DialogForm.ButtonsType.Cancel)
      if (this.downloadTask != null && !this.downloadTask.IsCompleted)
      {
        if (DialogResult.OK != MessageBox.Show(this, Properties.Resources.strUpCancel, this.Text, MessageBoxButtons.OKCancel,
          MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
          return;

        // After confirmation, the dialog is kept open (DialogResult None) and the flag makes the
        // next progress callback request cancellation.
        this.DialogResult = DialogResult.None;
        this._isCanceled = true;
      }
  }

  void onNeLenValueChanged(object sender, EventArgs e)
  {
    // A zero length disables Upload; the running-task check in the click handler still prevents a
    // second start.
    this.btUpload.Enabled = this.neLen.Value > 0;
  }

  void onCbUDSService_SelectedIndexChanged(object sender, EventArgs e)
  {
    // Block size applies only to ReadMemoryByAddress.
    this.neBlockSize.Enabled = (SID)this.cbUDSService.SelectedItem == SID.ReadMemoryByAddress;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && (this.components != null))
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Lays out a table with 3 columns and 6 rows: address, length, service, block size, the progress
  /// bar across all columns, then Upload next to the message label.
  /// </summary>
  void initializeComponent()
  {
    this.lbMsg = new Label();
    this.btUpload = new Button();
    this.neBlockSize = new ExNumericUpDown();
    this.progressBar1 = new ProgressBar();
    this.cbUDSService = new ComboBox();
    this.neAddr = new ExNumericUpDown();
    this.neLen = new ExNumericUpDown();
    Label label1 = new Label();
    Label label2 = new Label();
    Label label4 = new Label();
    Label label3 = new Label();
    Label label5 = new Label();
    Label label9 = new Label();
    Label label12 = new Label();
    TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
    tableLayoutPanel1.SuspendLayout();
    ((ISupportInitialize)this.neBlockSize).BeginInit();
    ((ISupportInitialize)this.neAddr).BeginInit();
    ((ISupportInitialize)this.neLen).BeginInit();
    this.SuspendLayout();
    label1.AutoSize = true;
    label1.Location = new Point(13, 10);
    label1.Name = "label1";
    label1.Padding = new Padding(0, 5, 0, 0);
    label1.Size = new Size(77, 18);
    label1.TabIndex = 0;
    label1.Text = "Start Address";
    label2.AutoSize = true;
    label2.Location = new Point(13, 32);
    label2.Name = "label2";
    label2.Padding = new Padding(0, 5, 0, 0);
    label2.Size = new Size(46, 18);
    label2.TabIndex = 3;
    label2.Text = "Length";
    label4.AutoSize = true;
    label4.Location = new Point(209, 10);
    label4.Name = "label4";
    label4.Padding = new Padding(0, 5, 0, 0);
    label4.Size = new Size(25, 18);
    label4.TabIndex = 2;
    label4.Text = "byte";
    label3.AutoSize = true;
    label3.Location = new Point(209, 32);
    label3.Name = "label3";
    label3.Padding = new Padding(0, 5, 0, 0);
    label3.Size = new Size(25, 18);
    label3.TabIndex = 5;
    label3.Text = "byte";
    label5.AutoSize = true;
    label5.Location = new Point(13, 59);
    label5.Margin = new Padding(3, 5, 3, 0);
    label5.Name = "label5";
    label5.Size = new Size(86, 13);
    label5.TabIndex = 6;
    label5.Text = "UDS Upload Service";
    label9.AutoSize = true;
    label9.Location = new Point(13, 81);
    label9.Name = "label9";
    label9.Padding = new Padding(0, 5, 0, 0);
    label9.Size = new Size(56, 18);
    label9.TabIndex = 8;
    label9.Text = "Block size";
    label12.AutoSize = true;
    label12.Location = new Point(209, 81);
    label12.Name = "label12";
    label12.Padding = new Padding(0, 5, 0, 0);
    label12.Size = new Size(34, 18);
    label12.TabIndex = 10;
    label12.Text = "byte";
    tableLayoutPanel1.AutoSize = true;
    tableLayoutPanel1.BackColor = SystemColors.Window;
    tableLayoutPanel1.ColumnCount = 3;
    tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
    tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
    tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
    tableLayoutPanel1.Controls.Add(this.lbMsg, 1, 5);
    tableLayoutPanel1.Controls.Add(label9, 0, 3);
    tableLayoutPanel1.Controls.Add(this.btUpload, 0, 5);
    tableLayoutPanel1.Controls.Add(this.neBlockSize, 1, 3);
    tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 4);
    tableLayoutPanel1.Controls.Add(label1, 0, 0);
    tableLayoutPanel1.Controls.Add(label2, 0, 1);
    tableLayoutPanel1.Controls.Add(label5, 0, 2);
    tableLayoutPanel1.Controls.Add(this.cbUDSService, 1, 2);
    tableLayoutPanel1.Controls.Add(this.neAddr, 1, 0);
    tableLayoutPanel1.Controls.Add(this.neLen, 1, 1);
    tableLayoutPanel1.Controls.Add(label12, 2, 3);
    tableLayoutPanel1.Controls.Add(label3, 2, 1);
    tableLayoutPanel1.Controls.Add(label4, 2, 0);
    tableLayoutPanel1.Dock = DockStyle.Fill;
    tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
    tableLayoutPanel1.Location = new Point(0, 0);
    tableLayoutPanel1.Name = "tableLayoutPanel1";
    tableLayoutPanel1.Padding = new Padding(10);
    tableLayoutPanel1.RowCount = 6;
    tableLayoutPanel1.RowStyles.Add(new RowStyle());
    tableLayoutPanel1.RowStyles.Add(new RowStyle());
    tableLayoutPanel1.RowStyles.Add(new RowStyle());
    tableLayoutPanel1.RowStyles.Add(new RowStyle());
    tableLayoutPanel1.RowStyles.Add(new RowStyle());
    tableLayoutPanel1.RowStyles.Add(new RowStyle());
    tableLayoutPanel1.Size = new Size(414, 187);
    tableLayoutPanel1.TabIndex = 0;
    this.lbMsg.AutoSize = true;
    tableLayoutPanel1.SetColumnSpan(this.lbMsg, 2);
    this.lbMsg.Location = new Point(111, 138);
    this.lbMsg.Margin = new Padding(3, 6, 3, 0);
    this.lbMsg.Name = "lbMsg";
    this.lbMsg.Size = new Size(0, 13);
    this.lbMsg.TabIndex = 13;
    this.lbMsg.TextAlign = ContentAlignment.MiddleRight;
    this.btUpload.AutoSize = true;
    this.btUpload.Enabled = false;
    this.btUpload.Location = new Point(13, 135);
    this.btUpload.Name = "btUpload";
    this.btUpload.Size = new Size(92, 23);
    this.btUpload.TabIndex = 12;
    this.btUpload.Text = "Upload...";
    this.btUpload.UseVisualStyleBackColor = true;
    this.btUpload.Click += onBtUploadClick;
    // The binding writes each change straight back to the settings (OnPropertyChanged), so the
    // settings follow the control without extra code.
    this.neBlockSize.DataBindings.Add(new Binding("Value", Properties.Settings.Default, "UDSReadBlockSize", true, DataSourceUpdateMode.OnPropertyChanged));
    this.neBlockSize.Location = new Point(111, 81);
    this.neBlockSize.Margin = new Padding(3, 0, 3, 0);
    this.neBlockSize.Name = "neBlockSize";
    this.neBlockSize.Size = new Size(92, 22);
    this.neBlockSize.TabIndex = 9;
    this.neBlockSize.Value = Properties.Settings.Default.UDSReadBlockSize;
    tableLayoutPanel1.SetColumnSpan(this.progressBar1, 3);
    this.progressBar1.Dock = DockStyle.Top;
    this.progressBar1.Location = new Point(13, 106);
    this.progressBar1.Name = "progressBar1";
    this.progressBar1.Size = new Size(388, 23);
    this.progressBar1.TabIndex = 11;
    tableLayoutPanel1.SetColumnSpan(this.cbUDSService, 2);
    this.cbUDSService.DropDownStyle = ComboBoxStyle.DropDownList;
    this.cbUDSService.FormattingEnabled = true;
    this.cbUDSService.Location = new Point(111, 57);
    this.cbUDSService.Name = "cbUDSService";
    this.cbUDSService.Size = new Size(157, 21);
    this.cbUDSService.TabIndex = 7;
    this.cbUDSService.SelectedIndexChanged += onCbUDSService_SelectedIndexChanged;
    this.neAddr.DataBindings.Add(new Binding("Value", Properties.Settings.Default, "UDSUploadStart", true, DataSourceUpdateMode.OnPropertyChanged));
    // Address and length are entered and shown in hex.
    this.neAddr.Hexadecimal = true;
    this.neAddr.Location = new Point(111, 10);
    this.neAddr.Margin = new Padding(3, 0, 3, 0);
    this.neAddr.Name = "neAddr";
    this.neAddr.Size = new Size(92, 22);
    this.neAddr.TabIndex = 1;
    this.neAddr.Value = Properties.Settings.Default.UDSUploadStart;
    this.neLen.DataBindings.Add(new Binding("Value", Properties.Settings.Default, "UDSUploadLen", true, DataSourceUpdateMode.OnPropertyChanged));
    this.neLen.Hexadecimal = true;
    this.neLen.Location = new Point(111, 32);
    this.neLen.Margin = new Padding(3, 0, 3, 0);
    this.neLen.Name = "neLen";
    this.neLen.Size = new Size(92, 22);
    this.neLen.TabIndex = 4;
    this.neLen.Value = Properties.Settings.Default.UDSUploadLen;
    this.neLen.ValueChanged += onNeLenValueChanged;
    base.ClientSize = new Size(414, 230);
    base.Controls.Add(tableLayoutPanel1);
    base.Name = "BusyUploadDlg";
    base.ShowHeader = false;
    this.Text = "Upload from ECU";
    // Routes the base dialog's buttons to onButtonClicked, which handles Cancel during an upload.
    base.ButtonClicked += onButtonClicked;
    // Index 0 puts the table at the top of the z-order, so it is docked last and Fill takes the
    // space left by the other docked controls.
    base.Controls.SetChildIndex(tableLayoutPanel1, 0);
    tableLayoutPanel1.ResumeLayout(false);
    tableLayoutPanel1.PerformLayout();
    ((ISupportInitialize)this.neBlockSize).EndInit();
    ((ISupportInitialize)this.neAddr).EndInit();
    ((ISupportInitialize)this.neLen).EndInit();
    base.ResumeLayout(false);
    base.PerformLayout();
  }
}
