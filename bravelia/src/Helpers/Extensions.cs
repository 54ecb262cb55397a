/*
 * Static helpers for reading and writing typed raw values in byte buffers, plus endian swapping,
 * alignment, hex and binary text, number parsing that accepts a 0x prefix, struct marshaling, XML
 * deserialization and serial-port probing. The value path is organised around DATA_TYPE.
 * getSingleRawValue decodes a value from a buffer by type and byte order, and
 * getSingleRawValueBuffer encodes one back. Both map a BITFIELD length to the smallest unsigned
 * type that fits and pass integers through _setBitmask. The toDecimalString, toHexString and
 * toBinaryString double overloads first turn the value into its per-type bit pattern with
 * _toUInt64, and they report NaN or an OverflowException as "N/A".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace bravelia.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Matches a letter or underscore, then letters, digits or underscores, then any number of
        /// [n] index suffixes, case-insensitively through IdentifierMatch. The pattern has no
        /// anchors, so a caller must check that the match spans the whole text.
        /// </summary>
        public const string IdentifierRegEx = @"[A-Z_]+[A-Z0-9_]*(\[\d+\])*";

        public static readonly Regex IdentifierMatch = new Regex(IdentifierRegEx, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly char[] DESIGNATOR_SPLIT_CHARS = { '.' };
        /// <summary>
        /// Entry-assembly names that the check in _ accepts.
        /// </summary>
        private static readonly string[] PRIVILEGED_TOOLS = { "ASAP2M", "ASAP2M-LIC" };

        /// <summary>
        /// Null when no entry assembly is available.
        /// </summary>
        public static string AppName => Assembly.GetEntryAssembly()?.GetName()?.Name; 

        public static Version AppVersion => Assembly.GetEntryAssembly()?.GetName()?.Version;

        /// <summary>
        /// True when every dot-separated part is matched whole by the identifier pattern. "a.b[2]"
        /// passes, "a..b" fails on its empty part, and "1a" fails because the match "a" is shorter
        /// than the part. An empty name splits into one empty part and fails too.
        /// </summary>
        public static bool isValidDesignator(this string name)
        {
            foreach (string part in name.Split(DESIGNATOR_SPLIT_CHARS))
            {
                if (part.Length == 0)
                {
                    return false;
                }
                Match m = IdentifierMatch.Match(part);
                // Equal lengths mean the match starts at index 0 and covers the whole part.
                if (!m.Success || m.Groups[0].Value.Length != part.Length)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies count bytes one at a time from src to dst in ascending address order; both
        /// pointers must address at least count bytes.
        /// </summary>
        public static unsafe void copyMemory(IntPtr dst, IntPtr src, uint count)
        {
            byte* ptr_src = (byte*)src.ToPointer();
            byte* ptr_dest = (byte*)dst.ToPointer();

            for (int i = 0; i < count; i++)
            {
                ptr_dest[i] = ptr_src[i];
            }
        }

        /// <summary>
        /// Swaps the two 32-bit halves and reverses each one, so 0x1122334455667788 becomes
        /// 0x8877665544332211.
        /// </summary>
        public static ulong changeEndianess(this ulong value)
        {
            return (((ulong)changeEndianess((uint)value)) << 32) | changeEndianess((uint)(value >> 32));
        }

        /// <summary>
        /// Same scheme for 32 bits: 0x11223344 becomes 0x44332211.
        /// </summary>
        public static uint changeEndianess(this uint value)
        {
            return (((uint)changeEndianess((ushort)value)) << 16) | changeEndianess((ushort)(value >> 16));
        }

        /// <summary>
        /// Swaps the two bytes, so 0x1234 becomes 0x3412; the wider integer overloads are built
        /// from this one.
        /// </summary>
        public static ushort changeEndianess(this ushort value)
        {
            return (ushort)(((byte)(value) << 8) | ((byte)(value >> 8)));
        }

        /// <summary>
        /// Reverses the four bytes of the IEEE bit pattern through the byte[] overload and rebuilds
        /// the float from the result.
        /// </summary>
        public static float changeEndianess(float value)
        {
            return BitConverter.ToSingle(changeEndianess(BitConverter.GetBytes(value), 0, 4), 0);
        }

        public static double changeEndianess(double value)
        {
            return BitConverter.ToDouble(changeEndianess(BitConverter.GetBytes(value), 0, 8), 0);
        }

        /// <summary>
        /// Reads a 4- or 8-byte unsigned value at offset in host order, reverses it and returns a
        /// new array of len bytes, leaving data unchanged. Any other len throws ArgumentException.
        /// </summary>
        public static byte[] changeEndianess(this byte[] data, int offset, int len)
        {
            switch (len)
            {
                case 4:
                    return BitConverter.GetBytes(changeEndianess(BitConverter.ToUInt32(data, offset)));
                case 8:
                    return BitConverter.GetBytes(changeEndianess(BitConverter.ToUInt64(data, offset)));
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// dataSize must be a power of two for the mask to work: alignUp(5, 4) = (5 + 3) &amp; ~3 =
        /// 8, and an already aligned 8 stays 8.
        /// </summary>
        public static int alignUp(int address, int dataSize)
        {
            return (address + dataSize - 1) & (~(dataSize - 1));
        }

        /// <summary>
        /// Clears the low bits, so alignDown(5, 4) = 4; it has the same power-of-two requirement as
        /// alignUp.
        /// </summary>
        public static int alignDown(int address, int dataSize)
        {
            return address & (~(dataSize - 1));
        }

        /// <summary>
        /// Rounds up to whole bytes: 9 bits give 1 + 1 = 2 bytes, and 16 bits give exactly 2.
        /// </summary>
        public static long getByteLenFromBitLen(this long bitLength)
        {
            return bitLength / 8 + (bitLength % 8 > 0 ? 1 : 0);
        }

        /// <summary>
        /// Reads the two hex digits at offset, so "A0" gives 160.
        /// </summary>
        public static byte toByte(string s, int offset)
        {
            return (byte)fromHexStr(s, ref offset, 2);
        }

        /// <summary>
        /// Accumulates hex digits four bits at a time starting at offset. It reads len characters,
        /// or runs to the end of s when len is 0, and leaves offset just after the last digit it
        /// read. For example, "1aF" gives 0x1, then 0x1A, then 0x1AF = 431.
        /// </summary>
        public static long fromHexStr(string s, ref int offset, int len = 0)
        {
            long ret = 0;

            int end = offset + (len == 0 ? (s.Length - offset) : len);
            while (offset < end)
            {
                ret <<= 4;
                char c = s[offset++];
                // Characters below 'A' are taken as '0' to '9'. Anything else has bit 0x20
                // cleared, which folds lower case to upper, and is mapped to 10 and up.
                ret += c < 'A' ? c - '0' : (c & 0x5F) - 'A' + 10;
            }
            return ret;
        }

        /// <summary>
        /// Appends exactly len upper-case hex digits of value. The low digit is produced first, but
        /// each new digit is inserted before the previous one, so the text reads most significant
        /// first: value 0x1A with len 4 appends "001A". Digits above len are not written.
        /// </summary>
        public static void toHexStr(StringBuilder s, long value, int len)
        {
            for (int i = 0; i < len; ++i)
            {
                long digit = (value & 0xF);
                char c = (char)(digit < 10 ? '0' + digit : 'A' + digit - 10);
                s.Insert(s.Length - i, c);
                value >>= 4;
            }
        }

        /// <summary>
        /// Builds an XmlSerializer for type and passes extraTypes only when it has entries. The
        /// working directory points at the temp folder only while the serializer is built. The
        /// finally block restores it even when construction throws, and a failure to restore it is
        /// ignored.
        /// </summary>
        public static XmlSerializer getXmlSerializer(Type type, Type[] extraTypes = null)
        {
            string appDir = Environment.CurrentDirectory;
            try
            {
                //avoid compiling serializer in bin folder
                Environment.CurrentDirectory = Path.GetTempPath();

                return extraTypes == null || extraTypes.Length == 0 ? new XmlSerializer(type) : new XmlSerializer(type, extraTypes);
            }
            finally
            {
                try
                {
                    Environment.CurrentDirectory = appDir;
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads one object from stream with a serializer from getXmlSerializer; exceptions from
        /// Deserialize propagate to the caller.
        /// </summary>
        public static T deserialize<T>(Stream stream, Type[] extraTypes = null)
        {
            return (T)getXmlSerializer(typeof(T), extraTypes).Deserialize(stream);
        }

        /// <summary>
        /// Turns a raw double into the unsigned bit pattern of dataType and reports that width in
        /// bitSize. Integer types go through long and are truncated to their width, so -1 as SBYTE
        /// gives 255 and as SWORD gives 65535. Float types give their IEEE bit pattern. Types not
        /// listed here, FLOAT16_IEEE among them, throw NotSupportedException.
        /// </summary>
        private static ulong _toUInt64(double rawValue, DATA_TYPE dataType, out int bitSize)
        {
            switch (dataType)
            {
                case DATA_TYPE.UBYTE:
                case DATA_TYPE.SBYTE: bitSize = 8; return (byte)(long)rawValue;
                case DATA_TYPE.UWORD:
                case DATA_TYPE.SWORD: bitSize = 16; return (ushort)(long)rawValue;
                case DATA_TYPE.ULONG:
                case DATA_TYPE.SLONG: bitSize = 32; return (uint)(long)rawValue;
                case DATA_TYPE.A_UINT64:
                case DATA_TYPE.A_INT64:
                // Negative values go through long so the two's complement pattern is kept: -2
                // gives 0xFFFFFFFFFFFFFFFE.
                case DATA_TYPE.BITFIELD: bitSize = 64; return rawValue < 0 ? (ulong)(long)rawValue : (ulong)rawValue;
                case DATA_TYPE.FLOAT32_IEEE: bitSize = 32; return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(rawValue)), 0);
                case DATA_TYPE.FLOAT64_IEEE: bitSize = 64; return BitConverter.ToUInt64(BitConverter.GetBytes(rawValue), 0);
                default: throw new NotSupportedException(dataType.ToString());
            }
        }

        /// <summary>
        /// Prints the decimal form of the bit pattern, so a signed negative appears unsigned: -1 as
        /// SBYTE prints 255. NaN, or an OverflowException during conversion, gives "N/A".
        /// </summary>
        public static string toDecimalString(double rawValue, DATA_TYPE dataType)
        {
            if (double.IsNaN(rawValue))
            {
                return "N/A";
            }
            try
            {
                return _toUInt64(rawValue, dataType, out var _).ToString();
            }
            catch (OverflowException)
            {
                return "N/A";
            }
        }

        public static string toDecimalString(ulong rawValue, DATA_TYPE dataType)
        {
            return rawValue.ToString();
        }

        /// <summary>
        /// Hex counterpart of toDecimalString: -1 as SWORD gives "0xFFFF", and NaN or overflow
        /// gives "N/A".
        /// </summary>
        public static string toHexString(double rawValue, DATA_TYPE dataType, bool removeLeadingZeros)
        {
            if (double.IsNaN(rawValue))
            {
                return "N/A";
            }
            try
            {
                return toHexString(_toUInt64(rawValue, dataType, out var _), removeLeadingZeros);
            }
            catch (OverflowException)
            {
                return "N/A";
            }
        }

        /// <summary>
        /// Formats the value as "0x" followed by upper-case hex. With removeLeadingZeros, zeros
        /// right after the prefix are dropped while more than one digit remains, so a lone "0x0" is
        /// kept.
        /// </summary>
        public static string toHexString(ulong rawValue, bool removeLeadingZeros)
        {
            var hexStr = new StringBuilder(string.Format("0x{0:X}", rawValue));

            // remove leading zeros for constants indicated by 0x prefix
            if (removeLeadingZeros)
            {
                while (hexStr.Length > 3)
                {
                    if (hexStr[2] != '0')
                    {
                        break;
                    }
                    hexStr.Remove(2, 1);
                }
            }
            return hexStr.ToString();
        }

        /// <summary>
        /// Binary counterpart; the number of digits comes from dataType, not from the value.
        /// </summary>
        public static string toBinaryString(double rawValue, DATA_TYPE dataType, bool removeLeadingZeros)
        {
            if (double.IsNaN(rawValue))
            {
                return "N/A";
            }
            try
            {
                return toBinaryString(_toUInt64(rawValue, dataType, out var _), dataType, removeLeadingZeros);
            }
            catch (OverflowException)
            {
                return "N/A";
            }
        }

        /// <summary>
        /// Emits getSizeInBit(dataType) bits, inserting each at the front so the text reads most
        /// significant first: 5 as UBYTE gives "00000101". With removeLeadingZeros that becomes
        /// "101", and at least one character is always kept, so 0 stays "0". Bits above the type's
        /// width are not shown.
        /// </summary>
        public static string toBinaryString(ulong rawValue, DATA_TYPE dataType, bool removeLeadingZeros)
        {
            var binStr = new StringBuilder();
            ulong mask = 1;
            int bits = dataType.getSizeInBit();
            for (int i = 0; i < bits; ++i)
            {
                binStr.Insert(0, (mask & rawValue) > 0 ? '1' : '0');
                mask <<= 1;
            }
            if (removeLeadingZeros)
            {
                while (binStr.Length > 1)
                {
                    if (binStr[0] == '1')
                    {
                        break;
                    }
                    binStr.Remove(0, 1);
                }
            }
            return binStr.ToString();
        }

        /// <summary>
        /// Text counts as hex when it is longer than two characters and its second character is x
        /// or X; only those two conditions are tested.
        /// </summary>
        private static bool _isHex(string par)
        {
            return par.Length > 2 && ((par[1] & 0x5F) == 'X'); // 0x or 0X
        }

        /// <summary>
        /// Hex text is read as an integer by fromHexStr and converted to float. Any other text is
        /// parsed as an invariant-culture float, which throws on bad input.
        /// </summary>
        public static float parse2SingleVal(string par)
        {
            if (_isHex(par))
            {
                int iOffset = 2;
                return fromHexStr(par, ref iOffset);
            }
            return float.Parse(par, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Prefixed hex text is read by fromHexStr. With odx, text that is not a valid double is
        /// read as bare hex, so "10" gives 10 but "1F" gives 31. Text that fits neither form throws
        /// from long.Parse.
        /// </summary>
        public static double parse2DoubleVal(string par, bool odx = false)
        {
            if (_isHex(par))
            {
                int iOffset = 2;
                return fromHexStr(par, ref iOffset);
            }
            if (odx) // check for double string value first
            {
                return double.TryParse(par, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : long.Parse(par, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return double.Parse(par, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Hex text is parsed as a long after its prefix; if that fails, result is NaN and the
        /// method returns false. Any other text is parsed as an invariant-culture double.
        /// </summary>
        public static bool tryParse2DoubleVal(string par, out double result)
        {
            if (_isHex(par))
            {
                bool bRes = long.TryParse(par.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out long i64Val);
                result = bRes ? i64Val : double.NaN;
                return bRes;
            }
            return double.TryParse(par, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Uses the same prefix rule as parse2DoubleVal but returns a long. Text without the prefix
        /// must be a plain invariant-culture integer, or long.Parse throws.
        /// </summary>
        public static long parse2IntVal(string par)
        {
            if (_isHex(par))
            {
                int iOffset = 2;
                return fromHexStr(par, ref iOffset);
            }
            return long.Parse(par, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Drops the 0x prefix and switches to hex parsing, so "0x1F" and "31" both give 31. A
        /// leading sign is allowed only in decimal text.
        /// </summary>
        public static bool tryParse2IntVal(string par, out long result)
        {
            NumberStyles ns = NumberStyles.Integer;
            if (_isHex(par))
            {
                par = par.Substring(2);
                ns = NumberStyles.AllowHexSpecifier;
            }
            return long.TryParse(par, ns, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Returns the index of the lowest set bit, which is how far a masked value must be shifted
        /// right: 0x30 gives 4, and 0 gives 64.
        /// </summary>
        public static int getShiftCount(ulong bitmask)
        {
            for (int count = 0; count < 64; count++)
            {
                if ((bitmask & 1) > 0) // right shifted
                {
                    return count;
                }
                bitmask >>= 1;
            }
            return 64;
        }

        /// <summary>
        /// Returns length consecutive one bits moved up by leftShift: (3, 4) gives 0b111 &lt;&lt; 4
        /// = 0x70. A length of 0 throws, and a length of 64 or more gives all ones.
        /// </summary>
        public static ulong buildBitmask(long length, int leftShift = 0)
        {
            if (length == 0)
            {
                throw new ArgumentOutOfRangeException("BIT_MASK: 0", "Invalid length");
            }
            ulong i64Bitmask = 1;

            while ((--length) > 0)
            {
                i64Bitmask <<= 1;
                i64Bitmask |= 1;
            }
            if (leftShift > 0)
            {
                i64Bitmask <<= leftShift;
            }
            return i64Bitmask;
        }

        /// <summary>
        /// Word-wraps text on single spaces. Once the summed word lengths, not counting spaces,
        /// pass maxColumns, a CRLF follows that word and the count restarts. A word ending in '.'
        /// never takes the break. With maxColumns 5, "aaa bbb ccc" gives "aaa bbb", CRLF, "ccc".
        /// </summary>
        public static string getTrimmedText(string text, int maxColumns)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var resText = new StringBuilder();
            int iWords = 0, iLen = 0;
            var arSplitted = text.Split(new[] { ' ' });

            while (iWords++ < arSplitted.Length)
            {
                string sNextPhrase = arSplitted[iWords - 1];
                resText.Append(sNextPhrase);
                iLen += sNextPhrase.Length;
                if (!sNextPhrase.EndsWith(".") && iLen > maxColumns)
                {
                    resText.Append("\r\n");
                    iLen = 0;
                }
                else
                {
                    resText.Append(' ');
                }
            }

            // Trim removes the space or CRLF appended after the last word.
            return resText.ToString().Trim();
        }

        /// <summary>
        /// Marshals the bytes at the start of data into a new T.
        /// </summary>
        public static bool convertToReference<T>(this byte[] data, out T result) where T : class
        {
            return convertToReference(data, 0, out result);
        }

        /// <summary>
        /// Pins data at offset and lets Marshal.PtrToStructure build a T from it, so data must hold
        /// Marshal.SizeOf(T) bytes from offset. The method always returns true and reports failures
        /// as exceptions; an empty array already throws at &amp;data[offset].
        /// </summary>
        public static bool convertToReference<T>(byte[] data, int offset, out T result) where T : class
        {
            unsafe
            {
                fixed (byte* bytes = &data[offset])
                {
                    result = (T)Marshal.PtrToStructure((IntPtr)bytes, typeof(T));
                }
            }
            return true;
        }

        /// <summary>
        /// Marshals the first Marshal.SizeOf(T) bytes into result and copies any bytes after them
        /// into additionalData, which stays null when there are none. With a 12-byte T and 16 input
        /// bytes, additionalData gets the last 4.
        /// </summary>
        public static bool convertToReference<T>(List<byte> data, out T result, out byte[] additionalData) where T : class
        {
            var byteData = data.ToArray();
            additionalData = null;
            int iSize = Marshal.SizeOf(typeof(T));
            int iAdd = byteData.Length - iSize;

            if (!convertToReference(byteData, out result))
            {
                return false;
            }
            if (iAdd > 0)
            {
                additionalData = new byte[iAdd];
                Buffer.BlockCopy(byteData, iSize, additionalData, 0, iAdd);
            }

            return true;
        }

        public static byte[] convertToByte<T>(T instance) where T : class
        {
            return convertToByte(instance, null);
        }

        /// <summary>
        /// Marshals instance into an unmanaged block, copies its Marshal.SizeOf(T) bytes out and
        /// appends additionalBytes after them. The result length is therefore the struct size plus
        /// the extra count. The block is freed in finally, whether or not marshaling throws.
        /// </summary>
        public static byte[] convertToByte<T>(T instance, byte[] additionalBytes) where T : class
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                int iSize = (ushort)Marshal.SizeOf(typeof(T));
                int iTotalSize = iSize + (additionalBytes != null ? additionalBytes.Length : 0);
                ptr = Marshal.AllocHGlobal(iTotalSize);
                // This call passes false for fDeleteOld, as the memory at ptr holds no old
                // contents to free.
                Marshal.StructureToPtr(instance, ptr, false);
                var res = new byte[iTotalSize];
                Marshal.Copy(ptr, res, 0, iSize);

                if (additionalBytes != null)
                {
                    Buffer.BlockCopy(additionalBytes, 0, res, iSize, additionalBytes.Length);
                }
                return res;
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }

        /// <summary>
        /// Builds one table-row string with an optional id attribute and one cell per argument, in
        /// order; each argument's text is inserted as given.
        /// </summary>
        public static string buildHtmlTableLine(string[] args, string id = null)
        {
            var sb = new StringBuilder();
            sb.Append(string.IsNullOrEmpty(id) ? "<tr>" : "<tr id='" + id + "'>");
            foreach (string arg in args)
            {
                sb.Append("<td>" + arg + "</td>");
            }
            sb.Append("</tr>");
            return sb.ToString();
        }

        /// <summary>
        /// Derived from getSizeInByte, so it throws for the same types.
        /// </summary>
        public static int getSizeInBit(this DATA_TYPE instance)
        {
            return instance.getSizeInByte() * 8;
        }

        /// <summary>
        /// Returns the storage size in bytes, with BITFIELD counting as a full 8-byte container;
        /// any type not listed throws NotSupportedException.
        /// </summary>
        public static int getSizeInByte(this DATA_TYPE instance)
        {
            switch (instance)
            {
                case DATA_TYPE.UBYTE:
                case DATA_TYPE.SBYTE:
                    return 1;
                case DATA_TYPE.UWORD:
                case DATA_TYPE.SWORD:
                case DATA_TYPE.FLOAT16_IEEE:
                    return 2;
                case DATA_TYPE.ULONG:
                case DATA_TYPE.SLONG:
                case DATA_TYPE.FLOAT32_IEEE:
                    return 4;
                case DATA_TYPE.A_UINT64:
                case DATA_TYPE.A_INT64:
                case DATA_TYPE.FLOAT64_IEEE:
                case DATA_TYPE.BITFIELD:
                    return 8;
                default:
                    throw new NotSupportedException(instance.ToString());
            }
        }

        /// <summary>
        /// Writes the bytes to the file; an existing file is replaced only with overwrite.
        /// Returns false when nothing was written.
        /// </summary>
        public static bool saveAs(this byte[] data, string path, bool overwrite)
        {
            if (!overwrite && File.Exists(path))
                return false;
            // Exceptions from File.WriteAllBytes propagate; false is returned only in the
            // existing-file case.
            File.WriteAllBytes(path, data);
            return true;
        }

        /// <summary>
        /// Writes the low size bytes of num. On a little-endian host the most significant byte
        /// comes first, otherwise the least significant: 0x1234 with size 2 gives {0x12, 0x34} on a
        /// little-endian host.
        /// </summary>
        public static byte[] numToArray(this long num, int size)
        {
            var array = new byte[size];
            if (BitConverter.IsLittleEndian)
            {
                int i = size - 1;
                for (int j = i; j >= 0; j--)
                {
                    array[i - j] = (byte)((num >> (j * 8)) & 0xff);
                }
            }
            else
            {
                for (int i = 0; i < size; i++)
                {
                    array[i] = (byte)((num >> (i * 8)) & 0xff);
                }
            }
            return array;
        }

        /// <summary>
        /// Reads size bytes starting at offset as a big-endian number and advances offset past
        /// them: {0x12, 0x34} with size 2 gives 0x1234. i drops before each shift, so the first
        /// byte is shifted by (size - 1) * 8.
        /// </summary>
        public static long arrayToNum(this IList<byte> data, ref int offset, int size)
        {
            ulong res = 0;
            int i = size - 1;
            while (i-- >= 0)
            {
                res |= ((ulong)data[offset++]) << ((i + 1) * 8);
            }
            return (long)res;
        }

        /// <summary>
        /// Builds a BitOperation from bm. When shiftdown is set and bm is not all ones, it also
        /// adds a right shift equal to the mask's lowest set bit, so 0x30 gives 4. The result is
        /// then applied through _setBitmask; an all-ones bm returns i64Value untouched.
        /// </summary>
        public static long setBitmask(long i64Value, DATA_TYPE dt, bool shiftdown, ulong bm = ulong.MaxValue)
        {
            var bitOp = new BitOperation(ulong.MaxValue)
            {
                BitMask = bm,
                ShiftCount = shiftdown && bm != ulong.MaxValue ? getShiftCount(bm) : 0
            };

            return _setBitmask(i64Value, dt, bitOp);
        }

        /// <summary>
        /// Returns i64Value unchanged when there is no operation or its mask is all ones. Otherwise
        /// the value is masked by the width of dt, where 64-bit types take a plain AND with the
        /// mask. FLOAT16_IEEE shares the 16-bit case, and BITFIELD throws here.
        /// </summary>
        private static long _setBitmask(long i64Value, DATA_TYPE dt, BitOperation bo)
        {
            if (bo == null || bo.BitMask == ulong.MaxValue)
            {
                return i64Value;
            }
            long i64Res;
            switch (dt)
            {
                case DATA_TYPE.UBYTE:
                case DATA_TYPE.SBYTE:
                    i64Res = i64Value & ~0xffL + (((byte)i64Value) & (byte)bo.BitMask);
                    break;
                case DATA_TYPE.UWORD:
                case DATA_TYPE.SWORD:
                case DATA_TYPE.FLOAT16_IEEE:
                    i64Res = i64Value & ~0xffffL + (((ushort)i64Value) & (ushort)bo.BitMask);
                    break;
                case DATA_TYPE.ULONG:
                case DATA_TYPE.SLONG:
                case DATA_TYPE.FLOAT32_IEEE:
                    i64Res = i64Value & ~0xffffffffL + (((uint)i64Value) & (uint)bo.BitMask);
                    break;
                case DATA_TYPE.A_UINT64:
                case DATA_TYPE.A_INT64:
                case DATA_TYPE.FLOAT64_IEEE:
                    i64Res = i64Value & (long)bo.BitMask;
                    break;
                default:
                    throw new NotSupportedException(dt.ToString());
            }

            // A positive ShiftCount moves the masked bits down toward bit 0, and a negative one
            // moves them up. For a 64-bit type, mask 0x30 with shift 4 turns 0x35 into 0x3.
            if (bo.ShiftCount > 0)
            {
                i64Res >>= bo.ShiftCount;
            }
            else if (bo.ShiftCount < 0)
            {
                i64Res <<= -bo.ShiftCount;
            }

            return i64Res;
        }

        /// <summary>
        /// Decodes one value of type dt at offset and returns it as a double. Bytes are reversed
        /// only on a little-endian host for MSB_FIRST data. BITFIELD is read as the smallest
        /// unsigned type holding bitfieldLen bits, so 12 bits read as UWORD, and lengths outside 1
        /// to 64 throw. Integer results pass through _setBitmask when bits is given.
        /// </summary>
        public static double getSingleRawValue(byte[] buffer, int offset, DATA_TYPE dt, BYTEORDER_TYPE bo, BitOperation bits = null, int bitfieldLen = 1)
        {
            bool doEndianConversion = BitConverter.IsLittleEndian && bo == BYTEORDER_TYPE.MSB_FIRST;

            if (dt == DATA_TYPE.BITFIELD)
            {
                if (bitfieldLen < 1 || bitfieldLen > 64)
                {
                    throw new ArgumentException(string.Format("Invalid field length {0}", bitfieldLen), nameof(bitfieldLen));
                }
                if (bitfieldLen <= 8)
                {
                    dt = DATA_TYPE.UBYTE;
                }
                else if (bitfieldLen <= 16)
                {
                    dt = DATA_TYPE.UWORD;
                }
                else if (bitfieldLen <= 32)
                {
                    dt = DATA_TYPE.ULONG;
                }
                else
                {
                    dt = DATA_TYPE.A_UINT64;
                }
            }

            long i64Result;

            switch (dt)
            {
                case DATA_TYPE.UBYTE:
                    i64Result = buffer[offset];
                    break;
                case DATA_TYPE.SBYTE:
                    // Casting through sbyte, short or int sign-extends the signed types, so byte
                    // 0xFF as SBYTE gives -1.
                    i64Result = (sbyte)buffer[offset];
                    break;
                case DATA_TYPE.UWORD:
                    i64Result = doEndianConversion ? changeEndianess(BitConverter.ToUInt16(buffer, offset)) : BitConverter.ToUInt16(buffer, offset);
                    break;
                case DATA_TYPE.SWORD:
                    i64Result = (short)(doEndianConversion ? changeEndianess(BitConverter.ToUInt16(buffer, offset)) : BitConverter.ToUInt16(buffer, offset));
                    break;
                case DATA_TYPE.ULONG:
                    i64Result = doEndianConversion ? changeEndianess(BitConverter.ToUInt32(buffer, offset)) : BitConverter.ToUInt32(buffer, offset);
                    break;
                case DATA_TYPE.SLONG:
                    i64Result = (int)(doEndianConversion ? changeEndianess(BitConverter.ToUInt32(buffer, offset)) : BitConverter.ToUInt32(buffer, offset));
                    break;
                case DATA_TYPE.A_UINT64:
                    i64Result = (long)(doEndianConversion ? changeEndianess(BitConverter.ToUInt64(buffer, offset)) : BitConverter.ToUInt64(buffer, offset));
                    break;
                case DATA_TYPE.A_INT64:
                    i64Result = (long)(doEndianConversion ? changeEndianess(BitConverter.ToUInt64(buffer, offset)) : BitConverter.ToUInt64(buffer, offset));
                    break;
                // Float bytes are swapped as an integer of the same width and then reinterpreted;
                // float types return here and skip the bitmask step.
                case DATA_TYPE.FLOAT32_IEEE: return BitConverter.ToSingle(BitConverter.GetBytes(doEndianConversion ? changeEndianess(BitConverter.ToUInt32(buffer, offset)) : BitConverter.ToUInt32(buffer, offset)), 0);
                case DATA_TYPE.FLOAT64_IEEE: return BitConverter.ToDouble(BitConverter.GetBytes(doEndianConversion ? changeEndianess(BitConverter.ToUInt64(buffer, offset)) : BitConverter.ToUInt64(buffer, offset)), 0);
                default:
                    throw new NotSupportedException(dt.ToString());
            }

            return bits == null
                ? i64Result
                : _setBitmask(i64Result, dt, bits);
        }

        /// <summary>
        /// Encodes rawValue as dt in the requested byte order. The value is first clamped to the
        /// type's range, so 300 as UBYTE becomes 255 and -5 becomes 0. It then passes through
        /// setBitmask with bm and no shift. BITFIELD maps to an unsigned type by bitfieldLen, as in
        /// getSingleRawValue.
        /// </summary>
        public static byte[] getSingleRawValueBuffer(double rawValue, DATA_TYPE dt, BYTEORDER_TYPE bo, ulong bm = ulong.MaxValue, int bitfieldLen = 1)
        {
            if (dt == DATA_TYPE.BITFIELD)
            {
                if (bitfieldLen < 1 || bitfieldLen > 64)
                {
                    throw new ArgumentException(string.Format("Invalid field length {0}", bitfieldLen), nameof(bitfieldLen));
                }
                if (bitfieldLen <= 8)
                {
                    dt = DATA_TYPE.UBYTE;
                }
                else if (bitfieldLen <= 16)
                {
                    dt = DATA_TYPE.UWORD;
                }
                else if (bitfieldLen <= 32)
                {
                    dt = DATA_TYPE.ULONG;
                }
                else
                {
                    dt = DATA_TYPE.A_UINT64;
                }
            }

            byte[] res;
            byte b;
            switch (dt)
            {
                case DATA_TYPE.UBYTE:
                    b = (byte)Math.Max(0, Math.Min(rawValue, byte.MaxValue));
                    b = (byte)setBitmask(b, dt, false, bm);
                    res = new byte[] { b };
                    break;
                case DATA_TYPE.SBYTE:
                    b = unchecked((byte)(sbyte)Math.Max(sbyte.MinValue, Math.Min(rawValue, sbyte.MaxValue)));
                    b = (byte)setBitmask(b, dt, false, bm);
                    res = new byte[] { b };
                    break;
                case DATA_TYPE.UWORD:
                    {
                        var w = (ushort)Math.Max(ushort.MinValue, Math.Min(rawValue, ushort.MaxValue));
                        w = unchecked((ushort)setBitmask(w, dt, false, bm));
                        res = BitConverter.GetBytes(w);
                        break;
                    }
                case DATA_TYPE.SWORD:
                    {
                        var w = (short)Math.Max(short.MinValue, Math.Min(rawValue, short.MaxValue));
                        w = unchecked((short)setBitmask(w, dt, false, bm));
                        res = BitConverter.GetBytes(w);
                        break;
                    }
                case DATA_TYPE.ULONG:
                    {
                        var dw = (uint)Math.Max(uint.MinValue, Math.Min(rawValue, uint.MaxValue));
                        dw = unchecked((uint)setBitmask(dw, dt, false, bm));
                        res = BitConverter.GetBytes(dw);
                        break;
                    }
                case DATA_TYPE.SLONG:
                    {
                        var dw = (int)Math.Max(int.MinValue, Math.Min(rawValue, int.MaxValue));
                        dw = unchecked((int)setBitmask(dw, dt, false, bm));
                        res = BitConverter.GetBytes(dw);
                        break;
                    }
                case DATA_TYPE.A_UINT64:
                    {
                        var dw = (long)Math.Max(ulong.MinValue, Math.Min(rawValue, ulong.MaxValue));
                        dw = setBitmask(dw, dt, false, bm);
                        res = BitConverter.GetBytes(dw);
                        break;
                    }
                case DATA_TYPE.A_INT64:
                    {
                        var dw = (long)Math.Max(long.MinValue, Math.Min(rawValue, long.MaxValue));
                        dw = setBitmask(dw, dt, false, bm);
                        res = BitConverter.GetBytes(dw);
                        break;
                    }
                case DATA_TYPE.FLOAT32_IEEE:
                    {
                        rawValue = Math.Max(float.MinValue, Math.Min(rawValue, float.MaxValue));
                        var dw = BitConverter.ToUInt32(BitConverter.GetBytes((float)rawValue), 0);
                        dw = unchecked((uint)setBitmask(dw, dt, false, bm));
                        res = BitConverter.GetBytes(dw);
                        break;
                    }
                case DATA_TYPE.FLOAT64_IEEE:
                    {
                        rawValue = Math.Max(double.MinValue, Math.Min(rawValue, double.MaxValue));
                        var dw = BitConverter.ToUInt64(BitConverter.GetBytes(rawValue), 0);
                        dw = unchecked((ulong)setBitmask(unchecked((long)dw), dt, false, bm));
                        res = BitConverter.GetBytes(dw);
                        break;
                    }
                default:
                    throw new NotSupportedException(dt.ToString());
            }

            // Bytes are built in host order and reversed when the requested order differs from the
            // host. On a little-endian host, 0x1234 as UWORD with MSB_FIRST gives {0x12, 0x34}. A
            // single byte has no order to change.
            if (res.Length > 1)
            {
                if ((BitConverter.IsLittleEndian && bo == BYTEORDER_TYPE.MSB_FIRST) || (!BitConverter.IsLittleEndian && bo == BYTEORDER_TYPE.MSB_LAST))
                {
                    Array.Reverse(res);
                }
            }

            return res;
        }

        /// <summary>
        /// Reverses the bit order of b with a multiply-and-mask sequence: 0x01 gives 0x80 and 0x0D
        /// gives 0xB0.
        /// </summary>
        public static byte reverse(byte b)
        {
            return (byte)((((b * 0x80200802UL) & 0x0884422110UL) * 0x0101010101UL) >> 32);
        }

        /// <summary>
        /// Reads the two bytes at idx as little-endian on any host: {0x34, 0x12} gives 0x1234.
        /// </summary>
        public static ushort toUInt16(byte[] value, int idx = 0)
        {
            return (ushort)(value[idx] | (value[idx + 1] << 8));
        }

        /// <summary>
        /// Writes value at idx and idx + 1 in host byte order, low byte first on a little-endian
        /// host.
        /// </summary>
        public static void writeUInt16(ushort value, byte[] buffer, int idx = 0)
        {
            if (BitConverter.IsLittleEndian)
            {
                buffer[idx++] = (byte)(value);
                buffer[idx] = (byte)(value >> 8);
            }
            else
            {
                buffer[idx++] = (byte)(value >> 8);
                buffer[idx] = (byte)(value);
            }
        }

        /// <summary>
        /// Opens file for reading, preferably as a read-only view over a memory map of its whole
        /// length. If mapping or creating the view fails, the half-built handle is disposed,
        /// mmHandle is set to null, and an exclusive random-access FileStream is returned instead;
        /// that fallback can still throw. The caller owns the returned stream and also mmHandle
        /// when it is not null.
        /// </summary>
        public static Stream tryGetMemoryMappedStream(string file, out MemoryMappedFile mmHandle)
        {
            mmHandle = null;
            try
            {
                mmHandle = MemoryMappedFile.CreateFromFile(file);
                return mmHandle.CreateViewStream(0, new FileInfo(file).Length, MemoryMappedFileAccess.Read);
            }
            catch
            {
                mmHandle?.Dispose();
                mmHandle = null;
                return new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None, 8, FileOptions.RandomAccess);
            }
        }

        /// <summary>
        /// Get available COM ports
        /// </summary>
        /// <param name="checkForOpen">Checks if port is already open which can block application startup</param>
        public static IList<string> getAvailableCOMPorts(bool checkForOpen = true)
        {
            // Without checkForOpen, the names come back unsorted as GetPortNames lists them. With
            // it, each port is opened briefly, ports that fail are dropped, and the rest are
            // sorted. Any error while listing gives an empty list.
            try
            {
                var ports = SerialPort.GetPortNames().ToList();

                if (!checkForOpen)
                {
                    return ports;
                }

                // Walking backwards lets RemoveAt drop a port without shifting the ones still to
                // be visited.
                for (int i = ports.Count - 1; i >= 0; i--)
                {
                    string sPort = ports[i];
                    SerialPort sp = null;
                    try
                    {
                        sp = new SerialPort(sPort)
                        {
                            ReadTimeout = 10,
                            WriteTimeout = 10
                        };
                        sp.Open();
                    }
                    catch
                    {
                        ports.RemoveAt(i);
                    }
                    finally
                    {
                        // Disposing closes any port that did open, so probing leaves no port held.
                        sp?.Dispose();
                    }
                }
                ports.Sort();
                return ports;
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// True if the serial port can be opened (it exists and nobody holds it).
        /// </summary>
        public static bool isPortAvailable(string port)
        {
            try
            {
                // Disposing at the end of the using block closes the port right after the test
                // open.
                using (var sp = new SerialPort(port) { ReadTimeout = 10, WriteTimeout = 10 })
                    sp.Open();
                return true;
            }
            catch
            {
                return false;
            }
        }

        // license
        public static void _(Type type)
        {
            // Throws LicenseException for type unless the entry assembly's name is in
            // PRIVILEGED_TOOLS. The comparison is exact and case-sensitive, and a null AppName
            // also throws.
            if (!PRIVILEGED_TOOLS.Contains(AppName))
            {
                throw new LicenseException(type);
            }
        }
    }
}
