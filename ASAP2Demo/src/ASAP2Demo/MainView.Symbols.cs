using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AppBase;
using bravelia.Symbols.ELF;
using bravelia.Symbols.MAP;
using WeifenLuo.WinFormsUI.Docking;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        internal ToolStripButton newProjectButton;

        /// <summary>
        /// Adds the tool bar's new project button and File > Open symbol file (the symbol file
        /// filter: ELF or MAP), which shows the file in the symbol viewer.
        /// </summary>
        private void addSymbolsMenu()
        {
            newProjectButton = new ToolStripButton(AppBase.Properties.Resources.New) { ToolTipText = "New project" };
            newProjectButton.Click += newProjectButton_Click;
            toolStrip.Items.Insert(0, newProjectButton);
            fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(exitMenuItem), new ToolStripMenuItem("Open &symbol file...", Properties.Resources.symbol, (sender, e) =>
            {
                using (var dlg = ApplicationPaths.getOpenFileDlg())
                {
                    dlg.Filter = Properties.Resources.strSymbolFileFilter;
                    if (DialogResult.OK == dlg.ShowDialog(this))
                        openSymbolFile(dlg.FileName);
                }
            }));
        }

        /// <summary>
        /// Opens an empty project (one empty module) in a new project view.
        /// </summary>
        internal void newProjectButton_Click(object sender, EventArgs e)
        {
            var text = "ASAP2_VERSION 1 71\n/begin PROJECT NewProject \"\"\n/begin MODULE NewModule \"\"\n/end MODULE\n/end PROJECT\n";
            new A2LView(this, "NewProject", new MemoryStream(Encoding.ASCII.GetBytes(text))).Show(dockPanel, DockState.Document);
        }

        /// <summary>
        /// Shows an ELF (DWARF read as the options say) or MAP file in the symbol viewer; the
        /// active project, if any, gets the synchronize tab.
        /// </summary>
        internal void openSymbolFile(string path)
        {
            var parser = getActView()?.GetParser();
            try
            {
                var viewer = ".map".Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)
                    ? new SymbolViewerForm(this, new MAPFile(path), parser)
                    : new SymbolViewerForm(this, new ELFFile(path, Properties.Settings.Default.ELFDWARFUse), parser);
                if (Properties.Settings.Default.ELFWndSize != System.Drawing.Size.Empty)
                {
                    viewer.StartPosition = FormStartPosition.Manual;
                    viewer.Location = Properties.Settings.Default.ELFWndLocation;
                    viewer.Size = Properties.Settings.Default.ELFWndSize;
                }
                viewer.Show(this);
            }
            catch (Exception ex)
            {
                showError(string.Format("{0}: {1}", path, ex.Message));
            }
        }
    }
}
