/*
 * Gives typed access to the module-level blocks of an ASAP2 description tree: header, module,
 * module parameters and common settings, memory segments, record layouts, units, instances, blobs,
 * and some blocks that are kept as parsed. Most properties read or write a positional parameter or
 * a keyword of the node's tokens through base helpers such as getPar/setPar and getKw/setKw, so
 * setting a property edits the node in place. A2LMODULE gathers address ranges, empty memory
 * segments and CCP/XCP interfaces from its children. A2LRECORD_LAYOUT builds entry objects that
 * write their changes back to their owner's keywords, and it sums their aligned sizes. A2LINSTANCE
 * turns a typedef into concrete child nodes at its own address and recurses into structure
 * components.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.XCP;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    public partial class A2LHEADER : A2LNODE
    {
        /// <summary>
        /// The empty quoted string is the parameter that Description reads and writes at index 0,
        /// since a header has no name.
        /// </summary>
        public A2LHEADER() : base(A2LType.HEADER, "\"\"") { }
        public A2LHEADER(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public string Description
        {
            // The text is stored quoted, so it is unquoted on read and quoted on write, and
            // callers only see plain text.
            get { return unquote(getPar(0)); }
            set { setPar(0, quote(value)); }
        }

        [Category("General")]
        public string Version
        {
            get { return getKwStr("VERSION"); }
            set { setKwStr("VERSION", value); }
        }

        [Category("General")]
        public string ProjectNo
        {
            // PROJECT_NO goes through the identifier helpers, while VERSION above goes through the
            // string helpers.
            get { return getKwIdent("PROJECT_NO"); }
            set { setKwIdent("PROJECT_NO", value); }
        }
    }

    public partial class A2LMODULE : A2LNAMEDNODE
    {
        /// <summary>
        /// A new module holds only a name and an empty quoted description.
        /// </summary>
        public A2LMODULE() : base(A2LType.MODULE, "NewModule \"\"") { }
        public A2LMODULE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// The child lookups below can return null, and the callers in this file guard them with ?.
        /// for that reason.
        /// </summary>
        [Browsable(false)]
        public A2LMOD_PAR RefModPar => getNode<A2LMOD_PAR>();

        [Browsable(false)]
        public A2LMOD_COMMON RefModCommon => getNode<A2LMOD_COMMON>();

        [Browsable(false)]
        public A2LVARIANT_CODING RefVariantCoding => getNode<A2LVARIANT_CODING>();

        /// <summary>
        /// The memory used by the measurements and characteristics, merged.
        /// </summary>
        public MemoryRangeList getMemoryRanges()
        {
            var ranges = new MemoryRangeList();
            // Each node that carries an address adds one range that starts at its address and
            // spans getMemorySize bytes.
            foreach (A2LADDRESS node in getNodeList<A2LADDRESS>())
            {
                uint address = node.Address;
                int size = node.getMemorySize();
                // uint.MaxValue and 0 both count as no address here, and a size of 0 or less would
                // give an empty or inverted range.
                if (address == uint.MaxValue || address == 0 || size <= 0)
                    continue;
                // uint plus int is computed as long and then cast back, so address 0x1000 with
                // size 4 gives the range 0x1000 to 0x1004.
                ranges.Add(new MemoryRange(address, (uint)(address + size)));
            }
            // Without reduce, the caller would get one range per node instead of the merged list
            // the summary promises.
            ranges.reduce();
            return ranges;
        }

        /// <summary>
        /// One empty segment for each MEMORY_SEGMENT of the module (null if it has none),
        /// the data segments first if asked.
        /// </summary>
        public MemorySegmentList createInitialMemorySegments(bool sortDataSegmentsToFront)
        {
            // Segments are taken only from MOD_PAR, so a module without MOD_PAR yields null, just
            // as a module without segments does.
            List<A2LMEMORY_SEGMENT> segments = RefModPar?.getNodeList<A2LMEMORY_SEGMENT>();
            if (segments == null || segments.Count == 0)
                return null;
            // Each segment keeps only its address, size and program type. Size is cast from uint
            // to int for MemorySegment.
            var list = new MemorySegmentList(segments.Select(s => new MemorySegment(s.Address, (int)s.Size, s.PrgType)));
            if (sortDataSegmentsToFront)
                list.Sort(MemorySegmentList.sortDataSegsToFront);
            return list;
        }

        /// <summary>
        /// The CCP transport layer of the module's IF_DATA, if any.
        /// </summary>
        public A2LCCP_TP_BLOB getCCPInterface()
        {
            // IF_DATA blocks are searched in order, and the first one that has a CCP
            // transport-layer node wins. Later ones are ignored, and the result is null if there
            // is none.
            return getNodeList<A2LIF_DATA>().Select(d => d.getNode<A2LCCP_TP_BLOB>()).FirstOrDefault(b => b != null);
        }

        /// <summary>
        /// The XCP transport layers of the module's IF_DATA.
        /// </summary>
        public IList<A2LXCP_MEDIA> getXCPInterfaces()
        {
            // Unlike getCCPInterface, this collects every XCP media node from every IF_DATA, in
            // IF_DATA order. It returns an empty list, not null, when there are none.
            var list = new List<A2LXCP_MEDIA>();
            foreach (A2LIF_DATA ifData in getNodeList<A2LIF_DATA>())
                list.AddRange(ifData.enumChildNodes<A2LXCP_MEDIA>());
            return list;
        }
    }

    public partial class A2LMOD_COMMON : A2LNODE
    {
        public A2LMOD_COMMON() : base(A2LType.MOD_COMMON, "\"\"") { }
        public A2LMOD_COMMON(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public string Description
        {
            get { return unquote(getPar(0)); }
            set { setPar(0, quote(value)); }
        }

        [Category("Memory"), TypeConverter(typeof(TCByteOrderWithNotSet))]
        public BYTEORDER_TYPE BYTE_ORDER
        {
            // A missing or unparseable BYTE_ORDER reads as NotSet.
            get { return getKwEnum("BYTE_ORDER", BYTEORDER_TYPE.NotSet); }
            // NotSet passes null to the keyword helper. MSB_FIRST is written as is, and every
            // other value is written as MSB_LAST.
            set { setKwIdent("BYTE_ORDER", value == BYTEORDER_TYPE.NotSet ? null : value == BYTEORDER_TYPE.MSB_FIRST ? "MSB_FIRST" : "MSB_LAST"); }
        }

        /// <summary>
        /// The default record layout (DEPOSIT ABSOLUTE/DIFFERENCE).
        /// </summary>
        [Category("Memory")]
        public string Deposit
        {
            get { return getKwIdent("DEPOSIT"); }
            set { setKwIdent("DEPOSIT", value); }
        }

        /// <summary>
        /// ALIGNMENT_BYTE/WORD/LONG/INT64/FLOAT32_IEEE/FLOAT64_IEEE for a data type; 0 if not given.
        /// </summary>
        public int getAlignment(DATA_TYPE dataType)
        {
            // The keyword is chosen by data type, so SWORD looks up ALIGNMENT_WORD. A missing
            // keyword gives 0, which lets A2LRECORD_LAYOUT.getAlignment fall back further.
            return (int)getKwNum(A2LRECORD_LAYOUT.alignmentKeyword(dataType), 0);
        }
    }

    public partial class A2LMOD_PAR : A2LNODE
    {
        public A2LMOD_PAR() : base(A2LType.MOD_PAR, "\"\"") { }
        public A2LMOD_PAR(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public string Description
        {
            get { return unquote(getPar(0)); }
            set { setPar(0, quote(value)); }
        }

        /// <summary>
        /// EPROM identifier of the ECU software.
        /// </summary>
        [Category("General")]
        public string EPK
        {
            get { return getKwStr("EPK"); }
            // An empty string is passed as null instead of being written as an empty EPK.
            set { setKwStr("EPK", string.IsNullOrEmpty(value) ? null : value); }
        }

        /// <summary>
        /// Address of the EPROM identifier (ADDR_EPK); uint.MaxValue if none.
        /// </summary>
        [Category("General"), TypeConverter(typeof(TCHexType))]
        public uint EPKAddress
        {
            // The identifier text is parsed with toLong and truncated to uint. uint.MaxValue
            // stands for an absent ADDR_EPK.
            get { string raw = getKwIdent("ADDR_EPK"); return raw == null ? uint.MaxValue : (uint)toLong(raw); }
            // Setting uint.MaxValue passes null, which is the same value the getter reports when
            // ADDR_EPK is absent. Any other value is written in hex.
            set { setKw("ADDR_EPK", value == uint.MaxValue ? null : new[] { toHex(value) }); }
        }

        [Category("General")]
        public string Supplier
        {
            get { return getKwStr("SUPPLIER"); }
            set { setKwStr("SUPPLIER", value); }
        }

        [Category("General")]
        public string Customer
        {
            get { return getKwStr("CUSTOMER"); }
            set { setKwStr("CUSTOMER", value); }
        }

        [Category("General")]
        public string ECU
        {
            get { return getKwStr("ECU"); }
            set { setKwStr("ECU", value); }
        }

        /// <summary>
        /// SYSTEM_CONSTANT name/value pairs.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, string> SystemConstants
        {
            get
            {
                // A new dictionary is built on each get, so changing it does not change the node.
                var result = new Dictionary<string, string>();
                foreach (List<string> args in getKwAll("SYSTEM_CONSTANT"))
                {
                    // Only occurrences with exactly two arguments count, and for a duplicate name
                    // the later occurrence overwrites the earlier one.
                    if (args.Count == 2)
                        result[unquote(args[0])] = unquote(args[1]);
                }
                return result;
            }
        }

        /// <summary>
        /// Maps an ECU address through the ADDRESS_MAPPINGs of the segments' XCP IF_DATA
        /// (reverse: from the mapped address back). Addresses outside every mapping stay.
        /// </summary>
        public uint mapAddress(uint address, bool reverse, bool useAddressMapping)
        {
            // With mapping turned off, the address is returned unchanged whatever the mappings
            // say.
            if (!useAddressMapping)
                return address;
            // Mappings are tried in order, and the first one whose range holds the address wins.
            foreach (A2LXCP_ADDRESS_MAPPING mapping in enumChildNodes<A2LXCP_ADDRESS_MAPPING>())
            {
                uint from = reverse ? mapping.MappingAddress : mapping.OriginalAddress;
                uint to = reverse ? mapping.OriginalAddress : mapping.MappingAddress;
                // Testing address - from against Length avoids computing from + Length, which
                // could overflow. For example, original 0x80000000, mapping 0x0 and length 0x1000
                // map 0x80000010 to 0x10, and reverse maps 0x10 back to 0x80000010.
                if (address >= from && address - from < mapping.Length)
                    return to + (address - from);
            }
            return address;
        }
    }

    public partial class A2LMEMORY_SEGMENT : A2LNAMEDNODE
    {
        /// <summary>
        /// Parameter indices count the name as 0. Program type DATA is index 2, memory type FLASH
        /// is 3, attribute INTERN is 4, address is 5 and size is 6, and the five -1 values follow.
        /// </summary>
        public A2LMEMORY_SEGMENT() : base(A2LType.MEMORY_SEGMENT, "NewSegment \"\" DATA FLASH INTERN 0 0 -1 -1 -1 -1 -1") { }
        public A2LMEMORY_SEGMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("Memory")]
        public MEMORYPRG_TYPE PrgType
        {
            // Text that does not parse as MEMORYPRG_TYPE reads as DATA. The setter writes the enum
            // name.
            get { return getParEnum(2, MEMORYPRG_TYPE.DATA); }
            set { setPar(2, value.ToString()); }
        }

        /// <summary>
        /// EEPROM, EPROM, FLASH, RAM, ROM, REGISTER, NOT_IN_ECU.
        /// </summary>
        [Category("Memory")]
        public string MemoryType
        {
            get { return getPar(3); }
            set { setPar(3, value); }
        }

        /// <summary>
        /// INTERN or EXTERN.
        /// </summary>
        [Category("Memory")]
        public string Attribute
        {
            get { return getPar(4); }
            set { setPar(4, value); }
        }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint Address
        {
            // The text is parsed as long and truncated to uint.
            get { return (uint)toLong(getPar(5)); }
            set { setPar(5, toHex(value)); }
        }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint Size
        {
            get { return (uint)toLong(getPar(6)); }
            // Size is written in hex here, while A2LBLOB.Size is written in decimal.
            set { setPar(6, toHex(value)); }
        }

        /// <summary>
        /// The address the segment's data has in the data file: Address mapped through the
        /// segment's ADDRESS_MAPPING, if there is one.
        /// </summary>
        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint RelativeAddress
        {
            get
            {
                uint address = Address;
                // This uses the same range test as A2LMOD_PAR.mapAddress, but only on this
                // segment's own mappings, and the first match wins. For example, Address
                // 0x80001000 with a mapping from 0x80000000 to 0x0 gives 0x1000.
                A2LXCP_ADDRESS_MAPPING mapping = enumChildNodes<A2LXCP_ADDRESS_MAPPING>().FirstOrDefault(m => address >= m.OriginalAddress && address - m.OriginalAddress < m.Length);
                return mapping == null ? address : mapping.MappingAddress + (address - mapping.OriginalAddress);
            }
        }
    }

    /// <summary>
    /// One entry of a layout: its keyword, position and data type.
    /// </summary>
    public partial class A2LRECORD_LAYOUT
    {
        /// <summary>
        /// Each instance is a snapshot of one keyword's arguments. The Position and DataType
        /// setters call store, which rewrites the Owner's keyword from toArgs, so changes reach the
        /// layout only once Owner and Keyword are set.
        /// </summary>
        public class ItemLayoutDesc
        {
            /// <summary>
            /// Owner is null until the record layout that created or accepted the entry sets it,
            /// and while it is null, store writes nothing.
            /// </summary>
            internal A2LRECORD_LAYOUT Owner;

            /// <summary>
            /// The entry's keyword (FNC_VALUES, AXIS_PTS_X, NO_AXIS_PTS_X, ...).
            /// </summary>
            public string Keyword { get; internal set; }
            private int mPosition;
            private DATA_TYPE mDataType;

            public ItemLayoutDesc(int position, DATA_TYPE dataType)
            {
                mPosition = position;
                mDataType = dataType;
            }

            public int Position
            {
                get { return mPosition; }
                set { mPosition = value; store(); }
            }

            public DATA_TYPE DataType
            {
                get { return mDataType; }
                set { mDataType = value; store(); }
            }

            /// <summary>
            /// The keyword's arguments.
            /// </summary>
            internal virtual string[] toArgs()
            {
                // Position is written with the invariant culture and the data type as its enum
                // name. Entries read as BYTE, WORD or LONG are therefore written back as UBYTE,
                // UWORD or ULONG.
                return new[] { mPosition.ToString(CultureInfo.InvariantCulture), mDataType.ToString() };
            }

            protected void store()
            {
                Owner?.setKw(Keyword, toArgs());
            }

            public override string ToString()
            {
                // For example, an entry gives "FNC_VALUES 1 UWORD ROW_DIR DIRECT".
                return Keyword + " " + string.Join(" ", toArgs());
            }
        }

        /// <summary>
        /// FNC_VALUES: position, data type, index mode, address type.
        /// </summary>
        public class FncValuesLayoutDesc : ItemLayoutDesc
        {
            private INDEX_MODE mIndexMode;
            private ADDR_TYPE mAdressType;

            public FncValuesLayoutDesc(int position, DATA_TYPE dataType, INDEX_MODE indexMode, ADDR_TYPE addressType) : base(position, dataType)
            {
                mIndexMode = indexMode;
                mAdressType = addressType;
                // The keyword is fixed here, so the FncValues setter and store always target
                // FNC_VALUES.
                Keyword = "FNC_VALUES";
            }

            public INDEX_MODE IndexMode
            {
                get { return mIndexMode; }
                set { mIndexMode = value; store(); }
            }

            public ADDR_TYPE AdressType
            {
                get { return mAdressType; }
                set { mAdressType = value; store(); }
            }

            internal override string[] toArgs()
            {
                // The arguments are written in the order they are read: position, data type, index
                // mode, address type.
                return new[] { Position.ToString(CultureInfo.InvariantCulture), DataType.ToString(), mIndexMode.ToString(), mAdressType.ToString() };
            }
        }

        /// <summary>
        /// AXIS_PTS_X..5: position, data type, index order (INDEX_INCR/INDEX_DECR), address type.
        /// </summary>
        public class AxisPtsLayoutDesc : ItemLayoutDesc
        {
            /// <summary>
            /// These two fields are readonly, so changing the index order or address type means
            /// building a new entry. Position and DataType still write back through store.
            /// </summary>
            public readonly bool IndexIncreasing;
            public readonly ADDR_TYPE AdressType;

            /// <summary>
            /// The constructor leaves Keyword unset, and getAxisPts sets it to the axis keyword.
            /// </summary>
            public AxisPtsLayoutDesc(int position, DATA_TYPE dataType, bool indexIncreasing, ADDR_TYPE addressType) : base(position, dataType)
            {
                IndexIncreasing = indexIncreasing;
                AdressType = addressType;
            }

            internal override string[] toArgs()
            {
                // The bool is written back as INDEX_INCR or INDEX_DECR.
                return new[] { Position.ToString(CultureInfo.InvariantCulture), DataType.ToString(), IndexIncreasing ? "INDEX_INCR" : "INDEX_DECR", AdressType.ToString() };
            }
        }
    }

    /// <summary>
    /// The memory layout of characteristics and axis points.
    /// </summary>
    public partial class A2LRECORD_LAYOUT : A2LNAMEDNODE
    {
        /// <summary>
        /// These are the keywords that LayoutEntries scans, and so the only ones that getSize
        /// counts. FIX_NO_AXIS_PTS, ALIGNMENT and STATIC_RECORD_LAYOUT are not entries. The final
        /// order comes from the sort by position, not from this array.
        /// </summary>
        private static readonly string[] PositionKeywords =
        {
            "FNC_VALUES", "IDENTIFICATION",
            "AXIS_PTS_X", "AXIS_PTS_Y", "AXIS_PTS_Z", "AXIS_PTS_4", "AXIS_PTS_5",
            "AXIS_RESCALE_X", "AXIS_RESCALE_Y", "AXIS_RESCALE_Z", "AXIS_RESCALE_4", "AXIS_RESCALE_5",
            "NO_AXIS_PTS_X", "NO_AXIS_PTS_Y", "NO_AXIS_PTS_Z", "NO_AXIS_PTS_4", "NO_AXIS_PTS_5",
            "NO_RESCALE_X", "NO_RESCALE_Y", "NO_RESCALE_Z", "NO_RESCALE_4", "NO_RESCALE_5",
            "OFFSET_X", "OFFSET_Y", "OFFSET_Z", "OFFSET_4", "OFFSET_5",
            "DIST_OP_X", "DIST_OP_Y", "DIST_OP_Z", "DIST_OP_4", "DIST_OP_5",
            "SHIFT_OP_X", "SHIFT_OP_Y", "SHIFT_OP_Z", "SHIFT_OP_4", "SHIFT_OP_5",
            "SRC_ADDR_X", "SRC_ADDR_Y", "SRC_ADDR_Z", "SRC_ADDR_4", "SRC_ADDR_5",
            "RIP_ADDR_W", "RIP_ADDR_X", "RIP_ADDR_Y", "RIP_ADDR_Z", "RIP_ADDR_4", "RIP_ADDR_5",
            "RESERVED",
        };

        /// <summary>
        /// Axis index 0 to 4 maps to suffix X, Y, Z, 4, 5. Code that takes the text after
        /// "AXIS_PTS_" maps it back with Array.IndexOf.
        /// </summary>
        internal static readonly string[] AxisNames = { "X", "Y", "Z", "4", "5" };

        public A2LRECORD_LAYOUT() : base(A2LType.RECORD_LAYOUT, "NewRecordLayout") { }
        public A2LRECORD_LAYOUT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// The default text of a record layout holds only a name, with no description parameter.
        /// </summary>
        internal override int DescriptionIndex => -1;

        /// <summary>
        /// FNC_VALUES (null if the layout has none).
        /// </summary>
        [Browsable(false)]
        public FncValuesLayoutDesc FncValues
        {
            get
            {
                List<string> args = getKw("FNC_VALUES");
                if (args == null || args.Count < 4)
                    return null;
                // A FNC_VALUES with fewer than four arguments gives null. An unparseable index
                // mode reads as ROW_DIR and an unparseable address type as DIRECT. Owner is set so
                // that the setters write back.
                return new FncValuesLayoutDesc((int)toLong(args[0]), parseDataType(args[1]), parseEnum(args[2], INDEX_MODE.ROW_DIR), parseEnum(args[3], ADDR_TYPE.DIRECT)) { Owner = this };
            }
            set
            {
                if (value != null)
                {
                    value.Owner = this;
                    // The owner and keyword are forced, so an entry built by a caller writes to
                    // this layout's FNC_VALUES. A null value passes null args.
                    value.Keyword = "FNC_VALUES";
                }
                setKw("FNC_VALUES", value?.toArgs());
            }
        }

        /// <summary>
        /// AXIS_PTS_X..5 of axis 0..4 (null if not there).
        /// </summary>
        public AxisPtsLayoutDesc getAxisPts(int axis)
        {
            // An axis outside 0 to 4 throws IndexOutOfRangeException from the array lookup.
            string keyword = "AXIS_PTS_" + AxisNames[axis];
            List<string> args = getKw(keyword);
            if (args == null || args.Count < 4)
                return null;
            // Any third argument other than INDEX_DECR counts as increasing.
            return new AxisPtsLayoutDesc((int)toLong(args[0]), parseDataType(args[1]), args[2] != "INDEX_DECR", parseEnum(args[3], ADDR_TYPE.DIRECT)) { Owner = this, Keyword = keyword };
        }

        /// <summary>
        /// FIX_NO_AXIS_PTS_X..5 of axis 0..4 (0 if not there).
        /// </summary>
        public int getFixNoAxisPts(int axis)
        {
            // A missing FIX_NO_AXIS_PTS keyword for the axis gives 0.
            return (int)getKwNum("FIX_NO_AXIS_PTS_" + AxisNames[axis], 0);
        }

        /// <summary>
        /// All entries with a position, ordered by position.
        /// </summary>
        [Browsable(false)]
        public List<ItemLayoutDesc> LayoutEntries
        {
            get
            {
                var list = new List<ItemLayoutDesc>();
                foreach (string keyword in PositionKeywords)
                {
                    // Every occurrence of the keyword is visited, and occurrences with fewer than
                    // two arguments are skipped.
                    foreach (List<string> args in getKwAll(keyword))
                    {
                        if (args.Count < 2)
                            continue;
                        ItemLayoutDesc item;
                        // FNC_VALUES and AXIS_PTS become typed entries built by their own readers.
                        // These can return null when they find fewer than four arguments, and such
                        // entries are dropped. Other keywords become plain position and data type
                        // entries.
                        if (keyword == "FNC_VALUES")
                            item = FncValues;
                        else if (keyword.StartsWith("AXIS_PTS_", StringComparison.Ordinal))
                            item = getAxisPts(Array.IndexOf(AxisNames, keyword.Substring(9)));
                        else
                            item = new ItemLayoutDesc((int)toLong(args[0]), parseDataType(args[1])) { Owner = this, Keyword = keyword };
                        if (item != null)
                            list.Add(item);
                    }
                }
                // For example, NO_AXIS_PTS_X at 1, AXIS_PTS_X at 2 and FNC_VALUES at 3 come out in
                // that order whatever the scan order was.
                list.Sort((a, b) => a.Position.CompareTo(b.Position));
                return list;
            }
        }

        [Category("Memory")]
        public bool StaticRecordLayout => hasKw("STATIC_RECORD_LAYOUT");

        /// <summary>
        /// The alignment of a data type: the layout's own, else the module's, else its size.
        /// </summary>
        public int getAlignment(DATA_TYPE dataType)
        {
            // The layout's own keyword comes first. A value of 0 means it is absent, and the
            // module's MOD_COMMON is asked next. A missing module or MOD_COMMON also gives 0.
            int alignment = (int)getKwNum(alignmentKeyword(dataType), 0);
            if (alignment == 0)
                alignment = getParent<A2LMODULE>()?.RefModCommon?.getAlignment(dataType) ?? 0;
            // Otherwise the data type's size is used, so SWORD aligns to 2. Math.Max keeps the
            // result at least 1 for types of size 0.
            return alignment > 0 ? alignment : Math.Max(1, dataType.getSizeInByte());
        }

        internal static string alignmentKeyword(DATA_TYPE dataType)
        {
            // The word, long, int64 and float types have their own keywords, and every other type
            // falls through to ALIGNMENT_BYTE.
            switch (dataType)
            {
                case DATA_TYPE.UWORD:
                case DATA_TYPE.SWORD:
                    return "ALIGNMENT_WORD";
                case DATA_TYPE.ULONG:
                case DATA_TYPE.SLONG:
                    return "ALIGNMENT_LONG";
                case DATA_TYPE.A_UINT64:
                case DATA_TYPE.A_INT64:
                    return "ALIGNMENT_INT64";
                case DATA_TYPE.FLOAT32_IEEE:
                    return "ALIGNMENT_FLOAT32_IEEE";
                case DATA_TYPE.FLOAT64_IEEE:
                    return "ALIGNMENT_FLOAT64_IEEE";
                case DATA_TYPE.FLOAT16_IEEE:
                    return "ALIGNMENT_FLOAT16_IEEE";
            }
            return "ALIGNMENT_BYTE";
        }

        /// <summary>
        /// Bytes of an object with this layout: the function values times elements, the axis
        /// points times their counts (axisPoints(axis)), one of each other entry, each aligned.
        /// </summary>
        internal int getSize(int elements, Func<int, int> axisPoints)
        {
            // Entries are placed in position order, each aligned up from the end of the one
            // before. Positions decide only the order and not the offsets. No padding is added
            // after the last entry.
            int offset = 0;
            foreach (ItemLayoutDesc item in LayoutEntries)
            {
                int size = item.DataType.getSizeInByte();
                int count = 1;
                // FNC_VALUES repeats once per element, axis points repeat once per axis point, and
                // every other entry counts once.
                if (item is FncValuesLayoutDesc)
                    count = elements;
                else if (item is AxisPtsLayoutDesc)
                {
                    int axis = Array.IndexOf(AxisNames, item.Keyword.Substring(9));
                    // A fixed axis point count in the layout takes precedence over the caller's
                    // axisPoints callback.
                    count = getFixNoAxisPts(axis) > 0 ? getFixNoAxisPts(axis) : axisPoints(axis);
                }
                // For example, with UBYTE NO_AXIS_PTS_X, UWORD AXIS_PTS_X with 4 points, UWORD
                // FNC_VALUES with 4 elements and no alignment keywords, the offset goes from 0 to
                // 1, aligns to 2 and reaches 10, then stays aligned and ends at 18.
                offset = Extensions.alignUp(offset, getAlignment(item.DataType));
                offset += size * count;
            }
            return offset;
        }

        /// <summary>
        /// BYTE, WORD and LONG are accepted as aliases for the unsigned types. Unknown text reads
        /// as UBYTE.
        /// </summary>
        private static DATA_TYPE parseDataType(string text)
        {
            switch (text)
            {
                case "BYTE": return DATA_TYPE.UBYTE;
                case "WORD": return DATA_TYPE.UWORD;
                case "LONG": return DATA_TYPE.ULONG;
            }
            return parseEnum(text, DATA_TYPE.UBYTE);
        }

        private static T parseEnum<T>(string text, T def) where T : struct
        {
            T value;
            // Enum.TryParse is case-sensitive here, and text that fails to parse yields the given
            // default.
            return Enum.TryParse(text, out value) ? value : def;
        }
    }

    public partial class A2LUNIT : A2LNAMEDNODE
    {
        /// <summary>
        /// The parameters are name, long identifier, display (index 2) and type, with DERIVED as
        /// the default.
        /// </summary>
        public A2LUNIT() : base(A2LType.UNIT, "NewUnit \"\" \"\" DERIVED") { }
        public A2LUNIT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public string Display
        {
            get { return unquote(getPar(2)); }
            set { setPar(2, quote(value)); }
        }
    }

    /// <summary>
    /// TYPEDEF_AXIS, _BLOB, _CHARACTERISTIC, _MEASUREMENT and _STRUCTURE.
    /// </summary>
    public partial class A2LTYPEDEF : A2LNAMEDNODE
    {
        /// <summary>
        /// This internal constructor passes null default text, unlike the other nodes'
        /// constructors, which pass a template.
        /// </summary>
        internal A2LTYPEDEF(A2LType type) : base(type, null) { }
        public A2LTYPEDEF(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    public partial class A2LINSTANCE : A2LNAMEDNODE
    {
        /// <summary>
        /// The parameters are name, description, typedef name (index 2) and address (index 3).
        /// </summary>
        public A2LINSTANCE() : base(A2LType.INSTANCE, "NewInstance \"\" NoTypedef 0") { }
        public A2LINSTANCE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("General")]
        public string TypedefName
        {
            get { return getPar(2); }
            set { setPar(2, value); }
        }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint Address
        {
            get { return (uint)toLong(getPar(3)); }
            set { setPar(3, toHex(value)); }
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // An instance refers only to a typedef, and only to the one whose name equals its
            // TypedefName.
            return target is A2LTYPEDEF && TypedefName == name;
        }

        /// <summary>
        /// Builds the objects the instance stands for as its children (IsInstanced; not written
        /// back): a MEASUREMENT, CHARACTERISTIC or AXIS_PTS from its typedef at its address, and
        /// for a structure one object per component, named "instance.component".
        /// </summary>
        internal void expand(A2LPROJECT project)
        {
            A2LTYPEDEF typedef;
            // A missing typedef name is looked up as an empty string rather than null. An unknown
            // typedef leaves the instance without children.
            if (project.TypeDefDict.TryGetValue(TypedefName ?? string.Empty, out typedef))
                expand(project, typedef, Name, Address, 0);
        }

        private void expand(A2LPROJECT project, A2LTYPEDEF typedef, string name, uint address, int depth)
        {
            List<string> t = typedef.mTokens;
            int fixedCount = typedef.FixedCount;
            // Tokens shorter than the typedef's fixed count are not copied. Nesting deeper than 16
            // stops, which bounds the recursion when structures contain each other.
            if (t.Count < fixedCount || depth > 16)
                return;
            A2LNODE node;
            // Every built node starts with the derived name and the typedef's second token. The
            // cases then splice the instance's address, in hex, into the typedef's fixed tokens at
            // the place each kind of node expects.
            var tokens = new List<string> { name, t[1] };
            switch (typedef.Type)
            {
                case A2LType.TYPEDEF_MEASUREMENT:
                    node = new A2LMEASUREMENT();
                    tokens.AddRange(t.GetRange(2, 6));
                    tokens.AddRange(new[] { "ECU_ADDRESS", toHex(address) });
                    break;
                case A2LType.TYPEDEF_CHARACTERISTIC:
                    node = new A2LCHARACTERISTIC();
                    tokens.AddRange(new[] { t[2], toHex(address) });
                    tokens.AddRange(t.GetRange(3, 5));
                    break;
                case A2LType.TYPEDEF_AXIS:
                    node = new A2LAXIS_PTS();
                    tokens.Add(toHex(address));
                    tokens.AddRange(t.GetRange(2, 7));
                    break;
                case A2LType.TYPEDEF_STRUCTURE:
                    // Components need at least three tokens: name, typedef and offset. A component
                    // with an unknown typedef is skipped. Instance "inst" at 0x1000 with component
                    // "a" at offset 8 gives a child named "inst.a" at 0x1008, added to this same
                    // instance.
                    foreach (A2LNODE component in typedef.Childs?.Where(c => c.Type == A2LType.STRUCTURE_COMPONENT && c.mTokens.Count >= 3) ?? Enumerable.Empty<A2LNODE>())
                    {
                        A2LTYPEDEF sub;
                        if (project.TypeDefDict.TryGetValue(component.mTokens[1], out sub))
                            expand(project, sub, name + "." + component.mTokens[0], address + (uint)toLong(component.mTokens[2]), depth + 1);
                    }
                    return;
                default:
                    return;
            }
            // The node's default tokens are replaced, and the typedef's tokens after its fixed
            // count are appended as the node's optional part.
            node.mTokens.Clear();
            node.mTokens.AddRange(tokens);
            node.mTokens.AddRange(t.Skip(fixedCount));
            node.IsInstanced = true;
            // The built node takes this instance's source lines, so positions reported for it
            // point at the instance.
            node.StartLine = StartLine;
            node.EndLine = EndLine;
            if (typedef.Childs != null)
                node.Childs = typedef.Childs.Select(c => A2LParser.copyNode(c, node)).ToList();
            addChild(node, false);
        }
    }

    public partial class A2LBLOB : A2LNAMEDNODE
    {
        /// <summary>
        /// The parameters are name, description, address (index 2) and size (index 3).
        /// </summary>
        public A2LBLOB() : base(A2LType.BLOB, "NewBlob \"\" 0 0") { }
        public A2LBLOB(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint Address
        {
            get { return (uint)toLong(getPar(2)); }
            set { setPar(2, toHex(value)); }
        }

        [Category("Memory")]
        public uint Size
        {
            get { return (uint)toLong(getPar(3)); }
            // Size is written in decimal, while Address is written in hex.
            set { setPar(3, value.ToString(CultureInfo.InvariantCulture)); }
        }
    }

    public partial class A2LTRANSFORMER : A2LNAMEDNODE
    {
        internal A2LTRANSFORMER() : base(A2LType.TRANSFORMER, null) { }
        public A2LTRANSFORMER(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Like A2LRECORD_LAYOUT, a transformer has no description parameter.
        /// </summary>
        internal override int DescriptionIndex => -1;
    }

    public partial class A2LFRAME : A2LNAMEDNODE
    {
        internal A2LFRAME() : base(A2LType.FRAME, null) { }
        public A2LFRAME(A2LNODE src, A2LNODE parent) : base(src, parent) { }
    }

    /// <summary>
    /// Interface specific data; its first parameter names the interface (XCP, XCPplus, ASAP1B_CCP, ...).
    /// </summary>
    public partial class A2LIF_DATA : A2LNODE
    {
        internal A2LIF_DATA() : base(A2LType.IF_DATA) { }
        public A2LIF_DATA(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// IF_DATA, A2ML and CANAPE_ADDRESS_UPDATE all use -1 here. VARIANT_CODING uses 0.
        /// </summary>
        internal override int FixedCount => -1;

        /// <summary>
        /// Adding the first parameter gives IF_DATA blocks for different interfaces different
        /// names.
        /// </summary>
        public override string Name => mKeyword + " " + getPar(0);

        [Category("General")]
        public string InterfaceName => getPar(0);
    }

    /// <summary>
    /// The A2ML description of the IF_DATA blocks, kept as text.
    /// </summary>
    public partial class A2LA2ML : A2LNODE
    {
        internal A2LA2ML() : base(A2LType.A2ML) { }
        public A2LA2ML(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => -1;

        /// <summary>
        /// The text between /begin A2ML and /end A2ML, as read.
        /// </summary>
        [Browsable(false)]
        public string Text { get; set; }
    }

    public partial class A2LVARIANT_CODING : A2LNODE
    {
        internal A2LVARIANT_CODING() : base(A2LType.VARIANT_CODING) { }
        public A2LVARIANT_CODING(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => 0;
    }

    /// <summary>
    /// Vendor block CANAPE_ADDRESS_UPDATE (kept as read).
    /// </summary>
    public partial class A2LCANAPE_ADDRESS_UPDATE : A2LNODE
    {
        internal A2LCANAPE_ADDRESS_UPDATE() : base(A2LType.CANAPE_ADDRESS_UPDATE) { }
        public A2LCANAPE_ADDRESS_UPDATE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int FixedCount => -1;
    }
}
