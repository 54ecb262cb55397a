using System;
using System.Windows.Forms;
using ASAP2Demo.Properties;

namespace ASAP2Demo.Logs
{
    /// <summary>
    /// The bus log window: the LIN frame log (LinLogGrid) with its frame count, refreshed by a
    /// timer while LIN logging is active, and the switches for logging and logging to file.
    /// </summary>
    internal sealed class LogsDlg : Form
    {
        internal ToolStripMenuItem linLogToFileToolStripMenuItem;
        internal ToolStripStatusLabel linLogCountStripLbl;
        readonly LinLogGrid linLogGrid = new LinLogGrid();
        readonly Timer timer = new Timer { Interval = 500 };

        internal LogsDlg()
        {
            Text = "LIN";
            Size = new System.Drawing.Size(640, 400);
            var active = new ToolStripMenuItem("Active") { CheckOnClick = true, Checked = Settings.Default.LINLogActive };
            active.CheckedChanged += (sender, e) => Settings.Default.LINLogActive = active.Checked;
            linLogToFileToolStripMenuItem = new ToolStripMenuItem("Log to file") { CheckOnClick = true, Checked = Settings.Default.LogLINFramesToFile };
            // The grid answers the setting's change by switching the file log and setting this
            // item's check from the queue's state.
            linLogToFileToolStripMenuItem.Click += (sender, e) => Settings.Default.LogLINFramesToFile = linLogToFileToolStripMenuItem.Checked;
            var copy = new ToolStripMenuItem("Copy", null, (sender, e) => linLogGrid.OnContentReset());
            var menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("LIN", null, active, linLogToFileToolStripMenuItem, copy));
            var status = new StatusStrip();
            linLogCountStripLbl = new ToolStripStatusLabel();
            status.Items.Add(linLogCountStripLbl);
            linLogGrid.ApplyLayout();
            linLogGrid.Dock = DockStyle.Fill;
            Controls.Add(linLogGrid);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;
            timer.Tick += linLogGrid.OnViewRefresh;
            timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
