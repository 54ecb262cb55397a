/*
 * Edits one CAN provider configuration in a dialog whose table rows are shown or hidden by
 * provider kind. The constructor either builds a new configuration from the provider chosen in a
 * sorted list or takes a given one. UpdateUIState then copies its values into the controls,
 * branching on the lowercased AssemblyName and handing ELM327 providers to UpdateELM327Port. Row
 * visibility goes through ShowControls with fixed row numbers. Change handlers set hasChanges only
 * once the edit flag is raised, and the OK button copies control values back into Configuration,
 * which the caller reads through GetSelectedProvider and HasChanges.
 */
using AppBase;
using bravelia.Comm;
using bravelia.Comm.CAN;
using static bravelia.Comm.CAN.CANConfiguration;
using bravelia.Comm.CAN.ELM327;
using bravelia.Comm.CAN.ETAS;
using bravelia.Comm.CAN.Peak;
using bravelia.Comm.Vector;
using bravelia.Helpers;
using bravelia.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Res = ASAP2Demo.Properties.Resources;

namespace ASAP2Demo.CAN
{
    /// <summary>
    /// Edits one CANProviderConfiguration, either a given one or a new one built from the chosen
    /// default provider. Controls are shown or hidden by row of tlpMain depending on the provider.
    /// </summary>
    internal sealed class CANConfDlg : DialogForm
    {
        /// <summary>
        /// Suggestions for the command box, added only when an existing configuration is edited;
        /// the box stays editable, so any typed text can be sent as well.
        /// </summary>
        static readonly object[] ELM327Commands = { "ATZ", "ATI", "AT@1", "ATRV" };
        ILog log = LogManager.GetLogger(typeof(CANConfDlg));
        /// <summary>
        /// Working copy of the FD bit-rate configuration: loaded in UpdateUIState, replaced by
        /// OnConfFDBitRate, and written back on OK only while ISO is ticked.
        /// </summary>
        BitRateConfig brconf;
        /// <summary>
        /// Gate for the change handlers: while it is false, their events do not set hasChanges.
        /// </summary>
        bool edit;
        /// <summary>
        /// Set by the change handlers and read by the caller through HasChanges.
        /// </summary>
        bool hasChanges;

        /// <summary>
        /// Container that owns the tooltip; Dispose releases it.
        /// </summary>
        System.ComponentModel.IContainer components;
        ComboBox cbCANBaud;
        ComboBox cbPort;
        ExLinkLabel labCANinfo;
        TableLayoutPanel tlpMain;
        ComboBox cbHardware;
        Label lbHardware;
        ComboBox cbCANFDBaud;
        Label lbCANFDBaud;
        ToolTip toolTip1;
        Label lbPort;
        CheckBox chkFDISO;
        Button btnConfFD;
        ComboBox cbCANHardware;
        Label lbCANHardware;
        TextBox tbELM327InitResult;
        CheckBox chkELM327MonitorMode;
        ExNumericUpDown numELM327CmdTimeout;
        ComboBox cbELM327Cmd;
        Label lbCANBaud;
        Label lbELM327Ver;
        Label lbELM327;

        public CANConfDlg(CANProviderConfiguration conf = null)
        {
            InitializeComponent();
            Icon = System.Drawing.Icon.FromHandle(Res.CAN16.GetHicon());
            labCANinfo.Text = string.Format(Res.strCANBrDesc, Application.ProductName);
            // In design mode the dialog stops after the icon and info text; tooltips, lists and
            // the configuration are not loaded.
            if (DesignMode)
                return;
            toolTip1.SetToolTip(cbHardware, Res.strCANTypeDesc);
            // The FD rate list is filled once here; UpdateUIState only selects in it and never
            // rebuilds it.
            cbCANFDBaud.Items.AddRange(EnumDescConverter.GetDescriptions<CANFDBaudrate>());
            toolTip1.SetToolTip(cbCANFDBaud, string.Format(Res.strCANBrFDDesc, Application.ProductName));
            if (conf == null)
            {
                // Only the new-configuration path lists providers, each shown by the UserName of
                // its default entry.
                cbCANHardware.Items.AddRange(CANProviderConfigurationList.Defaults.Select(cf => cf.UserName).ToArray());
                // A stored index at or beyond the list length falls back to the first entry.
                cbCANHardware.SelectedIndex = Properties.Settings.Default.CANHardwareIndex < cbCANHardware.Items.Count ? Properties.Settings.Default.CANHardwareIndex : 0;
                // The provider list is Sorted, so its index does not match the order of Defaults;
                // look up by UserName instead. UserNames must be unique, and First throws if none
                // matches.
                var cur = CANProviderConfigurationList.Defaults.First(v => v.UserName == (string)cbCANHardware.SelectedItem);
                // OnCANHardwareIndexChanged, called next, builds Configuration again from the same
                // default and then runs UpdateUIState.
                Configuration = new CANProviderConfiguration(cur);
                // Called directly because SelectionChangeCommitted fires only on user selection,
                // not when SelectedIndex is set in code.
                OnCANHardwareIndexChanged(cbCANHardware, EventArgs.Empty);
                // Row 0 holds the provider label and list, so the provider can be chosen here.
                ShowControls(0, true);
                edit = true;
                UpdateUIState();
                return;
            }
            // Editing an existing configuration: the provider row is hidden, so the provider
            // cannot be switched.
            Configuration = conf;
            ShowControls(0, false);
            // BeginUpdate and EndUpdate batch the redraw while the suggestions are added.
            cbELM327Cmd.BeginUpdate();
            cbELM327Cmd.Items.AddRange(ELM327Commands);
            cbELM327Cmd.EndUpdate();
            UpdateUIState();
            // Set after UpdateUIState so events raised while filling the controls are not counted
            // as user changes.
            edit = true;
        }

