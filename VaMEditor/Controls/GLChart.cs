using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// How a series joins its points.
    /// </summary>
    public enum DataDrawMode
    {
        /// <summary>Straight lines from point to point.</summary>
        Line,
        /// <summary>A value holds until the next point.</summary>
        Steps,
        /// <summary>Only the points.</summary>
        Points,
    }

    /// <summary>
    /// One signal over time: its points (XValues in seconds, YValues), the range it is drawn in
    /// (LowerLimit..UpperLimit, else its data's) and the decimals of its axis labels.
    /// </summary>
    public class LineSeries
    {
        public LineSeries(string name, string description, List<double> xValues, List<double> yValues, DataDrawMode drawMode,
            double lowerLimit, double upperLimit, byte decimalCount, double xOffset, double yOffset)
        {
            Name = name;
            Description = description;
            XValues = xValues;
            YValues = yValues;
            DrawMode = drawMode;
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
            DecimalCount = decimalCount;
            XOffset = xOffset;
            YOffset = yOffset;
        }

        public string Name { get; }
        public string Description { get; }
        public List<double> XValues { get; }
        public List<double> YValues { get; }
        public DataDrawMode DrawMode { get; }
        public double LowerLimit { get; }
        public double UpperLimit { get; }
        public byte DecimalCount { get; }
        /// <summary>Added to each X (seconds) and Y before drawing.</summary>
        public double XOffset { get; }
        public double YOffset { get; }
        public object Tag { get; set; }

        /// <summary>
        /// The Y range drawn: the limits when they span a range, else the values' own.
        /// </summary>
        internal void getYRange(out double min, out double max)
        {
            min = LowerLimit;
            max = UpperLimit;
            if (max > min)
                return;
            min = double.MaxValue;
            max = double.MinValue;
            foreach (double y in YValues)
            {
                min = Math.Min(min, y);
                max = Math.Max(max, y);
            }
            if (min > max)
                min = max = 0;
            if (min == max)
            {
                min -= 1;
                max += 1;
            }
            min += YOffset;
            max += YOffset;
        }
    }

    /// <summary>
    /// The series a chart draws.
    /// </summary>
    public class SeriesCollection : List<LineSeries>
    {
    }

    /// <summary>
    /// The plot area of the charts and the scope, drawn with GDI+: a grid, the time axis at the
    /// bottom (seconds), the value axis of the selected series at the left, and the series in the window
    /// XMin..XMax, each in its own color (getColor) and its own value range. Padding leaves the
    /// room for the labels.
    /// </summary>
    public class ChartSubControlGL : Control
    {
        static readonly Color[] sColors = {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Magenta, Color.DarkCyan,
            Color.Brown, Color.Olive, Color.BlueViolet, Color.DeepPink, Color.SteelBlue, Color.Chocolate };

        protected double XMin;
        protected double XMax = 1;
        /// <summary>The series whose value axis is labelled.</summary>
        protected int SelectedIndex;

        public ChartSubControlGL()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>The color of the series at index (the colors repeat after twelve).</summary>
        public static Color getColor(int index) => sColors[Math.Abs(index) % sColors.Length];

        /// <summary>The series drawn.</summary>
        protected virtual IList<LineSeries> getSeries() => new LineSeries[0];

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            bool dark = Settings.Default._3DDarkBackground;
            Color fore = dark ? Color.LightGray : Color.Black;
            Graphics g = e.Graphics;
            g.Clear(dark ? Color.Black : BackColor);
            Rectangle plot = new Rectangle(Padding.Left, Padding.Top, ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical);
            if (plot.Width < 10 || plot.Height < 10)
                return;
            IList<LineSeries> series = getSeries();
            LineSeries selected = series.Count > 0 ? series[Math.Min(Math.Max(0, SelectedIndex), series.Count - 1)] : null;
            double ymin = 0, ymax = 1;
            selected?.getYRange(out ymin, out ymax);

            using (Pen grid = new Pen(dark ? Color.FromArgb(64, 64, 64) : Color.Gainsboro) { DashStyle = DashStyle.Dot })
            using (Brush text = new SolidBrush(fore))
            using (Pen frame = new Pen(fore))
            {
                const int ticks = 5;
                for (int i = 0; i <= ticks; ++i)
                {
                    int x = plot.Left + i * plot.Width / ticks;
                    int y = plot.Bottom - i * plot.Height / ticks;
                    g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    string xText = (XMin + i * (XMax - XMin) / ticks).ToString("0.###", CultureInfo.CurrentCulture);
                    SizeF xs = g.MeasureString(xText, Font);
                    g.DrawString(xText, Font, text, x - xs.Width / 2, plot.Bottom + 2);
                    if (selected != null)
                    {
                        string yText = (ymin + i * (ymax - ymin) / ticks).ToString("F" + selected.DecimalCount, CultureInfo.CurrentCulture);
                        SizeF ys = g.MeasureString(yText, Font);
                        g.DrawString(yText, Font, text, plot.Left - ys.Width - 2, y - ys.Height / 2);
                    }
                }
                g.DrawRectangle(frame, plot);
                if (selected != null)
                    g.DrawString(selected.Name, Font, text, plot.Left, plot.Top - Font.Height - 2);
            }

            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < series.Count; ++i)
                drawSeries(g, plot, series[i], getColor(i));
            g.ResetClip();
        }

        void drawSeries(Graphics g, Rectangle plot, LineSeries s, Color color)
        {
            s.getYRange(out double ymin, out double ymax);
            double xspan = XMax > XMin ? XMax - XMin : 1, yspan = ymax - ymin;
            var points = new List<PointF>();
            int count = Math.Min(s.XValues.Count, s.YValues.Count);
            for (int i = 0; i < count; ++i)
            {
                double x = s.XValues[i] + s.XOffset, y = s.YValues[i] + s.YOffset;
                if (double.IsNaN(y))
                    continue;
                // One point beyond each end of the window keeps the lines running to the border.
                if (x < XMin && i + 1 < count && s.XValues[i + 1] + s.XOffset < XMin || x > XMax && points.Count > 0 && i > 0 && s.XValues[i - 1] + s.XOffset > XMax)
                    continue;
                float px = (float)(plot.Left + (x - XMin) / xspan * plot.Width);
                float py = (float)(plot.Bottom - (y - ymin) / yspan * plot.Height);
                py = Math.Max(-10000f, Math.Min(10000f, py));
                if (s.DrawMode == DataDrawMode.Steps && points.Count > 0)
                    points.Add(new PointF(px, points[points.Count - 1].Y));
                points.Add(new PointF(px, py));
            }
            using (Pen pen = new Pen(color, 1.5f))
            using (Brush brush = new SolidBrush(color))
            {
                if (s.DrawMode == DataDrawMode.Points || points.Count == 1)
                    foreach (PointF p in points)
                        g.FillRectangle(brush, p.X - 2, p.Y - 2, 4, 4);
                else if (points.Count > 1)
                    g.DrawLines(pen, points.ToArray());
            }
        }
    }

    /// <summary>
    /// A chart of series over time (a measurement while measuring online): SetXRange sets the
    /// time window shown.
    /// </summary>
    public class GLChart : ChartSubControlGL
    {
        SeriesCollection mSeries = new SeriesCollection();

        public SeriesCollection Series
        {
            get => mSeries;
            set
            {
                mSeries = value ?? new SeriesCollection();
                Invalidate();
            }
        }

        protected override IList<LineSeries> getSeries() => mSeries;

        /// <summary>Shows the seconds min..max and redraws.</summary>
        public void SetXRange(double min, double max)
        {
            XMin = min;
            XMax = max;
            Invalidate();
        }

        /// <summary>
        /// Seconds as [-][d.]hh:mm:ss, with milliseconds (.fff) if withMilliseconds.
        /// </summary>
        public static string SecondsToStr(double seconds, bool withMilliseconds)
        {
            if (double.IsNaN(seconds) || double.IsInfinity(seconds))
                return seconds.ToString(CultureInfo.InvariantCulture);
            TimeSpan span = TimeSpan.FromMilliseconds(Math.Round(Math.Abs(seconds) * 1000));
            string text = span.ToString(withMilliseconds ? @"hh\:mm\:ss\.fff" : @"hh\:mm\:ss", CultureInfo.InvariantCulture);
            if (span.Days > 0)
                text = span.Days.ToString(CultureInfo.InvariantCulture) + "." + text;
            return seconds < 0 ? "-" + text : text;
        }
    }
}
