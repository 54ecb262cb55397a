/*
 * Hosts a docked window that runs a UDS diagnostic client against one ECU described by an ODX
 * file. The CAN constructor stores a provider configuration and connects later: OnShown runs
 * onVariantChanged, which fills the session, security access and protocol lists from the selected
 * variant and then calls Connect. The DoIP constructor builds the UDSClient at once around the
 * given DoIP client. Every handler shares the udsClient field: ECU reset, session control, tester
 * present, DTC read and clear, seed-and-key unlock, the upload and download dialogs, and the
 * identifier grid, whose IdentifierRow objects keep the client they were built with. A 50 ms timer
 * repaints the value and age columns while the identifier page is shown, and Dispose saves
 * settings, disconnects and releases the seed-key library.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using bravelia.Diagnose.Comm;
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Diagnose.ODX;

using bravelia.Helpers;
using bravelia.Logging;

using AppBase;
using bravelia.Comm.CAN;

namespace ASAP2Demo.ODX
{
    sealed partial class DocOnline : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// ODX data set by both constructors. It supplies the variants, the 0x10, 0x22 and security
        /// access services, DTC texts, and the SourceFile path handed to the simulator.
        /// </summary>
        private ODXFile candb;
        /// <summary>
        /// Simulator process started by Connect when the user agrees. disconnect kills it and sets
        /// this back to null.
        /// </summary>
        private Process process;
        /// <summary>
        /// Null before the first connect and after disconnect. onTimerTick, onConfigChanged and
        /// onTesterPresentResponseChanged test it for null before use.
        /// </summary>
        private UDSClient udsClient;
        /// <summary>
        /// Virtual grid over coDataItems, built in initializeUDSTab. Its columns 0 to 3 match the
        /// column numbers that IdentifierRow.getText understands.
        /// </summary>
        private VirtualDataGridViewOwnerDraw<IdentifierRow> codgvMeasure;
        /// <summary>
        /// Owned by this form: SetSeedKeyDll disposes the old instance when replacing it, and
        /// Dispose releases the last one. onSendKey uses it to compute keys.
        /// </summary>
        private NativeSKDLL securityDLL;
        /// <summary>
        /// Set only by the CAN constructor. Being non-null is what makes onVariantChanged reconnect
        /// each time the variant changes.
        /// </summary>
        private CANProviderConfiguration udsConfig;
        /// <summary>
        /// Counts timer ticks while a client exists and the window is not minimized. Only the value
        /// modulo 4 is used.
        /// </summary>
        private uint t50msTickCount;
        private System.ComponentModel.IContainer components;
        private ExNumericUpDown coudUDSRespId;
        private ExNumericUpDown coudUDSReqId;
        private ExNumericUpDown coudUDSFuncRespId;
        private ExNumericUpDown coudUDSFuncId;
        private CheckBox cocbUDSReqExt29;
        private CheckBox cocbUDSRespExt29;
        private CheckBox cocbUDSFuncExt29;
        private CheckBox cocbUDSFuncRespExt29;
        /// <summary>
        /// Tick interval is 50 ms, set in InitializeComponent. Connect and the DoIP constructor
        /// start it as their last step, and disconnect stops it first.
        /// </summary>
        private System.Windows.Forms.Timer cotUDSTimer;
        /// <summary>
        /// Pages in order: UDS services (0), DTCs (1), identifier grid (2). onTimerTick tests for
        /// index 2.
        /// </summary>
        private ExTabControl cotclTab;
        private TabPage cotpUDS;
        private TabPage cotpDTC;
        private Button cobClearDTCs;
        private Button cogbUDSReadDTC;
        /// <summary>
        /// DTC grid. Each row's Tag holds the raw uint DTC, and ForeColor records which report
        /// filled the grid.
        /// </summary>
        private VirtualDataGridView cocData;
        private Label coDTCText;
        /// <summary>
        /// Items are EcuVariant objects. Only SelectionChangeCommitted runs onVariantChanged, so
        /// setting the selection in code does not.
        /// </summary>
        private ComboBox cocbVariants;
        private ExNumericUpDown coudFillByte;
        private CheckBox cocbFillFlag;
        private ContextMenuStrip cocmsDTC;
        private ToolStripMenuItem cotsmiClearDTC;
        private Button cobReadSupportedDTCs;
        private DataGridViewTextBoxColumn coDTCColumn;
        private DataGridViewTextBoxColumn coTextColumn;
        private DataGridViewTextBoxColumn coStatusColumn;
        private Button cotbUDSResetType;
        private ComboBox cocbUDSResetType;
        private TextBox cotbUDSkeyFile;
        private Button cobUDSTesterPresent;
        private TabPage cocPageClient;
        /// <summary>
        /// Items are the Protocol objects of the current variant. currentProtocol casts the
        /// selected one.
        /// </summary>
        private ComboBox cocbDiagProtocols;
        private CheckBox cocbUDSEdit;
        private ExNumericUpDown couDUDSP3Timeout;
        private ExNumericUpDown couDUDSP2Timeout;
        private ToolTip cocToolTip;
        /// <summary>
        /// Items are the variant's 0x10 services, sorted by subfunction. A user selection runs
        /// onSessionChanged.
        /// </summary>
        private ComboBox cocbDiagSessions;
        private CheckBox cocbTesterPWR;
        /// <summary>
        /// Items are the odd-subfunction security access services only, i.e. the seed requests.
        /// </summary>
        private ComboBox cocbDiagSecAccServs;
        private Button cocbUDSSendKey;
        private Label cotbUDSSessn;
        private Button cobUDSSelectKeyFile;
        private Label cotbUDSBaudrate;
        /// <summary>
        /// Hidden on the DoIP path, which makes onConfigChanged return at once. Its Enabled state
        /// follows the edit check box.
        /// </summary>
        private GroupBox gropbUDSCfg;
        /// <summary>
        /// The grid was built with this list instance. LoadIdentifiers therefore refills it in
        /// place instead of replacing it.
        /// </summary>
        private List<IdentifierRow> coDataItems = new List<IdentifierRow>();
        /// <summary>
        /// Maps a session subfunction to its 0x10 DiagService. onVariantChanged fills it and
        /// updateSessionText reads it to name the current session.
        /// </summary>
        private Dictionary<byte, DiagService> securityServices = new Dictionary<byte, DiagService>();

        /// <summary>
        /// Builds the controls only. Both internal constructors chain here, so every control exists
        /// before initializeUDSTab touches it.
        /// </summary>
        private DocOnline()
        {
            InitializeComponent();
            // NumericUpDown defaults to a maximum of 100, so without raising it here, assigning
            // IDs or timeouts from a protocol would throw ArgumentOutOfRangeException.
            couDUDSP2Timeout.Maximum = couDUDSP3Timeout.Maximum = coudUDSReqId.Maximum = coudUDSRespId.Maximum =
            coudUDSFuncId.Maximum = coudUDSFuncRespId.Maximum = uint.MaxValue;
            // Capped at 255 so the Convert.ToByte in onConfigChanged cannot overflow.
            coudFillByte.Maximum = byte.MaxValue;
        }

        /// <summary>
        /// Connecting waits for OnShown, which reaches Connect through onVariantChanged.
        /// </summary>
        internal DocOnline(ODXFile odxFile, CANProviderConfiguration config)
            : this()
        {
            // Must be set before initializeUDSTab, which reads the variant list from it.
            candb = odxFile;
            // Keeping the configuration lets onVariantChanged call Connect on OnShown and again on
            // each later variant change.
            udsConfig = config;
            // No client exists yet on this path. The grid is built and a variant is selected, but
            // nothing is sent until OnShown.
            initializeUDSTab();
        }

        /// <summary>
        /// DoIP connects at once: the CAN config group is hidden and udsConfig stays null, so
        /// onVariantChanged never calls Connect on this path.
        /// </summary>
        internal DocOnline(ODXFile odxFile, DoIPClient doipClient)
            : this()
        {
            candb = odxFile;
            gropbUDSCfg.Visible = false;
            initializeUDSTab();
            // Built after initializeUDSTab so that a variant is already selected for the
            // LoadIdentifiers call below.
            udsClient = new UDSClient(doipClient, (uint)doipClient.DstAdr, 50, (IDictionary<byte, string>)null);
            udsClient.NoResponseTesterPresent = Properties.Settings.Default.UDSNoResponseOnTesterPresent;
            if (cocbDiagSessions.Items.Count > 0) onSessionChanged(cocbDiagSessions, EventArgs.Empty);
            // Builds rows now that the client exists, so each IdentifierRow holds this DoIP
            // client. If the variant has protocols, OnShown rebuilds them through onVariantChanged
            // and updateProtocols.
            LoadIdentifiers((bravelia.Diagnose.ODX.EcuVariant)cocbVariants.SelectedItem);
            updateSessionText();
            // Starting the timer last means onTimerTick runs only once the client is ready.
            cotUDSTimer.Start();
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(DocOnline));

        /// <summary>
        /// Returns null when no library is loaded or the last load failed.
        /// </summary>
        public NativeSKDLL GetSeedKeyDll()
        {
            return securityDLL;
        }

        /// <summary>
        /// Takes ownership of skDll and disposes the library held before.
        /// </summary>
        public void SetSeedKeyDll(NativeSKDLL skDll)
        {
            if (securityDLL != null) securityDLL.Dispose();
            securityDLL = skDll;
        }

        /// <summary>
        /// Runs once from each constructor, before any client exists. It sets tooltips, the
        /// reset-type list and the variant list, and builds the identifier grid on the third tab
        /// page.
        /// </summary>
        private void initializeUDSTab()
        {
            cocToolTip.SetToolTip(couDUDSP2Timeout, Properties.Resources.strTTUDSP2Client);
            cocToolTip.SetToolTip(couDUDSP3Timeout, Properties.Resources.strTTUDSP3Client);
            cocToolTip.SetToolTip(cobUDSSelectKeyFile, Properties.Resources.strTTBtnSetSeed);
            cocToolTip.SetToolTip(cocbFillFlag, Properties.Resources.strTTUDSFB);
            cocToolTip.SetToolTip(coudFillByte, Properties.Resources.strTTUDSFillByte);
            Icon = System.Drawing.Icon.FromHandle(Properties.Resources.CAN16.GetHicon());
            cotsmiClearDTC.Image = AppBase.Properties.Resources.DeleteHS;

            // The reset-type combo holds description strings, not enum values. onEcuReset and
            // Dispose turn the selected string back into a ResetType with GetValue.
            cocbUDSResetType.Items.AddRange(EnumDescConverter.GetDescriptions<ResetType>());
            cocbUDSResetType.SelectedItem = EnumDescConverter.GetDescription<ResetType>(Properties.Settings.Default.UDSResetType);

            // Variants
            bravelia.Diagnose.ODX.EcuVariant[] variants = candb.ODX.getVariants(true);

            // BeginUpdate and EndUpdate bracket the item adds so the combo redraws once.
            cocbVariants.BeginUpdate();
            // Index of the first variant that is not a BaseVariant. It falls back to 0 when all
            // are base variants, and stays -1 (no selection) when the list is empty.
            int firstBase = -1;
            for (int i = 0; i < variants.Length; i++)
            {
                var variant = variants[i];

                // For example, with [BaseVariant, X, Y] the index becomes 1, so X is preselected.
                if (!(variant is BaseVariant) && firstBase == -1)
                    firstBase = i;

                cocbVariants.Items.Add(variant);
            }

            if (firstBase == -1 && variants.Length > 0)
                firstBase = 0;

            // Setting SelectedIndex here does not raise SelectionChangeCommitted, so no session,
            // protocol or connect work happens yet.
            cocbVariants.SelectedIndex = firstBase;
            cocbVariants.EndUpdate();


            // Init.Table
            codgvMeasure = new AppBase.VirtualDataGridViewOwnerDraw<IdentifierRow>(coDataItems);
            // Layout is suspended while columns and properties are set, and resumed before the
            // font is applied.
            codgvMeasure.SuspendLayout();
            // Column 0 is the check column that toggles reading; the others show name, value and
            // age.
            FilteredTextBoxColumn[] viewColumns = new FilteredTextBoxColumn[4];
            for (int i = 0; i < viewColumns.Length; i++)
            {
                // Only the first column is a FilteredCheckBoxColumn. The array is typed with the
                // base column type so it can hold both kinds.
                FilteredTextBoxColumn filtColumn = i == 0 ? new FilteredCheckBoxColumn() : new FilteredTextBoxColumn();
                viewColumns[i] = filtColumn;
                filtColumn.HeaderCell.Style.WrapMode = filtColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                // Each column asks onPreferredWidthNeeded for its width, which measures the texts
                // of every row.
                filtColumn.PreferredWidthNeeded += this.onPreferredWidthNeeded;
                filtColumn.Enabled = false;
                switch (i)
                {
                    case 0:
                        filtColumn.HeaderText = "ID";
                        filtColumn.HeaderCell.ToolTipText = Properties.Resources.strTTUDSIdRequest;
                        break;
                    case 1:
                        filtColumn.HeaderText = "Name";
                        break;
                    case 2:
                        filtColumn.HeaderText = bravelia.VaMEditor.Properties.Resources.strValue;
                        break;
                    case 3:
                        filtColumn.HeaderText = "Last";
                        break;
                }
            }
            // Cell contents are supplied on demand instead of being stored in the grid, so
            // LoadIdentifiers only needs to set RowCount.
            codgvMeasure.VirtualMode = true;
            codgvMeasure.Columns.AddRange(viewColumns);

            codgvMeasure.AllowUserToOrderColumns = true;
            codgvMeasure.BackgroundColor = System.Drawing.SystemColors.Window;
            codgvMeasure.BorderStyle = BorderStyle.None;
            codgvMeasure.CellBorderStyle = DataGridViewCellBorderStyle.None;
            codgvMeasure.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            codgvMeasure.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            codgvMeasure.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            codgvMeasure.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            // Together with ReadOnly this blocks in-place editing. The check column changes only
            // through onCellMouseClick and the Space key in ProcessCmdKey.
            codgvMeasure.EditMode = DataGridViewEditMode.EditProgrammatically;
            codgvMeasure.EnableHeadersVisualStyles = true;
            codgvMeasure.MultiSelect = true;
            codgvMeasure.RowHeadersVisible = false;
            codgvMeasure.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            codgvMeasure.AllowUserToAddRows = codgvMeasure.AllowUserToDeleteRows =
            codgvMeasure.AllowUserToResizeRows = codgvMeasure.ShowEditingIcon =
            codgvMeasure.ShowRowErrors = codgvMeasure.ShowCellErrors = false;

            codgvMeasure.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            codgvMeasure.ReadOnly = codgvMeasure.StandardEnter = codgvMeasure.StandardTab =
            codgvMeasure.CellHighlight = true;

            codgvMeasure.Dock = DockStyle.Fill;

            codgvMeasure.AlwaysFillLastColumn = true;
            codgvMeasure.ShowCellToolTips = false;
            codgvMeasure.EnableOnDemandTooltip = true;

            codgvMeasure.ShowCellToolTips = false;
            // Clicks in column 0 toggle reading for the selected rows.
            codgvMeasure.CellMouseClick += this.onCellMouseClick;
            // Supplies the per-row tooltip that lists an identifier's response parameters.
            codgvMeasure.TooltipTextNeeded += this.onTooltipTextNeeded;

            codgvMeasure.ResumeLayout();
            // Set after ResumeLayout. onPreferredWidthNeeded measures text with this same font, so
            // widths match what is drawn.
            codgvMeasure.Font = Properties.Settings.Default.ViewFont;
            // Putting the grid on the third page makes it tab index 2, which is the page
            // onTimerTick refreshes.
            cocPageClient.Controls.Add(codgvMeasure);
        }

        /// <summary>
        /// Returns null when nothing is selected, for example after updateProtocols cleared the
        /// list for a variant without protocols. Connect returns early in that case.
        /// </summary>
        private Protocol currentProtocol()
        {
            return (Protocol)cocbDiagProtocols.SelectedItem;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // SelectionChangeCommitted does not fire for the SelectedIndex set in
            // initializeUDSTab. This call fills sessions, security access services and protocols,
            // and on the CAN path it also connects.
            onVariantChanged(cocbVariants, EventArgs.Empty);
            // If this changes the check state, CheckedChanged runs onEditCheckedChanged, which
            // sets Enabled again, shows the protocol and pushes the values into any live client.
            gropbUDSCfg.Enabled = cocbUDSEdit.Checked = Properties.Settings.Default.UDSEditParameter;
            // If this changes the check state, onTesterPresentResponseChanged runs and writes the
            // same value back to the setting and to the client.
            cocbTesterPWR.Checked = Properties.Settings.Default.UDSNoResponseOnTesterPresent;
            // Must run after onVariantChanged, because the Send Key enable state depends on the
            // security access list being filled.
            loadSeedKeyDll(Properties.Settings.Default.UDSSeedKeyPath);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Space toggles all selected identifier rows. Returning true keeps the grid from also
            // handling the key.
            if (keyData == Keys.Space && codgvMeasure.Focused)
            {
                int count;
                IdentifierRow[] rows = codgvMeasure.getSelectedEntries(coDataItems, out count);
                if (rows.Length > 0)
                {
                    toggleCheckeds(rows);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Stops the timer before releasing the client and the simulator process. The seed-key
        /// library is kept and released in Dispose. Kill exceptions are swallowed, since the
        /// process may have exited already.
        /// </summary>
        private void disconnect()
        {
            cotUDSTimer.Stop();
            if (udsClient != null) udsClient.Dispose();
            udsClient = null;
            if (process != null)
            {
                try
                {
                    process.Kill();
                }
                catch { }
                finally { process = null; }
            }
        }

        /// <summary>
        /// A code of 0 is success; any other value is shown through the client's negative response
        /// text. Requires this form to sit under an IBaseForm.
        /// </summary>
        private void logCommReqError(byte code, string name)
        {
            IBaseForm parent = this.getParent<IBaseForm>();
            if (code == 0)
                parent.addLogEntry(LogCtrl.LogLevel.Success, string.Format(StringTable.aho(-1570933346), name), udsClient);
            else
            {
                string negCode = udsClient.getNegResCode(code);
                parent.addLogEntry(LogCtrl.LogLevel.Error, string.Format(StringTable.aho(-1570933368), name, negCode), udsClient);
            }
        }

        /// <summary>
        /// Transport failures are logged as warnings and negative responses as errors, named from
        /// the client's table or else by the raw code. respListBase is only read when msgState is
        /// Success.
        /// </summary>
        private void logCommReqError(MsgState msgState, RespBase respListBase, string name)
        {
            IBaseForm parent = this.getParent<IBaseForm>();
            if (msgState != MsgState.Success)
            {
                parent.addLogEntry(LogCtrl.LogLevel.Warning, string.Format(StringTable.aho(-1570933368), name, msgState.ToString()), udsClient);
            }
            else if (respListBase.ErrorCode > 0)
            {
                string errString;
                udsClient.NegativeResponseCodes.TryGetValue(respListBase.ErrorCode, out errString);
                parent.addLogEntry(LogCtrl.LogLevel.Error, string.Format(StringTable.aho(-1570933368), name, (String.IsNullOrEmpty(errString) ? respListBase.ErrorCode.ToString() : errString)), udsClient);
            }
            else
            {
                parent.addLogEntry(LogCtrl.LogLevel.Success, string.Format(StringTable.aho(-1570933346), name), udsClient);
            }
        }

        /// <summary>
        /// Loads a seed-key library. It is rejected without the OnlineSystemActive flag or when
        /// construction throws. On every failure the saved path becomes empty, so the next start
        /// skips loading. The previous library is released even when the new one fails. Always
        /// returns true.
        /// </summary>
        private bool loadSeedKeyDll(string fileName)
        {
            NativeSKDLL secDll = null;
            if (File.Exists(fileName))
            {
                try
                {
                    secDll = new NativeSKDLL(fileName);
                    // The library is accepted only when its Type has the SKType.UDS bit set.
                    if ((secDll.Type & SKType.UDS) == 0)
                    {
                        MessageBox.Show(this, Properties.Resources.strInvalidSK, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        // The rejected instance is disposed here, so SetSeedKeyDll below receives
                        // null and drops the library held before.
                        secDll.Dispose(); secDll = null;
                        fileName = String.Empty;
                    }
                }
                catch
                {
                    // When the constructor threw, secDll is still null, so SetSeedKeyDll below
                    // clears the held library as well.
                    MessageBox.Show(this, Properties.Resources.strInvalidSK, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    fileName = String.Empty;
                }
            }
            else
                fileName = String.Empty;
            // The stored path is what OnShown passes back in on the next start.
            Properties.Settings.Default.UDSSeedKeyPath = fileName;
            // An empty fileName yields an empty text box, because GetFileName of an empty string
            // is empty.
            cotbUDSkeyFile.Text = Path.GetFileName(fileName);
            SetSeedKeyDll(secDll);
            // Send Key needs both a stored library path and at least one security access service.
            cocbUDSSendKey.Enabled = !String.IsNullOrEmpty(Properties.Settings.Default.UDSSeedKeyPath) && cocbDiagSecAccServs.Items.Count > 0;
            cocToolTip.SetToolTip(cotbUDSkeyFile, fileName);
            return true;
        }

        /// <summary>
        /// Fills the protocols of a variant and shows the first one. With no protocols the config
        /// group is disabled and identifiers are not reloaded. EndUpdate still runs on that early
        /// return.
        /// </summary>
        private void updateProtocols(bravelia.Diagnose.ODX.EcuVariant variant)
        {
            try
            {
                cocbDiagProtocols.BeginUpdate();
                cocbDiagProtocols.Items.Clear();
                Protocol[] prots = variant.getSupportedProtocols();
                if (prots == null || prots.Length == 0)
                {
                    gropbUDSCfg.Enabled = false;
                    return;
                }
                cocbDiagProtocols.Items.AddRange(prots);
                Protocol currProt = prots[0];
                // Setting SelectedItem in code does not raise SelectionChangeCommitted, so
                // showProtocol is called directly.
                cocbDiagProtocols.SelectedItem = currProt;
                showProtocol(currProt);
                // Rebuilds the rows with the current udsClient. On the CAN path, Connect then
                // builds a new client and rebuilds the rows again.
                LoadIdentifiers((bravelia.Diagnose.ODX.EcuVariant)cocbVariants.SelectedItem);
            }
            finally { cocbDiagProtocols.EndUpdate(); }
        }

        /// <summary>
        /// Copies a protocol's settings into the config controls. A CAN ID of uint.MaxValue means
        /// "not set" and leaves that control unchanged. Bit 31 marks a 29-bit ID and is shown in
        /// the Ext29 box, e.g. 0x98DA10F1 shows 0x18DA10F1 with Ext29 checked. Each assignment
        /// raises ValueChanged or CheckedChanged, which pushes the value into a live client through
        /// onConfigChanged.
        /// </summary>
        private void showProtocol(Protocol prot)
        {
            // onProtocolChanged and onEditCheckedChanged pass the combo's selection, which can be
            // null.
            if (prot == null)
                return;
            // Shows the baud rate as its enum description text. It is display only, not an edit
            // field.
            cotbUDSBaudrate.Text = EnumDescConverter.GetDescription<CANBaudrate>(prot.Baudrate);
            cocbFillFlag.Checked = prot.CANFillerByteHandling;
            coudFillByte.Value = prot.CANFillerByte;
            if (prot.PhysReqCANId < uint.MaxValue)
            {
                coudUDSReqId.Value = prot.PhysReqCANId & Int32.MaxValue;
                cocbUDSReqExt29.Checked = (prot.PhysReqCANId & 0x80000000) != 0;
            }
            if (prot.PhysRespCANId < uint.MaxValue)
            {
                coudUDSRespId.Value = prot.PhysRespCANId & Int32.MaxValue;
                cocbUDSRespExt29.Checked = (prot.PhysRespCANId & 0x80000000) != 0;
            }
            if (prot.FuncReqCANId < uint.MaxValue)
            {
                coudUDSFuncId.Value = prot.FuncReqCANId & Int32.MaxValue;
                cocbUDSFuncExt29.Checked = (prot.FuncReqCANId & 0x80000000) != 0;
            }
            // The P2 and P3 maxima were raised to uint.MaxValue in the constructor, so any uint
            // value fits.
            couDUDSP2Timeout.Value = prot.P2Client;
            couDUDSP3Timeout.Value = prot.P3Client;
        }

        /// <summary>
        /// Replaces any existing connection. It returns without a client when no protocol is
        /// selected.
        /// </summary>
        internal void Connect(CANProviderConfiguration config)
        {
            // Stops the timer, drops the old client and kills any simulator from an earlier
            // Connect before anything new starts.
            disconnect();
            Protocol protocol = currentProtocol();
            if (protocol == null)
                return;
            // Startsimulator
            if (Properties.Settings.Default.AllowSimulatorConnections && protocol.PhysReqCANId != uint.MaxValue && protocol.PhysRespCANId != uint.MaxValue)
            {
                if (DialogResult.Yes == MessageBox.Show(this.Parent, Properties.Resources.strUDSStartSim, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // The channel is passed 1-based, e.g. Channel 0 gives ":1" after the
                        // assembly name. The ODX path is quoted so spaces survive.
                        String args = "UDS:" + config.AssemblyName + ":" + (config.Configuration.Channel + 1) + " \"" + candb.SourceFile + "\"";
                        // The "-log" switch is added only when the simulator window is not hidden.
                        if (Properties.Settings.Default.ECUSimProcessMode != ProcessWindowStyle.Hidden)
                            args = "-log " + args;
                        process = AppBase.Extensions.executeProcess(this, AppState.ConfigFilePath, args, Properties.Settings.Default.ECUSimProcessMode);
                        this.getParent<IBaseForm>().addLogEntry(LogCtrl.LogLevel.Success, string.Format(Properties.Resources.strUDSStartedSim, candb.SourceFile), null);
                        // Thread.Sleep holds the UI thread for the full 2000 ms.
                        Thread.Sleep(2000); //wait for tester application start ...
                    }
                    finally { Cursor.Current = Cursors.Default; }
                }
            }
            // The client takes its IDs and timings from the protocol, not from the edit fields.
            // Edits reach it later through onConfigChanged.
            udsClient = new UDSClient(config.Provider, protocol.PhysReqCANId, protocol.PhysRespCANId, false, protocol.P2Client, protocol.P3Client, protocol.CANFillerByteHandling, protocol.CANFillerByte, (IDictionary<byte, string>)null);
            // Copies the stored tester-present setting onto the new client.
            udsClient.NoResponseTesterPresent = Properties.Settings.Default.UDSNoResponseOnTesterPresent;
            // Sends the selected session again so the new client's session matches the combo.
            if (cocbDiagSessions.Items.Count > 0) onSessionChanged(cocbDiagSessions, EventArgs.Empty);
            LoadIdentifiers((bravelia.Diagnose.ODX.EcuVariant)cocbVariants.SelectedItem);
            // Runs after the session request above, so the label shows the session the client
            // reports afterwards.
            updateSessionText();
            // Starting the timer last means onTimerTick sees the new client.
            cotUDSTimer.Start();
        }

        /// <summary>
        /// Shows the session name when the client's current session matches a known session
        /// service, otherwise the raw session number.
        /// </summary>
        private void updateSessionText()
        {
            DiagService serv;
            // For example, if the client reports session 0x03 and the variant has a 0x10 service
            // with subfunction 0x03, that service's text is shown. Otherwise the raw number is
            // shown.
            if (securityServices.TryGetValue(udsClient.CurrentDiagSession, out serv))
                cotbUDSSessn.Text = string.Format("{0} Type:41", serv.ToString());
            else
                cotbUDSSessn.Text = "Type:66 " + udsClient.CurrentDiagSession.ToString();
        }

        /// <summary>
        /// The timer interval is 50 ms, so refreshing on every 4th tick gives 200 ms. Only the
        /// identifier page (tab index 2) is redrawn. Ticks are not counted while minimized. The
        /// uint counter wraps after 2^32 ticks, and since that is a multiple of 4 the cadence stays
        /// unbroken.
        /// </summary>
        private void onTimerTick(object sender, EventArgs e)
        {
            // When TopLevelControl is not a Form, the null-conditional gives null, which is not
            // Minimized, so ticks keep counting.
            if (udsClient == null || ((this.TopLevelControl as Form)?.WindowState == FormWindowState.Minimized)) return;
            // update response data
            if (cotclTab.SelectedIndex == 2 && t50msTickCount % 4 == 0)
            {
                // Column 2 holds the decoded values and column 3 the seconds since the last
                // response. Both are read again from the client when repainted.
                codgvMeasure.InvalidateColumn(2); // Updatevalues every 200ms
                codgvMeasure.InvalidateColumn(3);
            }
            // The counter is incremented after the test, so the first counted tick (value 0)
            // already repaints.
            t50msTickCount++;
        }

        /// <summary>
        /// Refills everything that depends on the variant. Protocols must be set before Connect,
        /// because Connect reads the selected protocol.
        /// </summary>
        private void onVariantChanged(object sender, EventArgs e)
        {
            try
            {
                cocbDiagSessions.BeginUpdate();
                cocbDiagSessions.Items.Clear();
                // Cleared together with the combo so sessions of the previous variant cannot name
                // the current one.
                securityServices.Clear();
                if (cocbVariants.SelectedItem != null)
                {
                    // Sessions are the 0x10 services of the variant, keyed by subfunction for
                    // updateSessionText. When subfunctions are duplicated, the dictionary keeps
                    // the last one while the combo lists all of them.
                    List<DiagService> list = new List<DiagService>(candb.ODX.getServices(0x10, ((NamedId)cocbVariants.SelectedItem).SHORT_NAME, true));
                    foreach (DiagService serv in list)
                        securityServices[serv.Subfunction] = serv;
                    // Sorting by subfunction, e.g. 0x03, 0x01, 0x02 becomes 0x01, 0x02, 0x03, puts
                    // the lowest session at index 0.
                    list.Sort((a, b) => a.Subfunction.CompareTo(b.Subfunction));
                    cocbDiagSessions.Items.AddRange(list.ToArray());
                    // Selecting index 0 here sends nothing. The session request goes out only when
                    // Connect calls onSessionChanged or the user picks a session.
                    if (cocbDiagSessions.Items.Count > 0)
                        cocbDiagSessions.SelectedIndex = 0;
                }
            }
            finally { cocbDiagSessions.EndUpdate(); }
            try
            {
                cocbDiagSecAccServs.BeginUpdate();
                cocbDiagSecAccServs.Items.Clear();
                if (cocbVariants.SelectedItem != null)
                {
                    // The list is used locally and trimmed in place below.
                    List<DiagService> list = candb.ODX.getSecurityAccessRequests(((NamedId)cocbVariants.SelectedItem).SHORT_NAME);
                    // Only odd subfunctions (seed requests) are kept; the even ones are the
                    // matching send-key requests. The loop walks backwards so RemoveAt does not
                    // skip entries.
                    for (int i = list.Count - 1; i >= 0; i--)
                        if (list[i].Subfunction % 2 == 0)
                            list.RemoveAt(i);
                    // For example, 0x01, 0x02, 0x11, 0x12 ends up as 0x01, 0x11 in ascending
                    // order.
                    list.Sort((a, b) => a.Subfunction.CompareTo(b.Subfunction));
                    cocbDiagSecAccServs.Items.AddRange(list.ToArray());
                    // The first seed request is preselected. onSessionChanged later moves the
                    // selection to follow the session index.
                    if (cocbDiagSecAccServs.Items.Count > 0)
                        cocbDiagSecAccServs.SelectedIndex = 0;
                }
            }
            finally { cocbDiagSecAccServs.EndUpdate(); }
            // Without a selected variant the protocol list is left as it was.
            if (cocbVariants.SelectedItem != null)
                updateProtocols((bravelia.Diagnose.ODX.EcuVariant)cocbVariants.SelectedItem);
            if (udsConfig != null)
                Connect(udsConfig);
        }

        private void onProtocolChanged(object sender, EventArgs e)
        {
            // The client was built from the protocol selected at Connect. Picking another protocol
            // reaches the client only through the control events that showProtocol fires, and only
            // while the config group is visible.
            showProtocol((Protocol)cocbDiagProtocols.SelectedItem);
        }

        private void onEditCheckedChanged(object sender, EventArgs e)
        {
            // Disabling the group leaves the client with the last values pushed into it.
            gropbUDSCfg.Enabled = cocbUDSEdit.Checked;
            // Resets the controls to the protocol's values, which discards manual edits both when
            // editing is switched on and when it is switched off.
            showProtocol((Protocol)cocbDiagProtocols.SelectedItem);
            // Pushes the control values into the live client, if there is one.
            onConfigChanged(sender, e);
        }

        private void onSelectKeyFile(object sender, EventArgs e)
        {
            OpenFileDialog ofdlg = ApplicationPaths.getOpenFileDlg();
            // The saved path is used only when its folder still exists.
            if (!String.IsNullOrEmpty(Properties.Settings.Default.UDSSeedKeyPath) && Directory.Exists(Path.GetDirectoryName(Properties.Settings.Default.UDSSeedKeyPath)))
            {
                ofdlg.InitialDirectory = Path.GetDirectoryName(Properties.Settings.Default.UDSSeedKeyPath);
                ofdlg.FileName = Path.GetFileName(Properties.Settings.Default.UDSSeedKeyPath);
            }
            ofdlg.FileName = cotbUDSkeyFile.Text;
            ofdlg.Filter = Properties.Resources.strDLLFileFilter;
            // Cancelling the dialog keeps the current library and path.
            if (DialogResult.OK != ofdlg.ShowDialog(this)) return;
            // The return value is ignored, since loadSeedKeyDll returns true in every case.
            loadSeedKeyDll(ofdlg.FileName);
        }

        /// <summary>
        /// The session label is refreshed afterwards because the reset may change the client's
        /// current session.
        /// </summary>
        private void onEcuReset(object sender, EventArgs e)
        {
            // Turns the selected description string back into a ResetType. The combo was filled
            // from the same descriptions in initializeUDSTab.
            ResetType resetType = EnumDescConverter.GetValue<ResetType>((string)cocbUDSResetType.SelectedItem);
            MsgState state;
            RespReset respReset;
            state = udsClient.EcuReset(out respReset, resetType, true);
            this.logCommReqError(state, respReset, cotbUDSResetType.Text);
            updateSessionText();
        }

        private void onReadDTCs(object sender, EventArgs e)
        {
            // Reads the DTCs matching the status mask and shows them in dark red.
            this.readDTCs(ReportDTCType.reportDTCByStatusMask);
        }

        private void onReadSupportedDTCs(object sender, EventArgs e)
        {
            // Reads all DTCs the unit supports and shows them in blue.
            this.readDTCs(ReportDTCType.reportSupportedDTC);
        }

        /// <summary>
        /// The by-status-mask report asks with mask "all"; the supported report asks with the
        /// supported status bits. The grid is emptied even when the request fails.
        /// </summary>
        private void readDTCs(ReportDTCType reportType)
        {
            // Passed by ref, so it must be initialised before the call.
            RespDTCRecords respOut = default(RespDTCRecords);
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                MsgState state;
                state = udsClient.ReadDTCInformationRecords(ref respOut, reportType, reportType == ReportDTCType.reportDTCByStatusMask ? DTCStatusMaskType.all : DTCStatusMaskType.supportedStatusBits);
                this.logCommReqError(state, respOut, string.Format(Properties.Resources.strRequestDTC, reportType));
                // Redraw stays off while the rows are replaced and is switched back on once below.
                cocData.setRedrawState(false);
                // The color marks which report is shown. onDTCMenuOpening refuses the menu while
                // the color is Black.
                cocData.ForeColor = reportType == ReportDTCType.reportSupportedDTC ? Color.Blue : Color.DarkRed;
                // Removes the rows of the previous report before the result is checked, so a
                // failed request leaves the grid empty.
                cocData.RowCount = 0;
                if (state == MsgState.Success && respOut.ErrorCode == 0)
                {
                    foreach (DTCAndStatusRecord entry in respOut.DTCs)
                    {
                        // DTCs missing from the ODX still get a row, showing the raw number and
                        // "n/a".
                        Dtc dtc = candb.ODX.getDTC((int)entry.DTC, null);
                        int row;
                        if (dtc != null)
                        {
                            // Prefers the ODX display trouble code and falls back to the raw
                            // number.
                            row = cocData.Rows.Add(new object[] { dtc?.DISPLAY_TROUBLE_CODE ?? entry.DTC.ToString(), dtc.TEXT, entry.StatusOfDTC });
                        }
                        else
                            row = cocData.Rows.Add(new object[] { entry.DTC.ToString(), "n/a", entry.StatusOfDTC });
                        // onClearDTC unboxes this Tag as uint, so the stored value must keep that
                        // type.
                        cocData.Rows[row].Tag = entry.DTC;
                    }
                    // Column widths are fitted to the new contents before sorting.
                    cocData.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
                    cocData.Sort(cocData.Columns[0], ListSortDirection.Ascending);
                    // The count and time stamp are written only on success. After a failure the
                    // label keeps its previous text while the grid is empty.
                    coDTCText.Text = String.Format(Properties.Resources.strRequestedDTCs, cocData.RowCount, (reportType == ReportDTCType.reportDTCByStatusMask ? Properties.Resources.strCurr : Properties.Resources.strSupp), DateTime.Now.ToString(AppBase.Properties.Resources.strDateTimeMSFmt));
                }
                // Sits outside the success branch, so redraw comes back on for failed requests as
                // well.
                cocData.setRedrawState(true);
            }
            finally { Cursor.Current = Cursors.Default; }
        }

        private void onClearDTCs(object sender, EventArgs e)
        {
            MsgState state;
            RespBase respOut;
            // Group 0xFFFFFF addresses all DTCs in UDS ClearDiagnosticInformation. The current
            // list is read again afterwards.
            state = udsClient.ClearDiagnosticInformation(out respOut, 0xFFFFFF);
            this.logCommReqError(state, respOut, Properties.Resources.strClearDTCs);
            // The follow-up read uses the by-status-mask report, even if the supported-DTC list
            // was shown before.
            onReadDTCs(cogbUDSReadDTC, EventArgs.Empty);
        }

        private void onDTCMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu opens only when at least one row is selected and ForeColor is not Black.
            // readDTCs sets Blue or DarkRed.
            e.Cancel = cocData.SelectedRows.Count == 0 || cocData.ForeColor == Color.Black;
        }

        /// <summary>
        /// Clears each selected DTC on its own and logs each result. Only one re-read happens,
        /// after all of them.
        /// </summary>
        private void onClearDTC(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in cocData.SelectedRows)
            {
                // Unboxes the uint that readDTCs stored in the row's Tag.
                uint dtc = (uint)row.Tag;
                MsgState state;
                RespBase respOut;
                state = udsClient.ClearDiagnosticInformation(out respOut, dtc);
                // The log names each DTC by the text in its first cell, i.e. the display code or
                // the raw number.
                this.logCommReqError(state, respOut, string.Format(Properties.Resources.strClearDTC, row.Cells[0].Value));
            }
            // One re-read after the loop replaces the grid with the current by-status-mask list.
            onReadDTCs(cogbUDSReadDTC, EventArgs.Empty);
        }

        private void onTesterPresent(object sender, EventArgs e)
        {
            MsgState state;
            RespSFBase respListBase;
            // The result is logged like any other request, using the localized tester-present
            // name.
            state = udsClient.TesterPresent(out respListBase, true);
            this.logCommReqError(state, respListBase, Properties.Resources.strUDSTP);
        }

        /// <summary>
        /// Applies the edited values to the live client. It does nothing without a client or when
        /// the group is hidden, as it is on the DoIP path. Bit 31 is added back for 29-bit IDs,
        /// e.g. 0x18DA10F1 with Ext29 becomes 0x98DA10F1.
        /// </summary>
        private void onConfigChanged(object sender, EventArgs e)
        {
            if (udsClient == null || !gropbUDSCfg.Visible) return;
            // The hexadecimal box holds the 31-bit value, and the check box supplies bit 31.
            udsClient.CmdId = (Convert.ToUInt32(coudUDSReqId.Value) | (uint)(cocbUDSReqExt29.Checked ? 0x80000000 : 0));
            udsClient.RspId = (Convert.ToUInt32(coudUDSRespId.Value) | (uint)(cocbUDSRespExt29.Checked ? 0x80000000 : 0));
            udsClient.UseFillByte = cocbFillFlag.Checked;
            udsClient.FillByte = Convert.ToByte(coudFillByte.Value);
            // Both timeouts are uint values because their maxima were raised to uint.MaxValue.
            udsClient.P2Client = Convert.ToUInt32(couDUDSP2Timeout.Value);
            udsClient.P3Client = Convert.ToUInt32(couDUDSP3Timeout.Value);
        }

        /// <summary>
        /// Switches the unit into the selected session. The security access choice follows the
        /// session index, clamped to the last entry.
        /// </summary>
        private void onSessionChanged(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (cocbDiagSecAccServs.Items.Count > 0)
                    cocbDiagSecAccServs.SelectedIndex = Math.Min(cocbDiagSecAccServs.Items.Count - 1, cocbDiagSessions.SelectedIndex);
                // Both direct callers check that the session list has items first, since
                // diagService is used right away.
                DiagService diagService = (DiagService)cocbDiagSessions.SelectedItem;
                // The service's subfunction byte is cast straight to DiagnosticSessionType.
                DiagnosticSessionType sessionType = (DiagnosticSessionType)diagService.Subfunction;
                MsgState state;
                RespSession respSession;
                state = udsClient.DiagnosticSessionControl(out respSession, sessionType, true);
                // A tester present goes out only after a successful switch into a non-default
                // session.
                if (state == MsgState.Success && sessionType != DiagnosticSessionType.DiagnosticDefaultSession)
                {
                    RespSFBase respListBase;
                    // The tester-present result is not logged. Only the session request result is
                    // logged below.
                    udsClient.TesterPresent(out respListBase, true);
                }
                this.logCommReqError(state, respSession, diagService.ToString());
                // Updated even after a failed request, so the label shows whatever session the
                // client now reports.
                updateSessionText();
            }
            finally { Cursor.Current = Cursors.Default; }
        }

        /// <summary>
        /// Rebuilds the identifier rows from the variant's 0x22 services. The client's registered
        /// identifiers are cleared first, so every row starts unchecked. Rows keep the udsClient
        /// present at this call, so this must run again whenever the client is replaced.
        /// </summary>
        internal void LoadIdentifiers(bravelia.Diagnose.ODX.EcuVariant variant)
        {
            if (udsClient != null)
                udsClient.clearServices();
            List<IdentifierRow> rows = new List<IdentifierRow>();

            // Services whose Identifiers is null or empty add no rows, since the null-conditional
            // Count compares false.
            foreach (DiagService service in candb.ODX.getServices(0x22, variant.SHORT_NAME, true))
            {
                if (service.Identifiers?.Count > 0)
                {
                    foreach (IdentifierRecord identifier in service.Identifiers)
                        rows.Add(new IdentifierRow(udsClient, identifier));
                }
            }

            coDataItems.Clear();
            // The list instance stays the same, because the grid was built around it in
            // initializeUDSTab.
            coDataItems.AddRange(rows);
            // Existing rows are cleared before RowCount is set, so the virtual grid asks for every
            // row again.
            codgvMeasure.Rows.Clear();
            codgvMeasure.RowCount = coDataItems.Count;
        }

        /// <summary>
        /// Width is the larger of the header text and every cell text in the column. Column 0 adds
        /// the text height to make room for the check box.
        /// </summary>
        private void onPreferredWidthNeeded(object sender, FilteredTextBoxColumn.DataGridViewPreferredWidthArgs e)
        {
            DataGridViewColumn column = (DataGridViewColumn)sender;
            // Starts from the width of the header text in the grid's font.
            Size size = TextRenderer.MeasureText(codgvMeasure.Columns[e.ColumnIndex].HeaderText, codgvMeasure.Font);
            for (int i = coDataItems.Count - 1; i >= 0; i--)
            {
                string text = string.Empty;
                // Starts from string.Empty, so a column getText does not handle measures as an
                // empty text.
                coDataItems[i].getText(e.ColumnIndex, ref text);
                size.Width = Math.Max(TextRenderer.MeasureText(text, codgvMeasure.Font).Width, size.Width);
            }
            // For example, a widest text of 40 px and a text height of 13 px give column 0 a width
            // of 53 px.
            e.Width = column.Index == 0 ? size.Width + size.Height : size.Width;
        }

        /// <summary>
        /// Checked rows are registered with the client through addIdentifier and unchecked ones are
        /// removed. The grid is then repainted to show the new check states.
        /// </summary>
        private void toggleCheckeds(IEnumerable<IdentifierRow> rows)
        {
            foreach (IdentifierRow row in rows)
            {
                // Each row is flipped on its own, so in a mixed selection the checked rows become
                // unchecked and the unchecked rows become checked.
                row.SetChecked(!row.IsChecked);
                if (row.IsChecked)
                    udsClient.addIdentifier(row.identifier, 1000);
                else
                    udsClient.removeIdentifier(row.identifier);
            }
            // Invalidate(false) repaints the grid without its child controls.
            codgvMeasure.Invalidate(false);
        }

        /// <summary>
        /// Only clicks in the check column (0) toggle, and they toggle the whole selection, not
        /// just the clicked row.
        /// </summary>
        private void onCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks arrive with RowIndex -1 and are ignored, as are clicks in any other
            // column.
            if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= coDataItems.Count)
                return;
            int count;
            IdentifierRow[] rows = codgvMeasure.getSelectedEntries(coDataItems, out count);
            if (rows.Length == 0)
                return;
            toggleCheckeds(rows);
        }

        /// <summary>
        /// Lists one line per response parameter, numbered from 1.
        /// </summary>
        private void onTooltipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= coDataItems.Count)
                return;
            IdentifierRecord identifier = coDataItems[e.RowIndex].identifier;
            // The title is built from the identifier's name and number through a StringTable
            // format.
            e.TooltipTitle = string.Format(StringTable.aho(-1570933498), identifier.Name, identifier.Identifier);
            int paramNo = 1;
            StringBuilder text = new StringBuilder();
            // Each response parameter adds its number, name, optional unit and data type
            // description, followed by its current value when it has one.
            foreach (ParamDataInfo param in identifier.ResponseParamInfo)
            {
                string unit = string.IsNullOrEmpty(param.Unit) ? string.Empty : StringTable.aho(-1570933451) + param.Unit + StringTable.aho(-1570957992);
                text.Append(string.Format(StringTable.aho(-1570933444), paramNo++, param.Name, unit, EnumDescConverter.GetDescription<BaseDataType>(param.DataType)));
                string value = param.toStringValue();
                if (!string.IsNullOrEmpty(value))
                    text.Append(StringTable.aho(-1570933422) + value + StringTable.aho(-1570948510));
                else
                    text.Append('\n');
            }
            // Drops the last character appended for the final parameter.
            if (text.Length > 0)
                text.Remove(text.Length - 1, 1);
            e.TooltipText = text.ToString();
        }

        /// <summary>
        /// Unlocks through the client first. It then runs the seed and key exchange by hand: the
        /// odd subfunction requests the seed, and the key is sent with subfunction + 1 (e.g. 0x01
        /// then 0x02, or 0x11 then 0x12). Each failing step logs and stops.
        /// </summary>
        private void onSendKey(object sender, EventArgs e)
        {
            // Uses the selected seed-request subfunction. Send Key is enabled only when this list
            // had items at the time loadSeedKeyDll last ran.
            byte subfunction = ((DiagService)cocbDiagSecAccServs.SelectedItem).Subfunction;
            // unlock returns a byte code that goes through the byte overload of logCommReqError,
            // where 0 is logged as success.
            logCommReqError(udsClient.unlock(subfunction, securityDLL, null), StringTable.aho(-1570933416));
            MsgState state;
            RespSecurityAccess respAccess;
            state = udsClient.SecurityAccessRequestSeed(out respAccess, subfunction, null);
            // A transport failure or a negative response to the seed request ends the sequence
            // before the key library is used.
            if (state != MsgState.Success || respAccess.ErrorCode != 0)
            {
                logCommReqError(state, respAccess, StringTable.aho(-1570933429));
                return;
            }
            byte[] key;
            // The key is computed from the seed in the response, for the same subfunction that
            // requested it.
            if (securityDLL.ComputeKeyFromSeed(subfunction, null, respAccess.SecuritySeed, out key) != NativeSKDLL.VKeyGenResultEx.Ok)
            {
                logCommReqError(state, respAccess, StringTable.aho(-1570933398));
                return;
            }
            state = udsClient.SecurityAccessSendKey(ref respAccess, (byte)(subfunction + 1), key, true);
            if (state != MsgState.Success || respAccess.ErrorCode != 0)
            {
                logCommReqError(state, respAccess, StringTable.aho(-1570933624));
                return;
            }
            // Reached only when the key was accepted, so this logs success.
            logCommReqError(state, respAccess, StringTable.aho(-1570933416));
        }

        private void onTabChanged(object sender, EventArgs e)
        {
            // Refits the identifier columns on every tab change, whichever page becomes visible.
            codgvMeasure.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// The setting is stored at once and applied to a live client.
        /// </summary>
        private void onTesterPresentResponseChanged(object sender, EventArgs e)
        {
            // Stored right away, so it persists even if the form later fails to close cleanly.
            Properties.Settings.Default.UDSNoResponseOnTesterPresent = cocbTesterPWR.Checked;
            if (udsClient != null)
                udsClient.NoResponseTesterPresent = cocbTesterPWR.Checked;
        }

        private void onDownload(object sender, EventArgs e)
        {
            // The dialog gets the current client. The using block disposes the dialog, not the
            // client.
            using (UdsDownloadForm dlg = new UdsDownloadForm(udsClient))
            {
                dlg.ShowDialog();
            }
        }

        private void onUpload(object sender, EventArgs e)
        {
            using (UdsUploadDialog dlg = new UdsUploadDialog(udsClient))
            {
                dlg.ShowDialog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Settings are read from the controls before disconnect releases anything.
            Properties.Settings.Default.UDSResetType = EnumDescConverter.GetValue<ResetType>((string)cocbUDSResetType.SelectedItem);
            Properties.Settings.Default.UDSEditParameter = cocbUDSEdit.Checked;
            disconnect();
            // Passing null disposes the held library and leaves the field empty.
            SetSeedKeyDll(null);
            // components owns the timer, the tooltip and the DTC context menu, which were created
            // with it in InitializeComponent.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree and wires the handlers used above. The variant, protocol and
        /// session combos use SelectionChangeCommitted, so only user choices run them. The request
        /// and response ID boxes, the fill byte, the fill flag, the timeout boxes and the two
        /// physical Ext29 boxes run onConfigChanged. The functional ID boxes, their Ext29 boxes and
        /// their labels are created hidden and have no handlers. The timer interval of 50 ms is set
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cocbUDSEdit = new CheckBox();
            this.cocbVariants = new ComboBox();
            this.cocbDiagProtocols = new ComboBox();
            this.cotbUDSResetType = new Button();
            this.cocbUDSResetType = new ComboBox();
            this.cocbDiagSessions = new ComboBox();
            this.cocbUDSSendKey = new Button();
            this.cocbDiagSecAccServs = new ComboBox();
            this.cobUDSSelectKeyFile = new Button();
            this.cotbUDSkeyFile = new TextBox();
            this.cobUDSTesterPresent = new Button();
            this.cocbTesterPWR = new CheckBox();
            this.cotbUDSSessn = new Label();
            this.cocData = new VirtualDataGridView();
            this.coDTCColumn = new DataGridViewTextBoxColumn();
            this.coTextColumn = new DataGridViewTextBoxColumn();
            this.coStatusColumn = new DataGridViewTextBoxColumn();
            this.cocmsDTC = new ContextMenuStrip(this.components);
            this.cotsmiClearDTC = new ToolStripMenuItem();
            this.coDTCText = new Label();
            this.cobReadSupportedDTCs = new Button();
            this.cobClearDTCs = new Button();
            this.cogbUDSReadDTC = new Button();
            this.cotbUDSBaudrate = new Label();
            this.cocbUDSReqExt29 = new CheckBox();
            this.cocbUDSRespExt29 = new CheckBox();
            this.cocbUDSFuncExt29 = new CheckBox();
            this.cocbUDSFuncRespExt29 = new CheckBox();
            this.couDUDSP2Timeout = new ExNumericUpDown();
            this.couDUDSP3Timeout = new ExNumericUpDown();
            this.coudUDSReqId = new ExNumericUpDown();
            this.coudUDSRespId = new ExNumericUpDown();
            this.coudUDSFuncId = new ExNumericUpDown();
            this.coudUDSFuncRespId = new ExNumericUpDown();
            this.coudFillByte = new ExNumericUpDown();
            this.cocbFillFlag = new CheckBox();
            this.gropbUDSCfg = new GroupBox();
            this.cotUDSTimer = new System.Windows.Forms.Timer(this.components);
            this.cotclTab = new ExTabControl();
            this.cotpUDS = new TabPage();
            this.cotpDTC = new TabPage();
            this.cocPageClient = new TabPage();
            this.cocToolTip = new ToolTip(this.components);
            Label lblRespId = new Label();
            Label lblReqId = new Label();
            Label lblFuncRespId = new Label();
            Label lblFuncReqId = new Label();
            GroupBox grpbVariant = new GroupBox();
            TableLayoutPanel tlpVariant = new TableLayoutPanel();
            Label lblVariant = new Label();
            Label lblProtocol = new Label();
            Label lblBaudrate = new Label();
            GroupBox grpbServices = new GroupBox();
            TableLayoutPanel tlpServices = new TableLayoutPanel();
            Label lblSession = new Label();
            Label lblKeyFile = new Label();
            Button btnUpload = new Button();
            Button btnDownload = new Button();
            Label lblP2 = new Label();
            Label lblP3 = new Label();
            TableLayoutPanel tlpDTC = new TableLayoutPanel();
            TableLayoutPanel tlpConfig = new TableLayoutPanel();
            Label lblP3Unit = new Label();
            Label lblP2Unit = new Label();
            grpbVariant.SuspendLayout();
            tlpVariant.SuspendLayout();
            grpbServices.SuspendLayout();
            tlpServices.SuspendLayout();
            tlpDTC.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cocData)).BeginInit();
            this.cocmsDTC.SuspendLayout();
            tlpConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.couDUDSP2Timeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.couDUDSP3Timeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSReqId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSRespId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSFuncId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSFuncRespId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudFillByte)).BeginInit();
            this.gropbUDSCfg.SuspendLayout();
            this.cotclTab.SuspendLayout();
            this.cotpUDS.SuspendLayout();
            this.cotpDTC.SuspendLayout();
            this.SuspendLayout();
            //
            // lblRespId
            //
            lblRespId.AutoSize = true;
            lblRespId.Location = new Point(208, 33);
            lblRespId.Margin = new Padding(13, 5, 3, 0);
            lblRespId.Name = StringTable.aho(-1570957356);
            lblRespId.Size = new Size(119, 13);
            lblRespId.TabIndex = 8;
            lblRespId.Text = StringTable.aho(-1570933589);
            //
            // lblReqId
            //
            lblReqId.AutoSize = true;
            lblReqId.Location = new Point(208, 5);
            lblReqId.Margin = new Padding(13, 5, 3, 0);
            lblReqId.Name = StringTable.aho(-1570957391);
            lblReqId.Size = new Size(111, 13);
            lblReqId.TabIndex = 2;
            lblReqId.Text = StringTable.aho(-1570933554);
            //
            // lblFuncRespId
            //
            lblFuncRespId.AutoSize = true;
            lblFuncRespId.Location = new Point(208, 89);
            lblFuncRespId.Margin = new Padding(13, 5, 3, 0);
            lblFuncRespId.Name = StringTable.aho(-1570957322);
            lblFuncRespId.Size = new Size(129, 13);
            lblFuncRespId.TabIndex = 19;
            lblFuncRespId.Text = StringTable.aho(-1570933534);
            lblFuncRespId.Visible = false;
            //
            // lblFuncReqId
            //
            lblFuncReqId.AutoSize = true;
            lblFuncReqId.Location = new Point(208, 61);
            lblFuncReqId.Margin = new Padding(13, 5, 3, 0);
            lblFuncReqId.Name = StringTable.aho(-1570957330);
            lblFuncReqId.Size = new Size(121, 13);
            lblFuncReqId.TabIndex = 14;
            lblFuncReqId.Text = StringTable.aho(-1570933756);
            lblFuncReqId.Visible = false;
            //
            // grpbVariant
            //
            grpbVariant.AutoSize = true;
            grpbVariant.Controls.Add(tlpVariant);
            grpbVariant.Dock = DockStyle.Top;
            grpbVariant.Location = new Point(6, 6);
            grpbVariant.Name = StringTable.aho(-1570933721);
            grpbVariant.Padding = new Padding(10, 6, 10, 3);
            grpbVariant.Size = new Size(610, 74);
            grpbVariant.TabIndex = 0;
            grpbVariant.TabStop = false;
            grpbVariant.Text = StringTable.aho(-1570933673);
            //
            // tlpVariant
            //
            tlpVariant.AutoSize = true;
            tlpVariant.ColumnCount = 4;
            tlpVariant.ColumnStyles.Add(new ColumnStyle());
            tlpVariant.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpVariant.ColumnStyles.Add(new ColumnStyle());
            tlpVariant.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tlpVariant.Controls.Add(lblVariant, 0, 0);
            tlpVariant.Controls.Add(this.cocbUDSEdit, 1, 1);
            tlpVariant.Controls.Add(this.cocbVariants, 1, 0);
            tlpVariant.Controls.Add(this.cocbDiagProtocols, 3, 0);
            tlpVariant.Controls.Add(lblProtocol, 2, 0);
            tlpVariant.Dock = DockStyle.Fill;
            tlpVariant.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tlpVariant.Location = new Point(10, 21);
            tlpVariant.Name = StringTable.aho(-1570933634);
            tlpVariant.RowCount = 2;
            tlpVariant.RowStyles.Add(new RowStyle());
            tlpVariant.RowStyles.Add(new RowStyle());
            tlpVariant.Size = new Size(590, 50);
            tlpVariant.TabIndex = 0;
            //
            // lblVariant
            //
            lblVariant.AutoSize = true;
            lblVariant.Location = new Point(3, 5);
            lblVariant.Margin = new Padding(3, 5, 3, 0);
            lblVariant.Name = StringTable.aho(-1570957568);
            lblVariant.Size = new Size(46, 13);
            lblVariant.TabIndex = 0;
            lblVariant.Text = StringTable.aho(-1570933651);
            //
            // cocbUDSEdit
            //
            this.cocbUDSEdit.AutoSize = true;
            this.cocbUDSEdit.Location = new Point(55, 30);
            this.cocbUDSEdit.Name = StringTable.aho(-1570935906);
            this.cocbUDSEdit.Size = new Size(148, 17);
            this.cocbUDSEdit.TabIndex = 3;
            this.cocbUDSEdit.Text = StringTable.aho(-1570935881);
            this.cocbUDSEdit.UseVisualStyleBackColor = true;
            this.cocbUDSEdit.CheckedChanged += new EventHandler(this.onEditCheckedChanged);
            //
            // cocbVariants
            //
            this.cocbVariants.Dock = DockStyle.Top;
            this.cocbVariants.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cocbVariants.FormattingEnabled = true;
            this.cocbVariants.Location = new Point(55, 3);
            this.cocbVariants.Name = StringTable.aho(-1570935895);
            this.cocbVariants.Size = new Size(228, 21);
            this.cocbVariants.TabIndex = 0;
            this.cocbVariants.SelectionChangeCommitted += new EventHandler(this.onVariantChanged);
            //
            // cocbDiagProtocols
            //
            this.cocbDiagProtocols.Dock = DockStyle.Top;
            this.cocbDiagProtocols.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cocbDiagProtocols.FormattingEnabled = true;
            this.cocbDiagProtocols.Location = new Point(358, 3);
            this.cocbDiagProtocols.Name = StringTable.aho(-1570935848);
            this.cocbDiagProtocols.Size = new Size(229, 21);
            this.cocbDiagProtocols.TabIndex = 2;
            this.cocbDiagProtocols.SelectionChangeCommitted += new EventHandler(this.onProtocolChanged);
            //
            // lblProtocol
            //
            lblProtocol.AutoSize = true;
            lblProtocol.Location = new Point(299, 5);
            lblProtocol.Margin = new Padding(13, 5, 3, 0);
            lblProtocol.Name = StringTable.aho(-1570935818);
            lblProtocol.Size = new Size(53, 13);
            lblProtocol.TabIndex = 1;
            lblProtocol.Text = StringTable.aho(-1570935815);
            //
            // lblBaudrate
            //
            lblBaudrate.AutoSize = true;
            lblBaudrate.Location = new Point(3, 5);
            lblBaudrate.Margin = new Padding(3, 5, 3, 0);
            lblBaudrate.Name = StringTable.aho(-1570935831);
            lblBaudrate.Size = new Size(56, 13);
            lblBaudrate.TabIndex = 0;
            lblBaudrate.Text = StringTable.aho(-1570936036);
            //
            // grpbServices
            //
            grpbServices.AutoSize = true;
            grpbServices.Controls.Add(tlpServices);
            grpbServices.Controls.Add(this.cotbUDSSessn);
            grpbServices.Dock = DockStyle.Top;
            grpbServices.Location = new Point(6, 216);
            grpbServices.Name = StringTable.aho(-1570936052);
            grpbServices.Padding = new Padding(10, 6, 10, 3);
            grpbServices.Size = new Size(610, 196);
            grpbServices.TabIndex = 2;
            grpbServices.TabStop = false;
            grpbServices.Text = StringTable.aho(-1570936004);
            //
            // tlpServices
            //
            tlpServices.AutoSize = true;
            tlpServices.ColumnCount = 7;
            tlpServices.ColumnStyles.Add(new ColumnStyle());
            tlpServices.ColumnStyles.Add(new ColumnStyle());
            tlpServices.ColumnStyles.Add(new ColumnStyle());
            tlpServices.ColumnStyles.Add(new ColumnStyle());
            tlpServices.ColumnStyles.Add(new ColumnStyle());
            tlpServices.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpServices.ColumnStyles.Add(new ColumnStyle());
            tlpServices.Controls.Add(this.cotbUDSResetType, 0, 0);
            tlpServices.Controls.Add(this.cocbUDSResetType, 1, 0);
            tlpServices.Controls.Add(lblSession, 0, 1);
            tlpServices.Controls.Add(this.cocbDiagSessions, 2, 1);
            tlpServices.Controls.Add(this.cocbUDSSendKey, 0, 3);
            tlpServices.Controls.Add(this.cocbDiagSecAccServs, 1, 3);
            tlpServices.Controls.Add(this.cobUDSSelectKeyFile, 6, 3);
            tlpServices.Controls.Add(this.cotbUDSkeyFile, 5, 3);
            tlpServices.Controls.Add(lblKeyFile, 4, 3);
            tlpServices.Controls.Add(this.cobUDSTesterPresent, 0, 4);
            tlpServices.Controls.Add(this.cocbTesterPWR, 4, 1);
            tlpServices.Controls.Add(btnUpload, 0, 5);
            tlpServices.Controls.Add(btnDownload, 0, 6);
            tlpServices.Dock = DockStyle.Fill;
            tlpServices.Location = new Point(10, 21);
            tlpServices.Name = StringTable.aho(-1570936022);
            tlpServices.RowCount = 7;
            tlpServices.RowStyles.Add(new RowStyle());
            tlpServices.RowStyles.Add(new RowStyle());
            tlpServices.RowStyles.Add(new RowStyle());
            tlpServices.RowStyles.Add(new RowStyle());
            tlpServices.RowStyles.Add(new RowStyle());
            tlpServices.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpServices.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tlpServices.Size = new Size(590, 172);
            tlpServices.TabIndex = 0;
            //
            // cotbUDSResetType
            //
            this.cotbUDSResetType.AutoSize = true;
            this.cotbUDSResetType.Location = new Point(3, 3);
            this.cotbUDSResetType.MinimumSize = new Size(100, 0);
            this.cotbUDSResetType.Name = StringTable.aho(-1570935974);
            this.cotbUDSResetType.Size = new Size(110, 23);
            this.cotbUDSResetType.TabIndex = 0;
            this.cotbUDSResetType.Text = StringTable.aho(-1570935989);
            this.cotbUDSResetType.UseVisualStyleBackColor = true;
            this.cotbUDSResetType.Click += new EventHandler(this.onEcuReset);
            //
            // cocbUDSResetType
            //
            tlpServices.SetColumnSpan(this.cocbUDSResetType, 2);
            this.cocbUDSResetType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cocbUDSResetType.FormattingEnabled = true;
            this.cocbUDSResetType.Location = new Point(119, 4);
            this.cocbUDSResetType.Margin = new Padding(3, 4, 3, 3);
            this.cocbUDSResetType.Name = StringTable.aho(-1570935941);
            this.cocbUDSResetType.Size = new Size(236, 21);
            this.cocbUDSResetType.TabIndex = 1;
            //
            // lblSession
            //
            lblSession.AutoSize = true;
            tlpServices.SetColumnSpan(lblSession, 2);
            lblSession.Location = new Point(3, 34);
            lblSession.Margin = new Padding(3, 5, 3, 0);
            lblSession.Name = StringTable.aho(-1570936172);
            lblSession.Size = new Size(157, 13);
            lblSession.TabIndex = 2;
            lblSession.Text = StringTable.aho(-1570936137);
            //
            // cocbDiagSessions
            //
            this.cocbDiagSessions.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cocbDiagSessions.FormattingEnabled = true;
            this.cocbDiagSessions.Location = new Point(179, 32);
            this.cocbDiagSessions.Name = StringTable.aho(-1570936109);
            this.cocbDiagSessions.Size = new Size(176, 21);
            this.cocbDiagSessions.TabIndex = 3;
            this.cocbDiagSessions.SelectionChangeCommitted += new EventHandler(this.onSessionChanged);
            //
            // cocbUDSSendKey
            //
            this.cocbUDSSendKey.AutoSize = true;
            this.cocbUDSSendKey.Enabled = false;
            this.cocbUDSSendKey.Location = new Point(3, 59);
            this.cocbUDSSendKey.MinimumSize = new Size(100, 0);
            this.cocbUDSSendKey.Name = StringTable.aho(-1570936114);
            this.cocbUDSSendKey.Size = new Size(110, 23);
            this.cocbUDSSendKey.TabIndex = 5;
            this.cocbUDSSendKey.Text = StringTable.aho(-1570936066);
            this.cocbUDSSendKey.UseVisualStyleBackColor = true;
            this.cocbUDSSendKey.Click += new EventHandler(this.onSendKey);
            //
            // cocbDiagSecAccServs
            //
            tlpServices.SetColumnSpan(this.cocbDiagSecAccServs, 2);
            this.cocbDiagSecAccServs.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cocbDiagSecAccServs.FormattingEnabled = true;
            this.cocbDiagSecAccServs.Location = new Point(119, 60);
            this.cocbDiagSecAccServs.Margin = new Padding(3, 4, 3, 3);
            this.cocbDiagSecAccServs.Name = StringTable.aho(-1570936083);
            this.cocbDiagSecAccServs.Size = new Size(236, 21);
            this.cocbDiagSecAccServs.TabIndex = 6;
            //
            // cobUDSSelectKeyFile
            //
            this.cobUDSSelectKeyFile.AutoSize = true;
            this.cobUDSSelectKeyFile.Location = new Point(561, 59);
            this.cobUDSSelectKeyFile.Name = StringTable.aho(-1570936295);
            this.cobUDSSelectKeyFile.Size = new Size(26, 23);
            this.cobUDSSelectKeyFile.TabIndex = 9;
            this.cobUDSSelectKeyFile.Text = StringTable.aho(-1570948300);
            this.cobUDSSelectKeyFile.UseVisualStyleBackColor = true;
            this.cobUDSSelectKeyFile.Click += new EventHandler(this.onSelectKeyFile);
            //
            // cotbUDSkeyFile
            //
            this.cotbUDSkeyFile.Dock = DockStyle.Top;
            this.cotbUDSkeyFile.Location = new Point(438, 60);
            this.cotbUDSkeyFile.Margin = new Padding(3, 4, 3, 3);
            this.cotbUDSkeyFile.Name = StringTable.aho(-1570936266);
            this.cotbUDSkeyFile.ReadOnly = true;
            this.cotbUDSkeyFile.Size = new Size(117, 22);
            this.cotbUDSkeyFile.TabIndex = 8;
            //
            // lblKeyFile
            //
            lblKeyFile.AutoSize = true;
            lblKeyFile.Location = new Point(371, 61);
            lblKeyFile.Margin = new Padding(13, 5, 3, 0);
            lblKeyFile.Name = StringTable.aho(-1570936262);
            lblKeyFile.Size = new Size(61, 13);
            lblKeyFile.TabIndex = 7;
            lblKeyFile.Text = StringTable.aho(-1570936275);
            //
            // cobUDSTesterPresent
            //
            this.cobUDSTesterPresent.AutoSize = true;
            this.cobUDSTesterPresent.Location = new Point(3, 88);
            this.cobUDSTesterPresent.MinimumSize = new Size(100, 0);
            this.cobUDSTesterPresent.Name = StringTable.aho(-1570936228);
            this.cobUDSTesterPresent.Size = new Size(110, 23);
            this.cobUDSTesterPresent.TabIndex = 10;
            this.cobUDSTesterPresent.Text = StringTable.aho(-1570936203);
            this.cobUDSTesterPresent.UseVisualStyleBackColor = true;
            this.cobUDSTesterPresent.Click += new EventHandler(this.onTesterPresent);
            //
            // cocbTesterPWR
            //
            this.cocbTesterPWR.AutoSize = true;
            tlpServices.SetColumnSpan(this.cocbTesterPWR, 3);
            this.cocbTesterPWR.Location = new Point(364, 34);
            this.cocbTesterPWR.Margin = new Padding(6, 5, 3, 3);
            this.cocbTesterPWR.Name = StringTable.aho(-1570936211);
            this.cocbTesterPWR.Size = new Size(223, 17);
            this.cocbTesterPWR.TabIndex = 4;
            this.cocbTesterPWR.Text = StringTable.aho(-1570936422);
            this.cocbTesterPWR.UseVisualStyleBackColor = true;
            this.cocbTesterPWR.CheckedChanged += new EventHandler(this.onTesterPresentResponseChanged);
            //
            // btnUpload
            //
            btnUpload.AutoSize = true;
            btnUpload.Location = new Point(3, 117);
            btnUpload.MinimumSize = new Size(100, 0);
            btnUpload.Name = StringTable.aho(-1570961880);
            btnUpload.Size = new Size(110, 23);
            btnUpload.TabIndex = 11;
            btnUpload.Text = StringTable.aho(-1570936406);
            btnUpload.UseVisualStyleBackColor = true;
            btnUpload.Click += new EventHandler(this.onUpload);
            //
            // btnDownload
            //
            btnDownload.AutoSize = true;
            btnDownload.Location = new Point(3, 146);
            btnDownload.MinimumSize = new Size(100, 0);
            btnDownload.Name = StringTable.aho(-1570961918);
            btnDownload.Size = new Size(110, 23);
            btnDownload.TabIndex = 12;
            btnDownload.Text = StringTable.aho(-1570936358);
            btnDownload.UseVisualStyleBackColor = true;
            btnDownload.Click += new EventHandler(this.onDownload);
            //
            // cotbUDSSessn
            //
            this.cotbUDSSessn.AutoSize = true;
            this.cotbUDSSessn.Location = new Point(182, 75);
            this.cotbUDSSessn.Name = StringTable.aho(-1570936376);
            this.cotbUDSSessn.Size = new Size(0, 13);
            this.cotbUDSSessn.TabIndex = 1;
            //
            // lblP2
            //
            lblP2.AutoSize = true;
            lblP2.Location = new Point(3, 33);
            lblP2.Margin = new Padding(3, 5, 3, 0);
            lblP2.Name = StringTable.aho(-1570936352);
            lblP2.Size = new Size(52, 13);
            lblP2.TabIndex = 5;
            lblP2.Text = StringTable.aho(-1570936557);
            //
            // lblP3
            //
            lblP3.AutoSize = true;
            lblP3.Location = new Point(3, 61);
            lblP3.Margin = new Padding(3, 5, 3, 0);
            lblP3.Name = StringTable.aho(-1570936573);
            lblP3.Size = new Size(52, 13);
            lblP3.TabIndex = 11;
            lblP3.Text = StringTable.aho(-1570936523);
            //
            // tlpDTC
            //
            tlpDTC.AutoSize = true;
            tlpDTC.ColumnCount = 4;
            tlpDTC.ColumnStyles.Add(new ColumnStyle());
            tlpDTC.ColumnStyles.Add(new ColumnStyle());
            tlpDTC.ColumnStyles.Add(new ColumnStyle());
            tlpDTC.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpDTC.Controls.Add(this.cocData, 0, 0);
            tlpDTC.Controls.Add(this.coDTCText, 3, 1);
            tlpDTC.Controls.Add(this.cobReadSupportedDTCs, 1, 1);
            tlpDTC.Controls.Add(this.cobClearDTCs, 2, 1);
            tlpDTC.Controls.Add(this.cogbUDSReadDTC, 0, 1);
            tlpDTC.Dock = DockStyle.Fill;
            tlpDTC.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tlpDTC.Location = new Point(6, 6);
            tlpDTC.Name = StringTable.aho(-1570936539);
            tlpDTC.RowCount = 2;
            tlpDTC.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpDTC.RowStyles.Add(new RowStyle());
            tlpDTC.Size = new Size(610, 411);
            tlpDTC.TabIndex = 5;
            //
            // cocData
            //
            this.cocData.AllowUserToAddRows = false;
            this.cocData.AllowUserToDeleteRows = false;
            this.cocData.AllowUserToResizeColumns = false;
            this.cocData.AllowUserToResizeRows = false;
            this.cocData.BackgroundColor = SystemColors.Window;
            this.cocData.BorderStyle = BorderStyle.Fixed3D;
            this.cocData.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.cocData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.cocData.Columns.AddRange(new DataGridViewColumn[] { this.coDTCColumn, this.coTextColumn, this.coStatusColumn });
            tlpDTC.SetColumnSpan(this.cocData, 4);
            this.cocData.ContextMenuStrip = this.cocmsDTC;
            this.cocData.Dock = DockStyle.Fill;
            this.cocData.Font = new Font(StringTable.aho(-1570950581), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cocData.Location = new Point(3, 3);
            this.cocData.Name = StringTable.aho(-1570936489);
            this.cocData.ReadOnly = true;
            this.cocData.RowHeadersVisible = false;
            this.cocData.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.cocData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.cocData.ShowCellErrors = false;
            this.cocData.ShowCellToolTips = false;
            this.cocData.ShowEditingIcon = false;
            this.cocData.ShowRowErrors = false;
            this.cocData.Size = new Size(604, 376);
            this.cocData.TabIndex = 0;
            //
            // coDTCColumn
            //
            this.coDTCColumn.DefaultHeaderCellType = typeof(FilteredHeaderCell);
            this.coDTCColumn.HeaderText = StringTable.aho(-1570936487);
            this.coDTCColumn.Name = StringTable.aho(-1570936498);
            this.coDTCColumn.ReadOnly = true;
            //
            // coTextColumn
            //
            this.coTextColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.coTextColumn.DefaultHeaderCellType = typeof(FilteredHeaderCell);
            this.coTextColumn.HeaderText = StringTable.aho(-1570950420);
            this.coTextColumn.Name = StringTable.aho(-1570936463);
            this.coTextColumn.ReadOnly = true;
            //
            // coStatusColumn
            //
            this.coStatusColumn.DefaultHeaderCellType = typeof(FilteredHeaderCell);
            this.coStatusColumn.HeaderText = StringTable.aho(-1570960358);
            this.coStatusColumn.Name = StringTable.aho(-1570936477);
            this.coStatusColumn.ReadOnly = true;
            //
            // cocmsDTC
            //
            this.cocmsDTC.Items.AddRange(new ToolStripItem[] { this.cotsmiClearDTC });
            this.cocmsDTC.Name = StringTable.aho(-1570936684);
            this.cocmsDTC.Size = new Size(102, 26);
            this.cocmsDTC.Opening += new CancelEventHandler(this.onDTCMenuOpening);
            //
            // cotsmiClearDTC
            //
            this.cotsmiClearDTC.Name = StringTable.aho(-1570936698);
            this.cotsmiClearDTC.Size = new Size(101, 22);
            this.cotsmiClearDTC.Text = StringTable.aho(-1570936653);
            this.cotsmiClearDTC.Click += new EventHandler(this.onClearDTC);
            //
            // coDTCText
            //
            this.coDTCText.AutoEllipsis = true;
            this.coDTCText.AutoSize = true;
            this.coDTCText.Location = new Point(344, 390);
            this.coDTCText.Margin = new Padding(3, 8, 3, 0);
            this.coDTCText.Name = StringTable.aho(-1570936665);
            this.coDTCText.Size = new Size(0, 13);
            this.coDTCText.TabIndex = 4;
            this.coDTCText.TextAlign = ContentAlignment.TopRight;
            //
            // cobReadSupportedDTCs
            //
            this.cobReadSupportedDTCs.AutoSize = true;
            this.cobReadSupportedDTCs.Location = new Point(96, 385);
            this.cobReadSupportedDTCs.Name = StringTable.aho(-1570936622);
            this.cobReadSupportedDTCs.Size = new Size(144, 23);
            this.cobReadSupportedDTCs.TabIndex = 2;
            this.cobReadSupportedDTCs.Text = StringTable.aho(-1570936588);
            this.cobReadSupportedDTCs.UseVisualStyleBackColor = true;
            this.cobReadSupportedDTCs.Click += new EventHandler(this.onReadSupportedDTCs);
            //
            // cobClearDTCs
            //
            this.cobClearDTCs.AutoSize = true;
            this.cobClearDTCs.Location = new Point(246, 385);
            this.cobClearDTCs.Name = StringTable.aho(-1570936810);
            this.cobClearDTCs.Size = new Size(92, 23);
            this.cobClearDTCs.TabIndex = 3;
            this.cobClearDTCs.Text = StringTable.aho(-1570936828);
            this.cobClearDTCs.UseVisualStyleBackColor = true;
            this.cobClearDTCs.Click += new EventHandler(this.onClearDTCs);
            //
            // cogbUDSReadDTC
            //
            this.cogbUDSReadDTC.AutoSize = true;
            this.cogbUDSReadDTC.Location = new Point(3, 385);
            this.cogbUDSReadDTC.Name = StringTable.aho(-1570936770);
            this.cogbUDSReadDTC.Size = new Size(87, 23);
            this.cogbUDSReadDTC.TabIndex = 1;
            this.cogbUDSReadDTC.Text = StringTable.aho(-1570936791);
            this.cogbUDSReadDTC.UseVisualStyleBackColor = true;
            this.cogbUDSReadDTC.Click += new EventHandler(this.onReadDTCs);
            //
            // tlpConfig
            //
            tlpConfig.AutoSize = true;
            tlpConfig.ColumnCount = 6;
            tlpConfig.ColumnStyles.Add(new ColumnStyle());
            tlpConfig.ColumnStyles.Add(new ColumnStyle());
            tlpConfig.ColumnStyles.Add(new ColumnStyle());
            tlpConfig.ColumnStyles.Add(new ColumnStyle());
            tlpConfig.ColumnStyles.Add(new ColumnStyle());
            tlpConfig.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpConfig.Controls.Add(this.cotbUDSBaudrate, 1, 0);
            tlpConfig.Controls.Add(this.cocbUDSReqExt29, 5, 0);
            tlpConfig.Controls.Add(this.cocbUDSRespExt29, 5, 1);
            tlpConfig.Controls.Add(this.cocbUDSFuncExt29, 5, 2);
            tlpConfig.Controls.Add(this.cocbUDSFuncRespExt29, 5, 3);
            tlpConfig.Controls.Add(this.couDUDSP2Timeout, 1, 1);
            tlpConfig.Controls.Add(this.couDUDSP3Timeout, 1, 2);
            tlpConfig.Controls.Add(lblBaudrate, 0, 0);
            tlpConfig.Controls.Add(lblP3, 0, 2);
            tlpConfig.Controls.Add(this.coudUDSReqId, 4, 0);
            tlpConfig.Controls.Add(this.coudUDSRespId, 4, 1);
            tlpConfig.Controls.Add(this.coudUDSFuncId, 4, 2);
            tlpConfig.Controls.Add(this.coudUDSFuncRespId, 4, 3);
            tlpConfig.Controls.Add(this.coudFillByte, 1, 3);
            tlpConfig.Controls.Add(lblFuncRespId, 3, 3);
            tlpConfig.Controls.Add(lblP2, 0, 1);
            tlpConfig.Controls.Add(this.cocbFillFlag, 0, 3);
            tlpConfig.Controls.Add(lblFuncReqId, 3, 2);
            tlpConfig.Controls.Add(lblReqId, 3, 0);
            tlpConfig.Controls.Add(lblRespId, 3, 1);
            tlpConfig.Controls.Add(lblP3Unit, 2, 2);
            tlpConfig.Controls.Add(lblP2Unit, 2, 1);
            tlpConfig.Dock = DockStyle.Fill;
            tlpConfig.Location = new Point(10, 21);
            tlpConfig.Name = StringTable.aho(-1570936763);
            tlpConfig.RowCount = 4;
            tlpConfig.RowStyles.Add(new RowStyle());
            tlpConfig.RowStyles.Add(new RowStyle());
            tlpConfig.RowStyles.Add(new RowStyle());
            tlpConfig.RowStyles.Add(new RowStyle());
            tlpConfig.Size = new Size(590, 112);
            tlpConfig.TabIndex = 0;
            //
            // cotbUDSBaudrate
            //
            this.cotbUDSBaudrate.AutoSize = true;
            this.cotbUDSBaudrate.Location = new Point(80, 5);
            this.cotbUDSBaudrate.Margin = new Padding(3, 5, 3, 0);
            this.cotbUDSBaudrate.Name = StringTable.aho(-1570936719);
            this.cotbUDSBaudrate.Size = new Size(0, 13);
            this.cotbUDSBaudrate.TabIndex = 1;
            //
            // cocbUDSReqExt29
            //
            this.cocbUDSReqExt29.AutoSize = true;
            this.cocbUDSReqExt29.Location = new Point(434, 5);
            this.cocbUDSReqExt29.Margin = new Padding(3, 5, 3, 3);
            this.cocbUDSReqExt29.Name = StringTable.aho(-1570936721);
            this.cocbUDSReqExt29.Size = new Size(74, 17);
            this.cocbUDSReqExt29.TabIndex = 4;
            this.cocbUDSReqExt29.Text = StringTable.aho(-1570934885);
            this.cocbUDSReqExt29.UseVisualStyleBackColor = true;
            this.cocbUDSReqExt29.CheckedChanged += new EventHandler(this.onConfigChanged);
            //
            // cocbUDSRespExt29
            //
            this.cocbUDSRespExt29.AutoSize = true;
            this.cocbUDSRespExt29.Location = new Point(434, 33);
            this.cocbUDSRespExt29.Margin = new Padding(3, 5, 3, 3);
            this.cocbUDSRespExt29.Name = StringTable.aho(-1570934900);
            this.cocbUDSRespExt29.Size = new Size(74, 17);
            this.cocbUDSRespExt29.TabIndex = 10;
            this.cocbUDSRespExt29.Text = StringTable.aho(-1570934885);
            this.cocbUDSRespExt29.UseVisualStyleBackColor = true;
            this.cocbUDSRespExt29.CheckedChanged += new EventHandler(this.onConfigChanged);
            //
            // cocbUDSFuncExt29
            //
            this.cocbUDSFuncExt29.AutoSize = true;
            this.cocbUDSFuncExt29.Location = new Point(434, 61);
            this.cocbUDSFuncExt29.Margin = new Padding(3, 5, 3, 3);
            this.cocbUDSFuncExt29.Name = StringTable.aho(-1570934873);
            this.cocbUDSFuncExt29.Size = new Size(74, 17);
            this.cocbUDSFuncExt29.TabIndex = 16;
            this.cocbUDSFuncExt29.Text = StringTable.aho(-1570934885);
            this.cocbUDSFuncExt29.UseVisualStyleBackColor = true;
            this.cocbUDSFuncExt29.Visible = false;
            //
            // cocbUDSFuncRespExt29
            //
            this.cocbUDSFuncRespExt29.AutoSize = true;
            this.cocbUDSFuncRespExt29.Location = new Point(434, 89);
            this.cocbUDSFuncRespExt29.Margin = new Padding(3, 5, 3, 3);
            this.cocbUDSFuncRespExt29.Name = StringTable.aho(-1570934829);
            this.cocbUDSFuncRespExt29.Size = new Size(74, 17);
            this.cocbUDSFuncRespExt29.TabIndex = 21;
            this.cocbUDSFuncRespExt29.Text = StringTable.aho(-1570934885);
            this.cocbUDSFuncRespExt29.UseVisualStyleBackColor = true;
            this.cocbUDSFuncRespExt29.Visible = false;
            //
            // couDUDSP2Timeout
            //
            this.couDUDSP2Timeout.Location = new Point(80, 31);
            this.couDUDSP2Timeout.Name = StringTable.aho(-1570934834);
            this.couDUDSP2Timeout.Size = new Size(85, 22);
            this.couDUDSP2Timeout.TabIndex = 6;
            this.couDUDSP2Timeout.ValueChanged += new EventHandler(this.onConfigChanged);
            //
            // couDUDSP3Timeout
            //
            this.couDUDSP3Timeout.Location = new Point(80, 59);
            this.couDUDSP3Timeout.Name = StringTable.aho(-1570934788);
            this.couDUDSP3Timeout.Size = new Size(85, 22);
            this.couDUDSP3Timeout.TabIndex = 12;
            this.couDUDSP3Timeout.ValueChanged += new EventHandler(this.onConfigChanged);
            //
            // coudUDSReqId
            //
            this.coudUDSReqId.Hexadecimal = true;
            this.coudUDSReqId.Location = new Point(343, 3);
            this.coudUDSReqId.Name = StringTable.aho(-1570934806);
            this.coudUDSReqId.Size = new Size(85, 22);
            this.coudUDSReqId.TabIndex = 3;
            this.coudUDSReqId.ValueChanged += new EventHandler(this.onConfigChanged);
            //
            // coudUDSRespId
            //
            this.coudUDSRespId.Hexadecimal = true;
            this.coudUDSRespId.Location = new Point(343, 31);
            this.coudUDSRespId.Name = StringTable.aho(-1570935033);
            this.coudUDSRespId.Size = new Size(85, 22);
            this.coudUDSRespId.TabIndex = 9;
            this.coudUDSRespId.ValueChanged += new EventHandler(this.onConfigChanged);
            //
            // coudUDSFuncId
            //
            this.coudUDSFuncId.Hexadecimal = true;
            this.coudUDSFuncId.Location = new Point(343, 59);
            this.coudUDSFuncId.Name = StringTable.aho(-1570934989);
            this.coudUDSFuncId.Size = new Size(85, 22);
            this.coudUDSFuncId.TabIndex = 15;
            this.coudUDSFuncId.Visible = false;
            //
            // coudUDSFuncRespId
            //
            this.coudUDSFuncRespId.Hexadecimal = true;
            this.coudUDSFuncRespId.Location = new Point(343, 87);
            this.coudUDSFuncRespId.Name = StringTable.aho(-1570935008);
            this.coudUDSFuncRespId.Size = new Size(85, 22);
            this.coudUDSFuncRespId.TabIndex = 20;
            this.coudUDSFuncRespId.Visible = false;
            //
            // coudFillByte
            //
            this.coudFillByte.Hexadecimal = true;
            this.coudFillByte.Location = new Point(80, 87);
            this.coudFillByte.Name = StringTable.aho(-1570934948);
            this.coudFillByte.Size = new Size(54, 22);
            this.coudFillByte.TabIndex = 18;
            this.coudFillByte.ValueChanged += new EventHandler(this.onConfigChanged);
            //
            // cocbFillFlag
            //
            this.cocbFillFlag.AutoSize = true;
            this.cocbFillFlag.Location = new Point(3, 89);
            this.cocbFillFlag.Margin = new Padding(3, 5, 3, 3);
            this.cocbFillFlag.Name = StringTable.aho(-1570934923);
            this.cocbFillFlag.Size = new Size(71, 17);
            this.cocbFillFlag.TabIndex = 17;
            this.cocbFillFlag.Text = StringTable.aho(-1570934944);
            this.cocbFillFlag.UseVisualStyleBackColor = true;
            this.cocbFillFlag.CheckedChanged += new EventHandler(this.onConfigChanged);
            //
            // lblP3Unit
            //
            lblP3Unit.AutoSize = true;
            lblP3Unit.Location = new Point(171, 61);
            lblP3Unit.Margin = new Padding(3, 5, 3, 0);
            lblP3Unit.Name = StringTable.aho(-1570935137);
            lblP3Unit.Size = new Size(21, 13);
            lblP3Unit.TabIndex = 13;
            lblP3Unit.Text = StringTable.aho(-1570935167);
            //
            // lblP2Unit
            //
            lblP2Unit.AutoSize = true;
            lblP2Unit.Location = new Point(171, 33);
            lblP2Unit.Margin = new Padding(3, 5, 3, 0);
            lblP2Unit.Name = StringTable.aho(-1570935160);
            lblP2Unit.Size = new Size(21, 13);
            lblP2Unit.TabIndex = 7;
            lblP2Unit.Text = StringTable.aho(-1570935167);
            //
            // gropbUDSCfg
            //
            this.gropbUDSCfg.AutoSize = true;
            this.gropbUDSCfg.Controls.Add(tlpConfig);
            this.gropbUDSCfg.Dock = DockStyle.Top;
            this.gropbUDSCfg.Location = new Point(6, 80);
            this.gropbUDSCfg.Name = StringTable.aho(-1570935110);
            this.gropbUDSCfg.Padding = new Padding(10, 6, 10, 3);
            this.gropbUDSCfg.Size = new Size(610, 136);
            this.gropbUDSCfg.TabIndex = 1;
            this.gropbUDSCfg.TabStop = false;
            this.gropbUDSCfg.Text = StringTable.aho(-1570935081);
            //
            // cotUDSTimer
            //
            this.cotUDSTimer.Interval = 50;
            this.cotUDSTimer.Tick += new EventHandler(this.onTimerTick);
            //
            // cotclTab
            //
            this.cotclTab.Controls.Add(this.cotpUDS);
            this.cotclTab.Controls.Add(this.cotpDTC);
            this.cotclTab.Controls.Add(this.cocPageClient);
            this.cotclTab.Dock = DockStyle.Fill;
            this.cotclTab.Location = new Point(6, 6);
            this.cotclTab.Margin = new Padding(0, 0, 0, 0);
            this.cotclTab.Name = StringTable.aho(-1570950493);
            this.cotclTab.Padding = new Point(0, 0);
            this.cotclTab.SelectedIndex = 0;
            this.cotclTab.Size = new Size(630, 449);
            this.cotclTab.TabIndex = 1;
            this.cotclTab.SelectedIndexChanged += new EventHandler(this.onTabChanged);
            //
            // cotpUDS
            //
            this.cotpUDS.AutoScroll = true;
            this.cotpUDS.Controls.Add(grpbServices);
            this.cotpUDS.Controls.Add(this.gropbUDSCfg);
            this.cotpUDS.Controls.Add(grpbVariant);
            this.cotpUDS.Location = new Point(4, 22);
            this.cotpUDS.Name = StringTable.aho(-1570935098);
            this.cotpUDS.Padding = new Padding(6);
            this.cotpUDS.Size = new Size(622, 423);
            this.cotpUDS.TabIndex = 0;
            this.cotpUDS.Text = StringTable.aho(-1570935049);
            this.cotpUDS.UseVisualStyleBackColor = true;
            //
            // cotpDTC
            //
            this.cotpDTC.Controls.Add(tlpDTC);
            this.cotpDTC.Location = new Point(4, 22);
            this.cotpDTC.Name = StringTable.aho(-1570935069);
            this.cotpDTC.Padding = new Padding(6);
            this.cotpDTC.Size = new Size(622, 423);
            this.cotpDTC.TabIndex = 1;
            this.cotpDTC.Text = StringTable.aho(-1570932747);
            this.cotpDTC.UseVisualStyleBackColor = true;
            //
            // cocPageClient
            //
            this.cocPageClient.Location = new Point(4, 22);
            this.cocPageClient.Name = StringTable.aho(-1570935274);
            this.cocPageClient.Size = new Size(622, 423);
            this.cocPageClient.TabIndex = 2;
            this.cocPageClient.Text = StringTable.aho(-1570935290);
            this.cocPageClient.UseVisualStyleBackColor = true;
            //
            // DocOnline
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(642, 461);
            this.CloseButtonVisible = false;
            this.Controls.Add(this.cotclTab);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
            this.Font = new Font(StringTable.aho(-1570935288), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = StringTable.aho(-1570935251);
            this.Padding = new Padding(6);
            this.Text = StringTable.aho(-1570935203);
            grpbVariant.ResumeLayout(false);
            grpbVariant.PerformLayout();
            tlpVariant.ResumeLayout(false);
            tlpVariant.PerformLayout();
            grpbServices.ResumeLayout(false);
            grpbServices.PerformLayout();
            tlpServices.ResumeLayout(false);
            tlpServices.PerformLayout();
            tlpDTC.ResumeLayout(false);
            tlpDTC.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cocData)).EndInit();
            this.cocmsDTC.ResumeLayout(false);
            tlpConfig.ResumeLayout(false);
            tlpConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.couDUDSP2Timeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.couDUDSP3Timeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSReqId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSRespId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSFuncId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudUDSFuncRespId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.coudFillByte)).EndInit();
            this.gropbUDSCfg.ResumeLayout(false);
            this.gropbUDSCfg.PerformLayout();
            this.cotclTab.ResumeLayout(false);
            this.cotpUDS.ResumeLayout(false);
            this.cotpUDS.PerformLayout();
            this.cotpDTC.ResumeLayout(false);
            this.cotpDTC.PerformLayout();
            this.ResumeLayout(false);
        }

        sealed partial class IdentifierRow : IDataGridViewRowData, IDataGridViewRowDataChecked
        {
            /// <summary>
            /// The client passed in at construction. Columns 2 and 3 read responses from it, so
            /// rows must be rebuilt whenever the form's client changes.
            /// </summary>
            readonly UDSClient udsClient;
            /// <summary>
            /// The identifier record this row shows. toggleCheckeds passes it to the client's
            /// addIdentifier and removeIdentifier.
            /// </summary>
            internal readonly IdentifierRecord identifier;
            /// <summary>
            /// Read through IsChecked. toggleCheckeds flips it with SetChecked.
            /// </summary>
            bool isChecked;

            /// <summary>
            /// On the CAN path the client can still be null when rows are first built in
            /// updateProtocols. Connect builds the rows again after creating the client.
            /// </summary>
            public IdentifierRow(UDSClient client, IdentifierRecord identifier)
            {
                this.udsClient = client;
                this.identifier = identifier;
            }
            public bool IsChecked { get { return isChecked; } }
            /// <summary>
            /// Columns outside 0..5 leave strRet unchanged.
            /// </summary>
            public void getText(int nCol, ref string strRet)
            {
                // Columns 4 and 5 pass this check but match no case below, so they also leave
                // strRet unchanged.
                if (nCol < 0 || nCol > 5) return;
                UDSClient.IdentifierRequest response;
                switch (nCol)
                {
                    case 0:
                        // Six hex digits, e.g. 0xF190 gives "00F190".
                        strRet = identifier.Identifier.ToString("X6");
                        break;
                    case 1:
                        strRet = identifier.Name;
                        break;
                    case 2:// Value
                        strRet = string.Empty;
                        // Yields an empty value until the client holds a response for this
                        // identifier.
                        response = udsClient.getResponse(identifier.Identifier);
                        if (response != null)
                        {
                            StringBuilder value = new StringBuilder();
                            // Parameters without a value are skipped. The rest are joined with
                            // ';', each followed by its unit after two spaces, e.g. "12.5  V;3".
                            foreach (ParamDataInfo tab in identifier.ResponseParamInfo)
                            {
                                if (tab.Value != null)
                                {
                                    value.Append(tab.toStringValue());
                                    if (!String.IsNullOrEmpty(tab.Unit))
                                        value.Append("  " + tab.Unit);
                                    value.Append(';');
                                }
                            }
                            // Drops the ';' that follows the last parameter with a value.
                            if (value.Length > 0)
                                value.Remove(value.Length - 1, 1);
                            strRet = value.ToString();
                        }
                        break;
                    case 3:// last
                        // Seconds are computed from the difference of Environment.TickCount
                        // values, both in milliseconds.
                        response = udsClient.getResponse(identifier.Identifier);
                        // Seconds since the last update with two decimals, e.g. 1234 ms gives
                        // "1.23". Empty before any response.
                        strRet = response?.LastResponse == null ? String.Empty : string.Format("{0:0.00}", (Environment.TickCount - response.LastUpdate) / 1000.0);
                        break;
                }
            }
        }

        /// <summary>
        /// Compares rows by the same display strings the grid shows. Values in the value column
        /// therefore sort as text, e.g. "10" before "9".
        /// </summary>
        sealed class IdentifierRowComparer : IComparer<IdentifierRow>
        {
            DataGridView dgv;
            SortOrder sortOrder;
            int col = -1;
            internal IdentifierRowComparer(DataGridView dgv)
            {
                this.dgv = dgv;
            }

            /// <summary>
            /// Orders by the text of the sort column. Ties in other columns fall back to the ID
            /// column, and Descending flips the sign.
            /// </summary>
            public int Compare(IdentifierRow a, IdentifierRow b)
            {
                // The same instance compares equal without any text lookup.
                if (a == b) return 0;
                string sA = null, sB = null;
                a.getText(col, ref sA);
                b.getText(col, ref sB);
                // string.CompareTo is culture-sensitive, so the order follows the current
                // culture's text rules.
                int nResult = sA.CompareTo(sB);
                if (col != 0 && nResult == 0)
                {
                    string sZero1 = null, sZero2 = null;
                    a.getText(0, ref sZero1);
                    b.getText(0, ref sZero2);
                    nResult = sZero1.CompareTo(sZero2);
                }
                if (sortOrder == SortOrder.Descending)
                    nResult = nResult < 0 ? 1 : nResult > 0 ? -1 : 0;
                return nResult;
            }
        }
    }
}
