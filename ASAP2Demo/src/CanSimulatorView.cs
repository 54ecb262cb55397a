/*
 * Provides a tab page for editing a tree of simulated CAN messages and their signals, with a
 * background loop that packs and sends the active signals. The root, message and signal nodes
 * carry the CANSimRoot, CANSimMsg and CANSimSignal objects in their Tag. Selecting a node fills
 * the message or signal editor, and edits there are written back into the tagged object. Most UI
 * changes to the model happen under accessLock's write lock, while RunWorker reads the model under
 * the read lock. The _uiUpdate flag makes change handlers return early while code is filling
 * controls. The public constructor loads the configuration from the common application data
 * folder, and Dispose saves it to the same file.
 */
using System;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.CAN;
using System.Linq;
using bravelia;
using System.ComponentModel;
using ASAP2Demo;
using System.IO;
using System.Drawing;
using System.Numerics;
using bravelia.Helpers;
using bravelia.VaMEditor;
using bravelia.Logging;
using Resources = ASAP2Demo.Properties.Resources;

sealed partial class CanSimulatorView : BackgroundTabPage
{
    /// <summary>
    /// Tree depths of the signal tree: the root, a message, a signal.
    /// </summary>
    enum TreeLevel
    {
        /// <summary>
        /// The values follow TreeNode.Level, which the code casts to this enum: 0 for the root, 1
        /// for a message, 2 for a signal.
        /// </summary>
        ROOT,
        MESSAGE,
        SIGNAL,
    }

    static readonly ILog _logger = LogManager.GetLogger(typeof(CanSimulatorView));

    /// <summary>
    /// Model shared between the UI thread and the send loop; it is never null after the public
    /// constructor, because a null load result is replaced by an empty root.
    /// </summary>
    readonly CANSimRoot _simRoot;

    /// <summary>
    /// True while code fills controls from the model; value-change handlers return early while it
    /// is set, so filling a control neither writes back into the model nor re-enters the handler.
    /// </summary>
    private bool _uiUpdate;

    private IContainer components;
    private GroupBox _ctlTreeGroup;
    internal ExTreeViewChecked signalTree;
    private GroupBox _ctlDetailsGroup;
    private Label _ctlStatus;
    private ImageList _ilCmds;
    private ToolTip _ttHelp;
    private GroupBox _ctlMeasurementGroup;
    private GroupBox _ctlMessageGroup;
    private ComboBox _ctlMsgSendCycle;
    private ContextMenuStrip _ctlContextMenu;
    private ToolStripMenuItem _ctlAddMeasurementMenu;
    private ToolStripMenuItem _ctlCopyMenu;
    private ToolStripMenuItem _ctlDelMeasurementMenu;
    private ToolStripMenuItem _ctlAddSignalMenu;
    private ExNumericUpDown _ctlLen;
    private ExNumericUpDown _ctlStartBit;
    private ExTextBox _ctlSignalName;
    private ExNumericUpDown _ctlMsgSelectID;
    private ExTextBox _ctlMsgName;
    private ComboBox _ctlDataType;
    private ComboBox _ctlSignalType;
    private ExTextBox _ctlSignalConstantValue;
    private ExComboBox _ctlEndianess;
    private CheckBox _ctlExtendedID;
    private ExTextBox _ctlSignalDefaultValue;
    private ExLabel _ctlHelp;
    private PictureBox pictureBox1;
    private ToolStripMenuItem _ctlExpandAll;
    private ToolStripSeparator _ctlSep;

    /// <summary>
    /// Builds the controls and fills the combo boxes; _uiUpdate stays true during setup so the
    /// change events raised by setting values are ignored.
    /// </summary>
    private CanSimulatorView()
    {
        InitializeComponent();
        _ctlHelp.Text = Resources.strCANSimulatorHelp;
        // The images are added in this order so that image indexes 0, 1 and 2 mean root, message
        // and signal, matching the indexes used when tree nodes are built.
        _ilCmds.Images.Add(Resources.ecu);
        _ilCmds.Images.Add(Resources.CAN16);
        _ilCmds.Images.Add(bravelia.VaMEditor.Properties.Resources.Measurement);
        pictureBox1.Image = bravelia.VaMEditor.Properties.Resources.Time;

        _ctlDelMeasurementMenu.Image = AppBase.Properties.Resources.DeleteHS;
        _ctlCopyMenu.Image = AppBase.Properties.Resources.Copy;
        _ctlAddSignalMenu.Image = bravelia.VaMEditor.Properties.Resources.Measurement; 
        _ctlAddMeasurementMenu.Image = Resources.CAN16;

        _uiUpdate = true;

        _ctlMsgName.MaxLength = _ctlSignalName.MaxLength = 256;

        // Minimum is assigned first and then copied into Value, so the length starts at 1 bit and
        // ranges from 1 to 512, and the start bit then ranges from 0 to 511.
        _ctlLen.Value = _ctlLen.Minimum = 1;
        _ctlLen.Maximum = 512;
        _ctlStartBit.Value = _ctlStartBit.Minimum = 0;
        _ctlStartBit.Maximum = _ctlLen.Maximum - 1;
        
        var items = EnumDescConverter.GetDescriptions<SendCycle>().ToList();
        // The last SendCycle description is left out of the choices, so the combo cannot select
        // that value.
        items.RemoveAt(items.Count - 1);
        _ctlMsgSendCycle.Items.AddRange(items.ToArray());
        _ctlMsgSendCycle.SelectedIndex = 0;

        items = EnumDescConverter.GetDescriptions<CANSimRoot.DataType>().ToList();
        // The DataType entry second from the end is left out of the choices.
        items.RemoveAt(items.Count - 2);
        _ctlDataType.Items.AddRange(items.ToArray());

        var descs = EnumDescConverter.GetDescriptions<CANSimRoot.SignalType>();
        _ctlSignalType.Items.AddRange(descs);

        // Only two byte orders are offered; combo indexes 0 and 1 map to ByteOrder values 1 and 2
        // through the minus one in showMeasurementGroup and the plus one in
        // signalParam_ValueChanged.
        var byteOrderDescs = EnumDescConverter.GetDescriptions<BYTEORDER_TYPE>();
        _ctlEndianess.Items.Add(new ImageItem(byteOrderDescs[1], Resources.Intel)); // Intel
        _ctlEndianess.Items.Add(new ImageItem(byteOrderDescs[3], Resources.Motorola)); // Motorola

        // 0x1FFFFFFF is the largest 29-bit extended CAN identifier; standard identifiers stay at
        // or below 0x7FF.
        _ctlMsgSelectID.Maximum = 0x1FFFFFFF;
        // Sixteen hex digits cover the full 64-bit ulong that these fields are parsed into.
        _ctlSignalDefaultValue.MaxLength = _ctlSignalConstantValue.MaxLength = 16; // 16 hex digits 
        
        _uiUpdate = false;
        _ctlExpandAll.Image = AppBase.Properties.Resources.collapseAll;// initialize tooltips

        _ttHelp.SetToolTip(_ctlMsgSendCycle,Resources.strTTCANSimSelectSendCycle);
        _ttHelp.SetToolTip(_ctlMsgSelectID, Resources.strTTCANSimSelectID);
        _ttHelp.SetToolTip(_ctlExtendedID, Resources.strTTCANSimExtendedID);
        _ttHelp.SetToolTip(_ctlDataType, Resources.strTTCANSimDataType);
        _ttHelp.SetToolTip(_ctlStartBit, Resources.strTTCANSimStartBit);
        _ttHelp.SetToolTip(_ctlLen, Resources.strTTCANSimLenBit);
        _ttHelp.SetToolTip(_ctlEndianess, Resources.strTTCANSimEndianess);
        _ttHelp.SetToolTip(_ctlSignalConstantValue, Resources.strTTCANSimConstant);
        _ttHelp.SetToolTip(_ctlSignalDefaultValue, Resources.strTTCANSimDefault);
        _ttHelp.SetToolTip(_ctlSignalType, Resources.strTTCANSimSignalType);
    }

