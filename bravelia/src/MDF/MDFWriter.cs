/*
 * Keeps the records of each DAQ list in memory and builds the whole MDF file only when save is
 * called. addChannels fixes a list's record layout: an 8-byte time first, then the channels in the
 * order they were added. addDataEntry appends records using the RecordSize at the time of the
 * call, so channels have to be added before data is recorded. save holds both locks while buildV3
 * or buildV4 produces a list of Block objects whose links still point at other Block objects. It
 * then gives each block a file position and patches the positions into the link fields as it
 * writes. Dispose frees the record buffers, so a later save writes no DAQ groups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;

namespace bravelia.MDF
{
    /// <summary>
    /// Records measurement values and writes them as an MDF 3.30 or 4.10 file: one data group per
    /// DAQ list, whose records hold the time (s) and the list's values as received; annotations
    /// become events (MDF 4) or a text channel (MDF 3).
    /// </summary>
    public sealed partial class MDFWriter : IDisposable
    {
        /// <summary>
        /// A channel of a DAQ list's records: its values follow each other in the order added.
        /// </summary>
        internal sealed class Channel
        {
            internal string Name;
            internal string Description;
            internal string Unit;
            internal SignalType Type;
            /// <summary>
            /// Bytes the value takes in the record (0: those of BitCount).
            /// </summary>
            internal int Size;
            /// <summary>
            /// Bits of the value used (a bit mask), counted from its least significant bit.
            /// </summary>
            internal int BitOffset;
            /// <summary>
            /// The width of the value in bits, or of the masked bit field once narrowed.
            /// </summary>
            internal int BitCount;
            internal bool BigEndian;
            /// <summary>
            /// Raw to physical rule; P and Refs (strings) as in MDF 4.
            /// </summary>
            internal Conversion Conversion;
            /// <summary>
            /// Set by addChannels. The time value takes bytes 0 to 7, so the first channel starts
            /// at 8.
            /// </summary>
            internal int ByteOffset;

            /// <summary>
            /// First record byte holding used bits, and the bit of the value's least significant
            /// one in it (big endian values keep their low bytes last).
            /// </summary>
            internal int FirstByte => BigEndian ? ByteOffset + Size - 1 - (BitOffset + BitCount - 1) / 8 : ByteOffset + BitOffset / 8;
            internal int FirstBit => BitOffset % 8;
        }

        private sealed class Group
        {
            /// <summary>
            /// Data holds the raw records back to back, each RecordSize bytes long, and Count
            /// counts them.
            /// </summary>
            internal readonly List<Channel> Channels = new List<Channel>();
            internal readonly MemoryStream Data = new MemoryStream();
            /// <summary>
            /// Starts at 8 for the time double that begins every record.
            /// </summary>
            internal int RecordSize = 8;
            internal ulong Count;
        }

        private readonly string author, organization, project, subject, comment;
        private readonly MDFType type;
        private readonly bool compress;
        /// <summary>
        /// The start time written to the file headers is the moment this writer was created.
        /// </summary>
        private readonly DateTime start = DateTime.Now;
        private readonly Dictionary<int, Group> groups = new Dictionary<int, Group>();
        private readonly List<Annotation> annotations = new List<Annotation>();

        public MDFWriter(string author, string organization, string project, string subject, string comment, MDFType type, bool compress)
        {
            this.author = author;
            this.organization = organization;
            this.project = project;
            this.subject = subject;
            this.comment = comment;
            this.type = type;
            this.compress = compress;
        }

        public void addAnnotation(double seconds, string text)
        {
            lock (annotations)
                annotations.Add(new Annotation(seconds, text));
        }

        /// <summary>
        /// Adds channels to the records of a DAQ list; their values follow the time in the order given.
        /// </summary>
        internal void addChannels(int daqNo, IEnumerable<Channel> channels)
        {
            lock (groups)
            {
                // The first call for a DAQ number creates its group; later calls append to it.
                if (!groups.TryGetValue(daqNo, out Group g))
                    groups[daqNo] = g = new Group();
                foreach (var c in channels)
                {
                    // For example, BitCount 12 gives Size 2.
                    if (c.Size == 0)
                        c.Size = (c.BitCount + 7) / 8;
                    // Channels are packed with no alignment or gaps.
                    c.ByteOffset = g.RecordSize;
                    g.RecordSize += c.Size;
                    g.Channels.Add(c);
                }
            }
        }

        /// <summary>
        /// Records the values of a DAQ list received at seconds; data shorter than the list's
        /// values is filled with zeros. Lists without channels are not recorded.
        /// </summary>
        public void addDataEntry(int daqNo, double seconds, byte[] data)
        {
            lock (groups)
            {
                // Data for a DAQ number that has no channels is dropped.
                if (!groups.TryGetValue(daqNo, out Group g))
                    return;
                // The time is stored as a double in BitConverter byte order.
                g.Data.Write(BitConverter.GetBytes(seconds), 0, 8);
                // Longer data is cut to the channels' bytes and shorter data is padded with zeros.
                // For example, RecordSize 14 with 4 data bytes writes 4 bytes plus 2 zeros.
                int n = Math.Min(data.Length, g.RecordSize - 8);
                g.Data.Write(data, 0, n);
                g.Data.Write(new byte[g.RecordSize - 8 - n], 0, g.RecordSize - 8 - n);
                g.Count++;
            }
        }

        /// <summary>
        /// Writes the file; false when it cannot be written.
        /// </summary>
        public bool save(string path)
        {
            try
            {
                List<Block> blocks;
                // The locks are taken in the order groups, then annotations.
                lock (groups)
                    lock (annotations)
                        blocks = type == MDFType.V3 ? buildV3() : buildV4();
                // MDF 3 links are 4 bytes and MDF 4 links are 8 bytes.
                int linkSize = type == MDFType.V3 ? 4 : 8;
                long pos = 0;
                // Positions follow the list order, starting with the ID block at 0; MDF 4 blocks
                // start on multiples of 8.
                foreach (var b in blocks)
                {
                    b.Pos = pos;
                    pos += b.S.Length;
                    if (type == MDFType.V4)
                        pos = (pos + 7) & ~7L;
                }
                using (var f = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    foreach (var b in blocks)
                    {
                        byte[] data = b.S.ToArray();
                        // A link without a target is written as 0, meaning no block.
                        foreach (var l in b.Links)
                            Array.Copy(BitConverter.GetBytes(l.Value?.Pos ?? 0L), 0, data, l.Key, linkSize);
                        // Writing at Pos skips the alignment gaps, and SetLength makes the file
                        // end at the last aligned position.
                        f.Position = b.Pos;
                        f.Write(data, 0, data.Length);
                    }
                    f.SetLength(pos);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            lock (groups)
            {
                // Annotations are not cleared, so a save after Dispose still writes them.
                foreach (var g in groups.Values)
                    g.Data.Dispose();
                groups.Clear();
            }
        }

        /// <summary>
        /// A block to write: its bytes and where they hold links to other blocks.
        /// </summary>
        private sealed class Block
        {
            internal readonly MemoryStream S = new MemoryStream();
            internal readonly BinaryWriter W;
            /// <summary>
            /// Links are numbered in the order link was called; setLink finds them by that index.
            /// </summary>
            internal readonly List<KeyValuePair<int, Block>> Links = new List<KeyValuePair<int, Block>>();
            internal long Pos;

            internal Block()
            {
                W = new BinaryWriter(S, Samples.Latin1);
            }

            internal void link(Block b, int size)
            {
                // The field is written as zeros until save patches in the target's position.
                Links.Add(new KeyValuePair<int, Block>((int)S.Position, b));
                W.Write(new byte[size]);
            }

            /// <summary>
            /// Text in a field of n bytes, cut to leave a terminating zero unless the field has none.
            /// </summary>
            internal void chars(string s, int n, bool zero = true)
            {
                // Unused bytes stay 0. For example, with n = 32 and zero true, at most 31
                // characters are kept.
                var b = new byte[n];
                if (s != null)
                    Samples.Latin1.GetBytes(s, 0, Math.Min(s.Length, zero ? n - 1 : n), b, 0);
                W.Write(b);
            }
        }

        #region MDF 3.30

        /// <summary>
        /// Builds the MDF 3.30 blocks in file order: ID, HD, then for each group its DG, CG, CN and
        /// CC blocks followed by its raw data.
        /// </summary>
        private List<Block> buildV3()
        {
            var blocks = new List<Block>();
            // A null id writes the bytes with no block header, as for the ID block and the data
            // blocks. Otherwise the 2-character id and a 16-bit size, patched after fill, come
            // first.
            Block add(string id, Action<Block> fill)
            {
                var b = new Block();
                blocks.Add(b);
                if (id == null)
                {
                    fill(b);
                    return b;
                }
                b.W.Write(Samples.Latin1.GetBytes(id));
                b.W.Write((ushort)0);
                fill(b);
                b.S.Position = 2;
                b.W.Write((ushort)b.S.Length);
                b.S.Position = b.S.Length;
                return b;
            }
            // The text keeps its terminating zero. A null string gives no block, so the link stays
            // 0.
            Block text(string s) => s == null ? null : add("TX", b => b.chars(s, Samples.Latin1.GetByteCount(s) + 1));

            // idBlock writes 64 bytes, so HD begins at 64.
            add(null, b => idBlock(b, "3.30", 330));
            // Groups without channels are left out, and the annotations are appended as one more
            // group.
            var all = groups.Values.Where(g => g.Channels.Count > 0).ToList();
            if (annotations.Count > 0)
                all.Add(annotationGroup());
            // The HD links are the first DG (0), the comment TX (1) and the program block (2).
            Block hd = add("HD", b =>
            {
                b.link(null, 4);
                b.link(null, 4);
                b.link(null, 4);
                b.W.Write((ushort)all.Count);
                b.chars(start.ToString("dd:MM:yyyy", CultureInfo.InvariantCulture), 10, false);
                b.chars(start.ToString("HH:mm:ss", CultureInfo.InvariantCulture), 8, false);
                b.chars(author, 32);
                b.chars(organization, 32);
                b.chars(project, 32);
                b.chars(subject, 32);
                // Nanoseconds since the Unix epoch: one tick is 100 ns.
                b.W.Write((ulong)((start.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks * 100));
                // The UTC offset is written in whole hours; the cast drops any fraction.
                b.W.Write((short)TimeZoneInfo.Local.GetUtcOffset(start).TotalHours);
                b.W.Write((ushort)0);
                b.chars("Local PC Reference Time", 32);
            });
            setLink(hd, 1, text(comment));

            Block prevDG = null;
            foreach (var g in all)
            {
                // The DG links are the next DG, the first CG, the trigger block and the data. One
                // CG per DG means the records carry no record ID.
                Block dg = add("DG", b =>
                {
                    b.link(null, 4);
                    b.link(null, 4);
                    b.link(null, 4);
                    b.link(null, 4);
                    b.W.Write((ushort)1);
                    b.W.Write((ushort)0);
                    b.W.Write(0u);
                });
                // The first DG hangs off HD link 0 and each later one off the previous DG, forming
                // a chain.
                setLink(prevDG ?? hd, 0, dg);
                prevDG = dg;
                // The CG links are the next CG, the first CN and the comment; a fourth link
                // follows the record count.
                Block cg = add("CG", b =>
                {
                    b.link(null, 4);
                    b.link(null, 4);
                    b.link(null, 4);
                    b.W.Write((ushort)0);
                    // The extra 1 counts the time channel that is added before the group's own
                    // channels.
                    b.W.Write((ushort)(g.Channels.Count + 1));
                    b.W.Write((ushort)g.RecordSize);
                    b.W.Write((uint)g.Count);
                    b.link(null, 4);
                });
                setLink(dg, 1, cg);
                Block prevCN = null;
                // The master time channel sits at byte 0, with ByteOffset left at its default.
                var time = new Channel { Name = "time", Unit = "s", Type = SignalType.REAL, Size = 8, BitCount = 64 };
                foreach (var c in new[] { time }.Concat(g.Channels))
                {
                    // The CN links are the next CN (0), CC (1), CE, CD, comment, long name (5) and
                    // display name.
                    Block cn = add("CN", b =>
                    {
                        for (int i = 0; i < 5; i++)
                            b.link(null, 4);
                        b.W.Write((ushort)(c == time ? 1 : 0));
                        b.chars(c.Name, 32);
                        b.chars(c.Description, 128);
                        // Start bit and, past 8 KB, an additional byte offset.
                        b.W.Write((ushort)(c.FirstByte % 8192 * 8 + c.FirstBit));
                        b.W.Write((ushort)c.BitCount);
                        // 0..3 little endian, 7 string, 9..12 big endian
                        int t = c.Type == SignalType.STRING ? 7 : c.Type == SignalType.REAL ? (c.BitCount == 32 ? 2 : 3) : (int)c.Type;
                        b.W.Write((ushort)(c.BigEndian && t < 4 ? t + 9 : t));
                        // Value range flag 0, then zero minimum, maximum and sampling rate.
                        b.W.Write((ushort)0);
                        b.W.Write(0d);
                        b.W.Write(0d);
                        b.W.Write(0d);
                        b.link(null, 4);
                        b.link(null, 4);
                        b.W.Write((ushort)(c.FirstByte / 8192 * 8192));
                    });
                    setLink(prevCN ?? cg, prevCN == null ? 1 : 0, cn);
                    prevCN = cn;
                    // A name that does not fit the 32-byte field with its zero is also stored in
                    // full in a long-name TX.
                    if (c.Name.Length > 31)
                        setLink(cn, 5, text(c.Name));
                    // String channels get no CC block.
                    if (c.Type != SignalType.STRING)
                        setLink(cn, 1, ccV3(c, add, text));
                }
                // The records are written unchanged as a headerless block linked from DG link 3.
                setLink(dg, 3, add(null, b => b.W.Write(g.Data.ToArray())));
            }
            return blocks;
        }

        /// <summary>
        /// MDF 3 has no events: the annotations become a group of their own with a text channel
        /// as long as the longest text.
        /// </summary>
        private Group annotationGroup()
        {
            // The caller only builds this when there is at least one annotation, since Max needs a
            // non-empty list.
            var g = new Group();
            // One zero byte is added to the longest text. For example, texts "ab" and "start" give
            // len 6 and RecordSize 14.
            int len = annotations.Max(a => Samples.Latin1.GetByteCount(a.Text ?? string.Empty)) + 1;
            g.Channels.Add(new Channel { Name = "Annotations", Type = SignalType.STRING, Size = len, BitCount = 8 * len, ByteOffset = 8 });
            g.RecordSize += len;
            // The records are sorted by time; each text is zero-padded by the fresh record array.
            foreach (var a in annotations.OrderBy(a => a.Seconds))
            {
                var rec = new byte[g.RecordSize];
                BitConverter.GetBytes(a.Seconds).CopyTo(rec, 0);
                Samples.Latin1.GetBytes(a.Text ?? string.Empty).CopyTo(rec, 8);
                g.Data.Write(rec, 0, rec.Length);
                g.Count++;
            }
            return g;
        }

        private static Block ccV3(Channel c, Func<string, Action<Block>, Block> add, Func<string, Block> text)
        {
            // A channel without a conversion still gets a CC block, because that block holds the
            // unit.
            var cv = c.Conversion ?? new Conversion();
            // An MDF 3 text table has no default text, a range table has: one range per value.
            if (cv.Type == ConversionType.TEXT_TAB && cv.Refs.ElementAtOrDefault(cv.P.Length) != null)
                cv = new Conversion { Type = ConversionType.RANGE_TEXT_TAB, P = cv.P.SelectMany(x => new[] { x, x }).ToArray(), Refs = cv.Refs };
            Block cc = add("CC", b =>
            {
                b.W.Write((ushort)0);
                b.W.Write(0d);
                b.W.Write(0d);
                b.chars(c.Unit, 20);
                switch (cv.Type)
                {
                    case ConversionType.LINEAR:
                    case ConversionType.RATIONAL:
                    case ConversionType.TAB_INTP:
                    case ConversionType.TAB:
                        // The MDF 3 formula codes are 0 linear, 9 rational, 1 table with
                        // interpolation and 2 table without.
                        b.W.Write((ushort)(cv.Type == ConversionType.LINEAR ? 0 : cv.Type == ConversionType.RATIONAL ? 9 : cv.Type == ConversionType.TAB_INTP ? 1 : 2));
                        // Tables count value pairs; the other types count single parameters.
                        b.W.Write((ushort)(cv.Type == ConversionType.TAB_INTP || cv.Type == ConversionType.TAB ? cv.P.Length / 2 : cv.P.Length));
                        foreach (double p in cv.P)
                            b.W.Write(p);
                        break;
                    case ConversionType.RANGE_TAB:
                        // MDF 3 has no ranges: each range's lower end and value.
                        b.W.Write((ushort)2);
                        // The trailing default in P is dropped. For example, P {0,10,5, 10,Max,7,
                        // 5} gives the pairs (0,5) and (10,7).
                        b.W.Write((ushort)(cv.P.Length / 3));
                        for (int i = 0; i + 2 < cv.P.Length; i += 3)
                        {
                            b.W.Write(cv.P[i]);
                            b.W.Write(cv.P[i + 2]);
                        }
                        break;
                    case ConversionType.ALGEBRAIC:
                        b.W.Write((ushort)10);
                        b.W.Write((ushort)0);
                        // The formula text must fit in 256 bytes with its zero.
                        b.chars(cv.Refs[0] as string, 256);
                        break;
                    case ConversionType.TEXT_TAB:
                        b.W.Write((ushort)11);
                        b.W.Write((ushort)cv.P.Length);
                        for (int i = 0; i < cv.P.Length; i++)
                        {
                            b.W.Write(cv.P[i]);
                            b.chars(cv.Refs[i] as string, 32);
                        }
                        break;
                    case ConversionType.RANGE_TEXT_TAB:
                        {
                            // First entry: the default text, then the ranges with their texts.
                            int n = cv.P.Length / 2;
                            b.W.Write((ushort)12);
                            b.W.Write((ushort)(n + 1));
                            for (int i = -1; i < n; i++)
                            {
                                b.W.Write(i < 0 ? 0d : cv.P[2 * i]);
                                b.W.Write(i < 0 ? 0d : cv.P[2 * i + 1]);
                                b.link(null, 4);
                            }
                            break;
                        }
                    default:
                        // 65535 is MDF 3's 1:1 conversion, with no parameters.
                        b.W.Write((ushort)65535);
                        b.W.Write((ushort)0);
                        break;
                }
            });
            if (cv.Type == ConversionType.RANGE_TEXT_TAB)
            {
                int n = cv.P.Length / 2;
                // Entry 0 takes the default text Refs[n], and entry i+1 takes Refs[i]. A missing
                // text leaves its link 0.
                for (int i = -1; i < n; i++)
                    setLink(cc, i + 1, text(cv.Refs.ElementAtOrDefault(i < 0 ? n : i) as string));
            }
            return cc;
        }

        #endregion

        #region MDF 4.10

        /// <summary>
        /// Builds the MDF 4.10 blocks: ID, HD with FH and comment, then each group's DG, CG, CN, CC
        /// and data, and finally the annotation events.
        /// </summary>
        private List<Block> buildV4()
        {
            var blocks = new List<Block>();
            // Every block gets a "##" id, reserved bytes, its length patched at offset 8, its link
            // count, and zeroed link fields before its data.
            Block add(string id, int links, Action<Block> fill)
            {
                var b = new Block();
                blocks.Add(b);
                b.W.Write(Samples.Latin1.GetBytes("##" + id));
                b.W.Write(0u);
                b.W.Write(0UL);
                b.W.Write((ulong)links);
                for (int i = 0; i < links; i++)
                    b.link(null, 8);
                fill(b);
                b.S.Position = 8;
                b.W.Write((ulong)b.S.Length);
                b.S.Position = b.S.Length;
                return b;
            }
            Block text(string id, string s)
            {
                if (s == null)
                    return null;
                return add(id, 0, b =>
                {
                    b.W.Write(Encoding.UTF8.GetBytes(s));
                    // Pads with zeros to a multiple of 8, always adding at least one zero. "abc"
                    // gets 5 zeros, and an 8-byte text gets 8.
                    b.W.Write(new byte[8 - Encoding.UTF8.GetByteCount(s) % 8]);
                });
            }

            // The ID block has no block header and stays first, at position 0.
            blocks.Add(new Block());
            idBlock(blocks[0], "4.10", 410);
            // The HD links are the first DG (0), FH (1), CH, AT, the first EV (4) and the comment
            // (5).
            Block hd = add("HD", 6, b =>
            {
                b.W.Write((ulong)((start.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks * 100));
                b.W.Write((short)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes);
                b.W.Write((short)(TimeZoneInfo.Local.GetUtcOffset(start) - TimeZoneInfo.Local.BaseUtcOffset).TotalMinutes);
                // Flag 2 marks the time zone and DST offsets as valid.
                b.W.Write((byte)2);
                b.W.Write(new byte[3]);
                b.W.Write(0d);
                b.W.Write(0d);
            });
            // An element is omitted for a null value; its text is XML-escaped.
            string e(string name, string value) => value == null ? string.Empty : string.Format("<e name=\"{0}\">{1}</e>", name, SecurityElement.Escape(value));
            setLink(hd, 5, text("MD", string.Format("<HDcomment><TX>{0}</TX><common_properties>{1}{2}{3}{4}</common_properties></HDcomment>",
                SecurityElement.Escape(comment ?? string.Empty), e("author", author), e("department", organization), e("project", project), e("subject", subject))));
            // The FH links are the next FH and the comment MD (1).
            Block fh = add("FH", 2, b =>
            {
                b.W.Write((ulong)((start.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks * 100));
                b.W.Write((short)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes);
                b.W.Write((short)(TimeZoneInfo.Local.GetUtcOffset(start) - TimeZoneInfo.Local.BaseUtcOffset).TotalMinutes);
                b.W.Write((byte)2);
                b.W.Write(new byte[3]);
            });
            setLink(hd, 1, fh);
            var asm = typeof(MDFWriter).Assembly.GetName();
            // The tool name and version come from this assembly's name.
            setLink(fh, 1, text("MD", string.Format("<FHcomment><TX>created</TX><tool_id>{0}</tool_id><tool_vendor></tool_vendor><tool_version>{1}</tool_version></FHcomment>", asm.Name, asm.Version)));

            Block prevDG = null;
            foreach (var g in groups.Values.Where(g => g.Channels.Count > 0))
            {
                // The DG links are the next DG, the first CG, the data (2) and the comment. The
                // record ID size is 0, followed by reserved bytes.
                Block dg = add("DG", 4, b => b.W.Write(new byte[8]));
                setLink(prevDG ?? hd, 0, dg);
                prevDG = dg;
                // The CG links are the next CG, the first CN (1), the acquisition name and source,
                // SR and comment. The data bytes come last, with no invalidation bytes.
                Block cg = add("CG", 6, b =>
                {
                    b.W.Write(0UL);
                    b.W.Write(g.Count);
                    b.W.Write(0u);
                    b.W.Write(0u);
                    b.W.Write((uint)g.RecordSize);
                    b.W.Write(0u);
                });
                setLink(dg, 1, cg);
                Block prevCN = null;
                var time = new Channel { Name = "time", Unit = "s", Type = SignalType.REAL, Size = 8, BitCount = 64 };
                foreach (var c in new[] { time }.Concat(g.Channels))
                {
                    // The CN links are next CN (0), composition, name (2), source, conversion (4),
                    // data, unit (6) and comment (7).
                    Block cn = add("CN", 8, b =>
                    {
                        // The time channel is marked as master (2) with time synchronisation (1).
                        b.W.Write((byte)(c == time ? 2 : 0));
                        b.W.Write((byte)(c == time ? 1 : 0));
                        // The data type code is derived from SignalType, with the big endian
                        // variant one higher.
                        b.W.Write((byte)(2 * (int)c.Type + (c.BigEndian ? 1 : 0)));
                        b.W.Write((byte)c.FirstBit);
                        b.W.Write((uint)c.FirstByte);
                        b.W.Write((uint)c.BitCount);
                        b.W.Write(new byte[12]);
                        for (int i = 0; i < 6; i++)
                            b.W.Write(0d);
                    });
                    setLink(prevCN ?? cg, prevCN == null ? 1 : 0, cn);
                    prevCN = cn;
                    setLink(cn, 2, text("TX", c.Name));
                    // An empty unit or description leaves the link 0 instead of pointing at an
                    // empty text.
                    setLink(cn, 6, text("TX", string.IsNullOrEmpty(c.Unit) ? null : c.Unit));
                    setLink(cn, 7, text("TX", string.IsNullOrEmpty(c.Description) ? null : c.Description));
                    var cv = c.Conversion;
                    // With no CC block, the link stays 0, which MDF treats as 1:1.
                    if (cv != null && cv.Type != ConversionType.IDENTITY)
                    {
                        // The four fixed links (name, unit, comment, inverse) are followed by one
                        // link per Refs entry.
                        Block cc = add("CC", 4 + cv.Refs.Length, b =>
                        {
                            // The ConversionType value is written directly as the MDF conversion
                            // type code.
                            b.W.Write((byte)cv.Type);
                            b.W.Write((byte)0);
                            b.W.Write((ushort)0);
                            b.W.Write((ushort)cv.Refs.Length);
                            b.W.Write((ushort)cv.P.Length);
                            b.W.Write(0d);
                            b.W.Write(0d);
                            foreach (double p in cv.P)
                                b.W.Write(p);
                        });
                        for (int i = 0; i < cv.Refs.Length; i++)
                            setLink(cc, 4 + i, text("TX", cv.Refs[i] as string));
                        setLink(cn, 4, cc);
                    }
                }
                byte[] data = g.Data.ToArray();
                // DZ holds the same records as DT, compressed.
                setLink(dg, 2, compress ? add("DZ", 0, b => dz(b, data)) : add("DT", 0, b => b.W.Write(data)));
            }

            Block prevEV = null;
            foreach (var a in annotations.OrderBy(a => a.Seconds))
            {
                // A marker of the tool at a time: sync base value in ns.
                Block ev = add("EV", 5, b =>
                {
                    b.W.Write(new byte[] { 6, 1, 0, 2, 0, 0, 0, 0 });
                    b.W.Write(0u);
                    b.W.Write((ushort)0);
                    b.W.Write((ushort)0);
                    // The time in nanoseconds; the factor 1e-9 below turns it back into seconds.
                    b.W.Write((long)Math.Round(a.Seconds * 1e9));
                    b.W.Write(1e-9);
                });
                setLink(ev, 3, text("TX", a.Text));
                // The first EV hangs off HD link 4, and later ones off the previous EV's link 0,
                // in time order.
                setLink(prevEV ?? hd, prevEV == null ? 4 : 0, ev);
                prevEV = ev;
            }
            return blocks;
        }

        /// <summary>
        /// DZ block data: a DT block's data as a zlib stream (header, deflate data, Adler-32).
        /// </summary>
        private static void dz(Block b, byte[] data)
        {
            var z = new MemoryStream();
            z.WriteByte(0x78);
            z.WriteByte(0x9C);
            // leaveOpen keeps z usable; disposing the DeflateStream flushes the last compressed
            // data before z.Length is read.
            using (var d = new DeflateStream(z, CompressionMode.Compress, true))
                d.Write(data, 0, data.Length);
            uint s1 = 1, s2 = 0;
            foreach (byte x in data)
            {
                // Adler-32 over the uncompressed data, modulo 65521, appended big endian as zlib
                // requires.
                s1 = (s1 + x) % 65521;
                s2 = (s2 + s1) % 65521;
            }
            uint adler = (s2 << 16) | s1;
            z.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
            // The fields are the original block type DT, deflate without transposition, a zero
            // parameter, then the original and compressed lengths.
            b.W.Write(Samples.Latin1.GetBytes("DT"));
            b.W.Write((byte)0);
            b.W.Write((byte)0);
            b.W.Write(0u);
            b.W.Write((ulong)data.Length);
            b.W.Write((ulong)z.Length);
            b.W.Write(z.ToArray());
        }

        #endregion

        private static void idBlock(Block b, string version, ushort number)
        {
            // The ID block is 64 bytes: file id, version, program id, 4 zero bytes, version number
            // and 34 zero bytes.
            b.W.Write(Samples.Latin1.GetBytes("MDF     "));
            b.W.Write(Samples.Latin1.GetBytes(version.PadRight(8)));
            b.W.Write(Samples.Latin1.GetBytes("bravelia"));
            b.W.Write(new byte[4]);
            b.W.Write(number);
            b.W.Write(new byte[34]);
        }

        /// <summary>
        /// Points the index'th link of a block at target.
        /// </summary>
        private static void setLink(Block b, int index, Block target)
        {
            // The link keeps its byte offset and only its target changes; a null target makes the
            // link 0.
            b.Links[index] = new KeyValuePair<int, Block>(b.Links[index].Key, target);
        }
    }
}