        /// <summary>
        /// The configuration being edited; it is replaced whenever the user picks another provider.
        /// </summary>
        CANProviderConfiguration Configuration { get; set; }

        /// <summary>
        /// In edit mode this is the object passed to the constructor, so values saved on OK land in
        /// the caller's configuration.
        /// </summary>
        public CANProviderConfiguration GetSelectedProvider()
        {
            return Configuration;
        }

        /// <summary>
        /// Read by the caller once the dialog has closed.
        /// </summary>
        public bool HasChanges()
        {
            return hasChanges;
        }

        /// <summary>
        /// Sets visibility for every control anchored in row r; empty cells are skipped.
        /// </summary>
        bool ShowControls(int r, bool v)
        {
            // Checks every one of the five columns of the row, so all controls anchored in it are
            // switched together.
            for (int c = 0; c < tlpMain.ColumnCount; c++)
            {
                var ctrl = tlpMain.GetControlFromPosition(c, r);
                if (ctrl != null)
                    ctrl.Visible = v;
            }
            return v;
        }

        void UpdateHardwareControls(bool ELM327)
        {
            if (ELM327)
            {
                // For ELM327 the hardware-type row is hidden and the port and version labels are
                // shown directly; the row loops below then settle rows 4 to 9.
                ShowControls(1, false);
                lbPort.Visible = cbPort.Visible = true;
                lbELM327.Visible = lbELM327Ver.Visible = true;
            }
            // Row numbers assume the 11-row layout: rows 5 and 4 (FD controls) and rows 6 and 7
            // (monitor, timeout, version). Adding or moving a row shifts every range here.
            int start = tlpMain.RowCount - 6;
            // With RowCount 11, start is 11 - 6 = 5, so i = 0 and 1 give rows 5 and 4, which are
            // shown only for providers other than ELM327.
            for (int i = 0; i < 2; i++)
            {
                int r = start - i;
                ShowControls(r, !ELM327);
            }

            for (int i = 0; i < 2; i++)
            {
                int r = tlpMain.RowCount - 4 - i;
                ShowControls(r, ELM327);
            }

            // Rows 9, 8 and 7 (response, send, version) need a live provider. Row 7 was set above
            // too, so this last loop decides its visibility.
            for (int i = 0; i < 3; i++)
            {
                int r = tlpMain.RowCount - 2 - i;
                // Activated is read from the current Configuration, so an inactive ELM327 provider
                // hides the version, command and response rows.
                ShowControls(r, ELM327 && Configuration.Activated);
            }
        }

        /// <summary>
        /// Fills the ELM327 controls from the stored configuration: COM ports, protocol list,
        /// monitor and timeout, then version and init text from a live provider.
        /// </summary>
        void UpdateELM327Port()
        {
            cbPort.BeginUpdate();
            cbPort.Items.Clear();
            // Ports are enumerated again on each call, so the list reflects the moment the
            // controls are refreshed.
            cbPort.Items.AddRange(bravelia.Helpers.Extensions.getAvailableCOMPorts(false).ToArray());
            // With no stored port, take the first available one. A stored port that is no longer
            // present leaves nothing selected, and OK then saves a null port.
            if (String.IsNullOrEmpty(Configuration.Configuration.COMPort) && cbPort.Items.Count > 0)
                cbPort.SelectedIndex = 0;
            else
                cbPort.SelectedItem = Configuration.Configuration.COMPort;
            cbPort.EndUpdate();

            cbCANBaud.BeginUpdate();
            cbCANBaud.Items.Clear();
            var arr = new List<string>(EnumDescConverter.GetDescriptions<ELM327Protocols>());
            // Keeps original entries 6–9 and 14 onward. After the first removal the old index 10
            // sits at 4, so the second call drops old 10–13. The description list needs at least
            // 14 entries.
            arr.RemoveRange(0, 6);
            arr.RemoveRange(4, 4);
            cbCANBaud.Items.AddRange(arr.ToArray());
            // The protocol is selected by its description; a stored protocol outside the kept
            // entries selects nothing.
            cbCANBaud.SelectedItem = EnumDescConverter.GetDescription((ELM327Protocols)Configuration.Configuration.ELM327Protocol);
            cbCANBaud.EndUpdate();
            chkELM327MonitorMode.Checked = Configuration.Configuration.ELM327Monitor;
            // The upper limit is raised to the stored timeout so the value assigned below stays
            // within range. The stored value must be at least 10.
            numELM327CmdTimeout.Maximum = Math.Max(1000, Configuration.Configuration.ELM327CmdTimeout);
            numELM327CmdTimeout.Minimum = 10;
            // Example: a stored 2500 gives Maximum 2500, while a stored 300 keeps Maximum 1000;
            // the arrows step by 100 between 10 and that limit.
            numELM327CmdTimeout.Increment = 100;
            numELM327CmdTimeout.Value = Configuration.Configuration.ELM327CmdTimeout;
            if (Configuration.Activated)
            {
                // When activated, the provider of an elm327 configuration must be an ELM327CAN.
                ELM327CAN elm = (ELM327CAN)Configuration.Provider;
                // Version, adapter name and voltage are joined into one comma-separated line.
                lbELM327Ver.Text = elm.Version + ", " + elm.ELMNname + ", " + elm.Voltage;
                // The init protocol reported by the adapter goes into the response box with an IP
                // prefix.
                tbELM327InitResult.Text = "IP: " + elm.InitProtocol;
            }
            else
                lbELM327Ver.Text = tbELM327InitResult.Text = null;
            // Runs last, so row visibility follows the same Activated state used above.
            UpdateHardwareControls(true);
        }

