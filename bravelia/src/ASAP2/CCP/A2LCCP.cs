using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using bravelia.ASAP2.Helpers;
using bravelia.Helpers;

namespace bravelia.ASAP2.CCP
{
    /// <summary>
    /// Kinds of a DEFINED_PAGES page (flags, a page can have several).
    /// </summary>
    [Flags]
    public enum CCP_MEMORY_PAGE_TYPE
    {
        RAM = 0x01,
        ROM = 0x02,
        FLASH = 0x04,
        EEPROM = 0x08,
        RAM_INIT_BY_ECU = 0x10,
        RAM_INIT_BY_TOOL = 0x20,
        AUTO_FLASH_BACK = 0x40,
        FLASH_BACK = 0x80,
        DEFAULT = 0x100,
    }

    /// <summary>
    /// A SOURCE (DAQ list) with the RASTER (event channel) its QP_BLOB names.
    /// </summary>
    public sealed class SourceAndRaster
    {
        public A2LCCP_SOURCE Source;
        public A2LCCP_RASTER Raster;
    }

    /// <summary>
    /// A block of an IF_DATA ASAP1B_CCP.
    /// </summary>
    public partial class A2LCCP_NODE : A2LNODE
    {
        internal static readonly HashSet<string> Keywords = new HashSet<string>(
            ("BAUDRATE SAMPLE_POINT SAMPLE_RATE BTL_CYCLES SJW SYNC_EDGE DAQ_MODE BYTES_ONLY RESUME_SUPPORTED STORE_SUPPORTED " +
            "CONSISTENCY ADDRESS_EXTENSION CHECKSUM_PARAM OPTIONAL_CMD LENGTH CAN_ID_FIXED CAN_ID_VARIABLE FIRST_PID RASTER " +
            "EXCLUSIVE REDUCTION_ALLOWED DISPLAY_IDENTIFIER").Split(' '));

        private static readonly Dictionary<string, int> FixedCounts = new Dictionary<string, int>
        {
            { "TP_BLOB", 6 }, { "SOURCE", 3 }, { "QP_BLOB", 1 }, { "RASTER", 5 },
        };

        internal A2LCCP_NODE(string keyword) : base(keyword) { }
        public A2LCCP_NODE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount
        {
            get
            {
                int count;
                return FixedCounts.TryGetValue(mKeyword, out count) ? count : -1;
            }
        }

        internal override HashSet<string> KeywordSet => Keywords;

        internal static A2LNODE create(string keyword)
        {
            switch (keyword)
            {
                case "TP_BLOB": return new A2LCCP_TP_BLOB();
                case "SOURCE": return new A2LCCP_SOURCE();
                case "QP_BLOB": return new A2LCCP_QP_BLOB();
                case "RASTER": return new A2LCCP_RASTER();
                case "DEFINED_PAGES": return new A2LCCP_DEFINED_PAGES();
                case "CHECKSUM_PARAM": return new A2LCCP_CHECKSUM_PARAM();
            }
            return new A2LCCP_NODE(keyword);
        }

        private static readonly string[] TimeUnits = { "µs", "µs", "µs", "ms", "ms", "ms", "s", "s", "min", "h", "d" };
        private static readonly int[] TimeFactors = { 1, 10, 100, 1, 10, 100, 1, 10, 1, 1, 1 };

        /// <summary>
        /// Cycle time as text ("10 ms") from a scaling unit and a rate; "-" if not cyclic.
        /// </summary>
        public static string getCycleTime(byte scalingUnit, uint rate)
        {
            if (rate == 0 || scalingUnit >= TimeUnits.Length)
                return "-";
            return (rate * TimeFactors[scalingUnit]).ToString(CultureInfo.InvariantCulture) + " " + TimeUnits[scalingUnit];
        }
    }

