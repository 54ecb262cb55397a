/*
 * A dialog that runs a PRM file's compile-and-execute against a data file over a chosen CAN
 * provider, optionally with a simulator process, and shows the run's messages in colour. The user
 * picks the PRM and data files, provider, byte order and arguments, and these choices are saved to
 * application settings. initGUI recomputes which controls are enabled after every change.
 * OnStartClick gathers the choices and starts compileAndExecuteAsync on a background task. That
 * method restores the GUI on the UI thread when it finishes. _Prm holds the opened file, and
 * _CancelEvent is non-null while a run is active.
 */
using bravelia;
using bravelia.Comm.CAN;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.Diagnose.PRM;
using System.Threading.Tasks;

namespace ASAP2Demo {
   internal sealed class PrmFlashDlg: DialogForm {
    #region Fields
    /// <summary>
    /// Last PRM file opened by openPrmFile; null until one opens, and initGUI then treats the mode
    /// as unset, so flashing stays disabled.
    /// </summary>
    private PRMFile _Prm;
    /// <summary>
    /// Task of the running flash; set in OnStartClick and cleared only by the completion callback
    /// that compileAndExecuteAsync posts to the UI thread, so OnFormClosing can tell a run is
    /// active.
    /// </summary>
    private Task _CancelEvent;
    /// <summary>
    /// Reset to false at each start and set by OnCancelClick.
    /// </summary>
    private bool _Canceled;
    /// <summary>
    /// Set by any edit of tbcArgs after the dialog is shown; makes OnStartClick reopen the PRM file
    /// before the next run.
    /// </summary>
    private bool _ArgsChanged;
    private IContainer components;
    private TableLayoutPanel tableLayoutPanel;
    private TextBox tbcPrmFolder;
    private TextBox tbcDataFolder;
    private ComboBox cmbCAN;
    private Button btnFlash;
    private ExRichTextbox rtbResult;
    private ProgressBar progress1;
    private Label lblProgress;
    private Button btnSelect;
    private Button btnCancel;
    private Button btnEditPrm;
    private ToolTip toolTipFile;
    private CheckBox chkOnSim;
    private Button btnDataSel;
    private ExTextBox tbcArgs;
    private ComboBox cmbByte;
    #endregion
    #region Constructors

