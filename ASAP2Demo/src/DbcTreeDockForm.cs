using System.IO;
using System.Linq;
using System.Windows.Forms;
using bravelia.DBC;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The tree of a DBC file beside its signal list: sources, their messages, the messages'
/// signals and signal groups. A source, message or signal group filters the file's list to its
/// signals; a signal lists its message and selects the signal's row.
/// </summary>
internal sealed class DbcTreeDockForm : DockContent
{
    readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

    internal DbcTreeDockForm(DBCFile f, SignalListForm list)
    {
        Text = Path.GetFileName(f.SourceFile);
        CloseButtonVisible = false;
        foreach (var src in f.Sources.Values)
        {
            var srcNode = tree.Nodes.Add(src.Name);
            srcNode.Tag = src;
            foreach (var msg in src.Messages)
            {
                var msgNode = srcNode.Nodes.Add(msg.Name + " (ID= " + msg.IDString + ")");
                msgNode.Tag = msg;
                foreach (var sig in msg.Signals)
                    msgNode.Nodes.Add(sig.Name).Tag = sig;
                foreach (var grp in msg.SignalGroups)
                    msgNode.Nodes.Add(grp.Name).Tag = grp;
            }
        }
        tree.AfterSelect += (sender, e) =>
        {
            var sig = e.Node.Tag as DBCFile.SignalType;
            var grp = e.Node.Tag as DBCFile.SignalGroupType;
            list.PopulateRows(e.Node.Tag as DBCFile.SourceType, sig?.Msg ?? e.Node.Tag as DBCFile.MsgType ?? (grp != null ? (DBCFile.MsgType)e.Node.Parent.Tag : null), grp);
            if (sig != null)
                list.SelectSignalRow(sig);
        };
        Controls.Add(tree);
    }

    /// <summary>
    /// Selects the signal's node; false, selecting nothing, if the signal is not in this file.
    /// </summary>
    internal bool SelectSignalNode(DBCFile.SignalType sig)
    {
        var node = tree.Nodes.Cast<TreeNode>().SelectMany(s => s.Nodes.Cast<TreeNode>()).SelectMany(m => m.Nodes.Cast<TreeNode>()).FirstOrDefault(n => n.Tag == sig);
        if (node != null)
            tree.SelectedNode = node;
        return node != null;
    }
}