    /// <summary>
    /// The CCP transport layer: CAN IDs, station address, byte order, pages.
    /// </summary>
    public partial class A2LCCP_TP_BLOB : A2LCCP_NODE
    {
        internal A2LCCP_TP_BLOB() : base("TP_BLOB") { }
        public A2LCCP_TP_BLOB(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// The CHECKSUM_PARAM keyword becomes a child node (written back as a keyword).
        /// </summary>
        internal override void onParsed()
        {
            List<string> args = getKw("CHECKSUM_PARAM");
            if (args == null)
                return;
            setKw("CHECKSUM_PARAM", null);
            var param = new A2LCCP_CHECKSUM_PARAM { mInline = true };
            param.mTokens.AddRange(args);
            addChild(param, false);
        }

        [Category("CCP"), TypeConverter(typeof(TCHexType))]
        public uint CANIDCmd => (uint)toLong(getPar(2));

        [Category("CCP"), TypeConverter(typeof(TCHexType))]
        public uint CANIDResp => (uint)toLong(getPar(3));

        [Category("CCP")]
        public ushort StationAddress => (ushort)toLong(getPar(4));

        /// <summary>
        /// 1: Intel (MSB_LAST), 2: Motorola (MSB_FIRST).
        /// </summary>
        [Category("CCP")]
        public BYTEORDER_TYPE ByteOrder => toLong(getPar(5)) == 2 ? BYTEORDER_TYPE.MSB_FIRST : BYTEORDER_TYPE.MSB_LAST;

        [Category("CCP")]
        public uint Baudrate => (uint)getKwNum("BAUDRATE", 0);

        [Category("CCP")]
        public ICollection<byte> OptionalCmds => new HashSet<byte>(getKwAll("OPTIONAL_CMD").Where(a => a.Count > 0).Select(a => (byte)toLong(a[0])));

        /// <summary>
        /// The DAQ lists (SOURCE with QP_BLOB) by number, with their rasters.
        /// </summary>
        [Browsable(false)]
        public Dictionary<ushort, SourceAndRaster> SourceAndRasterMap
        {
            get
            {
                var map = new Dictionary<ushort, SourceAndRaster>();
                A2LNODE ifData = Parent;
                if (ifData == null)
                    return map;
                List<A2LCCP_RASTER> rasters = ifData.enumChildNodes<A2LCCP_RASTER>().ToList();
                foreach (A2LCCP_SOURCE source in ifData.enumChildNodes<A2LCCP_SOURCE>())
                {
                    A2LCCP_QP_BLOB qp = source.getNode<A2LCCP_QP_BLOB>();
                    if (qp == null)
                        continue;
                    map[qp.DAQNo] = new SourceAndRaster { Source = source, Raster = rasters.FirstOrDefault(r => r.EvtChnNo == qp.Raster) };
                }
                return map;
            }
        }

        /// <summary>
        /// The DEFINED_PAGES with any of the given kinds.
        /// </summary>
        public List<A2LCCP_DEFINED_PAGES> getPages(CCP_MEMORY_PAGE_TYPE type)
        {
            return getNodeList<A2LCCP_DEFINED_PAGES>().Where(p => (p.PageType & type) != 0).ToList();
        }

        /// <summary>
        /// The page holding address (and size bytes after it); RAM pages first. offset is the
        /// address' offset in the page.
        /// </summary>
        public A2LCCP_DEFINED_PAGES findCALPage(byte addressExtension, uint address, uint size, out uint offset)
        {
            A2LCCP_DEFINED_PAGES page = getNodeList<A2LCCP_DEFINED_PAGES>()
                .Where(p => p.AddressExt == addressExtension && p.contains(address, size))
                .OrderBy(p => (p.PageType & CCP_MEMORY_PAGE_TYPE.RAM) != 0 ? 0 : 1).FirstOrDefault();
            offset = page == null ? 0 : address - page.Address;
            return page;
        }

        /// <summary>
        /// The page holding address (null if none).
        /// </summary>
        public A2LCCP_DEFINED_PAGES findPage(byte addressExtension, uint address)
        {
            return getNodeList<A2LCCP_DEFINED_PAGES>().FirstOrDefault(p => p.AddressExt == addressExtension && p.contains(address, 0));
        }

        /// <summary>
        /// The address of the same data on another page: RAM/CAL_PAGE gives the RAM page, the
        /// others the reference (ROM/FLASH) page, which the data files hold. Addresses on no page
        /// stay as they are.
        /// </summary>
        public uint computeAddress(byte addressExtension, uint address, ECUPage page)
        {
            A2LCCP_DEFINED_PAGES from = findPage(addressExtension, address);
            if (from == null)
                return address;
            CCP_MEMORY_PAGE_TYPE wanted = page == ECUPage.RAM ? CCP_MEMORY_PAGE_TYPE.RAM : CCP_MEMORY_PAGE_TYPE.ROM | CCP_MEMORY_PAGE_TYPE.FLASH;
            if ((from.PageType & wanted) != 0)
                return address;
            A2LCCP_DEFINED_PAGES to = getPages(wanted).FirstOrDefault(p => p.AddressExt == from.AddressExt) ?? getPages(wanted).FirstOrDefault();
            return to == null ? address : to.Address + (address - from.Address);
        }

        public override string ToString() => "CCP";
    }

    public partial class A2LCCP_DEFINED_PAGES : A2LCCP_NODE
    {
        internal A2LCCP_DEFINED_PAGES() : base("DEFINED_PAGES") { }
        public A2LCCP_DEFINED_PAGES(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("Page")]
        public byte PageNo => (byte)toLong(getPar(0));

