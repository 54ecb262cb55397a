/*
 * Builds a checkable tree of sources, messages and signals from a DBC file and sends synthetic CAN
 * frames for the ticked signals from a background loop. Ticking tree nodes changes the shared
 * SelectedDict under the write lock of accessLock, and RunWorker walks it under the read lock. For
 * each selected message, GenerateFrames packs a counter value into each signal's bits through
 * SetRaw and passes the finished BigInteger to SendBigInteger. The rate comes from the SendCycle
 * chosen in the combo box, read again when sending starts, when the selection changes and when the
 * user commits a new choice. Selecting a node shows a detail box for its level.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using bravelia.DBC;
using bravelia.Comm.CAN;
using bravelia.Helpers;
using System.Numerics;

using L = ASAP2Demo.Properties.Resources;
using R = bravelia.VaMEditor.Properties.Resources;
using AppBase;

namespace ASAP2Demo.CAN
{
    /// <summary>
    /// Relies on BackgroundTabPage for accessLock, stopSignal, providerConfiguration, GetSending,
    /// SetSending and SendBigInteger, none of which is declared in this class.
    /// </summary>
    sealed class DBCSimulatorTabPage : BackgroundTabPage
    {
        /// <summary>
        /// The order must match TreeNode.Level depth 0 to 3, because node levels are cast to this
        /// enum.
        /// </summary>
        enum NodeLevel
        {
            /// <summary>
            /// The root node is the only node at this level and carries no Tag, so no cast is made
            /// for it in SelectedChanged.
            /// </summary>
            Header,
            Database,
            Message,
            Signal,
        }

        /// <summary>
        /// Set only by the internal constructor, and OnHandleCreated reads it, so the page has to
        /// be built through that constructor.
        /// </summary>
        readonly DBCFile file;
        /// <summary>
        /// Holds the current rate, which is read and written by the UI thread and by the worker
        /// loop (the loop sets it to Done after a one-shot round).
        /// </summary>
        SendCycle eSendCycle;
        
        /// <summary>
        /// Shared with the worker loop, so any change goes through NodesChecked under the write
        /// lock.
        /// </summary>
        readonly SelectedDict sel = new SelectedDict();

        System.ComponentModel.IContainer components;
        ExTreeViewChecked ttvMain;
        ComboBox cmbCycles;
        Label lblStatus;
        ImageList ilDummy;
        ToolTip ttMain;
        GroupBox gbObem;
        GroupBox gbMigrationMatrix;
        GroupBox gbPath;
        GroupBox gbPaths;
        ExLabel llblSignalInfo;
        ExLabel llblMessageInfo;
        ExLabel llblSourceInfo;
        PictureBox pbLoop;
        ContextMenuStrip cmsTree;
        ToolStripMenuItem tsmiCollapse;

// -------------   c'tor   ----------------
        DBCSimulatorTabPage()
        {
            this.InitializeComponent();
            // The order of the images gives indexes 0 to 3, which OnHandleCreated uses for root,
            // source, message and signal nodes, in the same order as NodeLevel.
            this.ilDummy.Images.Add(L.Schema);
            this.ilDummy.Images.Add(L.ecu);
            this.ilDummy.Images.Add(L.CAN16);
            this.ilDummy.Images.Add(R.Measurement);

            this.pbLoop.Image = R.Time;

            List<string> ls = EnumDescConverter.GetDescriptions<SendCycle>().ToList();
            // The last description is not offered as a choice.
            ls.RemoveAt(ls.Count - 1);
            this.cmbCycles.Items.AddRange(ls.ToArray());
            // Selecting index 0 and reading it back starts eSendCycle at the first offered cycle,
            // matching what the combo box shows.
            this.cmbCycles.SelectedIndex = 0;
            this.eSendCycle = EnumDescConverter.GetValue<SendCycle>((string)this.cmbCycles.SelectedItem);

            this.ttMain.SetToolTip(this.cmbCycles, L.strTTCANSimSelectSendCycle);
            this.tsmiCollapse.Image = AppBase.Properties.Resources.collapseAll;
        }
        /// <summary>
        /// The chained private constructor creates the controls first. The tab shows the file name
        /// and its tooltip shows the full path.
        /// </summary>
        internal DBCSimulatorTabPage(DBCFile f, CANProviderConfiguration c) : this()
        {
            file = f;
            providerConfiguration = c;
            this.Text = System.IO.Path.GetFileName(f.SourceFile);
            this.ToolTipText = f.SourceFile;
        }
        // override
        internal override void SetSending(bool value)
        {
            base.SetSending(value);
            if (value)
                this.eSendCycle = EnumDescConverter.GetValue<SendCycle>((string)this.cmbCycles.SelectedItem);
            SetInfoText();
        }

        /// <summary>
        /// The tree is filled only here, so its levels line up with NodeLevel: root, source,
        /// message, signal. Every Tag at levels 1 to 3 holds the matching DBC type, which
        /// SelectedChanged and NodesChecked cast to.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ttvMain.BeginUpdate();
            // State image 2 is the unchecked state, as handled in NodesChecked.
            TreeNode ndMain = new TreeNode(L.strOnlyLeftBrackets, 0, 0) { StateImageIndex = 2 };// display only 
            foreach (var src in file.Sources.Values)
            {
                TreeNode ndSrc = new TreeNode(src.Name, 1, 1) { Tag = src, StateImageIndex = 2 };
                foreach (var msg in src.Messages)
                {
                    // Invalid messages are not offered.
                    if (!msg.IsValid) continue;
                    TreeNode ndMsg = new TreeNode(msg.Name + L.strCANMsgTN06120 + CANProvider.toCANIDString(msg.ID), 2, 2) { Tag = msg, StateImageIndex = 2 };
                    foreach (var sig in msg.Signals)
                    {
                        // Switch signals are not offered, because GenerateFrames writes them on
                        // its own.
                        if (sig.IsMultiplexSignal) continue;
                        ndMsg.Nodes.Add(new TreeNode(sig.Name, 3, 3) { Tag = sig, StateImageIndex = 2 });
                    }
                    // Empty messages and sources are left out, so every Database and Message node
                    // has children.
                    if (ndMsg.Nodes.Count > 0)
                        ndSrc.Nodes.Add(ndMsg);
                }
                if (ndSrc.Nodes.Count > 0)
                    ndMain.Nodes.Add(ndSrc);
            }
            // add
            ttvMain.Nodes.Add(ndMain);
            ndMain.ExpandAll();
            ttvMain.EndUpdate();
            // Sorting runs on the finished tree, after EndUpdate.
            ttvMain.Sort();
            this.SetInfoText();
        }

        /// <summary>
        /// All four detail boxes are hidden first, so at most one is visible after any selection.
        /// The Tag casts rely on the layout built in OnHandleCreated.
        /// </summary>
        void SelectedChanged(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null) return;
            GroupBox gb = this.gbObem,
                gb01 = this.gbMigrationMatrix,
                    gb02 = this.gbPaths,
                        gb03 = this.gbPath;
            gb03.Visible = gb02.Visible = gb01.Visible = gb.Visible = false;
            switch ((NodeLevel)e.Node.Level)
            {
                case NodeLevel.Header:
                    gb.Visible = true;
                    break;
                case NodeLevel.Database:
                    DBCFile.SourceType src = (DBCFile.SourceType)e.Node.Tag;
                    // n counts every signal of every message in the source, including multiplex
                    // switches and signals of invalid messages, which the tree leaves out.
                    int n = 0;
                    foreach (var msg in src.Messages)
                        n += msg.Signals.Count;
                    this.llblSourceInfo.Text = string.Format(L.strDBCSimDevText, src.Messages.Count, n, src.Comment);
                    gb01.Visible = true;
                    break;
                case NodeLevel.Message:
                    DBCFile.MsgType msg2 = (DBCFile.MsgType)e.Node.Tag;
                    // Signals.Count includes the switch signal, which has no node in the tree.
                    this.llblMessageInfo.Text = string.Format(L.strDBCSimMsgText, msg2.IDString, msg2.Signals.Count, msg2.Comment);
                    gb02.Visible = true;
                    break;
                case NodeLevel.Signal:
                    DBCFile.SignalType sig = (DBCFile.SignalType)e.Node.Tag;
                    // A bitfield also shows its length, and the unit appears in brackets only when
                    // one is set.
                    this.llblSignalInfo.Text = string.Format(L.strDBCSimSigText
                        , EnumDescConverter.GetDescription<DATA_TYPE>(sig.DataType)
                        , sig.DataType== DATA_TYPE.BITFIELD ? string.Format(L.strDBCSimSigfText, sig.Len) : string.Empty
                        , sig.Min
                        , sig.Max
                        , string.IsNullOrEmpty(sig.Unit) ? string.Empty : L.strDBCSimUnText + sig.Unit + "]"
                        , sig.Factor
                        , sig.Offset
                        , sig.Comment
                        );
                    gb03.Visible = true;
                    break;
            }
        }
		// hierarchy check
        void NodesChecked(object sender, TreeNodesEventArgs e)
        {
            try
            {
                // The worker enumerates sel under the read lock, so sel may only change under the
                // write lock.
                accessLock.EnterWriteLock(); // exclusive access
                foreach (TreeNode nd in e.Nodes)
                {
                    // Only signal nodes change the selection. Nodes of other levels in e.Nodes are
                    // skipped.
                    if (nd.Tag is DBCFile.SignalType)
                    {
                        switch (nd.StateImageIndex)
                        {
                            case 2: // unchecked
                                this.sel.RemoveSignal((DBCFile.SignalType)nd.Tag);
                                break;
                            case 3: // checked
                                this.sel.AddSignal((DBCFile.SignalType)nd.Tag);
                                break;
                            default:
                                // The finally block still releases the write lock. Signals handled
                                // before this node stay changed, and sorting and the status update
                                // are skipped.
                                throw new ApplicationException(L.strDBCSimExcText);
                        }
                    }
                }
                // Signals are kept ordered by Start so frames are packed in bit order.
                sel.SortSignals();
                // Re-reading the cycle lets a one-shot cycle fire again after the selection
                // changes.
                this.eSendCycle = EnumDescConverter.GetValue<SendCycle>((string)this.cmbCycles.SelectedItem);
                // The write lock is already held, so SetInfoText must not take the read lock.
                SetInfoText(false);
            }
            finally
            {
                accessLock.ExitWriteLock();
            }
        }
        // new cycle time
        void IndexChanged(object sender, EventArgs e)
        {
            // This is wired to SelectionChangeCommitted, which fires only on a user choice, not on
            // the SelectedIndex set in the constructor.
            this.eSendCycle = EnumDescConverter.GetValue<SendCycle>((string)this.cmbCycles.SelectedItem);
        }

        /// <summary>
        /// Pass false only when the caller already holds the write lock, as NodesChecked does.
        /// </summary>
        void SetInfoText(bool _locking = true)
        {
            if (_locking) accessLock.EnterReadLock();
            // c is the number of messages, and i is the number of selected signals over all
            // messages.
            int c = sel.Count;
            int i = sel.GetCount();
            if (_locking) accessLock.ExitReadLock();
            // The label is blue only while sending with at least one signal, and red otherwise.
            // The text names the mode (strSim while sending, strMng otherwise) with the signal and
            // message counts.
            this.lblStatus.ForeColor = GetSending() && i > 0 ? System.Drawing.Color.Blue : System.Drawing.Color.Red;
            if (i == 0)
                this.lblStatus.Text = L.strDBCSimStateNoSignals;
            else
                this.lblStatus.Text = string.Format(L.strDBCSimStateSignals, GetSending() ? L.strSim : L.strMng, i, c);
        }

		// context menu opening, hide for wrong nodes
		void ContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu is shown only for nodes down to Message level, because signal nodes have
            // nothing to collapse.
            e.Cancel = ttvMain.SelectedNode == null || ttvMain.SelectedNode.Level > (int)NodeLevel.Message;
        }
		// collapse selected node
        void tsmiCollapseClick(object sender, EventArgs e)
        {
            // ContextMenuOpening cancels the menu when nothing is selected, so SelectedNode is set
            // whenever this runs.
            ttvMain.SelectedNode.Collapse();
        }
		// set physical value raw 
		// see VeCTOR DBC-File Format Documentation (Version 01.07.00 / 15.11.06)
        static ulong SetRaw(ref BigInteger x, ref int end, DBCFile.SignalType sig, ulong v_dh, ref ulong iMultiplicity, ulong multiplicityValue)
        {
            ulong v = 0;
			bool isWrongByteOrder = BitConverter.IsLittleEndian != sig.IsLittleEndian;
            // Multiplexed signals take the shared counter iMultiplicity as their value. All other
            // signals take the round counter, so every plain signal in a round carries the same
            // number, cut to its own width.
            ulong v_dec = sig.IsMultiplexed ? iMultiplicity : v_dh;
            ulong u;
            switch (sig.DataType)
            {
                case DATA_TYPE.BITFIELD: // BINARY  
                    // u is 2 to the power Len. For example, Len 4 and counter 21 give 21 % 16 = 5.
                    u = 1UL << sig.Len;
                    v = v_dec % u;
                    break;
                case DATA_TYPE.UBYTE:    // 1-Byte         
                    // The counter wraps to the type's width. For example, round 300 becomes 300 %
                    // 256 = 44.
                    v = v_dec % (1 << 8);
                    break;
                case DATA_TYPE.SBYTE:    // 1-Byte         
                    // Signed types are shifted into offset form by subtracting MinValue. For
                    // example, counter 0 gives 0x80 and counter 200 gives (sbyte)-56 + 128 = 72.
                    v = (ulong)((sbyte)(v_dec % (1 << 8)) - sbyte.MinValue) & byte.MaxValue;
                    break;
                case DATA_TYPE.UWORD:    // 2-Byte unsigned
                    v = v_dec % (1 << 16);
                    // Bytes are swapped when the host byte order differs from the signal's byte
                    // order.
                    if (isWrongByteOrder) v = ((ushort)v).changeEndianess();
                    break;
                case DATA_TYPE.SWORD:    // 2-Byte signed     
                    // Counter 0 gives (short)0 + 32768 = 0x8000, the middle of the 16-bit range.
                    v = (ulong)((short)(v_dec % (1 << 16)) - short.MinValue) & ushort.MaxValue;
                    if (isWrongByteOrder) v = ((ushort)v).changeEndianess();
                    break;
                case DATA_TYPE.ULONG:    // 4-Byte unsigned        
                    v = v_dec % (1L << 32);
                    if (isWrongByteOrder) v = ((uint)v).changeEndianess();
                    break;
                case DATA_TYPE.SLONG:    // 4-Byte signed          
                    // Counter 0 gives 0 + 2147483648 = 0x80000000.
                    v = (ulong)((int)(v_dec % (1L << 32)) - int.MinValue) & uint.MaxValue;
                    if (isWrongByteOrder) v = ((uint)v).changeEndianess();
                    break;
                case DATA_TYPE.A_UINT64:
                    v = v_dec % ulong.MaxValue;
                    if (isWrongByteOrder) v = v.changeEndianess();
                    break;
                case DATA_TYPE.A_INT64:    // 8-Byte signed
                    // With wrapping ulong arithmetic this subtracts 2^63, so counter 0 gives
                    // 0x8000000000000000.
                    v = (v_dec % ulong.MaxValue - long.MaxValue - 1) & ulong.MaxValue;
                    if (isWrongByteOrder) v = v.changeEndianess();
                    break;
                case DATA_TYPE.FLOAT32_IEEE:
                    // The counter is converted to a float and its IEEE bit pattern is used. For
                    // example, counter 1 gives 0x3F800000 before any byte swap.
                    byte[] by = BitConverter.GetBytes(Convert.ToSingle(v_dec));
                    if (isWrongByteOrder) by = by.changeEndianess(0, by.Length);
                    v = BitConverter.ToUInt32(by, 0);
                    break;
                case DATA_TYPE.FLOAT64_IEEE:
                    by = BitConverter.GetBytes(Convert.ToDouble(v_dec));
                    if (isWrongByteOrder) by = by.changeEndianess(0, by.Length);
                    v = BitConverter.ToUInt64(by, 0);
                    break;
                default:
                    throw new NotSupportedException(sig.DataType.ToString());
            }
            // multiplexer 
            if (sig.IsMultiplexed && !sig.IsMultiplexSignal)//switch
            {
                // A multiplexed signal keeps its value only when the switch value passed in
                // matches its MultiplexValue, and only then does the shared counter advance.
                // Otherwise it is zeroed, so the OR below leaves the frame bits unchanged, but it
                // still extends the frame length.
                if (sig.IsMultiplexed && multiplicityValue == sig.MultiplexValue)
                    iMultiplicity++;
                else v = 0;                
            }
            int lsb;// lsb byte
            // lsb is the index of the byte that holds the start bit.
            lsb = sig.Start / 8;
            // The frame length in bytes is the highest byte any signal reaches. For example, Start
            // 12 and Len 10 end in bit 21, which is byte 2, so the length is at least 3.
            end = Math.Max(end, sig.IsLittleEndian ? (sig.Start + sig.Len - 1) / 8 + 1 : lsb + ((sig.Len - 1) / 8 + 1));// highest signal 
			// set raw data 
            x = x | ((v & sig.Mask) << sig.GetLsbStart());
            return v;
        }


        /// <summary>
        /// Builds and sends one frame for a message. The switch signal, if any, is written first
        /// even though it has no tree node, and its raw value becomes the switch value for the
        /// rest. Then each selected signal is written in list order, ordered by Start after
        /// SortSignals. The list is never empty, because SelectedDict drops messages that lose
        /// their last signal.
        /// </summary>
        void GenerateFrames(ulong thread_cnt, ref ulong iCnt_mess, KeyValuePair<DBCFile.MsgType, List<DBCFile.SignalType>> kvp)
        {
            DBCFile.MsgType msg = kvp.Key;
            List<DBCFile.SignalType> sigs = kvp.Value;
            // This stays 0 until a signal is written, and SetRaw only raises it.
            int cnt = 0;                    // length of frame, maximum of each "start + len" of all signals
            BigInteger raw = 0;             // 8 bytes of data
            // Messages without a switch pass ulong.MaxValue as the switch value.
            ulong mask = ulong.MaxValue;    // multiplicity-mask default

            // multiplicity-signal
            DBCFile.SignalType sigMult = msg.getMultiplexSignal();
            if (sigMult != null)
                mask = SetRaw(ref raw, ref cnt, sigMult, thread_cnt, ref iCnt_mess, mask);
            //setting of each used signal
            foreach (DBCFile.SignalType sig in sigs)
                SetRaw(ref raw, ref cnt, sig, thread_cnt, ref iCnt_mess, mask);
            SendBigInteger(msg.ID, ref raw, cnt);
        }

        /// <summary>
        /// Polls about once a millisecond and ends as soon as stopSignal.WaitOne returns true.
        /// </summary>
        private protected override void RunWorker()
        {
            TimeSpan last = TimeBase.Elapsed;
            // Counts completed rounds and is passed as the value of every plain signal.
            ulong iCnt = 0;
            // Shared by every multiplexed signal of every message across all rounds, so it keeps
            // counting across messages.
            ulong iCnt_mess = 0;
            while (!stopSignal.WaitOne(1))
            {
                // Frames are sent only while GetSending() returns true. Resetting last while idle
                // makes the first round wait one full interval.
                if (!this.GetSending() || eSendCycle == SendCycle.Done)
                    last = TimeBase.Elapsed;
                else
                {
                    TimeSpan curr = TimeBase.Elapsed;
                    double dif = curr.Subtract(last).TotalMilliseconds;
                    // A cycle value of 0 means send once: it is switched to Done, this pass still
                    // sends one round, and then the worker stays idle until the cycle is read from
                    // the combo box again.
                    if ((int)eSendCycle == 0) eSendCycle = SendCycle.Done;
                    else if (dif < TimeSpan.FromMilliseconds(1000.0 / (int)eSendCycle).TotalMilliseconds)
                        continue;

                    // Timing is measured from the start of the previous round, not its end.
                    last = curr;
                    try
                    {
                        accessLock.EnterReadLock();
                        if (sel.GetCount() > 0)
                        {
                            // NodesChecked needs the write lock, so it cannot change sel while
                            // this loop walks it.
                            foreach (KeyValuePair<DBCFile.MsgType, List<DBCFile.SignalType>> kvp in this.sel)
                            {
                                // If GetSending() turns false, the round ends early.
                                if (!GetSending())
                                    break;
                                GenerateFrames(iCnt, ref iCnt_mess, kvp);                                
                            }
                            // The round counter only advances when something was sent.
                            iCnt++;
                        }                        
                    }
                    catch
                    { }
                    finally
                    {
                        // The read lock is released even when a round throws. The caught exception
                        // ends only that round, and the loop keeps going.
                        accessLock.ExitReadLock();
                    }
                }
            }
        }

        /// <summary>
        /// components owns the context menu, image list and tooltip created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree sits in the left panel. The four detail boxes are all docked to fill the right
        /// panel, and only gbObem starts visible, so SelectedChanged decides which one shows.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbLoop = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.cmbCycles = new System.Windows.Forms.ComboBox();
            this.gbPath = new System.Windows.Forms.GroupBox();
            this.llblSignalInfo = new AppBase.ExLabel();
            this.gbPaths = new System.Windows.Forms.GroupBox();
            this.llblMessageInfo = new AppBase.ExLabel();
            this.gbMigrationMatrix = new System.Windows.Forms.GroupBox();
            this.llblSourceInfo = new AppBase.ExLabel();
            this.ttvMain = new AppBase.ExTreeViewChecked();
            this.cmsTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this.ilDummy = new System.Windows.Forms.ImageList(this.components);
            this.gbObem = new System.Windows.Forms.GroupBox();
            this.ttMain = new System.Windows.Forms.ToolTip(this.components);
            System.Windows.Forms.Label lblCycle = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel tlpOverview = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.SplitContainer scMain = new System.Windows.Forms.SplitContainer();
            System.Windows.Forms.GroupBox gbTree = new System.Windows.Forms.GroupBox();
            tlpOverview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoop)).BeginInit();
            this.gbPath.SuspendLayout();
            this.gbPaths.SuspendLayout();
            this.gbMigrationMatrix.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(scMain)).BeginInit();
            scMain.Panel1.SuspendLayout();
            scMain.Panel2.SuspendLayout();
            scMain.SuspendLayout();
            gbTree.SuspendLayout();
            this.cmsTree.SuspendLayout();
            this.gbObem.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCycle
            // 
            lblCycle.AutoSize = true;
            lblCycle.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            lblCycle.Location = new System.Drawing.Point(3, 0);
            lblCycle.Name = "lblCycle";
            lblCycle.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            lblCycle.Size = new System.Drawing.Size(110, 18);
            lblCycle.TabIndex = 6;
            lblCycle.Text = string.Empty;
            // 
            // tlpOverview
            // 
            tlpOverview.AutoSize = true;
            tlpOverview.ColumnCount = 3;
            tlpOverview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpOverview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpOverview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpOverview.Controls.Add(this.pbLoop, 2, 0);
            tlpOverview.Controls.Add(this.lblStatus, 0, 1);
            tlpOverview.Controls.Add(lblCycle, 0, 0);
            tlpOverview.Controls.Add(this.cmbCycles, 1, 0);
            tlpOverview.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpOverview.Location = new System.Drawing.Point(3, 18);
            tlpOverview.Name = "tlpOverview";
            tlpOverview.RowCount = 2;
            tlpOverview.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpOverview.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpOverview.Size = new System.Drawing.Size(148, 298);
            tlpOverview.TabIndex = 10;
            // 
            // pbLoop
            // 
            this.pbLoop.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbLoop.Location = new System.Drawing.Point(124, 3);
            this.pbLoop.Name = "pbLoop";
            this.pbLoop.Size = new System.Drawing.Size(21, 21);
            this.pbLoop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbLoop.TabIndex = 9;
            this.pbLoop.TabStop = false;
            // 
            // lblStatus
            // 
            tlpOverview.SetColumnSpan(this.lblStatus, 3);
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblStatus.Location = new System.Drawing.Point(3, 273);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(142, 25);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "lblStatus";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbCycles
            // 
            this.cmbCycles.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmbCycles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCycles.FormattingEnabled = true;
            this.cmbCycles.Location = new System.Drawing.Point(119, 3);
            this.cmbCycles.Name = "cmbCycles";
            this.cmbCycles.Size = new System.Drawing.Size(1, 21);
            this.cmbCycles.TabIndex = 5;
            this.cmbCycles.SelectionChangeCommitted += new System.EventHandler(this.IndexChanged);
            // 
            // gbPath
            // 
            this.gbPath.Controls.Add(this.llblSignalInfo);
            this.gbPath.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbPath.Location = new System.Drawing.Point(3, 3);
            this.gbPath.Name = "gbPath";
            this.gbPath.Padding = new System.Windows.Forms.Padding(10, 6, 10, 10);
            this.gbPath.Size = new System.Drawing.Size(154, 319);
            this.gbPath.TabIndex = 1;
            this.gbPath.TabStop = false;
            this.gbPath.Text = string.Empty;
            this.gbPath.Visible = false;
            // 
            // llblSignalInfo
            // 
            this.llblSignalInfo.Alignment = System.Drawing.StringAlignment.Near;
            this.llblSignalInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.llblSignalInfo.Location = new System.Drawing.Point(10, 21);
            this.llblSignalInfo.Name = "llblSignalInfo";
            this.llblSignalInfo.Size = new System.Drawing.Size(134, 288);
            this.llblSignalInfo.TabIndex = 0;
            // 
            // gbPaths
            // 
            this.gbPaths.Controls.Add(this.llblMessageInfo);
            this.gbPaths.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbPaths.Location = new System.Drawing.Point(3, 3);
            this.gbPaths.Name = "gbPaths";
            this.gbPaths.Padding = new System.Windows.Forms.Padding(10, 6, 10, 10);
            this.gbPaths.Size = new System.Drawing.Size(154, 319);
            this.gbPaths.TabIndex = 0;
            this.gbPaths.TabStop = false;
            this.gbPaths.Text = string.Empty;
            this.gbPaths.Visible = false;
            // 
            // llblMessageInfo
            // 
            this.llblMessageInfo.Alignment = System.Drawing.StringAlignment.Near;
            this.llblMessageInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.llblMessageInfo.Location = new System.Drawing.Point(10, 21);
            this.llblMessageInfo.Name = "llblMessageInfo";
            this.llblMessageInfo.Size = new System.Drawing.Size(134, 288);
            this.llblMessageInfo.TabIndex = 1;
            // 
            // gbMigrationMatrix
            // 
            this.gbMigrationMatrix.Controls.Add(this.llblSourceInfo);
            this.gbMigrationMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbMigrationMatrix.Location = new System.Drawing.Point(3, 3);
            this.gbMigrationMatrix.Name = "gbMigrationMatrix";
            this.gbMigrationMatrix.Padding = new System.Windows.Forms.Padding(10, 6, 10, 10);
            this.gbMigrationMatrix.Size = new System.Drawing.Size(154, 319);
            this.gbMigrationMatrix.TabIndex = 0;
            this.gbMigrationMatrix.TabStop = false;
            this.gbMigrationMatrix.Text = string.Empty;
            this.gbMigrationMatrix.Visible = false;
            // 
            // llblSourceInfo
            // 
            this.llblSourceInfo.Alignment = System.Drawing.StringAlignment.Near;
            this.llblSourceInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.llblSourceInfo.Location = new System.Drawing.Point(10, 21);
            this.llblSourceInfo.Name = "llblSourceInfo";
            this.llblSourceInfo.Size = new System.Drawing.Size(134, 288);
            this.llblSourceInfo.TabIndex = 1;
            // 
            // scMain
            // 
            scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            scMain.Location = new System.Drawing.Point(0, 0);
            scMain.Name = "scMain";
            scMain.Panel1.Controls.Add(gbTree);
            scMain.Panel1.Padding = new System.Windows.Forms.Padding(3);
            scMain.Panel2.Controls.Add(this.gbObem);
            scMain.Panel2.Controls.Add(this.gbPath);
            scMain.Panel2.Controls.Add(this.gbPaths);
            scMain.Panel2.Controls.Add(this.gbMigrationMatrix);
            scMain.Panel2.Padding = new System.Windows.Forms.Padding(3);
            scMain.Size = new System.Drawing.Size(416, 325);
            scMain.SplitterDistance = 252;
            scMain.TabIndex = 258;
            // 
            // gbTree
            // 
            gbTree.Controls.Add(this.ttvMain);
            gbTree.Dock = System.Windows.Forms.DockStyle.Fill;
            gbTree.Location = new System.Drawing.Point(3, 3);
            gbTree.Name = "gbTree";
            gbTree.Size = new System.Drawing.Size(246, 319);
            gbTree.TabIndex = 1;
            gbTree.TabStop = false;
            gbTree.Text = string.Empty;
            // 
            // ttvMain
            // 
            this.ttvMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ttvMain.ContextMenuStrip = this.cmsTree;
            this.ttvMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ttvMain.HideSelection = false;
            this.ttvMain.ImageIndex = 0;
            this.ttvMain.ImageList = this.ilDummy;
            this.ttvMain.Location = new System.Drawing.Point(3, 18);
            this.ttvMain.Name = "ttvMain";
            this.ttvMain.SelectedImageIndex = 0;
            this.ttvMain.Size = new System.Drawing.Size(240, 298);
            this.ttvMain.TabIndex = 0;
            this.ttvMain.CheckedChanged += new System.EventHandler<AppBase.TreeNodesEventArgs>(this.NodesChecked);
            this.ttvMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.SelectedChanged);
            // 
            // cmsTree
            // 
            this.cmsTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCollapse});
            this.cmsTree.Name = "cmsTree";
            this.cmsTree.Size = new System.Drawing.Size(120, 26);
            this.cmsTree.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuOpening);
            // 
            // tsmiCollapse
            // 
            this.tsmiCollapse.Name = "tsmiCollapse";
            this.tsmiCollapse.Size = new System.Drawing.Size(119, 22);
            this.tsmiCollapse.Text = string.Empty;
            this.tsmiCollapse.Click += new System.EventHandler(this.tsmiCollapseClick);
            // 
            // ilDummy
            // 
            this.ilDummy.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilDummy.ImageSize = new System.Drawing.Size(16, 16);
            this.ilDummy.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // gbObem
            // 
            this.gbObem.AutoSize = true;
            this.gbObem.Controls.Add(tlpOverview);
            this.gbObem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbObem.Location = new System.Drawing.Point(3, 3);
            this.gbObem.Margin = new System.Windows.Forms.Padding(10, 3, 6, 6);
            this.gbObem.Name = "gbObem";
            this.gbObem.Size = new System.Drawing.Size(154, 319);
            this.gbObem.TabIndex = 0;
            this.gbObem.TabStop = false;
            this.gbObem.Text = string.Empty;
            // 
            // DBCSimulatorTabPage
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(scMain);
            this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DBCSimulatorTabPage";
            this.Size = new System.Drawing.Size(416, 325);
            tlpOverview.ResumeLayout(false);
            tlpOverview.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoop)).EndInit();
            this.gbPath.ResumeLayout(false);
            this.gbPath.PerformLayout();
            this.gbPaths.ResumeLayout(false);
            this.gbPaths.PerformLayout();
            this.gbMigrationMatrix.ResumeLayout(false);
            this.gbMigrationMatrix.PerformLayout();
            scMain.Panel1.ResumeLayout(false);
            scMain.Panel2.ResumeLayout(false);
            scMain.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(scMain)).EndInit();
            scMain.ResumeLayout(false);
            gbTree.ResumeLayout(false);
            this.cmsTree.ResumeLayout(false);
            this.gbObem.ResumeLayout(false);
            this.gbObem.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Maps each message to its selected signals. Count is the number of messages, and
        /// GetCount() is the total number of signals.
        /// </summary>
        sealed class SelectedDict : Dictionary<DBCFile.MsgType, List<DBCFile.SignalType>>
        {
            /// <summary>
            /// Holds the total number of signals over all lists, kept up to date by AddSignal and
            /// RemoveSignal, because Dictionary.Count counts messages.
            /// </summary>
            int i;
            public SelectedDict() { }
            public int GetCount()
            {
                return i;
            }
            void SetCount(int value)
            {
                i = value;
            }
            /// <summary>
            /// Searches every list with ==. If the signal is not found, nothing changes.
            /// </summary>
            public void RemoveSignal(DBCFile.SignalType s)
            {
                foreach (var kv in this)
                {
                    foreach (var x in kv.Value)
                        if (x == s)
                        {
                            // Remove succeeds here because x was just found in this list.
                            if (kv.Value.Remove(x))
                                this.SetCount(this.GetCount() - 1);
                            // A message without signals is dropped, so it is no longer sent.
                            if (kv.Value.Count == 0)
                                base.Remove(kv.Key);
                            // Returning right after the removal is required, because the list and
                            // dictionary enumerators are invalid once they are modified.
                            return;
                        }
                }                
            }
            /// <summary>
            /// Creates the list for the signal's message the first time one of its signals is
            /// added.
            /// </summary>
            public void AddSignal(DBCFile.SignalType s)
            {
                List<DBCFile.SignalType> c;
                // Signals are grouped by their own message.
                if (!TryGetValue(s.Msg, out c))
                {
                    c = new List<DBCFile.SignalType>();
                    base.Add(s.Msg, c);
                }

                // Adding the same signal twice is treated as an error.
                if (c.Contains(s))
                    throw new ApplicationException(L.strDBCSimExcText);
                c.Add(s);
                // The count rises only after the duplicate check, so a rejected signal leaves it
                // unchanged.
                this.SetCount(this.GetCount() + 1);
            }
            // quick sort
            public void SortSignals()
            {
                // Each list is sorted by Start. List.Sort is not stable, so signals with equal
                // Start can end up in either order.
                foreach (var c in Values)
                    c.Sort((a, b) => a.Start.CompareTo(b.Start));
            }
        }
    }
}
