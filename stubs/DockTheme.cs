// Stand-in for a DockPanelSuite theme (the served DockPanelSuite package holds none, and a DockPanel
// needs one): plain tab strips, captions, splitters and dock indicators drawn with system colours.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Stubs
{
    public sealed class DockTheme : ThemeBase
    {
        public DockTheme()
        {
            Skin = new DockPanelSkin();
            ColorPalette = new DockPanelColorPalette(new Palette());
            PaintingService = new Painting();
            ImageService = new Images();
            var f = new Factory();
            Extender.DockPaneStripFactory = f;
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneSplitterControlFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockWindowFactory = f;
            Extender.DockIndicatorFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
        }

        private sealed class Palette : IPaletteFactory
        {
            /// <summary>
            /// Only these palette entries are set here, whereas the library's own palette factories
            /// fill every entry from their theme's colour scheme.
            /// </summary>
            public void Initialize(DockPanelColorPalette p)
            {
                p.MainWindowActive.Background = SystemColors.AppWorkspace;
                p.ToolWindowCaptionActive.Background = SystemColors.ActiveCaption;
                p.ToolWindowCaptionActive.Text = SystemColors.ActiveCaptionText;
                p.ToolWindowCaptionInactive.Background = SystemColors.InactiveCaption;
                p.ToolWindowCaptionInactive.Text = SystemColors.InactiveCaptionText;
                p.ToolWindowBorder = p.ToolWindowSeparator = SystemColors.ControlDark;
                p.DockTarget.Background = SystemColors.Control;
                p.DockTarget.Border = SystemColors.ControlDark;
            }
        }

        private sealed class Painting : IPaintingService
        {
            /// <summary>
            /// A new pen or brush is made on every call and CleanUp frees nothing, whereas the
            /// library's painting service keeps them by colour and disposes of them in CleanUp.
            /// </summary>
            public Pen GetPen(Color color, int thickness) => new Pen(color, thickness);
            public SolidBrush GetBrush(Color color) => new SolidBrush(color);
            public void CleanUp() { }
        }

        private sealed class Factory : DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IAutoHideStripFactory,
            DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
            DockPanelExtender.IDockWindowFactory, DockPanelExtender.IDockIndicatorFactory,
            DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new Strip(pane);
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new AutoHideStrip(panel);
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new AutoHideWindow(panel);
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new Caption(pane);
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
            public SplitterBase CreateSplitterControl(ISplitterHost host) => new SplitterBase();
            public DockWindow CreateDockWindow(DockPanel panel, DockState state) => new Window(panel, state);
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) => new DockPanel.DockDragHandler.DockIndicator(handler);
            public DockOutlineBase CreateDockOutline() => new Outline();
            /// <summary>
            /// The theme argument is ignored here and in CreatePanelIndicator, whereas the
            /// library's themed indicators draw the pictures the theme supplies.
            /// </summary>
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new PaneIndicator();
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => new PanelIndicator(style);
        }

        private sealed class Window : DockWindow
        {
            public Window(DockPanel panel, DockState state) : base(panel, state) { }
        }

        private sealed class AutoHideWindow : DockPanel.AutoHideWindowControl
        {
            public AutoHideWindow(DockPanel panel) : base(panel) { }
        }

        /// <summary>The tabs of a pane: one box per content, the active one highlighted.</summary>
        private sealed class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                Font = SystemFonts.MenuFont;
            }

            protected override int MeasureHeight() => Font.Height + 8;

            /// <summary>Tabs added, removed or renamed, or another one active: drawn again.</summary>
            protected override void OnRefreshChanges() => Invalidate();

            // A middle click closes its tab on the release. Closed on the press (as the base
            // does), the last document takes its pane and this strip away under the held button;
            // Mono then drops the release and keeps the middle button down, so no later click is
            // a plain left click and menus and tool bars stop reacting.
            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Middle)
                    base.OnMouseDown(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Button == MouseButtons.Middle)
                    TryCloseTab(HitTest());
            }

            /// <summary>
            /// The empty body never brings a tab into view. Tabs beyond the strip's width stay
            /// hidden, whereas the library's strips move or scroll the active tab into the visible
            /// range.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point))
                        return i;
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
                path.AddRectangle(DockPane.RectangleToScreen(DockPane.DisplayingRectangle));
                return path;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 2;
                foreach (Tab t in Tabs)
                {
                    int w = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? string.Empty, Font).Width + 12;
                    if (t == tab)
                        return new Rectangle(x, 2, w, Height - 2);
                    x += w;
                }
                return Rectangle.Empty;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (Tab t in Tabs)
                {
                    var r = GetTabBounds(t);
                    bool active = t.Content == DockPane.ActiveContent;
                    if (active)
                        e.Graphics.FillRectangle(SystemBrushes.Window, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(e.Graphics, t.Content.DockHandler.TabText, Font, r, SystemColors.ControlText);
                }
            }
        }

        /// <summary>The tabs of auto-hidden contents, one row along each edge of the panel.</summary>
        private sealed class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                Font = SystemFonts.MenuFont;
            }

            protected override int MeasureHeight() => Font.Height + 6;

            /// <summary>Mono clips no child control to a region, so the strip, which spans the whole
            /// panel, stays behind the dock windows and shows only at the free edges.</summary>
            protected override void OnLayout(LayoutEventArgs e)
            {
                base.OnLayout(e);
                SendToBack();
            }

            private Rectangle Edge(DockState state)
            {
                int h = MeasureHeight();
                switch (state)
                {
                    case DockState.DockLeftAutoHide: return new Rectangle(0, h, h, Height - 2 * h);
                    case DockState.DockRightAutoHide: return new Rectangle(Width - h, h, h, Height - 2 * h);
                    case DockState.DockTopAutoHide: return new Rectangle(h, 0, Width - 2 * h, h);
                    default: return new Rectangle(h, Height - h, Width - 2 * h, h);
                }
            }

            /// <summary>Each auto-hidden tab with its bounds, edge by edge.</summary>
            private IEnumerable<KeyValuePair<Tab, Rectangle>> AllTabs()
            {
                foreach (var state in new[] { DockState.DockLeftAutoHide, DockState.DockRightAutoHide, DockState.DockTopAutoHide, DockState.DockBottomAutoHide })
                {
                    var edge = Edge(state);
                    bool vertical = state == DockState.DockLeftAutoHide || state == DockState.DockRightAutoHide;
                    int pos = 0;
                    foreach (Pane pane in GetPanes(state))
                        foreach (Tab t in pane.AutoHideTabs)
                        {
                            int len = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? string.Empty, Font).Width + 12;
                            yield return new KeyValuePair<Tab, Rectangle>(t, vertical ? new Rectangle(edge.X, edge.Y + pos, edge.Width, len) : new Rectangle(edge.X + pos, edge.Y, len, edge.Height));
                            pos += len;
                        }
                }
            }

            protected override Rectangle GetTabBounds(Tab tab) => AllTabs().FirstOrDefault(t => t.Key == tab).Value;

            protected override IDockContent HitTest(Point point) => AllTabs().FirstOrDefault(t => t.Value.Contains(point)).Key?.Content;

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (var t in AllTabs())
                {
                    var r = t.Value;
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    var state = e.Graphics.Save();
                    if (r.Height > r.Width)
                    {
                        // Vertical tabs: the text runs top down.
                        e.Graphics.TranslateTransform(r.Right, r.Top);
                        e.Graphics.RotateTransform(90);
                        r = new Rectangle(0, 0, r.Height, r.Width);
                    }
                    TextRenderer.DrawText(e.Graphics, t.Key.Content.DockHandler.TabText, Font, r, SystemColors.ControlText);
                    e.Graphics.Restore(state);
                }
            }
        }

        /// <summary>A tool window's title bar.</summary>
        private sealed class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                Font = SystemFonts.MenuFont;
            }

            protected override int MeasureHeight() => Font.Height + 6;

            protected override void OnRefreshChanges() => Invalidate();

            protected override void OnPaint(PaintEventArgs e)
            {
                var palette = DockPane.IsActivated ? DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionActive : DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionInactive;
                e.Graphics.Clear(palette.Background);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, palette.Text, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        /// <summary>No outline is drawn while a window is dragged; the indicators show the target.</summary>
        private sealed class Outline : DockOutlineBase
        {
            protected override void OnShow() { }
            protected override void OnClose() { }
        }

        /// <summary>One docking target at an edge of the panel.</summary>
        private sealed class PanelIndicator : Label, DockPanel.IPanelIndicator
        {
            private readonly DockStyle style;

            public PanelIndicator(DockStyle style)
            {
                this.style = style;
                Size = new Size(24, 24);
                BorderStyle = BorderStyle.FixedSingle;
                BackColor = SystemColors.Highlight;
            }

            public DockStyle Status { get; set; }

            public DockStyle HitTest(Point pt) => Visible && ClientRectangle.Contains(PointToClient(pt)) ? style : DockStyle.None;
        }

        /// <summary>The cross of five docking targets over a pane.</summary>
        private sealed class PaneIndicator : Control, DockPanel.IPaneIndicator
        {
            private static readonly GraphicsPath Shape = new GraphicsPath();

            static PaneIndicator()
            {
                Shape.AddRectangle(new Rectangle(0, 0, 72, 72));
            }

            public PaneIndicator()
            {
                Size = new Size(72, 72);
                BackColor = SystemColors.Control;
            }

            public GraphicsPath DisplayingGraphicsPath => Shape;

            public DockStyle Status { get; set; }

            public DockStyle HitTest(Point pt)
            {
                if (!Visible)
                    return DockStyle.None;
                var p = PointToClient(pt);
                int col = p.X / 24, row = p.Y / 24;
                if (row == 1 && col == 0) return DockStyle.Left;
                if (row == 1 && col == 2) return DockStyle.Right;
                if (row == 0 && col == 1) return DockStyle.Top;
                if (row == 2 && col == 1) return DockStyle.Bottom;
                if (row == 1 && col == 1) return DockStyle.Fill;
                return DockStyle.None;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                foreach (var cell in new[] { new Point(0, 1), new Point(2, 1), new Point(1, 0), new Point(1, 2), new Point(1, 1) })
                {
                    // Each target is a plain filled square, where the library draws the theme's
                    // indicator pictures. The cells match HitTest's 24-pixel grid: cell (2,1)
                    // fills 50..70 × 26..46.
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, cell.X * 24 + 2, cell.Y * 24 + 2, 20, 20);
                }
            }
        }

        /// <summary>The pane buttons and indicator pictures: plain blank bitmaps.</summary>
        private sealed class Images : IImageService
        {
            private static readonly Bitmap Blank = new Bitmap(16, 16);
            public Bitmap Dockindicator_PaneDiamond => Blank;
            public Bitmap Dockindicator_PaneDiamond_Fill => Blank;
            public Bitmap Dockindicator_PaneDiamond_Hotspot => Blank;
            public Bitmap DockIndicator_PaneDiamond_HotspotIndex => Blank;
            public Image DockIndicator_PanelBottom => Blank;
            public Image DockIndicator_PanelFill => Blank;
            public Image DockIndicator_PanelLeft => Blank;
            public Image DockIndicator_PanelRight => Blank;
            public Image DockIndicator_PanelTop => Blank;
            public Bitmap DockPane_Close => Blank;
            public Bitmap DockPane_List => Blank;
            public Bitmap DockPane_Dock => Blank;
            public Bitmap DockPaneActive_AutoHide => Blank;
            public Bitmap DockPane_Option => Blank;
            public Bitmap DockPane_OptionOverflow => Blank;
            public Bitmap DockPaneActive_Close => Blank;
            public Bitmap DockPaneActive_Dock => Blank;
            public Bitmap DockPaneActive_Option => Blank;
            public Bitmap DockPaneHover_Close => Blank;
            public Bitmap DockPaneHover_List => Blank;
            public Bitmap DockPaneHover_Dock => Blank;
            public Bitmap DockPaneActiveHover_AutoHide => Blank;
            public Bitmap DockPaneHover_Option => Blank;
            public Bitmap DockPaneHover_OptionOverflow => Blank;
            public Bitmap DockPanePress_Close => Blank;
            public Bitmap DockPanePress_List => Blank;
            public Bitmap DockPanePress_Dock => Blank;
            public Bitmap DockPanePress_AutoHide => Blank;
            public Bitmap DockPanePress_Option => Blank;
            public Bitmap DockPanePress_OptionOverflow => Blank;
            public Bitmap DockPaneActiveHover_Close => Blank;
            public Bitmap DockPaneActiveHover_Dock => Blank;
            public Bitmap DockPaneActiveHover_Option => Blank;
            public Image TabActive_Close => Blank;
            public Image TabInactive_Close => Blank;
            public Image TabLostFocus_Close => Blank;
            public Image TabHoverActive_Close => Blank;
            public Image TabHoverInactive_Close => Blank;
            public Image TabHoverLostFocus_Close => Blank;
            public Image TabPressActive_Close => Blank;
            public Image TabPressInactive_Close => Blank;
            public Image TabPressLostFocus_Close => Blank;
        }
    }
}