        public override string Name => unquote(getPar(1));

        [Category("Page")]
        public byte AddressExt => (byte)toLong(getPar(2));

        [Category("Page"), TypeConverter(typeof(TCHexType))]
        public uint Address => (uint)toLong(getPar(3));

        [Category("Page"), TypeConverter(typeof(TCHexType))]
        public uint Length => (uint)toLong(getPar(4));

        [Category("Page")]
        public CCP_MEMORY_PAGE_TYPE PageType
        {
            get
            {
                CCP_MEMORY_PAGE_TYPE type = 0;
                for (int i = 5; i < mTokens.Count; i++)
                {
                    CCP_MEMORY_PAGE_TYPE flag;
                    if (Enum.TryParse(mTokens[i], out flag))
                        type |= flag;
                }
                return type;
            }
        }

        internal bool contains(uint address, uint size)
        {
            return address >= Address && (ulong)address + size <= (ulong)Address + Length && (size > 0 || address - Address < Length);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" 0x{2:X}..0x{3:X} {4}", PageNo, Name, Address, Address + Length, PageType);
        }
    }

    public partial class A2LCCP_SOURCE : A2LCCP_NODE
    {
        internal A2LCCP_SOURCE() : base("SOURCE") { }
        public A2LCCP_SOURCE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        public override string Name => NameLong;

        [Category("DAQ")]
        public string NameLong => unquote(getPar(0));

        [Category("DAQ")]
        public byte ScalingUnit => (byte)toLong(getPar(1));

        [Category("DAQ")]
        public uint Rate => (uint)toLong(getPar(2));

        /// <summary>
        /// Whether the list is used (a setting of the session, not of the file).
        /// </summary>
        [Browsable(false)]
        public bool Active { get; set; } = true;
    }

    public partial class A2LCCP_QP_BLOB : A2LCCP_NODE
    {
        internal A2LCCP_QP_BLOB() : base("QP_BLOB") { }
        public A2LCCP_QP_BLOB(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("DAQ")]
        public ushort DAQNo => (ushort)toLong(getPar(0));

        /// <summary>
        /// Number of ODTs (LENGTH).
        /// </summary>
        [Category("DAQ")]
        public byte Length => (byte)getKwNum("LENGTH", 0);

        [Category("DAQ"), TypeConverter(typeof(TCHexType))]
        public uint CANId => (uint)(hasKw("CAN_ID_FIXED") ? getKwNum("CAN_ID_FIXED", 0) : getKwNum("CAN_ID_VARIABLE", uint.MaxValue));

        /// <summary>
        /// FIRST_PID; 0xFF if not given.
        /// </summary>
        [Category("DAQ")]
        public byte FirstPID => (byte)getKwNum("FIRST_PID", 0xFF);

        /// <summary>
        /// The event channel of the RASTER it runs on.
        /// </summary>
        [Category("DAQ")]
        public byte Raster => (byte)getKwNum("RASTER", 0);
    }

    public partial class A2LCCP_RASTER : A2LCCP_NODE
    {
        internal A2LCCP_RASTER() : base("RASTER") { }
        public A2LCCP_RASTER(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        public override string Name => NameLong;

        [Category("Event")]
        public string NameLong => unquote(getPar(0));

        [Category("Event")]
        public string NameShort => unquote(getPar(1));

        [Category("Event")]
        public byte EvtChnNo => (byte)toLong(getPar(2));

        [Category("Event")]
        public byte ScalingUnit => (byte)toLong(getPar(3));

        [Category("Event")]
        public uint Rate => (uint)toLong(getPar(4));
    }

    /// <summary>
    /// CHECKSUM_PARAM of the TP_BLOB: the checksum procedure of BUILD_CHKSUM.
    /// </summary>
    public partial class A2LCCP_CHECKSUM_PARAM : A2LCCP_NODE
    {
        internal A2LCCP_CHECKSUM_PARAM() : base("CHECKSUM_PARAM") { }
        public A2LCCP_CHECKSUM_PARAM(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => -1;

        /// <summary>
        /// A procedure id 1..9 is that XCP checksum type; any other procedure is the CCP add of
        /// bytes into a word.
        /// </summary>
        [Category("Checksum")]
        public ChecksumType ChecksumType
        {
            get
            {
                long code = toLong(getPar(0));
                return code >= 1 && code <= 9 ? (ChecksumType)code : ChecksumType.CCP_ADD_12;
            }
        }

        [Category("Checksum")]
        public uint MaxBlockSize => (uint)toLong(getPar(1) ?? "0xFFFFFFFF");
    }
}
