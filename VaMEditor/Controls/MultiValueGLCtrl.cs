using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// The chart of a value block, curve, map or cuboid (or a measured array), drawn with GDI+: a
    /// line over the x axis when the values have one row, else a wire-frame surface over x and y
    /// that turns with the mouse. Points selected in the linked table (DGVCtrl) are marked; a
    /// click on a point selects its cell there.
    /// </summary>
    public class MultiValueGLCtrl : Control
    {
        ValueTable mTable;
        string mName = string.Empty;
        HashSet<int> mSelection = new HashSet<int>();
        // View angles of the surface in degrees, changed by dragging.
        float mYaw = 30, mPitch = 30;
        Point mDragStart = Point.Empty;
        bool mDragging;
        // Screen position of each value at the last paint, for clicks.
        PointF[] mScreen = new PointF[0];

        public MultiValueGLCtrl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>The table that shows the same values.</summary>
        public MultiValueCtrl DGVCtrl { get; set; }

        /// <summary>
        /// Shows the values of a characteristic; valueOnly keeps the view and the selection (the
        /// values changed, not the characteristic).
        /// </summary>
        public void update(ICharValue value, bool valueOnly)
        {
            mTable = ValueTable.from(value);
            if (!valueOnly)
            {
                mSelection.Clear();
                mName = value.Characteristic.Name;
            }
            Invalidate();
        }

        /// <summary>Shows the measured values of an array measurement.</summary>
        public void update(A2LMEASUREMENT q)
        {
            IDataProviderCtrl provider = this.getParent<IDataProviderCtrl>();
            int size = q.getArraySize();
            var values = new double[size];
            for (int i = 0; i < size; ++i)
                values[i] = provider?.GetMeasurementValue(q, ValueObjectFormat.Physical, -1, i) ?? double.NaN;
            mTable = ValueTable.create(values, null);
            mSelection.Clear();
            mName = q.Name;
            Invalidate();
        }

        internal void setSelection(IEnumerable<int> indices)
        {
            mSelection = new HashSet<int>(indices);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            bool dark = Settings.Default._3DDarkBackground;
            Graphics g = e.Graphics;
            g.Clear(dark ? Color.Black : Color.White);
            if (mTable == null || mTable.Values.Length == 0)
                return;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Color fore = dark ? Color.LightGray : Color.Black;
            double[] v = mTable.Values.Where(d => !double.IsNaN(d) && !double.IsInfinity(d)).DefaultIfEmpty(0).ToArray();
            double zmin = v.Min(), zmax = v.Max();
            if (zmax == zmin)
            {
                zmin -= 1;
                zmax += 1;
            }
            RectangleF area = new RectangleF(50, 20, Math.Max(10, Width - 70), Math.Max(10, Height - 50));
            int nx = mTable.Columns, ny = mTable.Rows;
            mScreen = new PointF[mTable.Values.Length];
            for (int x = 0; x < nx; ++x)
            {
                for (int y = 0; y < ny; ++y)
                {
                    int i = mTable.index(x, y);
                    if (i < mScreen.Length)
                        mScreen[i] = project(area, nx, ny, x, y, (mTable.Values[i] - zmin) / (zmax - zmin));
                }
            }

            using (Brush text = new SolidBrush(fore))
            {
                g.DrawString(mName, Font, text, 4, 2);
                g.DrawString(zmax.ToString("G6", CultureInfo.CurrentCulture), Font, text, 4, area.Top);
                g.DrawString(zmin.ToString("G6", CultureInfo.CurrentCulture), Font, text, 4, area.Bottom - Font.Height);
                if (mTable.Axes != null && mTable.Axes.Length > 0 && mTable.Axes[0].Length > 0)
                {
                    g.DrawString(mTable.Axes[0][0].ToString("G6", CultureInfo.CurrentCulture), Font, text, area.Left, area.Bottom + 4);
                    string last = mTable.Axes[0][mTable.Axes[0].Length - 1].ToString("G6", CultureInfo.CurrentCulture);
                    g.DrawString(last, Font, text, area.Right - g.MeasureString(last, Font).Width, area.Bottom + 4);
                }
            }
            using (Pen frame = new Pen(dark ? Color.DimGray : Color.Gainsboro))
                g.DrawRectangle(frame, area.X, area.Y, area.Width, area.Height);

            // Lines along x for each row, and along y for each column on a surface.
            for (int y = 0; y < ny; ++y)
                drawLine(g, Enumerable.Range(0, nx).Select(x => mTable.index(x, y)), zmin, zmax);
            if (ny > 1)
                for (int x = 0; x < nx; ++x)
                    drawLine(g, Enumerable.Range(0, ny).Select(y => mTable.index(x, y)), zmin, zmax);

            foreach (int i in mSelection.Where(i => i < mScreen.Length))
                g.FillEllipse(Brushes.Red, mScreen[i].X - 4, mScreen[i].Y - 4, 8, 8);
        }

        void drawLine(Graphics g, IEnumerable<int> indices, double zmin, double zmax)
        {
            int[] idx = indices.Where(i => i < mScreen.Length && !double.IsNaN(mTable.Values[i])).ToArray();
            for (int k = 0; k < idx.Length; ++k)
            {
                double level = (mTable.Values[idx[k]] - zmin) / (zmax - zmin);
                Color c = Color.FromArgb((int)(255 * level), 0, (int)(255 * (1 - level)));
                if (k > 0)
                    using (Pen pen = new Pen(c, 1.5f))
                        g.DrawLine(pen, mScreen[idx[k - 1]], mScreen[idx[k]]);
                if (idx.Length == 1 || mTable.Rows == 1)
                    using (Brush b = new SolidBrush(c))
                        g.FillRectangle(b, mScreen[idx[k]].X - 2, mScreen[idx[k]].Y - 2, 4, 4);
            }
        }

        /// <summary>
        /// The screen point of the value at x, y with height z (0..1): a line over x for one row,
        /// else the point of the surface turned by yaw and pitch.
        /// </summary>
        PointF project(RectangleF area, int nx, int ny, int x, int y, double z)
        {
            double fx = nx > 1 ? (double)x / (nx - 1) : 0.5;
            if (ny == 1)
                return new PointF((float)(area.Left + fx * area.Width), (float)(area.Bottom - z * area.Height));
            double fy = (double)y / (ny - 1);
            // Centre the cube on the origin, turn it about the vertical, then tilt it.
            double px = fx - 0.5, py = fy - 0.5, pz = z - 0.5;
            double yaw = mYaw * Math.PI / 180, pitch = mPitch * Math.PI / 180;
            double rx = px * Math.Cos(yaw) - py * Math.Sin(yaw);
            double ry = px * Math.Sin(yaw) + py * Math.Cos(yaw);
            double sy = pz * Math.Cos(pitch) - ry * Math.Sin(pitch);
            double scale = Math.Min(area.Width, area.Height) / 1.6;
            return new PointF((float)(area.Left + area.Width / 2 + rx * scale), (float)(area.Top + area.Height / 2 - sy * scale));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            mDragStart = e.Location;
            mDragging = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left || mTable == null || mTable.Rows == 1)
                return;
            mDragging = true;
            mYaw += (e.X - mDragStart.X) / 2f;
            mPitch = Math.Max(-90, Math.Min(90, mPitch + (e.Y - mDragStart.Y) / 2f));
            mDragStart = e.Location;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (mDragging || DGVCtrl == null || mScreen.Length == 0)
                return;
            // A click selects the nearest point within 8 pixels in the table.
            int best = -1;
            double bestDist = 64;
            for (int i = 0; i < mScreen.Length; ++i)
            {
                double dx = mScreen[i].X - e.X, dy = mScreen[i].Y - e.Y;
                if (dx * dx + dy * dy < bestDist)
                {
                    bestDist = dx * dx + dy * dy;
                    best = i;
                }
            }
            if (best >= 0)
                DGVCtrl.selectValue(best);
        }
    }
}
