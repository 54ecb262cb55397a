using System;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.CAN;
using ASAP2Demo.Logs;
using ASAP2Demo.Properties;
using bravelia.Comm.CAN;
using bravelia.DBC;
using WeifenLuo.WinFormsUI.Docking;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        /// <summary>
        /// Sets up the CAN lists of the settings that have no default, starts the CAN providers the
        /// settings keep activated (the simulator window, connections and flashing take only
        /// activated ones) and adds the CAN/LIN windows that nothing else opens to the View menu:
        /// the CAN interfaces, the CAN simulator and the LIN log; File > Open DBC file (the DBC file
        /// filter) shows a DBC file's signals.
        /// </summary>
        private void addCANMenu()
        {
            if (Settings.Default.CANProviders == null)
                Settings.Default.CANProviders = new CANProviderConfigurationList();
            if (Settings.Default.CANSimulatorDBCs == null)
                Settings.Default.CANSimulatorDBCs = new System.Collections.Specialized.StringCollection();
            foreach (var cp in Settings.Default.CANProviders)
                if (cp.State == ProviderState.Activated)
                    cp.reConfigure(true, null);
            viewMenu.DropDownItems.Add(new ToolStripSeparator());
            viewMenu.DropDownItems.Add(new ToolStripMenuItem(Resources.strCANConfPorts, Resources.CAN16, (sender, e) =>
            {
                using (var dlg = new DialogForm(DialogForm.ButtonsType.Close, false) { Text = Resources.strCANConfPorts, Size = new System.Drawing.Size(480, 360) })
                {
                    var view = new CANProviderView { Dock = DockStyle.Fill };
                    dlg.Controls.Add(view);
                    dlg.Controls.SetChildIndex(view, 0);
                    dlg.ShowDialog(this);
                }
            }));
            viewMenu.DropDownItems.Add(new ToolStripMenuItem("CAN Simulator", Resources.CANSim, (sender, e) => new CanSimulatorForm().Show(this)));
            viewMenu.DropDownItems.Add(new ToolStripMenuItem("LIN Log", null, (sender, e) => new LogsDlg().Show(this)));
            fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(exitMenuItem), new ToolStripMenuItem("Open &DBC file...", AppBase.Properties.Resources.openHS, (sender, e) =>
            {
                using (var dlg = ApplicationPaths.getOpenFileDlg())
                {
                    dlg.Filter = Resources.strDBCFileFilter;
                    if (DialogResult.OK == dlg.ShowDialog(this))
                        openDBCFile(dlg.FileName);
                }
            }));
        }

        /// <summary>
        /// Shows a DBC file as its tree, signal list and property grid; the signal values follow
        /// the frames of the activated CAN providers, the list refreshing twice a second. The DBC
        /// files share one property grid (each list shows its signal in the first one).
        /// </summary>
        internal void openDBCFile(string path)
        {
            var dbc = DBCFile.open(path);
            if (dbc == null)
            {
                showError(string.Format(Resources.strFailedToLoadFile, path, "DBC"));
                return;
            }
            var list = new SignalListForm(dbc) { Text = System.IO.Path.GetFileName(path) };
            EventHandler<CANEventArgs> onFrame = (sender, e) => dbc.update(e.Frame.ID, e.Frame.Data, DateTime.Now);
            var providers = Settings.Default.CANProviders.Where(cp => cp.Activated).Select(cp => cp.Provider).ToList();
            providers.ForEach(p => p.registerClient(onFrame));
            var timer = new Timer { Interval = 500 };
            timer.Tick += list.RefreshValues;
            var tree = new DbcTreeDockForm(dbc, list);
            var properties = dockPanel.Contents.OfType<PropertyGridDockForm>().FirstOrDefault();
            if (properties == null)
                (properties = new PropertyGridDockForm()).Show(dockPanel, DockState.DockRight);
            list.FormClosed += (sender, e) =>
            {
                timer.Dispose();
                providers.ForEach(p => p.unregisterClient(onFrame));
                tree.Close();
                if (!dockPanel.Contents.OfType<SignalListForm>().Any(l => l != list))
                    properties.Close();
            };
            tree.Show(dockPanel, DockState.DockLeft);
            list.Show(dockPanel, DockState.Document);
            timer.Start();
        }
    }
}
