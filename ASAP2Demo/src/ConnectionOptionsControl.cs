/*
 * Lets the user edit connection, DAQ and ECU simulator options: eight values are loaded from the
 * application and library settings into check boxes, a numeric box and a combo box, then copied
 * back when apply is called through the IOptionView interface. InitializeComponent must run first
 * in the constructor so every control exists before a value is assigned. Apply also passes the
 * per-protocol frame logging flags and the shared log path to the frame queue singletons. This
 * control reads those logging values from settings but does not edit them. The simulator check
 * box's CheckedChanged handler keeps the start mode combo box enabled only while the box is
 * checked.
 */
using System.Windows.Forms;

/// <summary>
/// Values are read from two settings objects when the control is created. They are written back to
/// them only in apply.
/// </summary>
internal sealed class ConnectionOptionsControl : UserControl, AppBase.IOptionView
{
    /// <summary>
    /// Owns the tool tip so Dispose can release it; it stays null until InitializeComponent creates
    /// the container.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private CheckBox AskToConnectToECUToggle;
    private CheckBox AllowConnectionsToECUSimulatorToggle;
    private ToolTip ttlTip;
    /// <summary>
    /// Value, Minimum and Maximum are reached through a NumericUpDown cast, and InitializeComponent
    /// limits the range to 1 to 255.
    /// </summary>
    private AppBase.ExNumericUpDown ttlNumeric;
    private CheckBox XCPLogMissingDAQToggle;
    private CheckBox RespectOptionalCommandsToggle;
    private CheckBox StartStopDAQInSyncToggle;
    private CheckBox RequestAdaptiveCharacteristicsToggle;
    private ComboBox ECUSimulatorStartmodeCombobox;

    public ConnectionOptionsControl()
    {
        // This must come first because every field used below is created here. It also sets the 1
        // to 255 range before the TTL is loaded, so a stored TTL outside that range would make the
        // Value assignment throw.
        InitializeComponent();
        ((NumericUpDown)this.ttlNumeric).Value = (decimal)bravelia.ASAP2.Properties.Settings.Default.TTL;
        this.AskToConnectToECUToggle.Checked = ASAP2Demo.Properties.Settings.Default.AskToConnectToECU;
        this.RespectOptionalCommandsToggle.Checked = bravelia.ASAP2.Properties.Settings.Default.RespectOptionalCmds;
        this.AllowConnectionsToECUSimulatorToggle.Checked = ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections;
        this.ECUSimulatorStartmodeCombobox.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<System.Diagnostics.ProcessWindowStyle>());
        // The descriptions must be listed in ProcessWindowStyle declaration order, so that an
        // item's index equals the enum value (Normal 0, Hidden 1, Minimized 2, Maximized 3). This
        // must also follow AddRange, or the index is out of range.
        this.ECUSimulatorStartmodeCombobox.SelectedIndex = (int)ASAP2Demo.Properties.Settings.Default.ECUSimProcessMode;
        // Setting Checked above only raises CheckedChanged when the value differs from the default
        // (unchecked), so the enabled state is set here explicitly.
        this.ECUSimulatorStartmodeCombobox.Enabled = this.AllowConnectionsToECUSimulatorToggle.Checked;
        this.StartStopDAQInSyncToggle.Checked = ASAP2Demo.Properties.Settings.Default.StartStopDAQInSync;
        this.RequestAdaptiveCharacteristicsToggle.Checked = bravelia.ASAP2.Properties.Settings.Default.RefreshCharacteristics;
        this.XCPLogMissingDAQToggle.Checked = ASAP2Demo.Properties.Settings.Default.XCPLogMissingDAQ;

