using System;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.DoIP;
using ASAP2Demo.ODX;
using bravelia.Comm.CAN;
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Diagnose.ODX;
using WeifenLuo.WinFormsUI.Docking;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        /// <summary>
        /// File > Open ODX, DoIP entities and PRM flash.
        /// </summary>
        partial void addDiagMenu()
        {
            int at = fileMenu.DropDownItems.IndexOf(exitMenuItem);
            fileMenu.DropDownItems.Insert(at++, new ToolStripMenuItem("Open &ODX...", Properties.Resources.ODXFile, (sender, e) => openODXFile()));
            fileMenu.DropDownItems.Insert(at++, new ToolStripMenuItem("&DoIP Entities...", null, (sender, e) =>
            {
                using (var dlg = new DoIPEntitiesDlg(this))
                    dlg.ShowDialog(this);
            }));
            fileMenu.DropDownItems.Insert(at++, new ToolStripMenuItem("&PRM Flash...", Properties.Resources.Flash, (sender, e) =>
            {
                using (var dlg = new PrmFlashDlg())
                    dlg.ShowDialog(this);
            }));
            fileMenu.DropDownItems.Insert(at, new ToolStripSeparator());
        }

        /// <summary>
        /// Asks for an ODX file and opens it.
        /// </summary>
        internal void openODXFile()
        {
            OpenFileDialog dlg = ApplicationPaths.getOpenFileDlg();
            ApplicationPaths.initOpenDlg(dlg, Properties.Resources.strODXTitle, Properties.Settings.Default.AppLastODXFile, Properties.Resources.strODXFileFilter);
            if (DialogResult.OK == dlg.ShowDialog(this))
                openODXFile(dlg.FileName);
        }

        /// <summary>
        /// Shows the ODX file's tree and its online document on the first activated CAN provider
        /// (none: the document stays offline).
        /// </summary>
        internal void openODXFile(string path)
        {
            ODXFile odx;
            try
            {
                odx = openODX(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var provider = Properties.Settings.Default.CANProviders?.FirstOrDefault(p => p.State == ProviderState.Activated);
            if (provider != null && !provider.Activated)
                provider.start(this);
            showODX(odx, new DocOnline(odx, provider));
        }

        /// <summary>
        /// Opens the ODX file and its online document on a connected DoIP client.
        /// </summary>
        internal void CreateDrivers(string odxPath, DoIPClient client)
        {
            var odx = openODX(odxPath);
            showODX(odx, new DocOnline(odx, client));
        }

        private static ODXFile openODX(string path)
        {
            var odx = ODXFile.open(path);
            Properties.Settings.Default.AppLastODXFile = path;
            return odx;
        }

        /// <summary>
        /// The ODX tree docks left, the online document in the documents' area.
        /// </summary>
        private void showODX(ODXFile odx, DocOnline doc)
        {
            new OdxTreeForm(odx).Show(dockPanel, DockState.DockLeft);
            doc.Show(dockPanel, DockState.Document);
        }
    }
}
