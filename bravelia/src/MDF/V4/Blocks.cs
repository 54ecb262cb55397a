/*
 * Reads MDF 4 blocks into the same tree shape as the MDF 3 reader: the HD block walks the DG and
 * EV chains, each DG its CG chain, each CG its CN chain including nested composition channels, and
 * each CN its conversion and source blocks. Most links are checked with peek before a block is
 * built, so a 0 link or a link to another kind of block is skipped. A DG assembles its record data
 * on the first request from DT, DZ, DL or HL blocks into one buffer, splits it by record id and
 * caches it for the shared Samples helpers. Texts come from TX blocks or from the TX element of MD
 * XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using bravelia.Helpers;

namespace bravelia.MDF.V4
{
    /// <summary>
    /// MDF 4 block: "##" and two characters id, length, link count, 64 bit links, then data.
    /// </summary>
    public abstract class BLOCKBASEV4 : IMDFBlock
    {
        internal readonly MDFReader File;
        /// <summary>
        /// Link values in file order; what each index means depends on the block type.
        /// </summary>
        internal readonly long[] Links;
        public string Id { get; }
        public long Position { get; }
        public ulong Length { get; }
        public virtual string Name => Id.Substring(2);

        /// <summary>
        /// Reads the 24-byte header: a 4-character id, 4 reserved bytes, the block length and the
        /// link count, followed by the links. A wrong id only logs an error.
        /// </summary>
        internal BLOCKBASEV4(MDFReader file, long pos, string id)
        {
            File = file;
            Position = pos;
            R.BaseStream.Position = pos;
            Id = new string(R.ReadChars(4));
            R.ReadUInt32();
            Length = R.ReadUInt64();
            ulong n = R.ReadUInt64();
            // The link count is capped at 100000 links.
            Links = Enumerable.Range(0, (int)Math.Min(n, 100000)).Select(i => R.ReadInt64()).ToArray();
            if (id != null && Id != id)
                file.addEvent(this, MessageType.Error, string.Format("block at {0}: {1} instead of {2}", pos, Id, id));
        }

        internal BinaryReader R => File.BR;
        /// <summary>
        /// A missing link index reads as 0, the same as an empty link.
        /// </summary>
        internal long link(int i) => i < Links.Length ? Links[i] : 0;
        /// <summary>
        /// Data size after header and links. Example: Length 64 with 3 links leaves 64 - 24 - 24 =
        /// 16 bytes.
        /// </summary>
        internal int dataLength => (int)Length - 24 - 8 * Links.Length;

        /// <summary>
        /// Moves the stream to pos, so a constructor must have read its own fields before peeking.
        /// Position 0, negative or past the end gives null.
        /// </summary>
        internal string peek(long pos)
        {
            if (pos <= 0 || pos >= R.BaseStream.Length)
                return null;
            R.BaseStream.Position = pos;
            return new string(R.ReadChars(4));
        }

        /// <summary>
        /// Text of a TX block, or of an MD block its TX element (the whole XML with raw set); null
        /// without a block.
        /// </summary>
        internal string text(long pos, bool raw = false)
        {
            // Any block other than TX or MD gives null, so a dangling or 0 link yields no text.
            string id = peek(pos);
            if (id != "##TX" && id != "##MD")
                return null;
            var tx = File.getBlock(pos, p => new TXBLOCKV4(File, p));
            if (raw || id == "##TX")
                return tx.Text;
            // The first TX element is taken non-greedily and its entities decoded; XML without one
            // is returned whole.
            var m = Regex.Match(tx.Text, @"<TX>(.*?)</TX>", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : tx.Text;
        }

        public override string ToString() => Name;
    }

    /// <summary>
    /// Text (TX) or XML meta data (MD) block.
    /// </summary>
    public sealed class TXBLOCKV4 : BLOCKBASEV4
    {
        public string Text { get; }

        internal TXBLOCKV4(MDFReader file, long pos) : base(file, pos, null)
        {
            // UTF-8 text with NUL padding trimmed from the end.
            Text = Encoding.UTF8.GetString(R.ReadBytes(Math.Max(0, dataLength))).TrimEnd('\0');
        }
    }

    public sealed class HDBLOCKV4 : BLOCKBASEV4, IHDBLOCK
    {
        [Browsable(false)]
        public IList<IDGBLOCK> DGBlocks { get; } = new List<IDGBLOCK>();
        [Browsable(false)]
        public IList<EVBLOCKV4> Events { get; } = new List<EVBLOCKV4>();
        [Description("start in ns since 1.1.1970")]
        public ulong StartTime { get; }
        public short TimeZoneOffset { get; }
        public short DSTOffset { get; }
        public byte TimeFlags { get; }
        public byte TimeClass { get; }
        public byte Flags { get; }
        public double StartAngle { get; }
        public double StartDistance { get; }
        public DateTime RecordingTime { get; }
        public string Comment { get; }
        public string Author { get; }
        public string Organization { get; }
        public string Project { get; }
        public string Subject { get; }

        internal HDBLOCKV4(MDFReader file, long pos) : base(file, pos, "##HD")
        {
            // The fields follow the links, which the base constructor has already read.
            StartTime = R.ReadUInt64();
            TimeZoneOffset = R.ReadInt16();
            DSTOffset = R.ReadInt16();
            TimeFlags = R.ReadByte();
            TimeClass = R.ReadByte();
            Flags = R.ReadByte();
            R.ReadByte();
            StartAngle = R.ReadDouble();
            StartDistance = R.ReadDouble();
            // Bit 0 of the time flags: the start time is local time.
            var t = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks((long)(StartTime / 100));
            // Ticks are nanoseconds / 100. With flag bit 0 the value is taken as local clock time;
            // otherwise it is UTC and converted to local time.
            RecordingTime = (TimeFlags & 1) != 0 ? DateTime.SpecifyKind(t, DateTimeKind.Local) : t.ToLocalTime();
            // The comment link is read twice: once for the plain text and once for the raw XML the
            // properties come from.
            Comment = text(link(5));
            string xml = text(link(5), true);
            if (xml != null)
            {
                // Each property is the content of the first <e name="..."> element with that name,
                // and is null when none is present.
                Author = property(xml, "author");
                Organization = property(xml, "department");
                Project = property(xml, "project");
                Subject = property(xml, "subject");
            }
            // Stops at a 0 link, a non-DG block, or a block already in the list, so a cyclic chain
            // ends.
            for (long dg = link(0); dg != 0 && peek(dg) == "##DG";)
            {
                var block = file.getBlock(dg, p => new DGBLOCKV4(file, p));
                if (DGBlocks.Contains(block))
                    break;
                DGBlocks.Add(block);
                dg = block.link(0);
            }
            // Events form a second chain from link 4, walked the same way.
            for (long ev = link(4); ev != 0 && peek(ev) == "##EV";)
            {
                var block = file.getBlock(ev, p => new EVBLOCKV4(file, p));
                if (Events.Contains(block))
                    break;
                Events.Add(block);
                ev = block.link(0);
            }
        }

        private static string property(string xml, string name)
        {
            var m = Regex.Match(xml, "<e name=\"" + name + "\"[^>]*>(.*?)</e>", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }

    public sealed class DGBLOCKV4 : BLOCKBASEV4, IDGBLOCK
    {
        [Browsable(false)]
        public IList<ICGBLOCK> CGBlocks { get; } = new List<ICGBLOCK>();
        /// <summary>
        /// A size of 0 keys every group's records by 0.
        /// </summary>
        [Description("bytes of the record id before each record, 0: sorted")]
        public byte RecordIDSize { get; }
        public string Comment { get; }
        private Dictionary<ulong, List<byte[]>> records;

        internal DGBLOCKV4(MDFReader file, long pos) : base(file, pos, "##DG")
        {
            // Only the record id size is read; the comment and the first CG come from links 3 and
            // 1.
            RecordIDSize = R.ReadByte();
            Comment = text(link(3));
            for (long cg = link(1); cg != 0 && peek(cg) == "##CG";)
            {
                var block = file.getBlock(cg, p => new CGBLOCKV4(file, p, this));
                if (CGBlocks.Contains(block))
                    break;
                CGBlocks.Add(block);
                cg = block.link(0);
            }
        }

        /// <summary>
        /// The first call reads all data blocks behind link 2 into one buffer and splits it; later
        /// calls only look up the group.
        /// </summary>
        internal IList<byte[]> getRecords(CGBLOCKV4 cg)
        {
            if (records == null)
            {
                var sizes = new Dictionary<ulong, int>();
                foreach (CGBLOCKV4 g in CGBlocks)
                {
                    // Only a warning is raised; such a group's records are still split by its
                    // fixed record size.
                    if ((g.Flags & 1) != 0)
                        File.addEvent(g, MessageType.Warning, "variable length signal data are not read");
                    // Record size is data bytes plus invalidation bytes. Example: 8 data bytes and
                    // 1 invalidation byte give 9-byte records.
                    sizes[RecordIDSize > 0 ? g.RecordID : 0UL] = (int)(g.DataBytes + g.InvalidationBytes);
                }
                var data = new MemoryStream();
                readData(link(2), data);
                // MDF 4 has no id after the record.
                records = Samples.split(data.ToArray(), RecordIDSize, false, sizes);
            }
            return records[RecordIDSize > 0 ? cg.RecordID : 0UL];
        }

        /// <summary>
        /// Appends the data of a DT block, a compressed DZ block, or the blocks of a DL or HL list.
        /// </summary>
        private void readData(long pos, MemoryStream res)
        {
            // An unknown or empty link appends nothing.
            switch (peek(pos))
            {
                case "##DT":
                case "##RD":
                case "##SD":
                    {
                        // The length at offset 8 includes the 24-byte header, so the data are that
                        // length minus 24, starting at offset 24.
                        R.BaseStream.Position = pos + 8;
                        long len = (long)R.ReadUInt64() - 24;
                        R.BaseStream.Position = pos + 24;
                        res.Write(R.ReadBytes((int)len), 0, (int)len);
                        break;
                    }
                case "##DZ":
                    {
                        // After the header come a two-character original block type, the zip type,
                        // a reserved byte, the zip parameter (column count), the original length
                        // and the compressed length.
                        R.BaseStream.Position = pos + 24;
                        R.ReadChars(2);
                        byte zip = R.ReadByte();
                        R.ReadByte();
                        uint columns = R.ReadUInt32();
                        long orgLength = (long)R.ReadUInt64(), length = (long)R.ReadUInt64();
                        // The data are a zlib stream: two bytes header, deflate data, checksum.
                        byte[] zlib = R.ReadBytes((int)length);
                        // The MemoryStream starts two bytes in to skip the zlib header, since
                        // DeflateStream reads raw deflate data and ends before the checksum.
                        var org = new byte[orgLength];
                        // The loop repeats because a single Read may return fewer bytes than asked
                        // for.
                        using (var z = new DeflateStream(new MemoryStream(zlib, 2, zlib.Length - 2), CompressionMode.Decompress))
                            for (int n = 0, r; n < org.Length && (r = z.Read(org, n, org.Length - n)) > 0; n += r) ;
                        if (zip == 1 && columns > 0)
                        {
                            // Transposed: the first bytes of all rows, then the second ...; a rest
                            // shorter than a row stays as it is.
                            long rows = orgLength / columns;
                            // Example: columns 3 and 7 original bytes give rows = 2; the first 6
                            // bytes are put back as org[r * 3 + c] = t[c * 2 + r], and the seventh
                            // keeps its place.
                            var t = (byte[])org.Clone();
                            for (long r = 0; r < rows; r++)
                                for (long c = 0; c < columns; c++)
                                    org[r * columns + c] = t[c * rows + r];
                        }
                        res.Write(org, 0, org.Length);
                        break;
                    }
                case "##DL":
                    // Link 0 of a DL is the next list; the other links are data blocks, and each
                    // goes through readData so nested lists also work.
                    for (long dl = pos; dl != 0 && peek(dl) == "##DL";)
                    {
                        var list = new DLBLOCKV4(File, dl);
                        foreach (long data in list.Links.Skip(1))
                            readData(data, res);
                        dl = list.link(0);
                    }
                    break;
                case "##HL":
                    // An HL block's first link points at the DL chain holding the data.
                    readData(new DLBLOCKV4(File, pos).link(0), res);
                    break;
            }
        }

        /// <summary>
        /// Data list, only its links are used.
        /// </summary>
        private sealed class DLBLOCKV4 : BLOCKBASEV4
        {
            /// <summary>
            /// Built only for its header links; no data fields are read.
            /// </summary>
            internal DLBLOCKV4(MDFReader file, long pos) : base(file, pos, null) { }
        }
    }

    public sealed class CGBLOCKV4 : BLOCKBASEV4, ICGBLOCK
    {
        internal readonly DGBLOCKV4 DG;
        [Browsable(false)]
        public IList<ICNBLOCK> CNBlocks { get; } = new List<ICNBLOCK>();
        public string AcquisitionName { get; }
        [Browsable(false)]
        public SIBLOCKV4 AcquisitionSource { get; }
        public string Comment { get; }
        public ulong RecordID { get; }
        public ulong RecordCount { get; }
        [Description("bit 0: variable length signal data, bit 1: bus event")]
        public ushort Flags { get; }
        public ushort PathSeparator { get; }
        public uint DataBytes { get; }
        public uint InvalidationBytes { get; }
        /// <summary>
        /// Falls back to the block id without an acquisition name.
        /// </summary>
        public override string Name => AcquisitionName ?? base.Name;

        internal CGBLOCKV4(MDFReader file, long pos, DGBLOCKV4 dg) : base(file, pos, "##CG")
        {
            DG = dg;
            // Fields follow the links; link 1 is the first channel, 2 the acquisition name, 3 the
            // source and 5 the comment.
            RecordID = R.ReadUInt64();
            RecordCount = R.ReadUInt64();
            Flags = R.ReadUInt16();
            PathSeparator = R.ReadUInt16();
            // Reserved field.
            R.ReadUInt32();
            DataBytes = R.ReadUInt32();
            InvalidationBytes = R.ReadUInt32();
            AcquisitionName = text(link(2));
            if (peek(link(3)) == "##SI")
                AcquisitionSource = file.getBlock(link(3), p => new SIBLOCKV4(file, p));
            Comment = text(link(5));
            CNBLOCKV4.addChannels(file, link(1), this, CNBlocks);
        }

        internal IList<byte[]> getRecords() => DG.getRecords(this);

        private double[] times;

        /// <summary>
        /// Times are the physical values of the first master or virtual master channel, or record
        /// indices without one; the result is cached.
        /// </summary>
        public double[] getTimes()
        {
            if (times != null)
                return times;
            var master = CNBlocks.FirstOrDefault(c => c.ChannelType == ChannelType.MASTER || c.ChannelType == ChannelType.VIRTUAL_MASTER);
            return times = master?.getPhysValues() ?? Enumerable.Range(0, getRecords().Count).Select(i => (double)i).ToArray();
        }
    }

    /// <summary>
    /// Source information: where a group or channel was acquired.
    /// </summary>
    public sealed class SIBLOCKV4 : BLOCKBASEV4
    {
        public string SourceName { get; }
        public string SourcePath { get; }
        public string Comment { get; }
        [Description("0 other, 1 ECU, 2 bus, 3 I/O, 4 tool, 5 user")]
        public byte SourceType { get; }
        [Description("0 none, 1 other, 2 CAN, 3 LIN, 4 MOST, 5 FlexRay, 6 K-Line, 7 Ethernet, 8 USB")]
        public byte BusType { get; }
        public byte Flags { get; }
        /// <summary>
        /// Falls back to the block id without a source name.
        /// </summary>
        public override string Name => SourceName ?? base.Name;

        internal SIBLOCKV4(MDFReader file, long pos) : base(file, pos, "##SI")
        {
            // Fields follow the links: 0 name, 1 path, 2 comment.
            SourceType = R.ReadByte();
            BusType = R.ReadByte();
            Flags = R.ReadByte();
            SourceName = text(link(0));
            SourcePath = text(link(1));
            Comment = text(link(2));
        }
    }

    public sealed class CNBLOCKV4 : BLOCKBASEV4, ICNBLOCK
    {
        internal readonly Layout Layout = new Layout();
        private readonly CGBLOCKV4 cg;
        private readonly string unit;
        public string ChannelName { get; }
        public string Description { get; }
        [Browsable(false)]
        public SIBLOCKV4 Source { get; }
        public ChannelType ChannelType { get; }
        [Description("0 none, 1 time, 2 angle, 3 distance, 4 index")]
        public byte SyncType { get; }
        [Description("MDF 4 data type code")]
        public byte DataType { get; }
        public SignalType SignalType { get; }
        public byte BitOffset { get; }
        public uint ByteOffset { get; }
        public uint BitCount { get; }
        public uint Flags { get; }
        public uint InvalidationBitPos { get; }
        public byte Precision { get; }
        public double ValueRangeMin { get; }
        public double ValueRangeMax { get; }
        public double LimitMin { get; }
        public double LimitMax { get; }
        public double LimitExtMin { get; }
        public double LimitExtMax { get; }
        /// <summary>
        /// MDF 4 channels carry no rate here.
        /// </summary>
        public double Rate => 0;
        [Browsable(false)]
        public ICGBLOCK CGBlock => cg;
        [Browsable(false)]
        public ICCBLOCK CCBlock { get; }
        [Browsable(false)]
        public IMDFBlock CEBlock => null;
        [Browsable(false)]
        public IMDFBlock CDBlock => null;
        [Browsable(false)]
        public IList<ICNBLOCK> CNBlocks { get; } = new List<ICNBLOCK>();
        /// <summary>
        /// The channel's own unit link takes precedence over the conversion's unit.
        /// </summary>
        public string Unit => unit ?? CCBlock?.Unit;
        public override string Name => ChannelName ?? base.Name;

        /// <summary>
        /// Walks the CN chain from cn, stopping at a 0 link, 65536 channels, a block that is not a
        /// CN or one already listed.
        /// </summary>
        internal static void addChannels(MDFReader file, long cn, CGBLOCKV4 cg, IList<ICNBLOCK> list)
        {
            while (cn != 0 && list.Count < 65536)
            {
                var block = file.getBlock(cn, p => new CNBLOCKV4(file, p, cg));
                if (block == null || block.Id != "##CN" || list.Contains(block))
                    break;
                list.Add(block);
                cn = block.link(0);
            }
        }

        internal CNBLOCKV4(MDFReader file, long pos, CGBLOCKV4 cg) : base(file, pos, "##CN")
        {
            this.cg = cg;
            // The byte is cast straight to the enum, so a code without a named member still gets
            // stored.
            ChannelType = (ChannelType)R.ReadByte();
            SyncType = R.ReadByte();
            DataType = R.ReadByte();
            BitOffset = R.ReadByte();
            ByteOffset = R.ReadUInt32();
            BitCount = R.ReadUInt32();
            Flags = R.ReadUInt32();
            InvalidationBitPos = R.ReadUInt32();
            Precision = R.ReadByte();
            R.ReadByte();
            R.ReadUInt16();
            ValueRangeMin = R.ReadDouble();
            ValueRangeMax = R.ReadDouble();
            LimitMin = R.ReadDouble();
            LimitMax = R.ReadDouble();
            LimitExtMin = R.ReadDouble();
            LimitExtMax = R.ReadDouble();
            // Codes 0..1 are unsigned, 2..3 signed, 4..5 real and 6..9 strings; from 10 on the
            // enum value is DataType - 6, so 10 gives value 4.
            SignalType = DataType <= 1 ? SignalType.UNSIGNED : DataType <= 3 ? SignalType.SIGNED : DataType <= 5 ? SignalType.REAL
                : DataType <= 9 ? SignalType.STRING : (SignalType)(DataType - 6);
            Layout.ByteOffset = (int)ByteOffset;
            Layout.BitOffset = BitOffset;
            Layout.BitCount = (int)BitCount;
            Layout.Type = SignalType;
            // Codes 1, 3 and 5 are the big-endian forms of the numeric types.
            Layout.BigEndian = DataType == 1 || DataType == 3 || DataType == 5;
            // Codes 7, 8 and 9 select UTF-8, UTF-16 little endian and UTF-16 big endian; other
            // string codes use Latin1.
            Layout.TextEncoding = DataType == 7 ? Encoding.UTF8 : DataType == 8 ? Encoding.Unicode : DataType == 9 ? Encoding.BigEndianUnicode : Samples.Latin1;
            ChannelName = text(link(2));
            unit = text(link(6));
            Description = text(link(7));
            if (peek(link(3)) == "##SI")
                Source = file.getBlock(link(3), p => new SIBLOCKV4(file, p));
            if (peek(link(4)) == "##CC")
                CCBlock = file.getBlock(link(4), p => new CCBLOCKV4(file, p));
            // Link 1 to a CN lists composed channels, which share this channel's group and
            // records.
            if (peek(link(1)) == "##CN")
                addChannels(file, link(1), cg, CNBlocks);
        }

        /// <summary>
        /// Virtual channels have no bytes in the record, so their raw values are indices. Example:
        /// 3 records give {0, 1, 2} before conversion.
        /// </summary>
        public double[] getRawValues()
        {
            // Virtual channels: the record index is the raw value.
            if (ChannelType == ChannelType.VIRTUAL_MASTER || ChannelType == ChannelType.VIRTUAL_DATA)
                return Enumerable.Range(0, cg.getRecords().Count).Select(i => (double)i).ToArray();
            return Samples.getRawValues(cg.getRecords(), Layout);
        }

        /// <summary>
        /// Goes through this class's getRawValues so virtual channels get converted indices instead
        /// of values read from the record.
        /// </summary>
        public double[] getPhysValues()
        {
            var res = getRawValues();
            // Without a conversion the raw values are returned.
            if (CCBlock != null)
                for (int i = 0; i < res.Length; i++)
                    res[i] = CCBlock.toPhys(res[i]);
            return res;
        }

        public string[] getTextValues() => Samples.getTextValues(cg.getRecords(), Layout, CCBlock);
    }

    public sealed class CCBLOCKV4 : BLOCKBASEV4, ICCBLOCK
    {
        private readonly Conversion conv = new Conversion();
        public string ConversionName { get; }
        public string Unit { get; }
        public string Comment { get; }
        public byte Precision { get; }
        public ushort Flags { get; }
        public double PhysRangeMin { get; }
        public double PhysRangeMax { get; }
        public ConversionType ConversionType => conv.Type;
        public double[] Values => conv.P;
        public string[] Texts => conv.Refs.Select(r => r?.ToString()).ToArray();
        public override string Name => ConversionType.ToString();

        internal CCBLOCKV4(MDFReader file, long pos) : base(file, pos, "##CC")
        {
            // The type byte is cast straight to the enum.
            conv.Type = (ConversionType)R.ReadByte();
            Precision = R.ReadByte();
            Flags = R.ReadUInt16();
            // refs counts the reference links and vals the parameter doubles that follow the two
            // range values.
            int refs = R.ReadUInt16(), vals = R.ReadUInt16();
            PhysRangeMin = R.ReadDouble();
            PhysRangeMax = R.ReadDouble();
            conv.P = Enumerable.Range(0, vals).Select(i => R.ReadDouble()).ToArray();
            ConversionName = text(link(0));
            Unit = text(link(1));
            Comment = text(link(2));
            // References begin after the first four links; each is a nested CC block if it is one,
            // or else its text, which is null for a link to anything but TX or MD.
            conv.Refs = Links.Skip(4).Take(refs).Select(l => peek(l) == "##CC" ? file.getBlock(l, p => new CCBLOCKV4(file, p)) : (object)text(l)).ToArray();
            // Types from TEXT_TO_VALUE on are only reported, and the block is still built.
            if (conv.Type >= ConversionType.TEXT_TO_VALUE)
                file.addEvent(this, MessageType.Warning, string.Format("{0} conversion is not evaluated", conv.Type));
        }

        public double toPhys(double raw) => conv.toPhys(raw);
        public string toText(double raw) => conv.toText(raw);
    }

    /// <summary>
    /// Event; the viewer shows them as annotations.
    /// </summary>
    public sealed class EVBLOCKV4 : BLOCKBASEV4
    {
        public string EventName { get; }
        public string Comment { get; }
        [Description("0 recording, 1 recording interrupt, 2 acquisition interrupt, 3 start trigger, 4 stop trigger, 5 trigger, 6 marker")]
        public byte EventType { get; }
        public byte SyncType { get; }
        public byte RangeType { get; }
        public byte Cause { get; }
        public byte Flags { get; }
        public long SyncBaseValue { get; }
        public double SyncFactor { get; }
        /// <summary>
        /// Example: SyncBaseValue 1500 and SyncFactor 0.001 give 1.5.
        /// </summary>
        public double Seconds => SyncBaseValue * SyncFactor;
        /// <summary>
        /// Falls back to the comment, then the block id.
        /// </summary>
        public override string Name => EventName ?? Comment ?? base.Name;

        internal EVBLOCKV4(MDFReader file, long pos) : base(file, pos, "##EV")
        {
            EventType = R.ReadByte();
            SyncType = R.ReadByte();
            RangeType = R.ReadByte();
            Cause = R.ReadByte();
            Flags = R.ReadByte();
            // Skips the fields between the flags and the sync base value without storing them.
            R.ReadBytes(3);
            R.ReadUInt32();
            R.ReadUInt16();
            R.ReadUInt16();
            SyncBaseValue = R.ReadInt64();
            SyncFactor = R.ReadDouble();
            // Name and comment come from links 3 and 4.
            EventName = text(link(3));
            Comment = text(link(4));
        }
    }
}