        /// <summary>
        /// Rebuilds the controls from Configuration; the many visibility changes are made with
        /// layout suspended, so the table lays out once at the end.
        /// </summary>
        void UpdateUIState()
        {
            Text = "CAN " + Configuration.UserName + " Configuration";
            try
            {
                tlpMain.SuspendLayout();

                // The provider kind is matched on the lowercased AssemblyName here, in
                // OnButtonClicked and in OnCANHardwareIndexChanged, so every case label must be
                // lower case.
                if (Configuration.AssemblyName.ToLower() == "bravelia.comm.can.elm327")
                {
                    // ELM327
                    UpdateELM327Port();
                    // Returning from inside try still runs the finally block, so layout resumes
                    // for ELM327 too.
                    return;
                }
                UpdateHardwareControls(false);
                // Chained assignment: the port row is always shown here and the hardware-type row
                // hidden, since the negation of true is false; the switch below re-shows the
                // hardware row for vector, peak and etas.
                lbHardware.Visible = cbHardware.Visible = !(lbPort.Visible = cbPort.Visible = true);
                cbPort.BeginUpdate();
                cbPort.Items.Clear();
                // Eight fixed channels; {0,2} right-aligns the number to width 2, so i = 2 gives
                // "Ch 3".
                for (int i = 0; i < 8; i++)
                    cbPort.Items.Add(String.Format("Ch{0,2}", (i + 1)));

                cbCANBaud.BeginUpdate();
                cbCANBaud.Items.Clear();
                var arr = new List<string>(EnumDescConverter.GetDescriptions<CANBaudrate>());
                // Drops the last three descriptions of CANBaudrate, so the order of that enum
                // decides which rates disappear.
                if (!Configuration.SupportsCANFD)
                    arr.RemoveRange(arr.Count - 3, 3);
                cbCANBaud.Items.AddRange(arr.ToArray());
                cbCANBaud.EndUpdate();
                cbCANBaud.SelectedItem = EnumDescConverter.GetDescription((CANBaudrate)Configuration.Configuration.Baudrate);
                cbHardware.BeginUpdate();
                cbHardware.Items.Clear();
                // FD button and ISO box start hidden; only the cases that set them true show them.
                btnConfFD.Visible = chkFDISO.Visible = false;
                switch (Configuration.AssemblyName.ToLower())
                {
                    case "bravelia.comm.vector":
                        lbHardware.Visible = cbHardware.Visible = true;
                        {
                            var arr2 = new List<string>(EnumDescConverter.GetDescriptions<HWType>());
                            // The first HWType description is left out of the list, so a stored
                            // value that maps to it selects nothing.
                            arr2.RemoveAt(0);
                            cbHardware.Items.AddRange(arr2.ToArray());
                            // Only the low byte of HardwareType is used, e.g. 0x105 selects HWType
                            // 5.
                            cbHardware.SelectedItem = EnumDescConverter.GetDescription((HWType)(byte)Configuration.Configuration.HardwareType);

                        }
                        btnConfFD.Visible = chkFDISO.Visible = true;
                        break;
                    case "peakcan":
                        lbHardware.Visible = cbHardware.Visible = true;
                        cbHardware.Items.AddRange(EnumDescConverter.GetDescriptions<PeakHWType>());
                        cbHardware.SelectedItem = EnumDescConverter.GetDescription((PeakHWType)Configuration.Configuration.HardwareType);
                        btnConfFD.Visible = chkFDISO.Visible = true;
                        break;
                    case "bravelia.comm.kvaser":
                    case "socketcan":
                        btnConfFD.Visible = chkFDISO.Visible = true;
                        break;
                    case "simulator":
                        // The simulator gets a ninth port item that carries no channel number.
                        cbPort.Items.Add("Sim");
                        break;
                    case "vxlapi64":
                        lbHardware.Visible = cbHardware.Visible = true;
                        // This provider hides the port row and picks hardware by bus rather than
                        // by channel; OK saves BusId.
                        lbPort.Visible = cbPort.Visible = false;
                        Cursor.Current = Cursors.WaitCursor;
                        try
                        {
                            Configuration.isInstalled();
                            // The ETASCAN instance only lists the available CAN hardware and is
                            // disposed when the using block ends.
                            using (var etas = new ETASCAN())
                            {
                                cbHardware.Items.AddRange(etas.GetAvailableHardware(MediaType.CAN).ToArray());
                                // Reselects the stored bus; if it is absent, falls back to the
                                // first listed hardware. Failures while listing are swallowed and
                                // leave the list as far as it got.
                                cbHardware.SelectedItem = this.Configuration.Configuration.BusId;
                                if (cbHardware.SelectedItem == null && cbHardware.Items.Count > 0)
                                    cbHardware.SelectedIndex = 0;
                            }
                        }
                        catch { }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                }
                cbPort.EndUpdate();
                // Must use the same format as the item list so the strings match; Channel 0
                // selects "Ch 1".
                cbPort.SelectedItem = String.Format("Ch{0,2}", Configuration.Configuration.Channel + 1);
                cbHardware.EndUpdate();

                // The FD rate is selected even when its row is hidden, so OK still has an item to
                // read back.
                cbCANFDBaud.SelectedItem = EnumDescConverter.GetDescription((CANFDBaudrate)Configuration.Configuration.BaudrateFD);
                lbCANFDBaud.Visible = cbCANFDBaud.Visible = Configuration.SupportsCANFD;
                // Same rule as OnBaudrateChanged: FD bit rates need a classic rate other than the
                // first entry.
                cbCANFDBaud.Enabled = Configuration.Configuration.Baudrate != 0;
                brconf = Configuration.Configuration.FDBitRateConfig;
                // ISO can only be ticked once a bit-rate configuration exists; OnConfFDBitRate
                // enables it after one is entered.
                chkFDISO.Checked = chkFDISO.Enabled = brconf != null;
            }
            finally
            {
                // Runs after an exception or the ELM327 return as well, so layout is never left
                // suspended.
                tlpMain.ResumeLayout();
            }
        }

