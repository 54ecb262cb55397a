/*
 * Options page for three CCP settings: a timeout factor, a connection test cycle and address
 * translation. The constructor copies the stored values from Settings.Default into the controls.
 * The explicit IOptionView.apply writes them back, so edits reach the settings only when the host
 * calls apply. RequiresRestart reports that no restart is needed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using bravelia.ASAP2;

using ASAP2Demo.Properties;

using AppBase;

using Settings = bravelia.ASAP2.Properties.Settings;

sealed class CcpOptionView : UserControl, IOptionView
{
    #region Fields

    IContainer components;
    ToolTip toolTip;
    Label lblInfo;
    ExNumericUpDown numTimeoutFact;
    Label lblTimeoutFact;
    Label lblTimeout;
    Label lblTestCycleUnit;
    Label lblTestCycle;
    ExNumericUpDown numTestCycle;
    CheckBox optAdrTranslation;

    #endregion

    #region Construction

    /// <summary>
    /// Creates a new instance of the <see cref="CcpOptionView"/> form.
    /// </summary>
    public CcpOptionView()
    {
        InitializeComponent();
        
        // Assigning Value raises ValueChanged, which fills lblTimeout. A stored value equal to the
        // initial 1 raises no event. A value outside 1..40 makes NumericUpDown throw
        // ArgumentOutOfRangeException.
        numTimeoutFact.Value = Settings.Default.CCPTimeoutFact;
        // The stored cycle must lie within 500..30000 for the same reason.
        numTestCycle.Value = Settings.Default.CCPConnectionTestCycle;
        optAdrTranslation.Checked = Settings.Default.CCPAddressTranslation;
        toolTip.SetToolTip(numTimeoutFact, Resources.strTTCCPTimeoutFactor);
        toolTip.SetToolTip(numTestCycle, Resources.strTTCCPTestCycle);
        toolTip.SetToolTip(optAdrTranslation, Resources.strTTCCPAddressTranslation);
    }

    void numTimeoutFact_ValueChanged(object sender, EventArgs e)
    {
        // The formatted number is the factor times 25, so a factor of 4 shows 100.
        lblTimeout.Text = string.Format(Resources.strTimeoutMsg, ((int)numTimeoutFact.Value) * 25);
    }       

    #endregion

    #region Properties

    #region Implementation of IOptionView

    bool IOptionView.RequiresRestart
    {
        get { return false; }
    }

    void IOptionView.apply()
    {
        Settings.Default.CCPTimeoutFact = (int)numTimeoutFact.Value;
        Settings.Default.CCPConnectionTestCycle = (int)numTestCycle.Value;
        Settings.Default.CCPAddressTranslation = optAdrTranslation.Checked;
    }

    void IOptionView.reset()
    {

    }

    #endregion

    #endregion

    #region Methods

    #region Overridden

    protected override void Dispose(bool disposing)
    {
        // components owns the ToolTip, so disposing it releases the tooltip too.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #endregion

    #region Designer

    void InitializeComponent()
    {
        components = new Container();
        lblTimeout = new Label();
        lblTestCycleUnit = new Label();
        lblTimeoutFact = new Label();
        numTestCycle = new ExNumericUpDown();
        numTimeoutFact = new ExNumericUpDown();
        lblTestCycle = new Label();
        optAdrTranslation = new CheckBox();
        lblInfo = new Label();
        toolTip = new ToolTip(components);
        GroupBox grpTiming = new GroupBox();
        TableLayoutPanel tableTiming = new TableLayoutPanel();
        GroupBox grpAddress = new GroupBox();
        FlowLayoutPanel flowAddress = new FlowLayoutPanel();
        TableLayoutPanel tableMain = new TableLayoutPanel();
        grpTiming.SuspendLayout();
        tableTiming.SuspendLayout();
        ((ISupportInitialize)numTestCycle).BeginInit();
        ((ISupportInitialize)numTimeoutFact).BeginInit();
        grpAddress.SuspendLayout();
        flowAddress.SuspendLayout();
        tableMain.SuspendLayout();
        SuspendLayout();
        // grpTiming
        grpTiming.AutoSize = true;
        grpTiming.Controls.Add(tableTiming);
        grpTiming.Dock = DockStyle.Top;
        grpTiming.Location = new Point(3, 3);
        grpTiming.Name = StringTable.aho(-1570945824);
        grpTiming.Padding = new Padding(10, 3, 10, 3);
        grpTiming.Size = new Size(377, 83);
        grpTiming.TabIndex = 0;
        grpTiming.TabStop = false;
        grpTiming.Text = StringTable.aho(-1570946022);
        // tableTiming
        tableTiming.AutoSize = true;
        tableTiming.ColumnCount = 3;
        tableTiming.ColumnStyles.Add(new ColumnStyle());
        tableTiming.ColumnStyles.Add(new ColumnStyle());
        tableTiming.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableTiming.Controls.Add(lblTimeout, 2, 0);
        tableTiming.Controls.Add(lblTestCycleUnit, 2, 1);
        tableTiming.Controls.Add(lblTimeoutFact, 0, 0);
        tableTiming.Controls.Add(numTestCycle, 1, 1);
        tableTiming.Controls.Add(numTimeoutFact, 1, 0);
        tableTiming.Controls.Add(lblTestCycle, 0, 1);
        tableTiming.Dock = DockStyle.Fill;
        tableTiming.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableTiming.Location = new Point(10, 18);
        tableTiming.Name = StringTable.aho(-1570961497);
        tableTiming.RowCount = 2;
        tableTiming.RowStyles.Add(new RowStyle());
        tableTiming.RowStyles.Add(new RowStyle());
        tableTiming.Size = new Size(357, 62);
        tableTiming.TabIndex = 3;
        // lblTimeout
        lblTimeout.Location = new Point(199, 0);
        lblTimeout.Name = StringTable.aho(-1570945988);
        lblTimeout.Padding = new Padding(0, 5, 0, 0);
        lblTimeout.Size = new Size(155, 23);
        lblTimeout.TabIndex = 2;
        lblTimeout.Text = StringTable.aho(-1570945964);
        // lblTestCycleUnit
        lblTestCycleUnit.AutoSize = true;
        lblTestCycleUnit.Location = new Point(199, 28);
        lblTestCycleUnit.Name = StringTable.aho(-1570957322);
        lblTestCycleUnit.Padding = new Padding(0, 5, 0, 0);
        lblTestCycleUnit.Size = new Size(21, 18);
        lblTestCycleUnit.TabIndex = 5;
        lblTestCycleUnit.Text = StringTable.aho(-1570935167);
        // lblTimeoutFact
        lblTimeoutFact.AutoSize = true;
        lblTimeoutFact.Location = new Point(3, 0);
        lblTimeoutFact.Name = StringTable.aho(-1570957391);
        lblTimeoutFact.Padding = new Padding(0, 5, 0, 0);
        lblTimeoutFact.Size = new Size(85, 18);
        lblTimeoutFact.TabIndex = 0;
        lblTimeoutFact.Text = StringTable.aho(-1570945931);
        // numTestCycle
        numTestCycle.Increment = new decimal(new int[] { 500, 0, 0, 0 });
        numTestCycle.Location = new Point(130, 31);
        numTestCycle.Margin = new Padding(3, 3, 3, 9);
        numTestCycle.Maximum = new decimal(new int[] { 30000, 0, 0, 0 });
        numTestCycle.Minimum = new decimal(new int[] { 500, 0, 0, 0 });
        numTestCycle.Name = StringTable.aho(-1570945938);
        numTestCycle.Size = new Size(63, 22);
        numTestCycle.TabIndex = 4;
        numTestCycle.Value = new decimal(new int[] { 1000, 0, 0, 0 });
        // numTimeoutFact
        numTimeoutFact.Location = new Point(130, 3);
        numTimeoutFact.Maximum = new decimal(new int[] { 40, 0, 0, 0 });
        numTimeoutFact.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        numTimeoutFact.Name = StringTable.aho(-1570915429);
        numTimeoutFact.Size = new Size(63, 22);
        numTimeoutFact.TabIndex = 1;
        numTimeoutFact.Value = new decimal(new int[] { 1, 0, 0, 0 });
        numTimeoutFact.ValueChanged += new EventHandler(numTimeoutFact_ValueChanged);
        // lblTestCycle
        lblTestCycle.AutoSize = true;
        lblTestCycle.Location = new Point(3, 28);
        lblTestCycle.Name = StringTable.aho(-1570957356);
        lblTestCycle.Padding = new Padding(0, 5, 0, 0);
        lblTestCycle.Size = new Size(121, 18);
        lblTestCycle.TabIndex = 3;
        lblTestCycle.Text = StringTable.aho(-1570915404);
        // grpAddress
        grpAddress.AutoSize = true;
        grpAddress.Controls.Add(flowAddress);
        grpAddress.Dock = DockStyle.Top;
        grpAddress.Location = new Point(3, 92);
        grpAddress.Name = StringTable.aho(-1570915370);
        grpAddress.Padding = new Padding(10, 3, 10, 3);
        grpAddress.Size = new Size(377, 44);
        grpAddress.TabIndex = 2;
        grpAddress.TabStop = false;
        grpAddress.Text = StringTable.aho(-1570915366);
        // flowAddress
        flowAddress.AutoSize = true;
        flowAddress.Controls.Add(optAdrTranslation);
        flowAddress.Dock = DockStyle.Fill;
        flowAddress.FlowDirection = FlowDirection.TopDown;
        flowAddress.Location = new Point(10, 18);
        flowAddress.Name = StringTable.aho(-1570915329);
        flowAddress.Size = new Size(357, 23);
        flowAddress.TabIndex = 3;
        // optAdrTranslation
        optAdrTranslation.AutoSize = true;
        optAdrTranslation.Location = new Point(3, 3);
        optAdrTranslation.Name = StringTable.aho(-1570915356);
        optAdrTranslation.Size = new Size(126, 17);
        optAdrTranslation.TabIndex = 6;
        optAdrTranslation.Text = StringTable.aho(-1570915559);
        optAdrTranslation.UseVisualStyleBackColor = true;
        // tableMain
        tableMain.AutoSize = true;
        tableMain.ColumnCount = 1;
        tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableMain.Controls.Add(lblInfo, 0, 2);
        tableMain.Controls.Add(grpAddress, 0, 1);
        tableMain.Controls.Add(grpTiming, 0, 0);
        tableMain.Dock = DockStyle.Fill;
        tableMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableMain.Location = new Point(0, 0);
        tableMain.Name = StringTable.aho(-1570915522);
        tableMain.RowCount = 3;
        tableMain.RowStyles.Add(new RowStyle());
        tableMain.RowStyles.Add(new RowStyle());
        tableMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        tableMain.Size = new Size(383, 185);
        tableMain.TabIndex = 3;
        // lblInfo
        lblInfo.AutoSize = true;
        lblInfo.BackColor = SystemColors.Info;
        lblInfo.BorderStyle = BorderStyle.FixedSingle;
        lblInfo.Dock = DockStyle.Bottom;
        lblInfo.ForeColor = Color.Blue;
        lblInfo.Location = new Point(3, 162);
        lblInfo.Name = StringTable.aho(-1570915552);
        lblInfo.Padding = new Padding(10, 4, 10, 4);
        lblInfo.Size = new Size(377, 23);
        lblInfo.TabIndex = 1;
        lblInfo.Text = StringTable.aho(-1570915502);
        lblInfo.TextAlign = ContentAlignment.MiddleCenter;
        // CcpOptionView
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(tableMain);
        Name = StringTable.aho(-1570915692);
        Size = new Size(383, 185);
        grpTiming.ResumeLayout(false);
        grpTiming.PerformLayout();
        tableTiming.ResumeLayout(false);
        tableTiming.PerformLayout();
        ((ISupportInitialize)numTestCycle).EndInit();
        ((ISupportInitialize)numTimeoutFact).EndInit();
        grpAddress.ResumeLayout(false);
        grpAddress.PerformLayout();
        flowAddress.ResumeLayout(false);
        flowAddress.PerformLayout();
        tableMain.ResumeLayout(false);
        tableMain.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    #endregion
}
