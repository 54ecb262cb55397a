using System;
using System.Drawing;
using System.Globalization;
using System.Numerics;
using System.Windows.Forms;
using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// The bits of a value (a masked characteristic, or the bytes of a bus message), one cell
    /// each, highest bit first, eight to a byte: the bits of Value are filled with BitSetColor,
    /// those of MuxValue (a multiplexor) in orange, and the bits set in OverlayValue (the current
    /// data) carry a mark in ForeColor.
    /// </summary>
    public class BitmaskCtrl : Control
    {
        int mBitCount = 8;
        ulong mValue;
        ulong mMuxValue;
        BigInteger mOverlayValue;
        Color mBitSetColor = Color.Blue;

        public BitmaskCtrl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int BitCount
        {
            get => mBitCount;
            set { mBitCount = Math.Max(1, value); Invalidate(); }
        }

        /// <summary>The bits drawn as set (the mask).</summary>
        public ulong Value
        {
            get => mValue;
            set { mValue = value; Invalidate(); }
        }

        public ulong MuxValue
        {
            get => mMuxValue;
            set { mMuxValue = value; Invalidate(); }
        }

        public BigInteger OverlayValue
        {
            get => mOverlayValue;
            set { mOverlayValue = value; Invalidate(); }
        }

        public Color BitSetColor
        {
            get => mBitSetColor;
            set { mBitSetColor = value; Invalidate(); }
        }

        /// <summary>While false, a click on a cell toggles its bit in Value.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Shows a masked VALUE: its bits are the characteristic's bit mask, the mark the value's
        /// raw bits at the mask's place; valueOnly keeps the mask.
        /// </summary>
        public void update(ICharValue value, bool valueOnly)
        {
            A2LCHARACTERISTIC ch = value.Characteristic;
            if (!valueOnly)
            {
                DATA_TYPE type = ch.RefRecordLayout?.FncValues?.DataType ?? DATA_TYPE.ULONG;
                BitCount = type.getSizeInByte() * 8;
                Value = ch.Bitmask;
            }
            double v = (double)value.Value;
            A2LCOMPU_METHOD method = ch.RefCompuMethod;
            if (value.ValueFormat == ValueObjectFormat.Physical && method != null)
                v = method.toRaw(v);
            int shift = 0;
            while (shift < 64 && (ch.Bitmask >> shift & 1) == 0)
                ++shift;
            OverlayValue = shift < 64 ? new BigInteger((ulong)Math.Round(v)) << shift : BigInteger.Zero;
        }

        Size cellSize(out int perRow)
        {
            perRow = Math.Min(mBitCount, 64);
            int rows = (mBitCount + perRow - 1) / perRow;
            return new Size(Math.Max(4, (ClientSize.Width - 4) / perRow), Math.Max(4, (ClientSize.Height - 4) / rows));
        }

        /// <summary>The cell of bit: highest bit top left.</summary>
        Rectangle cellOf(int bit)
        {
            Size size = cellSize(out int perRow);
            int pos = mBitCount - 1 - bit;
            return new Rectangle(2 + pos % perRow * size.Width, 2 + pos / perRow * size.Height, size.Width, size.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            using (Brush set = new SolidBrush(mBitSetColor))
            using (Brush mark = new SolidBrush(ForeColor))
            using (Pen byteLine = new Pen(Color.Black, 2))
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                for (int bit = 0; bit < mBitCount; ++bit)
                {
                    Rectangle r = cellOf(bit);
                    bool masked = bit < 64 && (mValue >> bit & 1) != 0;
                    bool mux = bit < 64 && (mMuxValue >> bit & 1) != 0;
                    if (masked || mux)
                        g.FillRectangle(mux && !masked ? Brushes.DarkOrange : set, r);
                    g.DrawRectangle(SystemPens.ControlDark, r);
                    if (bit % 8 == 7)
                        g.DrawLine(byteLine, r.Left, r.Top, r.Left, r.Bottom);
                    if (!(mOverlayValue >> bit).IsEven)
                    {
                        Rectangle dot = r;
                        dot.Inflate(-Math.Max(1, r.Width / 4), -Math.Max(1, r.Height / 4));
                        g.FillEllipse(mark, dot);
                    }
                    else if (r.Width >= 14 && r.Height >= 12)
                        g.DrawString((bit % 8).ToString(CultureInfo.InvariantCulture), Font, masked ? Brushes.White : SystemBrushes.GrayText, r, center);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (ReadOnly)
                return;
            for (int bit = 0; bit < Math.Min(mBitCount, 64); ++bit)
            {
                if (cellOf(bit).Contains(e.Location))
                {
                    Value ^= 1UL << bit;
                    return;
                }
            }
        }
    }
}
