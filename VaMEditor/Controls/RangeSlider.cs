using System;
using System.Drawing;
using System.Windows.Forms;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// What the user may move with a range slider: the window along the time axis (X), the value
    /// axis (Y), and the window width (Zoom).
    /// </summary>
    [Flags]
    public enum PanType
    {
        None = 0,
        X = 1,
        Y = 2,
        Zoom = 4,
    }

    /// <summary>
    /// The window a range slider shows: MinRange to MaxRange, Range wide.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(double minRange, double maxRange)
        {
            MinRange = minRange;
            MaxRange = maxRange;
        }

        public double MinRange { get; }
        public double MaxRange { get; }
        public double Range => MaxRange - MinRange;
    }

    /// <summary>
    /// A horizontal bar over a whole range (e.g. the recorded seconds) with a window on it. Dragging
    /// the window pans it, dragging its edges zooms it, as AllowedPan permits.
    /// </summary>
    public class RangeSlider : Control
    {
        const int EdgeGrip = 4;
        double mMinimum, mMaximum = 1, mRangeMin, mRangeMax = 1;
        // Drag state: which part is held (-1 left edge, 0 window, 1 right edge), where it started.
        int mDragPart;
        int mDragX = -1;
        double mDragMin, mDragMax;

        public RangeSlider()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>Raised when the window moves: while dragging if ValueChangedEventLive, else on release.</summary>
        public event EventHandler<ValueEventArgs> ValueChanged;

        public PanType AllowedPan { get; set; } = PanType.X | PanType.Y | PanType.Zoom;
        public bool ValueChangedEventLive { get; set; }
        /// <summary>The narrowest window.</summary>
        public double MinWidth { get; set; }

        /// <summary>
        /// Sets the whole range (minimum..maximum) and the window in it (rangeMin..rangeMax).
        /// Raises no event.
        /// </summary>
        public void setRanges(double minimum, double maximum, double rangeMin, double rangeMax)
        {
            mMinimum = minimum;
            mMaximum = Math.Max(minimum, maximum);
            mRangeMin = Math.Max(mMinimum, rangeMin);
            mRangeMax = Math.Min(mMaximum, Math.Max(mRangeMin, rangeMax));
            Invalidate();
        }

        int toPixel(double value)
        {
            double span = mMaximum - mMinimum;
            return span <= 0 ? 0 : (int)Math.Round((value - mMinimum) / span * (ClientSize.Width - 1));
        }

        double toValue(int dx)
        {
            int width = Math.Max(1, ClientSize.Width - 1);
            return dx * (mMaximum - mMinimum) / width;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, r);
            int x0 = toPixel(mRangeMin), x1 = Math.Max(x0 + 2, toPixel(mRangeMax));
            Rectangle window = new Rectangle(x0, 1, x1 - x0, r.Height - 3);
            e.Graphics.FillRectangle((AllowedPan & PanType.X) != 0 ? SystemBrushes.Highlight : SystemBrushes.ControlDark, window);
            e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, window);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            int x0 = toPixel(mRangeMin), x1 = toPixel(mRangeMax);
            if ((AllowedPan & PanType.Zoom) != 0 && Math.Abs(e.X - x0) <= EdgeGrip)
                mDragPart = -1;
            else if ((AllowedPan & PanType.Zoom) != 0 && Math.Abs(e.X - x1) <= EdgeGrip)
                mDragPart = 1;
            else if ((AllowedPan & PanType.X) != 0 && e.X > x0 && e.X < x1)
                mDragPart = 0;
            else
                return;
            mDragX = e.X;
            mDragMin = mRangeMin;
            mDragMax = mRangeMax;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mDragX < 0)
            {
                int x0 = toPixel(mRangeMin), x1 = toPixel(mRangeMax);
                bool edge = (AllowedPan & PanType.Zoom) != 0 && (Math.Abs(e.X - x0) <= EdgeGrip || Math.Abs(e.X - x1) <= EdgeGrip);
                Cursor = edge ? Cursors.SizeWE : Cursors.Default;
                return;
            }
            double delta = toValue(e.X - mDragX);
            double min = mDragMin, max = mDragMax;
            switch (mDragPart)
            {
                case -1:
                    min = Math.Max(mMinimum, Math.Min(mDragMin + delta, mDragMax - MinWidth));
                    break;
                case 1:
                    max = Math.Min(mMaximum, Math.Max(mDragMax + delta, mDragMin + MinWidth));
                    break;
                default:
                    // The window keeps its width and stays inside the whole range.
                    delta = Math.Max(mMinimum - mDragMin, Math.Min(mMaximum - mDragMax, delta));
                    min += delta;
                    max += delta;
                    break;
            }
            mRangeMin = min;
            mRangeMax = max;
            Invalidate();
            if (ValueChangedEventLive)
                ValueChanged?.Invoke(this, new ValueEventArgs(mRangeMin, mRangeMax));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (mDragX < 0)
                return;
            mDragX = -1;
            if (!ValueChangedEventLive)
                ValueChanged?.Invoke(this, new ValueEventArgs(mRangeMin, mRangeMax));
        }
    }
}
