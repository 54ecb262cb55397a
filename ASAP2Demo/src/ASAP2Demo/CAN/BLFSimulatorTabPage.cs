/*
 * Replays CAN frames recorded in a BLF log onto a CAN provider, letting the user choose which
 * (channel, id) pairs are sent. When the handle is created, the log is scanned once to count
 * frames per channel and id, build the checkable tree and seed the shared selection dictionary
 * with every pair set to false. Tree check events update that dictionary under a lock. A
 * background worker loop walks the log, skips unselected frames, sleeps for the recorded gaps
 * between sent frames and hands each payload to SendBigInteger. The repetition combo box decides
 * whether the worker stops after one pass (Once becomes Done) or starts another, and
 * SetSending(true) re-arms a finished Once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using AppBase;
using bravelia.BLF;
using bravelia.Comm.CAN;
using bravelia.Helpers;
using ASAP2Demo.Properties;

namespace ASAP2Demo.CAN
{
    internal sealed partial class BLFSimulatorTabPage : BackgroundTabPage
    {
        /// <summary>
        /// Tree depths of the frame tree: the root (all channels), a channel, an ID in a channel.
        /// </summary>
        enum NodeLevel
        {
            /// <summary>
            /// Values follow TreeNode.Level, so Channel (0) is the root node, MessageId (1) is a
            /// channel node and DBCMessageId (2) is an id node; OnFrameTreeViewCheckedChanged casts
            /// Level to this enum directly.
            /// </summary>
            Channel,
            MessageId,
            DBCMessageId,
        }

        /// <summary>
        /// The combo box lists the first two members through EnumDescConverter, and every read of
        /// its selection converts the shown text back to a member.
        /// </summary>
        public enum SendType
        {
            [Description("Only Once")]
            Once,
            /// <summary>
            /// After a Repetition pass nothing changes sendType, so the worker starts the next pass
            /// on its next 1 ms poll.
            /// </summary>
            Repetition,
            /// <summary>
            /// While sendType is Done, the worker idles.
            /// </summary>
            Done
        }

        /// <summary>
        /// Enumerated once in OnHandleCreated and again on every worker pass; disposed in Shutdown.
        /// </summary>
        private readonly BLFFile blfFile;
        /// <summary>
        /// Key is (channel, id), and the value is whether that frame is replayed. It is shared
        /// between the UI thread and the worker.
        /// </summary>
        private readonly Dictionary<Tuple<ushort, uint>, bool> selectedFrames = new Dictionary<Tuple<ushort, uint>, bool>();
        /// <summary>
        /// Written on the UI thread by the combo box, tree and SetSending handlers, and by the
        /// worker when a Once pass ends.
        /// </summary>
        private SendType sendType;
        private IContainer components;
        private ExTreeViewChecked frameTreeView;
        private ImageList imageList;
        private ToolTip toolTip;
        private GroupBox transmitOptionsGroupBox;
        private ContextMenuStrip treeViewContextMenuStrip;
        private ToolStripMenuItem collapseAllToolStripMenuItem;
        private Label headerLabel;
        private Label stateLabel;
        private ComboBox repetitionComboBox;

        /// <summary>
        /// Reached only through the file constructor via this(); it builds the controls and picks
        /// the starting repetition mode.
        /// </summary>
        private BLFSimulatorTabPage()
        {
            InitializeComponent();
            // The order of adding gives image indexes 0, 1 and 2, which OnHandleCreated uses for
            // the root, channel and id nodes.
            imageList.Images.Add(Resources.Schema);
            imageList.Images.Add(Resources.CAN16);
            imageList.Images.Add(bravelia.VaMEditor.Properties.Resources.Frame);
            collapseAllToolStripMenuItem.Image = AppBase.Properties.Resources.collapseAll;
            // Take(2) keeps Done out of the list; Done is only set internally after a single pass.
            repetitionComboBox.Items.AddRange(EnumDescConverter.GetDescriptions<SendType>().Take(2).ToArray());
            repetitionComboBox.SelectedIndex = 0;
            // SelectedIndex 0 is the first listed member, so replay starts in Once mode.
            sendType = EnumDescConverter.GetValue<SendType>((string) repetitionComboBox.SelectedItem);
        }

        /// <summary>
        /// The tab text shows only the file name and the tooltip the full source path.
        /// </summary>
        internal BLFSimulatorTabPage(BLFFile file, CANProviderConfiguration config) : this()
        {
            blfFile = file;
            providerConfiguration = config;
            Text = Path.GetFileName(file.SourceFile);
            ToolTipText = file.SourceFile;
        }

        /// <summary>
        /// Redraws the state label for both values; only a start refreshes sendType.
        /// </summary>
        internal override void SetSending(bool value)
        {
            base.SetSending(value);

            if (value)
            {
                // Reads the combo box again so that a finished Once, now Done, can run again.
                sendType = EnumDescConverter.GetValue<SendType>((string) repetitionComboBox.SelectedItem);
            }

            UpdateState();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Counts frames per channel and id for the tree labels. AddFrame also seeds
            // selectedFrames with every pair as unselected.
            var canMessageList = new Dictionary<ushort, Dictionary<uint, ulong>>();

            // Only objects matched by the CAN_DATA_FRAMES filter are returned, and any type not in
            // the switch is ignored.
            foreach (var messageObject in blfFile.enumObjects(BLFFile.CAN_DATA_FRAMES))
            {
                switch (messageObject)
                {
                    case CANMessage message:
                        AddFrame(message.Channel, message.Id, ref canMessageList);
                        break;
                    case CANFDMessage message:
                        AddFrame(message.Channel, message.Id, ref canMessageList);
                        break;
                    case CANFDMessage64 message:
                        // Channel is narrowed to ushort to match the other frame types.
                        AddFrame((ushort) message.Channel, message.Id, ref canMessageList);
                        break;
                }
            }

            // Fills the header format resource from the log header fields; any Compression value
            // above zero is shown as "enabled".
            headerLabel.Text = string.Format(Resources.strBLFHeader, blfFile.Header.AppID, blfFile.Header.AppMajor, blfFile.Header.AppMinor,
                blfFile.Header.AppBuild, blfFile.Header.ApiNumber[0], blfFile.Header.ApiNumber[1], blfFile.Header.ApiNumber[2],
                blfFile.Header.ApiNumber[3], blfFile.Header.FileSize, blfFile.Header.Started, blfFile.Header.Duration,
                blfFile.Header.ObjectCount,
                blfFile.Header.Compression > 0 ? "enabled" : "disabled");

            // Repainting is suspended while the nodes are added and resumed before sorting.
            frameTreeView.BeginUpdate();

            // The root's Tag stays null because the handler never reads Tag at that level. Every
            // node starts at StateImageIndex 2 rather than 3, which fits selectedFrames starting
            // all false.
            var channelNode = new TreeNode("CAN Frames", 0, 0)
            {
                StateImageIndex = 2
            };

            foreach (var messageDic in canMessageList)
            {
                var channelTreeNode = new TreeNode(string.Format("Channel {0}", messageDic.Key), 1, 1)
                {
                    Tag = messageDic.Key,
                    StateImageIndex = 2
                };

                foreach (var messageTreeNode in messageDic.Value)
                {
                    // The label is the formatted id followed by how many times that pair occurs in
                    // the log, in parentheses.
                    var idTreeNode = new TreeNode(string.Format("{0} ({1})",
                        CANProvider.toCANIDString(messageTreeNode.Key), messageTreeNode.Value), 2, 2)
                    {
                        // A uint key, which the handler casts back with (uint).
                        Tag = messageTreeNode.Key,
                        StateImageIndex = 2
                    };

                    channelTreeNode.Nodes.Add(idTreeNode);
                }

                channelNode.Nodes.Add(channelTreeNode);
            }

            frameTreeView.Nodes.Add(channelNode);
            channelNode.ExpandAll();
            frameTreeView.EndUpdate();
            // Sorting compares node labels as text, so "Channel 10" comes before "Channel 2".
            frameTreeView.Sort();
            UpdateState();
        }

        /// <summary>
        /// Disposes the log only after the base shutdown has run.
        /// </summary>
        internal override void Shutdown(FormClosingEventArgs e)
        {
            base.Shutdown(e);
            blfFile?.Dispose();
        }

        private void OnFrameTreeViewCheckedChanged(object sender, TreeNodesEventArgs e)
        {
            // An empty event is ignored; otherwise only the first node is used, and its level
            // decides which pairs take its checked state.
            if (e.Nodes.Count == 0)
                return;

            var checkedNode = e.Nodes[0];

            // The worker thread reads selectedFrames under the same lock.
            lock (selectedFrames)
            {
                // Values are updated from a copy of the entries, because assigning to the
                // dictionary while enumerating it throws InvalidOperationException.
                var list = selectedFrames.ToList();

                switch ((NodeLevel) checkedNode.Level)
                {
                    // The root covers every pair in every channel.
                    case NodeLevel.Channel:
                        foreach (var keyValuePair in list)
                        {
                            // StateImageIndex 3 is taken as the checked state of the node.
                            selectedFrames[keyValuePair.Key] = checkedNode.StateImageIndex == 3;
                        }

                        break;
                    case NodeLevel.MessageId:
                        // Channel nodes carry a ushort channel in Tag and id nodes a uint id;
                        // these casts depend on that.
                        var channel = (ushort) checkedNode.Tag;

                        foreach (var keyValuePair in list)
                        {
                            if (keyValuePair.Key.Item1 == channel)
                            {
                                selectedFrames[keyValuePair.Key] = checkedNode.StateImageIndex == 3;
                            }
                        }

                        break;
                    case NodeLevel.DBCMessageId:
                        var id = (uint) checkedNode.Tag;
                        // An id node's parent is its channel node, so both parts of the key come
                        // from Tag values.
                        channel = (ushort) checkedNode.Parent.Tag;

                        foreach (var keyValuePair in list)
                        {
                            if (keyValuePair.Key.Item2 == id && keyValuePair.Key.Item1 == channel)
                            {
                                selectedFrames[keyValuePair.Key] = checkedNode.StateImageIndex == 3;
                            }
                        }

                        break;
                }

                // Reading the combo box again here means any check change also re-arms a finished
                // Once.
                sendType = EnumDescConverter.GetValue<SendType>((string) repetitionComboBox.SelectedItem);
                UpdateState();
            }
        }

        /// <summary>
        /// A change made during a pass is seen at the end of that pass; switching to Once mid-pass
        /// makes that pass the last.
        /// </summary>
        private void OnRepetitionSelectionChangeCommitted(object sender, EventArgs e)
        {
            sendType = EnumDescConverter.GetValue<SendType>((string) repetitionComboBox.SelectedItem);
        }

        /// <summary>
        /// For example, three selected pairs while sending give blue text with "running" and 3.
        /// </summary>
        private void UpdateState()
        {
            var selectedNodes = selectedFrames.Sum(value => value.Value ? 1 : 0);
            // Blue only when replay is active and at least one frame is selected; otherwise red.
            stateLabel.ForeColor = GetSending() && selectedNodes > 0 ? Color.Blue : Color.Red;

            // With nothing selected, the no-frames text is shown whether sending or not.
            if (selectedNodes == 0)
            {
                stateLabel.Text = Resources.strBLFSimStateNoFrames;
                return;
            }

            stateLabel.Text = string.Format(Resources.strBLFSimStateFrames,
                GetSending() ? "running" : "stopped", selectedNodes);
        }

        /// <summary>
        /// Level above 1 is an id node.
        /// </summary>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // The menu opens only for the root or a channel node. That also guarantees
            // SelectedNode is non-null in OnCollapseAllClick.
            e.Cancel = frameTreeView.SelectedNode == null || frameTreeView.SelectedNode.Level > 1;
        }

        /// <summary>
        /// Acts only on the selected node, not on the whole tree.
        /// </summary>
        private void OnCollapseAllClick(object sender, EventArgs e)
        {
            frameTreeView.SelectedNode.Collapse();
        }

        private protected override void RunWorker()
        {
            // No line of the loop sets wait to anything but 1.
            var wait = 1;

            // Polls every 1 ms while idle; the loop ends once stopSignal is set.
            while (!stopSignal.WaitOne(wait))
            {
                // Frames are sent only while GetSending() returns true; UpdateState shows that
                // state as "running".
                if (!GetSending() || sendType == SendType.Done)
                {
                    wait = 1;
                    continue;
                }

                lock (selectedFrames)
                {
                    // A pass is not started with nothing selected, so the log is not walked for
                    // nothing.
                    if (selectedFrames.Values.Sum(value => value ? 1 : 0) == 0)
                    {
                        wait = 1;
                        continue;
                    }
                }

                // Checked again before starting a pass, which can run for the whole log duration.
                if (stopSignal.WaitOne(0))
                {
                    return;
                }

                // Holds the timestamp of the last sent frame; NaN means none has been sent in this
                // pass yet.
                var delta = double.NaN;

                foreach (var messageObject in blfFile.enumObjects(BLFFile.CAN_DATA_FRAMES))
                {
                    if (stopSignal.WaitOne(0))
                    {
                        return;
                    }

                    // Leaves the pass as soon as the state flips, so no further frames are sent
                    // from this pass.
                    if (!GetSending())
                    {
                        break;
                    }

                    // Classic frames take their byte count from Dlc, while the FD types use
                    // ValidDataBytes.
                    byte[] data = null;
                    ushort channel;
                    uint id;
                    byte dataLength;
                    double timestamp;

                    switch (messageObject)
                    {
                        case CANMessage message:
                            channel = message.Channel;
                            id = message.Id;
                            dataLength = message.Dlc;
                            data = message.Data;
                            break;
                        case CANFDMessage message:
                            channel = message.Channel;
                            id = message.Id;
                            dataLength = message.ValidDataBytes;
                            data = message.Data;
                            break;
                        case CANFDManaged message:
                            channel = message.Channel;
                            id = message.Id;
                            dataLength = message.ValidDataBytes;
                            data = message.Data;
                            break;
                        // Other object types are skipped without touching delta, so they add no
                        // wait.
                        default:
                            continue;
                    }

                    lock (selectedFrames)
                    {
                        // Only (channel, id) pairs added by AddFrame exist as keys, so this
                        // indexer relies on the tree-building scan having seen the pair.
                        if (!selectedFrames[new Tuple<ushort, uint>(channel, id)])
                        {
                            continue;
                        }
                    }

                    // The timestamp is read only for selected frames, so a wait spans any skipped
                    // frames between them. For example, selected frames at 2.0 s and 2.4 s with a
                    // skipped one at 2.1 s give one 400000 µs wait.
                    timestamp = messageObject.getTimestamp();

                    if (!double.IsNaN(delta))
                    {
                        // Sleeps for the recorded gap between this frame and the previous selected
                        // one, converted from seconds to microseconds. For example, 1.000250 then
                        // 1.001000 gives 750 µs. The first frame of each pass goes out without
                        // waiting because delta starts as NaN.
                        TimeBase.BlockForMicroSecs((int) ((timestamp - delta) * 1000000), stopSignal);
                    }

                    delta = timestamp;
                    var messageData = default(BigInteger);
                    // Bytes are assembled little-endian: data[0] ends up least significant. For
                    // example, data {0x11, 0x22, 0x33} with dataLength 3 gives 0x332211. A
                    // dataLength of 0 gives 0 and data is not read.
                    messageData = dataLength > 0 ? data[dataLength - 1] : 0;

                    // With dataLength 1 or 0, i starts below zero and the loop does not run.
                    for (var i = dataLength - 2; i >= 0; i--)
                    {
                        messageData <<= 8;
                        messageData |= data[i];
                    }

                    // Only the id, value and byte length are passed on; the channel is used only
                    // for the selection check.
                    SendBigInteger(id, ref messageData, dataLength);
                }

                // A single pass is done, including one cut short by the break above. Done makes
                // the worker idle until SetSending(true) or a tree or combo change reads the combo
                // box again.
                if (sendType == SendType.Once)
                {
                    sendType = SendType.Done;
                }
            }
        }

        /// <summary>
        /// Frees the designer container, which holds the context menu, image list and tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Left split panel holds the frame tree; right panel holds the repetition combo box in row
        /// 0, the header label in the stretching row 1 and the state label in row 2.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            frameTreeView = new ExTreeViewChecked();
            treeViewContextMenuStrip = new ContextMenuStrip(components);
            collapseAllToolStripMenuItem = new ToolStripMenuItem();
            imageList = new ImageList(components);
            transmitOptionsGroupBox = new GroupBox();
            headerLabel = new Label();
            stateLabel = new Label();
            repetitionComboBox = new ComboBox();
            toolTip = new ToolTip(components);
            var splitContainer1 = new SplitContainer();
            var groupBox1 = new GroupBox();
            var tableLayoutPanel1 = new TableLayoutPanel();
            var label2 = new Label();
            ((ISupportInitialize) splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            groupBox1.SuspendLayout();
            treeViewContextMenuStrip.SuspendLayout();
            transmitOptionsGroupBox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "BLFSimulatorSplitContainer";
            splitContainer1.Panel1.Controls.Add(groupBox1);
            splitContainer1.Panel1.Padding = new Padding(3);
            splitContainer1.Panel2.Controls.Add(transmitOptionsGroupBox);
            splitContainer1.Panel2.Padding = new Padding(3);
            splitContainer1.Size = new System.Drawing.Size(416, 325);
            splitContainer1.SplitterDistance = 176;
            splitContainer1.TabIndex = 0;
            groupBox1.Controls.Add(frameTreeView);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(3, 3);
            groupBox1.Name = "FrameToTransmitGroupBox";
            groupBox1.Size = new System.Drawing.Size(170, 319);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Frame to transmit";
            frameTreeView.BorderStyle = BorderStyle.None;
            frameTreeView.ContextMenuStrip = treeViewContextMenuStrip;
            frameTreeView.Dock = DockStyle.Fill;
            frameTreeView.HideSelection = false;
            frameTreeView.ImageIndex = 0;
            frameTreeView.ImageList = imageList;
            frameTreeView.Location = new System.Drawing.Point(3, 16);
            frameTreeView.Name = "FrameToTransmitTreeView";
            frameTreeView.SelectedImageIndex = 0;
            frameTreeView.Size = new System.Drawing.Size(164, 300);
            frameTreeView.TabIndex = 0;
            frameTreeView.CheckedChanged += OnFrameTreeViewCheckedChanged;
            treeViewContextMenuStrip.Items.AddRange(new ToolStripItem[] {collapseAllToolStripMenuItem});
            treeViewContextMenuStrip.Name = "TreeViewContextMenuStrip";
            treeViewContextMenuStrip.Size = new System.Drawing.Size(120, 26);
            treeViewContextMenuStrip.Opening += OnContextMenuOpening;
            collapseAllToolStripMenuItem.Name = "DeselectAllNodesToolStripMenuItem";
            collapseAllToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            collapseAllToolStripMenuItem.Text = "Collapse all";
            collapseAllToolStripMenuItem.Click += OnCollapseAllClick;
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new System.Drawing.Size(16, 16);
            imageList.TransparentColor = Color.Transparent;
            transmitOptionsGroupBox.AutoSize = true;
            transmitOptionsGroupBox.Controls.Add(tableLayoutPanel1);
            transmitOptionsGroupBox.Dock = DockStyle.Fill;
            transmitOptionsGroupBox.Location = new System.Drawing.Point(3, 3);
            transmitOptionsGroupBox.Margin = new Padding(10, 3, 6, 6);
            transmitOptionsGroupBox.Name = "TransmitOptionsGroupBox";
            transmitOptionsGroupBox.Size = new System.Drawing.Size(230, 319);
            transmitOptionsGroupBox.TabIndex = 0;
            transmitOptionsGroupBox.TabStop = false;
            transmitOptionsGroupBox.Text = "Transmit Options";
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(headerLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(stateLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(label2, 0, 0);
            tableLayoutPanel1.Controls.Add(repetitionComboBox, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            tableLayoutPanel1.Name = "FilePropertiesTableLayoutPanel";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(224, 300);
            tableLayoutPanel1.TabIndex = 1;
            headerLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(headerLabel, 2);
            stateLabel.Dock = DockStyle.Fill;
            headerLabel.Location = new System.Drawing.Point(3, 27);
            headerLabel.Name = "HeaderLabel";
            headerLabel.Size = new System.Drawing.Size(0, 13);
            headerLabel.TabIndex = 2;
            stateLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(stateLabel, 2);
            stateLabel.Dock = DockStyle.Bottom;
            stateLabel.Location = new System.Drawing.Point(3, 287);
            stateLabel.Name = "StateLable";
            stateLabel.Size = new System.Drawing.Size(218, 13);
            stateLabel.TabIndex = 3;
            stateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 0);
            label2.Name = "TypeLabel";
            label2.Padding = new Padding(0, 5, 0, 0);
            label2.Size = new System.Drawing.Size(63, 18);
            label2.TabIndex = 0;
            label2.Text = "Repetition:";
            repetitionComboBox.Dock = DockStyle.Top;
            repetitionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            repetitionComboBox.FormattingEnabled = true;
            repetitionComboBox.Location = new System.Drawing.Point(72, 3);
            repetitionComboBox.Name = "RepetitionComboBox";
            repetitionComboBox.Size = new System.Drawing.Size(149, 21);
            repetitionComboBox.TabIndex = 1;
            repetitionComboBox.SelectionChangeCommitted += OnRepetitionSelectionChangeCommitted;
            BackColor = SystemColors.Window;
            Controls.Add(splitContainer1);
            Name = "BLFSimulatorTabPage";
            Size = new System.Drawing.Size(416, 325);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize) splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            treeViewContextMenuStrip.ResumeLayout(false);
            transmitOptionsGroupBox.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// A repeated pair increments its count and resets its selection to false.
        /// </summary>
        private void AddFrame(ushort channel, uint id, ref Dictionary<ushort, Dictionary<uint, ulong>> frameCounts)
        {
            // For example, pairs (1, 0x100), (1, 0x100), (2, 0x200) give {1: {0x100: 2}, 2:
            // {0x200: 1}}.
            if (!frameCounts.TryGetValue(channel, out var messageList))
            {
                frameCounts[channel] = new Dictionary<uint, ulong>() {{id, 1}};
            }
            else
            {
                messageList[id] = messageList.TryGetValue(id, out var ulvalue) ? ulvalue + 1 : 1;
            }

            // Tuple keys compare by value, so a repeated pair writes to the same entry instead of
            // adding one.
            selectedFrames[new Tuple<ushort, uint>(channel, id)] = false;
        }
    }
}
