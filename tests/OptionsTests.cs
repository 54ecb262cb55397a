/*
 * Opens the main window's File > Options dialog and walks its option tree from a timer tick,
 * recording each node's Tag. Any error inside the tick is stored and asserted only after the
 * window is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// File > Options of the main window opens the options dialog, and each node of its tree
        /// shows its page, the licence page among them.
        /// </summary>
        [Fact]
        public void FileOptionsOpensTheDialogWithAPageForEachNode()
        {
            var pages = new List<object>();
            Exception error = null;
            using (var view = new MainView())
            using (var timer = new Timer { Interval = 100 })
            {
                var file = (ToolStripMenuItem)view.Controls.OfType<MenuStrip>().Single().Items[0];
                var options = file.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text.Contains("Options"));
                timer.Tick += (sender, e) =>
                {
                    // Ticks come every 100 ms. Each tick returns early until the dialog is open.
                    var dlg = Application.OpenForms.OfType<OptionsDialog>().FirstOrDefault();
                    if (dlg == null)
                        return;
                    // Stopping first means the walk runs only once.
                    timer.Stop();
                    try
                    {
                        var tree = dlg.getChild<TreeView>();
                        // The stack gives a depth-first walk, which reaches nested nodes too, so
                        // the count includes them. Page order is not asserted.
                        var nodes = new Stack<TreeNode>(tree.Nodes.Cast<TreeNode>());
                        while (nodes.Count > 0)
                        {
                            var node = nodes.Pop();
                            tree.SelectedNode = node;
                            pages.Add(node.Tag);
                            foreach (TreeNode child in node.Nodes)
                                nodes.Push(child);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception thrown in the tick would surface on the message loop, so it
                        // is kept for the assertion instead.
                        error = ex;
                    }
                    finally
                    {
                        // Closing in finally lets the click return even when the walk fails.
                        dlg.Close();
                    }
                };
                timer.Start();
                options.PerformClick();
            }
            Assert.Null(error);
            Assert.Equal(15, pages.Count);
            Assert.All(pages, p => Assert.IsAssignableFrom<IOptionView>(p));
            Assert.Contains(pages, p => p is ASAP2Demo.Options.LicenseView);
        }
    }
}
