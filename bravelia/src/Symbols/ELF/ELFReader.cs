/*
 * Reads integers from an ELF file in the byte order given at construction, whatever the host's
 * order: each fixed-size integer read goes through readOrdered, which reverses the bytes when the
 * file's order differs from the host's. readUnsigned picks a fixed-size reader by width and builds
 * other widths byte by byte. The LEB128 readers decode DWARF's variable-length numbers. The string
 * readers take zero terminated UTF-8 from the stream or from a string table already in memory.
 */
using System;
using System.IO;
using System.Text;

namespace bravelia.Symbols.ELF
{
    /// <summary>
    /// Binary reader in the byte order of an ELF file. Reads the ELF structures and the DWARF
    /// sections, including the LEB128 numbers and zero terminated strings of DWARF.
    /// </summary>
    public sealed class ELFReader : BinaryReader
    {
        readonly bool bigEndian;

        public ELFReader(Stream stream, bool bigEndian)
            : base(stream, Encoding.UTF8)
        {
            this.bigEndian = bigEndian;
        }

        public bool BigEndian { get { return bigEndian; } }

        byte[] readOrdered(int count)
        {
            byte[] data = ReadBytes(count);
            // ReadBytes returns fewer bytes at the end of the stream, so a truncated value throws
            // instead of being decoded from too few bytes.
            if (data.Length != count)
                throw new EndOfStreamException();
            // BitConverter decodes in host order, so the bytes are reversed only when the file's
            // order and the host's differ.
            if (bigEndian == BitConverter.IsLittleEndian)
                Array.Reverse(data);
            return data;
        }

        public override short ReadInt16() { return BitConverter.ToInt16(readOrdered(2), 0); }
        public override ushort ReadUInt16() { return BitConverter.ToUInt16(readOrdered(2), 0); }
        public override int ReadInt32() { return BitConverter.ToInt32(readOrdered(4), 0); }
        public override uint ReadUInt32() { return BitConverter.ToUInt32(readOrdered(4), 0); }
        public override long ReadInt64() { return BitConverter.ToInt64(readOrdered(8), 0); }
        public override ulong ReadUInt64() { return BitConverter.ToUInt64(readOrdered(8), 0); }

        /// <summary>
        /// Reads an unsigned value of 1, 2, 3, 4 or 8 bytes.
        /// </summary>
        public ulong readUnsigned(int size)
        {
            switch (size)
            {
                case 1: return ReadByte();
                case 2: return ReadUInt16();
                case 4: return ReadUInt32();
                case 8: return ReadUInt64();
            }
            // Other widths, such as 3, are built byte by byte from the host-ordered bytes:
            // big-endian bytes 01 02 03 on a little-endian host become 03 02 01, and the loop
            // reads index 2 first, giving 0x010203.
            ulong value = 0;
            byte[] data = readOrdered(size);
            for (int i = size - 1; i >= 0; --i)
                value = (value << 8) | data[BitConverter.IsLittleEndian ? i : size - 1 - i];
            return value;
        }

        public ulong readULEB128()
        {
            ulong value = 0;
            int shift = 0;
            byte b;
            do
            {
                b = ReadByte();
                // Bytes past 64 bits are still read, so the stream ends up after the number, but
                // their bits are dropped. Without this check the shift count would wrap and
                // corrupt the low bits. For example, E5 8E 26 gives 101 + 14·128 + 38·16384 =
                // 624485.
                if (shift < 64)
                    value |= (ulong)(b & 0x7f) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return value;
        }

        public long readSLEB128()
        {
            long value = 0;
            int shift = 0;
            byte b;
            do
            {
                b = ReadByte();
                if (shift < 64)
                    value |= (long)(b & 0x7f) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            // Bit 6 of the last byte is the sign: 7F gives 0x7F with shift 7, and ORing -1 << 7
            // gives -1.
            if (shift < 64 && (b & 0x40) != 0)
                value |= -1L << shift;
            return value;
        }

        /// <summary>
        /// Reads a zero terminated UTF-8 string.
        /// </summary>
        public string readCString()
        {
            var bytes = new MemoryStream();
            byte b;
            while ((b = ReadByte()) != 0)
                bytes.WriteByte(b);
            // GetBuffer can be longer than the bytes written, so only Length bytes are decoded; a
            // missing terminator makes ReadByte throw at the end of the stream.
            return Encoding.UTF8.GetString(bytes.GetBuffer(), 0, (int)bytes.Length);
        }

        /// <summary>
        /// Reads the zero terminated string at offset of a string table.
        /// </summary>
        public static string getString(byte[] table, ulong offset)
        {
            // A null table or an offset at or past its end gives an empty string, which also makes
            // the int casts below fit.
            if (table == null || offset >= (ulong)table.Length)
                return string.Empty;
            // A string without a terminator runs to the end of the table.
            int end = Array.IndexOf(table, (byte)0, (int)offset);
            if (end < 0)
                end = table.Length;
            return Encoding.UTF8.GetString(table, (int)offset, end - (int)offset);
        }
    }
}
