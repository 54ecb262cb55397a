/*
 * Loads two stored MDF export settings into the controls when built and writes them back when the
 * dialog closes. The parameterless constructor builds the layout and loads the settings. The
 * channel-taking constructor then disables the channel choice when there are no channels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.Properties;
using MDF = bravelia.MDF;

sealed class MdfExportDialog : DialogForm
{
    IContainer components;
    RadioButton radioButton0;
    RadioButton radioButton1;
    ExNumericUpDown numericUpDown1;
    Label label1;
    ToolTip toolTip;
    GroupBox groupBox2;

    /// <summary>
    /// Private, so every instance comes from the channel-taking constructor, which chains here
    /// first.
    /// </summary>
    MdfExportDialog()
    {
        InitializeComponent();
        Icon = Icon.FromHandle(AppBase.Properties.Resources.export.GetHicon());
        getButton(ButtonsType.OK).Text = "An_zeigen";
        // radioButton1 is always set to the opposite of radioButton0, which takes the stored
        // "export all" choice.
        radioButton1.Checked = !(radioButton0.Checked = Settings.Default.MDFExportALL);

        numericUpDown1.Value = Settings.Default.MDFExportMasterDecimalPlaces;

        toolTip.SetToolTip(numericUpDown1, Resources.strTTMDFExportDecimalPlaces);
    }
    internal MdfExportDialog(MDF.ICNBLOCK[] chns)
        : this()
    {
        // With null or no channels the channel choice is disabled and set to export all, as
        // only that choice has channels to export.
        bool download = chns !=null && chns.Length > 0;
        groupBox2.Enabled = download;
        if (!download)//--> nur master channels
            radioButton1.Checked = !(radioButton0.Checked = !download);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        // Both choices are stored on every close, whatever button closed the dialog. Maximum is
        // 15, so the value fits in a byte.
        Settings.Default.MDFExportALL = radioButton0.Checked;
        Settings.Default.MDFExportMasterDecimalPlaces = Convert.ToByte(numericUpDown1.Value);
    }
    /// <summary>
    /// components owns the tooltip, so disposing it releases that too.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Each container suspends layout until the end, so controls are arranged once after all
    /// properties are set.
    /// </summary>
    void InitializeComponent()
    {
        components = new Container();
        numericUpDown1 = new ExNumericUpDown();
        label1 = new Label();
        groupBox2 = new GroupBox();
        radioButton1 = new RadioButton();
        radioButton0 = new RadioButton();
        toolTip = new ToolTip(components);
        var groupBox1 = new GroupBox();
        var panel = new Panel();
        groupBox1.SuspendLayout();
        ((ISupportInitialize)numericUpDown1).BeginInit();
        panel.SuspendLayout();
        groupBox2.SuspendLayout();
        SuspendLayout();

        // groupBox1
        groupBox1.Controls.Add(numericUpDown1);
        groupBox1.Controls.Add(label1);
        groupBox1.Dock = DockStyle.Top;
        groupBox1.Location = new Point(10, 57);
        groupBox1.Name = StringTable.aho(-1570937757);
        groupBox1.Padding = new Padding(10, 3, 3, 3);
        groupBox1.Size = new Size(301, 56);
        groupBox1.TabIndex = 1;
        groupBox1.TabStop = false;
        groupBox1.Text = StringTable.aho(-1570940014);

        // numericUpDown1
        numericUpDown1.Location = new Point(122, 19);
        numericUpDown1.Maximum = 15;
        numericUpDown1.Name = StringTable.aho(-1570940032);
        numericUpDown1.Size = new Size(102, 22);
        numericUpDown1.TabIndex = 1;
        numericUpDown1.Value = 0;

        // label1
        label1.AutoSize = true;
        label1.Location = new Point(10, 21);
        label1.Name = StringTable.aho(-1570957391);
        label1.Size = new Size(85, 13);
        label1.TabIndex = 0;
        label1.Text = StringTable.aho(-1570939975);

        // panel
        panel.AutoSize = true;
        panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        panel.Controls.Add(groupBox1);
        panel.Controls.Add(groupBox2);
        panel.Dock = DockStyle.Fill;
        panel.Location = new Point(0, 48);
        panel.Name = StringTable.aho(-1570939949);
        panel.Padding = new Padding(10, 10, 10, 0);
        panel.Size = new Size(321, 127);
        panel.TabIndex = 257;

        // groupBox2
        groupBox2.Controls.Add(radioButton1);
        groupBox2.Controls.Add(radioButton0);
        groupBox2.Dock = DockStyle.Top;
        groupBox2.Location = new Point(10, 10);
        groupBox2.Name = StringTable.aho(-1570939962);
        groupBox2.Padding = new Padding(10, 3, 3, 3);
        groupBox2.Size = new Size(301, 47);
        groupBox2.TabIndex = 0;
        groupBox2.TabStop = false;
        groupBox2.Text = StringTable.aho(-1570939914);

        // radioButton1
        radioButton1.AutoSize = true;
        radioButton1.Location = new Point(122, 19);
        radioButton1.Name = StringTable.aho(-1570939912);
        radioButton1.Size = new Size(107, 17);
        radioButton1.TabIndex = 1;
        radioButton1.TabStop = true;
        radioButton1.Text = StringTable.aho(-1570940144);
        radioButton1.UseVisualStyleBackColor = true;

        // radioButton0
        radioButton0.AutoSize = true;
        radioButton0.Location = new Point(13, 19);
        radioButton0.Name = StringTable.aho(-1570940152);
        radioButton0.Size = new Size(77, 17);
        radioButton0.TabIndex = 0;
        radioButton0.TabStop = true;
        radioButton0.Text = StringTable.aho(-1570940123);
        radioButton0.UseVisualStyleBackColor = true;

        // MdfExportDialog
        ClientSize = new Size(321, 218);
        Controls.Add(panel);
        HeaderText = StringTable.aho(-1570940078);
        Name = StringTable.aho(-1570940064);
        ShowIcon = true;
        Text = StringTable.aho(-1570940259);
        Controls.SetChildIndex(panel, 0);
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        ((ISupportInitialize)numericUpDown1).EndInit();
        panel.ResumeLayout(false);
        groupBox2.ResumeLayout(false);
        groupBox2.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