    /// <summary>
    /// The private constructor runs first, so all controls exist before the model is loaded.
    /// </summary>
    public CanSimulatorView(CANProviderConfiguration pc)
        : this()
    {
        Text = StringTable.aho(-1570930232);
        ToolTipText = StringTable.aho(-1570930203);
        providerConfiguration = pc;
        _simRoot = CANSimRoot.open(Path.Combine(ApplicationPaths.getUnversionedCommonAppDataPath(), Resources.strCANSimSignalsFile));
        // When open returns null, an empty configuration is used instead.
        if (_simRoot == null) _simRoot = new CANSimRoot();
    }

    #region Overrides
    /// <summary>
    /// A change in the sending state redraws the status line, counting under the read lock.
    /// </summary>
    internal override void SetSending(bool sending)
    {
        base.SetSending(sending);
        updateSimStatus(true);
    }

    /// <summary>
    /// Builds the tree once the window handle exists: a root node, one child per message and one
    /// grandchild per signal. StateImageIndex 3 marks an active signal and 2 an inactive one.
    /// Sorting and expanding happen inside BeginUpdate/EndUpdate, with _uiUpdate set for the
    /// duration.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        _uiUpdate = true;
        signalTree.BeginUpdate();
        var root = new TreeNode(StringTable.aho(-1570930407), 0, 0) { Tag = _simRoot, StateImageIndex = 2};
        foreach (var m in _simRoot.Messages)
        {
            var msgNode = new TreeNode(m.BuildLabel(), 1, 1) { Tag = m, StateImageIndex = 2 };
            foreach (var s in m.Signals)
                msgNode.Nodes.Add(new TreeNode(s.Name, 2, 2) { Tag = s, StateImageIndex = s.Active ? 3 : 2 });
            root.Nodes.Add(msgNode);
        }
        signalTree.Nodes.Add(root);
        signalTree.updateTreeCheckedStates();
        root.ExpandAll();
        signalTree.Sort();
        signalTree.EndUpdate();
        _uiUpdate = false;
        // The status is computed only after the tree exists, taking the read lock.
        updateSimStatus(true);
    }

    /// <summary>
    /// Delete and Ctrl+C act only when the tree has focus and a message or signal is selected.
    /// Ctrl+N adds a message under the root or a signal under a message whenever a node is
    /// selected. Returning true marks the key as handled; anything else falls through to the base
    /// class.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case (Keys.Delete):
                if (signalTree.Focused)
                    if (signalTree.SelectedNode != null)
                        switch ((TreeLevel)signalTree.SelectedNode.Level)
                        {
                            case TreeLevel.MESSAGE:
                                _ctlDel_Click(_ctlDelMeasurementMenu, EventArgs.Empty);
                                return true;
                            case TreeLevel.SIGNAL:
                                _ctlDel_Click(_ctlDelMeasurementMenu, EventArgs.Empty);
                                return true;
                        }
                break;
            case (Keys.Control | Keys.C):
                if (signalTree.Focused)
                    if (signalTree.SelectedNode != null)
                        switch ((TreeLevel)signalTree.SelectedNode.Level)
                        {
                            case TreeLevel.MESSAGE:
                                _ctlCopyMenu_Click(_ctlCopyMenu, EventArgs.Empty);
                                return true;
                            case TreeLevel.SIGNAL:
                                _ctlCopyMenu_Click(_ctlCopyMenu, EventArgs.Empty);
                                return true;
                        }
                break;
            case (Keys.Control | Keys.N):
                if (signalTree.SelectedNode != null)
                    switch ((TreeLevel)signalTree.SelectedNode.Level)
                    {
                        case TreeLevel.ROOT:
                            _ctlAddMessage(_ctlAddMeasurementMenu, EventArgs.Empty);
                            return true;
                        case TreeLevel.MESSAGE:
                            _ctlAddSignal(_ctlAddSignalMenu, EventArgs.Empty);
                            return true;
                    }
                break;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
    #endregion

    #region Menus and eventhandlers
    /// <summary>
    /// Shows the panel that matches the selected depth: help and status for the root, the message
    /// editor for a message, the signal editor for a signal.
    /// </summary>
    void _ctlTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
        if (e.Node == null)
            return;

        var type = (TreeLevel)e.Node.Level;
        switch (type)
        {
            case TreeLevel.ROOT:
                _ctlMessageGroup.Visible = _ctlMessageGroup.Enabled = _ctlMeasurementGroup.Visible = _ctlMeasurementGroup.Enabled = false;              
                // The measurement group was hidden just before, so this always shows and enables
                // the details group.
                _ctlDetailsGroup.Enabled = _ctlDetailsGroup.Visible = !_ctlMeasurementGroup.Visible;
                break;
            case TreeLevel.MESSAGE:
                showMessageGroup(e.Node);
                break;
            case TreeLevel.SIGNAL:
                showMeasurementGroup(e.Node);
                break;
        }
    }

    /// <summary>
    /// Copies the tree's check state into the model: a signal node whose StateImageIndex is 3
    /// becomes Active and any other signal becomes inactive; root and message nodes are skipped.
    /// </summary>
    void _ctlTreeView_CheckedChanged(object sender, TreeNodesEventArgs e)
    {
        foreach (TreeNode node in e.Nodes)
            if (node.Level == (int)TreeLevel.SIGNAL) ((CANSimRoot.CANSimSignal)node.Tag).Active = node.StateImageIndex == 3;
        updateSimStatus(false);
    }

    /// <summary>
    /// Fills the message editor with _uiUpdate set, so setting the controls does not make
    /// msgIdOrSendCycleValueChanged write back.
    /// </summary>
    void showMessageGroup(TreeNode node)
    {
        _uiUpdate = true;
        var msg = (CANSimRoot.CANSimMsg)node.Tag;
        _ctlMsgName.Text = msg.Name;
        // Bit 31 of the stored ID marks an extended frame. Example: 0x80000123 shows 0x123 with
        // Extended checked, while 0x00000123 keeps only its low 11 bits and shows 0x123 unchecked.
        _ctlMsgSelectID.Value = (msg.ID & 0x80000000) > 0 ? msg.ID & 0x1FFFFFFF : msg.ID & 0x7FF;
        _ctlExtendedID.Checked = (msg.ID & 0x80000000) != 0;
        _ctlMsgSendCycle.SelectedItem = EnumDescConverter.GetDescription(msg.SendCycle);
        _uiUpdate = false;
        _ctlMessageGroup.Visible = _ctlMessageGroup.Enabled = true;
        _ctlMeasurementGroup.Visible = _ctlMeasurementGroup.Enabled = _ctlDetailsGroup.Visible = _ctlDetailsGroup.Enabled= false;
    }

    /// <summary>
    /// Fills the signal editor and sets which fields can be edited. Length is editable only for
    /// BITFIELD and the constant value only for Constant signals. Byte order is editable only for
    /// bitfields longer than 8 bits, or for non-bitfield data types whose enum value is 2 or more.
    /// </summary>
    void showMeasurementGroup(TreeNode node)
    {
        _uiUpdate = true;
        var sig = (CANSimRoot.CANSimSignal)node.Tag;
        _ctlDataType.SelectedItem = EnumDescConverter.GetDescription(sig.DataType);
        _ctlSignalType.SelectedItem = EnumDescConverter.GetDescription(sig.Type);
        _ctlEndianess.SelectedIndex = (int)sig.ByteOrder - 1;
        _ctlEndianess.Enabled = (sig.Len > 8 && sig.DataType == CANSimRoot.DataType.BITFIELD) || (sig.DataType != CANSimRoot.DataType.BITFIELD && (int)sig.DataType >= 2);
        _ctlSignalName.Text = sig.Name;
        _ctlStartBit.Value = sig.Start;
        _ctlLen.Value = sig.Len;
        _ctlLen.Enabled = sig.DataType == CANSimRoot.DataType.BITFIELD;
        _ctlSignalConstantValue.Text = sig.ConstantValue.ToString(StringTable.aho(-1570952398)).ToUpper();
        _ctlSignalConstantValue.Enabled = sig.Type == CANSimRoot.SignalType.Constant;
        _ctlSignalDefaultValue.Text = sig.DefaultValue.ToString(StringTable.aho(-1570952398)).ToUpper();
        _uiUpdate = false;
        _ctlMeasurementGroup.Visible = _ctlMeasurementGroup.Enabled = true;
        _ctlMessageGroup.Visible = _ctlMessageGroup.Enabled = _ctlDetailsGroup.Visible = _ctlDetailsGroup.Enabled= false;
    }

    /// <summary>
    /// Counts active signals, and the messages that have at least one active signal, then sets the
    /// status text and colour. Pass true to hold the read lock during the count. Example: one
    /// message with three active signals plus one with none gives signalCount 3 and msgCount 1.
    /// </summary>
    void updateSimStatus(bool lockData)
    {
        int msgCount = 0;
        int signalCount = 0;
        try
        {
            if (lockData)
                accessLock.EnterReadLock();
            foreach (var m in _simRoot.Messages)
            {
                bool hasActive = false;
                foreach (var s in m.Signals)
                    if (s.Active)
                    {
                        signalCount++;
                        hasActive = true;
                    }
                if (hasActive)
                    msgCount++;
            }
        }
        finally
        {
            if (lockData)
                accessLock.ExitReadLock();
        }
        // Blue only when GetSending() is true and at least one signal is active.
        _ctlStatus.ForeColor = GetSending() && signalCount > 0 ? Color.Blue : Color.Red;
        // With no active signal, a fixed text is shown and the formatted summary is skipped.
        if (signalCount == 0)
        {
            _ctlStatus.Text = StringTable.aho(-1570930423);
            return;
        }
        // The format receives one of two strings chosen by GetSending(), then the signal count,
        // then the message count.
        _ctlStatus.Text = string.Format(StringTable.aho(-1570930347), GetSending() ? StringTable.aho(-1570928477) : StringTable.aho(-1570928500), signalCount, msgCount);
    }

    /// <summary>
    /// Adds a message under the selected node, which must be the root because its Tag is cast to
    /// CANSimRoot; the menu and Ctrl+N only offer this at root level. The model and the tree change
    /// under the write lock, and selecting the new node opens the message editor for it.
    /// </summary>
    void _ctlAddMessage(object sender, EventArgs e)
    {
        try
        {
            accessLock.EnterWriteLock();
            var msg = new CANSimRoot.CANSimMsg(StringTable.aho(-1570922405));
            ((CANSimRoot)signalTree.SelectedNode.Tag).Messages.Add(msg);
            var node = new TreeNode(msg.Name, 1, 1) { Tag = msg, StateImageIndex = 2 };
            signalTree.SelectedNode.Nodes.Add(node);
            signalTree.updateTreeCheckedStates();
            signalTree.SelectedNode = node;
        }
        finally
        {
            accessLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Works like _ctlAddMessage one level down: the selected node must be a message, and the new
    /// signal node starts unchecked.
    /// </summary>
    void _ctlAddSignal(object sender, EventArgs e)
    {
        try
        {
            accessLock.EnterWriteLock();
            var signal = new CANSimRoot.CANSimSignal(StringTable.aho(-1570922419), 8);
            ((CANSimRoot.CANSimMsg)signalTree.SelectedNode.Tag).Signals.Add(signal);
            var node = new TreeNode(signal.Name, 2, 2) { Tag = signal, StateImageIndex = 2 };
            signalTree.SelectedNode.Nodes.Add(node);
            signalTree.updateTreeCheckedStates();
            signalTree.SelectedNode = node;
        }
        finally
        {
            accessLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Duplicates the selected message or signal. The model object is cloned, given the copy-of
    /// prefix and added to the parent's list under the write lock. For a message, one unchecked
    /// child node is built per cloned signal. The new node is added to the tree and selected after
    /// the lock is released.
    /// </summary>
    void _ctlCopyMenu_Click(object sender, EventArgs e)
    {
        TreeNode newNode=null;
        try
        {
            accessLock.EnterWriteLock();
            var m = signalTree.SelectedNode.Tag as CANSimRoot.CANSimMsg;
            if (m != null)
            {
                var msg = (CANSimRoot.CANSimMsg)m.Clone();
                msg.Name = Resources.strCopyOf + msg.Name;
                ((CANSimRoot)signalTree.SelectedNode.Parent.Tag).Messages.Add(msg);
                newNode = new TreeNode(msg.Name, 1, 1) { Tag = msg, StateImageIndex = 2 };
                foreach (var s in msg.Signals)
                    newNode.Nodes.Add(new TreeNode(s.Name, 2, 2) { Tag = s, StateImageIndex = 2 });
            }
            else
            {
                var signal = signalTree.SelectedNode.Tag as CANSimRoot.CANSimSignal;
                if (signal != null)
                {
                    var sig = (CANSimRoot.CANSimSignal)signal.Clone();
                    sig.Name = Resources.strCopyOf + sig.Name;
                    ((CANSimRoot.CANSimMsg)signalTree.SelectedNode.Parent.Tag).Signals.Add(sig);
                    newNode = new TreeNode(sig.Name, 2, 2) { Tag = sig, StateImageIndex = 2 };
                }
            }
        }
        finally
        {
            accessLock.ExitWriteLock();
        }
        signalTree.SelectedNode.Parent.Nodes.Add(newNode);
        signalTree.updateTreeCheckedStates();
        signalTree.SelectedNode = newNode;
    }

    /// <summary>
    /// Deletes the selected message or signal after a Yes/No prompt; the prompt text is built from
    /// the sender's ToolStripItem text, so sender must be one. The model entry is removed under the
    /// write lock, then the tree node is removed. The context menu hides this item at root level,
    /// and the Delete key only calls it for messages and signals.
    /// </summary>
    void _ctlDel_Click(object sender, EventArgs e)
    {
        try
        {
            switch ((TreeLevel)signalTree.SelectedNode.Level)
            {
                case TreeLevel.MESSAGE:
                        // Answering No returns from inside the try before the write lock is taken.
                        if (DialogResult.Yes != MessageBox.Show(this, Resources.strDeleteQuery, ((ToolStripItem)sender).Text + @" '" + ((CANSimRoot.CANSimMsg)signalTree.SelectedNode.Tag).Name + @"'?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) return;
                        accessLock.EnterWriteLock();
                        ((CANSimRoot)signalTree.SelectedNode.Parent.Tag).Messages.Remove((CANSimRoot.CANSimMsg)signalTree.SelectedNode.Tag);
                        break;
                case TreeLevel.SIGNAL:
                        if (DialogResult.Yes != MessageBox.Show(this, Resources.strDeleteQuery, ((ToolStripItem)sender).Text + @" '" + ((CANSimRoot.CANSimSignal)signalTree.SelectedNode.Tag).Name + @"'?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)) return;     
                        accessLock.EnterWriteLock();
                        ((CANSimRoot.CANSimMsg)signalTree.SelectedNode.Parent.Tag).Signals.Remove((CANSimRoot.CANSimSignal)signalTree.SelectedNode.Tag);
                        break;
            }
            signalTree.SelectedNode.Parent.Nodes.Remove(signalTree.SelectedNode);
        }
        finally
        {
            // Exits only when the lock was actually entered; a No answer or an unmatched level
            // never took it.
            if (accessLock.IsWriteLockHeld)
                accessLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Shows only the menu items that fit the selected depth, and cancels the menu when nothing is
    /// selected. The separator and the collapse item appear for the root and for messages, not for
    /// signals.
    /// </summary>
    void _ctlAddMeasurement_Opening(object sender, CancelEventArgs e)
    {
        var node = signalTree.SelectedNode;
        if (node == null) { e.Cancel = true; return; }
        e.Cancel = false;

        var type = (TreeLevel)node.Level;

        _ctlSep.Visible = _ctlExpandAll.Visible = type <= TreeLevel.MESSAGE;
        switch (type)
        {
            case TreeLevel.ROOT:
                _ctlAddMeasurementMenu.Visible = true;
                _ctlAddSignalMenu.Visible = _ctlDelMeasurementMenu.Visible = _ctlCopyMenu.Visible = false;
                break;
            case TreeLevel.MESSAGE:
                _ctlAddMeasurementMenu.Visible = false;
                _ctlAddSignalMenu.Visible = _ctlCopyMenu.Visible = _ctlDelMeasurementMenu.Visible = true;
                break;
            case TreeLevel.SIGNAL:
                _ctlAddMeasurementMenu.Visible = _ctlAddSignalMenu.Visible = false;
                _ctlDelMeasurementMenu.Visible = _ctlCopyMenu.Visible = true;
                break;
        }
    }
    /// <summary>
    /// Collapses the selected node; the menu shows this item only for the root or a message.
    /// </summary>
    void _ctlExpandAll_Click(object sender, EventArgs e)
    {
        signalTree.SelectedNode.Collapse();
    }

    /// <summary>
    /// Writes the edited name into the selected model object and refreshes the node text. A
    /// message's label comes from BuildLabel, while a signal's label is its name. It is also called
    /// from msgIdOrSendCycleValueChanged so the message label is rebuilt after those values change.
    /// </summary>
    private void msgOrSignalNameChanged(object sender, EventArgs e)
    {
        CANSimRoot.CANSimMsg msg;
        var type = (TreeLevel)signalTree.SelectedNode.Level;
        switch (type)
        {
            case TreeLevel.MESSAGE:
                msg = (CANSimRoot.CANSimMsg)signalTree.SelectedNode.Tag;
                msg.Name = _ctlMsgName.Text;
                signalTree.SelectedNode.Text = msg.BuildLabel();
                break;
            case TreeLevel.SIGNAL:
                signalTree.SelectedNode.Text = ((CANSimRoot.CANSimSignal)signalTree.SelectedNode.Tag).Name = _ctlSignalName.Text;
                break;
        }
    }

    /// <summary>
    /// Stores the ID, the extended flag and the send cycle of the selected message. _uiUpdate is
    /// set inside, so ticking the extended box from here does not re-enter this handler.
    /// </summary>
    private void msgIdOrSendCycleValueChanged(object sender, EventArgs e)
    {
        if (_uiUpdate) return;
        try
        {
            accessLock.EnterWriteLock();
            _uiUpdate = true;
            var msg = (CANSimRoot.CANSimMsg)signalTree.SelectedNode.Tag;
            msg.ID = Convert.ToUInt32(_ctlMsgSelectID.Value);
            // An ID above 0x7FF cannot be standard, so extended is forced on. Example: entering
            // 0x800 ticks the box and stores 0x80000800, while 0x123 with the box clear stores
            // 0x123.
            if (msg.ID > 0x7FF) _ctlExtendedID.Checked = true;
            if (_ctlExtendedID.Checked) msg.ID |= 0x80000000;
            // Maps the selected description back to its SendCycle value.
            msg.SendCycle = EnumDescConverter.GetValue<SendCycle>((string)_ctlMsgSendCycle.SelectedItem);
            msgOrSignalNameChanged(_ctlAddMeasurementMenu, EventArgs.Empty);
        }
        finally
        {
            _uiUpdate = false;
            accessLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Reads every signal control back into the selected signal when any of them changes, then
    /// derives the length, which fields can be edited, and the mask. Setting _ctlLen.Value here
    /// raises ValueChanged again, and _uiUpdate turns that call into a no-op.
    /// </summary>
    private void signalParam_ValueChanged(object sender, EventArgs e)
    {
        if (_uiUpdate) return;
        try
        {
            accessLock.EnterWriteLock();
            _uiUpdate = true;
            var signal = (CANSimRoot.CANSimSignal)signalTree.SelectedNode.Tag;
            signal.Start = Convert.ToUInt16(_ctlStartBit.Value);
            signal.Type = EnumDescConverter.GetValue<CANSimRoot.SignalType>((string)_ctlSignalType.SelectedItem);
            signal.DataType = EnumDescConverter.GetValue<CANSimRoot.DataType>((string)_ctlDataType.SelectedItem);
            signal.ByteOrder = (BYTEORDER_TYPE)_ctlEndianess.SelectedIndex + 1;
            // An empty default field stores ulong.MaxValue; otherwise the text is parsed as
            // hexadecimal.
            signal.DefaultValue = String.IsNullOrEmpty(_ctlSignalDefaultValue.Text) ? ulong.MaxValue : ulong.Parse(_ctlSignalDefaultValue.Text, System.Globalization.NumberStyles.HexNumber);
            if (signal.Type == CANSimRoot.SignalType.Constant)
            {
                // An empty constant field stores 0; the constant is updated only while the type is
                // Constant.
                signal.ConstantValue = !String.IsNullOrEmpty(_ctlSignalConstantValue.Text) ? ulong.Parse(_ctlSignalConstantValue.Text, System.Globalization.NumberStyles.HexNumber) : (ulong)0;
                _ctlSignalConstantValue.Enabled = true;
            }
            else
                _ctlSignalConstantValue.Enabled = false;

            // Only a bitfield takes its length from the control; fixed types force the length.
            // Example: choosing UWORD sets the length to 16 and disables the length box.
            if (signal.DataType == CANSimRoot.DataType.BITFIELD)
            {
                signal.Len = Convert.ToUInt16(_ctlLen.Value);
                _ctlLen.Enabled = true;
            }
            else
            {
                switch (signal.DataType)
                {
                    case CANSimRoot.DataType.UBYTE:
                    case CANSimRoot.DataType.SBYTE:
                        _ctlLen.Value = signal.Len = 8;
                        break;
                    case CANSimRoot.DataType.UWORD:
                    case CANSimRoot.DataType.SWORD:
                        _ctlLen.Value = signal.Len = 16;
                        break;
                    case CANSimRoot.DataType.ULONG:
                    case CANSimRoot.DataType.SLONG:
                    case CANSimRoot.DataType.FLOAT32:
                        _ctlLen.Value = signal.Len = 32;
                        break;
                    case CANSimRoot.DataType.INT64:
                    case CANSimRoot.DataType.UINT64:
                    case CANSimRoot.DataType.FLOAT64:
                        _ctlLen.Value = signal.Len = 64;
                        break;
                }
                _ctlLen.Enabled = false;
            }
            // Applies the same rule as showMeasurementGroup, evaluated after the length is final.
            _ctlEndianess.Enabled = (signal.Len > 8 && signal.DataType == CANSimRoot.DataType.BITFIELD) || (signal.DataType != CANSimRoot.DataType.BITFIELD && (int)signal.DataType >= 2);
            // Runs after the start bit, length and data type have all been stored.
            signal.UpdateMask();
        }
        finally
        {
            _uiUpdate = false;
            accessLock.ExitWriteLock();
        }
    }
    #endregion

    /// <summary>
    /// This is the send loop. It wakes about every millisecond until stopSignal is set. While
    /// GetSending() is false it only resets the timers and clears IsModified. While GetSending() is
    /// true it adds the elapsed time to one accumulator per rate and sends each message as many
    /// times as its period has elapsed.
    /// </summary>
    private protected override void RunWorker()
    {
        // One millisecond accumulator per send rate; each holds the time not yet turned into
        // sends.
        double dMs = 0, dMs10 = 0, dMs100 = 0, dMs1000 = 0;
        var ts = TimeBase.Elapsed;
        int bitCount;
        BigInteger data = default(BigInteger);
        // WaitOne(1) paces the loop at about one millisecond and ends it as soon as stopSignal is
        // set.
        while (!stopSignal.WaitOne(1))
            if (!GetSending())
            {
                // While idle, the timestamp keeps following TimeBase, so the first pass after
                // sending starts does not count idle time. Clearing IsModified lets Once messages
                // be sent again.
                ts = TimeBase.Elapsed;
                dMs1000 = dMs100 = dMs10 = dMs = 0;
                if (_simRoot != null)
                {
                    accessLock.EnterReadLock();
                    try
                    {
                        foreach (var m in _simRoot.Messages)
                            m.IsModified = false;
                    }
                    finally { accessLock.ExitReadLock(); }
                }
            }
            else
            {
                // An exception in a pass is swallowed and the read lock is still released; the
                // next wake carries on with the accumulators as they stand.
                try
                {
                    accessLock.EnterReadLock();
                    var span = TimeBase.Elapsed;
                    // Milliseconds elapsed since the last pass, possibly fractional.
                    var diff = span.Subtract(ts).TotalMilliseconds;
                    ts = span;
                    // time stamps
                    dMs += diff;
                    dMs10 += diff;
                    dMs100 += diff;
                    dMs1000 += diff;
                    // send messages
                    for (int i = 0; i < _simRoot.Messages.Count && GetSending(); i++)
                    {
                        // GetSending() is checked again for every message and every cycle, so
                        // stopping takes effect in the middle of a pass.
                        var msg = _simRoot.Messages[i];
                        int cycles = 0;
                        switch (msg.SendCycle)
                        {
                            case SendCycle.Once:
                                // For Once messages, IsModified means the message was already sent
                                // in this run. It is cleared only while GetSending() is false.
                                if (msg.IsModified) continue;
                                msg.IsModified = true;
                                cycles = 1;
                                break;
                            case SendCycle._1Hz:
                                // The integer casts drop fractions, so 1 Hz sends once per full
                                // 1000 ms accumulated. Example: dMs at 2003.5 gives 2 sends in
                                // this pass.
                                cycles = (int)dMs / 1000;
                                break;
                            case SendCycle._10Hz:
                                cycles = (int)dMs10 / 100;
                                break;
                            case SendCycle._100Hz:
                                cycles = (int)dMs100 / 10;
                                break;
                            case SendCycle._1kHz:
                                // At 1 kHz each whole millisecond is one send; 2.7 ms gives 2
                                // sends.
                                cycles = (int)dMs1000;
                                break;
                        }
                        // Each cycle packs the message's signals from scratch, and the frame is
                        // sent only when PackSignals returns true, using the bit count it
                        // produced.
                        for (int c = 0; c < cycles && GetSending(); c++)
                        {
                            bitCount = 0;
                            data = 0;
                            if (msg.PackSignals(ref data, ref bitCount))
                                SendBigInteger(msg.ID, ref data, bitCount);
                        }
                    }
                    // After sending, each accumulator keeps only its remainder. Example: dMs100 at
                    // 12.5 sends once and becomes 2, since the cast drops the 0.5. The 1 kHz
                    // accumulator is reset to zero, which drops its sub-millisecond part.
                    if (dMs >= 1000)
                        dMs = (int)dMs % 1000;
                    if (dMs10 >= 100)
                        dMs10 = (int)dMs10 % 100;
                    if (dMs100 >= 10)
                        dMs100 = (int)dMs100 % 10;
                    if (dMs1000 >= 1)
                        dMs1000 = 0;
                }
                catch { }
                finally { accessLock.ExitReadLock(); }
            }
    }

    #region IDispose
    /// <summary>
    /// Saves the configuration to the file the constructor loads from; a failed save is logged and
    /// does not stop disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            //Save the signal configuration 
            try
            {
                if (_simRoot != null)
                    _simRoot.save(Path.Combine(ApplicationPaths.getUnversionedCommonAppDataPath(), Resources.strCANSimSignalsFile));
            }
            catch (Exception ex)
            {
                _logger.Error(StringTable.aho(-1570930308), ex);
            }
        }

        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }
    #endregion

    /// <summary>
    /// Lays out the tree with its context menu, plus the message, signal and details panels in the
    /// split container, and wires the handlers. Text boxes and numeric fields use TextChanged or
    /// ValueChanged. Most combo boxes use SelectionChangeCommitted, which WinForms raises only for
    /// user choices, not when code sets SelectedItem. The signal type combo uses
    /// SelectedIndexChanged, so code-driven changes to it reach signalParam_ValueChanged and are
    /// stopped by its _uiUpdate check.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this._ctlSignalName = new AppBase.ExTextBox();
        this._ctlSignalConstantValue = new AppBase.ExTextBox();
        this._ctlSignalDefaultValue = new AppBase.ExTextBox();
        this._ctlDataType = new System.Windows.Forms.ComboBox();
        this._ctlSignalType = new System.Windows.Forms.ComboBox();
        this._ctlEndianess = new AppBase.ExComboBox();
        this._ctlStartBit = new AppBase.ExNumericUpDown();
        this._ctlLen = new AppBase.ExNumericUpDown();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this._ctlMsgName = new AppBase.ExTextBox();
        this._ctlMsgSendCycle = new System.Windows.Forms.ComboBox();
        this._ctlExtendedID = new System.Windows.Forms.CheckBox();
        this._ctlMsgSelectID = new AppBase.ExNumericUpDown();
        this._ctlMeasurementGroup = new System.Windows.Forms.GroupBox();
        this._ctlMessageGroup = new System.Windows.Forms.GroupBox();
        this._ctlTreeGroup = new System.Windows.Forms.GroupBox();
        this.signalTree = new AppBase.ExTreeViewChecked();
        this._ctlContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this._ctlExpandAll = new System.Windows.Forms.ToolStripMenuItem();
        this._ctlSep = new System.Windows.Forms.ToolStripSeparator();
        this._ctlAddMeasurementMenu = new System.Windows.Forms.ToolStripMenuItem();
        this._ctlAddSignalMenu = new System.Windows.Forms.ToolStripMenuItem();
        this._ctlCopyMenu = new System.Windows.Forms.ToolStripMenuItem();
        this._ctlDelMeasurementMenu = new System.Windows.Forms.ToolStripMenuItem();
        this._ilCmds = new System.Windows.Forms.ImageList(this.components);
        this._ctlDetailsGroup = new System.Windows.Forms.GroupBox();
        this._ctlHelp = new AppBase.ExLabel();
        this._ctlStatus = new System.Windows.Forms.Label();
        this._ttHelp = new System.Windows.Forms.ToolTip(this.components);
        System.Windows.Forms.Label lblSendCycle = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblStartBit = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblLen = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblSignalName = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblMsgName = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblMsgId = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblMsgIdUnit = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblDataType = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblSignalType = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblConstant = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblByteOrder = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblExtended = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblConstantUnit = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblDefaultUnit = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblDefault = new System.Windows.Forms.Label();
        System.Windows.Forms.TableLayoutPanel signalTable = new System.Windows.Forms.TableLayoutPanel();
        System.Windows.Forms.TableLayoutPanel messageTable = new System.Windows.Forms.TableLayoutPanel();
        System.Windows.Forms.SplitContainer splitContainer = new System.Windows.Forms.SplitContainer();
        signalTable.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._ctlStartBit)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._ctlLen)).BeginInit();
        messageTable.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._ctlMsgSelectID)).BeginInit();
        this._ctlMeasurementGroup.SuspendLayout();
        this._ctlMessageGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(splitContainer)).BeginInit();
        splitContainer.Panel1.SuspendLayout();
        splitContainer.Panel2.SuspendLayout();
        splitContainer.SuspendLayout();
        this._ctlTreeGroup.SuspendLayout();
        this._ctlContextMenu.SuspendLayout();
        this._ctlDetailsGroup.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblSendCycle
        // 
        lblSendCycle.AutoSize = true;
        lblSendCycle.Location = new System.Drawing.Point(3, 82);
        lblSendCycle.Name = StringTable.aho(-1570957356);
        lblSendCycle.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblSendCycle.Size = new System.Drawing.Size(110, 18);
        lblSendCycle.TabIndex = 7;
        lblSendCycle.Text = StringTable.aho(-1570930546);
        // 
        // lblStartBit
        // 
        lblStartBit.AutoSize = true;
        lblStartBit.Location = new System.Drawing.Point(3, 61);
        lblStartBit.Name = StringTable.aho(-1570957391);
        lblStartBit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblStartBit.Size = new System.Drawing.Size(57, 18);
        lblStartBit.TabIndex = 4;
        lblStartBit.Text = StringTable.aho(-1570930524);
        // 
        // lblLen
        // 
        lblLen.AutoSize = true;
        lblLen.Location = new System.Drawing.Point(3, 89);
        lblLen.Name = StringTable.aho(-1570957322);
        lblLen.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblLen.Size = new System.Drawing.Size(69, 18);
        lblLen.TabIndex = 5;
        lblLen.Text = StringTable.aho(-1570930479);
        // 
        // lblSignalName
        // 
        lblSignalName.AutoSize = true;
        lblSignalName.Location = new System.Drawing.Point(3, 0);
        lblSignalName.Name = StringTable.aho(-1570957330);
        lblSignalName.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblSignalName.Size = new System.Drawing.Size(39, 18);
        lblSignalName.TabIndex = 0;
        lblSignalName.Text = StringTable.aho(-1570920703);
        // 
        // lblMsgName
        // 
        lblMsgName.AutoSize = true;
        lblMsgName.Location = new System.Drawing.Point(3, 0);
        lblMsgName.Name = StringTable.aho(-1570957568);
        lblMsgName.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblMsgName.Size = new System.Drawing.Size(39, 18);
        lblMsgName.TabIndex = 0;
        lblMsgName.Text = StringTable.aho(-1570920703);
        // 
        // lblMsgId
        // 
        lblMsgId.AutoSize = true;
        lblMsgId.Location = new System.Drawing.Point(3, 28);
        lblMsgId.Name = StringTable.aho(-1570935831);
        lblMsgId.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblMsgId.Size = new System.Drawing.Size(21, 18);
        lblMsgId.TabIndex = 2;
        lblMsgId.Text = StringTable.aho(-1570962592);
        // 
        // lblMsgIdUnit
        // 
        lblMsgIdUnit.AutoSize = true;
        lblMsgIdUnit.Location = new System.Drawing.Point(212, 28);
        lblMsgIdUnit.Name = StringTable.aho(-1570936262);
        lblMsgIdUnit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblMsgIdUnit.Size = new System.Drawing.Size(25, 18);
        lblMsgIdUnit.TabIndex = 4;
        lblMsgIdUnit.Text = StringTable.aho(-1570937182);
        // 
        // lblDataType
        // 
        lblDataType.AutoSize = true;
        lblDataType.Location = new System.Drawing.Point(3, 28);
        lblDataType.Name = StringTable.aho(-1570935818);
        lblDataType.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblDataType.Size = new System.Drawing.Size(56, 18);
        lblDataType.TabIndex = 2;
        lblDataType.Text = StringTable.aho(-1570920669);
        // 
        // lblSignalType
        // 
        lblSignalType.AutoSize = true;
        lblSignalType.Location = new System.Drawing.Point(3, 180);
        lblSignalType.Name = StringTable.aho(-1570936352);
        lblSignalType.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblSignalType.Size = new System.Drawing.Size(67, 18);
        lblSignalType.TabIndex = 9;
        lblSignalType.Text = StringTable.aho(-1570930483);
        // 
        // lblConstant
        // 
        lblConstant.AutoSize = true;
        lblConstant.Location = new System.Drawing.Point(3, 213);
        lblConstant.Name = StringTable.aho(-1570936573);
        lblConstant.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblConstant.Size = new System.Drawing.Size(87, 18);
        lblConstant.TabIndex = 11;
        lblConstant.Text = StringTable.aho(-1570930438);
        // 
        // lblByteOrder
        // 
        lblByteOrder.AutoSize = true;
        lblByteOrder.Location = new System.Drawing.Point(3, 117);
        lblByteOrder.Name = StringTable.aho(-1570935160);
        lblByteOrder.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblByteOrder.Size = new System.Drawing.Size(62, 18);
        lblByteOrder.TabIndex = 7;
        lblByteOrder.Text = StringTable.aho(-1570930668);
        // 
        // lblExtended
        // 
        lblExtended.AutoSize = true;
        lblExtended.Location = new System.Drawing.Point(3, 56);
        lblExtended.Name = StringTable.aho(-1570935137);
        lblExtended.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblExtended.Size = new System.Drawing.Size(72, 18);
        lblExtended.TabIndex = 5;
        lblExtended.Text = StringTable.aho(-1570930685);
        // 
        // lblConstantUnit
        // 
        lblConstantUnit.AutoSize = true;
        lblConstantUnit.Location = new System.Drawing.Point(224, 213);
        lblConstantUnit.Name = StringTable.aho(-1570922592);
        lblConstantUnit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblConstantUnit.Size = new System.Drawing.Size(25, 18);
        lblConstantUnit.TabIndex = 13;
        lblConstantUnit.Text = StringTable.aho(-1570937182);
        // 
        // lblDefaultUnit
        // 
        lblDefaultUnit.AutoSize = true;
        lblDefaultUnit.Location = new System.Drawing.Point(224, 152);
        lblDefaultUnit.Name = StringTable.aho(-1570922977);
        lblDefaultUnit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblDefaultUnit.Size = new System.Drawing.Size(25, 18);
        lblDefaultUnit.TabIndex = 16;
        lblDefaultUnit.Text = StringTable.aho(-1570937182);
        // 
        // lblDefault
        // 
        lblDefault.AutoSize = true;
        lblDefault.Location = new System.Drawing.Point(3, 152);
        lblDefault.Name = StringTable.aho(-1570922946);
        lblDefault.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        lblDefault.Size = new System.Drawing.Size(78, 18);
        lblDefault.TabIndex = 14;
        lblDefault.Text = StringTable.aho(-1570930640);
        // 
        // signalTable
        // 
        signalTable.AutoSize = true;
        signalTable.ColumnCount = 3;
        signalTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        signalTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        signalTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        signalTable.Controls.Add(this._ctlSignalName, 1, 0);
        signalTable.Controls.Add(lblConstant, 0, 7);
        signalTable.Controls.Add(this._ctlSignalConstantValue, 1, 7);
        signalTable.Controls.Add(lblConstantUnit, 2, 7);
        signalTable.Controls.Add(lblDefaultUnit, 2, 5);
        signalTable.Controls.Add(lblSignalName, 0, 0);
        signalTable.Controls.Add(this._ctlSignalDefaultValue, 1, 5);
        signalTable.Controls.Add(lblSignalType, 0, 6);
        signalTable.Controls.Add(this._ctlDataType, 1, 1);
        signalTable.Controls.Add(this._ctlSignalType, 1, 6);
        signalTable.Controls.Add(lblDefault, 0, 5);
        signalTable.Controls.Add(lblDataType, 0, 1);
        signalTable.Controls.Add(lblStartBit, 0, 2);
        signalTable.Controls.Add(lblByteOrder, 0, 4);
        signalTable.Controls.Add(this._ctlEndianess, 1, 4);
        signalTable.Controls.Add(this._ctlStartBit, 1, 2);
        signalTable.Controls.Add(lblLen, 0, 3);
        signalTable.Controls.Add(this._ctlLen, 1, 3);
        signalTable.Dock = System.Windows.Forms.DockStyle.Fill;
        signalTable.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        signalTable.Location = new System.Drawing.Point(3, 18);
        signalTable.Name = StringTable.aho(-1570961497);
        signalTable.RowCount = 8;
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        signalTable.Size = new System.Drawing.Size(285, 254);
        signalTable.TabIndex = 17;
        // 
        // _ctlSignalName
        // 
        signalTable.SetColumnSpan(this._ctlSignalName, 2);
        this._ctlSignalName.Dock = System.Windows.Forms.DockStyle.Top;
        this._ctlSignalName.Location = new System.Drawing.Point(96, 3);
        this._ctlSignalName.Name = StringTable.aho(-1570920621);
        this._ctlSignalName.PromptText = StringTable.aho(-1570930645);
        this._ctlSignalName.Size = new System.Drawing.Size(186, 22);
        this._ctlSignalName.TabIndex = 0;
        this._ctlSignalName.TextChanged += new System.EventHandler(this.msgOrSignalNameChanged);
        // 
        // _ctlSignalConstantValue
        // 
        this._ctlSignalConstantValue.AllowOnlyHexFormat = true;
        this._ctlSignalConstantValue.Location = new System.Drawing.Point(96, 216);
        this._ctlSignalConstantValue.Name = StringTable.aho(-1570930609);
        this._ctlSignalConstantValue.Size = new System.Drawing.Size(122, 22);
        this._ctlSignalConstantValue.TabIndex = 7;
        this._ctlSignalConstantValue.TextChanged += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // _ctlSignalDefaultValue
        // 
        this._ctlSignalDefaultValue.AllowOnlyHexFormat = true;
        this._ctlSignalDefaultValue.Location = new System.Drawing.Point(96, 155);
        this._ctlSignalDefaultValue.Name = StringTable.aho(-1570930567);
        this._ctlSignalDefaultValue.Size = new System.Drawing.Size(122, 22);
        this._ctlSignalDefaultValue.TabIndex = 5;
        this._ctlSignalDefaultValue.TextChanged += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // _ctlDataType
        // 
        signalTable.SetColumnSpan(this._ctlDataType, 2);
        this._ctlDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._ctlDataType.FormattingEnabled = true;
        this._ctlDataType.Location = new System.Drawing.Point(96, 31);
        this._ctlDataType.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        this._ctlDataType.Name = StringTable.aho(-1570928747);
        this._ctlDataType.Size = new System.Drawing.Size(172, 21);
        this._ctlDataType.TabIndex = 1;
        this._ctlDataType.SelectionChangeCommitted += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // _ctlSignalType
        // 
        signalTable.SetColumnSpan(this._ctlSignalType, 2);
        this._ctlSignalType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._ctlSignalType.FormattingEnabled = true;
        this._ctlSignalType.Location = new System.Drawing.Point(96, 183);
        this._ctlSignalType.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        this._ctlSignalType.Name = StringTable.aho(-1570928764);
        this._ctlSignalType.Size = new System.Drawing.Size(172, 21);
        this._ctlSignalType.TabIndex = 6;
        this._ctlSignalType.SelectedIndexChanged += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // _ctlEndianess
        // 
        signalTable.SetColumnSpan(this._ctlEndianess, 2);
        this._ctlEndianess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._ctlEndianess.FormattingEnabled = true;
        this._ctlEndianess.Location = new System.Drawing.Point(96, 120);
        this._ctlEndianess.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        this._ctlEndianess.Name = StringTable.aho(-1570928719);
        this._ctlEndianess.Size = new System.Drawing.Size(172, 23);
        this._ctlEndianess.TabIndex = 4;
        this._ctlEndianess.SelectionChangeCommitted += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // _ctlStartBit
        // 
        signalTable.SetColumnSpan(this._ctlStartBit, 2);
        this._ctlStartBit.Location = new System.Drawing.Point(96, 64);
        this._ctlStartBit.Name = StringTable.aho(-1570928721);
        this._ctlStartBit.Size = new System.Drawing.Size(50, 22);
        this._ctlStartBit.TabIndex = 2;
        this._ctlStartBit.Value = new decimal(new int[] { 0, 0, 0, 0 });
        this._ctlStartBit.ValueChanged += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // _ctlLen
        // 
        signalTable.SetColumnSpan(this._ctlLen, 2);
        this._ctlLen.Location = new System.Drawing.Point(96, 92);
        this._ctlLen.Name = StringTable.aho(-1570928688);
        this._ctlLen.Size = new System.Drawing.Size(50, 22);
        this._ctlLen.TabIndex = 3;
        this._ctlLen.Value = new decimal(new int[] { 0, 0, 0, 0 });
        this._ctlLen.ValueChanged += new System.EventHandler(this.signalParam_ValueChanged);
        // 
        // messageTable
        // 
        messageTable.AutoSize = true;
        messageTable.ColumnCount = 3;
        messageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        messageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        messageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        messageTable.Controls.Add(lblMsgName, 0, 0);
        messageTable.Controls.Add(lblSendCycle, 0, 3);
        messageTable.Controls.Add(this.pictureBox1, 2, 3);
        messageTable.Controls.Add(this._ctlMsgName, 1, 0);
        messageTable.Controls.Add(lblExtended, 0, 2);
        messageTable.Controls.Add(this._ctlMsgSendCycle, 1, 3);
        messageTable.Controls.Add(lblMsgIdUnit, 2, 1);
        messageTable.Controls.Add(this._ctlExtendedID, 1, 2);
        messageTable.Controls.Add(lblMsgId, 0, 1);
        messageTable.Controls.Add(this._ctlMsgSelectID, 1, 1);
        messageTable.Dock = System.Windows.Forms.DockStyle.Fill;
        messageTable.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        messageTable.Location = new System.Drawing.Point(10, 21);
        messageTable.Name = StringTable.aho(-1570961599);
        messageTable.RowCount = 5;
        messageTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        messageTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        messageTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        messageTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
        messageTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        messageTable.Size = new System.Drawing.Size(278, 248);
        messageTable.TabIndex = 9;
        // 
        // pictureBox1
        // 
        this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
        this.pictureBox1.Location = new System.Drawing.Point(212, 85);
        this.pictureBox1.Name = StringTable.aho(-1570928701);
        this.pictureBox1.Size = new System.Drawing.Size(21, 23);
        this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.pictureBox1.TabIndex = 8;
        this.pictureBox1.TabStop = false;
        // 
        // _ctlMsgName
        // 
        messageTable.SetColumnSpan(this._ctlMsgName, 2);
        this._ctlMsgName.Dock = System.Windows.Forms.DockStyle.Top;
        this._ctlMsgName.Location = new System.Drawing.Point(119, 3);
        this._ctlMsgName.Name = StringTable.aho(-1570928655);
        this._ctlMsgName.PromptText = StringTable.aho(-1570930645);
        this._ctlMsgName.Size = new System.Drawing.Size(156, 22);
        this._ctlMsgName.TabIndex = 0;
        this._ctlMsgName.TextChanged += new System.EventHandler(this.msgOrSignalNameChanged);
        // 
        // _ctlMsgSendCycle
        // 
        this._ctlMsgSendCycle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._ctlMsgSendCycle.FormattingEnabled = true;
        this._ctlMsgSendCycle.Location = new System.Drawing.Point(119, 85);
        this._ctlMsgSendCycle.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
        this._ctlMsgSendCycle.Name = StringTable.aho(-1570928671);
        this._ctlMsgSendCycle.Size = new System.Drawing.Size(87, 21);
        this._ctlMsgSendCycle.TabIndex = 3;
        this._ctlMsgSendCycle.SelectionChangeCommitted += new System.EventHandler(this.msgIdOrSendCycleValueChanged);
        // 
        // _ctlExtendedID
        // 
        this._ctlExtendedID.AutoSize = true;
        this._ctlExtendedID.Location = new System.Drawing.Point(119, 59);
        this._ctlExtendedID.Name = StringTable.aho(-1570928868);
        this._ctlExtendedID.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this._ctlExtendedID.Size = new System.Drawing.Size(15, 20);
        this._ctlExtendedID.TabIndex = 2;
        this._ctlExtendedID.UseVisualStyleBackColor = true;
        this._ctlExtendedID.CheckedChanged += new System.EventHandler(this.msgIdOrSendCycleValueChanged);
        // 
        // _ctlMsgSelectID
        // 
        this._ctlMsgSelectID.Hexadecimal = true;
        this._ctlMsgSelectID.Location = new System.Drawing.Point(119, 31);
        this._ctlMsgSelectID.Name = StringTable.aho(-1570928887);
        this._ctlMsgSelectID.Size = new System.Drawing.Size(87, 22);
        this._ctlMsgSelectID.TabIndex = 1;
        this._ctlMsgSelectID.Value = new decimal(new int[] { 0, 0, 0, 0 });
        this._ctlMsgSelectID.ValueChanged += new System.EventHandler(this.msgIdOrSendCycleValueChanged);
        // 
        // _ctlMeasurementGroup
        // 
        this._ctlMeasurementGroup.AutoSize = true;
        this._ctlMeasurementGroup.Controls.Add(signalTable);
        this._ctlMeasurementGroup.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ctlMeasurementGroup.Location = new System.Drawing.Point(3, 3);
        this._ctlMeasurementGroup.Margin = new System.Windows.Forms.Padding(10, 6, 3, 6);
        this._ctlMeasurementGroup.Name = StringTable.aho(-1570928835);
        this._ctlMeasurementGroup.Size = new System.Drawing.Size(291, 275);
        this._ctlMeasurementGroup.TabIndex = 1;
        this._ctlMeasurementGroup.TabStop = false;
        this._ctlMeasurementGroup.Text = StringTable.aho(-1570928850);
        this._ctlMeasurementGroup.Visible = false;
        // 
        // _ctlMessageGroup
        // 
        this._ctlMessageGroup.AutoSize = true;
        this._ctlMessageGroup.Controls.Add(messageTable);
        this._ctlMessageGroup.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ctlMessageGroup.Location = new System.Drawing.Point(3, 3);
        this._ctlMessageGroup.Name = StringTable.aho(-1570928817);
        this._ctlMessageGroup.Padding = new System.Windows.Forms.Padding(10, 6, 3, 6);
        this._ctlMessageGroup.Size = new System.Drawing.Size(291, 275);
        this._ctlMessageGroup.TabIndex = 0;
        this._ctlMessageGroup.TabStop = false;
        this._ctlMessageGroup.Text = StringTable.aho(-1570928781);
        this._ctlMessageGroup.Visible = false;
        // 
        // splitContainer
        // 
        splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
        splitContainer.Location = new System.Drawing.Point(0, 0);
        splitContainer.Name = StringTable.aho(-1570950571);
        splitContainer.Panel1.Controls.Add(this._ctlTreeGroup);
        splitContainer.Panel1.Padding = new System.Windows.Forms.Padding(3);
        splitContainer.Panel2.Controls.Add(this._ctlMeasurementGroup);
        splitContainer.Panel2.Controls.Add(this._ctlMessageGroup);
        splitContainer.Panel2.Controls.Add(this._ctlDetailsGroup);
        splitContainer.Panel2.Padding = new System.Windows.Forms.Padding(3);
        splitContainer.Size = new System.Drawing.Size(502, 281);
        splitContainer.SplitterDistance = 201;
        splitContainer.TabIndex = 258;
        // 
        // _ctlTreeGroup
        // 
        this._ctlTreeGroup.Controls.Add(this.signalTree);
        this._ctlTreeGroup.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ctlTreeGroup.Location = new System.Drawing.Point(3, 3);
        this._ctlTreeGroup.Name = StringTable.aho(-1570928430);
        this._ctlTreeGroup.Size = new System.Drawing.Size(195, 275);
        this._ctlTreeGroup.TabIndex = 1;
        this._ctlTreeGroup.TabStop = false;
        this._ctlTreeGroup.Text = StringTable.aho(-1570929005);
        // 
        // signalTree
        // 
        this.signalTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.signalTree.ContextMenuStrip = this._ctlContextMenu;
        this.signalTree.Dock = System.Windows.Forms.DockStyle.Fill;
        this.signalTree.HideSelection = false;
        this.signalTree.ImageIndex = 0;
        this.signalTree.ImageList = this._ilCmds;
        this.signalTree.Location = new System.Drawing.Point(3, 18);
        this.signalTree.Name = StringTable.aho(-1570947755);
        this.signalTree.SelectedImageIndex = 0;
        this.signalTree.Size = new System.Drawing.Size(189, 254);
        this.signalTree.TabIndex = 0;
        this.signalTree.CheckedChanged += new System.EventHandler<AppBase.TreeNodesEventArgs>(this._ctlTreeView_CheckedChanged);
        this.signalTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._ctlTreeView_AfterSelect);
        // 
        // _ctlContextMenu
        // 
        this._ctlContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this._ctlExpandAll,
        this._ctlSep,
        this._ctlAddMeasurementMenu,
        this._ctlAddSignalMenu,
        this._ctlCopyMenu,
        this._ctlDelMeasurementMenu});
        this._ctlContextMenu.Name = StringTable.aho(-1570947752);
        this._ctlContextMenu.Size = new System.Drawing.Size(199, 120);
        this._ctlContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this._ctlAddMeasurement_Opening);
        // 
        // _ctlExpandAll
        // 
        this._ctlExpandAll.Name = StringTable.aho(-1570928386);
        this._ctlExpandAll.Size = new System.Drawing.Size(198, 22);
        this._ctlExpandAll.Text = StringTable.aho(-1570928405);
        this._ctlExpandAll.Click += new System.EventHandler(this._ctlExpandAll_Click);
        // 
        // _ctlSep
        // 
        this._ctlSep.Name = StringTable.aho(-1570929013);
        this._ctlSep.Size = new System.Drawing.Size(195, 6);
        // 
        // _ctlAddMeasurementMenu
        // 
        this._ctlAddMeasurementMenu.Name = StringTable.aho(-1570928967);
        this._ctlAddMeasurementMenu.ShortcutKeyDisplayString = StringTable.aho(-1570928984);
        this._ctlAddMeasurementMenu.Size = new System.Drawing.Size(198, 22);
        this._ctlAddMeasurementMenu.Text = StringTable.aho(-1570928933);
        this._ctlAddMeasurementMenu.Click += new System.EventHandler(this._ctlAddMessage);
        // 
        // _ctlAddSignalMenu
        // 
        this._ctlAddSignalMenu.Name = StringTable.aho(-1570928951);
        this._ctlAddSignalMenu.ShortcutKeyDisplayString = StringTable.aho(-1570928984);
        this._ctlAddSignalMenu.Size = new System.Drawing.Size(198, 22);
        this._ctlAddSignalMenu.Text = StringTable.aho(-1570928923);
        this._ctlAddSignalMenu.Click += new System.EventHandler(this._ctlAddSignal);
        // 
        // _ctlCopyMenu
        // 
        this._ctlCopyMenu.Name = StringTable.aho(-1570960413);
        this._ctlCopyMenu.ShortcutKeyDisplayString = StringTable.aho(-1570929132);
        this._ctlCopyMenu.Size = new System.Drawing.Size(198, 22);
        this._ctlCopyMenu.Text = StringTable.aho(-1570929145);
        this._ctlCopyMenu.Click += new System.EventHandler(this._ctlCopyMenu_Click);
        // 
        // _ctlDelMeasurementMenu
        // 
        this._ctlDelMeasurementMenu.Name = StringTable.aho(-1570929140);
        this._ctlDelMeasurementMenu.ShortcutKeyDisplayString = StringTable.aho(-1570922274);
        this._ctlDelMeasurementMenu.Size = new System.Drawing.Size(198, 22);
        this._ctlDelMeasurementMenu.Text = StringTable.aho(-1570922300);
        this._ctlDelMeasurementMenu.Click += new System.EventHandler(this._ctlDel_Click);
        // 
        // _ilCmds
        // 
        this._ilCmds.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
        this._ilCmds.ImageSize = new System.Drawing.Size(16, 16);
        this._ilCmds.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // _ctlDetailsGroup
        // 
        this._ctlDetailsGroup.Controls.Add(this._ctlHelp);
        this._ctlDetailsGroup.Controls.Add(this._ctlStatus);
        this._ctlDetailsGroup.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ctlDetailsGroup.Location = new System.Drawing.Point(3, 3);
        this._ctlDetailsGroup.Margin = new System.Windows.Forms.Padding(10, 3, 6, 3);
        this._ctlDetailsGroup.Name = StringTable.aho(-1570929093);
        this._ctlDetailsGroup.Size = new System.Drawing.Size(291, 275);
        this._ctlDetailsGroup.TabIndex = 0;
        this._ctlDetailsGroup.TabStop = false;
        this._ctlDetailsGroup.Text = StringTable.aho(-1570935049);
        // 
        // _ctlHelp
        // 
        this._ctlHelp.Alignment = System.Drawing.StringAlignment.Near;
        this._ctlHelp.Dock = System.Windows.Forms.DockStyle.Fill;
        this._ctlHelp.Location = new System.Drawing.Point(3, 18);
        this._ctlHelp.Name = StringTable.aho(-1570929111);
        this._ctlHelp.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
        this._ctlHelp.Size = new System.Drawing.Size(285, 229);
        this._ctlHelp.TabIndex = 7;
        // 
        // _ctlStatus
        // 
        this._ctlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
        this._ctlStatus.Location = new System.Drawing.Point(3, 247);
        this._ctlStatus.Name = StringTable.aho(-1570958915);
        this._ctlStatus.Size = new System.Drawing.Size(285, 25);
        this._ctlStatus.TabIndex = 4;
        this._ctlStatus.Text = StringTable.aho(-1570958915);
        this._ctlStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // CanSimulatorView
        // 
        this.BackColor = System.Drawing.SystemColors.Window;
        this.Controls.Add(splitContainer);
        this.Font = new System.Drawing.Font(StringTable.aho(-1570950581), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Name = StringTable.aho(-1570929061);
        this.Size = new System.Drawing.Size(502, 281);
        signalTable.ResumeLayout(false);
        signalTable.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._ctlStartBit)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._ctlLen)).EndInit();
        messageTable.ResumeLayout(false);
        messageTable.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._ctlMsgSelectID)).EndInit();
        this._ctlMeasurementGroup.ResumeLayout(false);
        this._ctlMeasurementGroup.PerformLayout();
        this._ctlMessageGroup.ResumeLayout(false);
        this._ctlMessageGroup.PerformLayout();
        splitContainer.Panel1.ResumeLayout(false);
        splitContainer.Panel2.ResumeLayout(false);
        splitContainer.Panel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(splitContainer)).EndInit();
        splitContainer.ResumeLayout(false);
        this._ctlTreeGroup.ResumeLayout(false);
        this._ctlContextMenu.ResumeLayout(false);
        this._ctlDetailsGroup.ResumeLayout(false);
        this._ctlDetailsGroup.PerformLayout();
        this.ResumeLayout(false);
    }
}