        void OnButtonClicked(object sender, EventArgs ea)
        {
            // The button's Tag must hold a ButtonsType, or the cast throws.
            var btn = (Button)sender;
            // Values are written back only for the OK button.
            if ((ButtonsType)btn.Tag == ButtonsType.OK)
            {
                if (Configuration.AssemblyName.ToLower() == "bravelia.comm.can.elm327")
                {
                    // With no port selected, as string yields null.
                    Configuration.Configuration.COMPort = cbPort.SelectedItem as string;
                    // In ELM327 mode the baud-rate box lists protocol descriptions, so the
                    // protocol is read from it.
                    Configuration.Configuration.ELM327Protocol = (int)EnumDescConverter.GetValue<ELM327Protocols>((string)cbCANBaud.SelectedItem);
                    Configuration.Configuration.ELM327Monitor = chkELM327MonitorMode.Checked;
                    Configuration.Configuration.ELM327CmdTimeout = (int)numELM327CmdTimeout.Value;
                    // An elm327 configuration stores only port, protocol, monitor and timeout; the
                    // CAN fields below are skipped.
                    return;
                }
                // Reverses the "Ch{0,2}" format: "Ch 3" gives " 3", Int32.TryParse ignores the
                // leading space, and the stored channel is 2. The simulator's "Sim" item has no
                // number and keeps the configured channel.
                int channel;
                if (Int32.TryParse(((string)cbPort.SelectedItem).Substring(3), out channel))
                    Configuration.Configuration.Channel = channel - 1;
                // Each value is looked up from the description shown in its combo box, the reverse
                // of the mapping in UpdateUIState.
                Configuration.Configuration.Baudrate = EnumDescConverter.GetValue<CANBaudrate>((string)cbCANBaud.SelectedItem);
                // The FD rate is saved even for providers without CAN FD, whose FD row is hidden.
                Configuration.Configuration.BaudrateFD = EnumDescConverter.GetValue<CANFDBaudrate>((string)cbCANFDBaud.SelectedItem);
                // Unticking ISO discards the configured bit rate on save.
                Configuration.Configuration.FDBitRateConfig = chkFDISO.Checked ? brconf : null;
                switch (Configuration.AssemblyName.ToLower())
                {
                    case "bravelia.comm.vector":
                        // Saves the full HWType value, while UpdateUIState reads back only its low
                        // byte.
                        Configuration.Configuration.HardwareType = (int)EnumDescConverter.GetValue<HWType>((string)cbHardware.SelectedItem);
                        break;
                    case "peakcan":
                        Configuration.Configuration.HardwareType = (int)EnumDescConverter.GetValue<PeakHWType>((string)cbHardware.SelectedItem);
                        break;
                    case "vxlapi64":
                        // Null when no hardware was listed or none is selected.
                        Configuration.Configuration.BusId = cbHardware.SelectedItem as string;
                        break;
                }
            }
        }

        /// <summary>
        /// Wired to the monitor box and the timeout field.
        /// </summary>
        void OnControlChanged(object sender, EventArgs ea)
        {
            // Ignores events raised while the constructor fills the controls.
            if (!edit)
                return;
            hasChanges = true;
        }

