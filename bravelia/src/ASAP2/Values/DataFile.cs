/*
 * Opens Intel-HEX or Motorola S-record files, holds their bytes in memory segments and writes them
 * back. open sniffs the first non-blank line, creates the matching subclass and calls load, which
 * reads the file through the subclass's readRecords and merges consecutive records into blocks.
 * placeBlocks then copies each block into the segments it overlaps, and bytes outside them become
 * new segments. save orders and filters the segments and hands them to writeRecords. A copy of the
 * initial segment layout lets reLoad start again from the file. The clearChanges and cloneChanges
 * hooks reset or copy the change set after reload, save and clone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// Base of the data files: the segments, EPK access, loading and the common save logic.
    /// The formats (Intel-HEX, Motorola S-record) read and write their records.
    /// </summary>
    public abstract partial class DataFile : IDataFile
    {
        /// <summary>The file extensions of the supported data files.</summary>
        static readonly string[] mHexExtensions = { ".hex", ".ihex", ".ihx" };
        /// <summary>
        /// Compared against the lower-cased extension in isDataFile, so ".HEX" matches too.
        /// </summary>
        static readonly string[] mS19Extensions = { ".s19", ".s28", ".s37", ".srec", ".mot", ".mhx" };

        /// <summary>
        /// The live segments; cleared and refilled by reLoad, and replaced by a deep copy in Clone.
        /// </summary>
        MemorySegmentList mSegments;
        /// <summary>The segments the file was opened against (copies), for reLoad.</summary>
        readonly List<MemorySegment> mTemplate;

        public string SourceFilename { get; protected set; }
        public bool IsDirty { get; set; }
        public MemorySegmentList SegmentList => mSegments;

        /// <summary>
        /// Creates a data file named name over segments (which may be null: no segments).
        /// </summary>
        protected DataFile(string name, MemorySegmentList segments)
        {
            // mTemplate copies only address, size and type before any data is loaded, so reLoad
            // restores the A2L layout without the extra segments placeBlocks adds.
            SourceFilename = name;
            mSegments = segments ?? new MemorySegmentList();
            mTemplate = mSegments.Select(s => new MemorySegment(s.Address, s.Size, s.PrgType)).ToList();
            foreach (MemorySegment seg in mSegments)
                seg.DataFile = this;
        }

        /// <summary>
        /// Opens an Intel-HEX or Motorola S-record file (told apart by its first record). With
        /// segments given (the A2L's memory segments), the file's data is placed into them, and
        /// data outside all of them gets segments of its own (CODE); without, each contiguous
        /// block of the file becomes a DATA segment. The EPK is checked by the caller (checkEPK).
        /// </summary>
        public static IDataFile open(string path, MemorySegmentList segments, uint epkAddress = uint.MaxValue, string epk = null)
        {
            DataFile df;
            // This reader only sniffs the format; it is closed before load reopens the file by
            // SourceFilename.
            using (var reader = new StreamReader(path, Encoding.ASCII))
            {
                string line;
                // Skips blank lines; a null line means the file holds nothing but blank lines.
                do
                    line = reader.ReadLine();
                while (line != null && line.Trim().Length == 0);
                if (line == null)
                    throw new InvalidDataException("Empty data file " + path);
                line = line.Trim();
                // line[0] is safe here because the trimmed line is known to be non-empty.
                if (line[0] == ':')
                    df = new DataFileHex(path, segments);
                else if (line[0] == 'S' || line[0] == 's')
                    df = new DataFileS19(path, segments);
                else
                    throw new InvalidDataException("Unknown data file format " + path);
            }
            // Called after the sniffing reader is disposed, so the file is not open twice.
            df.load();
            return df;
        }

        /// <summary>
        /// Returns the data file lying next to the A2L file: the one with the A2L's base name, else
        /// the first one holding the EPK text; null if none.
        /// </summary>
        public static string getNearestDataFile(string a2lPath, string epk)
        {
            // GetFullPath makes a relative A2L path still yield a directory.
            string dir = Path.GetDirectoryName(Path.GetFullPath(a2lPath));
            if (!Directory.Exists(dir))
                return null;
            string baseName = Path.GetFileNameWithoutExtension(a2lPath);
            // The case-insensitive sort fixes the scan order, so "first" in the EPK search means
            // alphabetically first.
            var candidates = Directory.GetFiles(dir).Where(f => isDataFile(f)).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
            string match = candidates.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase));
            // A base-name match wins even when an epk is given; with no match and no epk the
            // result is null.
            if (match != null || string.IsNullOrEmpty(epk))
                return match;
            byte[] pattern = Encoding.ASCII.GetBytes(epk);
            foreach (string file in candidates)
            {
                try
                {
                    // Opened without segments, so every contiguous block becomes a DATA segment
                    // and the whole file content is searched for the EPK bytes.
                    IDataFile df = open(file, null);
                    if (df.SegmentList.Any(s => indexOf(s.Data, pattern) >= 0))
                        return file;
                }
                catch (Exception)
                {   // not a readable data file
                }
            }
            return null;
        }

        static bool isDataFile(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            return mHexExtensions.Contains(ext) || mS19Extensions.Contains(ext);
        }

        static int indexOf(byte[] data, byte[] pattern)
        {
            // Naive search; the loop bound keeps i + j inside data, e.g. 10 data bytes and a
            // 3-byte pattern try i = 0 to 7.
            for (int i = 0; i + pattern.Length <= data.Length; ++i)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    ++j;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        #region reading
        /// <summary>
        /// A contiguous run of bytes read from the file.
        /// </summary>
        protected sealed class Block
        {
            public uint Address;
            public MemoryStream Data = new MemoryStream();
            /// <summary>
            /// The address just after the last byte written to Data.
            /// </summary>
            public long Next => Address + Data.Length;
        }

        /// <summary>
        /// Reads the records of the file and calls add for each data record.
        /// </summary>
        protected abstract void readRecords(TextReader reader, Action<uint, byte[]> add);

        /// <summary>
        /// Writes the segments' data as records.
        /// </summary>
        protected abstract void writeRecords(TextWriter writer, IList<MemorySegment> segments, int bytesPerLine);

        void load()
        {
            var blocks = new List<Block>();
            Block current = null;
            using (var reader = new StreamReader(SourceFilename, Encoding.ASCII))
                readRecords(reader, (address, data) =>
                {
                    // A record joins the current block only if it starts exactly at current.Next:
                    // a block at 0x1000 with 16 bytes takes a record at 0x1010, while one at
                    // 0x2000, or any earlier address, opens a new block.
                    if (current == null || current.Next != address)
                    {
                        current = new Block { Address = address };
                        blocks.Add(current);
                    }
                    current.Data.Write(data, 0, data.Length);
                });
            placeBlocks(blocks);
            // Loading is not an edit, so the file starts clean.
            IsDirty = false;
        }

        /// <summary>
        /// Puts the blocks' bytes into the segments; bytes outside every segment get new segments.
        /// </summary>
        void placeBlocks(List<Block> blocks)
        {
            // Blocks are handled in address order so the extra segments can be joined afterwards.
            blocks.Sort((a, b) => a.Address.CompareTo(b.Address));
            bool noSegments = mSegments.Count == 0;
            var extra = new List<MemorySegment>();
            foreach (Block block in blocks)
            {
                byte[] bytes = block.Data.ToArray();
                // the parts of the block lying in segments
                var covered = new List<Tuple<long, long>>();
                foreach (MemorySegment seg in mSegments)
                {
                    // Intersection of segment and block: a segment at 0x1000 of size 0x100 and a
                    // block at 0x10F0 of 0x20 bytes give 0x10F0 to 0x1100, so 16 bytes go to the
                    // segment.
                    long start = Math.Max(seg.Address, block.Address);
                    long next = Math.Min((long)seg.Address + seg.Size, block.Next);
                    if (next <= start)
                        continue;
                    var part = new byte[next - start];
                    Array.Copy(bytes, start - block.Address, part, 0, part.Length);
                    seg.setDataBytes(part, (uint)start);
                    covered.Add(Tuple.Create(start, next));
                }
                // Walks the covered ranges in order with a sentinel range at block.Next; each gap
                // before a range becomes an extra segment, as 0x1100 to 0x1110 in the example
                // above.
                covered.Sort((a, b) => a.Item1.CompareTo(b.Item1));
                long pos = block.Address;
                foreach (var c in covered.Concat(new[] { Tuple.Create(block.Next, block.Next) }))
                {
                    // Gap bytes are DATA when the file was opened without segments, otherwise
                    // CODE, marking them as outside the given layout.
                    if (c.Item1 > pos)
                        extra.Add(newSegment((uint)pos, bytes, (int)(pos - block.Address), (int)(c.Item1 - pos),
                            noSegments ? MEMORYPRG_TYPE.DATA : MEMORYPRG_TYPE.CODE));
                    // Taking the maximum keeps pos from going back when segments overlap.
                    pos = Math.Max(pos, c.Item2);
                }
            }
            // adjacent pieces (e.g. records of one block read out of order) are joined
            foreach (MemorySegment seg in extra.OrderBy(s => s.Address))
            {
                // A piece is joined only to the last segment of the list when that one is itself
                // an extra segment, ends exactly where the piece starts and has the same type.
                // Example: extras at 0x2000 (0x10 bytes) and 0x2010 become one segment of 0x20
                // bytes.
                MemorySegment last = mSegments.LastOrDefault();
                if (last != null && extra.Contains(last) && last.Address + (long)last.Size == seg.Address && last.PrgType == seg.PrgType)
                {
                    byte[] joined = last.Data.Concat(seg.Data).ToArray();
                    // The size grows to the joined length before the joined bytes are stored.
                    last.Size = joined.Length;
                    last.setDataBytes(joined, last.Address);
                }
                else
                    mSegments.Add(seg);
            }
        }

        MemorySegment newSegment(uint address, byte[] bytes, int offset, int len, MEMORYPRG_TYPE prgType)
        {
            // The new segment is tied to this file like the ones from the constructor.
            var seg = new MemorySegment(address, len, prgType) { DataFile = this };
            var data = new byte[len];
            Array.Copy(bytes, offset, data, 0, len);
            seg.setDataBytes(data, address);
            return seg;
        }

        /// <summary>
        /// Parses two hex digits at offset of line.
        /// </summary>
        protected static byte hexByte(string line, int offset)
        {
            // Throws if the line is too short or the two characters are not hex digits.
            return Convert.ToByte(line.Substring(offset, 2), 16);
        }
        #endregion

        public void reLoad()
        {
            // Rebuilds the layout from the template, dropping extra segments from the last load,
            // then rereads SourceFilename, which after save(path) is the saved file.
            mSegments.Clear();
            foreach (MemorySegment seg in mTemplate)
                mSegments.Add(new MemorySegment(seg.Address, seg.Size, seg.PrgType) { DataFile = this });
            load();
            clearChanges();
        }

        public void save(string path, bool onlyInitialized, int bytesPerLine)
        {
            // FileMode.Create truncates an existing file.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                save(stream, onlyInitialized, bytesPerLine);
            // Updated only after the write succeeded, so a failing save keeps the old name, dirty
            // flag and changes.
            SourceFilename = path;
            IsDirty = false;
            clearChanges();
        }

        public void save(Stream stream, bool onlyInitialized, int bytesPerLine)
        {
            // Non-positive counts fall back to 16; the formats cap the value further (255 for
            // Intel-HEX, 254 minus the address length for S-records).
            if (bytesPerLine <= 0)
                bytesPerLine = 16;
            // Empty segments are never written; with onlyInitialized, uninitialized segments are
            // left out, otherwise they are written erased.
            var segments = mSegments.Where(s => s.Size > 0 && (!onlyInitialized || s.IsInitialized))
                                    .OrderBy(s => s.Address).ToList();
            // uninitialized segments are written erased (0xFF)
            var writer = new StreamWriter(stream, Encoding.ASCII);
            // Records end with CR LF whatever the platform's newline.
            writer.NewLine = "\r\n";
            writeRecords(writer, segments.Select(s => s.IsInitialized ? s : erased(s)).ToList(), bytesPerLine);
            // Flushed but not disposed, so the caller's stream stays open.
            writer.Flush();
        }

        static MemorySegment erased(MemorySegment seg)
        {
            // A fresh copy, so the original segment stays uninitialized.
            var copy = new MemorySegment(seg.Address, seg.Size, seg.PrgType);
            copy.setDataBytes(0xFF);
            return copy;
        }

        partial void clearChanges();

        public bool checkEPK(uint address, string epk)
        {
            // An empty EPK counts as matching.
            if (string.IsNullOrEmpty(epk))
                return true;
            MemorySegment seg = mSegments.find(address, epk.Length);
            if (seg == null || !seg.IsInitialized)
                return false;
            // The EPK text is compared as ASCII bytes at its address.
            return Encoding.ASCII.GetString(seg.getDataBytes(address, (uint)epk.Length)) == epk;
        }

        public void setEPK(uint address, string epk)
        {
            // Nothing is written and the file stays clean when the EPK is empty or no segment is
            // found for it.
            if (string.IsNullOrEmpty(epk))
                return;
            MemorySegment seg = mSegments.find(address, epk.Length);
            if (seg == null)
                return;
            seg.setDataBytes(Encoding.ASCII.GetBytes(epk), address);
            IsDirty = true;
        }

        public void setSegmentsData(IEnumerable<MemorySegment> segments)
        {
            foreach (MemorySegment src in segments)
            {
                // Segments without data are skipped.
                if (!src.IsInitialized)
                    continue;
                // A segment with the same address and size is preferred, else the one found for
                // the range; if none is found, a clone of the source is added to this file.
                MemorySegment dst = mSegments.FirstOrDefault(s => s.Address == src.Address && s.Size == src.Size)
                                    ?? mSegments.find(src.Address, src.Size);
                if (dst == null)
                {
                    dst = (MemorySegment)src.Clone();
                    dst.DataFile = this;
                    mSegments.Add(dst);
                }
                else
                    dst.setDataBytes(src.Data, src.Address);
            }
            // Set even when no segment was copied.
            IsDirty = true;
        }

        public MemorySegment findMemSeg(uint address)
        {
            return mSegments.find(address);
        }

        public virtual object Clone()
        {
            // MemberwiseClone shares mTemplate and copies the other fields; the segments are
            // deep-copied and pointed at the clone, and cloneChanges gives it its own change set.
            var df = (DataFile)MemberwiseClone();
            df.mSegments = new MemorySegmentList(mSegments.Select(s => (MemorySegment)s.Clone()));
            foreach (MemorySegment seg in df.mSegments)
                seg.DataFile = df;
            df.cloneChanges();
            return df;
        }

        partial void cloneChanges();

        public override string ToString()
        {
            return Path.GetFileName(SourceFilename);
        }
    }

    /// <summary>
    /// Intel-HEX data file (records 00 data, 01 end, 02 extended segment, 04 extended linear
    /// address; 03 and 05 start addresses are read and ignored).
    /// </summary>
    public sealed class DataFileHex : DataFile
    {
        public DataFileHex(string name, MemorySegmentList segments) : base(name, segments) { }

        protected override void readRecords(TextReader reader, Action<uint, byte[]> add)
        {
            // The address bits from the last 02 or 04 record, added to each data record's 16-bit
            // offset.
            uint upper = 0;
            string line;
            int lineNo = 0;
            while ((line = reader.ReadLine()) != null)
            {
                ++lineNo;
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                // Eleven characters are the minimum: colon, count, two offset bytes, type and
                // checksum.
                if (line[0] != ':' || line.Length < 11)
                    throw new InvalidDataException(string.Format("Invalid Intel-HEX record in line {0}", lineNo));
                int count = hexByte(line, 1);
                if (line.Length < 11 + count * 2)
                    throw new InvalidDataException(string.Format("Invalid Intel-HEX record in line {0}", lineNo));
                // Count, offset high, offset low and type, then the data and the checksum.
                var record = new byte[count + 5];
                for (int i = 0; i < record.Length; ++i)
                    record[i] = hexByte(line, 1 + i * 2);
                // All bytes including the checksum must sum to zero mod 256, e.g. ":00000001FF"
                // gives 0x01 + 0xFF = 0x100.
                if ((byte)record.Sum(b => b) != 0)
                    throw new InvalidDataException(string.Format("Checksum error in line {0}", lineNo));
                uint offset = (uint)(record[1] << 8 | record[2]);
                switch (record[3])
                {
                    case 0x00:
                        var data = new byte[count];
                        Array.Copy(record, 4, data, 0, count);
                        // A 04 record with 0x0800 sets upper to 0x08000000, so offset 0x1234 gives
                        // 0x08001234; a 02 record with 0x1000 sets upper to 0x10000.
                        add(upper + offset, data);
                        break;
                    // The end record stops reading; later lines are ignored, and record types not
                    // listed in this switch are skipped.
                    case 0x01:
                        return;
                    case 0x02:
                        upper = (uint)(record[4] << 8 | record[5]) << 4;
                        break;
                    case 0x04:
                        upper = (uint)(record[4] << 8 | record[5]) << 16;
                        break;
                }
            }
        }

        protected override void writeRecords(TextWriter writer, IList<MemorySegment> segments, int bytesPerLine)
        {
            // The count byte holds at most 255.
            bytesPerLine = Math.Min(bytesPerLine, 255);
            uint upper = 0;
            foreach (MemorySegment seg in segments)
            {
                for (int pos = 0; pos < seg.Size;)
                {
                    uint address = (uint)(seg.Address + pos);
                    // A 04 record is written whenever the upper 16 address bits change; since
                    // upper starts at 0, addresses below 0x10000 get none.
                    if ((address & 0xFFFF0000) != upper)
                    {
                        upper = address & 0xFFFF0000;
                        writeRecord(writer, 0x04, 0, new[] { (byte)(upper >> 24), (byte)(upper >> 16) });
                    }
                    // a record does not cross a 64k boundary
                    int len = (int)Math.Min(Math.Min(bytesPerLine, seg.Size - pos), 0x10000 - (address & 0xFFFF));
                    // The record ends at the line length, the segment end or the next 64k
                    // boundary: at 0x0001FFF8 with 16 per line, 8 bytes are written, and the next
                    // record at 0x20000 follows a new 04 record.
                    var data = new byte[len];
                    Array.Copy(seg.Data, pos, data, 0, len);
                    // The cast keeps the low 16 address bits; the high ones are in the last 04
                    // record.
                    writeRecord(writer, 0x00, (ushort)address, data);
                    pos += len;
                }
            }
            writeRecord(writer, 0x01, 0, new byte[0]);
        }

        /// <summary>
        /// Builds count, offset and type, then the data, and appends the two's complement of their
        /// sum, so the whole record sums to zero.
        /// </summary>
        static void writeRecord(TextWriter writer, byte type, ushort offset, byte[] data)
        {
            var record = new List<byte> { (byte)data.Length, (byte)(offset >> 8), (byte)offset, type };
            record.AddRange(data);
            record.Add((byte)-record.Sum(b => b));
            var sb = new StringBuilder(":", record.Count * 2 + 1);
            foreach (byte b in record)
                sb.Append(b.ToString("X2"));
            writer.WriteLine(sb.ToString());
        }
    }

    /// <summary>
    /// Address width of the Motorola S-record data records.
    /// </summary>
    public enum MotorolaFileType
    {
        /// <summary>The smallest width that holds the highest address.</summary>
        [System.ComponentModel.Description("Automatic")]
        NotSet,
        [System.ComponentModel.Description("S19 (16 bit addresses)")]
        S19,
        [System.ComponentModel.Description("S28 (24 bit addresses)")]
        S28,
        [System.ComponentModel.Description("S37 (32 bit addresses)")]
        S37,
    }

    /// <summary>
    /// Motorola S-record data file (S1/S2/S3 data, S0 header, S5/S6 counts and S7/S8/S9
    /// terminations).
    /// </summary>
    public sealed class DataFileS19 : DataFile
    {
        /// <summary>
        /// The record type to save with; set to the data records' type when a file is read.
        /// </summary>
        public MotorolaFileType FileType;

        public DataFileS19(string name, MemorySegmentList segments) : base(name, segments) { }

        protected override void readRecords(TextReader reader, Action<uint, byte[]> add)
        {
            string line;
            int lineNo = 0;
            while ((line = reader.ReadLine()) != null)
            {
                ++lineNo;
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                // Four characters are the minimum: 'S', the type digit and the count byte.
                if (line.Length < 4 || (line[0] != 'S' && line[0] != 's'))
                    throw new InvalidDataException(string.Format("Invalid S-record in line {0}", lineNo));
                int count = hexByte(line, 2);
                if (line.Length < 4 + count * 2)
                    throw new InvalidDataException(string.Format("Invalid S-record in line {0}", lineNo));
                // The count byte itself plus count bytes of address, data and checksum.
                var record = new byte[count + 1];
                for (int i = 0; i < record.Length; ++i)
                    record[i] = hexByte(line, 2 + i * 2);
                // All bytes including count and checksum must sum to 0xFF, e.g. "S9030000FC" gives
                // 0x03 + 0xFC = 0xFF.
                if ((byte)record.Sum(b => b) != 0xFF)
                    throw new InvalidDataException(string.Format("Checksum error in line {0}", lineNo));
                int addrLen;
                switch (line[1])
                {
                    // Set on each data record, so FileType ends as the last data record's type.
                    case '1': addrLen = 2; FileType = MotorolaFileType.S19; break;
                    case '2': addrLen = 3; FileType = MotorolaFileType.S28; break;
                    case '3': addrLen = 4; FileType = MotorolaFileType.S37; break;
                    // A termination record ends reading; S0, S5, S6 and other types are skipped.
                    case '7': case '8': case '9': return;
                    default: continue;
                }
                uint address = 0;
                // The address is big-endian.
                for (int i = 1; i <= addrLen; ++i)
                    address = address << 8 | record[i];
                // Count minus address and checksum: S1 with count 0x13 carries 19 - 2 - 1 = 16
                // data bytes.
                var data = new byte[count - addrLen - 1];
                Array.Copy(record, 1 + addrLen, data, 0, data.Length);
                add(address, data);
            }
        }

        protected override void writeRecords(TextWriter writer, IList<MemorySegment> segments, int bytesPerLine)
        {
            MotorolaFileType type = FileType;
            if (type == MotorolaFileType.NotSet)
            {
                // The highest written address picks the width: a segment at 0x10000 of size 0x100
                // ends at 0x100FF, so S28; no segments give S19.
                long max = segments.Count > 0 ? segments.Max(s => (long)s.Address + s.Size - 1) : 0;
                type = max <= 0xFFFF ? MotorolaFileType.S19 : max <= 0xFFFFFF ? MotorolaFileType.S28 : MotorolaFileType.S37;
            }
            int addrLen = type == MotorolaFileType.S19 ? 2 : type == MotorolaFileType.S28 ? 3 : 4;
            // Keeps the count byte, which is address plus data plus checksum, at 255 or less.
            bytesPerLine = Math.Min(bytesPerLine, 254 - addrLen);
            // The S0 header carries the file name with a 16-bit address of 0.
            writeRecord(writer, '0', 2, 0, Encoding.ASCII.GetBytes(Path.GetFileName(SourceFilename ?? string.Empty)));
            foreach (MemorySegment seg in segments)
            {
                for (int pos = 0; pos < seg.Size; pos += bytesPerLine)
                {
                    int len = Math.Min(bytesPerLine, seg.Size - pos);
                    var data = new byte[len];
                    Array.Copy(seg.Data, pos, data, 0, len);
                    // The data record type is the address length minus one: 2 gives S1, 3 gives
                    // S2, 4 gives S3.
                    writeRecord(writer, (char)('0' + addrLen - 1), addrLen, (uint)(seg.Address + pos), data);
                }
            }
            // The matching termination: 2 gives S9, 3 gives S8, 4 gives S7.
            writeRecord(writer, (char)('0' + 11 - addrLen), addrLen, 0, new byte[0]);
        }

        static void writeRecord(TextWriter writer, char type, int addrLen, uint address, byte[] data)
        {
            // The count covers address, data and checksum.
            var record = new List<byte> { (byte)(addrLen + data.Length + 1) };
            for (int i = addrLen - 1; i >= 0; --i)
                record.Add((byte)(address >> (i * 8)));
            record.AddRange(data);
            // The checksum is the ones' complement of the sum of count, address and data.
            record.Add((byte)~record.Sum(b => b));
            var sb = new StringBuilder("S", record.Count * 2 + 2);
            sb.Append(type);
            foreach (byte b in record)
                sb.Append(b.ToString("X2"));
            writer.WriteLine(sb.ToString());
        }
    }
}
