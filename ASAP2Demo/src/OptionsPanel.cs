/*
 * Shows the measurement-recording settings in an options page and writes them back on request. The
 * constructor copies each stored setting into a control, and apply copies every control back into
 * the settings. The file-type combo controls the compress checkbox and the extension choice: index
 * 0 disables and unchecks compression. The folder button only changes the label, and the new path
 * is stored when apply runs. Reset does nothing, and the page never asks for a restart.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AppBase;
using Properties = ASAP2Demo.Properties;

internal sealed class OptionsPanel : UserControl, AppBase.IOptionView
{
    #region Fields
    private System.ComponentModel.IContainer components;
    private ToolTip toolTip;
    private Button btnDir;
    private Label lblRecDir;
    private ComboBox cbFileType;
    private CheckBox chkAskToOpen;
    private CheckBox chkAppendTimestamp;
    private ComboBox cbFileExtension;
    private ExTextBox tbAuthor;
    private ExTextBox tbProject;
    private ExTextBox tbOrganisation;
    private ExTextBox tbSubject;
    private ExTextBox tbComment;
    private CheckBox cbCompress;
    private ExNumericUpDown nmrdArrayIndexBase;
    #endregion

    #region Constructors
    internal OptionsPanel()
    {
        InitializeComponent();
        cbFileType.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<bravelia.MDF.MDFType>());
        // The saved enum value is used directly as a list index, so the enum order must match the
        // order of the descriptions added above.
        cbFileType.SelectedIndex = (int)Properties.Settings.Default.MDFRecType;
        // Applies the same file-type rule as the selection handler, so the initial state matches
        // what a user change would give.
        cbCompress.Enabled = cbFileType.SelectedIndex > 0;
        if (cbFileType.SelectedIndex == 0) cbCompress.Checked = false;
        // measurement recording file extensions
        cbFileExtension.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<bravelia.MDF.MDFFileExtension>());
        cbFileExtension.SelectedIndex = (int)Properties.Settings.Default.MDFRecFileExtension;

        cbCompress.Checked = Properties.Settings.Default.MDFRecCompress;
        chkAppendTimestamp.Checked = Properties.Settings.Default.MDFRecAppendTimestamp;
        chkAskToOpen.Checked = Properties.Settings.Default.MDFRecAskToOpen;
        // The designer sets Maximum to 1, so only 0 or 1 is accepted here.
        nmrdArrayIndexBase.Value = Properties.Settings.Default.MDFRecArrayIndexBase;
        lblRecDir.Text = Properties.Settings.Default.RecFramesFilePath;
        tbAuthor.Text = Properties.Settings.Default.MDFRecAuthor;
        tbOrganisation.Text = Properties.Settings.Default.MDFRecOrganization;
        tbProject.Text = Properties.Settings.Default.MDFRecProject;
        tbSubject.Text = Properties.Settings.Default.MDFRecSubject;
        tbComment.Text = Properties.Settings.Default.MDFRecComment;

        // set tooltips
        toolTip.SetToolTip(nmrdArrayIndexBase, Properties.Resources.strTTMDFArrayIndexBase);
        toolTip.SetToolTip(cbFileType, Properties.Resources.strTTMDFType);
        toolTip.SetToolTip(cbCompress, Properties.Resources.strTTMDFCompress);
        toolTip.SetToolTip(btnDir, Properties.Resources.strTTBrowseRecFile);
    }

    private void btnDir_Click(object sender, EventArgs e)
    {
        FolderBrowserDialog dlg = ApplicationPaths.getFolderBrwoserDlg();
        dlg.Description = Properties.Resources.strSelectRecFilePath;
        // Starts the dialog at the saved folder if it still exists, otherwise at the common
        // application data folder.
        dlg.SelectedPath = Directory.Exists(Properties.Settings.Default.RecFramesFilePath) ? Properties.Settings.Default.RecFramesFilePath : Application.CommonAppDataPath;

        // If the user cancels, the label and the path that apply will store stay unchanged.
        if (DialogResult.OK != dlg.ShowDialog(this))
            return;
        lblRecDir.Text = dlg.SelectedPath;
    }
    private void cbFileType_SelectionChangeCommitted(object sender, EventArgs e)
    {
        cbCompress.Enabled = cbFileType.SelectedIndex > 0;
        if (cbFileType.SelectedIndex == 0) cbCompress.Checked = false;
        // Any file type other than index 0 selects extension index 3, and index 0 selects
        // extension index 1. For example, choosing type 2 enables compression and selects
        // extension 3. The extension can still be changed by hand afterwards.
        cbFileExtension.SelectedIndex = (cbFileType.SelectedIndex > 0) ? 3 : 1;
    }
    #endregion

    #region IOptionView
    bool AppBase.IOptionView.RequiresRestart
    {
        get { return false; }
    }
    /// <summary>
    /// Casts each combo index back to its enum and stores the label text as the path. There is no
    /// Save call here, so the settings are only changed in memory.
    /// </summary>
    void AppBase.IOptionView.apply()
    {
        // measurement recording type
        Properties.Settings.Default.MDFRecType = (bravelia.MDF.MDFType)cbFileType.SelectedIndex;
        // indicating compressed mode
        Properties.Settings.Default.MDFRecCompress = cbCompress.Checked;
        // measurement recording file extension
        Properties.Settings.Default.MDFRecFileExtension = (bravelia.MDF.MDFFileExtension)cbFileExtension.SelectedIndex;
        // optionally append timestamps to measurement recording filenames
        Properties.Settings.Default.MDFRecAppendTimestamp = chkAppendTimestamp.Checked;
        Properties.Settings.Default.MDFRecAskToOpen = chkAskToOpen.Checked;
        // base of measurement recording array indices (0 or 1)
        Properties.Settings.Default.MDFRecArrayIndexBase = (uint)nmrdArrayIndexBase.Value;
        Properties.Settings.Default.RecFramesFilePath = lblRecDir.Text;

        Properties.Settings.Default.MDFRecAuthor = tbAuthor.Text;
        Properties.Settings.Default.MDFRecOrganization = tbOrganisation.Text;
        Properties.Settings.Default.MDFRecProject = tbProject.Text;
        Properties.Settings.Default.MDFRecSubject = tbSubject.Text;
        Properties.Settings.Default.MDFRecComment = tbComment.Text;
    }

    void AppBase.IOptionView.reset()
    {
    }
    #endregion

    #region Designer
    /// <summary>
    /// components owns the tooltip, so disposing it also releases the tooltip.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// The recording group docks at the top and the header group fills the space below it. The four
    /// single-line header boxes limit input to 32 characters. Layout is suspended until every
    /// control has been configured.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        lblRecDir = new Label();
        cbCompress = new CheckBox();
        chkAppendTimestamp = new CheckBox();
        cbFileExtension = new ComboBox();
        chkAskToOpen = new CheckBox();
        cbFileType = new ComboBox();
        btnDir = new Button();
        nmrdArrayIndexBase = new ExNumericUpDown();
        tbAuthor = new ExTextBox();
        tbComment = new ExTextBox();
        tbOrganisation = new ExTextBox();
        tbProject = new ExTextBox();
        tbSubject = new ExTextBox();
        toolTip = new ToolTip(components);
        GroupBox grpRecording = new GroupBox();
        TableLayoutPanel tlpRecording = new TableLayoutPanel();
        Label lblRecDirCaption = new Label();
        Label lblArrayIndexBase = new Label();
        Label lblFileExtension = new Label();
        Label lblFileType = new Label();
        GroupBox grpHeader = new GroupBox();
        TableLayoutPanel tlpHeader = new TableLayoutPanel();
        Label lblComment = new Label();
        Label lblSubject = new Label();
        Label lblProject = new Label();
        Label lblOrganisation = new Label();
        Label lblAuthor = new Label();
        grpRecording.SuspendLayout();
        tlpRecording.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)nmrdArrayIndexBase).BeginInit();
        grpHeader.SuspendLayout();
        tlpHeader.SuspendLayout();
        SuspendLayout();
        // grpRecording
        grpRecording.AutoSize = true;
        grpRecording.Controls.Add(tlpRecording);
        grpRecording.Dock = DockStyle.Top;
        grpRecording.Location = new System.Drawing.Point(0, 0);
        grpRecording.Name = StringTable.aho(-1570917288);
        grpRecording.Padding = new Padding(10, 3, 10, 3);
        grpRecording.Size = new System.Drawing.Size(444, 174);
        grpRecording.TabIndex = 0;
        grpRecording.TabStop = false;
        grpRecording.Text = StringTable.aho(-1570917250);
        // tlpRecording
        tlpRecording.AutoSize = true;
        tlpRecording.ColumnCount = 6;
        tlpRecording.ColumnStyles.Add(new ColumnStyle());
        tlpRecording.ColumnStyles.Add(new ColumnStyle());
        tlpRecording.ColumnStyles.Add(new ColumnStyle());
        tlpRecording.ColumnStyles.Add(new ColumnStyle());
        tlpRecording.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpRecording.ColumnStyles.Add(new ColumnStyle());
        tlpRecording.Controls.Add(lblRecDirCaption, 0, 4);
        tlpRecording.Controls.Add(lblRecDir, 0, 5);
        tlpRecording.Controls.Add(cbCompress, 4, 3);
        tlpRecording.Controls.Add(chkAppendTimestamp, 0, 0);
        tlpRecording.Controls.Add(cbFileExtension, 3, 3);
        tlpRecording.Controls.Add(lblArrayIndexBase, 0, 2);
        tlpRecording.Controls.Add(lblFileExtension, 2, 3);
        tlpRecording.Controls.Add(chkAskToOpen, 0, 1);
        tlpRecording.Controls.Add(lblFileType, 0, 3);
        tlpRecording.Controls.Add(cbFileType, 1, 3);
        tlpRecording.Controls.Add(btnDir, 5, 5);
        tlpRecording.Controls.Add(nmrdArrayIndexBase, 2, 2);
        tlpRecording.Dock = DockStyle.Fill;
        tlpRecording.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tlpRecording.Location = new System.Drawing.Point(10, 18);
        tlpRecording.Name = StringTable.aho(-1570961497);
        tlpRecording.RowCount = 6;
        tlpRecording.RowStyles.Add(new RowStyle());
        tlpRecording.RowStyles.Add(new RowStyle());
        tlpRecording.RowStyles.Add(new RowStyle());
        tlpRecording.RowStyles.Add(new RowStyle());
        tlpRecording.RowStyles.Add(new RowStyle());
        tlpRecording.RowStyles.Add(new RowStyle());
        tlpRecording.Size = new System.Drawing.Size(424, 153);
        tlpRecording.TabIndex = 2;
        // lblRecDirCaption
        lblRecDirCaption.AutoSize = true;
        tlpRecording.SetColumnSpan(lblRecDirCaption, 5);
        lblRecDirCaption.Location = new System.Drawing.Point(3, 109);
        lblRecDirCaption.Margin = new Padding(3, 8, 3, 0);
        lblRecDirCaption.Name = StringTable.aho(-1570957322);
        lblRecDirCaption.Size = new System.Drawing.Size(108, 13);
        lblRecDirCaption.TabIndex = 9;
        lblRecDirCaption.Text = StringTable.aho(-1570919531);
        // lblRecDir
        lblRecDir.AutoEllipsis = true;
        lblRecDir.BackColor = System.Drawing.SystemColors.Control;
        lblRecDir.BorderStyle = BorderStyle.Fixed3D;
        tlpRecording.SetColumnSpan(lblRecDir, 5);
        lblRecDir.Dock = DockStyle.Top;
        lblRecDir.Location = new System.Drawing.Point(3, 126);
        lblRecDir.Margin = new Padding(3, 4, 3, 0);
        lblRecDir.Name = StringTable.aho(-1570919541);
        lblRecDir.Size = new System.Drawing.Size(386, 23);
        lblRecDir.TabIndex = 10;
        lblRecDir.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // cbCompress
        cbCompress.AutoSize = true;
        tlpRecording.SetColumnSpan(cbCompress, 2);
        cbCompress.Location = new System.Drawing.Point(295, 79);
        cbCompress.Margin = new Padding(3, 5, 3, 3);
        cbCompress.Name = StringTable.aho(-1570919494);
        cbCompress.Size = new System.Drawing.Size(102, 17);
        cbCompress.TabIndex = 8;
        cbCompress.Text = StringTable.aho(-1570919465);
        cbCompress.UseVisualStyleBackColor = true;
        // chkAppendTimestamp
        chkAppendTimestamp.AutoSize = true;
        tlpRecording.SetColumnSpan(chkAppendTimestamp, 6);
        chkAppendTimestamp.Location = new System.Drawing.Point(3, 3);
        chkAppendTimestamp.Name = StringTable.aho(-1570919485);
        chkAppendTimestamp.Size = new System.Drawing.Size(237, 17);
        chkAppendTimestamp.TabIndex = 0;
        chkAppendTimestamp.Text = StringTable.aho(-1570919429);
        chkAppendTimestamp.UseVisualStyleBackColor = true;
        // cbFileExtension
        cbFileExtension.DropDownStyle = ComboBoxStyle.DropDownList;
        cbFileExtension.FormattingEnabled = true;
        cbFileExtension.Location = new System.Drawing.Point(214, 77);
        cbFileExtension.Name = StringTable.aho(-1570919667);
        cbFileExtension.Size = new System.Drawing.Size(75, 21);
        cbFileExtension.TabIndex = 7;
        // lblArrayIndexBase
        lblArrayIndexBase.AutoSize = true;
        tlpRecording.SetColumnSpan(lblArrayIndexBase, 2);
        lblArrayIndexBase.Location = new System.Drawing.Point(3, 51);
        lblArrayIndexBase.Margin = new Padding(3, 5, 3, 0);
        lblArrayIndexBase.Name = StringTable.aho(-1570936352);
        lblArrayIndexBase.Size = new System.Drawing.Size(94, 13);
        lblArrayIndexBase.TabIndex = 2;
        lblArrayIndexBase.Text = StringTable.aho(-1570919641);
        // lblFileExtension
        lblFileExtension.AutoSize = true;
        lblFileExtension.Location = new System.Drawing.Point(130, 79);
        lblFileExtension.Margin = new Padding(10, 5, 0, 0);
        lblFileExtension.Name = StringTable.aho(-1570957356);
        lblFileExtension.Size = new System.Drawing.Size(81, 13);
        lblFileExtension.TabIndex = 6;
        lblFileExtension.Text = StringTable.aho(-1570919586);
        // chkAskToOpen
        chkAskToOpen.AutoSize = true;
        tlpRecording.SetColumnSpan(chkAskToOpen, 6);
        chkAskToOpen.Location = new System.Drawing.Point(3, 26);
        chkAskToOpen.Name = StringTable.aho(-1570919561);
        chkAskToOpen.Size = new System.Drawing.Size(277, 17);
        chkAskToOpen.TabIndex = 4;
        chkAskToOpen.Text = StringTable.aho(-1570919579);
        chkAskToOpen.UseVisualStyleBackColor = true;
        // lblFileType
        lblFileType.AutoSize = true;
        lblFileType.Location = new System.Drawing.Point(3, 79);
        lblFileType.Margin = new Padding(3, 5, 3, 0);
        lblFileType.Name = StringTable.aho(-1570957391);
        lblFileType.Size = new System.Drawing.Size(33, 13);
        lblFileType.TabIndex = 4;
        lblFileType.Text = StringTable.aho(-1570919748);
        // cbFileType
        cbFileType.DropDownStyle = ComboBoxStyle.DropDownList;
        cbFileType.FormattingEnabled = true;
        cbFileType.Location = new System.Drawing.Point(42, 77);
        cbFileType.Name = StringTable.aho(-1570919761);
        cbFileType.Size = new System.Drawing.Size(75, 21);
        cbFileType.TabIndex = 5;
        cbFileType.SelectionChangeCommitted += new EventHandler(cbFileType_SelectionChangeCommitted);
        // btnDir
        btnDir.AutoSize = true;
        btnDir.Location = new System.Drawing.Point(395, 125);
        btnDir.Name = StringTable.aho(-1570919726);
        btnDir.Size = new System.Drawing.Size(26, 25);
        btnDir.TabIndex = 11;
        btnDir.Text = StringTable.aho(-1570948300);
        btnDir.UseVisualStyleBackColor = true;
        btnDir.Click += new EventHandler(btnDir_Click);
        // nmrdArrayIndexBase
        tlpRecording.SetColumnSpan(nmrdArrayIndexBase, 4);
        nmrdArrayIndexBase.Location = new System.Drawing.Point(123, 49);
        nmrdArrayIndexBase.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
        nmrdArrayIndexBase.Name = StringTable.aho(-1570919733);
        nmrdArrayIndexBase.Size = new System.Drawing.Size(67, 22);
        nmrdArrayIndexBase.TabIndex = 3;
        // grpHeader
        grpHeader.Controls.Add(tlpHeader);
        grpHeader.Dock = DockStyle.Fill;
        grpHeader.Location = new System.Drawing.Point(0, 174);
        grpHeader.Name = StringTable.aho(-1570919709);
        grpHeader.Padding = new Padding(10, 3, 10, 3);
        grpHeader.Size = new System.Drawing.Size(444, 194);
        grpHeader.TabIndex = 1;
        grpHeader.TabStop = false;
        grpHeader.Text = StringTable.aho(-1570919919);
        // tlpHeader
        tlpHeader.AutoSize = true;
        tlpHeader.ColumnCount = 2;
        tlpHeader.ColumnStyles.Add(new ColumnStyle());
        tlpHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tlpHeader.Controls.Add(lblComment, 0, 4);
        tlpHeader.Controls.Add(tbAuthor, 1, 0);
        tlpHeader.Controls.Add(lblSubject, 0, 3);
        tlpHeader.Controls.Add(tbComment, 1, 4);
        tlpHeader.Controls.Add(lblProject, 0, 2);
        tlpHeader.Controls.Add(tbOrganisation, 1, 1);
        tlpHeader.Controls.Add(lblOrganisation, 0, 1);
        tlpHeader.Controls.Add(tbProject, 1, 2);
        tlpHeader.Controls.Add(lblAuthor, 0, 0);
        tlpHeader.Controls.Add(tbSubject, 1, 3);
        tlpHeader.Dock = DockStyle.Fill;
        tlpHeader.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tlpHeader.Location = new System.Drawing.Point(10, 18);
        tlpHeader.Name = StringTable.aho(-1570961599);
        tlpHeader.RowCount = 5;
        tlpHeader.RowStyles.Add(new RowStyle());
        tlpHeader.RowStyles.Add(new RowStyle());
        tlpHeader.RowStyles.Add(new RowStyle());
        tlpHeader.RowStyles.Add(new RowStyle());
        tlpHeader.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tlpHeader.Size = new System.Drawing.Size(424, 173);
        tlpHeader.TabIndex = 2;
        // lblComment
        lblComment.AutoSize = true;
        lblComment.Location = new System.Drawing.Point(3, 117);
        lblComment.Margin = new Padding(3, 5, 3, 0);
        lblComment.Name = StringTable.aho(-1570935818);
        lblComment.Size = new System.Drawing.Size(59, 13);
        lblComment.TabIndex = 8;
        lblComment.Text = StringTable.aho(-1570919887);
        // tbAuthor
        tbAuthor.Dock = DockStyle.Top;
        tbAuthor.Location = new System.Drawing.Point(87, 3);
        tbAuthor.MaxLength = 32;
        tbAuthor.Name = StringTable.aho(-1570919903);
        tbAuthor.PromptText = string.Empty;
        tbAuthor.Size = new System.Drawing.Size(334, 22);
        tbAuthor.TabIndex = 1;
        // lblSubject
        lblSubject.AutoSize = true;
        lblSubject.Location = new System.Drawing.Point(3, 89);
        lblSubject.Margin = new Padding(3, 5, 3, 0);
        lblSubject.Name = StringTable.aho(-1570936262);
        lblSubject.Size = new System.Drawing.Size(48, 13);
        lblSubject.TabIndex = 6;
        lblSubject.Text = StringTable.aho(-1570919854);
        // tbComment
        tbComment.AcceptsReturn = true;
        tbComment.Dock = DockStyle.Fill;
        tbComment.Location = new System.Drawing.Point(87, 115);
        tbComment.Multiline = true;
        tbComment.Name = StringTable.aho(-1570919870);
        tbComment.Size = new System.Drawing.Size(334, 55);
        tbComment.TabIndex = 9;
        // lblProject
        lblProject.AutoSize = true;
        lblProject.Location = new System.Drawing.Point(3, 61);
        lblProject.Margin = new Padding(3, 5, 3, 0);
        lblProject.Name = StringTable.aho(-1570935831);
        lblProject.Size = new System.Drawing.Size(45, 13);
        lblProject.TabIndex = 4;
        lblProject.Text = StringTable.aho(-1570919822);
        // tbOrganisation
        tbOrganisation.Dock = DockStyle.Top;
        tbOrganisation.Location = new System.Drawing.Point(87, 31);
        tbOrganisation.MaxLength = 32;
        tbOrganisation.Name = StringTable.aho(-1570919838);
        tbOrganisation.Size = new System.Drawing.Size(334, 22);
        tbOrganisation.TabIndex = 3;
        // lblOrganisation
        lblOrganisation.AutoSize = true;
        lblOrganisation.Location = new System.Drawing.Point(3, 33);
        lblOrganisation.Margin = new Padding(3, 5, 3, 0);
        lblOrganisation.Name = StringTable.aho(-1570957568);
        lblOrganisation.Size = new System.Drawing.Size(78, 13);
        lblOrganisation.TabIndex = 2;
        lblOrganisation.Text = StringTable.aho(-1570920035);
        // tbProject
        tbProject.Dock = DockStyle.Top;
        tbProject.Location = new System.Drawing.Point(87, 59);
        tbProject.MaxLength = 32;
        tbProject.Name = StringTable.aho(-1570920056);
        tbProject.Size = new System.Drawing.Size(334, 22);
        tbProject.TabIndex = 5;
        // lblAuthor
        lblAuthor.AutoSize = true;
        lblAuthor.Location = new System.Drawing.Point(3, 5);
        lblAuthor.Margin = new Padding(3, 5, 3, 0);
        lblAuthor.Name = StringTable.aho(-1570957330);
        lblAuthor.Size = new System.Drawing.Size(46, 13);
        lblAuthor.TabIndex = 0;
        lblAuthor.Text = StringTable.aho(-1570920008);
        // tbSubject
        tbSubject.Dock = DockStyle.Top;
        tbSubject.Location = new System.Drawing.Point(87, 87);
        tbSubject.MaxLength = 32;
        tbSubject.Name = StringTable.aho(-1570920024);
        tbSubject.Size = new System.Drawing.Size(334, 22);
        tbSubject.TabIndex = 7;
        // OptionsPanel
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(grpHeader);
        Controls.Add(grpRecording);
        Name = StringTable.aho(-1570919976);
        Padding = new Padding(0, 0, 0, 6);
        Size = new System.Drawing.Size(444, 374);
        grpRecording.ResumeLayout(false);
        grpRecording.PerformLayout();
        tlpRecording.ResumeLayout(false);
        tlpRecording.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)nmrdArrayIndexBase).EndInit();
        grpHeader.ResumeLayout(false);
        grpHeader.PerformLayout();
        tlpHeader.ResumeLayout(false);
        tlpHeader.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion
}
