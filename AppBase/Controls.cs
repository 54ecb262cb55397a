using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// The numeric up-down of the screens (decimal or hexadecimal entry).
    /// </summary>
    public class ExNumericUpDown : NumericUpDown
    {
    }

    /// <summary>
    /// An entry of an <see cref="ExComboBox"/>: a text with an image.
    /// </summary>
    public sealed class ImageItem
    {
        public ImageItem(object item, Image image)
        {
            Item = item;
            Image = image;
        }

        public object Item { get; }

        public Image Image { get; }

        public override string ToString() => Item?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// A drop-down list that draws the image of <see cref="ImageItem"/> entries before their
    /// text.
    /// </summary>
    public class ExComboBox : ComboBox
    {
        public ExComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                var item = Items[e.Index];
                var bounds = e.Bounds;
                if (item is ImageItem ii && ii.Image != null)
                {
                    e.Graphics.DrawImage(ii.Image, bounds.Left + 1, bounds.Top + (bounds.Height - ii.Image.Height) / 2);
                    bounds = new Rectangle(bounds.Left + ii.Image.Width + 4, bounds.Top, bounds.Width - ii.Image.Width - 4, bounds.Height);
                }
                TextRenderer.DrawText(e.Graphics, GetItemText(item), e.Font, bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    /// <summary>
    /// An owner-drawn list box (derived lists draw their items in OnDrawItem, others leave it to
    /// DrawItem handlers with <see cref="HasExternalDrawMethod"/>) whose right mouse button
    /// selects the item under it (unless <see cref="RightMouseButtonSelection"/> is off) and which
    /// can sort its items again.
    /// </summary>
    public class ExListBox : ListBox
    {
        public ExListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public bool RightMouseButtonSelection { get; set; } = true;

        /// <summary>
        /// A list box keeps its selection shown without the focus; kept for the designers that set it.
        /// </summary>
        public bool HideSelection { get; set; }

        /// <summary>
        /// True leaves drawing the items to the DrawItem handlers.
        /// </summary>
        public bool HasExternalDrawMethod { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (!HasExternalDrawMethod && e.Index >= 0 && e.Index < Items.Count)
            {
                e.DrawBackground();
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                e.DrawFocusRectangle();
            }
            base.OnDrawItem(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && RightMouseButtonSelection)
            {
                int index = IndexFromPoint(e.Location);
                if (index >= 0 && !GetSelected(index))
                {
                    if (SelectionMode != SelectionMode.One)
                        ClearSelected();
                    SetSelected(index, true);
                }
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Sorts the items again, e.g. after an item's text changed.
        /// </summary>
        public void reSort()
        {
            if (Sorted)
                Sort();
        }
    }

    /// <summary>
    /// A details list view with full-row selection.
    /// </summary>
    public class ExListView : ListView
    {
        public ExListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
        }
    }

    /// <summary>
    /// A label that draws its text with word wrap, aligned by <see cref="Alignment"/>.
    /// </summary>
    public class ExLabel : Label
    {
        private StringAlignment alignment = StringAlignment.Near;

        public StringAlignment Alignment
        {
            get => alignment;
            set
            {
                alignment = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Alignment = alignment, Trimming = StringTrimming.EllipsisWord })
                e.Graphics.DrawString(Text, Font, brush, new RectangleF(Padding.Left, Padding.Top, ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical), format);
        }
    }

    /// <summary>
    /// A link label whose links are set by the text they cover.
    /// </summary>
    public class ExLinkLabel : LinkLabel
    {
        /// <summary>
        /// The text of a payment link in a label.
        /// </summary>
        public const string PayPalLink = "PayPal";

        /// <summary>
        /// The label's text; setting it, even to the same text, removes the links of the text before.
        /// </summary>
        public override string Text
        {
            get => base.Text;
            set
            {
                Links.Clear();
                base.Text = value;
            }
        }

        /// <summary>
        /// Makes the first occurrence of linkText in the label a link whose Tag is target. Nothing
        /// happens when the text holds no such part.
        /// </summary>
        public void setLink(string linkText, object target, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(linkText) || string.IsNullOrEmpty(Text))
                return;
            int start = Text.IndexOf(linkText, comparison);
            if (start < 0)
                return;
            var link = Links.Add(start, linkText.Length);
            link.Tag = target;
        }
    }

    /// <summary>
    /// A rich text box that shows data as a hex dump.
    /// </summary>
    public class ExRichTextbox : RichTextBox
    {
        /// <summary>
        /// Appends text in the given colour at the end and scrolls to it.
        /// </summary>
        public void AppendText(string text, Color color)
        {
            SelectionStart = TextLength;
            SelectionLength = 0;
            SelectionColor = color;
            AppendText(text);
            SelectionColor = ForeColor;
            ScrollToCaret();
        }

        /// <summary>
        /// Shows data as lines of bytesPerLine bytes: address, hex bytes, ASCII.
        /// </summary>
        public void setHexData(ulong address, byte[] data, int bytesPerLine)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; i += bytesPerLine)
            {
                sb.AppendFormat("{0:X8}  ", address + (ulong)i);
                var ascii = new System.Text.StringBuilder();
                for (int j = 0; j < bytesPerLine; j++)
                {
                    if (i + j < data.Length)
                    {
                        byte b = data[i + j];
                        sb.AppendFormat("{0:X2} ", b);
                        ascii.Append(b >= 0x20 && b < 0x7F ? (char)b : '.');
                    }
                    else
                        sb.Append("   ");
                }
                sb.Append(' ').Append(ascii).AppendLine();
            }
            Text = sb.ToString();
        }
    }

    /// <summary>
    /// A property grid that is told the name of the shown object and draws values in
    /// <see cref="ViewForeColor"/>.
    /// </summary>
    public class ExPropertyGrid : PropertyGrid
    {
        public Color ViewForeColor
        {
            get => base.ViewForeColor;
            set => base.ViewForeColor = value;
        }

        /// <summary>
        /// The name of the shown object, e.g. its type or node name.
        /// </summary>
        public string ObjectName { get; private set; }

        /// <summary>
        /// Names the shown object (its accessible name); extra is an image or value list of the
        /// caller's that the grid does not show.
        /// </summary>
        public void setObjectName(string name, object extra = null)
        {
            ObjectName = name;
            AccessibleName = name;
        }
    }

    /// <summary>
    /// A tab control with coloured tab texts (when owner-drawn) and a context menu of its own
    /// for the tab headers.
    /// </summary>
    public class ExTabControl : TabControl
    {
        private Color tabForeColor = SystemColors.ControlText;

        /// <summary>
        /// True draws the tab headers here, in <see cref="TabForeColor"/>.
        /// </summary>
        public bool OwnerDraw
        {
            get => DrawMode == TabDrawMode.OwnerDrawFixed;
            set => DrawMode = value ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
        }

        public Color TabForeColor
        {
            get => tabForeColor;
            set
            {
                tabForeColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Shown on a right click on a tab header.
        /// </summary>
        public ContextMenuStrip HeaderContextMenuStrip { get; set; }

        /// <summary>
        /// The index of page among the pages of type T, or -1.
        /// </summary>
        public int getPageIndex<T>(TabPage page) where T : TabPage
        {
            int index = 0;
            foreach (TabPage p in TabPages)
            {
                if (p == page)
                    return p is T ? index : -1;
                if (p is T)
                    index++;
            }
            return -1;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right || HeaderContextMenuStrip == null)
                return;
            for (int i = 0; i < TabCount; i++)
                if (GetTabRect(i).Contains(e.Location))
                {
                    SelectedIndex = i;
                    HeaderContextMenuStrip.Show(this, e.Location);
                    break;
                }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.Graphics.FillRectangle(e.Index == SelectedIndex ? SystemBrushes.Window : SystemBrushes.Control, e.Bounds);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, tabForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            base.OnDrawItem(e);
        }
    }

    /// <summary>
    /// A tool strip that takes a click on an inactive window as a click on its item.
    /// </summary>
    public class ExToolStrip : ToolStrip
    {
        private const int WM_MOUSEACTIVATE = 0x21;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_MOUSEACTIVATE && m.Result == (IntPtr)MA_ACTIVATEANDEAT)
                m.Result = (IntPtr)MA_ACTIVATE;
        }
    }

    /// <summary>
    /// A context menu strip.
    /// </summary>
    public class ExContextMenuStrip : ContextMenuStrip
    {
        public ExContextMenuStrip()
        {
        }

        public ExContextMenuStrip(System.ComponentModel.IContainer container) : base(container)
        {
        }
    }

    /// <summary>
    /// The nodes whose check state changed.
    /// </summary>
    public sealed class TreeNodesEventArgs : EventArgs
    {
        public TreeNodesEventArgs(List<TreeNode> nodes)
        {
            Nodes = nodes;
        }

        public List<TreeNode> Nodes { get; }
    }

    /// <summary>
    /// A tree with three-state check boxes drawn as state images: 2 unchecked, 3 checked,
    /// 4 partly checked. Clicking a box sets the node and all below it; the parents follow.
    /// </summary>
    public class ExTreeViewChecked : TreeView
    {
        public const int Unchecked = 2, Checked = 3, Mixed = 4;

        /// <summary>
        /// Raised with all nodes whose state a click changed.
        /// </summary>
        public event EventHandler<TreeNodesEventArgs> CheckedChanged;

        public ExTreeViewChecked()
        {
            var states = new ImageList { ImageSize = new Size(16, 16) };
            for (int i = 0; i < 5; i++)
            {
                var bmp = new Bitmap(16, 16);
                using (var g = Graphics.FromImage(bmp))
                {
                    if (i == Unchecked || i == Checked || i == Mixed)
                        CheckBoxRenderer.DrawCheckBox(g, new Point(1, 1),
                            i == Checked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal :
                            i == Mixed ? System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal :
                            System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                }
                states.Images.Add(bmp);
            }
            StateImageList = states;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            // The state image sits left of the node's bounds.
            if (e.Button == MouseButtons.Left && e.X < e.Node.Bounds.Left - (ImageList != null ? ImageList.ImageSize.Width : 0) && e.X >= e.Node.Bounds.Left - 40)
                toggle(e.Node);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Space && SelectedNode != null)
                toggle(SelectedNode);
        }

        private void toggle(TreeNode node)
        {
            var changed = new List<TreeNode>();
            setState(node, node.StateImageIndex == Checked ? Unchecked : Checked, changed);
            for (var p = node.Parent; p != null; p = p.Parent)
                p.StateImageIndex = stateOf(p);
            CheckedChanged?.Invoke(this, new TreeNodesEventArgs(changed));
        }

        private static void setState(TreeNode node, int state, List<TreeNode> changed)
        {
            if (node.StateImageIndex != state)
                changed.Add(node);
            node.StateImageIndex = state;
            foreach (TreeNode child in node.Nodes)
                setState(child, state, changed);
        }

        private static int stateOf(TreeNode parent)
        {
            int state = -1;
            foreach (TreeNode child in parent.Nodes)
            {
                int s = child.StateImageIndex == Mixed ? Mixed : child.StateImageIndex == Checked ? Checked : Unchecked;
                state = state < 0 ? s : state == s ? s : Mixed;
            }
            return state < 0 ? parent.StateImageIndex : state;
        }

        /// <summary>
        /// Sets each parent's state from its children after nodes were added.
        /// </summary>
        public void updateTreeCheckedStates()
        {
            foreach (TreeNode node in Nodes)
                update(node);
        }

        private static void update(TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
                update(child);
            if (node.Nodes.Count > 0)
                node.StateImageIndex = stateOf(node);
            else if (node.StateImageIndex != Checked)
                node.StateImageIndex = Unchecked;
        }
    }

    /// <summary>
    /// A message box with a long text of details below the message, e.g. a list of skipped items.
    /// </summary>
    public class ExMessageBox : DialogForm
    {
        public ExMessageBox(string title, string message, string details, bool wordWrap) : base(ButtonsType.OK)
        {
            Text = title;
            HeaderText = message;
            HeaderImage = SystemIcons.Information.ToBitmap();
            var box = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = wordWrap, Dock = DockStyle.Fill, Text = details };
            Controls.Add(box);
            Controls.SetChildIndex(box, 0);
            ClientSize = new Size(480, 320);
            MaximizeBox = true;
        }
    }
}