        /// <summary>
        /// Wired to the port, hardware, classic and FD baud-rate combo boxes.
        /// </summary>
        void OnBaudrateChanged(object sender, EventArgs ea)
        {
            if (!edit)
                return;
            // Shared by all four combo boxes, but only the classic baud rate decides. Its first
            // entry disables FD and resets FD to its first entry.
            cbCANFDBaud.Enabled = cbCANBaud.SelectedIndex > 0;
            if (cbCANBaud.SelectedIndex == 0)
                cbCANFDBaud.SelectedIndex = 0;
            hasChanges = true;
        }

        void OnConfFDBitRate(object sender, EventArgs ea)
        {
            // Opens the bit-rate dialog on the working copy; any result other than OK keeps brconf
            // unchanged.
            using (var dlg = new CanFdBitRateDialog(Configuration.AssemblyName, brconf))
            {
                if (DialogResult.OK != dlg.ShowDialog(this))
                    return;
                brconf = dlg.BitRate;
                chkFDISO.Enabled = true;
                // A new bit rate counts as a change only while ISO is ticked, since OK drops it
                // otherwise.
                hasChanges = chkFDISO.Checked;
            }
        }

        void OnFDISOCheckedChanged(object sender, EventArgs ea)
        {
            // With ISO ticked, the bit-rate configuration replaces both baud-rate selections.
            cbCANBaud.Enabled = cbCANFDBaud.Enabled = !chkFDISO.Checked;
            hasChanges = true;
        }

        /// <summary>
        /// Runs on user selection and once from the constructor; it resets the info text and
        /// tooltip for the chosen provider, then rebuilds Configuration and the controls.
        /// </summary>
        void OnCANHardwareIndexChanged(object sender, EventArgs ea)
        {
            // Stores the index in the sorted list, which the constructor reads back.
            Properties.Settings.Default.CANHardwareIndex = cbCANHardware.SelectedIndex;
            var cur = CANProviderConfigurationList.Defaults.First(v => v.UserName == (string)cbCANHardware.SelectedItem);
            // Default info text; replaced below when the provider is not installed or is one of
            // the listed providers in a 64-bit process.
            labCANinfo.Text = String.Format(Res.strCANBrDesc, Application.ProductName);
            // Installation is checked on the default entry, before Configuration is replaced at
            // the end.
            if (!cur.isInstalled())
            {
                labCANinfo.Text = Res.strCANInstallDesc;
                labCANinfo.Links.Clear();
                // The link runs from the last "**" in the text to its end. The resource text must
                // contain "**", or Substring throws.
                labCANinfo.setLink(labCANinfo.Text.Substring(labCANinfo.Text.LastIndexOf("**")), Res.strGetStartLink + Res.strCANInstallLink, StringComparison.OrdinalIgnoreCase);
            }
            else if (Environment.Is64BitProcess)
            {
                // In a 64-bit process only the two listed providers get the process hint with its
                // link.
                switch (cur.AssemblyName.ToLower())
                {
                    case "vxlapi64":
                    case "simulator":
                        labCANinfo.Text = String.Format(Res.strCANSwitchProcDesc, Application.ProductName);
                        labCANinfo.Links.Clear();
                        labCANinfo.setLink(labCANinfo.Text.Substring(labCANinfo.Text.LastIndexOf("**")), Res.strGetStartLink + Res.strCANSwitchProcLink, StringComparison.OrdinalIgnoreCase);
                        break;
                }
            }
            // Each provider needs a string resource named "str" plus its AssemblyName.
            string desc = String.Format((string)Res.ResourceManager.GetObject("str" + cur.AssemblyName), Application.ProductName);
            // Appends FD and simulator support to the provider text; Substring(1) drops the first
            // character of the shared yes and no strings.
            toolTip1.SetToolTip(cbCANHardware, desc + String.Format(Res.strCANSimMsg, (!cur.SupportsCANFD ? AppBase.Properties.Resources.strNo : AppBase.Properties.Resources.strYes).Substring(1), (!cur.AllowSimulator ? AppBase.Properties.Resources.strNo : AppBase.Properties.Resources.strYes).Substring(1)));
            // Switching provider starts from that provider's defaults, discarding edits made for
            // the previous one.
            Configuration = new CANProviderConfiguration(cur);
            UpdateUIState();
        }

        void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link's Tag is passed on as a string; a Tag that is not a string becomes null.
            this.executeProcess(e.Link.Tag as string);
        }

        void OnSendELM327Cmd(object sender, EventArgs e)
        {
            try
            {
                // Sends whatever is typed or picked in the command box.
                log.Info("Send AT Cmd: " + cbELM327Cmd.Text);
                // A null provider leaves the response empty. Errors, including a provider that is
                // not an ELM327CAN, are shown in the box and logged.
                tbELM327InitResult.Text = ((ELM327CAN)Configuration.Provider)?.sendCmd(cbELM327Cmd.Text);
                log.Info("ELM327 response: " + tbELM327InitResult.Text);
            }
            catch (Exception ex)
            {
                tbELM327InitResult.Text = ex.Message;
                log.Error("Error sending command.", ex);
            }
        }

