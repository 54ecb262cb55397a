using System.Windows.Forms;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        private ToolStripMenuItem optionsMenuItem;

        /// <summary>
        /// File > Options opens the options dialog with its tree of pages, the licence page among
        /// them.
        /// </summary>
        partial void addOptionsMenu()
        {
            optionsMenuItem = new ToolStripMenuItem("&Options...", AppBase.Properties.Resources.OptionsHS, (sender, e) =>
            {
                using (var dlg = new OptionsDialog())
                    dlg.ShowDialog(this);
            });
            fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(exitMenuItem), optionsMenuItem);
            fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(exitMenuItem), new ToolStripSeparator());
        }
    }
}
