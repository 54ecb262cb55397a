/*
 * A virtual tree control over the caller's objects that loads them lazily. Children are requested
 * through NodeChildrenNeeded the first time a node is expanded or searched, and a node's look
 * through NodeContentNeeded the first time it is painted or its tool tip is needed. Both results
 * are cached in a private Item kept per object. Build resets the loaded items and creates the
 * root. Each expand, collapse or selection change ends in updateRows, which flattens the expanded
 * items into the rows list that painting, hit testing and key navigation index by row height.
 * Selection is held as an Item and reported through NodeSelectedStateChanged, the old node before
 * the new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// A tool tip of a tree node: text, title and icon.
    /// </summary>
    public sealed class ToolTipInfo
    {
        public ToolTipInfo(string text, string title, ToolTipIcon icon)
        {
            Text = text;
            Title = title;
            Icon = icon;
        }

        public string Text { get; set; }

        public string Title { get; }

        public ToolTipIcon Icon { get; }
    }

    /// <summary>
    /// How a tree node is shown: text, images (drawn side by side, or the tree's image of
    /// <see cref="ImageIndex"/>), tool tip, and a tag of the caller's. A content can itself be a
    /// node of the tree, e.g. a folder.
    /// </summary>
    public sealed class NodeContent
    {
        public NodeContent(string text, Image[] images, ToolTipInfo toolTip = null, object tag = null)
        {
            Text = text;
            Images = images;
            ToolTip = toolTip;
            Tag = tag;
        }

        /// <summary>
        /// Passes null images, so OnPaint falls back to the tree's ImageList and uses this index to
        /// pick the image.
        /// </summary>
        public NodeContent(string text, int imageIndex, ToolTipInfo toolTip = null, object tag = null) : this(text, (Image[])null, toolTip, tag)
        {
            ImageIndex = imageIndex;
        }

        public string Text { get; }

        public Image[] Images { get; }

        /// <summary>
        /// -1 means no list image; OnPaint draws a list image only for indexes from 0 up to the
        /// list's count minus one.
        /// </summary>
        public int ImageIndex { get; } = -1;

        public ToolTipInfo ToolTip { get; }

        public object Tag { get; }

        /// <summary>
        /// contentOf uses a NodeContent that is itself a node of the tree as that node's content.
        /// </summary>
        public override string ToString() => Text;
    }

    /// <summary>
    /// Asks for the children of Node (an empty or null Children: none).
    /// </summary>
    public sealed class NodeChildrenNeededEventArgs : EventArgs
    {
        public NodeChildrenNeededEventArgs(object node)
        {
            Node = node;
        }

        public object Node { get; }

        /// <summary>
        /// Null and empty both leave the node with an empty child list, so canExpand turns false
        /// and its expand box disappears.
        /// </summary>
        public IEnumerable Children { get; set; }
    }

    /// <summary>
    /// Asks for the content of Node; without a Result the node shows its ToString().
    /// </summary>
    public sealed class ContentNodeEventArgs : EventArgs
    {
        public ContentNodeEventArgs(object node)
        {
            Node = node;
        }

        public object Node { get; }

        /// <summary>
        /// When left null, contentOf tries the node's BaseNode content, then the node itself as
        /// NodeContent, then its ToString text.
        /// </summary>
        public NodeContent Result { get; set; }
    }

    public sealed class NodeSelectedStateChangedEventArgs : EventArgs
    {
        public NodeSelectedStateChangedEventArgs(object node, bool selected)
        {
            Node = node;
            Selected = selected;
        }

        public object Node { get; }

        public bool Selected { get; }
    }

    /// <summary>
    /// A node event a handler may mark as handled.
    /// </summary>
    public sealed class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(object node)
        {
            Node = node;
        }

        public object Node { get; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A virtual tree: the nodes are the caller's objects. A node's children are asked for
    /// (<see cref="NodeChildrenNeeded"/>) when it is first expanded and its look
    /// (<see cref="NodeContentNeeded"/>) when it is first shown, so large trees cost only what is
    /// opened. Only the visible rows are drawn.
    /// </summary>
    public class FastTree : ScrollableControl
    {
        /// <summary>
        /// A ready-made node for trees built in advance: the wrapped object, its children, text,
        /// image and name.
        /// </summary>
        public class BaseNode
        {
            public BaseNode(object node, int imageIndex, string text = null, string name = null)
            {
                Node = node;
                ImageIndex = imageIndex;
                Text = text;
                Name = name;
            }

            /// <summary>
            /// The wrapped object.
            /// </summary>
            public object Node { get; }

            public int ImageIndex { get; }

            public string Text { get; }

            public string Name { get; }

            /// <summary>
            /// Text colour of this node; empty: the tree's ForeColor.
            /// </summary>
            public Color ForeColor { get; set; }

            /// <summary>
            /// The children, null while there are none.
            /// </summary>
            public List<BaseNode> Childs { get; private set; }

            /// <summary>
            /// The list is created on the first child, so Childs stays null until then. Returning
            /// the child lets a caller add grandchildren to it directly.
            /// </summary>
            public BaseNode AddChild(BaseNode child)
            {
                (Childs ?? (Childs = new List<BaseNode>())).Add(child);
                return child;
            }

            /// <summary>
            /// Text (else the wrapped object's text), image and, if set, the name as tool tip.
            /// </summary>
            public NodeContent Content => new NodeContent(Text ?? Node?.ToString() ?? string.Empty, ImageIndex,
                string.IsNullOrEmpty(Name) ? null : new ToolTipInfo(Name, null, ToolTipIcon.None), this);

            /// <summary>
            /// Builds a fresh NodeContent on each call just to read its text: Text, else the
            /// wrapped object's text, else empty.
            /// </summary>
            public override string ToString() => Content.Text;

            /// <summary>
            /// This node or the first one below it (depth first) that wraps node, else null.
            /// </summary>
            public BaseNode searchNode(object node)
            {
                // The static Equals handles a null Node and uses the wrapped object's own
                // equality.
                if (Equals(Node, node))
                    return this;
                if (Childs != null)
                    foreach (BaseNode child in Childs)
                        if (child.searchNode(node) is BaseNode found)
                            return found;
                return null;
            }
        }

        /// <summary>
        /// A loaded node.
        /// </summary>
        private sealed class Item
        {
            /// <summary>
            /// The caller's object, also the key of this item in items.
            /// </summary>
            public object Node;
            public Item Parent;
            /// <summary>
            /// Depth below the root: the root is 0, or -1 while the root row is hidden, so the
            /// root's children come out at 0.
            /// </summary>
            public int Level;
            public bool Expanded;
            /// <summary>
            /// Null until the children have been asked for; an empty list means they were asked for
            /// and there are none.
            /// </summary>
            public List<Item> Children;
            /// <summary>
            /// Filled by contentOf on first use and reused on every later paint.
            /// </summary>
            public NodeContent Content;
        }

        /// <summary>
        /// Pixels per level, and the width of the column before each row's content that holds its
        /// expand box.
        /// </summary>
        private const int Indent = 16;
        /// <summary>
        /// Maps each loaded object to its Item. Null nodes are not stored. An object loaded twice
        /// maps to the Item added last.
        /// </summary>
        private readonly Dictionary<object, Item> items = new Dictionary<object, Item>();
        /// <summary>
        /// The shown rows in display order, rebuilt by updateRows; row i lies at i times rowHeight
        /// in scrolled coordinates.
        /// </summary>
        private readonly List<Item> rows = new List<Item>();
        private readonly ToolTip toolTip = new ToolTip();
        private Item root;
        private Item selected;
        /// <summary>
        /// The row the mouse was last over, so the tip is not shown again while the mouse moves
        /// within one row.
        /// </summary>
        private Item toolTipItem;
        private bool showRootNode;
        private Color selectionColor = SystemColors.Highlight;

        public event EventHandler<NodeChildrenNeededEventArgs> NodeChildrenNeeded;
        public event EventHandler<ContentNodeEventArgs> NodeContentNeeded;
        public event EventHandler<NodeSelectedStateChangedEventArgs> NodeSelectedStateChanged;
        public event EventHandler<NodeEventArgs> NodeDoubleClicked;

        public FastTree()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            AutoScroll = true;
        }

        /// <summary>
        /// Images by <see cref="NodeContent.ImageIndex"/>.
        /// </summary>
        public ImageList ImageList { get; set; }

        public Color SelectionColor
        {
            get => selectionColor;
            set
            {
                selectionColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Whether the root is a row of its own; without it the root's children are the top rows.
        /// </summary>
        public bool ShowRootNode
        {
            get => showRootNode;
            set
            {
                showRootNode = value;
                if (root != null)
                    Build(root.Node);
            }
        }

        /// <summary>
        /// Shows the node's tool tip while the mouse rests on it.
        /// </summary>
        public bool EnableOnDemandToolTip { get; set; }

        /// <summary>
        /// Shows a node's text as tool tip where its content has none.
        /// </summary>
        public bool ShowToolTips { get; set; }

        /// <summary>
        /// Set while the tree's nodes are edited by the caller.
        /// </summary>
        public bool IsEditMode { get; set; }

        /// <summary>
        /// For example, a 15-pixel font with a 16-pixel ImageList gives max(15, 16) + 4 = 20.
        /// Without an ImageList, 16 is used.
        /// </summary>
        private int rowHeight => Math.Max(Font.Height, ImageList?.ImageSize.Height ?? 16) + 4;

        /// <summary>
        /// All loaded nodes.
        /// </summary>
        public IEnumerable Nodes => new List<object>(items.Keys);

        /// <summary>
        /// The selected node, null if none.
        /// </summary>
        public object SelectedNode
        {
            get => selected?.Node;
            // Setting null clears the selection, since SelectNode with a null node and true
            // selects no item.
            set => SelectNode(value, true);
        }

        /// <summary>
        /// Shows a new tree below root; the root's children are asked for again.
        /// </summary>
        public void Build(object rootNode)
        {
            // The old items are dropped, so every node is asked for its children and content again
            // as it is reached.
            items.Clear();
            selected = null;
            root = add(rootNode, null);
            if (!showRootNode)
            {
                // No row holds the root, so its children take level 0 and the root must be
                // expanded here to show them.
                root.Level = -1;
                expand(root);
            }
            updateRows();
        }

        public bool IsNodeExpanded(object node) => node != null && items.TryGetValue(node, out var item) && item.Expanded;

        /// <summary>
        /// Expands a loaded node (and with recursive all below it).
        /// </summary>
        public void ExpandNode(object node, bool recursive = false)
        {
            // Only works on loaded nodes; unlike EnsureVisible it does not search the tree for
            // others.
            if (node == null || !items.TryGetValue(node, out var item))
                return;
            // With recursive set, children are asked for at every level below, which loads the
            // whole subtree.
            expand(item, recursive);
            updateRows();
        }

        public void CollapseNode(object node)
        {
            // A hidden root is never collapsed, since no row would be left to open it again.
            if (node == null || !items.TryGetValue(node, out var item) || item == root && !showRootNode)
                return;
            // Children stay loaded, so a later expand shows them without asking again.
            item.Expanded = false;
            updateRows();
        }

        /// <summary>
        /// Selects (or unselects) a loaded node and scrolls it into view.
        /// </summary>
        public void SelectNode(object node, bool select)
        {
            Item item = null;
            // An unloaded non-null node is ignored; a null node gets here with item null.
            if (node != null && !items.TryGetValue(node, out item))
                return;
            if (!select)
            {
                // Unselecting clears the selection only when the given node is the selected one.
                if (item == selected)
                    setSelected(null);
                return;
            }
            // Expands every ancestor so the node gets a row before it is selected and scrolled to.
            for (var p = item?.Parent; p != null; p = p.Parent)
                p.Expanded = true;
            updateRows();
            setSelected(item);
            EnsureVisible(node);
        }

        /// <summary>
        /// Scrolls so that the node's row is shown, expanding (and loading) the nodes above it.
        /// </summary>
        public void EnsureVisible(object node)
        {
            // A node not yet loaded is searched for from the root. The search loads the children
            // of each node it passes, leaving them collapsed, and can therefore ask for many
            // children.
            if (node == null || !items.TryGetValue(node, out var item) && (root == null || (item = find(root, node)) == null))
                return;
            for (var p = item.Parent; p != null; p = p.Parent)
                p.Expanded = true;
            updateRows();
            int index = rows.IndexOf(item);
            if (index < 0)
                return;
            // AutoScrollPosition is negative while scrolled but is set with positive values.
            // Example: rowHeight 20, index 10, no scroll, client height 100: y is 200, and 220
            // exceeds 100, so the view scrolls to 120 and the row sits at the bottom.
            int top = -AutoScrollPosition.Y, y = index * rowHeight;
            if (y < top)
                AutoScrollPosition = new Point(-AutoScrollPosition.X, y);
            else if (y + rowHeight > top + ClientSize.Height)
                AutoScrollPosition = new Point(-AutoScrollPosition.X, y + rowHeight - ClientSize.Height);
            Invalidate();
        }

        private Item add(object node, Item parent)
        {
            // A child of a hidden root at level -1 gets level 0.
            var item = new Item { Node = node, Parent = parent, Level = parent == null ? 0 : parent.Level + 1 };
            if (node != null)
                items[node] = item;
            return item;
        }

        /// <summary>
        /// Item or the first one below it that holds node, loading children (collapsed) on the way.
        /// </summary>
        private Item find(Item item, object node)
        {
            if (Equals(item.Node, node))
                return item;
            if (item.Children == null)
            {
                // expand marks the item as expanded, so it is reset here to keep searching from
                // opening nodes. EnsureVisible then opens only the found node's ancestors.
                expand(item);
                item.Expanded = false;
            }
            // Depth first: the first match in child order wins.
            foreach (var child in item.Children)
                if (find(child, node) is Item found)
                    return found;
            return null;
        }

        private void expand(Item item, bool recursive = false)
        {
            // Children are asked for once per Item; later expands reuse the list until Build
            // replaces the items.
            if (item.Children == null)
            {
                var args = new NodeChildrenNeededEventArgs(item.Node);
                NodeChildrenNeeded?.Invoke(this, args);
                // The list is created even without a handler, which records that the children were
                // asked for.
                item.Children = new List<Item>();
                if (args.Children != null)
                    foreach (var child in args.Children)
                        item.Children.Add(add(child, item));
            }
            item.Expanded = true;
            if (recursive)
                foreach (var child in item.Children)
                    expand(child, true);
        }

        private NodeContent contentOf(Item item)
        {
            if (item.Content == null)
            {
                var args = new ContentNodeEventArgs(item.Node);
                NodeContentNeeded?.Invoke(this, args);
                // Fallback order: the handler's Result, then a BaseNode's content, then the node
                // as NodeContent, then its text with no images.
                item.Content = args.Result ?? (item.Node as BaseNode)?.Content ?? item.Node as NodeContent
                    ?? new NodeContent(item.Node?.ToString() ?? string.Empty, (Image[])null);
            }
            return item.Content;
        }

        private void updateRows()
        {
            // The list is rebuilt whole, so the cost grows with the number of open rows, not with
            // loaded nodes.
            rows.Clear();
            if (root != null)
            {
                if (showRootNode)
                    addRows(root);
                else if (root.Children != null)
                    foreach (var child in root.Children)
                        addRows(child);
            }
            // Only the height is set, so the row count alone sets the vertical scroll range.
            AutoScrollMinSize = new Size(0, rows.Count * rowHeight);
            Invalidate();
        }

        private void addRows(Item item)
        {
            rows.Add(item);
            // Children of a collapsed item stay loaded but get no rows.
            if (item.Expanded && item.Children != null)
                foreach (var child in item.Children)
                    addRows(child);
        }

        private void setSelected(Item item)
        {
            // Choosing the selected item again raises no events. Otherwise the old node reports
            // false and the new one reports true.
            if (item == selected)
                return;
            var old = selected;
            selected = item;
            Invalidate();
            if (old != null)
                NodeSelectedStateChanged?.Invoke(this, new NodeSelectedStateChangedEventArgs(old.Node, false));
            if (item != null)
                NodeSelectedStateChanged?.Invoke(this, new NodeSelectedStateChangedEventArgs(item.Node, true));
        }

        private Item itemAt(int y)
        {
            // Example: scrolled down 40 pixels (Y is -40), mouse at 25, rows 20 high: (25 + 40) /
            // 20 gives row 3.
            int index = (y - AutoScrollPosition.Y) / rowHeight;
            return index >= 0 && index < rows.Count ? rows[index] : null;
        }

        /// <summary>
        /// A node whose children were not yet asked for counts as expandable, so it shows a box
        /// until its children turn out to be none.
        /// </summary>
        private bool canExpand(Item item) => item.Children == null || item.Children.Count > 0;

        /// <summary>
        /// Example with the root shown: the root at level 0 starts at 18 and its child at 34, each
        /// with its expand box in the 16 pixels before.
        /// </summary>
        private int left(Item item) => AutoScrollPosition.X + 2 + (item.Level - (showRootNode ? 0 : 1) + 1) * Indent;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int h = rowHeight;
            // Starts at the first row the clip rectangle reaches and stops past its bottom, so
            // content is asked for only for painted rows.
            int first = Math.Max(0, (e.ClipRectangle.Top - AutoScrollPosition.Y) / h);
            for (int i = first; i < rows.Count; i++)
            {
                int y = AutoScrollPosition.Y + i * h;
                if (y > e.ClipRectangle.Bottom)
                    break;
                var item = rows[i];
                var content = contentOf(item);
                int x = left(item);
                if (canExpand(item))
                {
                    // An 8-pixel box centred in the row. The horizontal stroke is always drawn;
                    // the vertical one turns it into a plus while collapsed.
                    var box = new Rectangle(x - Indent + 4, y + h / 2 - 4, 8, 8);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
                    e.Graphics.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                    if (!item.Expanded)
                        e.Graphics.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                }
                // A content with an Images array never uses the ImageList, even when the array is
                // empty; null entries are skipped.
                if (content.Images != null)
                    foreach (var image in content.Images)
                    {
                        if (image == null)
                            continue;
                        e.Graphics.DrawImage(image, x, y + (h - image.Height) / 2, image.Width, image.Height);
                        x += image.Width + 2;
                    }
                else if (ImageList != null && content.ImageIndex >= 0 && content.ImageIndex < ImageList.Images.Count)
                {
                    ImageList.Draw(e.Graphics, x, y + (h - ImageList.ImageSize.Height) / 2, content.ImageIndex);
                    x += ImageList.ImageSize.Width + 2;
                }
                var size = TextRenderer.MeasureText(e.Graphics, content.Text ?? string.Empty, Font);
                var textBounds = new Rectangle(x, y, size.Width + 2, h);
                // A BaseNode's own colour wins over the tree's ForeColor unless it is empty.
                var fore = item.Node is BaseNode node && !node.ForeColor.IsEmpty ? node.ForeColor : ForeColor;
                if (item == selected)
                {
                    // Only the text area is highlighted. With the default colour an unfocused tree
                    // shows ControlLight; a custom colour is used in both states.
                    using (var brush = new SolidBrush(Focused || selectionColor != SystemColors.Highlight ? selectionColor : SystemColors.ControlLight))
                        e.Graphics.FillRectangle(brush, textBounds);
                    // The text colour switches only for the default highlight while focused, where
                    // highlight text is known to contrast.
                    if (selectionColor == SystemColors.Highlight && Focused)
                        fore = SystemColors.HighlightText;
                }
                TextRenderer.DrawText(e.Graphics, content.Text, Font, textBounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus is taken on each click so the tree gets the navigation keys.
            Focus();
            var item = itemAt(e.Y);
            if (item == null)
                return;
            int x = left(item);
            // A left click in the Indent column just before the content toggles the node; any
            // other click on a row selects it.
            if (e.Button == MouseButtons.Left && e.X < x && e.X >= x - Indent && canExpand(item))
                toggle(item);
            else
                setSelected(item);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var item = itemAt(e.Y);
            // Clicks left of the content are ignored, because there the mouse down already toggled
            // the node.
            if (item == null || e.X < left(item))
                return;
            var args = new NodeEventArgs(item.Node);
            NodeDoubleClicked?.Invoke(this, args);
            // A handler sets Handled to stop the double click from also expanding or collapsing
            // the node.
            if (!args.Handled && canExpand(item))
                toggle(item);
        }

        private void toggle(Item item)
        {
            if (item.Expanded)
                item.Expanded = false;
            else
                expand(item);
            updateRows();
        }

        /// <summary>
        /// These keys are taken as input so they move through the rows instead of moving the focus
        /// between controls.
        /// </summary>
        protected override bool IsInputKey(Keys keyData) =>
            (keyData & Keys.KeyCode) is Keys.Up or Keys.Down or Keys.Left or Keys.Right or Keys.Home or Keys.End || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Without a selection index is -1, so both Up and Down select the first row.
            int index = selected == null ? -1 : rows.IndexOf(selected);
            switch (e.KeyCode)
            {
                case Keys.Up: index = Math.Max(0, index - 1); break;
                case Keys.Down: index = Math.Min(rows.Count - 1, index + 1); break;
                case Keys.Home: index = 0; break;
                case Keys.End: index = rows.Count - 1; break;
                case Keys.Right:
                    // Right only expands; the selection stays where it is.
                    if (selected != null && !selected.Expanded && canExpand(selected))
                        toggle(selected);
                    return;
                case Keys.Left:
                    // Left collapses an open node, else moves to its parent if the parent has a
                    // row (a hidden root has none).
                    if (selected != null && selected.Expanded)
                        toggle(selected);
                    else if (selected?.Parent != null && rows.Contains(selected.Parent))
                        index = rows.IndexOf(selected.Parent);
                    break;
                case Keys.Enter:
                    if (selected != null)
                        NodeDoubleClicked?.Invoke(this, new NodeEventArgs(selected.Node));
                    return;
                default:
                    return;
            }
            // With no rows, Down and End give -1 and nothing is selected.
            if (index >= 0 && index < rows.Count)
            {
                setSelected(rows[index]);
                EnsureVisible(rows[index].Node);
            }
            // Only navigation keys get here; Right and Enter returned before and are not marked
            // handled.
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!EnableOnDemandToolTip)
                return;
            var item = itemAt(e.Y);
            if (item == toolTipItem)
                return;
            toolTipItem = item;
            var tip = item == null ? null : contentOf(item).ToolTip;
            // A node's text is used as a tip only when its content has no tip of its own.
            if (tip == null && ShowToolTips && item != null)
                tip = new ToolTipInfo(contentOf(item).Text, null, ToolTipIcon.None);
            // A tip with neither text nor title is hidden instead of shown empty.
            if (tip == null || string.IsNullOrEmpty(tip.Text) && string.IsNullOrEmpty(tip.Title))
            {
                toolTip.Hide(this);
                return;
            }
            toolTip.ToolTipTitle = tip.Title ?? string.Empty;
            toolTip.ToolTipIcon = tip.Icon;
            // The setting is multiplied by 1000 because Show takes the duration in milliseconds,
            // so a setting of 5 shows the tip for 5000 ms.
            toolTip.Show(string.IsNullOrEmpty(tip.Text) ? tip.Title : tip.Text, this, e.X + 12, e.Y + 16, Properties.Settings.Default.ToolTipDelay * 1000);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Forgets the row so the tip shows again when the mouse comes back to the same row.
            toolTipItem = null;
            toolTip.Hide(this);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Repaints because the selection colours depend on whether the tree has the focus.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // The tree owns its ToolTip and disposes of it with itself.
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
