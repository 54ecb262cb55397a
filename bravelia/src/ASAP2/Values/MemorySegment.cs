using System;
using System.Collections.Generic;
using System.ComponentModel;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    /// <summary>
    /// Program type of a memory segment (ASAP2 MEMORY_SEGMENT PrgType).
    /// </summary>
    public enum MEMORYPRG_TYPE
    {
        [Description("Calibration variables")]
        CALIBRATION_VARIABLES,
        [Description("Code")]
        CODE,
        [Description("Data")]
        DATA,
        [Description("Exclude from flash")]
        EXCLUDE_FROM_FLASH,
        [Description("Offline data")]
        OFFLINE_DATA,
        [Description("Reserved")]
        RESERVED,
        [Description("Serial EEPROM")]
        SERAM,
        [Description("Variables")]
        VARIABLES,
    }

    /// <summary>
    /// Memory page of the ECU. RAM is the working (calibration) page, XCP page 1; FLASH is the
    /// reference page, XCP page 0. Working is the simulator's state before any page is set.
    /// </summary>
    public enum ECUPage
    {
        [Description("Flash")]
        FLASH = 0,
        [Description("RAM")]
        RAM = 1,
        [Description("Working page")]
        Working = 2,
        [Description("Not set")]
        NotSet = 0xFF,
        [Description("Flash")]
        REFERENCE_PAGE = FLASH,
        [Description("RAM")]
        CAL_PAGE = RAM,
    }

    /// <summary>
    /// A contiguous memory block of a data file: address, size and its data bytes.
    /// </summary>
    public sealed class MemorySegment : ICloneable
    {
        byte[] mData = new byte[0];

        /// <summary>Start address.</summary>
        public uint Address { get; set; }
        /// <summary>Size in bytes.</summary>
        public int Size { get; set; }
        public MEMORYPRG_TYPE PrgType { get; set; }
        /// <summary>The Size data bytes; erased (0xFF) where the segment got no data.</summary>
        public byte[] Data
        {
            get
            {
                if (mData.Length < Size)
                    resize(0xFF);
                return mData;
            }
        }
        /// <summary>True when the segment got data from a file, an upload or a fill.</summary>
        public bool IsInitialized { get; private set; }
        /// <summary>The data file owning this segment.</summary>
        public IDataFile DataFile { get; set; }
        /// <summary>Segments holding data to calibrate (DATA and OFFLINE_DATA).</summary>
        public bool IsDataSegment => PrgType == MEMORYPRG_TYPE.DATA || PrgType == MEMORYPRG_TYPE.OFFLINE_DATA;

        public MemorySegment(uint address, int size, MEMORYPRG_TYPE prgType)
        {
            Address = address;
            Size = size;
            PrgType = prgType;
        }

        /// <summary>True if [address, address+len) lies in this segment.</summary>
        public bool contains(uint address, int len = 1)
        {
            return address >= Address && (long)address + len <= (long)Address + Size;
        }

        /// <summary>
        /// True if node is the A2L MEMORY_SEGMENT this segment was created from (same address and
        /// size).
        /// </summary>
        public bool checkNode(A2LNODE node)
        {
            var seg = node as A2LMEMORY_SEGMENT;
            return seg != null && seg.Address == Address && seg.Size == Size;
        }

        /// <summary>
        /// Returns a copy of len bytes at address; bytes outside the initialized data are 0xFF.
        /// </summary>
        public byte[] getDataBytes(uint address, uint len)
        {
            var result = new byte[len];
            long offset = (long)address - Address;
            for (long i = 0; i < len; ++i)
            {
                long src = offset + i;
                result[i] = src >= 0 && src < mData.Length ? mData[src] : (byte)0xFF;
            }
            return result;
        }

        /// <summary>
        /// Writes data at address. The segment is initialized (filled with 0xFF) first if it
        /// holds no data yet. Bytes outside the segment are not written.
        /// </summary>
        public void setDataBytes(byte[] data, uint address)
        {
            if (mData.Length < Size)
                resize(0xFF);
            long offset = (long)address - Address;
            for (int i = 0; i < data.Length; ++i)
            {
                long dst = offset + i;
                if (dst >= 0 && dst < mData.Length)
                    mData[dst] = data[i];
            }
            IsInitialized = true;
        }

        /// <summary>
        /// Replaces the segment's data with the first len bytes of data (the rest of the segment
        /// keeps its bytes). A len of 0 clears the data and the initialized state.
        /// </summary>
        public void setDataBytes(byte[] data, int len)
        {
            if (len == 0)
            {
                mData = new byte[0];
                IsInitialized = false;
                return;
            }
            if (mData.Length < Size)
                resize(0xFF);
            Array.Copy(data, 0, mData, 0, Math.Min(len, mData.Length));
            IsInitialized = true;
        }

        /// <summary>
        /// Fills the whole segment with value.
        /// </summary>
        public void setDataBytes(int value)
        {
            mData = new byte[Size];
            if (value != 0)
                for (int i = 0; i < mData.Length; ++i)
                    mData[i] = (byte)value;
            IsInitialized = true;
        }

        void resize(byte fill)
        {
            int old = mData.Length;
            Array.Resize(ref mData, Size);
            for (int i = old; i < Size; ++i)
                mData[i] = fill;
        }

        /// <summary>
        /// Percentage of this segment's bytes covered by ranges (e.g. the ranges the A2L's
        /// objects occupy).
        /// </summary>
        public double getUsageInPercent(MemoryRangeList ranges)
        {
            if (Size <= 0 || ranges == null)
                return 0;
            ranges.reduce();
            long used = 0;
            long end = (long)Address + Size;
            foreach (MemoryRange range in ranges)
            {
                long start = Math.Max(range.Start, Address);
                long next = Math.Min(range.Next, end);
                if (next > start)
                    used += next - start;
            }
            return used * 100.0 / Size;
        }

        /// <summary>
        /// Deep copy; the copy belongs to no data file.
        /// </summary>
        public object Clone()
        {
            var seg = (MemorySegment)MemberwiseClone();
            seg.mData = (byte[])mData.Clone();
            seg.DataFile = null;
            return seg;
        }

        public override string ToString()
        {
            return string.Format("0x{0:X8} {1} bytes ({2})", Address, Size, PrgType);
        }
    }

    /// <summary>
    /// The memory segments of a data file.
    /// </summary>
    public sealed class MemorySegmentList : List<MemorySegment>
    {
        public MemorySegmentList() { }
        public MemorySegmentList(IEnumerable<MemorySegment> segments) : base(segments) { }

        /// <summary>
        /// Sorts data segments before all others, each group by address.
        /// </summary>
        public static readonly Comparison<MemorySegment> sortDataSegsToFront = (a, b) =>
        {
            if (a.IsDataSegment != b.IsDataSegment)
                return a.IsDataSegment ? -1 : 1;
            return a.Address.CompareTo(b.Address);
        };

        /// <summary>
        /// The segment holding address, or null.
        /// </summary>
        public MemorySegment find(uint address, int len = 1)
        {
            foreach (MemorySegment seg in this)
                if (seg.contains(address, len))
                    return seg;
            return null;
        }
    }
}
