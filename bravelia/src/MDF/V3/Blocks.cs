/*
 * Reads MDF 3 blocks into a tree through the reader's shared BinaryReader: the HD block follows
 * the DG chain, each DG its CG chain, each CG its CN chain, and each CN its conversion, source and
 * dependency blocks, all obtained from file.getBlock by position. BLOCKBASE reads the common
 * header and provides helpers for fixed text fields and linked TX blocks. Sample data are read
 * lazily: a channel asks its CG, and the CG asks its DG, which reads and splits the whole data
 * section once and caches the record lists by record id. Constructors read their fields in file
 * order from the stream position their base constructor sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using bravelia.Helpers;

namespace bravelia.MDF.V3
{
    /// <summary>
    /// MDF 3 block: two characters id, 16 bit size, then 32 bit links and data.
    /// </summary>
    public abstract class BLOCKBASE : IMDFBlock
    {
        /// <summary>
        /// Shared reader; every block reads through its BR, so the stream position is state shared
        /// by all of them.
        /// </summary>
        internal readonly MDFReader File;
        public string Id { get; }
        public long Position { get; }
        public ushort Size { get; }
        public virtual string Name => Id;

        /// <summary>
        /// Seeks to pos and reads the two-character id and the 16-bit size. A different id only
        /// logs an error, and construction goes on.
        /// </summary>
        internal BLOCKBASE(MDFReader file, long pos, string id)
        {
            File = file;
            Position = pos;
            // The seek is needed because blocks are built from links while the stream may be
            // anywhere.
            file.BR.BaseStream.Position = pos;
            Id = new string(file.BR.ReadChars(2));
            Size = file.BR.ReadUInt16();
            if (id != null && Id != id)
                file.addEvent(this, MessageType.Error, string.Format("block at {0}: {1} instead of {2}", pos, Id, id));
        }

        internal BinaryReader R => File.BR;

        /// <summary>
        /// Consumes exactly n bytes whatever the content, so the fields after it stay aligned, then
        /// cuts at the first NUL and trims.
        /// </summary>
        internal string chars(int n)
        {
            string s = File.TextEncoding.GetString(R.ReadBytes(n));
            int end = s.IndexOf('\0');
            return (end < 0 ? s : s.Substring(0, end)).Trim();
        }

        /// <summary>
        /// Text of the TX block at pos, null without one.
        /// </summary>
        internal string text(long pos)
        {
            // Link 0 means no text block.
            if (pos == 0)
                return null;
            // The position is saved and restored so a constructor can go on reading its own fields
            // after following a text link.
            long keep = R.BaseStream.Position;
            var tx = File.getBlock(pos, p => new TXBLOCK(File, p));
            R.BaseStream.Position = keep;
            return tx?.Text;
        }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Text block (TX, and PR for the program's data).
    /// </summary>
    public sealed class TXBLOCK : BLOCKBASE
    {
        public string Text { get; }

        internal TXBLOCK(MDFReader file, long pos) : base(file, pos, null)
        {
            // Size includes the 4 header bytes, so the rest is the text; Max keeps a too-small
            // size from giving a negative count.
            Text = chars(Math.Max(0, Size - 4));
        }
    }

    /// <summary>
    /// Root of the MDF 3 tree; its constructor builds the whole block tree by following the DG
    /// chain.
    /// </summary>
    public sealed class HDBLOCK : BLOCKBASE, IHDBLOCK
    {
        [Browsable(false)]
        public IList<IDGBLOCK> DGBlocks { get; } = new List<IDGBLOCK>();
        public ushort NumberOfDataGroups { get; }
        public string Date { get; }
        public string Time { get; }
        public string Author { get; }
        public string Organization { get; }
        public string Project { get; }
        public string Subject { get; }
        public string Comment { get; }
        public string ProgramData { get; }
        [Description("start in ns since 1.1.1970 (UTC), 0 before MDF 3.2")]
        public ulong TimeStamp { get; }
        public short UTCTimeOffset { get; }
        public ushort TimeQualityClass { get; }
        public string TimerIdentification { get; }
        public DateTime RecordingTime { get; }

        internal HDBLOCK(MDFReader file, long pos) : base(file, pos, "HD")
        {
            // The three links come first in the block: first DG, comment TX and program data PR.
            uint dg = R.ReadUInt32(), tx = R.ReadUInt32(), pr = R.ReadUInt32();
            NumberOfDataGroups = R.ReadUInt16();
            Date = chars(10);
            Time = chars(8);
            Author = chars(32);
            Organization = chars(32);
            Project = chars(32);
            Subject = chars(32);
            // A block of at least 208 bytes carries the time stamp fields; in a shorter block
            // TimeStamp stays 0 and the date and time strings are used.
            if (Size >= 208)
            {
                TimeStamp = R.ReadUInt64();
                UTCTimeOffset = R.ReadInt16();
                TimeQualityClass = R.ReadUInt16();
                TimerIdentification = chars(32);
            }
            // Nanoseconds become ticks by dividing by 100, as one tick is 100 ns. Example:
            // 1,000,000,000 ns gives 10,000,000 ticks, one second after 1970 UTC, shown as local
            // time. Without a time stamp the "dd:MM:yyyy HH:mm:ss" strings are parsed, and if that
            // fails RecordingTime stays default(DateTime).
            if (TimeStamp != 0)
                RecordingTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks((long)(TimeStamp / 100)).ToLocalTime();
            else if (DateTime.TryParseExact(Date + " " + Time, "dd:MM:yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime t))
                RecordingTime = t;
            Comment = text(tx);
            ProgramData = text(pr);
            // Stops at a 0 link, a block that could not be read, a block already in the list (a
            // cycle), or ushort.MaxValue groups.
            while (dg != 0 && DGBlocks.Count < ushort.MaxValue)
            {
                var block = file.getBlock(dg, p => new DGBLOCK(file, p));
                if (block == null || DGBlocks.Contains(block))
                    break;
                DGBlocks.Add(block);
                dg = block.NextDG;
            }
            // A count that differs from the announced one is only a warning; the groups found are
            // kept.
            if (DGBlocks.Count != NumberOfDataGroups)
                file.addEvent(this, MessageType.Warning, string.Format("{0} data groups found, {1} announced", DGBlocks.Count, NumberOfDataGroups));
        }
    }

    public sealed class DGBLOCK : BLOCKBASE, IDGBLOCK
    {
        /// <summary>
        /// Next DG in the chain; HDBLOCK follows it.
        /// </summary>
        internal readonly uint NextDG;
        [Browsable(false)]
        public IList<ICGBLOCK> CGBlocks { get; } = new List<ICGBLOCK>();
        public uint TriggerBlock { get; }
        public uint DataRecords { get; }
        public ushort NumberOfChannelGroups { get; }
        [Description("0: sorted, 1: record id before, 2: record id before and after each record")]
        public ushort NumberOfRecordIDs { get; }
        /// <summary>
        /// Record lists per record id, filled on the first getRecords call and shared by all groups
        /// of this DG.
        /// </summary>
        private Dictionary<ulong, List<byte[]>> records;

        internal DGBLOCK(MDFReader file, long pos) : base(file, pos, "DG")
        {
            NextDG = R.ReadUInt32();
            uint cg = R.ReadUInt32();
            TriggerBlock = R.ReadUInt32();
            DataRecords = R.ReadUInt32();
            NumberOfChannelGroups = R.ReadUInt16();
            NumberOfRecordIDs = R.ReadUInt16();
            while (cg != 0)
            {
                var block = file.getBlock(cg, p => new CGBLOCK(file, p, this));
                if (block == null || CGBlocks.Contains(block))
                    break;
                CGBlocks.Add(block);
                cg = block.NextCG;
            }
        }

        /// <summary>
        /// The first call reads and splits the whole data section; later calls only look up the
        /// group. MDF 3 record ids take one byte.
        /// </summary>
        internal IList<byte[]> getRecords(CGBLOCK cg)
        {
            if (records == null)
            {
                int idSize = NumberOfRecordIDs > 0 ? 1 : 0;
                // Groups without record ids are all keyed 0; ToDictionary throws on a repeated
                // key, so the ids of the groups in one DG must differ.
                var sizes = CGBlocks.Cast<CGBLOCK>().ToDictionary(g => idSize > 0 ? (ulong)g.RecordID : 0UL, g => (int)g.RecordSize);
                // Expected data length. Example: two ids per record, 100 records of 8 bytes and 50
                // of 4 bytes give 100 * (8 + 2) + 50 * (4 + 2) = 1300 bytes.
                long len = CGBlocks.Cast<CGBLOCK>().Sum(g => (long)g.RecordCount * (g.RecordSize + idSize * NumberOfRecordIDs));
                R.BaseStream.Position = DataRecords;
                // A data link of 0 gives empty lists; two ids per record make split skip the copy
                // of the id after each record.
                records = Samples.split(DataRecords == 0 ? new byte[0] : R.ReadBytes((int)len), idSize, NumberOfRecordIDs == 2, sizes);
            }
            // The same key choice as the dictionary, so every group of this DG finds its list.
            return records[NumberOfRecordIDs > 0 ? cg.RecordID : 0UL];
        }
    }

    public sealed class CGBLOCK : BLOCKBASE, ICGBLOCK
    {
        internal readonly uint NextCG;
        internal readonly DGBLOCK DG;
        [Browsable(false)]
        public IList<ICNBLOCK> CNBlocks { get; } = new List<ICNBLOCK>();
        public string Comment { get; }
        public ushort RecordID { get; }
        public ushort NumberOfChannels { get; }
        public ushort RecordSize { get; }
        public ulong RecordCount { get; }
        /// <summary>
        /// Falls back to the block id when the group has no comment.
        /// </summary>
        public override string Name => string.IsNullOrEmpty(Comment) ? Id : Comment;

        internal CGBLOCK(MDFReader file, long pos, DGBLOCK dg) : base(file, pos, "CG")
        {
            DG = dg;
            NextCG = R.ReadUInt32();
            uint cn = R.ReadUInt32(), tx = R.ReadUInt32();
            RecordID = R.ReadUInt16();
            NumberOfChannels = R.ReadUInt16();
            RecordSize = R.ReadUInt16();
            // The record count is stored in 32 bits in MDF 3 and widened here.
            RecordCount = R.ReadUInt32();
            Comment = text(tx);
            while (cn != 0)
            {
                var block = file.getBlock(cn, p => new CNBLOCK(file, p, this));
                if (block == null || CNBlocks.Contains(block))
                    break;
                CNBlocks.Add(block);
                cn = block.NextCN;
            }
        }

        /// <summary>
        /// Records are shared with the sibling groups through the DG's cache.
        /// </summary>
        internal IList<byte[]> getRecords() => DG.getRecords(this);

        /// <summary>
        /// Cache for getTimes.
        /// </summary>
        private double[] times;

        /// <summary>
        /// Times are the physical values of the first master channel, or the record indices 0..n-1
        /// without one; the result is cached.
        /// </summary>
        public double[] getTimes()
        {
            if (times != null)
                return times;
            var master = CNBlocks.FirstOrDefault(c => c.ChannelType == ChannelType.MASTER);
            return times = master?.getPhysValues() ?? Enumerable.Range(0, getRecords().Count).Select(i => (double)i).ToArray();
        }
    }

    public sealed class CNBLOCK : BLOCKBASE, ICNBLOCK
    {
        internal readonly uint NextCN;
        internal readonly Layout Layout = new Layout();
        private readonly CGBLOCK cg;
        public ChannelType ChannelType { get; }
        public string ShortName { get; }
        public string LongName { get; }
        public string DisplayName { get; }
        public string Description { get; }
        public string Comment { get; }
        public ushort StartOffset { get; }
        public ushort NumberOfBits { get; }
        [Description("MDF 3 signal data type code")]
        public ushort DataType { get; }
        public SignalType SignalType { get; }
        public bool ValueRangeValid { get; }
        public double Minimum { get; }
        public double Maximum { get; }
        public double Rate { get; }
        public ushort AdditionalByteOffset { get; }
        [Browsable(false)]
        public ICGBLOCK CGBlock => cg;
        [Browsable(false)]
        public ICCBLOCK CCBlock { get; }
        [Browsable(false)]
        public IMDFBlock CEBlock { get; }
        [Browsable(false)]
        public IMDFBlock CDBlock { get; }
        [Browsable(false)]
        public IList<ICNBLOCK> CNBlocks { get; } = new ICNBLOCK[0];
        public string Unit => CCBlock?.Unit;
        public override string Name => LongName ?? ShortName;

        internal CNBLOCK(MDFReader file, long pos, CGBLOCK cg) : base(file, pos, "CN")
        {
            this.cg = cg;
            NextCN = R.ReadUInt32();
            uint cc = R.ReadUInt32(), ce = R.ReadUInt32(), cd = R.ReadUInt32(), tx = R.ReadUInt32();
            // Only type 1 is taken as master; any other code counts as a fixed-length data
            // channel.
            ChannelType = R.ReadUInt16() == 1 ? ChannelType.MASTER : ChannelType.FIXED_LENGTH;
            ShortName = chars(32);
            Description = chars(128);
            StartOffset = R.ReadUInt16();
            NumberOfBits = R.ReadUInt16();
            DataType = R.ReadUInt16();
            ValueRangeValid = R.ReadUInt16() != 0;
            Minimum = R.ReadDouble();
            Maximum = R.ReadDouble();
            Rate = R.ReadDouble();
            uint longName = 0, displayName = 0;
            // A block of at least 222 bytes carries the long name, display name and additional
            // byte offset; otherwise they stay 0 and the names null.
            if (Size >= 222)
            {
                longName = R.ReadUInt32();
                displayName = R.ReadUInt32();
                AdditionalByteOffset = R.ReadUInt16();
            }
            // Data types: 0..3 in the file's byte order, 7 string, 8 byte array, 9..12 big and
            // 13..16 little endian.
            int t = DataType >= 13 ? DataType - 13 : DataType >= 9 ? DataType - 9 : DataType;
            // Example: DataType 14 gives t = 1, so SIGNED; DataType 11 gives t = 2, so REAL. Codes
            // 4..6 give t above 3 and end up as BYTE_ARRAY.
            SignalType = DataType == 7 ? SignalType.STRING : DataType == 8 ? SignalType.BYTE_ARRAY
                : t == 0 ? SignalType.UNSIGNED : t == 1 ? SignalType.SIGNED : t == 2 || t == 3 ? SignalType.REAL : SignalType.BYTE_ARRAY;
            if (DataType >= 4 && DataType <= 6)
                file.addEvent(this, MessageType.Warning, string.Format("{0}: VAX floating point values are not read", ShortName));
            // StartOffset counts bits. Example: StartOffset 19 and AdditionalByteOffset 0 give
            // byte 2, bit 3.
            Layout.ByteOffset = AdditionalByteOffset + StartOffset / 8;
            Layout.BitOffset = StartOffset % 8;
            Layout.BitCount = NumberOfBits;
            // VAX codes are laid out as byte arrays, so getRaw returns NaN for them and text
            // values show their bytes as hex.
            Layout.Type = DataType >= 4 && DataType <= 6 ? SignalType.BYTE_ARRAY : SignalType;
            // Only codes 9..12 set big endian; codes 0..3 are assembled little endian.
            Layout.BigEndian = DataType >= 9 && DataType <= 12;
            Layout.TextEncoding = file.TextEncoding;
            Comment = text(tx);
            LongName = text(longName);
            DisplayName = text(displayName);
            CCBlock = file.getBlock(cc, p => new CCBLOCK(file, p));
            CEBlock = file.getBlock(ce, p => new CEBLOCK(file, p));
            if (cd != 0)
                CDBlock = file.getBlock(cd, p => new CDBLOCK(file, p));
        }

        /// <summary>
        /// Values are read from the group's cached records through this channel's layout.
        /// </summary>
        public double[] getRawValues() => Samples.getRawValues(cg.getRecords(), Layout);
        public double[] getPhysValues() => Samples.getPhysValues(cg.getRecords(), Layout, CCBlock);
        public string[] getTextValues() => Samples.getTextValues(cg.getRecords(), Layout, CCBlock);
    }

    public sealed class CCBLOCK : BLOCKBASE, ICCBLOCK
    {
        private readonly Conversion conv = new Conversion();
        public bool ValueRangeValid { get; }
        public double Minimum { get; }
        public double Maximum { get; }
        public string Unit { get; }
        [Description("MDF 3 conversion type code")]
        public ushort Type { get; }
        public ConversionType ConversionType => conv.Type;
        public double[] Parameters => conv.P;
        /// <summary>
        /// Nested conversions are never stored here, but any entry that is not a string would come
        /// out as null.
        /// </summary>
        public string[] Texts => conv.Refs.Select(r => r as string).ToArray();
        public string Formula { get; }
        public override string Name => ConversionType.ToString();

        /// <summary>
        /// After the common fields, n counts the parameters, whose meaning depends on the
        /// conversion type code.
        /// </summary>
        internal CCBLOCK(MDFReader file, long pos) : base(file, pos, "CC")
        {
            ValueRangeValid = R.ReadUInt16() != 0;
            Minimum = R.ReadDouble();
            Maximum = R.ReadDouble();
            Unit = chars(20);
            Type = R.ReadUInt16();
            int n = R.ReadUInt16();
            switch (Type)
            {
                case 0:
                case 1:
                case 2:
                case 6:
                case 7:
                case 8:
                case 9:
                    // Tables read n key/value pairs, so a table with n = 3 reads six doubles; the
                    // formula types read n doubles.
                    conv.Type = Type == 0 ? ConversionType.LINEAR : Type == 1 ? ConversionType.TAB_INTP : Type == 2 ? ConversionType.TAB
                        : Type == 6 ? ConversionType.POLYNOMIAL : Type == 7 ? ConversionType.EXPONENTIAL : Type == 8 ? ConversionType.LOGARITHMIC : ConversionType.RATIONAL;
                    // Tables give n pairs, the formulas n parameters.
                    conv.P = Enumerable.Range(0, Type == 1 || Type == 2 ? 2 * n : n).Select(i => R.ReadDouble()).ToArray();
                    break;
                case 10:
                    conv.Type = ConversionType.ALGEBRAIC;
                    // The formula is a fixed 256-character field, stored both as Formula and as
                    // the single reference Conversion reads.
                    Formula = chars(256);
                    conv.Refs = new object[] { Formula };
                    break;
                case 11:
                    conv.Type = ConversionType.TEXT_TAB;
                    // n pairs of key and 32-character text; no default entry is added, so a value
                    // matching no key gets null from toText.
                    conv.P = new double[n];
                    conv.Refs = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        conv.P[i] = R.ReadDouble();
                        conv.Refs[i] = chars(32);
                    }
                    break;
                case 12:
                    {
                        // The first entry holds the default text; the others lower and upper limit
                        // and their text.
                        conv.Type = ConversionType.RANGE_TEXT_TAB;
                        // Ranges go into P as lo/hi pairs and the default text's link moves to the
                        // end, where Conversion.toText looks for it. Example: n = 3 with links L0,
                        // L1, L2 gives Refs = {text(L1), text(L2), text(L0)} and P = {lo1, hi1,
                        // lo2, hi2}.
                        var limits = new List<double>();
                        var links = new List<uint>();
                        for (int i = 0; i < n; i++)
                        {
                            double lo = R.ReadDouble(), hi = R.ReadDouble();
                            links.Add(R.ReadUInt32());
                            if (i > 0)
                                limits.AddRange(new[] { lo, hi });
                        }
                        conv.P = limits.ToArray();
                        // text restores the stream position after each link.
                        conv.Refs = links.Skip(1).Concat(links.Take(1)).Select(l => (object)text(l)).ToArray();
                        break;
                    }
                // DATE and TIME read no parameters; Conversion has no case for them, so toPhys
                // returns the raw value and toText returns null.
                case 132:
                    conv.Type = ConversionType.DATE;
                    break;
                case 133:
                    conv.Type = ConversionType.TIME;
                    break;
                default:
                    // Unknown codes become the identity.
                    conv.Type = ConversionType.IDENTITY;
                    break;
            }
        }

        public double toPhys(double raw) => conv.toPhys(raw);
        public string toText(double raw) => conv.toText(raw);
    }

    /// <summary>
    /// Source of a signal: ECU (DIM) or CAN message (Vector CAN).
    /// </summary>
    public sealed class CEBLOCK : BLOCKBASE
    {
        [Description("2: DIM (ECU), 19: Vector CAN")]
        public ushort ExtensionType { get; }
        public ushort ModuleNumber { get; }
        public uint Address { get; }
        public string Description { get; }
        public string ECUIdentification { get; }
        public uint CANId { get; }
        public uint CANChannel { get; }
        public string MessageName { get; }
        public string SenderName { get; }

        internal CEBLOCK(MDFReader file, long pos) : base(file, pos, "CE")
        {
            // The rest of the layout depends on ExtensionType; for any other type every field
            // stays at its default.
            ExtensionType = R.ReadUInt16();
            if (ExtensionType == 2)
            {
                ModuleNumber = R.ReadUInt16();
                Address = R.ReadUInt32();
                Description = chars(80);
                ECUIdentification = chars(32);
            }
            else if (ExtensionType == 19)
            {
                CANId = R.ReadUInt32();
                CANChannel = R.ReadUInt32();
                MessageName = chars(36);
                SenderName = chars(36);
            }
        }
    }

    /// <summary>
    /// Dependency of a signal on other signals (arrays).
    /// </summary>
    public sealed class CDBLOCK : BLOCKBASE
    {
        private readonly uint[] links;
        public ushort DependencyType { get; }
        public ushort NumberOfDependencies { get; }
        public ushort[] Dimensions { get; }

        internal CDBLOCK(MDFReader file, long pos) : base(file, pos, "CD")
        {
            DependencyType = R.ReadUInt16();
            NumberOfDependencies = R.ReadUInt16();
            // Each dependency takes three 32-bit links: DG, CG and CN.
            links = Enumerable.Range(0, 3 * NumberOfDependencies).Select(i => R.ReadUInt32()).ToArray();
            // The bytes after the 4-byte header, the two 16-bit fields and 12 bytes per dependency
            // are 16-bit dimensions. Example: Size 24 with one dependency gives (24 - 8 - 12) / 2
            // = 2 dimensions; Max keeps the count from going negative.
            int dims = Math.Max(0, (Size - 8 - 12 * NumberOfDependencies) / 2);
            Dimensions = Enumerable.Range(0, dims).Select(i => R.ReadUInt16()).ToArray();
        }

        /// <summary>
        /// The signals this one depends on (the CN link of each DG/CG/CN triple).
        /// </summary>
        public string[] Signals => Enumerable.Range(0, NumberOfDependencies)
            .Select(i => File.Blocks.TryGetValue(links[3 * i + 2], out object cn) ? ((IMDFBlock)cn).Name : links[3 * i + 2].ToString()).ToArray();
    }
}
