/*
 * Draws a circular gauge entirely in OnPaint from the values held in its fields. Every property
 * setter stores its value and invalidates, so each change leads to a full repaint. setNewValues
 * replaces value, range, decimals, dial text and format in one step and places the recommended
 * mark at the new value. angleOf maps a value to an angle on the scale, and onCircle turns that
 * angle and a radius into a point, which OnPaint uses for the ticks, labels, mark and pointer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// A round dial with a scale from MinValue to MaxValue laid from FromAngle to ToAngle (degrees,
    /// clockwise from three o'clock), a pointer at Value, a mark at RecommendedValue, the value in
    /// digits and DialText below.
    /// </summary>
    public class AquaGauge : Control
    {
        double mMinValue, mMaxValue, mValue, mRecommendedValue;
        /// <summary>
        /// The defaults sweep 270 degrees: 135 lies at lower left and 405 (that is 45) at lower
        /// right, leaving the gap at the bottom.
        /// </summary>
        float mFromAngle = 135f, mToAngle = 405f;
        /// <summary>
        /// mDecimals and mFormat have no properties and change only through setNewValues.
        /// </summary>
        byte mDecimals;
        string mFormat = "F0";
        Color mDialColor = Color.DarkBlue, mPointerColor = Color.Maroon, mValueColor = Color.Gold;
        string mDialText = string.Empty;

        public AquaGauge()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public double MinValue { get => mMinValue; set { mMinValue = value; Invalidate(); } }
        public double MaxValue { get => mMaxValue; set { mMaxValue = value; Invalidate(); } }
        public double Value { get => mValue; set { mValue = value; Invalidate(); } }
        public double RecommendedValue { get => mRecommendedValue; set { mRecommendedValue = value; Invalidate(); } }
        public float FromAngle { get => mFromAngle; set { mFromAngle = value; Invalidate(); } }
        public float ToAngle { get => mToAngle; set { mToAngle = value; Invalidate(); } }
        public Color DialColor { get => mDialColor; set { mDialColor = value; Invalidate(); } }
        public Color PointerColor { get => mPointerColor; set { mPointerColor = value; Invalidate(); } }
        public Color ValueColor { get => mValueColor; set { mValueColor = value; Invalidate(); } }
        public string DialText { get => mDialText; set { mDialText = value ?? string.Empty; Invalidate(); } }

        /// <summary>
        /// Sets value and scale at once: min..max, the decimals of the scale labels, the dial text
        /// and the format of the value's digits.
        /// </summary>
        public void setNewValues(double value, double min, double max, byte decimals, string dialText, string format)
        {
            mValue = value;
            mMinValue = min;
            mMaxValue = max;
            // The recommended mark always follows a new value here; set RecommendedValue
            // afterwards to place it elsewhere.
            mRecommendedValue = value;
            mDecimals = decimals;
            mDialText = dialText ?? string.Empty;
            mFormat = format;
            Invalidate();
        }

        float angleOf(double value)
        {
            double span = mMaxValue - mMinValue;
            // The fraction is clamped to 0..1, so values outside the range rest at the scale's
            // ends, and an empty or inverted range puts everything at FromAngle. Example: min 0,
            // max 100 and value 25 give f 0.25, and with the defaults 135 + 0.25 * 270 = 202.5
            // degrees.
            double f = span > 0 ? Math.Max(0, Math.Min(1, (value - mMinValue) / span)) : 0;
            return (float)(mFromAngle + f * (mToAngle - mFromAngle));
        }

        static PointF onCircle(PointF center, float radius, float angle)
        {
            // Screen y grows downward, so larger angles turn clockwise; 90 degrees gives a point
            // straight below the center.
            double a = angle * Math.PI / 180;
            return new PointF(center.X + (float)(radius * Math.Cos(a)), center.Y + (float)(radius * Math.Sin(a)));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The dial is a square of the smaller client side less an 8 pixel margin; below 20
            // pixels only the background is painted.
            float size = Math.Min(ClientSize.Width, ClientSize.Height) - 8;
            if (size < 20)
                return;
            RectangleF dial = new RectangleF((ClientSize.Width - size) / 2, (ClientSize.Height - size) / 2, size, size);
            PointF center = new PointF(dial.X + size / 2, dial.Y + size / 2);
            float radius = size / 2;
            using (var fill = new LinearGradientBrush(dial, ControlPaint.Light(mDialColor), mDialColor, LinearGradientMode.Vertical))
                g.FillEllipse(fill, dial);
            g.DrawEllipse(Pens.Silver, dial);

            using (Pen tick = new Pen(ForeColor, 2))
            using (Brush text = new SolidBrush(ForeColor))
            using (Font small = new Font(Font.FontFamily, Math.Max(6f, size / 32)))
            using (StringFormat center1 = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                const int divisions = 10;
                // Ten divisions give eleven ticks and labels; for min 0 and max 100 the labels
                // read 0, 10, ..., 100, with mDecimals capped at six places.
                for (int i = 0; i <= divisions; ++i)
                {
                    double v = mMinValue + i * (mMaxValue - mMinValue) / divisions;
                    float a = angleOf(v);
                    g.DrawLine(tick, onCircle(center, radius * 0.78f, a), onCircle(center, radius * 0.9f, a));
                    PointF p = onCircle(center, radius * 0.64f, a);
                    g.DrawString(v.ToString("F" + Math.Min((int)mDecimals, 6), CultureInfo.CurrentCulture), small, text, p, center1);
                }
                using (Pen mark = new Pen(mValueColor, 4))
                    g.DrawLine(mark, onCircle(center, radius * 0.9f, angleOf(mRecommendedValue)), onCircle(center, radius * 0.97f, angleOf(mRecommendedValue)));

                string digits;
                // A format string the runtime rejects falls back to the default number format
                // instead of failing the paint.
                try
                {
                    digits = mValue.ToString(mFormat, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                    digits = mValue.ToString(CultureInfo.CurrentCulture);
                }
                using (Font big = new Font(Font.FontFamily, Math.Max(6f, size / 16), FontStyle.Bold))
                using (Brush valueBrush = new SolidBrush(mValueColor))
                    g.DrawString(digits, big, valueBrush, new PointF(center.X, center.Y + radius * 0.35f), center1);
                g.DrawString(mDialText, small, text, new RectangleF(dial.X, center.Y + radius * 0.5f, size, radius * 0.3f), center1);
            }

            // The pointer is drawn after the scale and text so it lies on top, and the hub drawn
            // last covers its base.
            using (Pen pointer = new Pen(mPointerColor, Math.Max(2f, size / 60)) { EndCap = LineCap.Triangle })
                g.DrawLine(pointer, center, onCircle(center, radius * 0.85f, angleOf(mValue)));
            g.FillEllipse(Brushes.Silver, center.X - size / 30, center.Y - size / 30, size / 15, size / 15);
        }
    }
}
