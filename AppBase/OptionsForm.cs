using System;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// A page of an options dialog.
    /// </summary>
    public interface IOptionView
    {
        /// <summary>
        /// True when the applied values take effect only after a restart.
        /// </summary>
        bool RequiresRestart { get; }

        /// <summary>
        /// Writes the page's values to the settings.
        /// </summary>
        void apply();

        /// <summary>
        /// Sets the page's settings back to their defaults.
        /// </summary>
        void reset();
    }

    /// <summary>
    /// An options dialog: a tree of pages on the left, the selected page beside it. Derived
    /// dialogs fill the tree and create a page when its node is first selected
    /// (<see cref="insertOrActivateView"/>); the page is kept in the node's Tag. OK and Apply apply
    /// every page created so far, Reset resets the shown page and builds it anew. The last shown
    /// page is remembered.
    /// </summary>
    public class OptionsForm : DialogForm
    {
        protected TreeView treeView;
        private readonly Panel pagePanel;

        public OptionsForm() : base(ButtonsType.OK | ButtonsType.Cancel | ButtonsType.Apply | ButtonsType.Reset, false, ButtonsType.Reset)
        {
            SuspendLayout();
            pagePanel = new Panel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(6, 3, 3, 3) };
            treeView = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false, Name = "treeView" };
            Controls.Add(pagePanel);
            Controls.Add(treeView);
            Controls.SetChildIndex(pagePanel, 0);
            Controls.SetChildIndex(treeView, 1);
            MaximizeBox = true;
            ShowIcon = true;
            ButtonClicked += onButtonClicked;
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the page of node: view is a page made for it just now (then stored in the node's
        /// Tag), or null to show the node's existing page.
        /// </summary>
        protected void insertOrActivateView(TreeNode node, UserControl view)
        {
            if (view != null)
            {
                node.Tag = view;
                view.Dock = DockStyle.Fill;
                view.Visible = false;
                pagePanel.Controls.Add(view);
            }
            foreach (Control page in pagePanel.Controls)
                if (page != node.Tag)
                    page.Visible = false;
            if (node.Tag is Control active)
                active.Visible = true;
            Properties.Settings.Default.OptionsActiveNode = node.Text;
        }

        private void onButtonClicked(object sender, EventArgs e)
        {
            switch ((ButtonsType)((Button)sender).Tag)
            {
                case ButtonsType.OK:
                case ButtonsType.Apply:
                    applyAll();
                    break;
                case ButtonsType.Reset:
                    var node = treeView.SelectedNode;
                    if (node?.Tag is IOptionView view)
                    {
                        view.reset();
                        ((Control)view).Dispose();
                        node.Tag = null;
                        treeView.SelectedNode = null;
                        treeView.SelectedNode = node;
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies all pages made so far; tells the user when one needs a restart.
        /// </summary>
        private void applyAll()
        {
            bool restart = false;
            foreach (var view in views(treeView.Nodes))
            {
                view.apply();
                restart |= view.RequiresRestart;
            }
            Properties.Settings.Default.Save();
            if (restart)
                MessageBox.Show(this, Properties.Resources.strRestartRequired, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private static System.Collections.Generic.IEnumerable<IOptionView> views(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is IOptionView view)
                    yield return view;
                foreach (var child in views(node.Nodes))
                    yield return child;
            }
        }
    }
}