        // One ToolTip instance serves all eight input controls, and each text comes from the
        // application resources.
        ttlTip.SetToolTip(this.ttlNumeric, ASAP2Demo.Properties.Resources.strTTTTL);
        ttlTip.SetToolTip(this.AskToConnectToECUToggle, ASAP2Demo.Properties.Resources.strTTAskToConnectToECU);
        ttlTip.SetToolTip(this.RespectOptionalCommandsToggle, ASAP2Demo.Properties.Resources.strTTRespectOptionalCmds);
        ttlTip.SetToolTip(this.AllowConnectionsToECUSimulatorToggle, ASAP2Demo.Properties.Resources.strTTAllowSimulatorConnections);
        ttlTip.SetToolTip(this.ECUSimulatorStartmodeCombobox, ASAP2Demo.Properties.Resources.strTTSimulatorStartmode);
        ttlTip.SetToolTip(this.StartStopDAQInSyncToggle, ASAP2Demo.Properties.Resources.strTTStartStopDAQInSync);
        ttlTip.SetToolTip(this.RequestAdaptiveCharacteristicsToggle, ASAP2Demo.Properties.Resources.strTTRequestAdaptiveChars);
        ttlTip.SetToolTip(this.XCPLogMissingDAQToggle, ASAP2Demo.Properties.Resources.strTTLogMissingDAQ);
    }


    /// <summary>
    /// The start mode can only be edited while simulator connections are allowed.
    /// </summary>
    private void onAllowConnectionsToECUSimulatorToggle_CheckedChanged(object sender, System.EventArgs e)
    {
        // Only the enabled state changes. The selected start mode is kept and is still saved by
        // apply while the combo box is disabled.
        this.ECUSimulatorStartmodeCombobox.Enabled = this.AllowConnectionsToECUSimulatorToggle.Checked;
    }
    #region IOptionView Members

    /// <summary>
    /// Gets a value indicating whether this application should be restarted to be effective
    /// </summary>
    /// <value>
    ///   <c>true</c> if requires restart; otherwise, <c>false</c>.
    /// </value>
    bool AppBase.IOptionView.RequiresRestart
    {
        // Apply pushes the frame logging settings to the live frame queues, so no restart is
        // needed.
        get { return false; }
    }

    /// <summary>
    /// Applies this instance.
    /// </summary>
    void AppBase.IOptionView.apply()
    {
        // The control limits the value to 1..255 with no decimals, so the cast to short never
        // overflows. For example, 200m becomes 200.
        bravelia.ASAP2.Properties.Settings.Default.TTL = (short)((NumericUpDown)this.ttlNumeric).Value;
        // Each assignment changes only the in-memory settings objects; nothing in this method
        // calls Save on them.
        ASAP2Demo.Properties.Settings.Default.AskToConnectToECU = this.AskToConnectToECUToggle.Checked;
        bravelia.ASAP2.Properties.Settings.Default.RespectOptionalCmds = this.RespectOptionalCommandsToggle.Checked;
        ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections = this.AllowConnectionsToECUSimulatorToggle.Checked;
        // This is the reverse of the index-to-enum mapping used when loading, so the item order
        // must stay the same in both places.
        ASAP2Demo.Properties.Settings.Default.ECUSimProcessMode = (System.Diagnostics.ProcessWindowStyle)this.ECUSimulatorStartmodeCombobox.SelectedIndex;
        ASAP2Demo.Properties.Settings.Default.StartStopDAQInSync = this.StartStopDAQInSyncToggle.Checked;
        bravelia.ASAP2.Properties.Settings.Default.RefreshCharacteristics = this.RequestAdaptiveCharacteristicsToggle.Checked;
        ASAP2Demo.Properties.Settings.Default.XCPLogMissingDAQ = this.XCPLogMissingDAQToggle.Checked;

        // Update new setting
        bravelia.Comm.XCP.XCPFrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogXCPFramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);
        // Every queue receives the same LogFramesFilePath, but each one gets its own on/off flag
        // for the protocol it carries.
        bravelia.Comm.CCP.CCPFrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogCCPFramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);
        bravelia.Comm.CAN.CANFrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogCANFramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);
        bravelia.Diagnose.Comm.UDS.UDSFrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogUDSFramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);
        bravelia.Comm.CAN.J1939FrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogJ1939FramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);
        bravelia.Comm.CAN.CANFrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogCANFramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);

        bravelia.Comm.CAN.CANFrameQueue.Instance.updateFileLogSetting(ASAP2Demo.Properties.Settings.Default.LogCANFramesToFile, ASAP2Demo.Properties.Settings.Default.LogFramesFilePath);
    }

    /// <summary>
    /// This is empty, so edited values that were never applied stay in the controls, and nothing is
    /// reloaded from settings.
    /// </summary>
    void AppBase.IOptionView.reset()
    {
    }
    #endregion

    /// <summary>
    /// The tool tip is released through components only on an explicit dispose. The base class
    /// disposes the child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds four group boxes docked to the top: TTL, general, DAQ and simulator. They are added
    /// to this control in reverse order because with DockStyle.Top the control added last docks
    /// highest, which places the TTL group at y 0 and the simulator group at y 206. Layout stays
    /// suspended on every container until all properties are set. The numeric box sits between
    /// BeginInit and EndInit, so its Minimum, Maximum and Value are applied together rather than
    /// checked against each other one at a time.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.ttlNumeric = new AppBase.ExNumericUpDown();
        this.AskToConnectToECUToggle = new CheckBox();
        this.RespectOptionalCommandsToggle = new CheckBox();
        this.XCPLogMissingDAQToggle = new CheckBox();
        this.StartStopDAQInSyncToggle = new CheckBox();
        this.RequestAdaptiveCharacteristicsToggle = new CheckBox();
        this.ECUSimulatorStartmodeCombobox = new ComboBox();
        this.AllowConnectionsToECUSimulatorToggle = new CheckBox();
        this.ttlTip = new ToolTip(this.components);
        GroupBox ttlGroup = new GroupBox();
        TableLayoutPanel ttlTable = new TableLayoutPanel();
        Label ttlLabel = new Label();
        GroupBox generalGroup = new GroupBox();
        FlowLayoutPanel generalFlow = new FlowLayoutPanel();
        GroupBox daqGroup = new GroupBox();
        FlowLayoutPanel daqFlow = new FlowLayoutPanel();
        GroupBox simulatorGroup = new GroupBox();
        TableLayoutPanel simulatorTable = new TableLayoutPanel();
        ttlGroup.SuspendLayout();
        ttlTable.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ttlNumeric)).BeginInit();
        generalGroup.SuspendLayout();
        generalFlow.SuspendLayout();
        daqGroup.SuspendLayout();
        daqFlow.SuspendLayout();
        simulatorGroup.SuspendLayout();
        simulatorTable.SuspendLayout();
        this.SuspendLayout();
        // 
        // ttlGroup
        // 
        ttlGroup.AutoSize = true;
        ttlGroup.Controls.Add(ttlTable);
        ttlGroup.Dock = DockStyle.Top;
        ttlGroup.Location = new System.Drawing.Point(0, 0);
        ttlGroup.Name = StringTable.aho(-1570916691);
        ttlGroup.Padding = new Padding(10, 3, 10, 3);
        ttlGroup.Size = new System.Drawing.Size(438, 49);
        ttlGroup.TabIndex = 1;
        ttlGroup.TabStop = false;
        ttlGroup.Text = StringTable.aho(-1570916646);
        // 
        // ttlTable
        // 
        ttlTable.AutoSize = true;
        ttlTable.ColumnCount = 2;
        ttlTable.ColumnStyles.Add(new ColumnStyle());
        ttlTable.ColumnStyles.Add(new ColumnStyle());
        ttlTable.Controls.Add(ttlLabel, 0, 0);
        ttlTable.Controls.Add(this.ttlNumeric, 1, 0);
        ttlTable.Dock = DockStyle.Fill;
        ttlTable.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        ttlTable.Location = new System.Drawing.Point(10, 18);
        ttlTable.Name = StringTable.aho(-1570961497);
        ttlTable.RowCount = 1;
        ttlTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        ttlTable.Size = new System.Drawing.Size(418, 28);
        ttlTable.TabIndex = 0;
        // 
        // ttlLabel
        // 
        ttlLabel.AutoSize = true;
        ttlLabel.Location = new System.Drawing.Point(3, 0);
        ttlLabel.Name = StringTable.aho(-1570916624);
        ttlLabel.Padding = new Padding(0, 5, 0, 0);
        ttlLabel.Size = new System.Drawing.Size(27, 18);
        ttlLabel.TabIndex = 0;
        ttlLabel.Text = StringTable.aho(-1570916637);
        // 
        // ttlNumeric
        // 
        this.ttlNumeric.Location = new System.Drawing.Point(36, 3);
        ((NumericUpDown)this.ttlNumeric).Maximum = new decimal(new int[] { 255, 0, 0, 0 });
        ((NumericUpDown)this.ttlNumeric).Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this.ttlNumeric.Name = StringTable.aho(-1570916841);
        this.ttlNumeric.Size = new System.Drawing.Size(67, 22);
        this.ttlNumeric.TabIndex = 1;
        ((NumericUpDown)this.ttlNumeric).Value = new decimal(new int[] { 255, 0, 0, 0 });
        // 
        // generalGroup
        // 
        generalGroup.AutoSize = true;
        generalGroup.Controls.Add(generalFlow);
        generalGroup.Dock = DockStyle.Top;
        generalGroup.Location = new System.Drawing.Point(0, 49);
        generalGroup.Name = StringTable.aho(-1570916838);
        generalGroup.Padding = new Padding(10, 3, 10, 3);
        generalGroup.Size = new System.Drawing.Size(438, 90);
        generalGroup.TabIndex = 1;
        generalGroup.TabStop = false;
        generalGroup.Text = StringTable.aho(-1570916812);
        // 
        // generalFlow
        // 
        generalFlow.AutoSize = true;
        generalFlow.Controls.Add(this.AskToConnectToECUToggle);
        generalFlow.Controls.Add(this.RespectOptionalCommandsToggle);
        generalFlow.Controls.Add(this.XCPLogMissingDAQToggle);
        generalFlow.Dock = DockStyle.Fill;
        generalFlow.FlowDirection = FlowDirection.TopDown;
        generalFlow.Location = new System.Drawing.Point(10, 18);
        generalFlow.Name = StringTable.aho(-1570915329);
        generalFlow.Size = new System.Drawing.Size(418, 69);
        generalFlow.TabIndex = 0;
        // 
        // AskToConnectToECUToggle
        // 
        this.AskToConnectToECUToggle.AutoSize = true;
        this.AskToConnectToECUToggle.Location = new System.Drawing.Point(3, 3);
        this.AskToConnectToECUToggle.Name = StringTable.aho(-1570916777);
        this.AskToConnectToECUToggle.Size = new System.Drawing.Size(197, 17);
        this.AskToConnectToECUToggle.TabIndex = 0;
        this.AskToConnectToECUToggle.Text = StringTable.aho(-1570916787);
        this.AskToConnectToECUToggle.UseVisualStyleBackColor = true;
        // 
        // RespectOptionalCommandsToggle
        // 
        this.RespectOptionalCommandsToggle.AutoSize = true;
        this.RespectOptionalCommandsToggle.Location = new System.Drawing.Point(3, 26);
        this.RespectOptionalCommandsToggle.Name = StringTable.aho(-1570916971);
        this.RespectOptionalCommandsToggle.Size = new System.Drawing.Size(171, 17);
        this.RespectOptionalCommandsToggle.TabIndex = 1;
        this.RespectOptionalCommandsToggle.Text = StringTable.aho(-1570916983);
        this.RespectOptionalCommandsToggle.UseVisualStyleBackColor = true;
        // 
        // XCPLogMissingDAQToggle
        // 
        this.XCPLogMissingDAQToggle.AutoSize = true;
        this.XCPLogMissingDAQToggle.Location = new System.Drawing.Point(3, 49);
        this.XCPLogMissingDAQToggle.Name = StringTable.aho(-1570916952);
        this.XCPLogMissingDAQToggle.Size = new System.Drawing.Size(194, 17);
        this.XCPLogMissingDAQToggle.TabIndex = 2;
        this.XCPLogMissingDAQToggle.Text = StringTable.aho(-1570916926);
        this.XCPLogMissingDAQToggle.UseVisualStyleBackColor = true;
        // 
        // daqGroup
        // 
        daqGroup.AutoSize = true;
        daqGroup.Controls.Add(daqFlow);
        daqGroup.Dock = DockStyle.Top;
        daqGroup.Location = new System.Drawing.Point(0, 139);
        daqGroup.Name = StringTable.aho(-1570916887);
        daqGroup.Padding = new Padding(10, 3, 10, 3);
        daqGroup.Size = new System.Drawing.Size(438, 67);
        daqGroup.TabIndex = 2;
        daqGroup.TabStop = false;
        daqGroup.Text = StringTable.aho(-1570917091);
        // 
        // daqFlow
        // 
        daqFlow.AutoSize = true;
        daqFlow.Controls.Add(this.StartStopDAQInSyncToggle);
        daqFlow.Controls.Add(this.RequestAdaptiveCharacteristicsToggle);
        daqFlow.Dock = DockStyle.Fill;
        daqFlow.FlowDirection = FlowDirection.TopDown;
        daqFlow.Location = new System.Drawing.Point(10, 18);
        daqFlow.Name = StringTable.aho(-1570917066);
        daqFlow.Size = new System.Drawing.Size(418, 46);
        daqFlow.TabIndex = 0;
        // 
        // StartStopDAQInSyncToggle
        // 
        this.StartStopDAQInSyncToggle.AutoSize = true;
        this.StartStopDAQInSyncToggle.Location = new System.Drawing.Point(3, 3);
        this.StartStopDAQInSyncToggle.Name = StringTable.aho(-1570917061);
        this.StartStopDAQInSyncToggle.Size = new System.Drawing.Size(241, 17);
        this.StartStopDAQInSyncToggle.TabIndex = 0;
        this.StartStopDAQInSyncToggle.Text = StringTable.aho(-1570917040);
        this.StartStopDAQInSyncToggle.UseVisualStyleBackColor = true;
        // 
        // RequestAdaptiveCharacteristicsToggle
        // 
        this.RequestAdaptiveCharacteristicsToggle.AutoSize = true;
        this.RequestAdaptiveCharacteristicsToggle.Location = new System.Drawing.Point(3, 26);
        this.RequestAdaptiveCharacteristicsToggle.Name = StringTable.aho(-1570917009);
        this.RequestAdaptiveCharacteristicsToggle.Size = new System.Drawing.Size(190, 17);
        this.RequestAdaptiveCharacteristicsToggle.TabIndex = 1;
        this.RequestAdaptiveCharacteristicsToggle.Text = StringTable.aho(-1570917246);
        this.RequestAdaptiveCharacteristicsToggle.UseVisualStyleBackColor = true;
        // 
        // simulatorGroup
        // 
        simulatorGroup.AutoSize = true;
        simulatorGroup.Controls.Add(simulatorTable);
        simulatorGroup.Dock = DockStyle.Top;
        simulatorGroup.Location = new System.Drawing.Point(0, 206);
        simulatorGroup.Name = StringTable.aho(-1570917206);
        simulatorGroup.Padding = new Padding(10, 3, 10, 3);
        simulatorGroup.Size = new System.Drawing.Size(438, 48);
        simulatorGroup.TabIndex = 3;
        simulatorGroup.TabStop = false;
        simulatorGroup.Text = StringTable.aho(-1570932561);
        // 
        // simulatorTable
        // 
        simulatorTable.AutoSize = true;
        simulatorTable.ColumnCount = 2;
        simulatorTable.ColumnStyles.Add(new ColumnStyle());
        simulatorTable.ColumnStyles.Add(new ColumnStyle());
        simulatorTable.Controls.Add(this.ECUSimulatorStartmodeCombobox, 1, 0);
        simulatorTable.Controls.Add(this.AllowConnectionsToECUSimulatorToggle, 0, 0);
        simulatorTable.Dock = DockStyle.Fill;
        simulatorTable.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        simulatorTable.Location = new System.Drawing.Point(10, 18);
        simulatorTable.Name = StringTable.aho(-1570914830);
        simulatorTable.RowCount = 1;
        simulatorTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        simulatorTable.Size = new System.Drawing.Size(418, 27);
        simulatorTable.TabIndex = 0;
        // 
        // ECUSimulatorStartmodeCombobox
        // 
        this.ECUSimulatorStartmodeCombobox.Dock = DockStyle.Top;
        this.ECUSimulatorStartmodeCombobox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.ECUSimulatorStartmodeCombobox.FormattingEnabled = true;
        this.ECUSimulatorStartmodeCombobox.Location = new System.Drawing.Point(261, 3);
        this.ECUSimulatorStartmodeCombobox.Name = StringTable.aho(-1570917160);
        this.ECUSimulatorStartmodeCombobox.Size = new System.Drawing.Size(154, 21);
        this.ECUSimulatorStartmodeCombobox.TabIndex = 1;
        // 
        // AllowConnectionsToECUSimulatorToggle
        // 
        this.AllowConnectionsToECUSimulatorToggle.AutoSize = true;
        this.AllowConnectionsToECUSimulatorToggle.Location = new System.Drawing.Point(3, 3);
        this.AllowConnectionsToECUSimulatorToggle.Name = StringTable.aho(-1570917123);
        this.AllowConnectionsToECUSimulatorToggle.Padding = new Padding(0, 2, 0, 0);
        this.AllowConnectionsToECUSimulatorToggle.Size = new System.Drawing.Size(252, 19);
        this.AllowConnectionsToECUSimulatorToggle.TabIndex = 0;
        this.AllowConnectionsToECUSimulatorToggle.Text = StringTable.aho(-1570917349);
        this.AllowConnectionsToECUSimulatorToggle.UseVisualStyleBackColor = true;
        this.AllowConnectionsToECUSimulatorToggle.CheckedChanged += new System.EventHandler(this.onAllowConnectionsToECUSimulatorToggle_CheckedChanged);
        // 
        // ConnectionOptionsControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.AutoSize = true;
        this.Controls.Add(simulatorGroup);
        this.Controls.Add(daqGroup);
        this.Controls.Add(generalGroup);
        this.Controls.Add(ttlGroup);
        this.Name = StringTable.aho(-1570917335);
        this.Size = new System.Drawing.Size(438, 266);
        ttlGroup.ResumeLayout(false);
        ttlGroup.PerformLayout();
        ttlTable.ResumeLayout(false);
        ttlTable.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.ttlNumeric)).EndInit();
        generalGroup.ResumeLayout(false);
        generalGroup.PerformLayout();
        generalFlow.ResumeLayout(false);
        generalFlow.PerformLayout();
        daqGroup.ResumeLayout(false);
        daqGroup.PerformLayout();
        daqFlow.ResumeLayout(false);
        daqFlow.PerformLayout();
        simulatorGroup.ResumeLayout(false);
        simulatorGroup.PerformLayout();
        simulatorTable.ResumeLayout(false);
        simulatorTable.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
