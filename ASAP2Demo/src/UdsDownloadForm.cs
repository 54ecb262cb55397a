/*
 * Lets the user pick a data file, lists its segments in a grid and downloads them one by one
 * through the UDS client on a background task. The constructor restores the saved file, and
 * OnShown restores the saved write service. SetDataFile fills the grid so that row i matches
 * SegmentList[i]. btnDownload_Click stores its task in downloadTask, which the base class checks
 * to refuse closing while it runs. The worker sends requests while every grid change is marshalled
 * back with Invoke or BeginInvoke, and the cancel field links the Close button to the progress
 * callback.
 */
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Diagnose.Comm.Dump;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

sealed class UdsDownloadForm : DiagnoseDialogBase
{
    /// <summary>
    /// Assigned only by the internal constructor, so a form built with the parameterless one has no
    /// client.
    /// </summary>
    readonly UDSClient udsClient;
    /// <summary>
    /// Null until a file loads; it supplies the segments that the grid rows mirror by index.
    /// </summary>
    IDataFile dataFile;
    /// <summary>
    /// Written on the UI thread and read by the progress callback on the worker thread; reset at
    /// each download start.
    /// </summary>
    bool cancel;

    IContainer components;
    AppBase.ExTextBox txtFile;
    AppBase.ExDataGridView dgvSegments;
    ProgressBar progress;
    Button btnDownload;
    Label lbInfoDn;
    DataGridViewTextBoxColumn addrMinColumn;
    DataGridViewTextBoxColumn addrMaxColumn;
    DataGridViewTextBoxColumn sizeColumn;
    DataGridViewTextBoxColumn sentColumn;
    DataGridViewTextBoxColumn resultColumn;
    Button btnBrowse;
    AppBase.ExNumericUpDown nudBlockSize;
    ComboBox cmbWRMB;

    /// <summary>
    /// Parameterless constructor only builds the controls; the dialog is meant to be created
    /// through the constructor that takes the UDS client.
    /// </summary>
    UdsDownloadForm()
        : base(ButtonsType.Close)
    {
        InitializeComponent();
    }

    internal UdsDownloadForm(UDSClient client)
        : this()
    {
        udsClient = client;

        // Items are SID values, so OnShown can select the saved setting and OnFormClosing and the
        // download cast SelectedItem straight back to SID.
        cmbWRMB.Items.AddRange(new object[] { SID.TransferData, SID.WriteMemoryByAddress });

        // Lifts the NumericUpDown default ceiling of 100, so any int block size can be entered and
        // the int cast in btnDownload_Click always fits.
        nudBlockSize.Maximum = int.MaxValue;

        // Restores the last file; any failure is swallowed so the dialog still opens, just with an
        // empty segment list.
        try
        {
            var file = ASAP2Demo.Properties.Settings.Default.UDSDownloadFile;
            if (File.Exists(file))
                SetDataFile(DataFile.open(file, null, 0, null));
        }
        catch { }
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Setting the item raises SelectedIndexChanged, which enables or disables the block size
        // to match the restored service.
        cmbWRMB.SelectedItem = ASAP2Demo.Properties.Settings.Default.UDSDownloadService;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        if (e.Cancel)
            return;
        // Saved even if no download ran, so the next dialog opens with the same service.
        ASAP2Demo.Properties.Settings.Default.UDSDownloadService = (SID)cmbWRMB.SelectedItem;
        // The path is only remembered when a data file was actually loaded.
        ASAP2Demo.Properties.Settings.Default.UDSDownloadFile = dataFile == null ? null : txtFile.Text;
    }

    void SetDataFile(IDataFile df)
    {
        // A null file leaves the previous file and grid untouched.
        if (df == null)
            return;
        dataFile = df;
        // Rows are rebuilt from scratch so their order matches SegmentList exactly; the worker
        // pairs them by a shared counter.
        dgvSegments.Rows.Clear();
        // End is inclusive: a segment at 0x1000 with size 0x200 shows 000011FF. Sent starts at
        // zero and Result at Unknown.
        foreach (var seg in dataFile.SegmentList)
            dgvSegments.Rows.Add(seg.Address.ToString("X8"), (seg.Address + seg.Size - 1).ToString("X8"), seg.Size.ToString("X8"), 0.ToString("X8"), Results.Unknown);
        txtFile.Text = df.SourceFilename;
        // With right alignment this keeps the end of the path, the file name, in view.
        txtFile.SelectionStart = txtFile.Text.Length;
        // Download stays disabled for a file without segments, which the completion check in
        // btnDownload_Click relies on when it reads row count - 1.
        btnDownload.Enabled = dataFile.SegmentList.Count > 0;
    }