        /// <summary>
        /// Disposes the designer container, and with it the tooltip, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 11-row, 5-column table addressed by row number elsewhere: provider,
        /// hardware, port, baud, FD baud, ISO and FD button, monitor and timeout, version, command,
        /// response, info.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lbELM327 = new Label();
            lbCANBaud = new Label();
            lbPort = new Label();
            lbCANFDBaud = new Label();
            tlpMain = new TableLayoutPanel();
            lbELM327Ver = new Label();
            btnConfFD = new Button();
            chkFDISO = new CheckBox();
            cbCANHardware = new ComboBox();
            lbCANHardware = new Label();
            cbHardware = new ComboBox();
            lbHardware = new Label();
            cbPort = new ComboBox();
            cbCANFDBaud = new ComboBox();
            labCANinfo = new ExLinkLabel();
            cbCANBaud = new ComboBox();
            chkELM327MonitorMode = new CheckBox();
            numELM327CmdTimeout = new ExNumericUpDown();
            cbELM327Cmd = new ComboBox();
            tbELM327InitResult = new TextBox();
            toolTip1 = new ToolTip(components);
            var btnSendCmd = new Button();
            var lbResponse = new Label();
            var lbCmdTimeout = new Label();
            var lbMs = new Label();
            tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numELM327CmdTimeout).BeginInit();
            SuspendLayout();
            // btnSendCmd
            btnSendCmd.AutoSize = true;
            btnSendCmd.Location = new Point(13, 231);
            btnSendCmd.Name = "btnSendCmd";
            btnSendCmd.Size = new Size(43, 23);
            btnSendCmd.TabIndex = 16;
            btnSendCmd.Text = "Send";
            btnSendCmd.UseVisualStyleBackColor = true;
            btnSendCmd.Click += new EventHandler(OnSendELM327Cmd);
            // lbResponse
            lbResponse.AutoSize = true;
            lbResponse.Location = new Point(13, 257);
            lbResponse.Name = "lbResponse";
            lbResponse.Padding = new Padding(0, 5, 0, 0);
            lbResponse.Size = new Size(60, 18);
            lbResponse.TabIndex = 18;
            lbResponse.Text = "Response:";
            lbResponse.TextAlign = ContentAlignment.MiddleLeft;
            // lbCmdTimeout
            lbCmdTimeout.AutoSize = true;
            lbCmdTimeout.Location = new Point(118, 179);
            lbCmdTimeout.Margin = new Padding(3, 5, 3, 0);
            lbCmdTimeout.Name = "lbCmdTimeout";
            lbCmdTimeout.Size = new Size(107, 13);
            lbCmdTimeout.TabIndex = 13;
            lbCmdTimeout.Text = "Command timeout:";
            // lbMs
            lbMs.AutoEllipsis = true;
            lbMs.AutoSize = true;
            lbMs.Location = new Point(315, 179);
            lbMs.Margin = new Padding(3, 5, 3, 0);
            lbMs.Name = "lbMs";
            lbMs.Size = new Size(21, 13);
            lbMs.TabIndex = 15;
            lbMs.Text = "ms";
            // lbELM327
            lbELM327.AutoSize = true;
            lbELM327.Location = new Point(13, 212);
            lbELM327.Margin = new Padding(3, 10, 3, 3);
            lbELM327.Name = "lbELM327";
            lbELM327.Size = new Size(84, 13);
            lbELM327.TabIndex = 21;
            lbELM327.Text = "ELM327 version:";
            lbELM327.TextAlign = ContentAlignment.MiddleLeft;
            lbELM327.Visible = false;
            // lbCANBaud
            lbCANBaud.AutoSize = true;
            lbCANBaud.Location = new Point(13, 91);
            lbCANBaud.Name = "lbCANBaud";
            lbCANBaud.Padding = new Padding(0, 5, 0, 0);
            lbCANBaud.Size = new Size(56, 18);
            lbCANBaud.TabIndex = 6;
            lbCANBaud.Text = "Baudrate:";
            lbCANBaud.TextAlign = ContentAlignment.MiddleLeft;
            // lbPort
            lbPort.AutoSize = true;
            lbPort.Location = new Point(13, 64);
            lbPort.Name = "lbPort";
            lbPort.Padding = new Padding(0, 5, 68, 0);
            lbPort.Size = new Size(99, 18);
            lbPort.TabIndex = 4;
            lbPort.Text = "Port:";
            lbPort.TextAlign = ContentAlignment.MiddleLeft;
            // lbCANFDBaud
            lbCANFDBaud.AutoSize = true;
            lbCANFDBaud.Location = new Point(13, 118);
            lbCANFDBaud.Name = "lbCANFDBaud";
            lbCANFDBaud.Padding = new Padding(0, 5, 0, 0);
            lbCANFDBaud.Size = new Size(98, 18);
            lbCANFDBaud.TabIndex = 8;
            lbCANFDBaud.Text = "FD Baudrate:";
            lbCANFDBaud.TextAlign = ContentAlignment.MiddleLeft;
            lbCANFDBaud.Visible = false;
            // tlpMain
            tlpMain.AutoSize = true;
            tlpMain.BackColor = SystemColors.Window;
            tlpMain.ColumnCount = 5;
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.Controls.Add(lbELM327Ver, 1, 7);
            tlpMain.Controls.Add(btnConfFD, 1, 5);
            tlpMain.Controls.Add(chkFDISO, 0, 5);
            tlpMain.Controls.Add(cbCANHardware, 1, 0);
            tlpMain.Controls.Add(lbCANHardware, 0, 0);
            tlpMain.Controls.Add(lbCANFDBaud, 0, 4);
            tlpMain.Controls.Add(cbHardware, 1, 1);
            tlpMain.Controls.Add(lbHardware, 0, 1);
            tlpMain.Controls.Add(lbPort, 0, 2);
            tlpMain.Controls.Add(lbCANBaud, 0, 3);
            tlpMain.Controls.Add(cbPort, 1, 2);
            tlpMain.Controls.Add(cbCANFDBaud, 1, 4);
            tlpMain.Controls.Add(labCANinfo, 0, 10);
            tlpMain.Controls.Add(cbCANBaud, 1, 3);
            tlpMain.Controls.Add(chkELM327MonitorMode, 0, 6);
            tlpMain.Controls.Add(lbCmdTimeout, 1, 6);
            tlpMain.Controls.Add(numELM327CmdTimeout, 2, 6);
            tlpMain.Controls.Add(lbMs, 3, 6);
            tlpMain.Controls.Add(cbELM327Cmd, 1, 8);
            tlpMain.Controls.Add(lbResponse, 0, 9);
            tlpMain.Controls.Add(btnSendCmd, 0, 8);
            tlpMain.Controls.Add(tbELM327InitResult, 1, 9);
            tlpMain.Controls.Add(lbELM327, 0, 7);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tlpMain.Location = new Point(0, 0);
            tlpMain.Name = "tlpMain";
            tlpMain.Padding = new Padding(10);
            tlpMain.RowCount = 11;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpMain.Size = new Size(458, 323);
            tlpMain.TabIndex = 0;
            // lbELM327Ver
            lbELM327Ver.AutoEllipsis = true;
            lbELM327Ver.AutoSize = true;
            tlpMain.SetColumnSpan(lbELM327Ver, 4);
            lbELM327Ver.Location = new Point(118, 212);
            lbELM327Ver.Margin = new Padding(3, 10, 3, 3);
            lbELM327Ver.Name = "lbELM327Ver";
            lbELM327Ver.Size = new Size(0, 13);
            lbELM327Ver.TabIndex = 22;
            // btnConfFD
            btnConfFD.AutoSize = true;
            tlpMain.SetColumnSpan(btnConfFD, 4);
            btnConfFD.Location = new Point(118, 148);
            btnConfFD.Name = "btnConfFD";
            btnConfFD.Size = new Size(165, 23);
            btnConfFD.TabIndex = 11;
            btnConfFD.Text = "Configure FD bit rate...";
            btnConfFD.UseVisualStyleBackColor = true;
            btnConfFD.Click += new EventHandler(OnConfFDBitRate);
            // chkFDISO
            chkFDISO.AutoSize = true;
            chkFDISO.Location = new Point(13, 150);
            chkFDISO.Margin = new Padding(3, 5, 3, 0);
            chkFDISO.Name = "chkFDISO";
            chkFDISO.Size = new Size(45, 17);
            chkFDISO.TabIndex = 10;
            chkFDISO.Text = "ISO";
            toolTip1.SetToolTip(chkFDISO, "Use the configured FD bit rate");
            chkFDISO.UseVisualStyleBackColor = true;
            chkFDISO.CheckedChanged += new EventHandler(OnFDISOCheckedChanged);
            // cbCANHardware
            tlpMain.SetColumnSpan(cbCANHardware, 4);
            cbCANHardware.Dock = DockStyle.Top;
            cbCANHardware.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCANHardware.FormattingEnabled = true;
            cbCANHardware.Location = new Point(118, 13);
            cbCANHardware.Name = "cbCANHardware";
            cbCANHardware.Size = new Size(327, 21);
            cbCANHardware.Sorted = true;
            cbCANHardware.TabIndex = 1;
            cbCANHardware.SelectionChangeCommitted += new EventHandler(OnCANHardwareIndexChanged);
            // lbCANHardware
            lbCANHardware.AutoSize = true;
            lbCANHardware.Location = new Point(13, 10);
            lbCANHardware.Name = "lbCANHardware";
            lbCANHardware.Padding = new Padding(0, 5, 0, 0);
            lbCANHardware.Size = new Size(52, 18);
            lbCANHardware.TabIndex = 0;
            lbCANHardware.Text = "Provider:";
            lbCANHardware.TextAlign = ContentAlignment.MiddleLeft;
            // cbHardware
            tlpMain.SetColumnSpan(cbHardware, 4);
            cbHardware.Dock = DockStyle.Top;
            cbHardware.DropDownStyle = ComboBoxStyle.DropDownList;
            cbHardware.FormattingEnabled = true;
            cbHardware.Location = new Point(118, 40);
            cbHardware.Name = "cbHardware";
            cbHardware.Size = new Size(327, 21);
            cbHardware.Sorted = true;
            cbHardware.TabIndex = 3;
            cbHardware.Visible = false;
            cbHardware.SelectedIndexChanged += new EventHandler(OnBaudrateChanged);
            // lbHardware
            lbHardware.AutoSize = true;
            lbHardware.Location = new Point(13, 37);
            lbHardware.Name = "lbHardware";
            lbHardware.Padding = new Padding(0, 5, 0, 0);
            lbHardware.Size = new Size(86, 18);
            lbHardware.TabIndex = 2;
            lbHardware.Text = "Hardware type:";
            lbHardware.TextAlign = ContentAlignment.MiddleLeft;
            lbHardware.Visible = false;
            // cbPort
            cbPort.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPort.FormattingEnabled = true;
            cbPort.Location = new Point(118, 67);
            cbPort.Name = "cbPort";
            cbPort.Size = new Size(121, 21);
            cbPort.TabIndex = 5;
            cbPort.SelectedIndexChanged += new EventHandler(OnBaudrateChanged);
            // cbCANFDBaud
            cbCANFDBaud.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCANFDBaud.FormattingEnabled = true;
            cbCANFDBaud.Location = new Point(118, 121);
            cbCANFDBaud.Name = "cbCANFDBaud";
            cbCANFDBaud.Size = new Size(121, 21);
            cbCANFDBaud.TabIndex = 9;
            cbCANFDBaud.Visible = false;
            cbCANFDBaud.SelectedIndexChanged += new EventHandler(OnBaudrateChanged);
            // labCANinfo
            labCANinfo.AutoSize = true;
            labCANinfo.BackColor = SystemColors.Info;
            labCANinfo.BorderStyle = BorderStyle.FixedSingle;
            tlpMain.SetColumnSpan(labCANinfo, 5);
            labCANinfo.Dock = DockStyle.Bottom;
            labCANinfo.ForeColor = SystemColors.WindowText;
            labCANinfo.LinkArea = new LinkArea(0, 0);
            labCANinfo.Location = new Point(13, 353);
            labCANinfo.Margin = new Padding(3, 8, 3, 0);
            labCANinfo.Name = "labCANinfo";
            labCANinfo.Padding = new Padding(10, 2, 10, 2);
            labCANinfo.Size = new Size(432, 1);
            labCANinfo.TabIndex = 20;
            labCANinfo.Text = "info";
            labCANinfo.TextAlign = ContentAlignment.MiddleCenter;
            labCANinfo.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkClicked);
            // cbCANBaud
            cbCANBaud.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCANBaud.FormattingEnabled = true;
            cbCANBaud.Location = new Point(118, 94);
            cbCANBaud.Name = "cbCANBaud";
            cbCANBaud.Size = new Size(121, 21);
            cbCANBaud.TabIndex = 7;
            cbCANBaud.SelectedIndexChanged += new EventHandler(OnBaudrateChanged);
            // chkELM327MonitorMode
            chkELM327MonitorMode.AutoSize = true;
            chkELM327MonitorMode.Location = new Point(13, 177);
            chkELM327MonitorMode.Name = "chkELM327MonitorMode";
            chkELM327MonitorMode.Size = new Size(68, 17);
            chkELM327MonitorMode.TabIndex = 12;
            chkELM327MonitorMode.Text = "Monitor";
            toolTip1.SetToolTip(chkELM327MonitorMode, "Run the adapter in monitor mode");
            chkELM327MonitorMode.UseVisualStyleBackColor = true;
            chkELM327MonitorMode.CheckedChanged += new EventHandler(OnControlChanged);
            // numELM327CmdTimeout
            numELM327CmdTimeout.Location = new Point(245, 177);
            numELM327CmdTimeout.Name = "numELM327CmdTimeout";
            numELM327CmdTimeout.Size = new Size(64, 22);
            numELM327CmdTimeout.TabIndex = 14;
            numELM327CmdTimeout.ValueChanged += new EventHandler(OnControlChanged);
            // cbELM327Cmd
            cbELM327Cmd.AutoCompleteMode = AutoCompleteMode.Suggest;
            cbELM327Cmd.AutoCompleteSource = AutoCompleteSource.ListItems;
            tlpMain.SetColumnSpan(cbELM327Cmd, 4);
            cbELM327Cmd.Dock = DockStyle.Top;
            cbELM327Cmd.FormattingEnabled = true;
            cbELM327Cmd.Location = new Point(118, 232);
            cbELM327Cmd.Margin = new Padding(3, 4, 3, 3);
            cbELM327Cmd.Name = "cbELM327Cmd";
            cbELM327Cmd.Size = new Size(327, 21);
            cbELM327Cmd.TabIndex = 17;
            // tbELM327InitResult
            tbELM327InitResult.BorderStyle = BorderStyle.FixedSingle;
            tlpMain.SetColumnSpan(tbELM327InitResult, 4);
            tbELM327InitResult.Dock = DockStyle.Top;
            tbELM327InitResult.Location = new Point(118, 262);
            tbELM327InitResult.Margin = new Padding(3, 5, 3, 0);
            tbELM327InitResult.Multiline = true;
            tbELM327InitResult.Name = "tbELM327InitResult";
            tbELM327InitResult.ReadOnly = true;
            tbELM327InitResult.Size = new Size(327, 83);
            tbELM327InitResult.TabIndex = 19;
            // CANConfDlg
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(458, 366);
            Controls.Add(tlpMain);
            Name = "CANConfDlg";
            ShowHeader = false;
            Text = "CANConfDlg";
            ButtonClicked += new EventHandler(OnButtonClicked);
            Controls.SetChildIndex(tlpMain, 0);
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numELM327CmdTimeout).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
