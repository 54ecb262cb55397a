/*
 * Shows the contents of an opened measurement data file in a docked viewer window. MdfTreeForm
 * builds a tree of the file's blocks: header, data groups, channel groups, channels and their
 * conversion and extension blocks. MdfViewerForm hosts that tree next to a property grid, a log,
 * an optional annotations list and an optional signal view. Selecting a tree node puts its block
 * into the property grid and, for a channel, selects it in the signal view. The viewer owns the
 * reader and disposes it, and it saves its layout to settings on close.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using bravelia.MDF;
using bravelia.MDF.V3;
using bravelia.MDF.V4;
using bravelia.Helpers;
using ASAP2Demo.MDF;
using bravelia.VaMEditor.Controls;
using AppBase;

namespace ASAP2Demo
{
    /// <summary>
    /// Dockable pane holding the block tree of one reader; the whole tree is built once in the
    /// constructor and then handed to the FastTree control.
    /// </summary>
    internal sealed class MdfTreeForm : DockContent
    {
        private readonly MDFReader Reader;
        /// <summary>
        /// Top of the tree, wrapping the reader's ID block; every other node hangs below it.
        /// </summary>
        private readonly MdfTreeForm.MdfTreeNode RootNode;
        private IContainer components;
        private ImageList imageList;
        internal AppBase.FastTree tree;
        private ContextMenuStrip treeContextMenu;
        private ToolStripMenuItem collapseMenuItem;
        private ToolStripMenuItem expandMenuItem;

        private MdfTreeForm()
        {
            this.InitializeComponent();
        }

        public MdfTreeForm(MDFReader Reader) : this()
        {
            Icon = Icon.FromHandle(AppBase.Properties.Resources.Filter2HS.GetHicon());

            this.Reader = Reader;

            this.tree.SelectionColor = ControlPaint.Light(ControlPaint.LightLight(SystemColors.Highlight));

            // The root label is the source file name without its extension, e.g. "run01" for
            // "C:\data\run01.mf4".
            this.RootNode = new MdfTreeNode(Reader.ID, System.IO.Path.GetFileNameWithoutExtension(Reader.SourceFile));

            MdfTreeNode Header = new MdfTreeNode(Reader.Header, ((IMDFBlock)Reader.Header).Name);
            this.RootNode.AddChild(Header);

            // Nesting follows the file: header, then each data group, then each of its channel
            // groups, then the channels.
            foreach (IDGBLOCK nodeDG in Reader.Header.DGBlocks)
            {
                MdfTreeNode nodeDGItem = new MdfTreeNode(nodeDG, ((IMDFBlock)nodeDG).Name);
                Header.AddChild(nodeDGItem);

                foreach (ICGBLOCK nodeCG in nodeDG.CGBlocks)
                {
                    MdfTreeNode nodeCGItem = new MdfTreeNode(nodeCG, ((IMDFBlock)nodeCG).Name);
                    nodeDGItem.AddChild(nodeCGItem);

                    // Only V4 channel groups carry an acquisition source; for V3 groups the
                    // as-cast yields null and no node is added.
                    var acq = (nodeCG as CGBLOCKV4)?.AcquisitionSource;
                    if (acq != null)
                        nodeCGItem.AddChild(new MdfTreeNode(acq, ((BLOCKBASEV4)acq).Name));
                    AddCNBlocks(nodeCGItem);
                }
            }

            // The node hierarchy must be complete before Build, because the tree fetches children
            // from Childs on demand.
            this.tree.Build(RootNode);

            // Expands the root and each of its direct children, passing false where the expand
            // menu item passes true.
            this.tree.ExpandNode(RootNode, false);
            if (RootNode.Childs != null)
                foreach (AppBase.FastTree.BaseNode node in RootNode.Childs)
                    this.tree.ExpandNode(node, false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Selects the root once the pane is visible, so a node is selected from the start.
            tree.SelectNode(RootNode, true);
        }

        /// <summary>
        /// Adds one child node per channel under Node and recurses into channels that have
        /// sub-channels. Node must wrap either a channel group or a channel; any other block makes
        /// the cast fail.
        /// </summary>
        private static void AddCNBlocks(MdfTreeNode Node)
        {
            // A channel group supplies its own channels; otherwise the node is a channel and its
            // sub-channels are used.
            var Items = (Node.Node as ICGBLOCK)?.CNBlocks ?? ((ICNBLOCK)Node.Node).CNBlocks;
            foreach (var cn in Items)
            {
                MdfTreeNode a2 = new MdfTreeNode(cn, ((IMDFBlock)cn).Name);

                ICCBLOCK CC = cn.CCBlock;
                if (CC != null)
                    a2.AddChild(new MdfTreeNode(CC, CC.ConversionType.ToString()));

                if (cn.CEBlock is CEBLOCK CE)
                    a2.AddChild(new MdfTreeNode(CE, ((BLOCKBASE)CE).Name));

                if (cn.CDBlock is CDBLOCK CD)
                    a2.AddChild(new MdfTreeNode(CD, ((BLOCKBASE)CD).Name));

                // A null CNBlocks makes the lifted comparison false, so the recursion stops there.
                if (cn.CNBlocks?.Count > 0)
                    AddCNBlocks(a2);

                // The child is attached only after its own subtree is complete.
                Node.AddChild(a2);
            }
        }

        /// <summary>
        /// Scrolls the tree to the node wrapping CN; nothing happens when no node wraps it.
        /// </summary>
        internal void ShowBlock(ICNBLOCK CN)
        {
            MdfTreeNode N = RootNode.searchNode(CN) as MdfTreeNode;
            if (N != null)
                tree.EnsureVisible(N);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+L runs the same handler as the collapse menu item; returning true marks the key
            // as handled.
            if (keyData == (Keys.Control | Keys.L))
            {
                this.LMDFexCollapse(collapseMenuItem, EventArgs.Empty);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void LMDFexCollapse(object sender, EventArgs e)
        {
            if (tree.SelectedNode == null)
                return;
            tree.CollapseNode(tree.SelectedNode);
        }

        private void LMDFexExpand(object sender, EventArgs e)
        {
            if (tree.SelectedNode == null)
                return;
            tree.ExpandNode(tree.SelectedNode, true);
        }

        private void CMTreeViewOpening(object sender, CancelEventArgs e)
        {
            // The menu does not open at all when no node is selected.
            e.Cancel = tree.SelectedNode == null;
            if (e.Cancel)
                return;

            this.collapseMenuItem.Enabled = tree.IsNodeExpanded(tree.SelectedNode);
            // Expand is offered only for a collapsed node that has children; a null Childs counts
            // as none.
            this.expandMenuItem.Enabled = !tree.IsNodeExpanded(tree.SelectedNode) && (((MdfTreeNode)tree.SelectedNode).Childs?.Count > 0);
        }

        /// <summary>
        /// Supplies children lazily from the node's Childs list when the tree asks for them.
        /// </summary>
        private void NodeChildrenNeeded(object sender, NodeChildrenNeededEventArgs e)
        {
            MdfTreeNode node = (MdfTreeNode)e.Node;
            e.Children = (IEnumerable)node.Childs;
        }

        /// <summary>
        /// Supplies the display content of a node when the tree asks for it.
        /// </summary>
        private void NodeContentNeeded(object sender, ContentNodeEventArgs e)
        {
            MdfTreeNode result = (MdfTreeNode)e.Node;
            e.Result = result.Content;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree, its two-item context menu and the pane; the tree's on-demand events
        /// are wired here to NodeChildrenNeeded and NodeContentNeeded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tree = new AppBase.FastTree();
            this.treeContextMenu = new ContextMenuStrip(this.components);
            this.collapseMenuItem = new ToolStripMenuItem();
            this.imageList = new ImageList(this.components);
            this.expandMenuItem = new ToolStripMenuItem();
            this.treeContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tree
            // 
            this.tree.ShowToolTips = false;
            this.tree.EnableOnDemandToolTip = true;
            this.tree.ShowRootNode = true;
            this.tree.ContextMenuStrip = this.treeContextMenu;
            this.tree.Dock = DockStyle.Fill;
            this.tree.Location = new Point(0, 0);
            this.tree.Name = StringTable.aho(-1570947755);
            this.tree.Size = new Size(284, 443);
            this.tree.TabIndex = 0;
            this.tree.NodeChildrenNeeded += new EventHandler<NodeChildrenNeededEventArgs>(this.NodeChildrenNeeded);
            this.tree.NodeContentNeeded += new EventHandler<ContentNodeEventArgs>(this.NodeContentNeeded);
            // 
            // treeContextMenu
            // 
            this.treeContextMenu.Items.AddRange(new ToolStripItem[] { this.collapseMenuItem, this.expandMenuItem });
            this.treeContextMenu.Name = StringTable.aho(-1570947752);
            this.treeContextMenu.Size = new Size(175, 48);
            this.treeContextMenu.Opening += new CancelEventHandler(this.CMTreeViewOpening);
            // 
            // collapseMenuItem
            // 
            this.collapseMenuItem.Name = StringTable.aho(-1570937353);
            this.collapseMenuItem.ShortcutKeyDisplayString = StringTable.aho(-1570937376);
            this.collapseMenuItem.Size = new Size(174, 22);
            this.collapseMenuItem.Text = StringTable.aho(-1570937581);
            this.collapseMenuItem.Click += new EventHandler(this.LMDFexCollapse);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // expandMenuItem
            // 
            this.expandMenuItem.Name = StringTable.aho(-1570937600);
            this.expandMenuItem.Size = new Size(174, 22);
            this.expandMenuItem.Text = StringTable.aho(-1570937541);
            this.expandMenuItem.Click += new EventHandler(this.LMDFexExpand);
            // 
            // MdfTreeForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 443);
            this.CloseButtonVisible = false;
            this.Controls.Add(this.tree);
            this.DockAreas = DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom;
            this.Font = new Font(StringTable.aho(-1570950581), 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.Name = StringTable.aho(-1570933200);
            this.ShowIcon = false;
            this.Text = StringTable.aho(-1570937558);
            this.treeContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // Image index of a block by its kind: ID, HD, DG, CG, SI, CN, CC, CE, CD; -1 for others.
        private static readonly Type[] BlockKinds = { typeof(IDBLOCK), typeof(IHDBLOCK), typeof(IDGBLOCK), typeof(ICGBLOCK), typeof(SIBLOCKV4), typeof(ICNBLOCK), typeof(ICCBLOCK), typeof(CEBLOCK), typeof(CDBLOCK) };

        /// <summary>
        /// FindIndex returns the first matching kind, so the array order decides the image when a
        /// block matches more than one type.
        /// </summary>
        private static int GetImageIndex(object block) => Array.FindIndex(BlockKinds, t => t.IsInstanceOfType(block));

        /// <summary>
        /// Tree node whose image comes from the kind of the wrapped block.
        /// </summary>
        private sealed class MdfTreeNode : AppBase.FastTree.BaseNode
        {
            public MdfTreeNode(object obj, string leafstr = null, string strTag = null) : base(obj, GetImageIndex(obj), leafstr, strTag) { }
        }
    }

    /// <summary>
    /// Main viewer window for one reader: it creates the child panes in the constructor, docks them
    /// in OnLoad, and saves their hidden states and the window geometry in OnFormClosing.
    /// </summary>
    internal sealed class MdfViewerForm : AppBase.DialogForm
    {
        private readonly MdfTreeForm MDFex;
        private readonly PropertyGridDockForm MDFPropView;
        private readonly DocSignal DocMDFsig;
        /// <summary>
        /// Null when the file has no annotations.
        /// </summary>
        private readonly AnnotationsDockForm DocMDFann;
        private readonly LogDockForm DocMDFParser;
        /// <summary>
        /// Recording length in seconds from getLength; NaN means there is no length, and then no
        /// signal view is created.
        /// </summary>
        private double secMaster;
        private readonly MDFReader Reader;
        /// <summary>
        /// Window state saved when entering full screen and restored when leaving it.
        /// </summary>
        private FormWindowState formWindowState;
        private IContainer components;
        private DockPanel dockPanel;
        private AppBase.ExToolStrip toolStrip;
        private StatusStrip m_statusStrip;
        private ToolStripStatusLabel StBarText;
        private ToolStripButton m_export;
        private ToolStripButton m_fullscreen;
        private ToolStripButton m_openconfig;
        private ToolStripButton m_tooltips;

        private MdfViewerForm()
        {
            this.InitializeComponent();
        }

        internal MdfViewerForm(MDFReader Reader) : this()
        {
            Icon = Icon.FromHandle(bravelia.VaMEditor.Properties.Resources.Measurement.GetHicon());

            this.Reader = Reader;
            this.Text = string.Format(Properties.Resources.strMDFTitle, Reader.SourceFile);

            // toolstrip
            m_openconfig.Image = AppBase.Properties.Resources.openHS;
            m_export.Image = AppBase.Properties.Resources.export;
            m_export.ToolTipText = StringTable.aho(-1570940225);
            m_fullscreen.Image = AppBase.Properties.Resources.FullScreen;
            m_fullscreen.ToolTipText = Properties.Resources.strTTToggleFullscreen;
            m_tooltips.Image = AppBase.Properties.Resources.ToolTip;
            m_tooltips.Checked = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
            m_tooltips.ToolTipText = Properties.Resources.strTTCbShowTooltip;

            // Create and initialize our child forms
            MDFex = new MdfTreeForm(Reader);
            // Selection in the tree drives the property grid and the signal view.
            MDFex.tree.NodeSelectedStateChanged += NodeSelectedStateChanged;

            MDFPropView = new PropertyGridDockForm();

            DocMDFParser = new LogDockForm();

            Annotation[] Anns = Reader.getAnnotations();
            // The annotations pane exists only when the file has at least one annotation.
            if (Anns.Length > 0)
                DocMDFann = new AnnotationsDockForm(Anns);

            // Messages produced while parsing are copied into the log with their original
            // timestamps.
            foreach (var Pe in Reader.ParserEvents)
                AppendLogEntry(Pe.TimeStamp, (LogCtrl.LogLevel)Pe.Type, Pe.Message, Pe.Source);

            secMaster = Reader.getLength();
            if (!double.IsNaN(secMaster))
                DocMDFsig = new DocSignal(Reader, (int)Math.Round(secMaster * 10000.0 + 0.5, 0, MidpointRounding.AwayFromZero));

            // Subscribes to a shared settings object; Dispose removes this handler again.
            bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged += SettingsChanged;
        }

        /// <summary>
        /// Reacts to only two settings and ignores the others.
        /// </summary>
        private void SettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(bravelia.VaMEditor.Properties.Settings.Default.ViewTemplateFont):
                    UpdateStatusStrip();
                    break;
                case nameof(bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips):
                    // Keeps the check mark in step with the setting, including when tooltips_Click
                    // toggles it.
                    m_tooltips.Checked = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
                    break;
            }
        }

        private void NodeSelectedStateChanged(object sender, NodeSelectedStateChangedEventArgs e)
        {
            var fd = (AppBase.FastTree.BaseNode)e.Node;
            // The property grid shows the wrapped block of any selected node, titled with the
            // block's runtime type name.
            MDFPropView.propertyGrid.setObjectName(fd.Node.GetType().Name);
            MDFPropView.propertyGrid.SelectedObject = fd.Node;

            // The signal view follows the selection only while the tree has focus, so selections
            // made without focus leave it unchanged.
            if (MDFex.tree.Focused)
            {
                if (fd.Node is ICNBLOCK cn)
                    DocMDFsig?.SelectBlock(cn);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            dockPanel.DockLeftPortion = Properties.Settings.Default.ViewMDFLeftWidth;
            // The log must be docked first, because the annotations pane joins the log's pane.
            DocMDFParser.Show(dockPanel, DockState.DockBottom);
            DocMDFann?.Show(DocMDFParser.Pane, DocMDFParser);
            MDFex.Show(dockPanel, DockState.DockLeft);
            // The property grid is docked below the tree and takes 0.4 of that area.
            MDFPropView.Show(MDFex.Pane, DockAlignment.Bottom, 0.4d);
            DocMDFsig?.Show(dockPanel);
            // Saved auto-hide states are applied after docking, because each pane needs a dock
            // position before it can auto-hide.
            if (Properties.Settings.Default.MDFTreeHidden)
                MDFex.DockState = DockState.DockLeftAutoHide;
            if (Properties.Settings.Default.MDFPropGridHidden)
                MDFPropView.DockState = DockState.DockLeftAutoHide;
            if ((DocMDFann is not null) && Properties.Settings.Default.MDFAnnotationsHidden)
                DocMDFann.DockState = DockState.DockBottomAutoHide;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            UpdateStatusStrip();
        }

        /// <summary>
        /// Shows recording date and time, the number of signal entries, the length and the sample
        /// count; without a signal view the text is left unchanged.
        /// </summary>
        private void UpdateStatusStrip()
        {
            if (DocMDFsig is not null)
            {
                StBarText.Text = string.Format(CultureInfo.InvariantCulture,
                                               Properties.Resources.strMDFStatusBar,
                                               Reader.Header.RecordingTime.ToShortDateString(),
                                               Reader.Header.RecordingTime.ToShortTimeString(),
                                               DocMDFsig.allEntries.Count,
                                               GLChart.SecondsToStr(secMaster, true),
                                               Reader.getSamplePointCount());
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Properties.Settings.Default.MDFTreeHidden = (MDFex.DockState == DockState.DockLeftAutoHide);
            Properties.Settings.Default.MDFPropGridHidden = (MDFPropView.DockState == DockState.DockLeftAutoHide);

            // Only the window state is saved when the window is maximized or minimized; location
            // and size are saved only in the normal state, so the restored bounds are kept.
            Properties.Settings.Default.MDFWndState = WindowState;  // Save window state
            Properties.Settings.Default.ViewMDFLeftWidth = Convert.ToInt32(dockPanel.DockLeftPortion);
            if (WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.MDFWndLocation = Location;  // Save window pos and size
                Properties.Settings.Default.MDFWndSize = Size;
            }
            // Without an annotations pane the previously saved hidden flag is left as it is.
            if (DocMDFann is not null)
                Properties.Settings.Default.MDFAnnotationsHidden = (DocMDFann.DockState == DockState.DockBottomAutoHide);

            base.OnFormClosing(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F11:
                    m_fullscreen_Click(m_fullscreen, EventArgs.Empty);
                    return true;
                // Escape leaves full screen only; TopMost is set only in full-screen mode, so it
                // serves as the test.
                case Keys.Escape:
                    if (TopMost)
                    {
                        m_fullscreen_Click(m_fullscreen, EventArgs.Empty);
                        return true;
                    }
                    break;
                case Keys.Alt | Keys.F4:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Exports channels to CSV: the export dialog, then a save dialog, then the write, then an
        /// offer to open the file. Nothing happens without a signal view.
        /// </summary>
        private void OExDataClick(object sender, EventArgs e)
        {
            if (DocMDFsig is null)
                return;
            // The checked channels are taken at click time and passed both to the dialog and to a
            // selective export.
            List<ICNBLOCK> cns = new List<ICNBLOCK>(DocMDFsig.GetCheckedBlocks());
            using (MdfExportDialog D = new MdfExportDialog(cns.ToArray()))
            {
                if (DialogResult.OK != D.ShowDialog(this))
                    return;

                // Processes pending messages so the closed dialog is repainted away before the
                // next one opens.
                Application.DoEvents();
                var sfd = ApplicationPaths.getSaveFileDlg();
                sfd.Title = ((ToolStripItem)sender).ToolTipText;
                sfd.Filter = Properties.Resources.strCSVFileFilter;
                sfd.DefaultExt = Path.GetExtension(StringTable.aho(-1570940198));
                sfd.InitialDirectory = Path.GetDirectoryName(Reader.SourceFile);
                sfd.FileName = Path.GetFileNameWithoutExtension(Reader.SourceFile);
                if (DialogResult.OK != sfd.ShowDialog(this))
                    return;

                try
                {
                    Application.DoEvents();
                    Cursor = Cursors.WaitCursor;
                    try
                    {
                        // With the export-all setting, a null channel list is passed instead of
                        // the checked channels.
                        if (Properties.Settings.Default.MDFExportALL == true)
                            Reader.ToCSV(sfd.FileName, Properties.Settings.Default.MDFExportMasterDecimalPlaces, null, null);
                        else
                            Reader.ToCSV(sfd.FileName, Properties.Settings.Default.MDFExportMasterDecimalPlaces, cns, null);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, string.Format(AppBase.Properties.Resources.strFailedToSaveFile, sfd.FileName, ex.Message), sfd.Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // On a failed write the message box reports the error and the method
                        // returns; the outer finally still restores the cursor.
                        return;
                    }
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
                // The file is opened only when the user answers Yes.
                if (DialogResult.Yes != MessageBox.Show(this, string.Format(Properties.Resources.strExportedCSVFileMsg, Path.GetFileName(sfd.FileName)), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    return;

                AppBase.Extensions.executeProcess(sfd.FileName);
            }
        }

        /// <summary>
        /// Toggles full screen, using a border style of None as the sign that full screen is
        /// active.
        /// </summary>
        private void m_fullscreen_Click(object sender, System.EventArgs e)
        {
            try
            {
                SuspendLayout();
                if (FormBorderStyle == FormBorderStyle.None)
                {
                    TopMost = false;
                    FormBorderStyle = FormBorderStyle.Sizable;
                    m_statusStrip.Visible = true;
                    this.WindowState = formWindowState;
                    m_fullscreen.Checked = false;
                    return;
                }

                // The current state is saved first, so leaving full screen can return to maximized
                // or normal.
                formWindowState = WindowState;
                m_statusStrip.Visible = false;
                if (WindowState != FormWindowState.Normal)
                {
                    // The window goes to Normal before the border is removed, so the following
                    // Maximized applies to the borderless window.
                    WindowState = FormWindowState.Normal;
                }
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
                TopMost = true;
                m_fullscreen.Checked = true;
            }
            finally
            {
                // Runs on the early return from the exit branch as well.
                ResumeLayout();
            }
        }

        /// <summary>
        /// Opens the folder that holds the source file.
        /// </summary>
        private void OExDirClick(object sender, EventArgs e)
        {
            AppBase.Extensions.executeProcess(Path.GetDirectoryName(Reader.SourceFile));
        }

        private void tooltips_Click(object sender, EventArgs e)
        {
            // Only flips the setting; the button's check state follows through SettingsChanged.
            bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips = !bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
        }

        internal void SetCursorTime(double f)
        {
            DocMDFsig?.SetCursorSeconds(f);
        }

        /// <summary>
        /// Log entry stamped with the current time, unlike the parser events, which keep their own
        /// timestamps.
        /// </summary>
        internal void AppendLog(LogCtrl.LogLevel LogLevel, string Message, object Context)
        {
            AppendLogEntry(DateTime.Now, LogLevel, Message, Context);
        }

        internal void AppendLogEntry(DateTime TimeStamp, LogCtrl.LogLevel LogLevel, string Message, object Context)
        {
            DocMDFParser.ald.addEntry(TimeStamp, LogLevel, Message, null, Context);
        }

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the shared settings object so it stops calling into this form.
            bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged -= SettingsChanged;
            // The reader is disposed whatever the value of disposing, because the viewer owns it.
            Reader?.Dispose();
            if (disposing && (components is not null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Creates the toolbar, status bar and dock panel; the toolbar button clicks are wired here
        /// to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.dockPanel = new DockPanel();
            this.toolStrip = new AppBase.ExToolStrip();
            this.m_openconfig = new ToolStripButton();
            this.m_export = new ToolStripButton();
            this.m_fullscreen = new ToolStripButton();
            this.m_tooltips = new ToolStripButton();
            this.m_statusStrip = new StatusStrip();
            this.StBarText = new ToolStripStatusLabel();
            ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator2 = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator3 = new ToolStripSeparator();
            ToolStripSeparator toolStripSeparator4 = new ToolStripSeparator();
            this.toolStrip.SuspendLayout();
            this.m_statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = StringTable.aho(-1570947832);
            toolStripSeparator1.Size = new Size(6, 25);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = StringTable.aho(-1570947779);
            toolStripSeparator2.Size = new Size(6, 25);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = StringTable.aho(-1570947679);
            toolStripSeparator3.Size = new Size(6, 25);
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = StringTable.aho(-1570955508);
            toolStripSeparator4.Size = new Size(6, 25);
            // 
            // dockPanel
            // 
            this.dockPanel.Dock = DockStyle.Fill;
            this.dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.dockPanel.Theme = new Stubs.DockTheme();
            this.dockPanel.Location = new Point(0, 25);
            this.dockPanel.Name = StringTable.aho(-1570938135);
            this.dockPanel.Size = new Size(624, 394);
            this.dockPanel.TabIndex = 3;
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.m_openconfig, toolStripSeparator3, this.m_export, this.m_fullscreen, toolStripSeparator4, this.m_tooltips });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = StringTable.aho(-1570956842);
            this.toolStrip.Size = new Size(624, 25);
            this.toolStrip.TabIndex = 1;
            // 
            // m_openconfig
            // 
            this.m_openconfig.AutoToolTip = false;
            this.m_openconfig.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_openconfig.ImageTransparentColor = Color.Magenta;
            this.m_openconfig.Name = StringTable.aho(-1570940209);
            this.m_openconfig.Size = new Size(23, 22);
            this.m_openconfig.ToolTipText = StringTable.aho(-1570940190);
            this.m_openconfig.Click += new EventHandler(this.OExDirClick);
            // 
            // m_export
            // 
            this.m_export.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_export.ImageTransparentColor = Color.Magenta;
            this.m_export.Name = StringTable.aho(-1570940413);
            this.m_export.Size = new Size(23, 22);
            this.m_export.Click += new EventHandler(this.OExDataClick);
            // 
            // m_fullscreen
            // 
            this.m_fullscreen.AutoToolTip = false;
            this.m_fullscreen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_fullscreen.ImageTransparentColor = Color.Magenta;
            this.m_fullscreen.Name = StringTable.aho(-1570940354);
            this.m_fullscreen.Size = new Size(23, 22);
            this.m_fullscreen.Click += new EventHandler(this.m_fullscreen_Click);
            // 
            // m_tooltips
            // 
            this.m_tooltips.AutoToolTip = false;
            this.m_tooltips.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_tooltips.ImageTransparentColor = Color.Magenta;
            this.m_tooltips.Name = StringTable.aho(-1570955471);
            this.m_tooltips.Size = new Size(23, 22);
            this.m_tooltips.Click += new EventHandler(this.tooltips_Click);
            // 
            // m_statusStrip
            // 
            this.m_statusStrip.Items.AddRange(new ToolStripItem[] { this.StBarText });
            this.m_statusStrip.Location = new Point(0, 419);
            this.m_statusStrip.Name = StringTable.aho(-1570956029);
            this.m_statusStrip.Size = new Size(624, 22);
            this.m_statusStrip.TabIndex = 2;
            // 
            // StBarText
            // 
            this.StBarText.Name = StringTable.aho(-1570955996);
            this.StBarText.Size = new Size(609, 17);
            this.StBarText.Spring = true;
            this.StBarText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MdfViewerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(624, 441);
            this.Controls.Add(this.dockPanel);
            this.Controls.Add(this.m_statusStrip);
            this.Controls.Add(this.toolStrip);
            this.MaximizeBox = true;
            this.MinimumSize = new Size(640, 480);
            this.Name = StringTable.aho(-1570940330);
            this.ShowFooter = false;
            this.ShowHeader = false;
            this.ShowInTaskbar = true;
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.m_statusStrip.ResumeLayout(false);
            this.m_statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