    void btnBrowse_Click(object sender, EventArgs e)
    {
        var dlg = AppBase.ApplicationPaths.getOpenFileDlg();

        dlg.Title = Text;
        dlg.Filter = bravelia.ASAP2.Properties.Resources.strDataFileFilter;
        if (DialogResult.OK != dlg.ShowDialog(this))
            return;

        // Same opener as the constructor; null means the file could not be read as a data file.
        var df = DataFile.open(dlg.FileName, null, 0, null);
        if (df == null)
        {
            MessageBox.Show(this, string.Format(ASAP2Demo.Properties.Resources.strDataFileInvalid,
            System.IO.Path.GetFileName(dlg.FileName)), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The current file and grid stay as they were.
            return;
        }
        SetDataFile(df);
    }

    void btnDownload_Click(object sender, EventArgs e)
    {
        // Both are disabled so no second download or file change can start while the worker uses
        // dataFile and the grid.
        btnBrowse.Enabled = btnDownload.Enabled = false;
        lbInfoDn.ForeColor = SystemColors.WindowText;
        lbInfoDn.Text = ASAP2Demo.Properties.Resources.strDownloading;

        // Read on the UI thread before the task starts, so the worker never reads these controls.
        var wrmb = (SID)cmbWRMB.SelectedItem;
        var blocksize = (int)nudBlockSize.Value;
        // Clears a cancel request left over from an earlier run.
        cancel = false;
        // Both buttons stay disabled until a started download reports back, so any previous task
        // has finished here.
        downloadTask?.Dispose();
        downloadTask = Task.Factory.StartNew(() =>
        {
            // Incremented before each segment is sent, so after the loop it is the number of rows
            // reached. Example: 3 rows and row 2 fails gives count 2, which differs from 3 and
            // shows the error text.
            int count = 0;
            foreach (DataGridViewRow row in dgvSegments.Rows)
            {
                // The selected row is where the progress callback writes the sent byte count. The
                // grid is changed on the UI thread, before the segment is sent.
                Invoke((Action)delegate
                {
                    row.Selected = true;
                    row.Cells[resultColumn.Index].Value = Results.Unknown;
                });
                // Row order and segment order match because SetDataFile built one from the other.
                var seg = dataFile.SegmentList[count++];

                // A segment is written only after its download request gets a positive response;
                // otherwise that row shows the response code and no later segment is tried.
                var requestNrc = udsClient.NRC(udsClient.requestDownload(seg, false));
                if (requestNrc == NegRespCode.PositiveResponse)
                {
                    // The callback reports progress and can cancel; blocksize and wrmb were
                    // captured on the UI thread.
                    var nrc = udsClient.NRC(udsClient.download(seg, blocksize, wrmb, udsClient_ReceiveResponse));
                    BeginInvoke((Action)delegate
                    {
                        // The full size replaces the last progress value once the segment
                        // finishes.
                        row.Cells[sentColumn.Index].Value = seg.Size.ToString("X8");
                        // Cast to object so the conditional can yield either a Results value or
                        // the response code.
                        row.Cells[resultColumn.Index].Value = nrc == NegRespCode.PositiveResponse ? (object)Results.Ok : nrc;
                    });
                    // Stop at the first failed segment; rows after it are not touched.
                    if (nrc != NegRespCode.PositiveResponse)
                        break;
                }
                else
                {
                    BeginInvoke((Action)delegate
                    {
                        row.Cells[resultColumn.Index].Value = requestNrc;
                    });
                    break;
                }
            }

            // Posted after the row updates from this thread, so it runs once they are applied and
            // reads the final results.
            BeginInvoke((Action)delegate
            {
                btnBrowse.Enabled = btnDownload.Enabled = dataFile.SegmentList.Count > 0;
                // Success needs every row reached and the last row marked Ok; stopping early
                // always counts as an error.
                lbInfoDn.Text = count != dgvSegments.Rows.Count ? ASAP2Demo.Properties.Resources.strDnErr :
                Results.Ok.Equals(dgvSegments.Rows[count - 1].Cells[resultColumn.Index].Value) ? ASAP2Demo.Properties.Resources.strDnOk : ASAP2Demo.Properties.Resources.strDnErr;
                // Colour follows the same test as the text above: an early stop or a failed last
                // row gives the error colour.
                lbInfoDn.ForeColor = count != dgvSegments.Rows.Count ? AppBase.AppTheme.FormColorError :
                Results.Ok.Equals(dgvSegments.Rows[count - 1].Cells[resultColumn.Index].Value) ? AppBase.AppTheme.FormColorOk : AppBase.AppTheme.FormColorError;
            });
        });
    }

    /// <summary>
    /// The progress callback for download. Cancelling is only seen here, so it takes effect at the
    /// next progress report.
    /// </summary>
    void udsClient_ReceiveResponse(object sender, ProgressArgs e)
    {
        // Sets the cancel request on the progress arguments; how the client handles it depends on
        // download.
        if (cancel)
            e.Cancel = true;
        BeginInvoke((Action)delegate
        {
            // MultiSelect is off, so the only selected row is the one the worker selected for the
            // current segment.
            if (dgvSegments.SelectedRows.Count > 0)
                dgvSegments.SelectedRows[0].Cells[sentColumn.Index].Value = e.BytesTransferred.ToString("X8");
        });
    }

    /// <summary>
    /// Closing during a running download asks first; if confirmed, the dialog stays open and the
    /// transfer is asked to stop.
    /// </summary>
    void UDSDownloadDlg_ButtonClicked(object sender, EventArgs e)
    {
        //Abbrechen
        if ((ButtonsType)((Button)sender).Tag == ButtonsType.Close && downloadTask != null && !downloadTask.IsCompleted)
        {
            // The second button, Cancel, is the default, so pressing Enter keeps the download
            // running.
            if (DialogResult.OK != MessageBox.Show(this, ASAP2Demo.Properties.Resources.strDnCancel, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                return;
            // Stops this click from closing with a result; the base OnFormClosing also refuses
            // while the task runs.
            DialogResult = DialogResult.None;
            cancel = true;
        }
    }

    void cmbWRMB_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Block size only applies to WriteMemoryByAddress.
        nudBlockSize.Enabled = (SID)cmbWRMB.SelectedItem == SID.WriteMemoryByAddress;
    }

    /// <summary>
    /// Releases the designer components; the base Dispose takes care of downloadTask.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Windows.Forms.Label label18;
        System.Windows.Forms.Label label5;
        System.Windows.Forms.Label label7;
        System.Windows.Forms.Label label21;
        System.Windows.Forms.Label label22;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
        this.nudBlockSize = new AppBase.ExNumericUpDown();
        this.lbInfoDn = new System.Windows.Forms.Label();
        this.btnDownload = new System.Windows.Forms.Button();
        this.progress = new System.Windows.Forms.ProgressBar();
        this.dgvSegments = new AppBase.ExDataGridView();
        this.addrMinColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.addrMaxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.sizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.sentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.resultColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
        this.txtFile = new AppBase.ExTextBox();
        this.cmbWRMB = new System.Windows.Forms.ComboBox();
        this.btnBrowse = new System.Windows.Forms.Button();
        label18 = new System.Windows.Forms.Label();
        label5 = new System.Windows.Forms.Label();
        label7 = new System.Windows.Forms.Label();
        label21 = new System.Windows.Forms.Label();
        label22 = new System.Windows.Forms.Label();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        tableLayoutPanel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudBlockSize)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.dgvSegments)).BeginInit();
        this.SuspendLayout();
        // 
        // label18
        // 
        label18.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(label18, 5);
        label18.Location = new System.Drawing.Point(13, 10);
        label18.Name = "label18";
        label18.Size = new System.Drawing.Size(70, 13);
        label18.TabIndex = 0;
        label18.Text = "Binary File...";
        // 
        // label5
        // 
        label5.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(label5, 5);
        label5.Location = new System.Drawing.Point(13, 111);
        label5.Margin = new System.Windows.Forms.Padding(3, 10, 3, 0);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(117, 13);
        label5.TabIndex = 8;
        label5.Text = "Segments";
        // 
        // label7
        // 
        label7.AutoSize = true;
        label7.Location = new System.Drawing.Point(194, 84);
        label7.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label7.Name = "label7";
        label7.Size = new System.Drawing.Size(34, 13);
        label7.TabIndex = 7;
        label7.Text = "Blocksize Hex";
        // 
        // label21
        // 
        label21.AutoSize = true;
        label21.Location = new System.Drawing.Point(13, 84);
        label21.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label21.Name = "label21";
        label21.Size = new System.Drawing.Size(56, 13);
        label21.TabIndex = 5;
        label21.Text = "Blockheader";
        // 
        // label22
        // 
        label22.AutoSize = true;
        label22.Location = new System.Drawing.Point(13, 57);
        label22.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label22.Name = "label22";
        label22.Size = new System.Drawing.Size(86, 13);
        label22.TabIndex = 3;
        label22.Text = "Write Memory By";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel1.ColumnCount = 5;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel1.Controls.Add(this.nudBlockSize, 1, 3);
        tableLayoutPanel1.Controls.Add(this.lbInfoDn, 1, 7);
        tableLayoutPanel1.Controls.Add(label7, 2, 3);
        tableLayoutPanel1.Controls.Add(this.btnDownload, 0, 7);
        tableLayoutPanel1.Controls.Add(label21, 0, 3);
        tableLayoutPanel1.Controls.Add(this.progress, 0, 6);
        tableLayoutPanel1.Controls.Add(label18, 0, 0);
        tableLayoutPanel1.Controls.Add(this.dgvSegments, 0, 5);
        tableLayoutPanel1.Controls.Add(this.txtFile, 0, 1);
        tableLayoutPanel1.Controls.Add(label5, 0, 4);
        tableLayoutPanel1.Controls.Add(label22, 0, 2);
        tableLayoutPanel1.Controls.Add(this.cmbWRMB, 1, 2);
        tableLayoutPanel1.Controls.Add(this.btnBrowse, 4, 1);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
        tableLayoutPanel1.RowCount = 8;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.Size = new System.Drawing.Size(432, 279);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // nudBlockSize
        // 
        this.nudBlockSize.DataBindings.Add(new System.Windows.Forms.Binding("Value", global::ASAP2Demo.Properties.Settings.Default, "UDSWriteBlockSize", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
        this.nudBlockSize.Location = new System.Drawing.Point(127, 79);
        this.nudBlockSize.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this.nudBlockSize.Name = "nudBlockSize";
        this.nudBlockSize.Size = new System.Drawing.Size(61, 22);
        this.nudBlockSize.TabIndex = 6;
        this.nudBlockSize.Value = global::ASAP2Demo.Properties.Settings.Default.UDSWriteBlockSize;
        // 
        // lbInfoDn
        // 
        this.lbInfoDn.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(this.lbInfoDn, 4);
        this.lbInfoDn.Location = new System.Drawing.Point(127, 247);
        this.lbInfoDn.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
        this.lbInfoDn.Name = "lbInfoDn";
        this.lbInfoDn.Size = new System.Drawing.Size(0, 13);
        this.lbInfoDn.TabIndex = 12;
        this.lbInfoDn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // btnDownload
        // 
        this.btnDownload.AutoSize = true;
        this.btnDownload.Enabled = false;
        this.btnDownload.Location = new System.Drawing.Point(13, 243);
        this.btnDownload.Name = "btnDownload";
        this.btnDownload.Size = new System.Drawing.Size(108, 23);
        this.btnDownload.TabIndex = 11;
        this.btnDownload.Text = "Download";
        this.btnDownload.UseVisualStyleBackColor = true;
        this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
        // 
        // progress
        // 
        tableLayoutPanel1.SetColumnSpan(this.progress, 5);
        this.progress.Dock = System.Windows.Forms.DockStyle.Top;
        this.progress.Location = new System.Drawing.Point(13, 214);
        this.progress.Name = "progress";
        this.progress.Size = new System.Drawing.Size(406, 23);
        this.progress.TabIndex = 10;
        // 
        // dgvSegments
        // 
        this.dgvSegments.AllowUserToAddRows = false;
        this.dgvSegments.AllowUserToDeleteRows = false;
        this.dgvSegments.AllowUserToOrderColumns = true;
        this.dgvSegments.AllowUserToResizeRows = false;
        this.dgvSegments.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
        this.dgvSegments.BackgroundColor = System.Drawing.SystemColors.Window;
        this.dgvSegments.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.dgvSegments.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this.dgvSegments.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dgvSegments.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.addrMinColumn,
        this.addrMaxColumn,
        this.sizeColumn,
        this.sentColumn,
        this.resultColumn});
        tableLayoutPanel1.SetColumnSpan(this.dgvSegments, 5);
        this.dgvSegments.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dgvSegments.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.dgvSegments.Location = new System.Drawing.Point(13, 127);
        this.dgvSegments.MultiSelect = false;
        this.dgvSegments.Name = "dgvSegments";
        this.dgvSegments.RowHeadersVisible = false;
        this.dgvSegments.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.dgvSegments.ShowCellErrors = false;
        this.dgvSegments.ShowCellToolTips = false;
        this.dgvSegments.ShowEditingIcon = false;
        this.dgvSegments.ShowRowErrors = false;
        this.dgvSegments.Size = new System.Drawing.Size(406, 81);
        this.dgvSegments.TabIndex = 9;
        // 
        // addrMinColumn
        // 
        dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.addrMinColumn.DefaultCellStyle = dataGridViewCellStyle1;
        this.addrMinColumn.HeaderText = "Start";
        this.addrMinColumn.MinimumWidth = 80;
        this.addrMinColumn.Name = "addrMinColumn";
        this.addrMinColumn.Width = 80;
        // 
        // addrMaxColumn
        // 
        dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.addrMaxColumn.DefaultCellStyle = dataGridViewCellStyle2;
        this.addrMaxColumn.HeaderText = "End";
        this.addrMaxColumn.MinimumWidth = 80;
        this.addrMaxColumn.Name = "addrMaxColumn";
        this.addrMaxColumn.Width = 80;
        // 
        // sizeColumn
        // 
        this.sizeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.sizeColumn.DefaultCellStyle = dataGridViewCellStyle3;
        this.sizeColumn.HeaderText = "Size";
        this.sizeColumn.MinimumWidth = 80;
        this.sizeColumn.Name = "sizeColumn";
        // 
        // sentColumn
        // 
        dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
        dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
        this.sentColumn.DefaultCellStyle = dataGridViewCellStyle4;
        this.sentColumn.HeaderText = "Sent";
        this.sentColumn.Name = "sentColumn";
        this.sentColumn.Visible = false;
        this.sentColumn.Width = 64;
        // 
        // resultColumn
        // 
        this.resultColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
        this.resultColumn.HeaderText = "Result";
        this.resultColumn.Name = "resultColumn";
        this.resultColumn.Visible = false;
        // 
        // txtFile
        // 
        this.txtFile.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel1.SetColumnSpan(this.txtFile, 4);
        this.txtFile.Dock = System.Windows.Forms.DockStyle.Top;
        this.txtFile.Location = new System.Drawing.Point(13, 26);
        this.txtFile.Name = "txtFile";
        this.txtFile.PromptText = "Select File...";
        this.txtFile.ReadOnly = true;
        this.txtFile.Size = new System.Drawing.Size(374, 22);
        this.txtFile.TabIndex = 1;
        this.txtFile.TabStop = false;
        this.txtFile.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // cmbWRMB
        // 
        tableLayoutPanel1.SetColumnSpan(this.cmbWRMB, 4);
        this.cmbWRMB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbWRMB.FormattingEnabled = true;
        this.cmbWRMB.Location = new System.Drawing.Point(127, 55);
        this.cmbWRMB.Name = "cmbWRMB";
        this.cmbWRMB.Size = new System.Drawing.Size(157, 21);
        this.cmbWRMB.TabIndex = 4;
        this.cmbWRMB.SelectedIndexChanged += new System.EventHandler(this.cmbWRMB_SelectedIndexChanged);
        // 
        // btnBrowse
        // 
        this.btnBrowse.AutoSize = true;
        this.btnBrowse.Location = new System.Drawing.Point(393, 26);
        this.btnBrowse.Name = "btnBrowse";
        this.btnBrowse.Size = new System.Drawing.Size(26, 23);
        this.btnBrowse.TabIndex = 2;
        this.btnBrowse.Text = "...";
        this.btnBrowse.UseVisualStyleBackColor = true;
        this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
        // 
        // UdsDownloadForm
        // 
        this.ClientSize = new System.Drawing.Size(432, 322);
        this.Controls.Add(tableLayoutPanel1);
        this.Name = "UDSDownloadDlg";
        this.ShowHeader = false;
        this.Text = "Download ECU";
        this.ButtonClicked += new System.EventHandler(this.UDSDownloadDlg_ButtonClicked);
        this.Controls.SetChildIndex(tableLayoutPanel1, 0);
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudBlockSize)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.dgvSegments)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
