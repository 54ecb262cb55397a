using System.Windows.Forms;
using AppBase;
using ASAP2Demo.CAN;
using ASAP2Demo.Logs;
using ASAP2Demo.Properties;
using bravelia.Comm.CAN;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        /// <summary>
        /// Sets up the CAN lists of the settings that have no default, starts the CAN providers the
        /// settings keep activated (the simulator window, connections and flashing take only
        /// activated ones) and adds the CAN/LIN windows that nothing else opens to the View menu:
        /// the CAN interfaces, the CAN simulator and the LIN log.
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
        }
    }
}
