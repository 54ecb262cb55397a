/*
 * A WinForms options page for general settings drawn from three settings stores: AppBase,
 * bravelia.VaMEditor and ASAP2Demo. The constructor copies the stored values into the controls.
 * `apply` writes the control values back to the stores, and `reset` restores the defaults of all
 * three stores. `RequiresRestart` compares the rendering flag captured at construction with the
 * stored value, so it only turns true after `apply` has stored a different value. The editor path
 * box is read-only and changes only through the browse button's file dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using AppBase;

sealed class GeneralOptionsView : UserControl, IOptionView
{
  /// <summary>
  /// Rendering flag as stored when the page was built; the baseline for `RequiresRestart`.
  /// </summary>
  bool _origRendering;
  System.ComponentModel.IContainer components;
  ComboBox comboCheckUpdates;
  ToolTip toolTip;
  CheckBox cbViewTooltips;
  ExNumericUpDown nudToolTipTime;
  ExNumericUpDown nudToolTipLines;
  ExComboBox cbScrCapture;
  CheckBox cbPreventStandby;
  CheckBox cbSingleInstance;
  TextBox editUserTextEditor;
  Button btnSelectEdit;
  CheckBox cbDeleteFiles;
  CheckBox cbAppRendering;

  public GeneralOptionsView()
  {
    InitializeComponent();

    // initialize combos
    comboCheckUpdates.Items.AddRange(EnumDescConverter.GetDescriptions<CheckForUpdatesCycle>());
    // The enum's integer value is used as the list position, and `apply` casts `SelectedIndex`
    // back the same way. The combo is disabled, so `apply` stores the loaded cycle unchanged.
    comboCheckUpdates.SelectedIndex = (int)AppBase.Properties.Settings.Default.CheckForUpdatesCycle;
    comboCheckUpdates.Enabled = false;

    // initialize check boxes
    cbViewTooltips.Checked = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
    cbPreventStandby.Checked = AppBase.Properties.Settings.Default.PreventSystemStandby;
    cbSingleInstance.Checked = AppBase.Properties.Settings.Default.UseSingleInstance;
    // Chained assignment sets the check box and the restart baseline from one read.
    _origRendering = cbAppRendering.Checked = AppBase.Properties.Settings.Default.ApplicationRendering;
    cbDeleteFiles.Checked = AppBase.Properties.Settings.Default.MRUDeleteFiles;

    // initialize num up Downs
    nudToolTipTime.Value = AppBase.Properties.Settings.Default.ToolTipDelay;
    nudToolTipLines.Value = bravelia.VaMEditor.Properties.Settings.Default.MaxToolTipLines;

    // initialize text editor
    editUserTextEditor.Text = ASAP2Demo.Properties.Settings.Default.UserTextEditor;
    // Positions 0, 1 and 2 of the descriptions are paired with the three capture images, so at
    // least three descriptions are needed.
    string[] desc = EnumDescConverter.GetDescriptions<CaptureType>();
    List<ImageItem> iList = new List<ImageItem>();
    iList.Add(new ImageItem(desc[0], AppBase.Properties.Resources.SingleMonitor));
    iList.Add(new ImageItem(desc[1], AppBase.Properties.Resources.MultiMonitor));
    iList.Add(new ImageItem(desc[2], AppBase.Properties.Resources.AppWindow));

    cbScrCapture.Items.AddRange(iList.ToArray());
    // `cbScrCapture` is `Sorted`, so its item order may differ from `iList`. Selecting by item
    // reference keeps the correct entry selected whatever its sorted position.
    cbScrCapture.SelectedItem = iList[(int)ASAP2Demo.Properties.Settings.Default.ScreenCapture];

    // initialize tool tips
    toolTip.SetToolTip(comboCheckUpdates, ASAP2Demo.Properties.Resources.strTTCheckForUpdates);
    toolTip.SetToolTip(cbSingleInstance, string.Format(ASAP2Demo.Properties.Resources.strTTUseSingleInstance, Application.ProductName));
    toolTip.SetToolTip(cbViewTooltips, ASAP2Demo.Properties.Resources.strTTCbShowTooltip);
    toolTip.SetToolTip(nudToolTipTime, ASAP2Demo.Properties.Resources.strTTDisplayTooltipTime);
    toolTip.SetToolTip(nudToolTipLines, ASAP2Demo.Properties.Resources.strTTMaximumTooltipLines);
    toolTip.SetToolTip(cbPreventStandby, ASAP2Demo.Properties.Resources.strTTPreventStandby);
    toolTip.SetToolTip(cbAppRendering, AppBase.Properties.Resources.strTTApplicationRendering);
    toolTip.SetToolTip(btnSelectEdit, ASAP2Demo.Properties.Resources.strTTSelectEdit);
    toolTip.SetToolTip(cbScrCapture, AppBase.Properties.Resources.strTTScreenCaptureType);
    toolTip.SetToolTip(cbDeleteFiles, string.Format(AppBase.Properties.Resources.strTTDeleteMRUFiles, Application.ProductName));
  }

  private void btnSelectPath_Click(object sender, EventArgs e)
  {
    // create the dialog
    OpenFileDialog dlg = ApplicationPaths.getOpenFileDlg();
    dlg.Title = ASAP2Demo.Properties.Resources.strSelectEditorPath;
    dlg.Filter = AppBase.Properties.Resources.strExeFileFilter;
    dlg.FilterIndex = 0;
    // Falls back to Program Files (x86) when the path equals the Notepad resource
    // (case-insensitive) or its folder does not exist. For example, an existing "C:\Tools\ed.exe"
    // opens in "C:\Tools".
    dlg.InitialDirectory = (editUserTextEditor.Text.Equals(AppBase.Properties.Resources.strNotePad, StringComparison.OrdinalIgnoreCase)
      || !Directory.Exists(Path.GetDirectoryName(editUserTextEditor.Text))) ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) :
      Path.GetDirectoryName(editUserTextEditor.Text);
    dlg.CheckFileExists = true;

    // show dialog
    if (DialogResult.OK != dlg.ShowDialog(this))
      return;

    editUserTextEditor.Text = dlg.FileName;
  }

  #region IOptionView interface Members

  bool IOptionView.RequiresRestart
  {
    // Before `apply`, the stored value still equals the baseline, so this is false.
    get { return _origRendering != AppBase.Properties.Settings.Default.ApplicationRendering; }
  }

  void IOptionView.apply()
  {
    AppBase.Properties.Settings.Default.CheckForUpdatesCycle = (CheckForUpdatesCycle)comboCheckUpdates.SelectedIndex;
    AppBase.Properties.Settings.Default.ToolTipDelay = (int)nudToolTipTime.Value;
    AppBase.Properties.Settings.Default.PreventSystemStandby = cbPreventStandby.Checked;
    AppBase.Properties.Settings.Default.MRUDeleteFiles = cbDeleteFiles.Checked;
    AppBase.Properties.Settings.Default.ApplicationRendering = cbAppRendering.Checked;
    bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips = cbViewTooltips.Checked;
    bravelia.VaMEditor.Properties.Settings.Default.MaxToolTipLines = (int)nudToolTipLines.Value;
    AppBase.Properties.Settings.Default.UseSingleInstance = cbSingleInstance.Checked;
    ASAP2Demo.Properties.Settings.Default.UserTextEditor = editUserTextEditor.Text;
    ImageItem selImage = (ImageItem)cbScrCapture.SelectedItem;
    // Maps the selected item's description text back to its enum value, because the sorted list
    // position cannot be trusted.
    ASAP2Demo.Properties.Settings.Default.ScreenCapture = EnumDescConverter.GetValue<CaptureType>((string)selImage.Item);
  }

  /// <summary>
  /// Only the stores are reset; the controls keep showing the old values.
  /// </summary>
  void IOptionView.reset()
  {
    // AppBase
    AppBase.Properties.Settings.Default.Reset();

    // VaMEditor
    bravelia.VaMEditor.Properties.Settings.Default.Reset();

    // ASAP2Demo
    ASAP2Demo.Properties.Settings.Default.Reset();
  }

  #endregion

  protected override void Dispose(bool disposing)
  {
    // `components` owns `toolTip`, so disposing it also releases the tooltip.
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Labels, groups and layout panels are locals held only through their parents' `Controls`.
  /// Layout stays suspended until every property is set.
  /// </summary>
  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    cbViewTooltips = new CheckBox();
    nudToolTipTime = new ExNumericUpDown();
    nudToolTipLines = new ExNumericUpDown();
    cbScrCapture = new ExComboBox();
    cbAppRendering = new CheckBox();
    cbDeleteFiles = new CheckBox();
    comboCheckUpdates = new ComboBox();
    cbPreventStandby = new CheckBox();
    cbSingleInstance = new CheckBox();
    btnSelectEdit = new Button();
    editUserTextEditor = new TextBox();
    toolTip = new ToolTip(components);
    Label labelCheckUpdates = new Label();
    Label labelToolTipTime = new Label();
    Label labelSeconds = new Label();
    GroupBox groupToolTips = new GroupBox();
    FlowLayoutPanel flowToolTips = new FlowLayoutPanel();
    Label labelToolTipLines = new Label();
    Label labelScrCapture = new Label();
    GroupBox groupScrCapture = new GroupBox();
    TableLayoutPanel tableScrCapture = new TableLayoutPanel();
    GroupBox groupGeneral = new GroupBox();
    TableLayoutPanel tableGeneral = new TableLayoutPanel();
    GroupBox groupEditor = new GroupBox();
    TableLayoutPanel tableEditor = new TableLayoutPanel();
    Label labelEditor = new Label();
    groupToolTips.SuspendLayout();
    flowToolTips.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)nudToolTipTime).BeginInit();
    ((System.ComponentModel.ISupportInitialize)nudToolTipLines).BeginInit();
    groupScrCapture.SuspendLayout();
    tableScrCapture.SuspendLayout();
    groupGeneral.SuspendLayout();
    tableGeneral.SuspendLayout();
    groupEditor.SuspendLayout();
    tableEditor.SuspendLayout();
    SuspendLayout();
    // labelCheckUpdates
    labelCheckUpdates.AutoSize = true;
    labelCheckUpdates.Location = new Point(3, 0);
    labelCheckUpdates.Name = StringTable.aho(-1570957391);
    labelCheckUpdates.Padding = new Padding(0, 5, 0, 0);
    labelCheckUpdates.Size = new Size(104, 18);
    labelCheckUpdates.TabIndex = 0;
    labelCheckUpdates.Text = StringTable.aho(-1570915067);
    // labelToolTipTime
    labelToolTipTime.AutoSize = true;
    labelToolTipTime.Location = new Point(98, 5);
    labelToolTipTime.Margin = new Padding(3, 5, 3, 3);
    labelToolTipTime.Name = StringTable.aho(-1570957356);
    labelToolTipTime.Size = new Size(66, 13);
    labelToolTipTime.TabIndex = 1;
    labelToolTipTime.Text = StringTable.aho(-1570915013);
    // labelSeconds
    labelSeconds.AutoSize = true;
    labelSeconds.Location = new Point(223, 5);
    labelSeconds.Margin = new Padding(0, 5, 3, 0);
    labelSeconds.Name = StringTable.aho(-1570957322);
    labelSeconds.Size = new Size(12, 13);
    labelSeconds.TabIndex = 3;
    labelSeconds.Text = StringTable.aho(-1570948223);
    // groupToolTips
    groupToolTips.AutoSize = true;
    groupToolTips.Controls.Add(flowToolTips);
    groupToolTips.Dock = DockStyle.Top;
    groupToolTips.Location = new Point(0, 140);
    groupToolTips.Name = StringTable.aho(-1570914986);
    groupToolTips.Padding = new Padding(10, 3, 10, 3);
    groupToolTips.Size = new Size(425, 45);
    groupToolTips.TabIndex = 1;
    groupToolTips.TabStop = false;
    groupToolTips.Text = StringTable.aho(-1570954624);
    // flowToolTips
    flowToolTips.AutoSize = true;
    flowToolTips.Controls.Add(cbViewTooltips);
    flowToolTips.Controls.Add(labelToolTipTime);
    flowToolTips.Controls.Add(nudToolTipTime);
    flowToolTips.Controls.Add(labelSeconds);
    flowToolTips.Controls.Add(labelToolTipLines);
    flowToolTips.Controls.Add(nudToolTipLines);
    flowToolTips.Dock = DockStyle.Top;
    flowToolTips.Location = new Point(10, 16);
    flowToolTips.Name = StringTable.aho(-1570915003);
    flowToolTips.Size = new Size(405, 26);
    flowToolTips.TabIndex = 5;
    // cbViewTooltips
    cbViewTooltips.AutoSize = true;
    cbViewTooltips.Location = new Point(3, 4);
    cbViewTooltips.Margin = new Padding(3, 4, 3, 3);
    cbViewTooltips.Name = StringTable.aho(-1570914954);
    cbViewTooltips.Size = new Size(89, 17);
    cbViewTooltips.TabIndex = 0;
    cbViewTooltips.Text = StringTable.aho(-1570914975);
    cbViewTooltips.UseVisualStyleBackColor = true;
    // nudToolTipTime
    nudToolTipTime.Location = new Point(170, 3);
    nudToolTipTime.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
    nudToolTipTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
    nudToolTipTime.Name = StringTable.aho(-1570915172);
    nudToolTipTime.Size = new Size(50, 20);
    nudToolTipTime.TabIndex = 2;
    nudToolTipTime.Value = new decimal(new int[] { 30, 0, 0, 0 });
    // labelToolTipLines
    labelToolTipLines.AutoSize = true;
    labelToolTipLines.Location = new Point(241, 5);
    labelToolTipLines.Margin = new Padding(3, 5, 3, 3);
    labelToolTipLines.Name = StringTable.aho(-1570957330);
    labelToolTipLines.Size = new Size(78, 13);
    labelToolTipLines.TabIndex = 4;
    labelToolTipLines.Text = StringTable.aho(-1570915145);
    // nudToolTipLines
    nudToolTipLines.Location = new Point(325, 3);
    nudToolTipLines.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
    nudToolTipLines.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
    nudToolTipLines.Name = StringTable.aho(-1570915167);
    nudToolTipLines.Size = new Size(50, 20);
    nudToolTipLines.TabIndex = 5;
    nudToolTipLines.Value = new decimal(new int[] { 30, 0, 0, 0 });
    // labelScrCapture
    labelScrCapture.AutoSize = true;
    labelScrCapture.Location = new Point(3, 5);
    labelScrCapture.Margin = new Padding(3, 5, 3, 3);
    labelScrCapture.Name = StringTable.aho(-1570957568);
    labelScrCapture.Size = new Size(83, 13);
    labelScrCapture.TabIndex = 0;
    labelScrCapture.Text = StringTable.aho(-1570915109);
    // groupScrCapture
    groupScrCapture.AutoSize = true;
    groupScrCapture.Controls.Add(tableScrCapture);
    groupScrCapture.Dock = DockStyle.Top;
    groupScrCapture.Location = new Point(0, 233);
    groupScrCapture.Name = StringTable.aho(-1570915084);
    groupScrCapture.Padding = new Padding(10, 3, 10, 3);
    groupScrCapture.Size = new Size(425, 50);
    groupScrCapture.TabIndex = 3;
    groupScrCapture.TabStop = false;
    groupScrCapture.Text = StringTable.aho(-1570915101);
    // tableScrCapture
    tableScrCapture.AutoSize = true;
    tableScrCapture.ColumnCount = 2;
    tableScrCapture.ColumnStyles.Add(new ColumnStyle());
    tableScrCapture.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    tableScrCapture.Controls.Add(labelScrCapture, 0, 0);
    tableScrCapture.Controls.Add(cbScrCapture, 1, 0);
    tableScrCapture.Dock = DockStyle.Fill;
    tableScrCapture.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
    tableScrCapture.Location = new Point(10, 16);
    tableScrCapture.Name = StringTable.aho(-1570915302);
    tableScrCapture.Padding = new Padding(0, 0, 0, 4);
    tableScrCapture.RowCount = 1;
    tableScrCapture.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
    tableScrCapture.Size = new Size(405, 31);
    tableScrCapture.TabIndex = 4;
    // cbScrCapture
    cbScrCapture.Dock = DockStyle.Top;
    cbScrCapture.DropDownStyle = ComboBoxStyle.DropDownList;
    cbScrCapture.FormattingEnabled = true;
    cbScrCapture.Location = new Point(92, 3);
    cbScrCapture.Name = StringTable.aho(-1570915313);
    cbScrCapture.Size = new Size(310, 21);
    cbScrCapture.Sorted = true;
    cbScrCapture.TabIndex = 1;
    // groupGeneral
    groupGeneral.AutoSize = true;
    groupGeneral.Controls.Add(tableGeneral);
    groupGeneral.Dock = DockStyle.Top;
    groupGeneral.Font = new Font(StringTable.aho(-1570950581), 8.25f);
    groupGeneral.Location = new Point(0, 0);
    groupGeneral.Name = StringTable.aho(-1570915272);
    groupGeneral.Padding = new Padding(10, 3, 10, 3);
    groupGeneral.Size = new Size(425, 140);
    groupGeneral.TabIndex = 0;
    groupGeneral.TabStop = false;
    groupGeneral.Text = StringTable.aho(-1570915247);
    // tableGeneral
    tableGeneral.AutoSize = true;
    tableGeneral.ColumnCount = 2;
    tableGeneral.ColumnStyles.Add(new ColumnStyle());
    tableGeneral.ColumnStyles.Add(new ColumnStyle());
    tableGeneral.Controls.Add(cbAppRendering, 0, 4);
    tableGeneral.Controls.Add(labelCheckUpdates, 0, 0);
    tableGeneral.Controls.Add(cbDeleteFiles, 0, 3);
    tableGeneral.Controls.Add(comboCheckUpdates, 1, 0);
    tableGeneral.Controls.Add(cbPreventStandby, 0, 2);
    tableGeneral.Controls.Add(cbSingleInstance, 0, 1);
    tableGeneral.Dock = DockStyle.Fill;
    tableGeneral.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
    tableGeneral.Location = new Point(10, 18);
    tableGeneral.Name = StringTable.aho(-1570961497);
    tableGeneral.RowCount = 5;
    tableGeneral.RowStyles.Add(new RowStyle());
    tableGeneral.RowStyles.Add(new RowStyle());
    tableGeneral.RowStyles.Add(new RowStyle());
    tableGeneral.RowStyles.Add(new RowStyle());
    tableGeneral.RowStyles.Add(new RowStyle());
    tableGeneral.Size = new Size(405, 119);
    tableGeneral.TabIndex = 4;
    // cbAppRendering
    cbAppRendering.AutoSize = true;
    tableGeneral.SetColumnSpan(cbAppRendering, 2);
    cbAppRendering.Location = new Point(3, 99);
    cbAppRendering.Name = StringTable.aho(-1570915253);
    cbAppRendering.Size = new Size(176, 17);
    cbAppRendering.TabIndex = 5;
    cbAppRendering.Text = StringTable.aho(-1570915229);
    cbAppRendering.UseVisualStyleBackColor = true;
    // cbDeleteFiles
    cbDeleteFiles.AutoSize = true;
    tableGeneral.SetColumnSpan(cbDeleteFiles, 2);
    cbDeleteFiles.Location = new Point(3, 76);
    cbDeleteFiles.Name = StringTable.aho(-1570917489);
    cbDeleteFiles.Size = new Size(386, 17);
    cbDeleteFiles.TabIndex = 4;
    cbDeleteFiles.Text = StringTable.aho(-1570917443);
    cbDeleteFiles.UseVisualStyleBackColor = true;
    // comboCheckUpdates
    comboCheckUpdates.DropDownStyle = ComboBoxStyle.DropDownList;
    comboCheckUpdates.FormattingEnabled = true;
    comboCheckUpdates.Location = new Point(113, 3);
    comboCheckUpdates.Name = StringTable.aho(-1570917397);
    comboCheckUpdates.Size = new Size(220, 21);
    comboCheckUpdates.TabIndex = 1;
    // cbPreventStandby
    cbPreventStandby.AutoSize = true;
    tableGeneral.SetColumnSpan(cbPreventStandby, 2);
    cbPreventStandby.Location = new Point(3, 53);
    cbPreventStandby.Name = StringTable.aho(-1570917617);
    cbPreventStandby.Size = new Size(327, 17);
    cbPreventStandby.TabIndex = 3;
    cbPreventStandby.Text = StringTable.aho(-1570917576);
    cbPreventStandby.UseVisualStyleBackColor = true;
    // cbSingleInstance
    cbSingleInstance.AutoSize = true;
    tableGeneral.SetColumnSpan(cbSingleInstance, 2);
    cbSingleInstance.Location = new Point(3, 30);
    cbSingleInstance.Name = StringTable.aho(-1570917511);
    cbSingleInstance.Size = new Size(282, 17);
    cbSingleInstance.TabIndex = 2;
    cbSingleInstance.Text = StringTable.aho(-1570917731);
    cbSingleInstance.UseVisualStyleBackColor = true;
    // groupEditor
    groupEditor.AutoSize = true;
    groupEditor.Controls.Add(tableEditor);
    groupEditor.Dock = DockStyle.Top;
    groupEditor.Location = new Point(0, 185);
    groupEditor.Name = StringTable.aho(-1570917678);
    groupEditor.Padding = new Padding(10, 3, 10, 3);
    groupEditor.Size = new Size(425, 48);
    groupEditor.TabIndex = 2;
    groupEditor.TabStop = false;
    groupEditor.Text = StringTable.aho(-1570917681);
    // tableEditor
    tableEditor.AutoSize = true;
    tableEditor.ColumnCount = 3;
    tableEditor.ColumnStyles.Add(new ColumnStyle());
    tableEditor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    tableEditor.ColumnStyles.Add(new ColumnStyle());
    tableEditor.Controls.Add(btnSelectEdit, 2, 0);
    tableEditor.Controls.Add(labelEditor, 0, 0);
    tableEditor.Controls.Add(editUserTextEditor, 1, 0);
    tableEditor.Dock = DockStyle.Fill;
    tableEditor.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
    tableEditor.Location = new Point(10, 16);
    tableEditor.Name = StringTable.aho(-1570914830);
    tableEditor.RowCount = 1;
    tableEditor.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
    tableEditor.Size = new Size(405, 29);
    tableEditor.TabIndex = 4;
    // btnSelectEdit
    btnSelectEdit.AutoSize = true;
    btnSelectEdit.Location = new Point(376, 3);
    btnSelectEdit.Name = StringTable.aho(-1570960944);
    btnSelectEdit.Size = new Size(26, 23);
    btnSelectEdit.TabIndex = 2;
    btnSelectEdit.Text = StringTable.aho(-1570948300);
    btnSelectEdit.UseVisualStyleBackColor = true;
    btnSelectEdit.Click += new EventHandler(btnSelectPath_Click);
    // labelEditor
    labelEditor.AutoSize = true;
    labelEditor.Location = new Point(3, 5);
    labelEditor.Margin = new Padding(3, 5, 3, 3);
    labelEditor.Name = StringTable.aho(-1570935831);
    labelEditor.Size = new Size(84, 13);
    labelEditor.TabIndex = 0;
    labelEditor.Text = StringTable.aho(-1570917635);
    // editUserTextEditor
    editUserTextEditor.BackColor = SystemColors.Window;
    editUserTextEditor.Dock = DockStyle.Top;
    editUserTextEditor.Location = new Point(93, 4);
    editUserTextEditor.Margin = new Padding(3, 4, 3, 3);
    editUserTextEditor.Name = StringTable.aho(-1570917867);
    editUserTextEditor.ReadOnly = true;
    editUserTextEditor.Size = new Size(277, 20);
    editUserTextEditor.TabIndex = 1;
    // GeneralOptionsView
    AutoScaleDimensions = new SizeF(6f, 13f);
    AutoScaleMode = AutoScaleMode.Font;
    AutoSize = true;
    Controls.Add(groupScrCapture);
    Controls.Add(groupEditor);
    Controls.Add(groupToolTips);
    Controls.Add(groupGeneral);
    Name = StringTable.aho(-1570917886);
    Size = new Size(425, 315);
    groupToolTips.ResumeLayout(false);
    groupToolTips.PerformLayout();
    flowToolTips.ResumeLayout(false);
    flowToolTips.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)nudToolTipTime).EndInit();
    ((System.ComponentModel.ISupportInitialize)nudToolTipLines).EndInit();
    groupScrCapture.ResumeLayout(false);
    groupScrCapture.PerformLayout();
    tableScrCapture.ResumeLayout(false);
    tableScrCapture.PerformLayout();
    groupGeneral.ResumeLayout(false);
    groupGeneral.PerformLayout();
    tableGeneral.ResumeLayout(false);
    tableGeneral.PerformLayout();
    groupEditor.ResumeLayout(false);
    groupEditor.PerformLayout();
    tableEditor.ResumeLayout(false);
    tableEditor.PerformLayout();
    ResumeLayout(false);
    PerformLayout();
  }
}
