using System;
using System.Collections.Generic;
using System.Linq;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// Where the parts of a characteristic (or axis points object) lie in a data file: walks the
    /// record layout's entries by position, each aligned, reading the axis point counts on the
    /// way; then reads and writes function values and axis points.
    /// </summary>
    public sealed class RecordAccess
    {
        /// <summary>One axis: its point count and, for a standard axis, where its points lie.</summary>
        public sealed class AxisAccess
        {
            public A2LAXIS_DESCR Descr;
            public int Count;
            public int MaxCount;
            /// <summary>Offset of the points in the record, -1 if not in it.</summary>
            public int Offset = -1;
            public DATA_TYPE DataType;
            public bool Increasing = true;
            /// <summary>The axis points object of a common or rescale axis.</summary>
            public RecordAccess Ref;
        }

        readonly MemorySegment mSegment;
        readonly uint mAddress;
        readonly BYTEORDER_TYPE mByteOrder;
        readonly ulong mBitmask;

        public readonly List<AxisAccess> Axes = new List<AxisAccess>();
        public int FncOffset = -1;
        public DATA_TYPE FncType;
        public INDEX_MODE FncMode;
        public int FncCount;
        /// <summary>Bytes the object takes.</summary>
        public int Size;

        RecordAccess(MemorySegment segment, uint address, BYTEORDER_TYPE byteOrder, ulong bitmask)
        {
            mSegment = segment;
            mAddress = address;
            mByteOrder = byteOrder;
            mBitmask = bitmask;
        }

        /// <summary>
        /// The access to node's data in dataFile; null if the file holds none.
        /// </summary>
        public static RecordAccess create(IDataFile dataFile, A2LRECORD_LAYOUT_REF node)
        {
            A2LRECORD_LAYOUT layout = node?.RefRecordLayout;
            if (dataFile == null || layout == null)
                return null;
            MemorySegment segment = dataFile.findMemSeg(node.Address);
            if (segment == null || !segment.IsInitialized)
                return null;
            BYTEORDER_TYPE byteOrder = node.ByteOrder;
            if (byteOrder == BYTEORDER_TYPE.NotSet)
                byteOrder = node.getParent<A2LMODULE>()?.RefModCommon?.BYTE_ORDER ?? BYTEORDER_TYPE.NotSet;
            if (byteOrder == BYTEORDER_TYPE.NotSet)
                byteOrder = BYTEORDER_TYPE.MSB_LAST;
            var characteristic = node as A2LCHARACTERISTIC;
            var access = new RecordAccess(segment, node.Address, byteOrder, characteristic?.Bitmask ?? ulong.MaxValue);

            // the axes and their point counts as the description gives them
            if (characteristic == null)
            {
                int points = ((A2LAXIS_PTS)node).MaxAxisPoints;
                access.Axes.Add(new AxisAccess { Count = points, MaxCount = points });
            }
            else if (characteristic.CharType != CHAR_TYPE.VALUE && characteristic.CharType != CHAR_TYPE.ASCII && characteristic.CharType != CHAR_TYPE.VAL_BLK)
            {
                foreach (A2LAXIS_DESCR descr in characteristic.getNodeList<A2LAXIS_DESCR>())
                {
                    var axis = new AxisAccess { Descr = descr, Count = descr.getAxisPointCount(), MaxCount = descr.MaxAxisPoints };
                    if (descr.AxisType == AXIS_TYPE.COM_AXIS || descr.AxisType == AXIS_TYPE.RES_AXIS)
                    {
                        axis.Ref = create(dataFile, descr.RefAxisPts);
                        if (axis.Ref == null)
                            return null;
                        axis.Count = axis.Ref.Axes[0].Count;
                    }
                    access.Axes.Add(axis);
                }
                // a curve needs one axis, a map two, a cuboid three..
                if (access.Axes.Count < Array.IndexOf(new[] { CHAR_TYPE.CURVE, CHAR_TYPE.MAP, CHAR_TYPE.CUBOID, CHAR_TYPE.CUBE_4, CHAR_TYPE.CUBE_5 }, characteristic.CharType) + 1)
                    return null;
            }
            for (int k = 0; k < access.Axes.Count; ++k)
                if (layout.getFixNoAxisPts(k) > 0)
                    access.Axes[k].Count = access.Axes[k].MaxCount = layout.getFixNoAxisPts(k);

            int offset = 0;
            foreach (A2LRECORD_LAYOUT.ItemLayoutDesc item in layout.LayoutEntries)
            {
                DATA_TYPE dataType = item.DataType;
                int size = dataType.getSizeInByte();
                offset = Extensions.alignUp(offset, layout.getAlignment(dataType));
                if (!segment.contains((uint)(node.Address + offset), size))
                    return null;
                int axisIndex;
                if (item is A2LRECORD_LAYOUT.FncValuesLayoutDesc fnc)
                {
                    access.FncOffset = offset;
                    access.FncType = dataType;
                    access.FncMode = fnc.IndexMode;
                    access.FncCount = characteristic == null ? 0 : valueCount(characteristic, access, layout.StaticRecordLayout);
                    offset += size * access.FncCount;
                }
                else if (item is A2LRECORD_LAYOUT.AxisPtsLayoutDesc pts && (axisIndex = axisOf(item, "AXIS_PTS_")) < access.Axes.Count)
                {
                    AxisAccess axis = access.Axes[axisIndex];
                    axis.Offset = offset;
                    axis.DataType = dataType;
                    axis.Increasing = pts.IndexIncreasing;
                    offset += size * (layout.StaticRecordLayout ? Math.Max(axis.MaxCount, axis.Count) : axis.Count);
                }
                else if ((axisIndex = axisOf(item, "NO_AXIS_PTS_")) >= 0 && axisIndex < access.Axes.Count)
                {
                    access.Axes[axisIndex].Count = (int)access.readRaw(offset, dataType);
                    offset += size;
                }
                else
                    offset += size;
            }
            access.Size = offset;
            if (!segment.contains(node.Address, offset))
                return null;
            return access;
        }

        static int axisOf(A2LRECORD_LAYOUT.ItemLayoutDesc item, string prefix)
        {
            string keyword = item.Keyword ?? string.Empty;
            return keyword.StartsWith(prefix, StringComparison.Ordinal) ? Array.IndexOf(A2LRECORD_LAYOUT.AxisNames, keyword.Substring(prefix.Length)) : -1;
        }

        /// <summary>
        /// Number of function values: 1 for VALUE, the elements of ASCII and VAL_BLK, the product
        /// of the axes' point counts (maximum counts in a static layout) otherwise.
        /// </summary>
        static int valueCount(A2LCHARACTERISTIC characteristic, RecordAccess access, bool staticLayout)
        {
            switch (characteristic.CharType)
            {
                case CHAR_TYPE.VALUE:
                    return 1;
                case CHAR_TYPE.ASCII:
                case CHAR_TYPE.VAL_BLK:
                    return characteristic.getNumberOfElements();
            }
            return access.Axes.Aggregate(1, (n, a) => n * (staticLayout ? Math.Max(a.MaxCount, a.Count) : a.Count));
        }

        #region raw access
        int absolute(int offset) => (int)(mAddress - mSegment.Address) + offset;

        double readRaw(int offset, DATA_TYPE dataType)
        {
            return Extensions.getSingleRawValue(mSegment.Data, absolute(offset), dataType, mByteOrder);
        }

        void writeRaw(int offset, DATA_TYPE dataType, double raw)
        {
            mSegment.setDataBytes(Extensions.getSingleRawValueBuffer(raw, dataType, mByteOrder), (uint)(mAddress + offset));
        }

        /// <summary>
        /// Offset of the i-th value (flat, first axis slowest) in the record: ROW_DIR stores the
        /// first axis (x) fastest, COLUMN_DIR the last one.
        /// </summary>
        int valueOffset(int index)
        {
            int stored = index;
            if (FncMode == INDEX_MODE.ROW_DIR && Axes.Count > 1)
            {
                int[] counts = Axes.Select(a => a.Count).ToArray();
                var idx = new int[counts.Length];
                for (int k = counts.Length - 1, rest = index; k >= 0; --k)
                {
                    idx[k] = rest % counts[k];
                    rest /= counts[k];
                }
                stored = 0;
                for (int k = counts.Length - 1; k >= 0; --k)
                    stored = stored * counts[k] + idx[k];
            }
            return FncOffset + stored * FncType.getSizeInByte();
        }

        bool hasBitmask => mBitmask != ulong.MaxValue && FncType != DATA_TYPE.FLOAT32_IEEE && FncType != DATA_TYPE.FLOAT64_IEEE;
        #endregion

        /// <summary>The raw i-th function value, bit mask applied (shifted down).</summary>
        public double readValue(int index)
        {
            double raw = readRaw(valueOffset(index), FncType);
            if (!hasBitmask)
                return raw;
            return (long)(((ulong)(long)raw & mBitmask) >> Extensions.getShiftCount(mBitmask));
        }

        /// <summary>Writes the raw i-th function value; with a bit mask only the masked bits change.</summary>
        public void writeValue(int index, double raw)
        {
            int offset = valueOffset(index);
            if (hasBitmask)
            {
                ulong old = (ulong)(long)readRaw(offset, FncType);
                ulong bits = ((ulong)(long)raw << Extensions.getShiftCount(mBitmask)) & mBitmask;
                raw = (long)((old & ~mBitmask) | bits);
            }
            writeRaw(offset, FncType, raw);
        }

        /// <summary>
        /// The raw points of axis k: from the record (standard axis), the axis points object
        /// (common and rescale axes), the FIX_AXIS_PAR* parameters (fixed axis), else 0..n-1.
        /// </summary>
        public double[] readAxis(int k)
        {
            AxisAccess axis = Axes[k];
            var points = new double[axis.Count];
            if (axis.Ref != null)
                return axis.Ref.readAxis(0);
            if (axis.Offset >= 0)
            {
                int size = axis.DataType.getSizeInByte();
                for (int i = 0; i < points.Length; ++i)
                    points[axis.Increasing ? i : points.Length - 1 - i] = readRaw(axis.Offset + i * size, axis.DataType);
                return points;
            }
            A2LAXIS_DESCR descr = axis.Descr;
            int[] par = descr?.FixAxisPar;
            double[] dist = descr?.FixAxisParDist;
            double[] list = descr?.FixAxisParList;
            for (int i = 0; i < points.Length; ++i)
            {
                if (par != null && par.Length == 3)
                    points[i] = par[0] + i * (double)(1L << par[1]);
                else if (dist != null && dist.Length == 3)
                    points[i] = dist[0] + i * dist[1];
                else if (list != null && i < list.Length)
                    points[i] = list[i];
                else
                    points[i] = i;
            }
            return points;
        }

        /// <summary>Writes the raw i-th point of a standard axis k.</summary>
        public void writeAxis(int k, int index, double raw)
        {
            AxisAccess axis = Axes[k];
            if (axis.Offset < 0)
                return;
            int i = axis.Increasing ? index : axis.Count - 1 - index;
            writeRaw(axis.Offset + i * axis.DataType.getSizeInByte(), axis.DataType, raw);
        }
    }
}
