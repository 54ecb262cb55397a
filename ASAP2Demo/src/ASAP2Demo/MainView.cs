using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using WeifenLuo.WinFormsUI.Docking;

namespace ASAP2Demo
{
    /// <summary>
    /// The main window: a dock panel for the project views and tool windows, with menu, tool bar,
    /// status bar and the application log docked at the bottom.
    /// </summary>
    internal sealed partial class MainView : Form, IBaseForm
    {
        private DockPanel dockPanel;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileMenu;
        private ToolStripMenuItem exitMenuItem;
        private ToolStripMenuItem viewMenu;
        private ToolStripMenuItem logMenuItem;
        private ToolStrip toolStrip;
        private ToolStripButton btnLog;
        private ToolStripButton btnMeasure;
        private ToolStripButton btnRecord;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel StBarText;
        private ToolStripProgressBar StBarProgress;
        private LogDockContent logDock;

        internal MainView()
        {
            InitializeComponent();
            addOptionsMenu();
            addDiagMenu();
            addCANMenu();
            addSymbolsMenu();
            Icon = Properties.Resources.app;
            Text = Application.ProductName;
            logDock = new LogDockContent();
            logDock.VisibleChanged += (sender, e) => logMenuItem.Checked = btnLog.Checked = logDock.Visible;
            btnMeasure.Checked = Properties.Settings.Default.OnlineMeasuring;
            btnRecord.Checked = Properties.Settings.Default.OnlineRecording;
            Properties.Settings.Default.PropertyChanged += OnSettingChanged;
        }

        /// <summary>
        /// The measuring and recording buttons show their settings, which the calibration views
        /// follow (and set back themselves).
        /// </summary>
        private void OnSettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            btnMeasure.Checked = Properties.Settings.Default.OnlineMeasuring;
            btnRecord.Checked = Properties.Settings.Default.OnlineRecording;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            logDock.Show(dockPanel, DockState.DockBottom);
        }

        /// <summary>
        /// The documents close first, each asking about its unsaved data as when its tab closes
        /// it; one that stays open keeps the main window open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (var document in dockPanel.Documents.ToArray())
            {
                document.DockHandler.Close();
                if (!document.DockHandler.Form.IsDisposed)
                {
                    e.Cancel = true;
                    break;
                }
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Properties.Settings.Default.PropertyChanged -= OnSettingChanged;
            Application.Idle -= OnIdleAfterBusy;
            AppBase.Properties.Settings.Default.MRUFiles = new System.Collections.Specialized.StringCollection();
            AppBase.Properties.Settings.Default.MRUFiles.AddRange(mruItems.Select(item => (string)item.Tag).ToArray());
            Properties.Settings.Default.Save();
            bravelia.ASAP2.Properties.Settings.Default.Save();
            bravelia.VaMEditor.Properties.Settings.Default.Save();
            AppBase.Properties.Settings.Default.Save();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Adds File > Options (MainView.Options.cs, built once the options dialog and its pages
        /// compile).
        /// </summary>
        partial void addOptionsMenu();

        /// <summary>
        /// Adds the diagnostics entries to File (MainView.Diag.cs).
        /// </summary>
        partial void addDiagMenu();

        /// <summary>
        /// Shows a text in the status bar, with a running progress bar while busy. The callers
        /// work on the UI thread and only set the busy state: it ends once the thread is idle.
        /// </summary>
        internal void privateStatusProgress(string text, bool busy)
        {
            StBarText.Text = text;
            StBarProgress.Visible = busy;
            Application.Idle -= OnIdleAfterBusy;
            if (busy)
                Application.Idle += OnIdleAfterBusy;
        }

        private void OnIdleAfterBusy(object sender, EventArgs e) => privateStatusProgress(string.Empty, false);

        /// <summary>
        /// Writes a message to the application log.
        /// </summary>
        internal void showOutput(string message)
        {
            addLogEntry(LogCtrl.LogLevel.Info, message, null);
        }

        /// <summary>
        /// Writes an error to the application log and brings the log to front.
        /// </summary>
        internal void showError(string message)
        {
            addLogEntry(LogCtrl.LogLevel.Error, message, null);
            if (logDock.DockPanel != null)
                logDock.Activate();
        }

        /// <summary>
        /// Called after a licence was installed. The gated features ask the licence when used,
        /// so the open windows are only redrawn to show the new state.
        /// </summary>
        internal void dcu()
        {
            foreach (var content in dockPanel.Contents)
                content.DockHandler.Form.Refresh();
        }

        public void addLogEntry(LogCtrl.LogLevel level, string message, object context)
        {
            logDock.LogControl.addEntry(DateTime.Now, level, message, null, context);
        }

        private void OnToggleLog(object sender, EventArgs e)
        {
            if (logDock.IsHidden)
                logDock.Show(dockPanel);
            else
                logDock.Hide();
        }

        private void InitializeComponent()
        {
            this.dockPanel = new DockPanel();
            this.menuStrip = new MenuStrip();
            this.fileMenu = new ToolStripMenuItem();
            this.exitMenuItem = new ToolStripMenuItem();
            this.viewMenu = new ToolStripMenuItem();
            this.logMenuItem = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.btnLog = new ToolStripButton();
            this.btnMeasure = new ToolStripButton();
            this.btnRecord = new ToolStripButton();
            this.statusStrip = new StatusStrip();
            this.StBarText = new ToolStripStatusLabel();
            this.StBarProgress = new ToolStripProgressBar();
            this.menuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockPanel
            // 
            this.dockPanel.Dock = DockStyle.Fill;
            this.dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.dockPanel.Theme = new Stubs.DockTheme();
            this.dockPanel.Name = "dockPanel";
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.fileMenu, this.viewMenu });
            this.menuStrip.Name = "menuStrip";
            this.fileMenu.DropDownItems.Add(this.exitMenuItem);
            this.fileMenu.Text = "&File";
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += (sender, e) => Close();
            this.viewMenu.DropDownItems.Add(this.logMenuItem);
            this.viewMenu.Text = "&View";
            this.logMenuItem.Text = "&Log";
            this.logMenuItem.Click += OnToggleLog;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnLog, this.btnMeasure, this.btnRecord });
            this.toolStrip.Name = "toolStrip";
            this.btnLog.Image = Properties.Resources.Annotation;
            this.btnLog.ToolTipText = "Log";
            this.btnLog.Click += OnToggleLog;
            this.btnMeasure.Image = AppBase.Properties.Resources.online;
            this.btnMeasure.ToolTipText = "Measure";
            this.btnMeasure.Click += (sender, e) => Properties.Settings.Default.OnlineMeasuring = !Properties.Settings.Default.OnlineMeasuring;
            this.btnRecord.Image = AppBase.Properties.Resources.RecordHS;
            this.btnRecord.ToolTipText = "Record";
            this.btnRecord.Click += (sender, e) => Properties.Settings.Default.OnlineRecording = !Properties.Settings.Default.OnlineRecording;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.StBarText, this.StBarProgress });
            this.statusStrip.Name = "statusStrip";
            this.StBarText.Spring = true;
            this.StBarText.TextAlign = ContentAlignment.MiddleLeft;
            this.StBarProgress.Style = ProgressBarStyle.Marquee;
            this.StBarProgress.Visible = false;
            // 
            // MainView
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1024, 700);
            this.Controls.Add(this.dockPanel);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.statusStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainView";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