    public PrmFlashDlg() {
        InitializeComponent();

        rtbResult.Padding = new Padding(6);
        rtbResult.Font = AppBase.Extensions.getMonospcedFont(8);
        // Set here and at each start only, so a run's messages stay after initGUI.
        rtbResult.Text = StringTable.aho(-1570959349);
        btnEditPrm.Image = AppBase.Properties.Resources.Edit;
        btnEditPrm.ImageAlign = ContentAlignment.MiddleCenter;
        btnCancel.Visible = false;
        cmbCAN.Items.Add("None");
        // "None" is item 0 and is a plain string, so casting it to CANProviderConfiguration yields
        // null and the run gets no provider; activated providers follow from index 1.
        cmbCAN.Items.AddRange(Properties.Settings.Default.CANProviders.Where(x => x.State == ProviderState.Activated).ToArray());
        chkOnSim.Checked = Properties.Settings.Default.PRMonSim;
        // Item order fixes the mapping used in OnStartClick: index 0 is MSB_LAST and index 1 is
        // MSB_FIRST, and the saved setting stores that index.
        cmbByte.Items.AddRange(new string[]{EnumDescConverter.GetDescription(BYTEORDER_TYPE.MSB_LAST),
                EnumDescConverter.GetDescription(BYTEORDER_TYPE.MSB_FIRST)});
        cmbByte.SelectedIndex=(int)Properties.Settings.Default.PRMByteOrder;
        tbcArgs.Text = Properties.Settings.Default.PRMArgs;
        tbcArgs.PromptText = Properties.Resources.strPRMArguments;
        toolTipFile.SetToolTip(cmbCAN, Properties.Resources.strPRMCAN);
        toolTipFile.SetToolTip(btnSelect, Properties.Resources.strPRMSelect);
        toolTipFile.SetToolTip(btnDataSel, Properties.Resources.strPRMDataSelect);
    }
    #endregion
    #region Protected
    protected override void OnShown(EventArgs e) {
        base.OnShown(e);
        // Index 1 is the first activated provider; setting SelectedIndex fires OnSelChanged, which
        // calls initGUI.
        if(cmbCAN.Items.Count>1) {
            cmbCAN.SelectedIndex = 1;
        } else {
            cmbCAN.SelectedIndex = 0;
            MessageBox.Show(this,Properties.Resources.strPRMWarnCAN,Text,MessageBoxButtons.OK,MessageBoxIcon.Warning);
        }
        if(File.Exists(Properties.Settings.Default.PRMPath)) {
            openPrmFile(Properties.Settings.Default.PRMPath);
            tbcPrmFolder.Text = Properties.Settings.Default.PRMPath;
            tbcPrmFolder.SelectionStart = tbcPrmFolder.Text.Length;
        }
        if(File.Exists(Properties.Settings.Default.PRMDataPath)) {
            tbcDataFolder.Text = Properties.Settings.Default.PRMDataPath;
        }
        initGUI();
        // Subscribed only after the saved arguments were restored in the constructor, so loading
        // them does not mark the arguments as changed.
        tbcArgs.TextChanged += new System.EventHandler(OnArgsChanged);
    }
    protected override void OnFormClosing(FormClosingEventArgs e) {
        base.OnFormClosing(e);
        // While a run is active the close is refused and the settings are not written.
        if(_CancelEvent!=null) {
            e.Cancel=true;
            return;
        }
        Properties.Settings.Default.PRMByteOrder = (byte)cmbByte.SelectedIndex;
        Properties.Settings.Default.PRMArgs = tbcArgs.Text;
        Properties.Settings.Default.PRMonSim = chkOnSim.Checked;
    }
    protected override void Dispose(bool disposing) {
        if(disposing&&components!=null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
    #region Private
    #region Methods

    /// <summary>
    /// Initializes the gui.
    /// </summary>
    private void initGUI() {
        // The edit button depends only on a path being shown, not on whether the file parsed.
        btnEditPrm.Enabled = !string.IsNullOrEmpty(tbcPrmFolder.Text);
        // SelectedItem is non-null for "None" too, so a run without a provider is allowed; with
        // _Prm null the lifted comparison is false and the button stays disabled.
        btnFlash.Enabled = cmbCAN.SelectedItem!=null&&_Prm?.Mode>Mode.None&&!string.IsNullOrEmpty(tbcDataFolder.Text);
        cmbByte.Enabled = _Prm?.Mode==Mode.MCD;
        // The simulator option needs PowerUp mode; for ETASProvider it also needs HardwareType 1,
        // and for any other provider or "None" it is disabled.
        switch((cmbCAN.SelectedItem as CANProviderConfiguration)?.AssemblyName) {
            case "PCANProvider": chkOnSim.Enabled = _Prm?.Mode==Mode.PowerUp; break;
            case "ETASProvider": chkOnSim.Enabled = _Prm?.Mode==Mode.PowerUp&&((cmbCAN.SelectedItem as CANProviderConfiguration).Configuration.HardwareType==1); break;
            default: chkOnSim.Enabled = false; break;
        }
    }
    /// <summary>
    /// Opens the PRM file.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    private bool openPrmFile(string fileName) {
        try {
            if(File.Exists(fileName)) {
                _Prm = PRMFile.open(fileName);
                Properties.Settings.Default.PRMPath = tbcPrmFolder.Text = fileName;
                tbcPrmFolder.SelectionStart = fileName.Length;
            }
            return true;
        } catch(Exception ex) {
            MessageBox.Show(this,ex.Message,Text,MessageBoxButtons.OK,MessageBoxIcon.Error);
            return false;
        } finally {
            initGUI();
        }
    }
    /// <summary>
    /// Opens the PRM file click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnOpenPRMClick(object sender,EventArgs e) {
        OpenFileDialog dlg = ApplicationPaths.getOpenFileDlg();
        ApplicationPaths.initOpenDlg(dlg,toolTipFile.GetToolTip(btnSelect),
                 Properties.Settings.Default.PRMPath,Properties.Resources.strPRMFileFilter);
        if(DialogResult.OK==dlg.ShowDialog(this))
            openPrmFile(dlg.FileName);
    }
    /// <summary>
    /// Edits the PRM click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnEditPRMClick(object sender,EventArgs e) {
        // Relies on _Prm being set. When the editor closes with OK, the file is reopened from its
        // source path so _Prm reflects the edits.
        System.Collections.Generic.List<string> cmds = _Prm.GetCommands();
        using(var dlg = new PrmEditDlg(_Prm.SourceFile,cmds)) {
            if(DialogResult.OK==dlg.ShowDialog(this)) openPrmFile(_Prm.SourceFile);
        }
    }
    /// <summary>
    /// Opens the data file click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnOpenDataClick(object sender,EventArgs e) {
        OpenFileDialog dlg = ApplicationPaths.getOpenFileDlg();
        ApplicationPaths.initOpenDlg(dlg,toolTipFile.GetToolTip(btnDataSel),
                Properties.Settings.Default.PRMPath,bravelia.ASAP2.Properties.Resources.strDataFileFilter);
        if(DialogResult.OK==dlg.ShowDialog(this)) {
            Properties.Settings.Default.PRMDataPath = tbcDataFolder.Text = dlg.FileName;
            tbcDataFolder.SelectionStart = dlg.FileName.Length;
            initGUI();
        }
    }
    /// <summary>
    /// Handle messages.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnPrmMessage(object sender,bravelia.Diagnose.PRM.MsgEventArgs e) {
        // Messages can arrive from the background run, so the append is posted to the UI thread;
        // Error is red, Help blue, Warning orange, anything else black.
        BeginInvoke(new Action(() => {
            switch(e.Type) {
                case MsgEventArgs.MsgType.Error:
                    rtbResult.AppendText(e.Message,System.Drawing.Color.Red);
                    break;
                case MsgEventArgs.MsgType.Help:
                    rtbResult.AppendText(e.Message,System.Drawing.Color.Blue);
                    break;
                case MsgEventArgs.MsgType.Warning:
                    rtbResult.AppendText(e.Message,System.Drawing.Color.Orange);
                    break;
                default:
                    rtbResult.AppendText(e.Message,System.Drawing.Color.Black);
                    break;
            }
        }));
    }

    /// <summary>
    /// Runs on a thread-pool task and blocks for the whole run. A simulator process is started only
    /// when a provider is given and onSim is set. The message handler is attached only for the
    /// duration of the run.
    /// </summary>
    private void compileAndExecuteAsync(CANProviderConfiguration cnf,string args,string text,BYTEORDER_TYPE byteOrder,bool onSim) {
        Process process = null;
        try {
            if(cnf !=null&&onSim) {
                process = cnf.getSimulator();
            }
            _Prm.OnMessage+=OnPrmMessage;
            // A null cnf (the "None" entry) passes a null provider; result true appends a
            // Help-coloured completion message.
            _Prm.compileAndExecute(cnf?.Provider,args,out bool result,text,byteOrder);
            if(result) {
                OnPrmMessage(this,new MsgEventArgs(StringTable.aho(-1570959309),MsgEventArgs.MsgType.Help,true));
            }
        } finally {
            // Exceptions from killing the simulator are swallowed so that unsubscribing and the
            // GUI restore below still run.
            if(onSim) {
                try {
                    process?.Kill();
                } catch { } finally {
                    process?.Dispose();
                }
            }
            _Prm.OnMessage-=OnPrmMessage;
            // Clearing _CancelEvent here, on the UI thread, is what allows the form to close
            // again.
            BeginInvoke(new Action(()=> {
                _CancelEvent=null;
                btnCancel.Visible=false;
                btnSelect.Enabled=getButton(ButtonsType.OK).Enabled=true;
                initGUI();
            }));
        }
    }
    #endregion
    #region Eventhandler
    /// <summary>
    /// Starts the click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnStartClick(object sender,EventArgs e) {
        // Reopens the PRM file from the shown path so the run uses a freshly opened PRMFile once
        // the arguments were edited.
        if(_ArgsChanged) {
            _ArgsChanged=false;
            openPrmFile(tbcPrmFolder.Text);
        }
        CANProviderConfiguration cnf = cmbCAN.SelectedItem as CANProviderConfiguration;
        // When the PRM's baud rate differs from the provider's, the user may switch the provider
        // to the PRM's rate (cast through int to CANBaudrate) and reconfigure it; answering No
        // keeps the provider's rate.
        if(cnf!=null && _Prm.Cnf.Baudrate!=(uint)cnf.Configuration.Baudrate) {
            CANBaudrate newBR = (CANBaudrate)(int)_Prm.Cnf.Baudrate;
            string msg = StringTable.aho(-1570959277)+EnumDescConverter.GetDescription(newBR)+StringTable.aho(-1570959287);
            if(DialogResult.Yes == MessageBox.Show(this,msg,Text,MessageBoxButtons.YesNo,MessageBoxIcon.Question)) {
                cnf.Configuration.Baudrate = newBR;
                cnf.reConfigure(true,this);
            }
        }
        // The licence check applies only to hardware runs with a provider; a simulator run or
        // "None" skips it, and failing it returns before any GUI change.
        if(cnf!=null && !chkOnSim.Checked) {
            if(!AppBase.Licensing.LV.isL<License>(this,Properties.Resources.ResourceManager,nameof(License.ECUProgramming))) return;
        }
        //Disable gui
        btnFlash.Enabled=getButton(ButtonsType.OK).Enabled=btnSelect.Enabled=false;
        rtbResult.Text=StringTable.aho(-1570959349);
        lblProgress.Enabled=progress1.Enabled=true;
        lblProgress.Text=StringTable.aho(-1570957430);
        progress1.Value = 0;
        _Canceled = false;
        btnCancel.Visible = !_Canceled;
        // Example: index 1 selected gives MSB_FIRST.
        BYTEORDER_TYPE byteOrder = cmbByte.SelectedIndex==0?BYTEORDER_TYPE.MSB_LAST:BYTEORDER_TYPE.MSB_FIRST;
        _CancelEvent=Task.Factory.StartNew(()=>compileAndExecuteAsync(cnf,tbcArgs.Text,tbcDataFolder.Text,byteOrder,chkOnSim.Checked));
    }
    /// <summary>
    /// Cancel click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnCancelClick(object sender,EventArgs e) {
        // Only requests cancellation from the PRM file; the GUI is restored when
        // compileAndExecuteAsync finishes.
        _Canceled=true;
        _Prm?.Cancel();
    }
    /// <summary>
    /// Change selection event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnSelChanged(object sender,EventArgs e) {
        // Raised by cmbCAN, so provider changes re-evaluate the Flash and simulator controls.
        initGUI();
    }
    /// <summary>
    /// On args changed click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnArgsChanged(object sender,EventArgs e) {
        _ArgsChanged=true;
    }
    #endregion
    #endregion
    #region Windows Form Designer generated code
    /// <summary>
    /// Designer layout: a 6-column, 7-row table where column 3 and row 5 stretch. It also wires the
    /// button clicks and cmbCAN's SelectedIndexChanged to the handlers above.
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        btnDataSel = new System.Windows.Forms.Button();
        btnSelect = new System.Windows.Forms.Button();
        lblProgress = new System.Windows.Forms.Label();
        tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        tbcPrmFolder = new System.Windows.Forms.TextBox();
        tbcDataFolder = new System.Windows.Forms.TextBox();
        cmbCAN = new System.Windows.Forms.ComboBox();
        btnFlash = new System.Windows.Forms.Button();
        rtbResult = new AppBase.ExRichTextbox();
        progress1 = new System.Windows.Forms.ProgressBar();
        btnCancel = new System.Windows.Forms.Button();
        btnEditPrm = new System.Windows.Forms.Button();
        chkOnSim = new System.Windows.Forms.CheckBox();
        tbcArgs = new AppBase.ExTextBox();
        cmbByte = new System.Windows.Forms.ComboBox();
        toolTipFile = new System.Windows.Forms.ToolTip(components);
        System.Windows.Forms.Label lblPrmFile = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblDataFile = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblCAN = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblArgs = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblByteOrder = new System.Windows.Forms.Label();
        tableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // lblPrmFile
        // 
        lblPrmFile.AutoSize = true;
        lblPrmFile.Location = new System.Drawing.Point(13, 15);
        lblPrmFile.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        lblPrmFile.Name = StringTable.aho(-1570957391);
        lblPrmFile.Size = new System.Drawing.Size(52, 13);
        lblPrmFile.TabIndex = 0;
        lblPrmFile.Text = StringTable.aho(-1570957404);
        // 
        // lblDataFile
        // 
        lblDataFile.AutoSize = true;
        lblDataFile.Location = new System.Drawing.Point(13, 47);
        lblDataFile.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        lblDataFile.Name = StringTable.aho(-1570957356);
        lblDataFile.Size = new System.Drawing.Size(53, 13);
        lblDataFile.TabIndex = 4;
        lblDataFile.Text = StringTable.aho(-1570957369);
        // 
        // lblCAN
        // 
        lblCAN.AutoSize = true;
        lblCAN.Location = new System.Drawing.Point(13, 107);
        lblCAN.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        lblCAN.Name = StringTable.aho(-1570957322);
        lblCAN.Size = new System.Drawing.Size(29, 13);
        lblCAN.TabIndex = 11;
        lblCAN.Text = StringTable.aho(-1570957319);
        // 
        // lblArgs
        // 
        lblArgs.AutoSize = true;
        lblArgs.Location = new System.Drawing.Point(293, 79);
        lblArgs.Margin = new System.Windows.Forms.Padding(13, 5, 3, 0);
        lblArgs.Name = StringTable.aho(-1570957330);
        lblArgs.Size = new System.Drawing.Size(66, 13);
        lblArgs.TabIndex = 9;
        lblArgs.Text = StringTable.aho(-1570957551);
        // 
        // lblByteOrder
        // 
        lblByteOrder.AutoSize = true;
        lblByteOrder.Location = new System.Drawing.Point(13, 79);
        lblByteOrder.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        lblByteOrder.Name = StringTable.aho(-1570957568);
        lblByteOrder.Size = new System.Drawing.Size(62, 13);
        lblByteOrder.TabIndex = 7;
        lblByteOrder.Text = StringTable.aho(-1570957517);
        // 
        // btnDataSel
        // 
        btnDataSel.AutoSize = true;
        btnDataSel.Location = new System.Drawing.Point(585, 45);
        btnDataSel.Name = StringTable.aho(-1570957535);
        btnDataSel.Size = new System.Drawing.Size(26, 26);
        btnDataSel.TabIndex = 6;
        btnDataSel.Text = StringTable.aho(-1570948300);
        btnDataSel.UseVisualStyleBackColor = true;
        btnDataSel.Click += new System.EventHandler(OnOpenDataClick);
        // 
        // btnSelect
        // 
        btnSelect.AutoSize = true;
        btnSelect.Location = new System.Drawing.Point(585, 13);
        btnSelect.Name = StringTable.aho(-1570957485);
        btnSelect.Size = new System.Drawing.Size(26, 26);
        btnSelect.TabIndex = 3;
        btnSelect.Text = StringTable.aho(-1570948300);
        btnSelect.UseVisualStyleBackColor = true;
        btnSelect.Click += new System.EventHandler(OnOpenPRMClick);
        // 
        // lblProgress
        // 
        lblProgress.AutoSize = true;
        lblProgress.Dock = System.Windows.Forms.DockStyle.Right;
        lblProgress.Location = new System.Drawing.Point(87, 364);
        lblProgress.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        lblProgress.Name = StringTable.aho(-1570957498);
        lblProgress.Size = new System.Drawing.Size(0, 24);
        lblProgress.TabIndex = 17;
        // 
        // tableLayoutPanel
        // 
        tableLayoutPanel.ColumnCount = 6;
        tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel.Controls.Add(lblByteOrder, 0, 2);
        tableLayoutPanel.Controls.Add(lblPrmFile, 0, 0);
        tableLayoutPanel.Controls.Add(lblDataFile, 0, 1);
        tableLayoutPanel.Controls.Add(tbcPrmFolder, 1, 0);
        tableLayoutPanel.Controls.Add(tbcDataFolder, 1, 1);
        tableLayoutPanel.Controls.Add(lblCAN, 0, 3);
        tableLayoutPanel.Controls.Add(cmbCAN, 1, 3);
        tableLayoutPanel.Controls.Add(btnFlash, 0, 4);
        tableLayoutPanel.Controls.Add(rtbResult, 1, 4);
        tableLayoutPanel.Controls.Add(progress1, 1, 6);
        tableLayoutPanel.Controls.Add(lblProgress, 0, 6);
        tableLayoutPanel.Controls.Add(btnCancel, 0, 5);
        tableLayoutPanel.Controls.Add(btnSelect, 5, 0);
        tableLayoutPanel.Controls.Add(btnDataSel, 5, 1);
        tableLayoutPanel.Controls.Add(btnEditPrm, 4, 0);
        tableLayoutPanel.Controls.Add(chkOnSim, 2, 3);
        tableLayoutPanel.Controls.Add(tbcArgs, 3, 2);
        tableLayoutPanel.Controls.Add(lblArgs, 2, 2);
        tableLayoutPanel.Controls.Add(cmbByte, 1, 2);
        tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel.Name = StringTable.aho(-1570952693);
        tableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
        tableLayoutPanel.RowCount = 7;
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        tableLayoutPanel.Size = new System.Drawing.Size(624, 398);
        tableLayoutPanel.TabIndex = 0;
        // 
        // tbcPrmFolder
        // 
        tbcPrmFolder.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel.SetColumnSpan(tbcPrmFolder, 3);
        tbcPrmFolder.Dock = System.Windows.Forms.DockStyle.Top;
        tbcPrmFolder.Location = new System.Drawing.Point(93, 13);
        tbcPrmFolder.Name = StringTable.aho(-1570957496);
        tbcPrmFolder.ReadOnly = true;
        tbcPrmFolder.Size = new System.Drawing.Size(456, 22);
        tbcPrmFolder.TabIndex = 1;
        // 
        // tbcDataFolder
        // 
        tbcDataFolder.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel.SetColumnSpan(tbcDataFolder, 4);
        tbcDataFolder.Dock = System.Windows.Forms.DockStyle.Top;
        tbcDataFolder.Location = new System.Drawing.Point(93, 45);
        tbcDataFolder.Name = StringTable.aho(-1570957448);
        tbcDataFolder.ReadOnly = true;
        tbcDataFolder.Size = new System.Drawing.Size(486, 22);
        tbcDataFolder.TabIndex = 5;
        // 
        // cmbCAN
        // 
        cmbCAN.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        cmbCAN.FormattingEnabled = true;
        cmbCAN.Location = new System.Drawing.Point(93, 105);
        cmbCAN.Name = StringTable.aho(-1570957673);
        cmbCAN.Size = new System.Drawing.Size(184, 21);
        cmbCAN.TabIndex = 12;
        cmbCAN.SelectedIndexChanged += new System.EventHandler(OnSelChanged);
        // 
        // btnFlash
        // 
        btnFlash.AutoSize = true;
        btnFlash.Location = new System.Drawing.Point(13, 132);
        btnFlash.Name = StringTable.aho(-1570957690);
        btnFlash.Size = new System.Drawing.Size(74, 26);
        btnFlash.TabIndex = 14;
        btnFlash.Text = StringTable.aho(-1570957688);
        toolTipFile.SetToolTip(btnFlash, StringTable.aho(-1570957658));
        btnFlash.UseVisualStyleBackColor = true;
        btnFlash.Click += new System.EventHandler(OnStartClick);
        // 
        // rtbResult
        // 
        rtbResult.BackColor = System.Drawing.SystemColors.Info;
        rtbResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
        tableLayoutPanel.SetColumnSpan(rtbResult, 5);
        rtbResult.Dock = System.Windows.Forms.DockStyle.Fill;
        rtbResult.Location = new System.Drawing.Point(93, 132);
        rtbResult.Name = StringTable.aho(-1570957629);
        rtbResult.ReadOnly = true;
        tableLayoutPanel.SetRowSpan(rtbResult, 2);
        rtbResult.Size = new System.Drawing.Size(518, 224);
        rtbResult.TabIndex = 16;
        rtbResult.Text = string.Empty;
        rtbResult.WordWrap = false;
        // 
        // progress1
        // 
        tableLayoutPanel.SetColumnSpan(progress1, 5);
        progress1.Dock = System.Windows.Forms.DockStyle.Top;
        progress1.Location = new System.Drawing.Point(93, 362);
        progress1.Name = StringTable.aho(-1570957578);
        progress1.Size = new System.Drawing.Size(518, 23);
        progress1.TabIndex = 18;
        // 
        // btnCancel
        // 
        btnCancel.AutoSize = true;
        btnCancel.Location = new System.Drawing.Point(13, 164);
        btnCancel.Name = StringTable.aho(-1570957575);
        btnCancel.Size = new System.Drawing.Size(59, 26);
        btnCancel.TabIndex = 15;
        btnCancel.Text = StringTable.aho(-1570957591);
        toolTipFile.SetToolTip(btnCancel, StringTable.aho(-1570957797));
        btnCancel.UseVisualStyleBackColor = true;
        btnCancel.Click += new System.EventHandler(OnCancelClick);
        // 
        // btnEditPrm
        // 
        btnEditPrm.AutoSize = true;
        btnEditPrm.Location = new System.Drawing.Point(555, 13);
        btnEditPrm.Name = StringTable.aho(-1570957765);
        btnEditPrm.Size = new System.Drawing.Size(24, 23);
        btnEditPrm.TabIndex = 2;
        toolTipFile.SetToolTip(btnEditPrm, StringTable.aho(-1570957779));
        btnEditPrm.UseVisualStyleBackColor = true;
        btnEditPrm.Click += new System.EventHandler(OnEditPRMClick);
        // 
        // chkOnSim
        // 
        chkOnSim.AutoSize = true;
        tableLayoutPanel.SetColumnSpan(chkOnSim, 3);
        chkOnSim.Location = new System.Drawing.Point(293, 107);
        chkOnSim.Margin = new System.Windows.Forms.Padding(13, 5, 3, 3);
        chkOnSim.Name = StringTable.aho(-1570957755);
        chkOnSim.Size = new System.Drawing.Size(182, 17);
        chkOnSim.TabIndex = 13;
        chkOnSim.Text = StringTable.aho(-1570957709);
        chkOnSim.UseVisualStyleBackColor = true;
        // 
        // tbcArgs
        // 
        tbcArgs.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel.SetColumnSpan(tbcArgs, 3);
        tbcArgs.Dock = System.Windows.Forms.DockStyle.Top;
        tbcArgs.Location = new System.Drawing.Point(365, 77);
        tbcArgs.Name = StringTable.aho(-1570957923);
        tbcArgs.Size = new System.Drawing.Size(246, 22);
        tbcArgs.TabIndex = 10;
        // 
        // cmbByte
        // 
        cmbByte.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        cmbByte.FormattingEnabled = true;
        cmbByte.Location = new System.Drawing.Point(93, 77);
        cmbByte.Name = StringTable.aho(-1570957952);
        cmbByte.Size = new System.Drawing.Size(184, 21);
        cmbByte.TabIndex = 8;
        // 
        // PrmFlashDlg
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Buttons = ButtonsType.OK;
        ClientSize = new System.Drawing.Size(624, 441);
        Controls.Add(tableLayoutPanel);
        MaximizeBox = true;
        Name = StringTable.aho(-1570957891);
        ShowHeader = false;
        Controls.SetChildIndex(tableLayoutPanel, 0);
        tableLayoutPanel.ResumeLayout(false);
        tableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion
}
}
