/*
 * Hosts one A2L description as a dockable document. A2LParser turns a file or stream into an
 * A2LPROJECT model. A2LTree shows that model and builds its children on demand, and the property
 * grid and the source text tab follow the selected node. Data-file tabs show calibration values
 * over the module's memory segments. The project's Tag holds a ProjectTag, whose DataFiles list is
 * kept in the same order as the data tabs and whose connection master is disposed together with
 * the parser. LoadFile swaps in a new parser and model, and doTreeRefreshState stays false until
 * it finishes so tree, tab and log events are ignored in between. External writes are recorded by
 * a FileSystemWatcher as a tick stamp, which CheckReloadOnChange later turns into a reload prompt.
 */
namespace ASAP2Demo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    using AppBase;

    using FastColoredTextBoxNS;

    using bravelia.ASAP2;
    using bravelia.ASAP2.Values;
    using bravelia.Helpers;
    using AppBase.Licensing;
    using bravelia.VaMEditor;

    using WeifenLuo.WinFormsUI.Docking;
    using bravelia.ASAP2.CCP;
    using bravelia.ASAP2.XCP;
    using bravelia.Comm;

	internal sealed partial class A2LView : DockContent
	{
	    #region Static and constant fields

	    /// <summary>
	    /// Per-type logger. It records saves, data file loads, export targets and fatal errors from
	    /// setting up a connection.
	    /// </summary>
	    private static readonly bravelia.Logging.ILog LOG = bravelia.Logging.LogManager.GetLogger(typeof(A2LView));

        #endregion

        #region Fields

        /// <summary>
        /// Owning main window. It supplies the shared tab image list, the status progress text, the
        /// MRU list, reference navigation and node images, and it is cleared at the end of Dispose.
        /// </summary>
        private MainView appView;
		/// <summary>
		/// Current parser. Its Project is the model that the tree, grid, text tab and data tabs
		/// work on. LoadFile replaces it, and Dispose releases it last, after the controls.
		/// </summary>
		private A2LParser a2lParser;
		/// <summary>
		/// External process handed back through the out parameter of
		/// ConnectionHelper.SelectConnectionNode. StopConnectionProcess kills and releases it, and
		/// whether it is null decides the last argument of the A2lTabPage constructors.
		/// </summary>
		private Process interfaceProcess;
		/// <summary>
		/// Path of the current description file. It is set by LoadFile and by a successful plain
		/// export in ExportXml, and it is read for dialog folders, the watcher path and filter, the
		/// reload and the export paths.
		/// </summary>
		private string fileName;
		/// <summary>
		/// Gate for event handlers that touch the model. It starts false, so the constructors alone
		/// leave those handlers idle until a LoadFile completes. reloadDocument and Dispose set it
		/// to false again.
		/// </summary>
		private bool doTreeRefreshState = false;

		/// <summary>
		/// Name of the node to select again after the tree is rebuilt. reloadDocument stores it
		/// before loading, and refreshTree reads it once and clears it.
		/// </summary>
		private string nodeToFocus = null;

		/// <summary>
		/// -1 means no external change is pending. Any other value is the masked
		/// Environment.TickCount of the first change that was seen, and it is always non-negative.
		/// </summary>
		private int a2lFileChangedTimeStamp = -1;
	    /// <summary>
	    /// Tab with the editable description text. It is null before loadA2LFile runs and after the
	    /// tab is closed, which is why text operations use null-conditional access on it.
	    /// </summary>
	    private ColoredTextPage a2lTextPage;
	    /// <summary>
	    /// Error messages collected from parser events and from LogMessage. LoadFile clears it at
	    /// the start of each load, and GetParseLog returns this same instance.
	    /// </summary>
	    private StringBuilder errors;

        /// <summary>
        /// Designer-created controls follow. mainHSplitContainer separates the left side from the
        /// right side. On the left, splitContainer1 holds the tree above the property grid. On the
        /// right, vSplitContainer holds the tab control above the log.
        /// </summary>
        private IContainer components;
        private SplitContainer mainHSplitContainer;
        private SplitContainer vSplitContainer;
        private LogCtrl AppLog;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private SplitContainer splitContainer1;
        private ExPropertyGrid propertyGrid;
        private ColumnHeader columnHeader3;
        private ContextMenuStrip contextMenuStripText;
        private ContextMenuStrip contextMenuStripAppLog;
        private ToolStripMenuItem showNodeToolStripMenuItem;
        private ToolStripMenuItem gotoNodeToolStripMenuItem;
        private ToolStripMenuItem saveTextToolStripMenuItem;
        private ToolStripMenuItem copyNodeTextToolStripMenuItem;
        /// <summary>
        /// Watches only LastWrite, on the folder of fileName, using an extension filter.
        /// SynchronizingObject is this view, so Changed is marshalled to the UI thread before
        /// fileSystemWatcher_Changed runs.
        /// </summary>
        private FileSystemWatcher fileSystemWatcher;
        private ExContextMenuStrip contextMenuStripA2L;
        private ToolStripMenuItem newNodeToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        /// <summary>
        /// Holds the description text tab, connection tabs (A2lTabPage) and data tabs
        /// (DataFileTabPage). Its header context menu is contextMenuStripAppLog.
        /// </summary>
        private ExTabControl tcA2L;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem reloadToolStripMenuItem;
        private ToolStripMenuItem btnSave;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem menuItemCreateFromEcuRequest;
        private ToolStripMenuItem btnExport;
        private ToolStripMenuItem btnImport;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem referencesToolStripMenuItem;
        private ToolStripMenuItem referencedByToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Virtual tree. Node text, images and children are requested through NodeContentNeeded and
        /// NodeChildrenNeeded instead of being stored in the tree.
        /// </summary>
        private FastTree A2LTree;
        private ToolStripMenuItem findHistoryToolStripMenuItem;
        private ToolStripMenuItem searchWebToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        
		#endregion

		#region Constructors and destructors
        /// <summary>
        /// Only builds the designer controls. Both internal constructors chain through it before
        /// they use any field.
        /// </summary>
        private A2LView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the view around an already parsed project. With a null parser it only prepares
        /// the UI, and the stream constructor or a later LoadFile then supplies the model.
        /// </summary>
        internal A2LView(MainView App, A2LParser parser = null)
			: this()
		{
            this.appView = App;

            // Replaces the designer font with the application UI font at the same point size.
            Font = AppBase.Extensions.getUIFont(8.25f);

            // An empty builder is installed at once, so GetParseLog and the log handler always
            // have a builder to append to.
            SetParseLog(new StringBuilder());

            // The resource lookup for the window icon is skipped while the form is in the
            // designer.
            if (!DesignMode)
                base.Icon = (Icon)Properties.Resources.ResourceManager.GetObject("ASAP");

            // Menu images come from three resource sets. Show node and Go to node share one image,
            // and References and Referenced by share another.
            this.gotoNodeToolStripMenuItem.Image = this.showNodeToolStripMenuItem.Image = AppBase.Properties.Resources.Refresh;
            this.searchWebToolStripMenuItem.Image = AppBase.Properties.Resources.Web;
            this.findHistoryToolStripMenuItem.Image = AppBase.Properties.Resources.FindHS;
            this.copyNodeTextToolStripMenuItem.Image = AppBase.Properties.Resources.Copy;
            this.copyNodeTextToolStripMenuItem.ToolTipText = Properties.Resources.strTTCopyTNText;
            this.btnSave.Image = AppBase.Properties.Resources.saveHS;
            this.saveTextToolStripMenuItem.Image = Properties.Resources.SaveText;
            this.closeToolStripMenuItem.Image = AppBase.Properties.Resources.Close;
            this.reloadToolStripMenuItem.Image = AppBase.Properties.Resources.Reopen32;
            this.addToolStripMenuItem.Image = Properties.Resources.AddFile;
            this.menuItemCreateFromEcuRequest.Image = AppBase.Properties.Resources.message;
            this.btnExport.Image = AppBase.Properties.Resources.export;
            this.btnImport.Image = AppBase.Properties.Resources.import;
            this.editToolStripMenuItem.Image = bravelia.VaMEditor.Properties.Resources.Edit;
            this.deleteToolStripMenuItem.Image = AppBase.Properties.Resources.DeleteHS;
            this.copyToolStripMenuItem.Image = AppBase.Properties.Resources.Copy;
            this.referencedByToolStripMenuItem.Image = this.referencesToolStripMenuItem.Image = Properties.Resources.reference;
            // The grid sort mode and the visibility of each panel are restored from user settings.
            // MainView_PropertyChanged calls the same setters when those settings change later.
            this.propertyGrid.PropertySort = Properties.Settings.Default.PgSortMode;
            this.propertyGrid.ViewForeColor = Color.Blue;
            SetPropertyGridVisible(Properties.Settings.Default.ViewPropertyGrid);
            SetTreeVisible(Properties.Settings.Default.ViewA2LTree);
            SetLogVisible(Properties.Settings.Default.ViewAppLog);
            // The tree selection colour is the system highlight colour lightened twice.
            this.A2LTree.SelectionColor = ControlPaint.Light(ControlPaint.LightLight(SystemColors.Highlight));
            this.A2LTree.EnableOnDemandToolTip = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
            // Tab images are shared with the main window's tab control. The text tab uses index 3,
            // and data tabs use 4 or 5.
            this.tcA2L.ImageList = appView.tcA2L.ImageList;
            // Both settings objects are routed to one handler, which switches on the property
            // name.
            Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(MainView_PropertyChanged);
            bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged += new PropertyChangedEventHandler(MainView_PropertyChanged);

            // An existing parser is adopted as is. Its parser messages and progress events are not
            // subscribed here.
            if (parser != null)
            {
				this.a2lParser = parser;
				this.Text = Path.GetFileName(parser.FileName);
                this.a2lParser.Project.ModelChanged += new EventHandler<ModelChangedEventArgs>(Project_ModelChanged);
                // Any Tag the adopted project already had is replaced by a new ProjectTag, so data
                // files and a connection master from elsewhere are not carried over.
                this.a2lParser.Project.Tag = new ProjectTag();
                this.a2lParser.Project.GetAdditiveDescription += new EventHandler<AdditiveDescriptionEventArgs>(Project_GetAdditiveDescription);

                tcA2L.ResumeLayout();
                // The tree is built from the project, the project is expanded, and then every node
                // returned by getNodeList<A2LNODE> is expanded. refreshTree then applies any
                // pending nodeToFocus.
                A2LTree.Build(this.a2lParser.Project);
                A2LTree.ExpandNode(this.a2lParser.Project);
                foreach (A2LNODE node in this.a2lParser.Project.getNodeList<A2LNODE>())
                A2LTree.ExpandNode(node);
                refreshTree();
            }
        }

		/// <summary>
		/// Chains with a null parser, so the adoption branch above is skipped and this constructor
		/// parses the stream itself.
		/// </summary>
		internal A2LView(MainView App, string strFilename, Stream s)
			: this(App, null)
		{
			// The title is the name passed in, and fileName is left unchanged here.
			this.Text = strFilename;
			this.a2lParser = new A2LParser();
			this.a2lParser.ParserMessage += new EventHandler<bravelia.Helpers.ParserEventArgs>(A2LView_logMessageOccurred);
            this.a2lParser.ProgressChanged += new EventHandler<A2LParserProgressEventArgs>(A2LView_ProgressChanged);
			// Stream parsing runs synchronously, and its messages and progress already reach this
			// view through the handlers attached just above. StrictParsing and the A2LEncoding
			// setting used by LoadFile are not applied to this parser.
			this.a2lParser.parse(s, false);
            // Model handlers are attached after parsing, so changes made while parsing do not add
            // the unsaved "*" to the title.
            this.a2lParser.Project.ModelChanged += new EventHandler<ModelChangedEventArgs>(Project_ModelChanged);
            this.a2lParser.Project.Tag = new ProjectTag();
            this.a2lParser.Project.GetAdditiveDescription += new EventHandler<AdditiveDescriptionEventArgs>(Project_GetAdditiveDescription);
            this.A2LTree.Build(this.a2lParser.Project);
            A2LTree.ExpandNode(this.a2lParser.Project);
            foreach (A2LNODE node in this.a2lParser.Project.getNodeList<A2LNODE>())
            A2LTree.ExpandNode(node);
            refreshTree();
        }

        /// <summary>
        /// Releases in a fixed order: events are detached first, then the controls are torn down
        /// from the inside out, then the base form is disposed, and finally the connection master
        /// and the parser are released. A view without a parser returns at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (a2lParser == null)
                return;

            // With the gate closed, the tree, tab and log handlers that check it ignore anything
            // raised during teardown.
            doTreeRefreshState = false;
            // The settings objects are static. Without unsubscribing, their PropertyChanged events
            // would keep this view alive and call into disposed controls.
            Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(MainView_PropertyChanged);
            bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged -= new PropertyChangedEventHandler(MainView_PropertyChanged);

            // The watcher is unhooked and disposed first, so no change event is marshalled to a
            // view that is being dismantled.
            if (fileSystemWatcher != null)
            {
                fileSystemWatcher.Changed -= new FileSystemEventHandler(fileSystemWatcher_Changed);
                fileSystemWatcher?.Dispose();
                fileSystemWatcher = null;
            }

            if (a2lParser != null)
            {
                a2lParser.ParserMessage -= new EventHandler<bravelia.Helpers.ParserEventArgs>(A2LView_logMessageOccurred);
                a2lParser.ProgressChanged -= new EventHandler<A2LParserProgressEventArgs>(A2LView_ProgressChanged);
                if (a2lParser?.Project != null)
                {
                    a2lParser.Project.GetAdditiveDescription -= new EventHandler<AdditiveDescriptionEventArgs>(Project_GetAdditiveDescription);
                    a2lParser.Project.ModelChanged -= new EventHandler<ModelChangedEventArgs>(Project_ModelChanged);
                }
            }

            // Handlers are removed before the controls are disposed, so no event reaches this view
            // while it is being torn down.
            this.mainHSplitContainer.SplitterMoved -= mainHSplitContainer_SplitterMoved;
            this.splitContainer1.SplitterMoved -= splitContainer1_SplitterMoved;
            this.vSplitContainer.SplitterMoved -= splitContainer2_SplitterMoved;
            this.A2LTree.NodeChildrenNeeded -= a2lTree_NodeChildrenNeeded;
            this.A2LTree.NodeContentNeeded -= a2lTree_NodeContentNeeded;
            this.A2LTree.NodeSelectedStateChanged -= a2lTree_NodeSelectedStateChanged;
            this.A2LTree.NodeDoubleClicked -= a2lTree_NodeDoubleClicked;
            this.tcA2L.SelectedIndexChanged -= tcA2L_SelectedIndexChanged;
            this.propertyGrid.PropertyValueChanged -= propertyGrid_PropertyValueChanged;
            this.AppLog.ItemActivate -= logEntryActivated;
            this.gotoNodeToolStripMenuItem.Click -= logEntryActivated;

            this.setRedrawState(false);
            this.tcA2L.HeaderContextMenuStrip?.Dispose();
            this.A2LTree.ContextMenuStrip?.Dispose();
            this.tcA2L.SuspendLayout();
            // Tab pages are disposed from last to first, and the collection is cleared afterwards.
            for (int i = tcA2L.TabPages.Count - 1; i >= 0; i--)
            {
                tcA2L.TabPages[i].SuspendLayout();
                tcA2L.TabPages[i].Dispose();
            }
            this.tcA2L.TabPages.Clear();
            // The text page was disposed together with the other tabs in the loop above. Clearing
            // the field keeps later code from reaching a disposed page.
            this.a2lTextPage = null;

            // Each control is removed from its parent panel and then disposed. Inner controls go
            // first and the outermost split container goes last, so no disposed child remains
            // parented.
            this.vSplitContainer.Panel1.Controls.Remove(this.tcA2L);
            this.tcA2L.ImageList = null;
            this.tcA2L.Dispose();
            this.tcA2L = null;
            this.vSplitContainer.Panel2.Controls.Remove(this.AppLog);
            this.AppLog.Dispose();
            this.AppLog = null;
            this.splitContainer1.Panel1.Controls.Remove(this.A2LTree);
            this.A2LTree.Dispose();
            this.A2LTree = null;
            this.splitContainer1.Panel2.Controls.Remove(this.propertyGrid);
            this.propertyGrid.Dispose();
            this.propertyGrid = null;
            this.mainHSplitContainer.Panel1.Controls.Remove(this.splitContainer1);
            this.splitContainer1.Dispose();
            this.splitContainer1 = null;
            this.mainHSplitContainer.Panel2.Controls.Remove(this.vSplitContainer);
            this.vSplitContainer.Dispose();
            this.vSplitContainer = null;
            this.Controls.Remove(this.mainHSplitContainer);
            this.mainHSplitContainer.Dispose();
            this.mainHSplitContainer = null;

            // Each menu's Opening handler is removed before the menu is disposed, and the fields
            // are then cleared.
            this.contextMenuStripText.Opening -= textContextMenu_Opening;
            this.contextMenuStripA2L.Opening -= mainContextMenu_Opening;
            this.contextMenuStripAppLog.Opening -= CalibrateControlContextMenu_Opening;
            this.contextMenuStripText.Dispose();
            this.contextMenuStripText = null;
            this.contextMenuStripA2L.Dispose();
            this.contextMenuStripA2L = null;
            this.contextMenuStripAppLog.Dispose();
            this.contextMenuStripAppLog = null;

            // components owns the designer components that were created with it, such as the
            // context menus.
            components?.Dispose();
            components = null;

            // Parser and connection resources are released after the controls are disposed.
            base.Dispose(disposing);

            // The connection master lives in the project tag and is disposed together with the
            // parser.
            ProjectTag tag = a2lParser?.Project?.Tag as ProjectTag;
            // The master can be null when no connection was ever set up, so it is disposed only
            // through null-conditional access.
            if (tag != null)
                tag.Master?.Dispose();
            a2lParser.Dispose();
            a2lParser = null;
            appView = null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the live builder, not a snapshot. Callers see errors appended later and the
        /// clearing done by the next LoadFile.
        /// </summary>
        public StringBuilder GetParseLog()
        {
            return this.errors;
        }

        private void SetParseLog(StringBuilder value)
        {
            this.errors = value;
        }

		/// <summary>
		/// Null until LoadFile runs or a plain description export succeeds in ExportXml.
		/// </summary>
		internal string GetFilePath()
		{
			return this.fileName;
		}

		/// <summary>
		/// Returns the current parser. After LoadFile this is a different instance, so callers that
		/// keep a reference keep the old one.
		/// </summary>
		internal A2LParser GetParser()
		{
			return this.a2lParser;
		}

        private void SetPropertyGridVisible(bool value)
        {
            // Capture the tree state before changing Panel2Collapsed. A SplitContainer cannot
            // collapse both panels, so collapsing one can expand the other. If the tree was
            // already hidden, the whole left half (mainHSplitContainer.Panel1) is collapsed
            // instead.
            bool treeVisible = !this.splitContainer1.Panel1Collapsed;
            this.splitContainer1.Panel2Collapsed = !value;

            if (value && this.mainHSplitContainer.Panel1Collapsed)
            {
                this.mainHSplitContainer.Panel1Collapsed = false;
                // When the left half reappears, the tree panel follows its own saved setting
                // rather than whatever state the inner split was left in.
                this.splitContainer1.Panel1Collapsed = !Properties.Settings.Default.ViewA2LTree;
            }

            // Example: when the tree is hidden and the grid is now hidden as well, the inner split
            // would need both panels collapsed, so the whole left half of mainHSplitContainer is
            // collapsed instead.
            if (!value && !treeVisible)
                this.mainHSplitContainer.Panel1Collapsed = true;
        }

        /// <summary>
        /// Called at construction and whenever the ViewA2LTree setting changes.
        /// </summary>
        private void SetTreeVisible(bool value)
        {
            // Mirror of SetPropertyGridVisible with the panels swapped. Read the grid state first,
            // because collapsing Panel1 may change Panel2Collapsed.
            bool gridVisible = !this.splitContainer1.Panel2Collapsed;
            this.splitContainer1.Panel1Collapsed = !value;

            if (value && this.mainHSplitContainer.Panel1Collapsed)
            {
                this.mainHSplitContainer.Panel1Collapsed = false;
                this.splitContainer1.Panel2Collapsed = !Properties.Settings.Default.ViewPropertyGrid;
            }

            if (!value && !gridVisible)
                this.mainHSplitContainer.Panel1Collapsed = true;
        }

        /// <summary>
        /// True when the log pane below the tabs is hidden.
        /// </summary>
        internal bool IsLogCollapsed()
        {
            return this.vSplitContainer.Panel2Collapsed;
        }

        /// <summary>
        /// Hides or shows the log by collapsing the lower panel of vSplitContainer, and the tab
        /// area takes the freed space.
        /// </summary>
        internal void SetLogVisible(bool value)
        {
            this.vSplitContainer.Panel2Collapsed = !value;
        }

        /// <summary>
        /// True when getChild finds any connection tab in the tab control.
        /// </summary>
        internal bool HasEcuConnectionTab()
        {
            return tcA2L.getChild<A2lTabPage>() != null;
        }

        /// <summary>
        /// True only when a connection tab and at least one data tab are both present.
        /// </summary>
        internal bool HasEcuAndDataTabs()
        {
            if (!HasEcuConnectionTab())
                return false;

            if (tcA2L.getChild<DataFileTabPage>() == null)
                return false;
            else
                return true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shared by the text tab loader, saveTextFileExecute and the parse in LoadFile, so text is
        /// read, saved and parsed with the same encoding. An unknown encoding name makes
        /// Encoding.GetEncoding throw.
        /// </summary>
        private static Encoding getA2LFileEncoding()
        {
            // The setting holds an encoding header name. A value of "us-ascii" maps to the system
            // default ANSI code page instead of strict ASCII.
            if (Properties.Settings.Default.A2LEncoding != Encoding.ASCII.HeaderName)
                return Encoding.GetEncoding(Properties.Settings.Default.A2LEncoding);

            return Encoding.Default;
        }

		/// <summary>
		/// Maps the selected tab to its IDataFile. It returns null when there is no project, no
		/// selected tab, the tab is not a data tab, or DataFiles is shorter than the tab's index.
		/// </summary>
		private IDataFile getCurrentDataFile()
		{
			A2LPROJECT project = this.a2lParser.Project;
			if (project == null)
				return null;

            TabPage tabPage = this.tcA2L.SelectedTab;
            if (tabPage == null)
                return null;

            // The tab's position among DataFileTabPage tabs is used as an index into
            // ProjectTag.DataFiles. The two lists must stay in the same order: AddDataFile appends
            // to both, and closeDataFilePage removes from both.
            int nTabIndex = tabPage.getParent<ExTabControl>().getPageIndex<DataFileTabPage>(tabPage);
            // A negative index means the selected tab is not among the data tabs, for example the
            // text tab or the connection tab.
            if (nTabIndex < 0)
                return null;

			// The cast expects a ProjectTag, and every Tag assignment in this class stores one.
			ProjectTag tag = (ProjectTag)project.Tag;
			if (tag.DataFiles.Count <= nTabIndex)
				return null;

			return tag.DataFiles[nTabIndex];
		}

        /// <summary>
        /// File changed externally
        /// </summary>
        internal void CheckReloadOnChange()
        {
            // Environment.TickCount wraps to negative after about 24.9 days, and the stored stamp
            // was masked to be non-negative. Masking the difference again gives the elapsed time
            // in the default unchecked context. Example: the change is seen at TickCount -100, so
            // the stamp is 2147483548. 500 ms later TickCount is 400, and (400 - 2147483548) &
            // int.MaxValue = 500. The prompt waits until at least 1000 ms have passed, and never
            // while a load is running (doTreeRefreshState false).
            if (!doTreeRefreshState || a2lFileChangedTimeStamp < 0 || ((Environment.TickCount - a2lFileChangedTimeStamp) & int.MaxValue) < 1000)
                return;

            // The prompt names only the file, not the full path. Yes falls through to a full
            // reload.
            if (DialogResult.No == MessageBox.Show(this, string.Format(Properties.Resources.strDocumentChanged, Path.GetFileName(GetFilePath())),
                Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                // Declining resets the stamp, so the next external write triggers a new prompt.
                a2lFileChangedTimeStamp = -1;
                return;
            }

            // reloadDocument resets the stamp before loading, so this change does not prompt
            // again.
            reloadDocument();
        }

        private void reloadDocument()
        {
            // Clearing this flag makes logEntryActivated, tcA2L_SelectedIndexChanged,
            // subControlNodeChanged and CheckReloadOnChange ignore events while the model is
            // replaced. LoadFile sets it back in its finally block.
            doTreeRefreshState = false;

            // The connection tab is built on the old project, so it is closed before that project
            // is replaced.
            closeConnectionPage();
            // The selection is kept by name only, because LoadFile builds a new node graph.
            // refreshTree looks the name up again after the tree is rebuilt.
            this.nodeToFocus = (A2LTree.SelectedNode as A2LNODE)?.Name;
            // The log and the grid are emptied so that neither keeps showing nodes of the old
            // model.
            this.AppLog.clearLog();
            this.propertyGrid.SelectedObject = null;
            this.a2lFileChangedTimeStamp = -1;
            LoadFile(this.fileName);
        }

        /// <summary>
        /// Disposes the connection tab that getChild finds and removes it from the tab control.
        /// Without one, nothing happens.
        /// </summary>
        private void closeConnectionPage()
        {
            A2lTabPage page = this.tcA2L.getChild<A2lTabPage>();
            if (page != null)
            {
                page.Dispose();
                this.tcA2L.TabPages.Remove(page);
            }
        }
        
        /// <summary>
        /// May be called when no process is running. The field is null afterwards in every case.
        /// </summary>
        internal void StopConnectionProcess()
        {
            try
            {
                // Kill throws if the process has already exited. Such errors are ignored, and the
                // handle is always released.
                if (this.interfaceProcess != null)
                    this.interfaceProcess.Kill();
            }
            catch
            {
            }
            finally
            {
                if (this.interfaceProcess != null)
                    this.interfaceProcess.Dispose();

                this.interfaceProcess = null;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter in the log acts like "Go to node", matching that item's shortcut text.
            if (keyData == Keys.Return && AppLog.Focused)
            {
                logEntryActivated(this.gotoNodeToolStripMenuItem, EventArgs.Empty);
                return true;
            }

            // All other keys keep the form's normal command key handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Every tab is visited, and each CalibrationView that getChild finds re-reads its
        /// selection with true passed to RefreshSelection.
        /// </summary>
        internal void RefreshDataPages()
        {
            for (int i = tcA2L.TabPages.Count - 1; i >= 0; i--)
            {
                CalibrationView view = tcA2L.TabPages[i].getChild<CalibrationView>();
                if (view != null)
                    view.RefreshSelection(true);
            }
        }

		/// <summary>
		/// With outline set, the node is selected in the tree. Otherwise its source lines are
		/// highlighted, except for project and module nodes. A null node clears the highlight.
		/// </summary>
		internal void ShowNode(A2LNODE node, bool outline)
		{
			if (node != null)
			{
				// Outline mode only selects in the tree. When the tree's NodeSelectedStateChanged
				// fires, a2lTree_NodeSelectedStateChanged calls this method again with outline
				// false, which highlights the text.
				if (outline)
					SelectNodeInTree(node);
				else
				{
					A2LType nodeType = node.Type;
					if (nodeType == A2LType.PROJECT || nodeType == A2LType.MODULE)
                        a2lTextPage?.GetTextBox().ClearHighlight();
					else
                        a2lTextPage?.GetTextBox().HighlightRange(node.StartLine, node.EndLine);
                }
            }
            else
                a2lTextPage?.GetTextBox().ClearHighlight();

            // The grid is updated even for null, so it empties when nothing is selected.
            propertyGrid.SelectedObject = node;
            string name = (node != null) ? node.Name : null;
            if (name == null)
                name = String.Empty;
            // The grid gets the node's name, or an empty string, plus the optional values the main
            // window provides for the node. A null node passes null for both.
            propertyGrid.setObjectName(name, (node != null) ? MainView.getOptionalValuesFor(node) : null);

            // Every data view follows the selection. Each data tab's first control is its
            // CalibrationView.
            foreach (object tp in this.tcA2L.TabPages)
            {
                DataFileTabPage page = tp as DataFileTabPage;
                if (page != null)
                {
                    ((CalibrationView)page.Controls[0]).SelectNode(node);
                }
            }

        }
		#endregion

		#region Events handling

        /// <summary>
        /// Has two modes. With a page, it runs save-as for that page. With null, it runs the
        /// close-time save prompts and returns whether closing may go on.
        /// </summary>
        private bool closeCalibrateControl(DataFileTabPage page)
        {
            // When given a page, it only runs save-as and returns false. The prompt loop below is
            // used only when closing.
            if (page != null)
            {
                saveDataFileAs(page);
                // Repaints the view after the modal save dialog has closed.
                this.Refresh();
                return false;
            }

            // The list receives the data tabs of the tab control, and the false argument is passed
            // through unchanged.
            List<DataFileTabPage> pages = new List<DataFileTabPage>();
            this.tcA2L.getChilds<DataFileTabPage>(pages, false);
            foreach (DataFileTabPage dataPage in pages)
            {
                // Data files with no unsaved changes, and pages without a data file, are skipped
                // without a prompt.
                if (dataPage.GetDataFile()?.IsDirty == true)
                {
                    // No skips the file, Yes saves it, and Cancel stops at once, leaving any later
                    // dirty files unasked.
                    switch (MessageBox.Show(this,
                        string.Format(Properties.Resources.strAskToSaveDataFile, Path.GetFileName(dataPage.GetDataFile().SourceFilename)),
                        Properties.Resources.strSaveDataFile, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                    {
                        case DialogResult.Cancel:
                            return false;
                        case DialogResult.Yes:
                            // Yes opens the save-as dialog. Cancelling that dialog does not stop
                            // the loop, and the next dirty file is still asked.
                            saveDataFileAs(dataPage);
                            break;
                    }
                }
            }

            // True when every dirty file was answered with Yes or No, even if a save-as dialog was
            // cancelled.
            return true;
        }

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// A trailing "*" is set by Project_ModelChanged and means unsaved model changes. The
			// export dialog may be cancelled, and the close still continues.
			if (Properties.Settings.Default.AskForSavingA2LFiles && Text.EndsWith("*"))
				ExportXml(appView.btnSave.ToolTipText);

			// closeCalibrateControl(null) asks about each dirty data file. Cancel returns false
			// here and keeps the window open.
			if (Properties.Settings.Default.AskForSavingFiles && !closeCalibrateControl(null))
			{
				e.Cancel = true;
				return;
			}

			// Reached when prompting is off or no prompt was cancelled, and the base class then
			// raises FormClosing.
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Receives PropertyChanged from both settings objects. ViewToolTips is read from the
		/// editor library's settings, the other three cases from this assembly's settings, and any
		/// other name is ignored.
		/// </summary>
		private void MainView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ViewPropertyGrid":
					SetPropertyGridVisible(Properties.Settings.Default.ViewPropertyGrid);
					break;
				case "ViewAppLog":
					SetLogVisible(Properties.Settings.Default.ViewAppLog);
					break;
				case "ViewA2LTree":
					SetTreeVisible(Properties.Settings.Default.ViewA2LTree);
					break;
                case "ViewToolTips":
			        this.A2LTree.EnableOnDemandToolTip = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips;
			        break;
                default:
					break;
			}
		}

		private void textContextMenu_Opening(object sender, CancelEventArgs e)
		{
			// Saving the text is only offered once the text box has edits to undo.
			this.saveTextToolStripMenuItem.Enabled = a2lTextPage?.GetTextBox().UndoEnabled ?? false;
			// Copy node text needs a model node selected in the tree, and the StartLine bound is
			// the same one CopyNodeText checks before copying.
			this.copyNodeTextToolStripMenuItem.Enabled = A2LTree.SelectedNode is A2LNODE node && node.StartLine <= (int.MaxValue - 10);

            // SelectedText is null when the text tab is closed, which hides Search web just as an
            // empty selection does.
            string text = a2lTextPage?.GetTextBox().SelectedText;
            if ( string.IsNullOrEmpty(text))
                this.searchWebToolStripMenuItem.Visible = false;
            else
            {
                // Only the first line of the selection, trimmed, is shown in the menu, capped at
                // 20 characters with " ..." after it. Example: "CHARACTERISTIC_ENGINE_SPEED_MAX"
                // shows as "CHARACTERISTIC_ENGIN ...".
                string strSearchText = text.Split(bravelia.Helpers.Constants.CRLF_DELIMITER)[0].Trim();
                string strShowSearchText = strSearchText.Substring(0, Math.Min(20, strSearchText.Length));

                this.searchWebToolStripMenuItem.Visible = true;
                this.searchWebToolStripMenuItem.Text = AppBase.Properties.Resources.strSearchWeb +
                    strShowSearchText + ((strSearchText.Length > strShowSearchText.Length) ? " ..." : string.Empty)
                    + AppBase.Properties.Resources.strSearchWebEnd;
            }
        }

		/// <summary>
		/// Opens the text box's find dialog for the current selection. With the text tab closed, it
		/// does nothing.
		/// </summary>
		private void createFindHistory(object sender, EventArgs e)
		{
            a2lTextPage?.GetTextBox().ShowFindDialogForSelection();
        }

        /// <summary>
        /// The query prefix comes from resources and the selected text is appended to it. With the
        /// text tab closed, the null-conditional gives null and only the prefix is passed on.
        /// </summary>
        private void createAndRunGoogleSearch(object sender, EventArgs e)
        {
            // The query uses the full selected text, not the shortened menu label.
            AppBase.Extensions.executeProcess(AppBase.Properties.Resources.strGoogleSearchURL + a2lTextPage?.GetTextBox().SelectedText);
        }

		/// <summary>
		/// Saves the edited source text, not a text regenerated from the model, to a path the user
		/// picks. The dialog starts at the parser's own file.
		/// </summary>
		private void saveTextFileExecute(object sender, EventArgs e)
		{
			var saveFileDialog = ApplicationPaths.getSaveFileDlg();

			// The dialog title is the clicked item's tooltip, so this handler expects a
			// ToolStripItem as its sender.
			saveFileDialog.Title = ((ToolStripItem)sender).ToolTipText;
			saveFileDialog.Filter = Properties.Resources.strA2LFileFilter;
			saveFileDialog.DefaultExt = Path.GetExtension(a2lParser.FileName);
			saveFileDialog.InitialDirectory = Path.GetDirectoryName(a2lParser.FileName);
			saveFileDialog.FileName = Path.GetFileName(a2lParser.FileName);
			if (DialogResult.OK != saveFileDialog.ShowDialog(this))
				return;

            try
            {
                // Pending window messages are processed, so the closed dialog is cleared from the
                // screen before the save starts.
                Application.DoEvents();

                // The confirmation is the same as in ExportXml. It appears when optimization is on
                // and the parse had warnings or errors, or when strict parsing is on, and only Yes
                // continues.
                if (Properties.Settings.Default.WriterOptimize)
                {
                    if (a2lParser.CountWarnings > 0 || a2lParser.CountErrors > 0 || Properties.Settings.Default.StrictParsing)
                    {
                        if (DialogResult.Yes != MessageBox.Show(this, Properties.Resources.strOptWarn, saveFileDialog.Title,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                        {
                            return;
                        }
                    }
                }
                appView.privateStatusProgress(Properties.Settings.Default.WriterOptimize ? Properties.Resources.strWaitOpt : Properties.Resources.strWaitWrite, true);
                this.Cursor = Cursors.WaitCursor;
                
                // The edited text is first saved over the parser's temp file and then copied to
                // the target, so the temp file always holds the saved text.
                a2lTextPage.GetTextBox().SaveToFile(a2lParser.TmpFileName, getA2LFileEncoding());
                File.Copy(a2lParser.TmpFileName, saveFileDialog.FileName, true);
                LOG.Info("Saved to " + saveFileDialog.FileName);
            }
            catch (Exception ex)
            {
                // Any failure, including an invalid target path or an I/O error while copying,
                // shows the target path and the exception message. The cursor is reset in finally.
                MessageBox.Show(this, string.Format(AppBase.Properties.Resources.strFailedToSaveFile, saveFileDialog.FileName, ex.Message),
                    saveFileDialog.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Writes the model under a new name. A plain description is written through
        /// A2LParser.write. An .a2lz archive holds the XML description and the named data files.
        /// OnFormClosing calls it with the main window's save tooltip as the title.
        /// </summary>
        internal void ExportXml(string title)
        {
            var saveFileDialog = ApplicationPaths.getSaveFileDlg();
            saveFileDialog.Title = title;
            saveFileDialog.Filter = Properties.Resources.strA2LXMLFileFilter;
            saveFileDialog.DefaultExt = Path.GetExtension(a2lParser.FileName);
            saveFileDialog.FilterIndex = saveFileDialog.DefaultExt.Equals("xml", StringComparison.OrdinalIgnoreCase) ? 2 : 1;
            saveFileDialog.InitialDirectory = Path.GetDirectoryName(a2lParser.FileName);
            // Only the base name is suggested, so the extension comes from the chosen filter or
            // from what the user types.
            saveFileDialog.FileName = Path.GetFileNameWithoutExtension(a2lParser.FileName);
            if (DialogResult.OK != saveFileDialog.ShowDialog(this))
                return;

            try
            {
                Application.DoEvents();

                // An .a2lz export is a zip. The description XML is stored under the archive's own
                // file name, and each data file with a source name is stored under that file's
                // name.
                if (Path.GetExtension(saveFileDialog.FileName).ToLower() == ".a2lz")
                {
                    this.Cursor = Cursors.WaitCursor;
                    appView.privateStatusProgress(Properties.Resources.strWaitWrite, true);

                    // FileMode.Create replaces an existing file. The archive's central directory
                    // is written when the ZipArchive is disposed at the end of the using block.
                    using (FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite))
                    using (var z = new System.IO.Compression.ZipArchive(fs, System.IO.Compression.ZipArchiveMode.Create))
                    {
                        using (Stream zs = z.CreateEntry(Path.GetFileName(saveFileDialog.FileName)).Open())
                            a2lParser.writeToXML(zs, Properties.Settings.Default.WriterSortMode, Properties.Settings.Default.WriterOptimize,
                                                                        Properties.Settings.Default.WriterOptimizeCaseInsensitive);

                        ProjectTag tag = a2lParser.Project.Tag as ProjectTag;
                        if (tag != null)
                        {
                            // The negated DataFileSaveAll setting is passed on, the same way
                            // saveDataFile does it.
                            bool fAllBytes = !Properties.Settings.Default.DataFileSaveAll;
                            int nBytesPerLine = Properties.Settings.Default.DataFileBytesPerLine;
                            // Data files without a source name are left out of the archive. Each
                            // remaining file gets its own entry, written with the same settings as
                            // saveDataFile.
                            IDataFile[] arrayDataFile = tag.DataFiles.Where(l => !string.IsNullOrEmpty(l.SourceFilename)).ToArray();
                            foreach (IDataFile df in arrayDataFile)
                            {
                                using (Stream zs = z.CreateEntry(Path.GetFileName(df.SourceFilename)).Open())
                                    df.save(zs, fAllBytes, nBytesPerLine);
                            }
                        }
                    }
                }
                else
                {
                    // Optimized writing asks for confirmation when the parse had warnings or
                    // errors, or when strict parsing is on. The default button is No.
                    if (Properties.Settings.Default.WriterOptimize)
                    {
                        if (a2lParser.CountWarnings > 0 || a2lParser.CountErrors > 0 || Properties.Settings.Default.StrictParsing)
                        {
                            if (DialogResult.Yes != MessageBox.Show(this, Properties.Resources.strOptWarn, saveFileDialog.Title,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                            {
                                return;
                            }
                        }
                    }

                    appView.privateStatusProgress(Properties.Settings.Default.WriterOptimize ? Properties.Resources.strWaitOpt : Properties.Resources.strWaitWrite, true);
                    this.Cursor = Cursors.WaitCursor;

                    // A false result is logged and ends the export. The document keeps its
                    // previous path, watcher setting and title.
                    if (!a2lParser.write(saveFileDialog.FileName, Properties.Settings.Default.WriterSortMode, Properties.Settings.Default.WriterOptimize,
                                                        Properties.Settings.Default.WriterOptimizeCaseInsensitive, Properties.Settings.Default.WriterUseOriginalVersion))
                    {
                        LOG.Error("Failed to save to " + saveFileDialog.FileName);
                        return;
                    }

                    // Only a plain description save changes the document path and the watched
                    // folder and filter. An .a2lz export leaves them on the previous file.
                    this.fileName = saveFileDialog.FileName;
                    fileSystemWatcher.Path = Path.GetDirectoryName(this.fileName);
                    fileSystemWatcher.Filter = "*"+Path.GetExtension(this.fileName);
                }

                // Both branches end here on success. The message is logged against the project,
                // the new path goes into the MRU list, and the titles change.
                a2lParser.logMessage(a2lParser.Project, MessageType.Info, Properties.Resources.strSaveToSuccessful, saveFileDialog.FileName);
                appView.addMRUFile(saveFileDialog.FileName);

                // Setting Text to the bare file name also drops the trailing "*" unsaved mark.
                this.Text = Path.GetFileName(saveFileDialog.FileName);
                // The main window's caption shows the full path, while this tab shows only the
                // file name.
                appView.Text = saveFileDialog.FileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(AppBase.Properties.Resources.strFailedToSaveFile, saveFileDialog.FileName, ex.Message),
                    saveFileDialog.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Copies the selected node's whole source lines to the clipboard.
        /// </summary>
        internal void CopyNodeText(object sender, EventArgs e)
        {
            A2LNODE node = A2LTree.SelectedNode as A2LNODE;
            // The same bound is used in textContextMenu_Opening. Nodes whose StartLine exceeds
            // int.MaxValue - 10 are never copied.
            if (node == null || node.StartLine > (int.MaxValue - 10))
                return;

            Range textRange = a2lTextPage.GetTextBox().GetRange(new Place(0, node.StartLine), new Place(0, node.EndLine + 1));
            // Empty text leaves the clipboard unchanged.
            if (!string.IsNullOrEmpty(textRange.Text))
                SafeClipboard.SetText(textRange.Text);
        }

        /// <summary>
        /// Replaces the parser and model with a new parse of the given file and rebuilds the data
        /// tabs, text tab, connection tab and tree. It returns false when parsing fails or yields
        /// no project. Layout is resumed and doTreeRefreshState is set back in every case.
        /// </summary>
        internal bool LoadFile(string strFileToOpen)
		{
            // Detach from the old parser before disposing it, so that it can no longer write into
            // the log or the progress bar of this view.
            if (a2lParser != null)
            {
                a2lTextPage?.GetTextBox().CloseBindingFile(); // close binding source before parser cleanup!
                if (a2lParser.Project != null)
                {
                    a2lParser.Project.ModelChanged -= new EventHandler<ModelChangedEventArgs>(Project_ModelChanged);
                }
                a2lParser.ParserMessage -= new EventHandler<bravelia.Helpers.ParserEventArgs>(A2LView_logMessageOccurred);
                a2lParser.ProgressChanged -= new EventHandler<A2LParserProgressEventArgs>(A2LView_ProgressChanged);
                (a2lParser.Project?.Tag as ProjectTag)?.Master?.Dispose();
				a2lParser.Dispose();
            }

            // Cleared before parsing, so afterwards it holds only the errors of this load.
            GetParseLog().Clear();
            // The path and title change before parsing, so a failed load still shows the new
            // file's name.
            fileName = strFileToOpen;

            this.Text = Path.GetFileName(strFileToOpen);

            // StrictParsing is read when the file is loaded, so a later change of the setting
            // applies only to the next load.
            a2lParser = new A2LParser { StrictParsing = Properties.Settings.Default.StrictParsing };
            a2lParser.ParserMessage += new EventHandler<ParserEventArgs>(A2LView_logMessageOccurred);
            a2lParser.ProgressChanged += new EventHandler<A2LParserProgressEventArgs>(A2LView_ProgressChanged);

            // Only plain description files are watched. .a2lz archives are read through
            // readFromXML and never trigger a reload prompt.
            if (Path.GetExtension(strFileToOpen).ToLower() != ".a2lz")
            {
	            // The watcher follows the new file's folder and extension. Other files in that
	            // folder that pass the filter are rejected in fileSystemWatcher_Changed.
	            fileSystemWatcher.Path = Path.GetDirectoryName(fileName);
                fileSystemWatcher.Filter = "*" + Path.GetExtension(fileName);
            }
            try
			{
				SuspendLayout();
                // Archives are read with readFromXML. Other files are parsed with the empty-node
                // setting and the configured encoding, and parsing failure returns false here,
                // with the finally block still running.
                if (fileName.ToLower().EndsWith(".a2lz", StringComparison.OrdinalIgnoreCase))
					a2lParser.readFromXML(fileName);
				else if (!a2lParser.parse(fileName, Properties.Settings.Default.A2LDeleteEmptyNodes, getA2LFileEncoding(), true) || a2lParser.Project == null)
					return false;
                
                // Walk backwards so RemoveAt does not shift the tabs still to be visited. The text
                // tab and connection tab stay in place.
                for (int i = tcA2L.TabPages.Count - 1; i >= 0; i--)
                {
                    DataFileTabPage page = tcA2L.TabPages[i] as DataFileTabPage;
                    if (page != null)
                    {
                        tcA2L.TabPages.RemoveAt(i);
                        page?.Dispose();
                    }
                }

                // Handlers are attached to the new project only after parsing, so changes made
                // while loading do not mark the title with "*".
                a2lParser.Project.ModelChanged += new EventHandler<ModelChangedEventArgs>(Project_ModelChanged);
                // A fresh ProjectTag starts with an empty DataFiles list. This matches the data
                // tabs just removed, which keeps getCurrentDataFile's index mapping aligned.
                a2lParser.Project.Tag = new ProjectTag();
                a2lParser.Project.GetAdditiveDescription += new EventHandler<AdditiveDescriptionEventArgs>(Project_GetAdditiveDescription);

                IDataFile df = null;

                if (Properties.Settings.Default.DataFileTryLoad)
                {
                    // The data file candidate comes from DataFile.getNearestDataFile, which gets
                    // the description path and the EPK string of the module's MOD_PAR, or null
                    // when there is none.
                    A2LMODULE mod = a2lParser.Project.getNode<A2LMODULE>();
                    MemorySegmentList segments = mod.createInitialMemorySegments(true);
                    string srcFile = DataFile.getNearestDataFile(fileName, mod?.RefModPar?.EPK);
                    if (!string.IsNullOrEmpty(srcFile))
                    {
                        // showErrors is false here, so openDataFile creates no tab and shows no
                        // dialogs. An EPK mismatch is only logged, and the page is added further
                        // down.
                        df = openDataFile(segments, srcFile, false);
                    }
                }

                // The text tab shows the parser's TmpFileName, and its tooltip shows the original
                // path. Without that file, no text tab is created.
                if (File.Exists(a2lParser.TmpFileName))
                {
                    // The source text tab is skipped when a data file was found, unless
                    // ViewA2LContent asks for it.
                    if (Properties.Settings.Default.ViewA2LContent || df==null)
                        loadA2LFile(a2lParser.FileName, a2lParser.TmpFileName);
                }

                // The connection prompt gets the found data file's name, or null when no data file
                // was found.
                if (Properties.Settings.Default.AskToConnectToECU)
                    runAutomationProcess(df?.SourceFilename);
                
                // With no data file and DataCreateDefaultData set, createEmptyDataFile adds its
                // own tab. Otherwise a page is added when a data file was found, or when the
                // description has no characteristics, in which case df is null.
                if (df == null && Properties.Settings.Default.DataCreateDefaultData)
                {
                    df = createEmptyDataFile();
                }
                else if (df != null || a2lParser.Project.CharDict.Count == 0)
                {
                    // In the found-file case, openDataFile already added df to DataFiles without a
                    // tab. This page is appended to match, so the tab order and the list order
                    // stay aligned.
                    DataFileTabPage page = new DataFileTabPage(this, df, new EventHandler(subControlNodeChanged));
                    ((CalibrationView)page.Controls[0]).SetLiveUpdate(true);

                    // Image 4 is the same index that AddDataFile uses for files that exist on
                    // disk.
                    page.ImageIndex = 4;
                    tcA2L.TabPages.Add(page);
                }

                // Module children are sorted by name before the tree is built. All() is used only
                // to visit every module, since the lambda always returns true.
                a2lParser.Project.getNodeList<A2LMODULE>().All(m => { m.Childs?.Sort(A2LNODE.sortByName); return true; });

                // Builds and expands the tree in the same way as the constructors, then restores a
                // focus saved by reloadDocument.
                A2LTree.Build(this.a2lParser.Project);
                A2LTree.ExpandNode(this.a2lParser.Project);
                foreach (A2LNODE node in this.a2lParser.Project.getNodeList<A2LNODE>())
                    A2LTree.ExpandNode(node);
                refreshTree();

                return true;
			}
			finally
			{
				ResumeLayout();
				// This runs even when parsing fails and false is returned, so events are handled
				// again afterwards.
				doTreeRefreshState = true;
			}
		}

        /// <summary>
        /// Finds the node that Project.findNode returns for the first line of the text selection
        /// and selects it in the tree. Nothing happens without a text tab or a match.
        /// </summary>
        private void showNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            A2LNODE node;
            if (a2lTextPage?.GetTextBox().Selection == null
                || (node = a2lParser.Project.findNode(a2lTextPage.GetTextBox().Selection.FromLine)) == null)
                return;

            SelectNodeInTree(node);
        }

        /// <summary>
        /// Lets the user pick a data file and opens it with showErrors true, so it gets its own tab
        /// and errors are shown in dialogs. A project without a module does nothing.
        /// </summary>
        internal void OnImportData(object sender, EventArgs e)
        {
            A2LMODULE module = a2lParser.Project.getNode<A2LMODULE>();
            if (module == null)
                return;

            OpenFileDialog openFileDlg = ApplicationPaths.getOpenFileDlg();
            // The dialog title is the menu text without "...", for example "Open data file".
            openFileDlg.Title = (sender as ToolStripItem).Text.Replace(@"...", string.Empty);
            openFileDlg.Filter = bravelia.ASAP2.Properties.Resources.strDataFileFilter;
            openFileDlg.InitialDirectory = Path.GetDirectoryName(fileName);
            if (DialogResult.OK != openFileDlg.ShowDialog(this))
                return;

            Application.DoEvents();
            // Segments are created from the module each time a file is opened.
            MemorySegmentList segments = module.createInitialMemorySegments(true);
            openDataFile(segments, openFileDlg.FileName, true);
        }

        /// <summary>
        /// Offers a save dialog for the page's data file and saves through saveDataFile. A project
        /// without a module does nothing.
        /// </summary>
        private void saveDataFileAs(DataFileTabPage page)
        {
            if (a2lParser.Project.getNode<A2LMODULE>() == null)
                return;

            var saveFileDialog = ApplicationPaths.getSaveFileDlg();
            saveFileDialog.Title = Properties.Resources.strSaveDataFile;
            saveFileDialog.Filter = bravelia.ASAP2.Properties.Resources.strDataFileFilter;
            // The dialog starts in the description's folder, not in the data file's own folder.
            saveFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
            // Temp names (extension starting with .tmp) get no default extension and only the base
            // name is suggested, so the user picks the format. Other files keep their name and
            // extension.
            if (!Path.GetExtension(page.GetDataFile().SourceFilename).StartsWith(".tmp", StringComparison.OrdinalIgnoreCase))
            {
                saveFileDialog.DefaultExt = Path.GetExtension(page.GetDataFile().SourceFilename);
                saveFileDialog.FileName = Path.GetFileName(page.GetDataFile().SourceFilename);
            }
            else
            {
                saveFileDialog.DefaultExt = null;
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(page.GetDataFile().SourceFilename);
            }
            if (DialogResult.OK != saveFileDialog.ShowDialog(this))
                return;

            Application.DoEvents();
            saveDataFile(saveFileDialog.FileName, page);
        }

        /// <summary>
        /// Shared by log item activation, the Go to node menu item and Enter in the log (through
        /// ProcessCmdKey), and it ignores its arguments.
        /// </summary>
        private void logEntryActivated(object sender, EventArgs e)
        {
            if (!doTreeRefreshState)
                return;

            LogCtrl.LogEntry entry = AppLog.getselectedItem();
            if (entry == null)
                return;

            // Only log entries tagged with a node navigate.
            A2LNODE node = entry.Tag as A2LNODE;
            if (node == null)
                return;

            ShowNode(node, true);
        }

        private void A2LView_ProgressChanged(object sender, A2LParserProgressEventArgs e)
        {
            // The progress percentage is rounded. Example: 2500 of 10000 lines shows 25.
            appView.privateStatusProgress(string.Format(Properties.Resources.strParseProgress, Path.GetFileName(fileName),
                (int)Math.Round(e.LinesProcessed * 100d / e.LinesMax)), true);
        }

        /// <summary>
        /// Lets dialogs and other parts of the program write to this view's log in the same form as
        /// parser messages. Errors also go into the parse log.
        /// </summary>
        internal void LogMessage(A2LNODE node, MessageType type, string message, object arg)
        {
            // With arg given, message is a format string. With null it is used verbatim, so
            // literal braces are safe only then.
            ParserEventArgs args = arg != null
                ? new ParserEventArgs(node, type, string.Format(message, arg))
                : new ParserEventArgs(node, type, message);
            // The sender is passed as null, and the handler never reads it.
            A2LView_logMessageOccurred(null, args);
        }

        private void A2LView_logMessageOccurred(object sender, ParserEventArgs e)
        {
            // Errors are also collected in the parse log, even after the log control has been
            // disposed.
            if (e.Type == MessageType.Error)
                GetParseLog().AppendLine(e.Message);

            LogCtrl log = AppLog;
            if (log == null)
                return;

            A2LNODE node = e.Source as A2LNODE;
            string name = node?.Name ?? string.Empty;
            // Error and Warning keep their level, and every other type becomes Info. The node name
            // fills the source column, and e.Source is passed last; logEntryActivated later reads
            // an entry's Tag as the node to navigate to.
            log.addEntry(e.TimeStamp, e.Type == MessageType.Error ? LogCtrl.LogLevel.Error : e.Type == MessageType.Warning ? LogCtrl.LogLevel.Warning : LogCtrl.LogLevel.Info, e.Message, name, e.Source);
        }

        private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Only the first write is recorded. Later events are ignored until
            // a2lFileChangedTimeStamp returns to -1, so a burst of writes produces one prompt. The
            // path comparison ignores case, and other files in the watched folder that match the
            // extension filter are ignored.
            if (a2lFileChangedTimeStamp >= 0 || string.Compare(e.FullPath, fileName, true) != 0 || e.ChangeType != WatcherChangeTypes.Changed)
                return;

            // The mask keeps the stamp non-negative, because -1 is reserved for "no pending
            // change".
            a2lFileChangedTimeStamp = Environment.TickCount & int.MaxValue;
        }

        /// <summary>
        /// Handles the reference submenu items built in mainContextMenu_Opening. Each item's Tag
        /// holds the target node, and the node currently selected in the tree is passed along with
        /// it.
        /// </summary>
        private void popUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            A2LNODE node = (A2LNODE)((ToolStripItem)sender).Tag;
            appView.openReference(this, node, A2LTree.SelectedNode as A2LNODE);
        }

        /// <summary>
        /// Only named nodes of a type with an edit dialog set Handled, and for all other nodes
        /// Handled is left unchanged.
        /// </summary>
        private void a2lTree_NodeDoubleClicked(object sender, NodeEventArgs e)
        {
            if (e.Node is A2LNAMEDNODE nn)
                e.Handled = openA2LNamedNode(nn);
        }

        /// <summary>
        /// Picks the edit dialog for the node's type and returns false for types that have none.
        /// New, empty nodes from docNewToolStripMenuItem_Click are opened through here too.
        /// </summary>
        private bool openA2LNamedNode(A2LNAMEDNODE nn)
        {
            Form dlg;

            switch (nn.Type)
            {
	            case A2LType.GROUP:
                    dlg = new GroupEditDlg(this, (A2LGROUP)nn);
                    break;
	            case A2LType.FUNCTION:
                    dlg = new FunctionEditDialog(this, (A2LFUNCTION)nn);
                    break;
	            case A2LType.COMPU_TAB:
                    dlg = new CompuTabEditDialog(this, (A2LCOMPU_TAB)nn, null);
                    break;
	            case A2LType.COMPU_VTAB:
                    dlg = new CompuVTabEditDialog(this, (A2LCOMPU_VTAB)nn, null);
                    break;
	            case A2LType.COMPU_VTAB_RANGE:
                    dlg = new CompuVtabRangeDlg(this, (A2LCOMPU_VTAB_RANGE)nn, null);
                    break;
	            case A2LType.COMPU_METHOD:
                    dlg = new CompuMethodDlg(this, (A2LCOMPU_METHOD)nn, null);
                    break;
	            case A2LType.MEASUREMENT:
                    dlg = new CreateAndEdit.MeasurementDlg(this, (A2LMEASUREMENT)nn);
                    break;
	            case A2LType.CHARACTERISTIC:
                    // Characteristics, new or existing, are opened with UBYTE as the data type
                    // argument.
                    dlg = new CreateAndEdit.CharacteristicDlg(this, (A2LCHARACTERISTIC)nn, DATA_TYPE.UBYTE);
                    break;
	            case A2LType.RECORD_LAYOUT:
                    dlg = new CreateAndEdit.RecordLayoutEditDialog(this, (A2LRECORD_LAYOUT)nn, null);
                    break;
	            case A2LType.MEMORY_SEGMENT:
                    dlg = new MemorySegmentDialog(this, (A2LMEMORY_SEGMENT)nn, null);
                    break;
                default:
                    return false;
            }
            // The modal dialog is started after the current click or double-click handler returns.
            // The caller can then report the node as handled right away.
            this.BeginInvoke(new Action(() => dlg.ShowDialog(this)));

            return true;
        }
        
        private void docNewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected group node's text decides the new entry's type, so these strings must
            // match the group texts.
            string strText = this.A2LTree.SelectedNode.ToString();
            // A new, empty node of the matching type is passed to the same dialog that edits
            // existing nodes. Unmatched texts do nothing.
            switch (strText)
            {
                case "Functions":
                    openA2LNamedNode(new A2LFUNCTION());
                    break;
                case "Groups":
                    openA2LNamedNode(new A2LGROUP());
                    break;
                case "Measurements":
                    openA2LNamedNode(new A2LMEASUREMENT());
                    break;
                case "CompuMethods":
                    openA2LNamedNode(new A2LCOMPU_METHOD());
                    break;
                case "CompuTabs":
                    openA2LNamedNode(new A2LCOMPU_TAB());
                    break;
                case "CompuVTabs":
                    openA2LNamedNode(new A2LCOMPU_VTAB());
                    break;
                case "CompuVTabRanges":
                    openA2LNamedNode(new A2LCOMPU_VTAB_RANGE());
                    break;
                case "Characteristics":
                    openA2LNamedNode(new A2LCHARACTERISTIC());
                    break;
                case "RecordLayouts":
                    openA2LNamedNode(new A2LRECORD_LAYOUT());
                    break;
                case "MEMORY_SEGMENT":
                    openA2LNamedNode(new A2LMEMORY_SEGMENT());
                    break;
            }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected tree item is cast directly to A2LNAMEDNODE.
            A2LNAMEDNODE node = (A2LNAMEDNODE)A2LTree.SelectedNode;
            // Same types as in openA2LNamedNode. Other node types are ignored.
            switch (node.Type)
            {
                case A2LType.CHARACTERISTIC:
                case A2LType.MEASUREMENT:
                case A2LType.FUNCTION:
                case A2LType.GROUP:
                case A2LType.COMPU_METHOD:
                case A2LType.COMPU_VTAB_RANGE:
                case A2LType.COMPU_VTAB:
                case A2LType.RECORD_LAYOUT:
                case A2LType.MEMORY_SEGMENT:
                case A2LType.COMPU_TAB:
                    openA2LNamedNode(node);
                    break;
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            A2LNAMEDNODE node = (A2LNAMEDNODE)A2LTree.SelectedNode;
            // The parent is read before deletion, while the node is still linked to it.
            A2LNODE parent = node.Parent;
            IEnumerable<A2LNODE> refNodes = node.getRefNodes();
            // Count() runs the reference query once, and All below runs it again to collect the
            // names.
            int refCount = refNodes.Count();
            // A referenced node is never deleted. The user only gets the list of references, and
            // the license is checked only after that.
            if (refCount > 0)
            {
                StringBuilder referenceText = new StringBuilder();
                int referenceCount = 0;
                // All() stops at the first false, so at most 20 names are listed. Example: with 25
                // references, 20 names and " ..." are shown, and the message reports 25.
                refNodes.All(refNode =>
                {
                    if (referenceCount >= 20)
                        return false;
                    referenceText.AppendLine(refNode.Name);
                    referenceCount++;
                    return true;
                });
                if (referenceCount < refCount)
                    referenceText.AppendLine(" ...");

                string message = string.Format(Properties.Resources.strRefNodesDesc, refCount, referenceText);
                MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (!IsLicensed())
                return;

            A2LNODE.deleteFromModel(node);
            // The parent is selected afterwards, since the deleted node is gone from the tree.
            SelectNodeInTree(parent);
        }

        /// <summary>
        /// Copies the name, a line break, and then the description with annotation, with each "\n"
        /// replaced by Environment.NewLine. Nodes without a description are ignored.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IA2LDescription description = A2LTree.SelectedNode as IA2LDescription;
            if (description == null)
                return;

            // The second argument is the same limit that receives MaxToolTipLines for tree
            // tooltips. The limit here is 1000.
            SafeClipboard.SetData(DataFormats.Text, string.Format("{0}{1}{2}", description.Name, Environment.NewLine,
                description.getDescriptionAndAnnotation(false, 1000).Replace("\n", Environment.NewLine)));
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // The effect starts as None, so every early return below refuses the drop.
            e.Effect = DragDropEffects.None;
            if (a2lParser?.Project == null || !e.Data.GetDataPresent(DataFormats.FileDrop))
                return;

            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            // Only a single dropped file is accepted, and only when a module exists and the
            // extension appears in the data file filter.
            if (files == null || files.Length > 1)
                return;

            if (a2lParser.Project.getNode<A2LMODULE>() == null)
                return;

            // The test only checks whether the extension occurs somewhere in the filter text, not
            // whether it matches a filter entry exactly.
            if (!bravelia.ASAP2.Properties.Resources.strDataFileFilter.Contains(Path.GetExtension(files[0])))
                return;

            e.Effect = DragDropEffects.Copy;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            // The drop is accepted only if OnDragEnter set Copy, so the checks there also cover
            // this method.
            if (e.Effect != DragDropEffects.Copy)
                return;

            // OnDragEnter has already ensured that exactly one path is present.
            string file = (e.Data.GetData(DataFormats.FileDrop) as string[])[0];
            A2LMODULE module = a2lParser.Project.getNode<A2LMODULE>();
            if (module == null)
                return;

            openDataFile(module.createInitialMemorySegments(true), file, true);
        }

        /// <summary>
        /// Writes a data page's file to the given path and returns whether the save succeeded. Only
        /// SystemException is caught.
        /// </summary>
        private bool saveDataFile(string path, DataFileTabPage page)
        {
            bool saved = false;
            try
            {
                // DataFileSaveAll is negated into the second argument, and DataFileBytesPerLine is
                // passed as the third.
                page.GetDataFile().save(path, !Properties.Settings.Default.DataFileSaveAll, Properties.Settings.Default.DataFileBytesPerLine);
                // The tab title follows the new file name only when the save succeeded.
                page.Text = Path.GetFileName(path);
                saved = true;
            }
            catch (SystemException ex)
            {
                MessageBox.Show(this, string.Format(AppBase.Properties.Resources.strFatalException, ex.Message),
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

            // Both success and failure are logged. Only SystemException is caught here.
            LOG.Info("Save data file to " + path);
            a2lParser.logMessage(a2lParser.Project, saved ? MessageType.Info : MessageType.Error,
                (saved ? "Saved" : "Failed to save") + " data file to " + path, null);
            return saved;
        }

        /// <summary>
        /// Registers a data file with the project and, if asked, adds a tab for it.
        /// </summary>
        internal int AddDataFile(A2LPROJECT project, IDataFile df, bool createDataControl)
        {
            ProjectTag tag = (ProjectTag)project.Tag;
            // The returned index is the file's position in DataFiles, which equals its data tab's
            // position among data tabs when a tab is created.
            int index = tag.DataFiles.Count;
            tag.DataFiles.Add(df);
            if (createDataControl)
            {
                DataFileTabPage page = new DataFileTabPage(this, df, new EventHandler(subControlNodeChanged));
                // Image 4 marks a file that exists on disk and 5 marks a name with the
                // uploaded-file prefix. Any other name gets no image.
                page.ImageIndex = File.Exists(df.SourceFilename) ? 4 : df.SourceFilename.StartsWith(Properties.Resources.strUploadedFile) ? 5 : -1;
                tcA2L.TabPages.Add(page);
                // Selecting the new tab raises tcA2L_SelectedIndexChanged, which gives this tab's
                // view live updates once loading has finished.
                tcA2L.SelectedTab = page;
            }
            return index;
        }

        /// <summary>
        /// Opens a binary data file against the given segments, checks its EPK, registers it in
        /// DataFiles and returns it. It returns null when an EPK prompt is cancelled or any
        /// exception occurs. showErrors switches between interactive use, with dialogs and a new
        /// tab, and silent use from LoadFile.
        /// </summary>
        private IDataFile openDataFile(MemorySegmentList segments, string strFilename, bool showErrors)
        {
            try
            {
                A2LPROJECT project = a2lParser.Project;
                A2LMOD_PAR modPar = project.getNode<A2LMODULE>().RefModPar;
                // Start time for the load duration, logged below in whole milliseconds.
                TimeSpan start = TimeBase.Elapsed;

                // A missing MOD_PAR gives EPK address 0 and a null EPK.
                IDataFile df = DataFile.open(strFilename, segments, modPar?.EPKAddress ?? 0, modPar?.EPK);

	            // The EPK check runs only when enabled, when an EPK string exists, and when the
	            // address is not uint.MaxValue. Interactive callers may cancel on a mismatch.
	            // Silent callers log a warning and still keep the file.
	            if (Properties.Settings.Default.DataFileCheckEPK && !string.IsNullOrEmpty(modPar?.EPK) 
	                                                             && modPar.EPKAddress != uint.MaxValue 
	                                                             && !df.checkEPK(modPar.EPKAddress, modPar.EPK))
	            {
	                if (showErrors)
	                {
	                    // Cancel drops the opened file without registering it, and OK keeps it
	                    // despite the mismatch.
	                    if (DialogResult.OK != MessageBox.Show(this, string.Format(Properties.Resources.strDataFileEPKCheckFailed, modPar.EPK, Path.GetFileName(fileName), Path.GetFileName(strFilename)),
	                        Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
	                    {
	                        return null;
	                    }
	                }
	                else
	                    LogMessage(a2lParser.Project, MessageType.Warning, string.Format(Properties.Resources.strDataEPKCheckFailed, Path.GetFileName(strFilename), modPar.EPK), null);
	            }

	            LOG.Info("Load binary data from " + strFilename);
	            // showErrors also decides whether a tab is created. Interactive opens get their
	            // own tab, while LoadFile creates the page itself.
	            AddDataFile(project, df, showErrors);
                LogMessage(a2lParser.Project, MessageType.Info, string.Format(Properties.Resources.strDataInitialized,
                                                                             df.SourceFilename, (int)(TimeBase.Elapsed - start).TotalMilliseconds), null);
                return df;
			}
			catch (Exception ex)
			{
				// Silent callers get null with no dialog, and the exception is not logged here.
				if (showErrors)
				{
                    MessageBox.Show(this, string.Format(AppBase.Properties.Resources.strFailedToOpenFile, Path.GetFileName(strFilename), ex.Message), 
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return null;
			}
		}

        /// <summary>
        /// Closes the selected tab. Data tabs also drop their file from DataFiles through
        /// closeDataFilePage, and closing the text tab clears a2lTextPage. Other tabs are disposed,
        /// followed by a forced full garbage collection.
        /// </summary>
        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TabPage page = tcA2L.SelectedTab;
            DataFileTabPage dataPage = page as DataFileTabPage;
            if (dataPage != null)
                closeDataFilePage(dataPage);

            if (page == a2lTextPage)
            {
                tcA2L.TabPages.Remove(a2lTextPage);
                a2lTextPage.Dispose();
                a2lTextPage = null;
                return;
            }

            page.Dispose();
            tcA2L.TabPages.Remove(page);
            // Forces a full collection and waits for finalizers, so memory held by the closed page
            // is reclaimed right away.
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
            GC.WaitForFullGCComplete(-1);
        }

        /// <summary>
        /// Removes the data file from DataFiles and its tab from the tab control, then disposes the
        /// page.
        /// </summary>
        private void closeDataFilePage(DataFileTabPage page)
        {
            if (page == null)
                return;

            IDataFile df = page.GetDataFile();
            // A page without a data file is left open.
            if (df == null)
                return;

            // The file is removed from DataFiles together with its tab, which keeps
            // getCurrentDataFile's index mapping aligned.
            if (a2lParser.Project.Tag != null)
                ((ProjectTag)a2lParser.Project.Tag).DataFiles.Remove(df);

            tcA2L.TabPages.Remove(page);
            page.Dispose();
        }

        /// <summary>
        /// Reloads the selected data tab's file from disk and refreshes its view. Both success and
        /// failure are written to the log, and nothing is shown in a dialog.
        /// </summary>
        private void btnReload_Click(object sender, EventArgs e)
        {
            IDataFile df;
            // For a data tab, Controls[0] is its CalibrationView. For other tabs the as-cast gives
            // null and nothing happens.
            CalibrationView view = tcA2L.SelectedTab.Controls[0] as CalibrationView;
            if (view == null || (df = getCurrentDataFile()) == null)
                return;

            try
            {
                Application.DoEvents();
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    df.reLoad();
                    view.RefreshSelection(true);
                    a2lParser.logMessage(a2lParser.Project, MessageType.Info, "Reloaded data file " + Path.GetFileName(df.SourceFilename), null);
                }
                catch (Exception ex)
                {
                    a2lParser.logMessage(a2lParser.Project, MessageType.Error, "Reload data file failed for " + Path.GetFileName(df.SourceFilename) +
                        " with " + ex.Message + "!", null);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs save-as for the selected data tab and does nothing on other tabs.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            DataFileTabPage page = tcA2L.SelectedTab as DataFileTabPage;
            if (page != null)
                closeCalibrateControl(page);
        }

        /// <summary>
        /// Exports the chosen characteristic values of the current data file, in a format taken
        /// from the target extension: .dcm, .par, .m or .cdf. The value each writer returns is
        /// logged as the byte count.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            IDataFile df = getCurrentDataFile();
            if (df == null)
                return;

            try
            {
                A2LMODULE module = a2lParser.Project.getNode<A2LMODULE>();

                IEnumerable<A2LCHARACTERISTIC> lstSelected = null;
                bool exportFunctions = false;
                bool exportDescriptions = false;
                string saveFileName = null;
                string description = null;
                // The menu text without "..." becomes the dialog and message box title.
                string title = (sender as ToolStripItem).Text.Replace(@"...", string.Empty);
                // The suggested export path is the description's folder joined with the data
                // file's base name.
                using (DcmExportDialog exportDlg = new DcmExportDialog(Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(df.SourceFilename)), module, df))
                {
                    exportDlg.Text = title;
                    if (DialogResult.OK != exportDlg.ShowDialog(this))
                        return;

                    saveFileName = exportDlg.GetExportPath();
                    lstSelected = exportDlg.GetSelectedCharacteristics();
                    description = exportDlg.GetDescription();
                    exportDescriptions = exportDlg.GetExportParameterDescriptions();
                    exportFunctions = exportDlg.GetExportFunctions();

                    // An existing file needs confirmation before it is overwritten. No is the
                    // default button and stops the export.
                    if (File.Exists(saveFileName) && DialogResult.No == MessageBox.Show(this, "Do you want to overwrite existing file " + saveFileName+"?",
                        title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                        return;

                    int startTick = Environment.TickCount;
                    Cursor.Current = Cursors.WaitCursor;

                    int size = -1;
                    string error = string.Empty;
                    bravelia.Helpers.MessageType msgType;
                    string subject, message;

                    try
                    {
                        // The extension is lowercased, so ".DCM" also selects the DCM writer. Any
                        // other extension shows an error and nothing is logged.
                        string saveExtension = Path.GetExtension(saveFileName).ToLower();
                        switch (saveExtension)
                        {
                            case ".dcm":
                                size = DCMFile.save(df, module, saveFileName, description, lstSelected, exportFunctions, null, true);
                                break;
                            case ".par":
                                size = PARFile.save(fileName, df, module, saveFileName, description, lstSelected, null, PARFile.ParType.Export, true, false,
                                                                    string.Empty, string.Empty, string.Empty, string.Empty);
                                break;
                            case ".m":
                                size = MatlabFile.save(df, module, saveFileName, description, lstSelected, exportFunctions, exportDescriptions);
                                break;
                            case ".cdf":
                                size = CDFFile.save(fileName, df, module, saveFileName, description, lstSelected, exportFunctions, exportDescriptions);
                                break;
                            default:
                                MessageBox.Show(this, "Unknown extension for exporting selected values!", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                        }
                    }
                    catch (Exception ex)
                    {
                        error = "Error: " + ex.Message + " occurred while ";
                    }

                    // A negative size means the writer threw. The log line then carries the
                    // exception text instead of a byte count.
                    msgType = size >= 0 ? MessageType.Info : MessageType.Error;
                    subject = (size >= 0) ? "Export" : "Export error";
                    message = (size >= 0) ? string.Format("Exported {0} bytes", size) : error;

                    LOG.Info("A2L file " + a2lParser.FileName + " to " + saveFileName);
                    // Example of a failed export line: "Export error: Error: <message> occurred
                    // while  (data file a.hex to b.dcm), needed 12 ms". A successful line reads
                    // "Export: Exported 4096 bytes (data file ...".
                    a2lParser.logMessage(a2lParser.Project, msgType, string.Format("{0}: {1} (data file {2} to {3}), needed {4} ms",
                        subject, message, Path.GetFileName(df.SourceFilename), Path.GetFileName(saveFileName),
                        Environment.TickCount - startTick), null);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Imports values from a .dcm, .par, .m or .cdf file into the current data file. It lists
        /// any skipped values, logs the total and refreshes the view.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            CalibrationView view = tcA2L.SelectedTab?.Controls[0] as CalibrationView;
            IDataFile df;
            if (view == null || (df = getCurrentDataFile()) == null)
                return;
            A2LMODULE module = a2lParser.Project.getNode<A2LMODULE>();

            OpenFileDialog openFileDlg = ApplicationPaths.getOpenFileDlg();

            openFileDlg.Title = (sender as ToolStripItem).Text.Replace(@"...", string.Empty);
            openFileDlg.Filter = bravelia.ASAP2.Properties.Resources.strCalImportFileFilter;
            openFileDlg.FilterIndex = Properties.Settings.Default.CalImportFilterIndex;
            openFileDlg.InitialDirectory = Path.GetDirectoryName(fileName);
            if (DialogResult.OK != openFileDlg.ShowDialog(this))
                return;

            // The filter chosen by the user is remembered for the next import.
            Properties.Settings.Default.CalImportFilterIndex = openFileDlg.FilterIndex;
            Application.DoEvents();
	        try
            {
                Cursor.Current = Cursors.WaitCursor;
                int startTick = Environment.TickCount;

                DataConservation dataFile = null;

                // The extension is lowercased before the switch, so the reader choice ignores
                // case.
                string ext = Path.GetExtension(openFileDlg.FileName).ToLower();
                switch (ext)
                {
                    case ".dcm":
                        dataFile = DCMFile.open(openFileDlg.FileName, module);
                        break;
                    case ".par":
                        dataFile = PARFile.open(openFileDlg.FileName, module);
                        break;
                    case ".m":
                        dataFile = MatlabFile.open(openFileDlg.FileName, module);
                        break;
                    case ".cdf":
                        dataFile = CDFFile.open(openFileDlg.FileName, module);
                        break;
                    default:
                        MessageBox.Show(this, "Unknown extension for importing calibration data!", openFileDlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                }

                // A reader that returns null ends the import with no message.
                if (dataFile == null)
                    return;

                string skippedString = string.Empty;
                int skippedMessages = dataFile.SkippedValues.Count;
                // Example: 3 skipped and 47 imported values give "3 of 50 variable(s) skipped!".
                int totalMessages = skippedMessages + dataFile.Values.Count;
                if (skippedMessages > 0)
                {
                    StringBuilder sbText = new StringBuilder();
                    foreach (var message in dataFile.SkippedValues)
                        sbText.AppendLine(EnumDescConverter.GetDescription(message.Item2) + ": " + message.Item1);
                    // Each AppendLine ends in Environment.NewLine, which is two characters here.
                    // Removing the last two characters drops the final line break.
                    if (sbText.Length > 0)
                        sbText.Remove(sbText.Length - 2, 2);
                    ExMessageBox exMsgBox = new ExMessageBox(openFileDlg.Title + Path.GetFileName(openFileDlg.FileName),
                                    string.Format("{0} of {1} variable(s) skipped!", skippedMessages, totalMessages), sbText.ToString(), false);
                    exMsgBox.ShowDialog(this);
                    // The skipped count is appended to the log line, for example "(3 skipped)".
                    skippedString = string.Format("({0} skipped)", skippedMessages);
                }
                
                // When every value was skipped, nothing is imported and nothing is logged.
                if (dataFile.Values.Count == 0)//no new values
                    return;

                // Import loaded values in A2L
                df.import(dataFile.Values);
                string fileNames = "of file " + Path.GetFileName(openFileDlg.FileName) + " to " + Path.GetFileName(df.SourceFilename);

                // The logged number counts all values, including skipped ones. Example: "Import of
                // 50 variables (3 skipped) of file a.dcm to b.hex, needed 40 ms".
                a2lParser.logMessage(a2lParser.Project, MessageType.Info, string.Format("Import of {0} variables {1} {2}, needed {3} ms",
                    totalMessages, skippedString, fileNames, Environment.TickCount - startTick),
                    null);
                // The view re-reads its selection so the imported values are shown.
                view.RefreshSelection(true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the memory segments dialog for the project and the current data file. Without a
        /// current data tab, nothing happens.
        /// </summary>
        private void menuItemCreateFromEcuRequest_Click(object sender, EventArgs e)
        {
            IDataFile df = getCurrentDataFile();
            if (df == null)
                return;

            using (var frmSegments = new MemorySegmentsForm(a2lParser.Project, df))
                frmSegments.ShowDialog(this);
        }

		/// <summary>
		/// Despite its name, this builds the tab header menu, because contextMenuStripAppLog is the
		/// HeaderContextMenuStrip of tcA2L.
		/// </summary>
		private void CalibrateControlContextMenu_Opening(object sender, CancelEventArgs e)
		{
			contextMenuStripAppLog.SuspendLayout();
			try
			{
                // The menu is rebuilt on every opening. Data tabs get the full list, the
                // connection tab gets no menu, and other tabs only get Close.
                this.contextMenuStripAppLog.Items.Clear();
                IDataFile df = getCurrentDataFile();
                if (df != null && this.tcA2L.SelectedTab is DataFileTabPage)
                {
					// Reload is offered only for dirty files that still exist on disk. Save is
					// offered only for dirty files.
					this.reloadToolStripMenuItem.Enabled = df.IsDirty && File.Exists(df.SourceFilename);
					this.btnSave.Enabled = df.IsDirty;

					// New separators are created on every opening. The designer's separators are
					// not added back once the items have been cleared.
					this.contextMenuStripAppLog.Items.AddRange(new ToolStripItem[] { this.btnExport, this.btnImport,
						new ToolStripSeparator(), this.btnSave, this.reloadToolStripMenuItem, this.addToolStripMenuItem, this.closeToolStripMenuItem, new ToolStripSeparator(), this.menuItemCreateFromEcuRequest});
                    e.Cancel = false;
                }
                else if (this.tcA2L.SelectedTab is A2lTabPage)
                {
                    // On a connection tab the header menu does not open at all.
                    e.Cancel = true;
                }
                else
                {
                    this.contextMenuStripAppLog.Items.AddRange(new ToolStripItem[] { this.closeToolStripMenuItem });
                    e.Cancel = false;
                }
            }
            finally
            {
                contextMenuStripAppLog.ResumeLayout();
            }
        }

        /// <summary>
        /// Restores the saved splitter distances after the base OnShown, with redrawing turned off
        /// while they are applied.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // A disposed view has no split container any more and returns at once.
            if (this.mainHSplitContainer == null)
                return;

            this.setRedrawState(false);
            base.OnShown(e);

            try
            {
                // Handlers are detached while saved distances are restored, so restoring does not
                // write the values straight back into the settings.
                this.mainHSplitContainer.SplitterMoved -= mainHSplitContainer_SplitterMoved;
                this.splitContainer1.SplitterMoved -= splitContainer1_SplitterMoved;
                this.vSplitContainer.SplitterMoved -= splitContainer2_SplitterMoved;

                // Each distance is set separately and failures are ignored. A stored value that no
                // longer fits the current size and minimum panel sizes makes SplitterDistance
                // throw. The other splitters are still restored.
                try { this.splitContainer1.SplitterDistance = Properties.Settings.Default.SplitDistMainLeft; } catch { }
                try { this.vSplitContainer.SplitterDistance = Properties.Settings.Default.SplitDistMainData; } catch { }
                try { this.mainHSplitContainer.SplitterDistance = Properties.Settings.Default.SplitDistMain; } catch { }
            }
            finally
            {
                this.mainHSplitContainer.SplitterMoved += mainHSplitContainer_SplitterMoved;
                this.splitContainer1.SplitterMoved += splitContainer1_SplitterMoved;
                this.vSplitContainer.SplitterMoved += splitContainer2_SplitterMoved;
            }

            this.setRedrawState(true);
        }
        private void mainHSplitContainer_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // mainHSplitContainer splits left and right, so its distance is SplitX. The other two
            // use horizontal orientation and store SplitY.
            Properties.Settings.Default.SplitDistMain = e.SplitX;
        }
        /// <summary>
        /// In horizontal orientation, SplitY is the height of the tab area above the log.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            Properties.Settings.Default.SplitDistMainData = e.SplitY;
        }
        /// <summary>
        /// SplitY here is the height of the tree above the property grid.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            Properties.Settings.Default.SplitDistMainLeft = e.SplitY;
        }
        
        /// <summary>
        /// Marks unsaved model edits with a trailing "*", which OnFormClosing checks. A successful
        /// ExportXml sets a plain title again.
        /// </summary>
        private void Project_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            // Repeated changes add the mark only once.
            if (!Text.EndsWith("*"))
                Text += "*";
        }

        /// <summary>
        /// Supplies extra description text on request from the project. Only measurements get it,
        /// and only when the master's DAQ dictionary has an ODT entry for them.
        /// </summary>
        private void Project_GetAdditiveDescription(object sender, AdditiveDescriptionEventArgs e)
        {
            var measurement = sender as A2LMEASUREMENT;
            if (measurement != null)
            {
                // Measurements get their DAQ list and event channel appended to the description,
                // but only while a connection master exists.
                var daqDict = (a2lParser?.Project?.Tag as ProjectTag)?.Master?.DAQs;
                if (daqDict != null)
                {
                    ODTEntry odtEntry = daqDict.getODTEntry(measurement);
                    if (odtEntry != null)
                    {
                        // The ODT entry's list is looked up in the dictionary by reference, so
                        // only a list still held there is shown. Example text: "DAQ list: 2, event
                        // channel: 10".
                        DAQList list = daqDict.FirstOrDefault(l => l == odtEntry.DAQList);
                        if (list != null)
                            e.DescriptionAddition = string.Format("DAQ list: {0}, event channel: {1}", list.DAQNo, list.TimeCycle);
                    }
                }
            }
        }
        /// <summary>
        /// Builds an empty data image over the module's segments, marks it dirty, writes the
        /// module's EPK into it and adds it as a new, selected tab. It returns null when the module
        /// yields no segments.
        /// </summary>
        private IDataFile createEmptyDataFile()
        {
            var mod = a2lParser.Project.getNode<A2LMODULE>();
            MemorySegmentList lstSegment = mod.createInitialMemorySegments(true);
            if (lstSegment == null)
                return null;

            A2LPROJECT project = a2lParser.Project;
            A2LMODULE module = project.getNode<A2LMODULE>();
            BYTEORDER_TYPE byteOrder = module.RefModCommon.BYTE_ORDER;

            IDataFile df;

            // The file name is the strCreatedFile resource with the extension of the chosen format
            // appended.
            string strEmptyDataFile = Properties.Resources.strCreatedFile;
            // The byte order picks the container format: MSB_LAST gives an S19 file and MSB_FIRST
            // gives a Hex file. Any other value throws NotSupportedException.
            switch (byteOrder)
            {
                case bravelia.Helpers.BYTEORDER_TYPE.MSB_LAST:
                    strEmptyDataFile += bravelia.ASAP2.Properties.Resources.strs19Ext;
                    df = new DataFileS19(strEmptyDataFile, lstSegment);
                    break;
                case bravelia.Helpers.BYTEORDER_TYPE.MSB_FIRST:
                    strEmptyDataFile += bravelia.ASAP2.Properties.Resources.strHexExt;
                    df = new DataFileHex(strEmptyDataFile, lstSegment);
                    break;
                default:
                    throw new NotSupportedException(byteOrder.ToString());
            }

            bool bDirty = false;
            // Every data segment gets an empty buffer and a link back to the new file. This marks
            // the file dirty, so closing asks to save it.
            for (int nSegmentIndex = df.SegmentList.Count - 1; nSegmentIndex >= 0; nSegmentIndex--)
            {
                MemorySegment segment = df.SegmentList[nSegmentIndex];
                if (segment.IsDataSegment)
                {
                    segment.setDataBytes(new byte[0], 0);
                    segment.setDataBytes(0);
                    segment.DataFile = df;
                    bDirty = true;
                }
            }
            if (bDirty)
                df.IsDirty = true;
            // The EPK from MOD_PAR is written into the empty image so it matches the description.
            if (module.RefModPar != null)
                df.setEPK(module.RefModPar.EPKAddress, module.RefModPar.EPK);

            AddDataFile(project, df, true);
            return df;
        }

        /// <summary>
        /// Lets ConnectionHelper pick a CCP or XCP interface of the module, which may start an
        /// external process, and on success adds and selects a connection tab. It returns false
        /// when nothing was picked or the tab could not be built.
        /// </summary>
        private bool runAutomationProcess(string epromFile)
        {
            var mod = a2lParser.Project.getNode<A2LMODULE>();
            if (mod == null)
                return false;

            A2LCCP_TP_BLOB ccp = mod.getCCPInterface();
            IList<A2LXCP_MEDIA> xcp = mod.getXCPInterfaces();
            
            // interfaceProcess is overwritten through the out parameter, so a process from an
            // earlier call is no longer held in the field.
            A2LNODE n = ConnectionHelper.SelectConnectionNode(appView, mod, xcp, ccp, fileName, epromFile, out interfaceProcess, out string errMessage);
            if (n == null)
                return false;
            try
            {
                TabPage tabPage = null;
                // A match with the CCP blob selects a CCP tab. Any other returned node is treated
                // as an XCP media entry and cast as such.
                if (n == ccp)
                {
                    // The last argument tells the tab whether an interface process was started.
                    tabPage = new A2lTabPage(this, a2lParser.Project, (A2LCCP_TP_BLOB)n, interfaceProcess != null);
                }
                else
                {
                    A2LXCP_MEDIA media = (A2LXCP_MEDIA)n;
					// The XCP settings come back in five parts, and the tab constructor receives
					// them in a different order than getSettings returns them.
					media.getSettings(out A2LXCP_PROTOCOL_LAYER protocolLayer, out A2LXCP_CHECKSUM checkSum, out A2LXCP_PAG pagCaps,
																	out A2LXCP_DAQ daqCaps, out A2LXCP_PGM pgmCaps);
                    tabPage = new A2lTabPage(this, a2lParser.Project, media, protocolLayer, pagCaps, daqCaps, pgmCaps, checkSum, interfaceProcess != null);
                }

                tcA2L.TabPages.Add(tabPage);
                tcA2L.SelectedTab = tabPage;
                return true;
            }
            catch (System.ApplicationException ex)
            {
                // Only ApplicationException is caught and logged as fatal. Other exceptions
                // propagate to the caller, which is LoadFile.
                LOG.Fatal("Automation error", ex);
            }
            return false;
        }

        /// <summary>
        /// Restores the selection saved by reloadDocument. Without a stored name, nothing happens.
        /// </summary>
        private void refreshTree()
        {
            if (string.IsNullOrEmpty(this.nodeToFocus))
                return;

            if (this.a2lParser.Project == null)
            {
                this.nodeToFocus = null;
                return;
            }
            // This is a one-shot focus. The name is looked up in the new model and then cleared,
            // whether or not it was found.
            A2LNODE nodeFocus = this.a2lParser.Project.findNode<A2LNODE>(this.nodeToFocus);
            if (nodeFocus != null)
                this.ShowNode(nodeFocus, true);

            this.nodeToFocus = null;
        }

        /// <summary>
        /// Marks a node edited in the grid as changed, or undoes the edit for instanced nodes.
        /// </summary>
        private void propertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // If the value is unchanged, nothing is marked as modified.
            if (e.OldValue == e.ChangedItem.Value)
                return;

            // Edits of objects other than model nodes are left as they are.
            var a2l = this.propertyGrid.SelectedObject as A2LNODE;
            if (a2l == null)
                return;

            // Instanced objects cannot be edited here. The old value is written back, and failures
            // while doing so are ignored.
            if (a2l.IsInstanced)
            {
                MessageBox.Show(this, Properties.Resources.strInstObjChg, Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    // The old value is written back onto the object currently shown in the grid.
                    e.ChangedItem.PropertyDescriptor.SetValue(((PropertyGrid)sender).SelectedObject, e.OldValue);
                }
                catch
                {
                }
                e.ChangedItem.Select();
                return;
            }

            // The node is flagged as changed and the tree is redrawn to show it.
            a2l.ChangedType = A2LChangedType.Changed;
            A2LTree.Invalidate();
        }
        
		/// <summary>
		/// Creates or replaces the text tab. An existing text page is removed and disposed first,
		/// then a new page loads the temp file and shows the original path as its tooltip.
		/// </summary>
		private void loadA2LFile(string strCurrentA2LFile, string strTmpFile)
		{
            if (this.a2lTextPage != null)
			{
                int pageIndex = this.tcA2L.TabPages.IndexOf(this.a2lTextPage);
                if (pageIndex > -1)
                    this.tcA2L.TabPages.RemoveAt(pageIndex);
                this.a2lTextPage.Dispose();
			}
            this.a2lTextPage = new ColoredTextPage(this.contextMenuStripText, strCurrentA2LFile, strTmpFile);
            this.tcA2L.TabPages.Add(this.a2lTextPage);
            // The text tab is always placed first among the tabs.
            this.tcA2L.Controls.SetChildIndex(this.a2lTextPage, 0);
		}
        
		/// <summary>
		/// Expands the chain of ancestors down to the node and selects it in the tree.
		/// </summary>
		private void SelectNodeInTree(A2LNODE node)
		{
            // Ancestors are collected leaf first, then expanded from the root down, so each level
            // exists in the tree before its child is expanded.
            List<A2LNODE> listParentNodes = new List<A2LNODE>();
            A2LNODE a2lNode = node;
    		while (a2lNode != null)
	    	{
                listParentNodes.Add(a2lNode);
                a2lNode = a2lNode.Parent;
            }
        
            for (int ii = listParentNodes.Count - 1; ii >= 0; ii--)
            {    
                a2lNode = listParentNodes[ii];

                // Children of a module sit under a group node, except for the four types listed
                // next.
                if (a2lNode.Parent is A2LMODULE)
                {
                    object rootNode;
	                A2LType nodeType = a2lNode.Type;
	                switch (nodeType)
	                {
		                // These types are direct children of the module in
		                // a2lTree_NodeChildrenNeeded, so they have no group node to expand first.
		                case A2LType.MOD_PAR:
		                case A2LType.MOD_COMMON:
		                case A2LType.A2ML:
		                case A2LType.VARIANT_CODING:
                        break;
		                default:
                        // Group nodes are matched by text starting with the type name, ignoring
                        // case. Examples: MEASUREMENT matches "Measurements", and FUNCTION matches
                        // "Functions". The node must also carry the module as Tag.
                        rootNode = A2LTree.Nodes.Cast<object>().FirstOrDefault(value =>
                            value is NodeContent fNode
                            && fNode.Tag == a2lNode.Parent
                            && fNode.Text.StartsWith(a2lNode.Type.ToString(), StringComparison.OrdinalIgnoreCase));
                        if (rootNode != null)
                            A2LTree.ExpandNode(rootNode);
                        break;
	                }
                }

                A2LTree.ExpandNode(a2lNode);
            }
            A2LTree.SelectNode(node, true);
        }

        /// <summary>
        /// Supplies tree children on demand for three kinds of item. A group node lists the
        /// module's nodes of one type. A module gets its single entries and its group nodes. Any
        /// other model node lists its own Childs, sorted by type and name.
        /// </summary>
        private void a2lTree_NodeChildrenNeeded(object sender, AppBase.NodeChildrenNeededEventArgs e)
        {
            const string FUNCTIONS = "Functions";
            object node = e.Node;
            
            if (node is NodeContent nc)
            { 
                // A group node's Tag is always its module, as set by CreateNodeContent in the
                // module branch below.
                A2LMODULE module = (A2LMODULE)nc.Tag;
                List<A2LNODE> childItems = new List<A2LNODE>();
                // Group texts with no case here, such as "Frames", get an empty child list.
                switch (nc.Text)
                {
	                case "Measurements":
                        childItems.AddRange(module.getNodeList<A2LMEASUREMENT>());
                        break;
	                case "Characteristics":
                        childItems.AddRange(module.getNodeList<A2LCHARACTERISTIC>());
                        break;
	                case FUNCTIONS:
                        childItems.AddRange(module.getNodeList<A2LFUNCTION>());
                        break;
	                case "CompuMethods":
                        childItems.AddRange(module.getNodeList<A2LCOMPU_METHOD>());
                        break;
	                case "CompuTabs":
                        childItems.AddRange(module.getNodeList<A2LCOMPU_TAB>());
                        break;
	                case "CompuVTabs":
                        childItems.AddRange(module.getNodeList<A2LCOMPU_VTAB>());
                        break;
	                case "CompuVTabRanges":
                        childItems.AddRange(module.getNodeList<A2LCOMPU_VTAB_RANGE>());
                        break;
	                case "RecordLayouts":
                        childItems.AddRange(module.getNodeList<A2LRECORD_LAYOUT>());
                        break;
	                case "AxisPts":
                        childItems.AddRange(module.getNodeList<A2LAXIS_PTS>());
                        break;
	                case "IfData":
                        childItems.AddRange(module.getNodeList<A2LIF_DATA>());
                        break;
	                case "Units":
                        childItems.AddRange(module.getNodeList<A2LUNIT>());
                        break;
	                case "Groups":
                        childItems.AddRange(module.getNodeList<A2LGROUP>());
                        break;
	                case "TypeDefs":
                        childItems.AddRange(module.getNodeList<A2LTYPEDEF>());
                        break;
	                case "Instances":
                        childItems.AddRange(module.getNodeList<A2LINSTANCE>());
                        break;
	                case "Blobs":
                        childItems.AddRange(module.getNodeList<A2LBLOB>());
                        break;
	                case "TransFormers":
                        childItems.AddRange(module.getNodeList<A2LTRANSFORMER>());
                        break;
                }

                e.Children = childItems;
            }
            else if (node is A2LNODE nchild)
            {
                A2LMODULE nmodule = nchild as A2LMODULE;
                if (nmodule == null)
                {
                    // Nodes other than modules show their own children.
                    List<A2LNODE> lstChilds = ((A2LNODE)e.Node).Childs;
                    if (lstChilds != null)
                    {
                        // Children are sorted on a copy, so the model's own Childs order is left
                        // unchanged.
                        var sorted = new List<A2LNODE>(lstChilds);
                        sorted.Sort(A2LNODE.sortByTypeAndName);
                        e.Children = sorted;
                    }
                    return;
                }
                
                A2LPROJECT project = (A2LPROJECT)nmodule.Parent;
                // The module's child list is built once and cached in module.Tag. Groups that
                // depend on project dictionaries are fixed at the first expansion.
                if ((nmodule.Tag is List<object> stag))
                {
                    e.Children = stag;
                    return;
                }

                List<object> objList = new List<object>();
                // Single entries come first and only when present: A2ML, MOD_PAR, MOD_COMMON,
                // VARIANT_CODING and the address update node.
                A2LA2ML ia2ml = nmodule.getNode<A2LA2ML>();
                if (ia2ml != null)
                    objList.Add(ia2ml);
                A2LMOD_PAR iRefModPar = nmodule.RefModPar;
                if (iRefModPar != null)
                    objList.Add(iRefModPar);
                A2LMOD_COMMON iRefModCommon = nmodule.RefModCommon;
                if (iRefModCommon != null)
                    objList.Add(iRefModCommon);
                    

                A2LVARIANT_CODING iRefVariantCoding = nmodule.RefVariantCoding;
                if (iRefVariantCoding != null)
                    objList.Add(iRefVariantCoding);

                A2LCANAPE_ADDRESS_UPDATE canapeAddressUpdate = nmodule.getNode<A2LCANAPE_ADDRESS_UPDATE>();
                if (canapeAddressUpdate != null)
                    objList.Add(canapeAddressUpdate);

                objList.Add(CreateNodeContent("IfData", nmodule));
                objList.Add(CreateNodeContent(FUNCTIONS, nmodule));
                objList.Add(CreateNodeContent("Groups", nmodule));
                // Optional groups appear only when the project holds entries of that kind. The
                // group texts must match the cases in a2lTree_NodeChildrenNeeded,
                // a2lTree_NodeContentNeeded, docNewToolStripMenuItem_Click and
                // mainContextMenu_Opening.
                if (project.UnitDict.Count > 0)
                    objList.Add(CreateNodeContent("Units", nmodule));
                objList.Add(CreateNodeContent("CompuMethods", nmodule));
                objList.Add(CreateNodeContent("CompuTabs", nmodule));
                objList.Add(CreateNodeContent("CompuVTabs", nmodule));
                if (project.CompVTabRangeDict.Count > 0)
                    objList.Add(CreateNodeContent("CompuVTabRanges", nmodule));
                objList.Add(CreateNodeContent("Measurements", nmodule));
                objList.Add(CreateNodeContent("RecordLayouts", nmodule));
                objList.Add(CreateNodeContent("Characteristics", nmodule));
                objList.Add(CreateNodeContent("AxisPts", nmodule));
                if (project.BlobDict.Count > 0)
                    objList.Add(CreateNodeContent("Blobs", nmodule));
                if (project.TypeDefDict.Count > 0)
                    objList.Add(CreateNodeContent("TypeDefs", nmodule));
                if (project.TransformerDict.Count > 0)
                    objList.Add(CreateNodeContent("TransFormers", nmodule));
                if (project.InstanceDict.Count > 0)
                    objList.Add(CreateNodeContent("Instances", nmodule));
                if (nmodule.getNode<A2LFRAME>() != null)
                    objList.Add(CreateNodeContent("Frames", nmodule));

                nmodule.Tag = objList;

                e.Children = objList;
            }
        }

        /// <summary>
        /// Every group node uses the Function image and a tooltip titled with the group text. The
        /// tag is the module that a2lTree_NodeChildrenNeeded and a2lTree_NodeContentNeeded read
        /// back.
        /// </summary>
        internal static NodeContent CreateNodeContent(string text, object tag)
        {
            return new NodeContent(text, new Image[] { Properties.Resources.Function },
                                        new ToolTipInfo(null, text, ToolTipIcon.Info), tag);
        }

        /// <summary>
        /// Deselection is ignored. A selected group node is not an A2LNODE, so ShowNode receives
        /// null, which clears the highlight and the grid.
        /// </summary>
        private void a2lTree_NodeSelectedStateChanged(object sender, NodeSelectedStateChangedEventArgs e)
        {
	        if (e.Selected)
                ShowNode(e.Node as A2LNODE, false);
        }

        /// <summary>
        /// Model nodes get their name, images from the main window and, if they have a description,
        /// a tooltip limited to MaxToolTipLines lines. Group nodes return themselves with a count
        /// in the tooltip.
        /// </summary>
        private void a2lTree_NodeContentNeeded(object sender, ContentNodeEventArgs e)
		{
			object node = e.Node;
            bravelia.ASAP2.IA2LDescription nameTip = null;

            if (node is A2LNODE a2lNode)
            {
                ToolTipInfo tipInfo = null;
                if ((nameTip = a2lNode as bravelia.ASAP2.IA2LDescription) != null)
                    tipInfo = new ToolTipInfo(nameTip.getDescriptionAndAnnotation(false,
                                                bravelia.VaMEditor.Properties.Settings.Default.MaxToolTipLines), a2lNode.Name, ToolTipIcon.Info);
                e.Result = new NodeContent(a2lNode.Name, MainView.getImages(a2lNode), tipInfo, null);
				return;
			}
            
            var nodeContent = node as NodeContent;
			if (nodeContent == null)
				return;

			// Example: a "Measurements" group over a module with 120 measurements shows "120
			// element(s)". Texts without a case, such as "Frames", show 0.
			A2LMODULE model = (A2LMODULE)nodeContent.Tag;
			int cnt = 0;
			switch (nodeContent.Text)
			{
				case "Measurements":
					cnt = model.getNodeList<A2LMEASUREMENT>().Count;
					break;
				case "Characteristics":
                    cnt = model.getNodeList<A2LCHARACTERISTIC>().Count;
					break;
				case "Functions":
                    cnt = model.getNodeList<A2LFUNCTION>().Count;
					break;
				case "CompuMethods":
                    cnt = model.getNodeList<A2LCOMPU_METHOD>().Count;
					break;
				case "CompuVTabs":
                    cnt = model.getNodeList<A2LCOMPU_VTAB>().Count;
					break;
                case "CompuTabs":
                    cnt = model.getNodeList<A2LCOMPU_TAB>().Count;
                    break;
                case "CompuVTabRanges":
                    cnt = model.getNodeList<A2LCOMPU_VTAB_RANGE>().Count;
                    break;
				case "RecordLayouts":
                    cnt = model.getNodeList<A2LRECORD_LAYOUT>().Count;
					break;
				case "AxisPts":
                    cnt = model.getNodeList<A2LAXIS_PTS>().Count;
					break;
				case "IfData":
                    cnt = model.getNodeList<A2LIF_DATA>().Count;
					break;
				case "Units":
                    cnt = model.getNodeList<A2LUNIT>().Count;
					break;
				case "Groups":
                    cnt = model.getNodeList<A2LGROUP>().Count;
					break;
                case "TypeDefs":
                    cnt = model.getNodeList<A2LTYPEDEF>().Count;
                    break;
                case "Instances":
                    cnt = model.getNodeList<A2LINSTANCE>().Count;
                    break;
                case "Blobs":
                    cnt = model.getNodeList<A2LBLOB>().Count;
                    break;
                case "TransFormers":
                    cnt = model.getNodeList<A2LTRANSFORMER>().Count;
                    break;
            }
            // The same NodeContent instance is returned with its tooltip refreshed to the current
            // element count.
            nodeContent.ToolTip.Text = string.Format("{0} element(s)", cnt);

            e.Result = nodeContent;
		}

        /// <summary>
        /// Checks the CreateAndEditA2L feature of this application's license. Deleting a node
        /// requires it.
        /// </summary>
        internal bool IsLicensed()
        {
            return LV.isL<ASAP2Demo.License>(this, Properties.Resources.ResourceManager, nameof(ASAP2Demo.License.CreateAndEditA2L));
        }

        /// <summary>
        /// Gives live updates only to the data view on the selected tab.
        /// </summary>
        private void tcA2L_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!doTreeRefreshState)
                return;

            List<CalibrationView> lstCtrl = new List<CalibrationView>();
            CalibrationView viewNew = null;
            foreach (TabPage page in tcA2L.TabPages)
            {
                if (page is DataFileTabPage)
                {
                    // Only the visible data view gets live updates. All other data views have them
                    // switched off.
                    if (page == tcA2L.SelectedTab)
                        viewNew = (CalibrationView)page.Controls[0];
                    else
                        lstCtrl.Add((CalibrationView)page.Controls[0]);
                }
            }

            foreach (CalibrationView viewOld in lstCtrl)
                viewOld.SetLiveUpdate(false);
            viewNew?.SetLiveUpdate(true);
        }

        private void subControlNodeChanged(object sender, EventArgs e)
        {
            // Ignored during reload. Otherwise, focusing an entry in a calibration view selects
            // that node in the tree.
            if (!doTreeRefreshState)
                return;

            A2LNODE node = ((CalibrationView)sender).GetFocusedEntry();
            if (node == null)
                return;

            ShowNode(node, true);
        }

        /// <summary>
        /// Builds the tree context menu for the current selection. Group nodes and MOD_PAR only
        /// offer "New..." when their text maps to an image. Model nodes get Edit, Delete, Copy and
        /// submenus of their references and of the entries that refer to them.
        /// </summary>
        private void mainContextMenu_Opening(object sender, CancelEventArgs e)
        {
            A2LNODE selectedNode = A2LTree.SelectedNode as A2LNODE;
            bool comp, refComp, xrefComp;
            A2LCHARACTERISTIC ac;

            try
            {
                contextMenuStripA2L.SuspendLayout();

                // MOD_PAR is handled like a group node here, and its ToString text is matched
                // against the group names.
                if (selectedNode == null || selectedNode is A2LMOD_PAR)
                {
                    switch (A2LTree.SelectedNode?.ToString())
                    {
                        case "Functions":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.FunctionFolder;
                            break;
                        case "Groups":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.group;
                            break;
                        case "Measurements":
                            this.newNodeToolStripMenuItem.Image = bravelia.VaMEditor.Properties.Resources.Measurement;
                            break;
                        case "CompuMethods":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.CompuMethod;
                            break;
                        case "CompuTabs":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.CompuVTAB;
                            break;
                        case "CompuVTabs":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.Verbal;
                            break;
                        case "Characteristics":
                            this.newNodeToolStripMenuItem.Image = bravelia.VaMEditor.Properties.Resources.CharValue;
                            break;
                        case "RecordLayouts":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.RecordLayout;
                            break;
                        case "MEMORY_SEGMENT":
                            this.newNodeToolStripMenuItem.Image = Properties.Resources.ram;
                            break;
                        default:
                            this.newNodeToolStripMenuItem.Image = null;
                            break;
                    }
                    // On group nodes, "New..." is shown only for groups mapped to an image above.
                    // Any other group cancels the menu.
                    e.Cancel = this.newNodeToolStripMenuItem.Image == null;
                    this.newNodeToolStripMenuItem.Visible = !e.Cancel;

                    this.toolStripSeparator6.Visible = this.editToolStripMenuItem.Visible = this.deleteToolStripMenuItem.Visible = this.copyToolStripMenuItem.Visible = referencesToolStripMenuItem.Visible = referencedByToolStripMenuItem.Visible = false;
                    return;
                }
                // Copy is enabled only for nodes that have a description.
                comp = selectedNode is IA2LDescription;

                refComp = false;
                xrefComp = false;
                Cursor.Current = Cursors.WaitCursor;

                this.copyToolStripMenuItem.Visible = this.referencesToolStripMenuItem.Visible = this.referencedByToolStripMenuItem.Visible = true;
                this.referencesToolStripMenuItem.DropDownItems.Clear();
                this.referencedByToolStripMenuItem.DropDownItems.Clear();

                if (selectedNode != null)
                {
                    // Each reference becomes a submenu item with the node's first image, tagged
                    // with the node so popUpToolStripMenuItem_Click can open it.
                    IEnumerable<A2LNODE> enAdrs = selectedNode.getRefNodes();
                    if (enAdrs.Any())
                    {
                        refComp = true;

                        List<ToolStripItem> lstRefs = new List<ToolStripItem>();
                        foreach (A2LNODE node in enAdrs)
                        {
                            var toolTipItem = new ToolStripMenuItem(node.Name, MainView.getImages(node)[0], new EventHandler(popUpToolStripMenuItem_Click));
                            toolTipItem.Tag = node;
                            // Reference tooltips show a description only for conversion
                            // references, and only when tooltips are enabled.
                            toolTipItem.ToolTipText = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips && node is A2LCONVERSION_REF conversionRef ? conversionRef.Description : null;
                            lstRefs.Add(toolTipItem);
                        }
                        // Items are sorted with string.CompareTo, which follows the current
                        // culture.
                        lstRefs.Sort((ToolStripItem eax, ToolStripItem oth) => eax.Text.CompareTo(oth.Text));
                        referencesToolStripMenuItem.DropDownItems.AddRange(lstRefs.ToArray());
                    }
                    // Entries from getRefFunctions fill Referenced by in the same way, with their
                    // Description as tooltip when tooltips are on.
                    IEnumerable<A2LREFBASE> enFunc = selectedNode.getRefFunctions();
                    if (enFunc.Any())
                    {
                        xrefComp = true;

                        List<ToolStripItem> lstRefs = new List<ToolStripItem>();
                        foreach (A2LREFBASE node in enFunc)
                        {
                            var toolTipItem = new ToolStripMenuItem(node.Name, MainView.getImages(node)[0], new EventHandler(popUpToolStripMenuItem_Click));
                            toolTipItem.Tag = node;
                            toolTipItem.ToolTipText = bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips ? node.Description : null;
                            lstRefs.Add(toolTipItem);
                        }
                        lstRefs.Sort((ToolStripItem eax, ToolStripItem oth) => eax.Text.CompareTo(oth.Text));
                        referencedByToolStripMenuItem.DropDownItems.AddRange(lstRefs.ToArray());
                    }
                }
                this.newNodeToolStripMenuItem.Visible = false;
                // Edit and Delete appear for editable kinds only. Characteristics qualify when
                // their CharType is ordered below ASCII in the enum.
                this.deleteToolStripMenuItem.Visible = this.editToolStripMenuItem.Visible = this.toolStripSeparator6.Visible =
                    selectedNode is A2LREFBASE || selectedNode is A2LMEASUREMENT
                    || ((ac = selectedNode as A2LCHARACTERISTIC) != null && ac.CharType < CHAR_TYPE.ASCII)
                    || selectedNode is A2LCOMPU_TAB || selectedNode is A2LCOMPU_VTAB || selectedNode is A2LCOMPU_VTAB_RANGE
                    || selectedNode is A2LCOMPU_METHOD || selectedNode is A2LRECORD_LAYOUT || selectedNode is A2LMEMORY_SEGMENT;
                this.copyToolStripMenuItem.Enabled = comp;
                this.referencesToolStripMenuItem.Visible = refComp;
                this.referencedByToolStripMenuItem.Visible = xrefComp;

                // The menu opens whenever a node is selected, even if every entry is hidden.
                if (!comp && !refComp && !xrefComp && (selectedNode == null))
                {
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                    return;
                }
            }
            finally
            {
                contextMenuStripA2L.ResumeLayout();
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Designer layout code. It wires the tree, grid, log, tab control and menu events that
        /// Dispose detaches, sets the watcher to LastWrite with this view as synchronizing object,
        /// and enables file drops on the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.contextMenuStripText = new ContextMenuStrip(this.components);
            this.showNodeToolStripMenuItem = new ToolStripMenuItem();
            this.copyNodeTextToolStripMenuItem = new ToolStripMenuItem();
            this.searchWebToolStripMenuItem = new ToolStripMenuItem();
            this.findHistoryToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.saveTextToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.splitContainer1 = new SplitContainer();
            this.A2LTree = new FastTree();
            this.contextMenuStripA2L = new ExContextMenuStrip(this.components);
            this.newNodeToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.deleteToolStripMenuItem = new ToolStripMenuItem();
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.referencesToolStripMenuItem = new ToolStripMenuItem();
            this.referencedByToolStripMenuItem = new ToolStripMenuItem();
            this.propertyGrid = new ExPropertyGrid();
            this.closeToolStripMenuItem = new ToolStripMenuItem();
            this.reloadToolStripMenuItem = new ToolStripMenuItem();
            this.btnSave = new ToolStripMenuItem();
            this.addToolStripMenuItem = new ToolStripMenuItem();
            this.menuItemCreateFromEcuRequest = new ToolStripMenuItem();
            this.btnExport = new ToolStripMenuItem();
            this.btnImport = new ToolStripMenuItem();
            this.tcA2L = new ExTabControl();
            this.contextMenuStripAppLog = new ContextMenuStrip(this.components);
            this.AppLog = new LogCtrl();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.gotoNodeToolStripMenuItem = new ToolStripMenuItem();
            this.fileSystemWatcher = new FileSystemWatcher();
            this.mainHSplitContainer = new SplitContainer();
            this.vSplitContainer = new SplitContainer();
            this.toolStripSeparator6 = new ToolStripSeparator();
            ColumnHeader columnHeader = new ColumnHeader();
            this.contextMenuStripText.SuspendLayout();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStripA2L.SuspendLayout();
            this.contextMenuStripAppLog.SuspendLayout();
            ((ISupportInitialize)this.fileSystemWatcher).BeginInit();
            ((ISupportInitialize)this.mainHSplitContainer).BeginInit();
            this.mainHSplitContainer.Panel1.SuspendLayout();
            this.mainHSplitContainer.Panel2.SuspendLayout();
            this.mainHSplitContainer.SuspendLayout();
            ((ISupportInitialize)this.vSplitContainer).BeginInit();
            this.vSplitContainer.Panel1.SuspendLayout();
            this.vSplitContainer.Panel2.SuspendLayout();
            this.vSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader
            // 
            columnHeader.Text = "Message";
            columnHeader.Width = 208;
            // 
            // contextMenuStripText
            // 
            this.contextMenuStripText.Items.AddRange(new ToolStripItem[] {
                this.showNodeToolStripMenuItem,
                this.copyNodeTextToolStripMenuItem,
                this.searchWebToolStripMenuItem,
                this.findHistoryToolStripMenuItem,
                this.toolStripSeparator1,
                this.saveTextToolStripMenuItem});
            this.contextMenuStripText.Name = "contextMenuStripText";
            this.contextMenuStripText.Size = new Size(184, 120);
            this.contextMenuStripText.Opening += new CancelEventHandler(this.textContextMenu_Opening);
            // 
            // showNodeToolStripMenuItem
            // 
            this.showNodeToolStripMenuItem.Name = "showNodeToolStripMenuItem";
            this.showNodeToolStripMenuItem.Size = new Size(183, 22);
            this.showNodeToolStripMenuItem.Text = "Show node";
            this.showNodeToolStripMenuItem.Click += new EventHandler(this.showNodeToolStripMenuItem_Click);
            // 
            // copyNodeTextToolStripMenuItem
            // 
            this.copyNodeTextToolStripMenuItem.Name = "copyNodeTextToolStripMenuItem";
            this.copyNodeTextToolStripMenuItem.Size = new Size(183, 22);
            this.copyNodeTextToolStripMenuItem.Text = "Copy node text";
            this.copyNodeTextToolStripMenuItem.Click += new EventHandler(this.CopyNodeText);
            // 
            // searchWebToolStripMenuItem
            // 
            this.searchWebToolStripMenuItem.Name = "searchWebToolStripMenuItem";
            this.searchWebToolStripMenuItem.Size = new Size(183, 22);
            this.searchWebToolStripMenuItem.Text = "Search web";
            this.searchWebToolStripMenuItem.Click += new EventHandler(this.createAndRunGoogleSearch);
            // 
            // findHistoryToolStripMenuItem
            // 
            this.findHistoryToolStripMenuItem.Name = "findHistoryToolStripMenuItem";
            this.findHistoryToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl+F";
            this.findHistoryToolStripMenuItem.Size = new Size(183, 22);
            this.findHistoryToolStripMenuItem.Text = "Find";
            this.findHistoryToolStripMenuItem.Click += new EventHandler(this.createFindHistory);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(180, 6);
            // 
            // saveTextToolStripMenuItem
            // 
            this.saveTextToolStripMenuItem.Name = "saveTextToolStripMenuItem";
            this.saveTextToolStripMenuItem.Size = new Size(183, 22);
            this.saveTextToolStripMenuItem.Text = "Save text as...";
            this.saveTextToolStripMenuItem.ToolTipText = "Save A2L text";
            this.saveTextToolStripMenuItem.Click += new EventHandler(this.saveTextFileExecute);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(221, 6);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(221, 6);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.A2LTree);
            this.splitContainer1.Panel1MinSize = 50;
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid);
            this.splitContainer1.Panel2MinSize = 50;
            this.splitContainer1.Size = new Size(165, 388);
            this.splitContainer1.SplitterDistance = 145;
            this.splitContainer1.TabIndex = 1;
            // 
            // A2LTree
            // 
            this.A2LTree.AutoScroll = true;
            this.A2LTree.AutoScrollMinSize = new Size(0, 0);
            this.A2LTree.BackColor = SystemColors.Window;
            this.A2LTree.ContextMenuStrip = this.contextMenuStripA2L;
            this.A2LTree.Dock = DockStyle.Fill;
            this.A2LTree.EnableOnDemandToolTip = true;
            this.A2LTree.IsEditMode = false;
            this.A2LTree.Location = new Point(0, 0);
            this.A2LTree.Name = "A2LTree";
            this.A2LTree.ShowRootNode = true;
            this.A2LTree.ShowToolTips = false;
            this.A2LTree.Size = new Size(165, 145);
            this.A2LTree.TabIndex = 2;
            this.A2LTree.NodeContentNeeded += new EventHandler<ContentNodeEventArgs>(this.a2lTree_NodeContentNeeded);
            this.A2LTree.NodeSelectedStateChanged += new EventHandler<NodeSelectedStateChangedEventArgs>(this.a2lTree_NodeSelectedStateChanged);
            this.A2LTree.NodeDoubleClicked += new EventHandler<NodeEventArgs>(this.a2lTree_NodeDoubleClicked);
            this.A2LTree.NodeChildrenNeeded += new EventHandler<AppBase.NodeChildrenNeededEventArgs>(this.a2lTree_NodeChildrenNeeded);
            // 
            // contextMenuStripA2L
            // 
            this.contextMenuStripA2L.Items.AddRange(new ToolStripItem[] {
                this.newNodeToolStripMenuItem,
                this.editToolStripMenuItem,
                this.deleteToolStripMenuItem,
                this.toolStripSeparator6,
                this.copyToolStripMenuItem,
                this.referencesToolStripMenuItem,
                this.referencedByToolStripMenuItem});
            this.contextMenuStripA2L.Name = "contextMenuStripA2L";
            this.contextMenuStripA2L.Size = new Size(100, 158);
            this.contextMenuStripA2L.Opening += new CancelEventHandler(this.mainContextMenu_Opening);
            // 
            // newNodeToolStripMenuItem
            // 
            this.newNodeToolStripMenuItem.Name = "newNodeToolStripMenuItem";
            this.newNodeToolStripMenuItem.Size = new Size(99, 22);
            this.newNodeToolStripMenuItem.Text = "New...";
            this.newNodeToolStripMenuItem.Click += new EventHandler(this.docNewToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(199, 22);
            this.editToolStripMenuItem.Text = "Edit...";
            this.editToolStripMenuItem.ShortcutKeyDisplayString = "Enter";
            this.editToolStripMenuItem.Click += new EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new Size(199, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new Size(199, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // referencesToolStripMenuItem
            // 
            this.referencesToolStripMenuItem.Name = "referencesToolStripMenuItem";
            this.referencesToolStripMenuItem.Size = new Size(199, 22);
            this.referencesToolStripMenuItem.Text = "References";
            // 
            // referencedByToolStripMenuItem
            // 
            this.referencedByToolStripMenuItem.Name = "referencedByToolStripMenuItem";
            this.referencedByToolStripMenuItem.Size = new Size(199, 22);
            this.referencedByToolStripMenuItem.Text = "Referenced by";
            // 
            // propertyGrid
            // 
            this.propertyGrid.BackColor = SystemColors.Info;
            this.propertyGrid.CommandsBackColor = SystemColors.Info;
            this.propertyGrid.CommandsVisibleIfAvailable = false;
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.HelpBackColor = SystemColors.Info;
            this.propertyGrid.LineColor = SystemColors.Window;
            this.propertyGrid.Location = new Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new Size(165, 239);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Size = new Size(224, 22);
            this.closeToolStripMenuItem.Text = "Close";
            this.closeToolStripMenuItem.Click += new EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // reloadToolStripMenuItem
            // 
            this.reloadToolStripMenuItem.Name = "reloadToolStripMenuItem";
            this.reloadToolStripMenuItem.Size = new Size(224, 22);
            this.reloadToolStripMenuItem.Text = "Reload";
            this.reloadToolStripMenuItem.Click += new EventHandler(this.btnReload_Click);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(224, 22);
            this.btnSave.Text = "Save...";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new Size(224, 22);
            this.addToolStripMenuItem.Text = "Open data file...";
            this.addToolStripMenuItem.Click += new EventHandler(this.OnImportData);
            // 
            // menuItemCreateFromEcuRequest
            // 
            this.menuItemCreateFromEcuRequest.Name = "menuItemCreateFromEcuRequest";
            this.menuItemCreateFromEcuRequest.Size = new Size(224, 22);
            this.menuItemCreateFromEcuRequest.Text = "Memory segments...";
            this.menuItemCreateFromEcuRequest.Click += new EventHandler(this.menuItemCreateFromEcuRequest_Click);
            // 
            // btnExport
            // 
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(224, 22);
            this.btnExport.Text = "Export...";
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // btnImport
            // 
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(224, 22);
            this.btnImport.Text = "Import...";
            this.btnImport.Click += new EventHandler(this.btnImport_Click);
            // 
            // tcA2L
            // 
            this.tcA2L.Dock = DockStyle.Fill;
            this.tcA2L.HeaderContextMenuStrip = this.contextMenuStripAppLog;
            this.tcA2L.Location = new Point(0, 0);
            this.tcA2L.Margin = new Padding(0, 0, 0, 0);
            this.tcA2L.Name = "tcA2L";
            this.tcA2L.Padding = new Point(0, 0);
            this.tcA2L.SelectedIndex = 0;
            this.tcA2L.ShowToolTips = true;
            this.tcA2L.Size = new Size(668, 280);
            this.tcA2L.TabIndex = 1;
            this.tcA2L.SelectedIndexChanged += new EventHandler(this.tcA2L_SelectedIndexChanged);
            // 
            // contextMenuStripAppLog
            // 
            this.contextMenuStripAppLog.Items.AddRange(new ToolStripItem[] {
                this.btnExport,
                this.btnImport,
                this.toolStripSeparator3,
                this.btnSave,
                this.reloadToolStripMenuItem,
                this.addToolStripMenuItem,
                this.closeToolStripMenuItem,
                this.toolStripSeparator2,
                this.menuItemCreateFromEcuRequest});
            this.contextMenuStripAppLog.Name = "contextMenuStripAppLog";
            this.contextMenuStripAppLog.Size = new Size(225, 170);
            this.contextMenuStripAppLog.Opening += new CancelEventHandler(this.CalibrateControlContextMenu_Opening);
            // 
            // AppLog
            // 
            this.AppLog.CanLogToFile = true;
            this.AppLog.Dock = DockStyle.Fill;
            this.AppLog.Location = new Point(0, 0);
            this.AppLog.Name = "AppLog";
            this.AppLog.Size = new Size(668, 104);
            this.AppLog.TabIndex = 0;
            this.AppLog.ItemActivate += new EventHandler(this.logEntryActivated);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Time";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Type";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Source";
            // 
            // gotoNodeToolStripMenuItem
            // 
            this.gotoNodeToolStripMenuItem.Name = "gotoNodeToolStripMenuItem";
            this.gotoNodeToolStripMenuItem.ShortcutKeyDisplayString = "Enter";
            this.gotoNodeToolStripMenuItem.Size = new Size(195, 22);
            this.gotoNodeToolStripMenuItem.Text = "Go to node";
            this.gotoNodeToolStripMenuItem.Click += new EventHandler(this.logEntryActivated);
            // 
            // fileSystemWatcher
            // 
            this.fileSystemWatcher.EnableRaisingEvents = true;
            this.fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
            this.fileSystemWatcher.SynchronizingObject = this;
            this.fileSystemWatcher.Changed += new FileSystemEventHandler(this.fileSystemWatcher_Changed);
            // 
            // mainHSplitContainer
            // 
            this.mainHSplitContainer.Dock = DockStyle.Fill;
            this.mainHSplitContainer.FixedPanel = FixedPanel.Panel1;
            this.mainHSplitContainer.Location = new Point(0, 0);
            this.mainHSplitContainer.Name = "mainHSplitContainer";
            this.mainHSplitContainer.Panel1.Controls.Add(this.splitContainer1);
            this.mainHSplitContainer.Panel1MinSize = 50;
            this.mainHSplitContainer.Panel2.Controls.Add(this.vSplitContainer);
            this.mainHSplitContainer.Panel2MinSize = 50;
            this.mainHSplitContainer.Size = new Size(837, 388);
            this.mainHSplitContainer.SplitterDistance = 165;
            this.mainHSplitContainer.TabIndex = 0;
            // 
            // vSplitContainer
            // 
            this.vSplitContainer.Dock = DockStyle.Fill;
            this.vSplitContainer.FixedPanel = FixedPanel.Panel2;
            this.vSplitContainer.Location = new Point(0, 0);
            this.vSplitContainer.Name = "vSplitContainer";
            this.vSplitContainer.Orientation = Orientation.Horizontal;
            this.vSplitContainer.Panel1.Controls.Add(this.tcA2L);
            this.vSplitContainer.Panel1MinSize = 50;
            this.vSplitContainer.Panel2.Controls.Add(this.AppLog);
            this.vSplitContainer.Panel2MinSize = 50;
            this.vSplitContainer.Size = new Size(668, 388);
            this.vSplitContainer.SplitterDistance = 280;
            this.vSplitContainer.TabIndex = 0;
            // 
            // A2LView
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(837, 388);
            this.Controls.Add(this.mainHSplitContainer);
            this.DockAreas = DockAreas.Float | DockAreas.Document;
            this.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "A2LView";
            this.ShowInTaskbar = false;
            this.contextMenuStripText.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStripA2L.ResumeLayout(false);
            this.contextMenuStripAppLog.ResumeLayout(false);
            ((ISupportInitialize)this.fileSystemWatcher).EndInit();
            this.mainHSplitContainer.Panel1.ResumeLayout(false);
            this.mainHSplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.mainHSplitContainer).EndInit();
            this.mainHSplitContainer.ResumeLayout(false);
            this.vSplitContainer.Panel1.ResumeLayout(false);
            this.vSplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.vSplitContainer).EndInit();
            this.vSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Event data that carries a single character.
        /// </summary>
        internal sealed class CharEventArgs : EventArgs
        {
            public readonly char Character;

            internal CharEventArgs(char character)
            {
                Character = character;
            }
        }

        private sealed partial class ColoredTextPage : TabPage
        {
            /// <summary>
            /// Text tab that hosts a ColoredTextBox with the given context menu, image 3, the text
            /// "A2L" and the original path as its tooltip. Delayed text change events fire 200 ms
            /// after the last edit.
            /// </summary>
            public ColoredTextPage(ContextMenuStrip contextMenu, string title, string tmpFileName)
            {
                ColoredTextBox textBox = new ColoredTextBox
                {
                    AllowMacroRecording = false,
                    CommentPrefix = string.Empty,
                    ContextMenuStrip = contextMenu,
                    DelayedTextChangedInterval = 200,
                    Dock = DockStyle.Fill
                };
                this.Controls.Add(textBox);
                ImageIndex = 3;
                this.Text = "A2L";
                this.ToolTipText = title;
                // Loaded with the same encoding that saveTextFileExecute uses, so the saved text
                // matches what was read.
                textBox.OpenFile(tmpFileName, getA2LFileEncoding());
            }
        }

        #endregion
    }
}
