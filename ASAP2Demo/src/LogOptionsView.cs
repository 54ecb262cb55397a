/*
 * Shows the logging options (log folder, time decimal count, record format, time format and
 * description) and stores them back into two application settings objects. The constructor copies
 * the current settings into the controls. The browse handler and the record-format handler only
 * change what the controls show. Nothing is written back until the options host calls apply, and
 * reset does nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using bravelia.BLF;
using AppBase;

sealed class LogOptionsView : UserControl, IOptionView {
    IContainer components;
    ComboBox cbRecordFmt;
    ComboBox cbTimeFmt;
    Button btnBrowse;
    ExNumericUpDown nudTimeDecimals;
    Label tbLogPath;
    ToolTip toolTip1;
    ExLinkLabel llLicense;
    ExTextBox tbConfigDesc;
    Label lblDesc;

    public LogOptionsView() {
        InitializeComponent();
        this.tbLogPath.Text = ASAP2Demo.Properties.Settings.Default.LogFramesFilePath;
        // NumericUpDown throws when Value is set outside Minimum..Maximum (3..8 here), so the
        // stored count is clamped first: a saved 10 becomes 8 and a saved 1 becomes 3.
        this.nudTimeDecimals.Value = Math.Min(Math.Max(bravelia.ASAP2.Properties.Settings.Default.LogTimeDecimalCount, 3), 8);
        this.cbTimeFmt.Items.AddRange(EnumDescConverter.GetDescriptions<ObjectFlagsType>());
        this.cbTimeFmt.SelectedItem = EnumDescConverter.GetDescription<ObjectFlagsType>(ASAP2Demo.Properties.Settings.Default.BLFTimeFmt);
        // Items must be present before SelectedItem is set. Setting it fires
        // cbRecordFmt_SelectedIndexChanged, which sets the initial visibility of the description
        // and license controls.
        this.cbRecordFmt.Items.AddRange(EnumDescConverter.GetDescriptions<LogFileFormat>());
        this.cbRecordFmt.SelectedItem = EnumDescConverter.GetDescription<LogFileFormat>(ASAP2Demo.Properties.Settings.Default.CANRecordToFmt);
        this.tbConfigDesc.PromptText = ASAP2Demo.Properties.Resources.strBLFAddDesc;
        this.tbConfigDesc.Text = ASAP2Demo.Properties.Settings.Default.BLFDescription;
        this.toolTip1.SetToolTip(this.btnBrowse, ASAP2Demo.Properties.Resources.strTTBrowseLogFile);
    }

    void btnBrowse_Click(object sender, EventArgs e) {
        FolderBrowserDialog dlg = ApplicationPaths.getFolderBrwoserDlg();
        dlg.Description = ASAP2Demo.Properties.Resources.strSelectLogFilePath;
        // Starts the dialog in the saved folder if it still exists, otherwise in the application's
        // common data folder.
        dlg.SelectedPath = Directory.Exists(ASAP2Demo.Properties.Settings.Default.LogFramesFilePath)
            ? ASAP2Demo.Properties.Settings.Default.LogFramesFilePath
            : Application.CommonAppDataPath;
        // On cancel the displayed path stays as it was. An accepted path only reaches the settings
        // when apply runs.
        if (DialogResult.OK != dlg.ShowDialog(this))
            return;
        this.tbLogPath.Text = dlg.SelectedPath;
    }

    void cbRecordFmt_SelectedIndexChanged(object sender, EventArgs e) {
        LogFileFormat fmt = EnumDescConverter.GetValue<LogFileFormat>((string)this.cbRecordFmt.SelectedItem);
        // A single chained assignment: a format whose enum value is 0 hides the description and
        // license controls and disables the time-format box, and any other value shows and enables
        // them.
        this.llLicense.Visible = this.lblDesc.Visible = this.tbConfigDesc.Visible = this.cbTimeFmt.Enabled = fmt != 0;
        // Without BLF support the license link keeps the visibility set above and shows the
        // license message; with support it is always hidden.
        if (!AppBase.Licensing.LV.getL<ASAP2Demo.License>().BLFFileSupport) {
            this.llLicense.Text = ASAP2Demo.Properties.Resources.strLicBLFFileSupportNeeded;
            return;
        }
        this.llLicense.Visible = false;
    }

    bool IOptionView.RequiresRestart {
        get { return false; }
    }

    /// <summary>
    /// Applies this instance.
    /// </summary>
    void IOptionView.apply() {
        // Maps each control back into its settings property. Descriptions are turned back into
        // enum values through EnumDescConverter.GetValue.
        ASAP2Demo.Properties.Settings.Default.LogFramesFilePath = this.tbLogPath.Text;
        bravelia.ASAP2.Properties.Settings.Default.LogTimeDecimalCount = (int)this.nudTimeDecimals.Value;
        ASAP2Demo.Properties.Settings.Default.CANRecordToFmt = EnumDescConverter.GetValue<LogFileFormat>((string)this.cbRecordFmt.SelectedItem);
        ASAP2Demo.Properties.Settings.Default.BLFTimeFmt = EnumDescConverter.GetValue<ObjectFlagsType>((string)this.cbTimeFmt.SelectedItem);
        ASAP2Demo.Properties.Settings.Default.BLFDescription = this.tbConfigDesc.Text;
    }

    /// <summary>
    /// Resets this instance.
    /// </summary>
    void IOptionView.reset() {

    }

    protected override void Dispose(bool disposing) {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    void InitializeComponent() {
        this.components = new Container();
        this.lblDesc = new Label();
        this.cbRecordFmt = new ComboBox();
        this.cbTimeFmt = new ComboBox();
        this.llLicense = new ExLinkLabel();
        this.tbConfigDesc = new ExTextBox();
        this.btnBrowse = new Button();
        this.nudTimeDecimals = new ExNumericUpDown();
        this.tbLogPath = new Label();
        this.toolTip1 = new ToolTip(this.components);
        TableLayoutPanel tlpBLF = new TableLayoutPanel();
        Label lblFormat = new Label();
        Label lblTimeFmt = new Label();
        GroupBox gbLogPath = new GroupBox();
        TableLayoutPanel tlpLogPath = new TableLayoutPanel();
        Label lblDecimals = new Label();
        GroupBox gbFormat = new GroupBox();
        tlpBLF.SuspendLayout();
        gbLogPath.SuspendLayout();
        tlpLogPath.SuspendLayout();
        ((ISupportInitialize)this.nudTimeDecimals).BeginInit();
        gbFormat.SuspendLayout();
        this.SuspendLayout();
        // tlpBLF
        tlpBLF.AutoSize = true;
        tlpBLF.ColumnCount = 2;
        tlpBLF.ColumnStyles.Add(new ColumnStyle());
        tlpBLF.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tlpBLF.Controls.Add(this.lblDesc, 0, 2);
        tlpBLF.Controls.Add(lblFormat, 0, 0);
        tlpBLF.Controls.Add(this.cbRecordFmt, 1, 0);
        tlpBLF.Controls.Add(lblTimeFmt, 0, 1);
        tlpBLF.Controls.Add(this.cbTimeFmt, 1, 1);
        tlpBLF.Controls.Add(this.llLicense, 1, 3);
        tlpBLF.Controls.Add(this.tbConfigDesc, 1, 2);
        tlpBLF.Dock = DockStyle.Fill;
        tlpBLF.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tlpBLF.Location = new Point(3, 18);
        tlpBLF.Name = StringTable.aho(-1570918329);
        tlpBLF.RowCount = 4;
        tlpBLF.RowStyles.Add(new RowStyle());
        tlpBLF.RowStyles.Add(new RowStyle());
        tlpBLF.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        tlpBLF.RowStyles.Add(new RowStyle());
        tlpBLF.Size = new Size(325, 180);
        tlpBLF.TabIndex = 0;
        // lblDesc
        this.lblDesc.AutoSize = true;
        this.lblDesc.Location = new Point(3, 59);
        this.lblDesc.Margin = new Padding(3, 5, 3, 0);
        this.lblDesc.Name = StringTable.aho(-1570917979);
        this.lblDesc.Size = new Size(92, 13);
        this.lblDesc.TabIndex = 7;
        this.lblDesc.Text = StringTable.aho(-1570918326);
        // lblFormat
        lblFormat.AutoSize = true;
        lblFormat.Location = new Point(3, 5);
        lblFormat.Margin = new Padding(3, 5, 3, 0);
        lblFormat.Name = StringTable.aho(-1570957391);
        lblFormat.Size = new Size(46, 13);
        lblFormat.TabIndex = 0;
        lblFormat.Text = StringTable.aho(-1570918303);
        // cbRecordFmt
        this.cbRecordFmt.Dock = DockStyle.Top;
        this.cbRecordFmt.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbRecordFmt.FormattingEnabled = true;
        this.cbRecordFmt.Location = new Point(130, 3);
        this.cbRecordFmt.Name = StringTable.aho(-1570916462);
        this.cbRecordFmt.Size = new Size(192, 21);
        this.cbRecordFmt.TabIndex = 1;
        this.cbRecordFmt.SelectedIndexChanged += new EventHandler(this.cbRecordFmt_SelectedIndexChanged);
        // lblTimeFmt
        lblTimeFmt.AutoSize = true;
        lblTimeFmt.Location = new Point(3, 32);
        lblTimeFmt.Margin = new Padding(3, 5, 3, 0);
        lblTimeFmt.Name = StringTable.aho(-1570957356);
        lblTimeFmt.Size = new Size(121, 13);
        lblTimeFmt.TabIndex = 2;
        lblTimeFmt.Text = StringTable.aho(-1570916478);
        // cbTimeFmt
        this.cbTimeFmt.Dock = DockStyle.Top;
        this.cbTimeFmt.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbTimeFmt.FormattingEnabled = true;
        this.cbTimeFmt.Location = new Point(130, 30);
        this.cbTimeFmt.Name = StringTable.aho(-1570916443);
        this.cbTimeFmt.Size = new Size(192, 21);
        this.cbTimeFmt.TabIndex = 3;
        // llLicense
        this.llLicense.AutoSize = true;
        this.llLicense.BackColor = SystemColors.Info;
        this.llLicense.BorderStyle = BorderStyle.FixedSingle;
        this.llLicense.Dock = DockStyle.Bottom;
        this.llLicense.Location = new Point(130, 161);
        this.llLicense.Margin = new Padding(3, 6, 3, 0);
        this.llLicense.Name = StringTable.aho(-1570916396);
        this.llLicense.Padding = new Padding(2);
        this.llLicense.Size = new Size(192, 19);
        this.llLicense.TabIndex = 5;
        // tbConfigDesc
        this.tbConfigDesc.AcceptsReturn = true;
        this.tbConfigDesc.Dock = DockStyle.Fill;
        this.tbConfigDesc.Location = new Point(130, 57);
        this.tbConfigDesc.Multiline = true;
        this.tbConfigDesc.Name = StringTable.aho(-1570916413);
        this.tbConfigDesc.Size = new Size(192, 95);
        this.tbConfigDesc.TabIndex = 6;
        // gbLogPath
        gbLogPath.AutoSize = true;
        gbLogPath.Controls.Add(tlpLogPath);
        gbLogPath.Dock = DockStyle.Top;
        gbLogPath.Location = new Point(0, 0);
        gbLogPath.Name = StringTable.aho(-1570916362);
        gbLogPath.Size = new Size(331, 80);
        gbLogPath.TabIndex = 0;
        gbLogPath.TabStop = false;
        gbLogPath.Text = StringTable.aho(-1570916377);
        // tlpLogPath
        tlpLogPath.AutoSize = true;
        tlpLogPath.ColumnCount = 4;
        tlpLogPath.ColumnStyles.Add(new ColumnStyle());
        tlpLogPath.ColumnStyles.Add(new ColumnStyle());
        tlpLogPath.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tlpLogPath.ColumnStyles.Add(new ColumnStyle());
        tlpLogPath.Controls.Add(this.btnBrowse, 3, 0);
        tlpLogPath.Controls.Add(this.nudTimeDecimals, 1, 1);
        tlpLogPath.Controls.Add(this.tbLogPath, 0, 0);
        tlpLogPath.Controls.Add(lblDecimals, 0, 1);
        tlpLogPath.Dock = DockStyle.Fill;
        tlpLogPath.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tlpLogPath.Location = new Point(3, 18);
        tlpLogPath.Name = StringTable.aho(-1570916602);
        tlpLogPath.RowCount = 2;
        tlpLogPath.RowStyles.Add(new RowStyle());
        tlpLogPath.RowStyles.Add(new RowStyle());
        tlpLogPath.Size = new Size(325, 59);
        tlpLogPath.TabIndex = 0;
        // btnBrowse
        this.btnBrowse.AutoSize = true;
        this.btnBrowse.Location = new Point(296, 3);
        this.btnBrowse.Name = StringTable.aho(-1570916554);
        this.btnBrowse.Size = new Size(26, 25);
        this.btnBrowse.TabIndex = 2;
        this.btnBrowse.Text = StringTable.aho(-1570948300);
        this.btnBrowse.UseVisualStyleBackColor = true;
        this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
        // nudTimeDecimals
        this.nudTimeDecimals.Location = new Point(149, 34);
        this.nudTimeDecimals.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
        this.nudTimeDecimals.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
        this.nudTimeDecimals.Name = StringTable.aho(-1570916576);
        this.nudTimeDecimals.Size = new Size(67, 22);
        this.nudTimeDecimals.TabIndex = 4;
        this.nudTimeDecimals.Value = new decimal(new int[] { 3, 0, 0, 0 });
        // tbLogPath
        this.tbLogPath.AutoEllipsis = true;
        this.tbLogPath.BackColor = SystemColors.Control;
        this.tbLogPath.BorderStyle = BorderStyle.Fixed3D;
        tlpLogPath.SetColumnSpan(this.tbLogPath, 3);
        this.tbLogPath.Dock = DockStyle.Top;
        this.tbLogPath.Location = new Point(3, 4);
        this.tbLogPath.Margin = new Padding(3, 4, 3, 3);
        this.tbLogPath.Name = StringTable.aho(-1570916543);
        this.tbLogPath.Size = new Size(287, 23);
        this.tbLogPath.TabIndex = 1;
        this.tbLogPath.TextAlign = ContentAlignment.MiddleRight;
        // lblDecimals
        lblDecimals.AutoSize = true;
        lblDecimals.Location = new Point(3, 36);
        lblDecimals.Margin = new Padding(3, 5, 3, 0);
        lblDecimals.Name = StringTable.aho(-1570957322);
        lblDecimals.Size = new Size(140, 13);
        lblDecimals.TabIndex = 3;
        lblDecimals.Text = StringTable.aho(-1570916483);
        // gbFormat
        gbFormat.Controls.Add(tlpBLF);
        gbFormat.Dock = DockStyle.Fill;
        gbFormat.Location = new Point(0, 80);
        gbFormat.Name = StringTable.aho(-1570916707);
        gbFormat.Size = new Size(331, 201);
        gbFormat.TabIndex = 1;
        gbFormat.TabStop = false;
        gbFormat.Text = StringTable.aho(-1570916735);
        // LogOptionsView
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(gbFormat);
        this.Controls.Add(gbLogPath);
        this.Name = StringTable.aho(-1570916673);
        this.Size = new Size(331, 281);
        tlpBLF.ResumeLayout(false);
        tlpBLF.PerformLayout();
        gbLogPath.ResumeLayout(false);
        gbLogPath.PerformLayout();
        tlpLogPath.ResumeLayout(false);
        tlpLogPath.PerformLayout();
        ((ISupportInitialize)this.nudTimeDecimals).EndInit();
        gbFormat.ResumeLayout(false);
        gbFormat.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
