/*
 * Adds a File menu entry for recorded measurement files and opens a chosen file in its own viewer
 * window. OnCreateControl builds the entry once; its click shows an open dialog with the MDF
 * filter and passes the chosen path to OpenDataFile. OpenDataFile shows a busy status text and the
 * wait cursor, builds the viewer over a reader of the file, applies the saved window bounds and
 * state, and resets cursor and status in finally, whether opening worked or failed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using bravelia.MDF;

namespace ASAP2Demo
{
    internal sealed partial class MainView
    {
        private ToolStripMenuItem openDataFileMenuItem;

        /// <summary>
        /// Adds File > Open measurement file (the MDF file filter) in front of the menu's other
        /// entries, once the window is created.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // The field guards the insert, so the entry is added at most once even if this
            // override runs again.
            if (openDataFileMenuItem != null)
                return;
            openDataFileMenuItem = new ToolStripMenuItem("Open &measurement file...", AppBase.Properties.Resources.openHS, (sender, e) =>
            {
                using (var dlg = ApplicationPaths.getOpenFileDlg())
                {
                    dlg.Filter = Properties.Resources.strMDFFileFilter;
                    if (DialogResult.OK == dlg.ShowDialog(this))
                        OpenDataFile(dlg.FileName);
                }
            });
            // Index 0 puts the entry above every item already in File.
            fileMenu.DropDownItems.Insert(0, openDataFileMenuItem);
        }

        /// <summary>
        /// Opens a recorded measurement file in its own viewer window, placed where the last one
        /// was closed.
        /// </summary>
        internal void OpenDataFile(string path)
        {
            privateStatusProgress(string.Format(Properties.Resources.strMDFFileOpenFileMsg, path), true);
            Cursor = Cursors.WaitCursor;
            try
            {
                var viewer = new MdfViewerForm(new MDFReader(path));
                // An empty saved size means no bounds were stored, so the viewer keeps its default
                // placement.
                if (Properties.Settings.Default.MDFWndSize != Size.Empty)
                {
                    viewer.StartPosition = FormStartPosition.Manual;
                    viewer.Location = Properties.Settings.Default.MDFWndLocation;
                    viewer.Size = Properties.Settings.Default.MDFWndSize;
                }
                // A saved Minimized state is skipped so the new viewer never opens minimized;
                // Normal and Maximized are applied.
                if (Properties.Settings.Default.MDFWndState != FormWindowState.Minimized)
                    viewer.WindowState = Properties.Settings.Default.MDFWndState;
                viewer.Show();
            }
            catch (Exception ex)
            {
                // Failures from the reader or the viewer go to the log as "path: message" instead
                // of propagating to the menu click.
                showError(string.Format("{0}: {1}", path, ex.Message));
            }
            finally
            {
                Cursor = Cursors.Default;
                // Passing false also unhooks the idle handler that privateStatusProgress added for
                // the busy state.
                privateStatusProgress(string.Empty, false);
            }
        }
    }
}
