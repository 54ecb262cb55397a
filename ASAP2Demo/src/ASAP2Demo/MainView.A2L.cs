using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using WeifenLuo.WinFormsUI.Docking;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        /// <summary>
        /// Holds the image list the project views share for their tabs.
        /// </summary>
        internal readonly TabControl tcA2L = new TabControl { ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit } };
        internal ToolStripButton btnSave;
        private ToolStripMenuItem openA2LMenuItem;
        private readonly List<ToolStripMenuItem> mruItems = new List<ToolStripMenuItem>();

        /// <summary>
        /// Adds File > Open (A2L) with the recently used files kept in the settings, the tool
        /// bar's save button and reloads changed files when the window is activated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (openA2LMenuItem != null)
                return;
            openA2LMenuItem = new ToolStripMenuItem("&Open...", AppBase.Properties.Resources.openHS, (sender, args) => openA2LFile());
            fileMenu.DropDownItems.Insert(0, openA2LMenuItem);
            btnSave = new ToolStripButton(AppBase.Properties.Resources.saveHS) { ToolTipText = "Save" };
            btnSave.Click += (sender, args) => getActView()?.ExportXml(btnSave.ToolTipText);
            toolStrip.Items.Insert(0, btnSave);
            Activated += (sender, args) => getActView()?.CheckReloadOnChange();
            var recent = AppBase.Properties.Settings.Default.MRUFiles?.Cast<string>().Reverse().ToList();
            recent?.FindAll(path => File.Exists(path) || !AppBase.Properties.Settings.Default.MRUDeleteFiles).ForEach(addMRUFile);
        }

        /// <summary>
        /// The project view shown in the documents' pane. Under Mono the dock panel tracks no
        /// focus, so its ActiveDocument follows neither a new view nor a click on a tab, while
        /// the pane's ActiveContent does.
        /// </summary>
        internal A2LView getActView()
        {
            return dockPanel.ActiveDocumentPane?.ActiveContent as A2LView;
        }

        internal List<A2LView> getViews()
        {
            var views = new List<A2LView>();
            foreach (var content in dockPanel.Contents)
                if (content is A2LView view)
                    views.Add(view);
            return views;
        }

        /// <summary>
        /// Asks for an A2L file and opens it; null when cancelled or the file does not parse.
        /// </summary>
        internal A2LView openA2LFile()
        {
            using (var dlg = ApplicationPaths.getOpenFileDlg())
            {
                dlg.Filter = Properties.Resources.strA2LFileFilter;
                return DialogResult.OK == dlg.ShowDialog(this) ? projectOpen(dlg.FileName) : null;
            }
        }

        /// <summary>
        /// Opens an A2L (or .a2lz) file in a new project view.
        /// </summary>
        internal A2LView projectOpen(string path)
        {
            var view = new A2LView(this);
            Cursor = Cursors.WaitCursor;
            try
            {
                if (!view.LoadFile(path))
                {
                    showError(string.Format("{0}: {1}", path, view.GetParseLog().ToString().TrimEnd()));
                    view.Dispose();
                    return null;
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                privateStatusProgress(string.Empty, false);
            }
            view.Show(dockPanel, DockState.Document);
            addMRUFile(path);
            return view;
        }

        /// <summary>
        /// Lists the file under File's open entry, most recent first; a file no longer there is
        /// dropped when chosen if MRUDeleteFiles is set.
        /// </summary>
        internal void addMRUFile(string path)
        {
            var item = mruItems.Find(i => string.Equals((string)i.Tag, path, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                item = new ToolStripMenuItem(path) { Tag = path };
                item.Click += (sender, args) =>
                {
                    if (!File.Exists(path) && AppBase.Properties.Settings.Default.MRUDeleteFiles)
                    {
                        mruItems.Remove(item);
                        fileMenu.DropDownItems.Remove(item);
                    }
                    else
                        projectOpen(path);
                };
            }
            else
            {
                mruItems.Remove(item);
                fileMenu.DropDownItems.Remove(item);
            }
            mruItems.Insert(0, item);
            fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(openA2LMenuItem) + 1, item);
        }

        /// <summary>
        /// Shows the referenced node in its project view.
        /// </summary>
        internal void openReference(A2LView view, A2LNODE target, A2LNODE selected)
        {
            view.ShowNode(target, true);
        }
    }
}
