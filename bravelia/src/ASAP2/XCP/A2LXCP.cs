/*
 * Wraps the blocks of an IF_DATA XCP section as typed nodes whose properties read the block's
 * positional parameters (getPar) or optional keywords (getKw*), turning text into numbers and
 * enums and falling back to a default when a value is absent. A2LXCP_NODE.create picks the class
 * for a block keyword, and the shared Keywords set and per-keyword FixedCounts table describe
 * every block class here through KeywordSet and FixedCount. Every property recomputes its value
 * from the node's parameters on each read rather than keeping a copy, so a value written by a
 * setter shows on the next get. A transport layer (an A2LXCP_MEDIA subclass) gathers its protocol
 * layer, checksum, paging, DAQ and programming blocks through getSettings, looking in its own
 * children first and then in its parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using bravelia.ASAP2.Helpers;
using bravelia.Comm.XCP;
using bravelia.Helpers;

namespace bravelia.ASAP2.XCP
{
    /// <summary>
    /// Only the parameter text "DYNAMIC" selects DYNAMIC in A2LXCP_DAQ.Mode; anything else is
    /// STATIC.
    /// </summary>
    public enum XCP_DAQ_MODE
    {
        STATIC,
        DYNAMIC,
    }

    /// <summary>
    /// The values act as bits: DAQ_STIM (3) is DAQ (1) and STIM (2) together.
    /// </summary>
    public enum XCP_DAQ_LIST_TYPE
    {
        DAQ = 1,
        STIM = 2,
        DAQ_STIM = 3,
    }

    /// <summary>
    /// IDENTIFICATION_FIELD_TYPE_* of the DAQ block.
    /// </summary>
    public enum XCP_ID_FIELD_TYPE
    {
        ABSOLUTE,
        RELATIVE_BYTE,
        RELATIVE_WORD,
        RELATIVE_WORD_ALIGNED,
    }

    /// <summary>
    /// Each value equals the timestamp's size in bytes, so a cast to int gives the byte count
    /// directly.
    /// </summary>
    public enum XCP_TIMESTAMP_SIZE
    {
        NO_TIME_STAMP = 0,
        SIZE_BYTE = 1,
        SIZE_WORD = 2,
        SIZE_DWORD = 4,
    }

    /// <summary>
    /// Timestamp unit (the XCP unit codes).
    /// </summary>
    public enum XCP_TIMESTAMP_RESOLUTION
    {
        /// <summary>
        /// The numeric value of each member is the index into TimeUnits and TimeFactors; the order
        /// is not by magnitude, since the picosecond units come after 1 s.
        /// </summary>
        XCP_TIMESTAMP_1_NS = 0,
        XCP_TIMESTAMP_10_NS = 1,
        XCP_TIMESTAMP_100_NS = 2,
        XCP_TIMESTAMP_1_US = 3,
        XCP_TIMESTAMP_10_US = 4,
        XCP_TIMESTAMP_100_US = 5,
        XCP_TIMESTAMP_1_MS = 6,
        XCP_TIMESTAMP_10_MS = 7,
        XCP_TIMESTAMP_100_MS = 8,
        XCP_TIMESTAMP_1_S = 9,
        XCP_TIMESTAMP_1_PS = 10,
        XCP_TIMESTAMP_10_PS = 11,
        XCP_TIMESTAMP_100_PS = 12,
    }

    /// <summary>
    /// As with the DAQ list type, ABSOLUTE_AND_FUNCTIONAL (3) is the two single modes (1 and 2)
    /// combined.
    /// </summary>
    public enum XCP_PGM_MODE
    {
        ABSOLUTE = 1,
        FUNCTIONAL = 2,
        ABSOLUTE_AND_FUNCTIONAL = 3,
    }

    /// <summary>
    /// COMMUNICATION_MODE_SUPPORTED of a PROTOCOL_LAYER or PGM block.
    /// </summary>
    public sealed class XCPCommModesSupported
    {
        /// <summary>
        /// All four fields stay zero when the keyword or the matching option is not given.
        /// </summary>
        public CommMode CommMode;
        public byte MaxBS;
        public byte MinST;
        public byte QueueSize;
    }

    /// <summary>
    /// A block of an IF_DATA XCP (or XCPplus).
    /// </summary>
    public partial class A2LXCP_NODE : A2LNODE
    {
        /// <summary>
        /// The optional keywords a block of this family may hold, split on single spaces; every
        /// class here returns this one set through KeywordSet.
        /// </summary>
        internal static readonly HashSet<string> Keywords = new HashSet<string>(
            ("OPTIONAL_CMD OPTIONAL_LEVEL1_CMD COMMUNICATION_MODE_SUPPORTED SEED_AND_KEY_EXTERNAL_FUNCTION MAX_DTO_STIM " +
            "CAN_ID_BROADCAST CAN_ID_MASTER CAN_ID_MASTER_INCREMENTAL CAN_ID_SLAVE CAN_ID_GET_DAQ_CLOCK_MULTICAST BAUDRATE " +
            "SAMPLE_POINT SAMPLE_RATE BTL_CYCLES SJW SYNC_EDGE MAX_DLC_REQUIRED MAX_BUS_LOAD MEASUREMENT_SPLIT_ALLOWED MAX_DLC " +
            "CAN_FD_DATA_TRANSFER_BAUDRATE SECONDARY_SAMPLE_POINT TRANSCEIVER_DELAY_COMPENSATION HOST_NAME ADDRESS IPV6 " +
            "PRESCALER_SUPPORTED RESUME_SUPPORTED STORE_DAQ_SUPPORTED DAQ_ALTERNATING_SUPPORTED TIMESTAMP_FIXED DAQ_LIST_TYPE " +
            "MAX_ODT MAX_ODT_ENTRIES FIRST_PID EVENT_FIXED CONSISTENCY MIN_CYCLE_TIME CPU_LOAD_MAX CPU_LOAD_CONSUMPTION_DAQ " +
            "CPU_LOAD_CONSUMPTION_STIM CPU_LOAD_CONSUMPTION_QUEUE DAQ_PACKED_MODE INIT_SEGMENT MAX_BLOCK_SIZE EXTERNAL_FUNCTION " +
            "FREEZE_SUPPORTED PGM_VERIFY").Split(' '));

        /// <summary>
        /// Count per block keyword; the properties match these counts, e.g. EVENT lists 8 and
        /// A2LXCP_EVENT reads parameters 0 to 7, while CAN_FD lists 0 and has keyword values only.
        /// </summary>
        private static readonly Dictionary<string, int> FixedCounts = new Dictionary<string, int>
        {
            { "PROTOCOL_LAYER", 12 }, { "DAQ", 10 }, { "DAQ_LIST", 1 }, { "EVENT", 8 }, { "TIMESTAMP_SUPPORTED", 3 },
            { "PAG", 1 }, { "PGM", 3 }, { "XCP_ON_CAN", 1 }, { "XCP_ON_TCP_IP", 2 }, { "XCP_ON_UDP_IP", 2 },
            { "CAN_FD", 0 }, { "SEGMENT", 5 }, { "PAGE", 4 }, { "ADDRESS_MAPPING", 3 }, { "CHECKSUM", 1 },
        };

        /// <summary>
        /// Used by create for unknown keywords and by each subclass with its own keyword.
        /// </summary>
        internal A2LXCP_NODE(string keyword) : base(keyword) { }
        public A2LXCP_NODE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount
        {
            get
            {
                int count;
                // Keywords absent from the table, such as DAQ_LIST_CAN_ID or XCP_ON_SxI, report
                // -1.
                return FixedCounts.TryGetValue(mKeyword, out count) ? count : -1;
            }
        }

        internal override HashSet<string> KeywordSet => Keywords;

        /// <summary>
        /// Factory keyed on the block keyword; the match is exact and case-sensitive, so any other
        /// spelling falls through to the generic node.
        /// </summary>
        internal static A2LNODE create(string keyword)
        {
            switch (keyword)
            {
                case "PROTOCOL_LAYER": return new A2LXCP_PROTOCOL_LAYER();
                case "DAQ": return new A2LXCP_DAQ();
                case "DAQ_LIST": return new A2LXCP_DAQ_LIST();
                case "EVENT": return new A2LXCP_EVENT();
                case "TIMESTAMP_SUPPORTED": return new A2LXCP_TIMESTAMP_SUPPORTED();
                case "PAG": return new A2LXCP_PAG();
                case "PGM": return new A2LXCP_PGM();
                case "CHECKSUM": return new A2LXCP_CHECKSUM();
                case "SEGMENT": return new A2LXCP_SEGMENT();
                case "PAGE": return new A2LXCP_PAGE();
                case "ADDRESS_MAPPING": return new A2LXCP_ADDRESS_MAPPING();
                case "XCP_ON_CAN": return new A2LXCP_ON_CAN();
                case "CAN_FD": return new A2LXCP_CAN_FD();
                case "DAQ_LIST_CAN_ID": return new A2LXCP_DAQ_LIST_CAN_ID();
                case "XCP_ON_TCP_IP": return new A2LXCP_ON_TCP_IP();
                case "XCP_ON_UDP_IP": return new A2LXCP_ON_UDP_IP();
                case "XCP_ON_SxI": return new A2LXCP_ON_SxI();
            }
            // The generic node keeps the keyword, so FixedCount still finds its entry in
            // FixedCounts when it has one.
            return new A2LXCP_NODE(keyword);
        }

        /// <summary>
        /// TimeUnits and TimeFactors are parallel arrays of 13 entries indexed by the unit code;
        /// both must grow together or getCycleTime would index past one of them.
        /// </summary>
        private static readonly string[] TimeUnits = { "ns", "ns", "ns", "µs", "µs", "µs", "ms", "ms", "ms", "s", "ps", "ps", "ps" };
        private static readonly int[] TimeFactors = { 1, 10, 100, 1, 10, 100, 1, 10, 100, 1, 1, 10, 100 };

        /// <summary>
        /// Cycle time of an event as text ("10 ms"); "-" for a non-cyclic event.
        /// </summary>
        public static string getCycleTime(byte timeUnit, byte timeCycle)
        {
            // A cycle of 0 marks a non-cyclic event, and a unit code beyond the tables would
            // overrun the arrays, so both give "-".
            if (timeCycle == 0 || timeUnit >= TimeUnits.Length)
                return "-";
            // Example: unit 6, cycle 10 gives 10 * 1 = "10 ms"; unit 2, cycle 5 gives 5 * 100 =
            // "500 ns". The product is built in int, so a byte cycle times 100 cannot overflow.
            return (timeCycle * TimeFactors[timeUnit]).ToString(CultureInfo.InvariantCulture) + " " + TimeUnits[timeUnit];
        }

        /// <summary>
        /// The explicit casts keep only the low bits of the parsed number, so a parameter of 300
        /// read as a byte yields 44.
        /// </summary>
        protected byte parByte(int idx) => (byte)toLong(getPar(idx));
        protected ushort parUShort(int idx) => (ushort)toLong(getPar(idx));
        /// <summary>
        /// def is handed to getKwNum as the value to use when the keyword is absent.
        /// </summary>
        protected uint kwUInt(string kw, uint def) => (uint)getKwNum(kw, def);

        /// <summary>
        /// A COMMUNICATION_MODE_SUPPORTED keyword: BLOCK [SLAVE] [MASTER maxBS minST] [INTERLEAVED queueSize].
        /// </summary>
        protected XCPCommModesSupported getCommModes()
        {
            // With no COMMUNICATION_MODE_SUPPORTED keyword the caller gets all-zero settings.
            var result = new XCPCommModesSupported();
            List<string> args = getKw("COMMUNICATION_MODE_SUPPORTED");
            if (args == null)
                return result;
            for (int i = 0; i < args.Count; i++)
            {
                // BLOCK and any unknown token fall through the switch without effect; only SLAVE,
                // MASTER and INTERLEAVED set bits.
                switch (args[i])
                {
                    case "SLAVE":
                        result.CommMode |= CommMode.Slave_Block_Mode;
                        break;
                    case "MASTER":
                        result.CommMode |= CommMode.Master_Block_Mode;
                        // The two numbers are consumed only if two more arguments exist and the
                        // first is numeric; "MASTER 8 2" gives MaxBS 8 and MinST 2, while "MASTER
                        // INTERLEAVED 4" leaves both 0 and lets INTERLEAVED be handled next.
                        if (i + 2 < args.Count && isNumber(args[i + 1]))
                        {
                            result.MaxBS = (byte)toLong(args[++i]);
                            result.MinST = (byte)toLong(args[++i]);
                        }
                        break;
                    case "INTERLEAVED":
                        result.CommMode |= CommMode.Slave_Interleaved_Mode;
                        // Advancing i past the consumed number keeps the loop from reading it
                        // again as a keyword.
                        if (i + 1 < args.Count && isNumber(args[i + 1]))
                            result.QueueSize = (byte)toLong(args[++i]);
                        break;
                }
            }
            // Master block mode and interleaved mode together.
            if ((result.CommMode & (CommMode.Master_Block_Mode | CommMode.Slave_Interleaved_Mode)) == (CommMode.Master_Block_Mode | CommMode.Slave_Interleaved_Mode))
                result.CommMode |= CommMode.Master_Block_Mode_Interleaved_Mode;
            return result;
        }
    }

    public partial class A2LXCP_PROTOCOL_LAYER : A2LXCP_NODE
    {
        internal A2LXCP_PROTOCOL_LAYER() : base("PROTOCOL_LAYER") { }
        public A2LXCP_PROTOCOL_LAYER(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// T1..T7 in ms.
        /// </summary>
        [Category("Timing")]
        public int[] Timings => Enumerable.Range(1, 7).Select(i => (int)toLong(getPar(i))).ToArray();

        /// <summary>
        /// Parameters 1 to 7 are the timings, 8 MaxCTO, 9 MaxDTO, 10 byte order, 11 address
        /// granularity.
        /// </summary>
        [Category("Protocol")]
        public byte MaxCTO
        {
            get { return parByte(8); }
            // Written with the invariant culture so the text parses back as the same number.
            set { setPar(8, value.ToString(CultureInfo.InvariantCulture)); }
        }

        [Category("Protocol")]
        public ushort MaxDTO
        {
            get { return parUShort(9); }
            set { setPar(9, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Any text other than BYTE_ORDER_MSB_FIRST, including no parameter, reads as MSB_LAST.
        /// </summary>
        [Category("Protocol")]
        public BYTEORDER_TYPE ByteOrder => getPar(10) == "BYTE_ORDER_MSB_FIRST" ? BYTEORDER_TYPE.MSB_FIRST : BYTEORDER_TYPE.MSB_LAST;

        /// <summary>
        /// ADDRESS_GRANULARITY in bytes (1, 2 or 4).
        /// </summary>
        [Category("Protocol")]
        public int AddressGranularity => getPar(11) == "ADDRESS_GRANULARITY_DWORD" ? 4 : getPar(11) == "ADDRESS_GRANULARITY_WORD" ? 2 : 1;

        /// <summary>
        /// The optional commands the slave supports.
        /// </summary>
        [Category("Protocol")]
        public ICollection<string> OptionalCmds => new HashSet<string>(getKwAll("OPTIONAL_CMD").Where(a => a.Count > 0).Select(a => a[0]));

        /// <summary>
        /// Parsed anew on each read by getCommModes.
        /// </summary>
        [Browsable(false)]
        public XCPCommModesSupported CommModesSupported => getCommModes();

        /// <summary>
        /// COMM_MODE_BASIC of the CONNECT response: byte order, address granularity, slave block mode.
        /// </summary>
        [Browsable(false)]
        public CommModeBasic CommModeBasic
        {
            get
            {
                // Built from the other properties on each read, so it follows any change to the
                // parameters.
                CommModeBasic basic = 0;
                if (ByteOrder == BYTEORDER_TYPE.MSB_FIRST)
                    basic |= CommModeBasic.BYTE_ORDER;
                // Granularity 2 and 4 each map to one CommModeBasic flag; granularity 1 sets
                // neither.
                if (AddressGranularity == 2)
                    basic |= CommModeBasic.AddressGranularity1;
                else if (AddressGranularity == 4)
                    basic |= CommModeBasic.BlockSize;
                if ((CommModesSupported.CommMode & CommMode.Slave_Block_Mode) != 0)
                    basic |= CommModeBasic.SLAVE_BLOCK_MODE;
                // OPTIONAL is set whenever the keyword is present, even with no arguments.
                if (hasKw("COMMUNICATION_MODE_SUPPORTED"))
                    basic |= CommModeBasic.OPTIONAL;
                return basic;
            }
        }

        /// <summary>
        /// Whether GET_CAL_PAGE, SET_CAL_PAGE and COPY_CAL_PAGE are supported.
        /// </summary>
        public void getCALPageProperties(ref bool read, ref bool write, ref bool copy)
        {
            // The set is built once and queried three times; all three ref values are overwritten
            // whatever they held.
            ICollection<string> cmds = OptionalCmds;
            read = cmds.Contains("GET_CAL_PAGE");
            write = cmds.Contains("SET_CAL_PAGE");
            copy = cmds.Contains("COPY_CAL_PAGE");
        }
    }

    /// <summary>
    /// A static DAQ list with the event it is bound to (null if none).
    /// </summary>
    public sealed class DAQAndEvt
    {
        /// <summary>
        /// The static DAQ list this entry stands for.
        /// </summary>
        public A2LXCP_DAQ_LIST DAQList;
        /// <summary>
        /// Null only when the DAQ block holds no events at all.
        /// </summary>
        public A2LXCP_EVENT Evt;
    }

    public partial class A2LXCP_DAQ : A2LXCP_NODE
    {
        internal A2LXCP_DAQ() : base("DAQ") { }
        public A2LXCP_DAQ(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameter 0 holds the mode, 1 to 3 the counts below, 6 the identification field, 7 and 8
        /// the ODT entry sizes.
        /// </summary>
        [Category("DAQ")]
        public XCP_DAQ_MODE Mode => getPar(0) == "DYNAMIC" ? XCP_DAQ_MODE.DYNAMIC : XCP_DAQ_MODE.STATIC;

        public bool isDAQDynamic() => Mode == XCP_DAQ_MODE.DYNAMIC;

        [Category("DAQ")]
        public ushort MaxDAQ => parUShort(1);

        [Category("DAQ")]
        public ushort MaxEvtChn => parUShort(2);

        [Category("DAQ")]
        public byte MinDAQ => parByte(3);

        [Category("DAQ")]
        public XCP_ID_FIELD_TYPE IDField
        {
            get
            {
                switch (getPar(6))
                {
                    case "IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE": return XCP_ID_FIELD_TYPE.RELATIVE_BYTE;
                    case "IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD": return XCP_ID_FIELD_TYPE.RELATIVE_WORD;
                    case "IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED": return XCP_ID_FIELD_TYPE.RELATIVE_WORD_ALIGNED;
                }
                return XCP_ID_FIELD_TYPE.ABSOLUTE;
            }
        }

        /// <summary>
        /// GRANULARITY_ODT_ENTRY_SIZE_DAQ in bytes.
        /// </summary>
        [Category("DAQ")]
        public byte ODTEntrySize
        {
            // Any other text, including the BYTE variant or none, gives 1 byte.
            get
            {
                switch (getPar(7))
                {
                    case "GRANULARITY_ODT_ENTRY_SIZE_DAQ_WORD": return 2;
                    case "GRANULARITY_ODT_ENTRY_SIZE_DAQ_DWORD": return 4;
                    case "GRANULARITY_ODT_ENTRY_SIZE_DAQ_DLONG": return 8;
                }
                return 1;
            }
        }

        /// <summary>
        /// Parameter 8, read as a byte.
        /// </summary>
        [Category("DAQ")]
        public byte MaxODTEntrySize => parByte(8);

        /// <summary>
        /// The DAQ lists by number, each with its fixed event (else the first event).
        /// </summary>
        [Browsable(false)]
        public Dictionary<ushort, DAQAndEvt> DAQAndEvtMap
        {
            get
            {
                // A new dictionary on each read; changing it leaves the node untouched.
                var map = new Dictionary<ushort, DAQAndEvt>();
                // Collected once before the loop so each list is matched against the same event
                // list.
                List<A2LXCP_EVENT> events = getNodeList<A2LXCP_EVENT>();
                foreach (A2LXCP_DAQ_LIST list in getNodeList<A2LXCP_DAQ_LIST>())
                {
                    // A list without EVENT_FIXED has 0xFFFF, which usually matches no event Id, so
                    // it falls back to the first event; null when there are no events.
                    A2LXCP_EVENT evt = events.FirstOrDefault(e => e.Id == list.EventFixed) ?? events.FirstOrDefault();
                    // Two lists with the same DAQNo keep only the later one in the map.
                    map[list.DAQNo] = new DAQAndEvt { DAQList = list, Evt = evt };
                }
                return map;
            }
        }
    }

    public partial class A2LXCP_DAQ_LIST : A2LXCP_NODE
    {
        internal A2LXCP_DAQ_LIST() : base("DAQ_LIST") { }
        public A2LXCP_DAQ_LIST(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameter 0; this number keys DAQAndEvtMap.
        /// </summary>
        [Category("DAQ")]
        public ushort DAQNo => parUShort(0);

        /// <summary>
        /// DAQ_LIST_TYPE keyword, DAQ when absent.
        /// </summary>
        [Category("DAQ")]
        public XCP_DAQ_LIST_TYPE DAQListType => getKwEnum("DAQ_LIST_TYPE", XCP_DAQ_LIST_TYPE.DAQ);

        /// <summary>
        /// MAX_ODT and MAX_ODT_ENTRIES default to 0 when absent.
        /// </summary>
        [Category("DAQ")]
        public byte MaxODT => (byte)getKwNum("MAX_ODT", 0);

        [Category("DAQ")]
        public byte MaxODTEntries => (byte)getKwNum("MAX_ODT_ENTRIES", 0);

        /// <summary>
        /// FIRST_PID; 0xFF if not given.
        /// </summary>
        [Category("DAQ")]
        public byte FirstPID => (byte)getKwNum("FIRST_PID", 0xFF);

        /// <summary>
        /// EVENT_FIXED; 0xFFFF if the list has no fixed event.
        /// </summary>
        [Category("DAQ")]
        public ushort EventFixed => (ushort)getKwNum("EVENT_FIXED", 0xFFFF);

        /// <summary>
        /// Whether the list is used (a setting of the session, not of the file).
        /// </summary>
        [Browsable(false)]
        public bool Active { get; set; } = true;
    }

    public partial class A2LXCP_EVENT : A2LXCP_NODE
    {
        internal A2LXCP_EVENT() : base("EVENT") { }
        public A2LXCP_EVENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Events are named by their short name, parameter 1.
        /// </summary>
        public override string Name => NameShort;

        /// <summary>
        /// Both names are stored quoted and returned without the quotes.
        /// </summary>
        [Category("Event")]
        public string NameLong => unquote(getPar(0));

        [Category("Event")]
        public string NameShort => unquote(getPar(1));

        /// <summary>
        /// Compared with a DAQ list's EventFixed when DAQAndEvtMap pairs lists with events.
        /// </summary>
        [Category("Event")]
        public ushort Id => parUShort(2);

        [Category("Event")]
        public XCP_DAQ_LIST_TYPE DAQListType => getParEnum(3, XCP_DAQ_LIST_TYPE.DAQ);

        [Category("Event")]
        public byte MaxDAQList => parByte(4);

        /// <summary>
        /// TimeCycle and TimeUnit are the two bytes getCycleTime takes to form the cycle text.
        /// </summary>
        [Category("Event")]
        public byte TimeCycle => parByte(5);

        [Category("Event")]
        public byte TimeUnit => parByte(6);

        [Category("Event")]
        public byte Priority => parByte(7);
    }

    public partial class A2LXCP_TIMESTAMP_SUPPORTED : A2LXCP_NODE
    {
        internal A2LXCP_TIMESTAMP_SUPPORTED() : base("TIMESTAMP_SUPPORTED") { }
        public A2LXCP_TIMESTAMP_SUPPORTED(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameter 0 holds the ticks, 1 the size, 2 the unit.
        /// </summary>
        [Category("Timestamp")]
        public ushort Ticks => parUShort(0);

        [Category("Timestamp")]
        public XCP_TIMESTAMP_SIZE Size
        {
            get
            {
                switch (getPar(1))
                {
                    case "SIZE_BYTE": return XCP_TIMESTAMP_SIZE.SIZE_BYTE;
                    case "SIZE_WORD": return XCP_TIMESTAMP_SIZE.SIZE_WORD;
                    case "SIZE_DWORD": return XCP_TIMESTAMP_SIZE.SIZE_DWORD;
                }
                // Any unrecognised or absent size reads as no timestamp.
                return XCP_TIMESTAMP_SIZE.NO_TIME_STAMP;
            }
        }

        /// <summary>
        /// The unit (UNIT_1NS .. UNIT_100PS).
        /// </summary>
        [Category("Timestamp")]
        public XCP_TIMESTAMP_RESOLUTION Resolution
        {
            get
            {
                XCP_TIMESTAMP_RESOLUTION value;
                // A missing parameter becomes empty, which yields "XCP_TIMESTAMP_" and fails to
                // parse.
                string unit = getPar(2) ?? string.Empty;
                // Example: "UNIT_10US" loses "UNIT_" to "10US", gains "_" to "10_US" and parses as
                // XCP_TIMESTAMP_10_US; "UNIT_1S" becomes "1_S". Anything unparsable reads as 1 ms.
                return Enum.TryParse("XCP_TIMESTAMP_" + unit.Replace("UNIT_", string.Empty).Replace("NS", "_NS").Replace("US", "_US").Replace("MS", "_MS").Replace("PS", "_PS").Replace("1S", "1_S"), out value)
                    ? value : XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_MS;
            }
        }

        /// <summary>
        /// True when TIMESTAMP_FIXED appears, whatever its arguments.
        /// </summary>
        [Category("Timestamp")]
        public bool IsFixed => hasKw("TIMESTAMP_FIXED");
    }

    public partial class A2LXCP_PAG : A2LXCP_NODE
    {
        internal A2LXCP_PAG() : base("PAG") { }
        public A2LXCP_PAG(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameter 0 only; FREEZE_SUPPORTED is a flag keyword.
        /// </summary>
        [Category("Paging")]
        public byte MaxSegments => parByte(0);

        [Category("Paging")]
        public bool FreezeSupported => hasKw("FREEZE_SUPPORTED");
    }

    public partial class A2LXCP_PGM : A2LXCP_NODE
    {
        internal A2LXCP_PGM() : base("PGM") { }
        public A2LXCP_PGM(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameter 0; any text but the two listed gives ABSOLUTE.
        /// </summary>
        [Category("Programming")]
        public XCP_PGM_MODE Mode => getPar(0) == "PGM_MODE_FUNCTIONAL" ? XCP_PGM_MODE.FUNCTIONAL
            : getPar(0) == "PGM_MODE_ABSOLUTE_AND_FUNCTIONAL" ? XCP_PGM_MODE.ABSOLUTE_AND_FUNCTIONAL : XCP_PGM_MODE.ABSOLUTE;

        [Category("Programming")]
        public byte MaxSectors => parByte(1);

        /// <summary>
        /// Parameter 2, the PGM block's own CTO size, apart from the one in PROTOCOL_LAYER.
        /// </summary>
        [Category("Programming")]
        public byte MaxCTO
        {
            get { return parByte(2); }
            set { setPar(2, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Same parsing as the protocol layer, applied to this block's keyword.
        /// </summary>
        [Browsable(false)]
        public XCPCommModesSupported CommModesSupported => getCommModes();
    }

    public partial class A2LXCP_CHECKSUM : A2LXCP_NODE
    {
        internal A2LXCP_CHECKSUM() : base("CHECKSUM") { }
        public A2LXCP_CHECKSUM(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// The checksum type (XCP_ADD_11 .. XCP_USER_DEFINED).
        /// </summary>
        [Category("Checksum")]
        public ChecksumType CheckSum
        {
            get
            {
                ChecksumType type;
                string text = getPar(0) ?? string.Empty;
                // The "XCP_" prefix is stripped before parsing, so "XCP_ADD_11" parses as ADD_11;
                // text that names no member falls back to USER_DEFINED.
                return Enum.TryParse(text.StartsWith("XCP_", StringComparison.Ordinal) ? text.Substring(4) : text, out type) ? type : ChecksumType.USER_DEFINED;
            }
        }

        /// <summary>
        /// uint.MaxValue when MAX_BLOCK_SIZE is absent.
        /// </summary>
        [Category("Checksum")]
        public uint MaxBlockSize => kwUInt("MAX_BLOCK_SIZE", uint.MaxValue);
    }

    /// <summary>
    /// SEGMENT of a memory segment's IF_DATA XCP.
    /// </summary>
    public partial class A2LXCP_SEGMENT : A2LXCP_NODE
    {
        internal A2LXCP_SEGMENT() : base("SEGMENT") { }
        public A2LXCP_SEGMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameters 0 to 2: segment number, page count, address extension.
        /// </summary>
        [Category("Paging")]
        public byte SegmentNo => parByte(0);

        [Category("Paging")]
        public byte Pages => parByte(1);

        [Category("Paging")]
        public byte AddressExtension => parByte(2);
    }

    public partial class A2LXCP_PAGE : A2LXCP_NODE
    {
        internal A2LXCP_PAGE() : base("PAGE") { }
        public A2LXCP_PAGE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("Paging")]
        public byte PageNo => parByte(0);
    }

    public partial class A2LXCP_ADDRESS_MAPPING : A2LXCP_NODE
    {
        internal A2LXCP_ADDRESS_MAPPING() : base("ADDRESS_MAPPING") { }
        public A2LXCP_ADDRESS_MAPPING(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameters 0, 1 and 2 give the address, the mapped address and the length.
        /// </summary>
        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint OriginalAddress => (uint)toLong(getPar(0));

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint MappingAddress => (uint)toLong(getPar(1));

        [Category("Memory")]
        public uint Length => (uint)toLong(getPar(2));
    }

    /// <summary>
    /// A transport layer (XCP_ON_CAN, _TCP_IP, _UDP_IP, _SxI).
    /// </summary>
    public abstract partial class A2LXCP_MEDIA : A2LXCP_NODE
    {
        /// <summary>
        /// The keyword constructor is used by create; the node-copy constructor puts src under
        /// parent.
        /// </summary>
        internal A2LXCP_MEDIA(string keyword) : base(keyword) { }
        protected A2LXCP_MEDIA(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// A copy beside the original (same parent, not added to it), e.g. for a simulated
        /// connection; StartLine int.MaxValue marks it as the simulator's.
        /// </summary>
        protected A2LXCP_MEDIA(A2LXCP_MEDIA src) : base(src, src.Parent) { StartLine = int.MaxValue; }

        /// <summary>
        /// Parameter 0 for every transport; the Ethernet and serial classes read their own value
        /// from parameter 1.
        /// </summary>
        [Category("Transport")]
        public ushort Version => parUShort(0);

        /// <summary>
        /// The settings of this transport layer: its own blocks first, else those of the IF_DATA.
        /// </summary>
        public void getSettings(out A2LXCP_PROTOCOL_LAYER protocolLayer, out A2LXCP_CHECKSUM checksum, out A2LXCP_PAG pag, out A2LXCP_DAQ daq, out A2LXCP_PGM pgm)
        {
            // Each out value is null when neither this node nor its parent holds that block.
            protocolLayer = find<A2LXCP_PROTOCOL_LAYER>();
            // The checksum also falls back to the first CHECKSUM found under the module's
            // RefModPar.
            checksum = find<A2LXCP_CHECKSUM>() ?? getParent<A2LMODULE>()?.RefModPar?.enumChildNodes<A2LXCP_CHECKSUM>().FirstOrDefault();
            pag = find<A2LXCP_PAG>();
            daq = find<A2LXCP_DAQ>();
            pgm = find<A2LXCP_PGM>();
        }

        /// <summary>
        /// A block inside this transport layer wins over one at the IF_DATA level; a node without a
        /// parent only searches itself.
        /// </summary>
        private T find<T>() where T : A2LNODE
        {
            return getNode<T>() ?? Parent?.getNode<T>();
        }

        /// <summary>
        /// Each transport class must name itself, e.g. "XCP on CAN".
        /// </summary>
        public abstract override string ToString();
    }

    public partial class A2LXCP_ON_CAN : A2LXCP_MEDIA
    {
        internal A2LXCP_ON_CAN() : base("XCP_ON_CAN") { }
        public A2LXCP_ON_CAN(A2LNODE src, A2LNODE parent) : base(src, parent) { }
        /// <summary>
        /// Copy for a simulated connection, as described at the A2LXCP_MEDIA copy constructor.
        /// </summary>
        public A2LXCP_ON_CAN(A2LXCP_ON_CAN src) : base(src) { }

        /// <summary>
        /// CAN_ID_BROADCAST; 0xFFFFFFFF if not given.
        /// </summary>
        [Category("CAN"), TypeConverter(typeof(TCHexType))]
        public uint CANIDBroadcast => kwUInt("CAN_ID_BROADCAST", uint.MaxValue);

        /// <summary>
        /// CAN_ID_MASTER: the ID of the commands.
        /// </summary>
        [Category("CAN"), TypeConverter(typeof(TCHexType))]
        public uint CANIDCmd
        {
            get { return kwUInt("CAN_ID_MASTER", uint.MaxValue); }
            // The setter writes the ID as hex text through toHex; the getter parses it back as a
            // number.
            set { setKw("CAN_ID_MASTER", toHex(value)); }
        }

        /// <summary>
        /// CAN_ID_SLAVE: the ID of the responses.
        /// </summary>
        [Category("CAN"), TypeConverter(typeof(TCHexType))]
        public uint CANIDResp
        {
            get { return kwUInt("CAN_ID_SLAVE", uint.MaxValue); }
            set { setKw("CAN_ID_SLAVE", toHex(value)); }
        }

        /// <summary>
        /// 0 when BAUDRATE is absent.
        /// </summary>
        [Category("CAN")]
        public uint Baudrate => kwUInt("BAUDRATE", 0);

        /// <summary>
        /// True whenever MAX_DLC_REQUIRED appears.
        /// </summary>
        [Category("CAN")]
        public bool MaxDLCRequired => hasKw("MAX_DLC_REQUIRED");

        /// <summary>
        /// Without CAN_ID_MASTER and CAN_ID_SLAVE the IDs are asked for by broadcast (GET_SLAVE_ID).
        /// </summary>
        [Category("CAN")]
        public bool RequestIDsByBroadcast => !hasKw("CAN_ID_MASTER") || !hasKw("CAN_ID_SLAVE");

        public override string ToString() => "XCP on CAN";
    }

    public partial class A2LXCP_CAN_FD : A2LXCP_NODE
    {
        internal A2LXCP_CAN_FD() : base("CAN_FD") { }
        public A2LXCP_CAN_FD(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// 64 when MAX_DLC is absent.
        /// </summary>
        [Category("CAN")]
        public byte MaxDLC => (byte)getKwNum("MAX_DLC", 64);

        [Category("CAN")]
        public uint DataTransferBaudrate => kwUInt("CAN_FD_DATA_TRANSFER_BAUDRATE", 0);

        [Category("CAN")]
        public bool MaxDLCRequired => hasKw("MAX_DLC_REQUIRED");
    }

    public partial class A2LXCP_DAQ_LIST_CAN_ID : A2LXCP_NODE
    {
        internal A2LXCP_DAQ_LIST_CAN_ID() : base("DAQ_LIST_CAN_ID") { }
        public A2LXCP_DAQ_LIST_CAN_ID(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Parameter 0, with the CAN ID mode in 1 and the ID in 2.
        /// </summary>
        [Category("CAN")]
        public ushort DAQNo => parUShort(0);

        /// <summary>
        /// The FIXED CAN ID; 0xFFFFFFFF for VARIABLE.
        /// </summary>
        [Category("CAN"), TypeConverter(typeof(TCHexType))]
        public uint CANId => getPar(1) == "FIXED" ? (uint)toLong(getPar(2)) : uint.MaxValue;
    }

    public abstract partial class A2LXCP_ON_ETHERNET : A2LXCP_MEDIA
    {
        internal A2LXCP_ON_ETHERNET(string keyword) : base(keyword) { }
        protected A2LXCP_ON_ETHERNET(A2LNODE src, A2LNODE parent) : base(src, parent) { }
        protected A2LXCP_ON_ETHERNET(A2LXCP_ON_ETHERNET src) : base(src) { }

        /// <summary>
        /// Parameter 1, since parameter 0 is the Version read by A2LXCP_MEDIA.
        /// </summary>
        [Category("Ethernet")]
        public ushort Port => parUShort(1);

        /// <summary>
        /// ADDRESS, else HOST_NAME (null if neither).
        /// </summary>
        [Category("Ethernet")]
        public string Address => getKwStr("ADDRESS") ?? getKwStr("HOST_NAME");
    }

    public partial class A2LXCP_ON_TCP_IP : A2LXCP_ON_ETHERNET
    {
        internal A2LXCP_ON_TCP_IP() : base("XCP_ON_TCP_IP") { }
        public A2LXCP_ON_TCP_IP(A2LNODE src, A2LNODE parent) : base(src, parent) { }
        public A2LXCP_ON_TCP_IP(A2LXCP_ON_TCP_IP src) : base(src) { }

        public override string ToString() => "XCP on TCP/IP";
    }

    public partial class A2LXCP_ON_UDP_IP : A2LXCP_ON_ETHERNET
    {
        internal A2LXCP_ON_UDP_IP() : base("XCP_ON_UDP_IP") { }
        public A2LXCP_ON_UDP_IP(A2LNODE src, A2LNODE parent) : base(src, parent) { }
        public A2LXCP_ON_UDP_IP(A2LXCP_ON_UDP_IP src) : base(src) { }

        public override string ToString() => "XCP on UDP/IP";
    }

    public partial class A2LXCP_ON_SxI : A2LXCP_MEDIA
    {
        internal A2LXCP_ON_SxI() : base("XCP_ON_SxI") { }
        public A2LXCP_ON_SxI(A2LNODE src, A2LNODE parent) : base(src, parent) { }
        public A2LXCP_ON_SxI(A2LXCP_ON_SxI src) : base(src) { }

        /// <summary>
        /// Parameter 1, read as an unsigned number.
        /// </summary>
        [Category("Serial")]
        public uint Baudrate => (uint)toLong(getPar(1));

        /// <summary>
        /// The HEADER_LEN_* parameter.
        /// </summary>
        [Category("Serial")]
        public XCP_HEADER_LEN HeaderLen
        {
            get
            {
                XCP_HEADER_LEN value;
                // Searches all tokens of the node for the first HEADER_LEN_ text instead of
                // reading a fixed parameter position.
                string text = mTokens.FirstOrDefault(t => t.StartsWith("HEADER_LEN_", StringComparison.Ordinal));
                // HEADER_LEN_BYTE when no such token exists or it names no member of
                // XCP_HEADER_LEN.
                return text != null && Enum.TryParse(text, out value) ? value : XCP_HEADER_LEN.HEADER_LEN_BYTE;
            }
        }

        public override string ToString() => "XCP on SxI";
    }
}
