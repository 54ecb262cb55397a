using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using bravelia.Helpers;

namespace bravelia.DBC
{
    public sealed partial class DBCFile
    {
        /// <summary>
        /// Object types of attribute definitions, in the order of BA_DEF_ (network, BU_, BO_,
        /// SG_, EV_) and BA_DEF_REL_ (BU_EV_REL_, BU_BO_REL_, BU_SG_REL_).
        /// </summary>
        public enum AttribDefObjectType
        {
            Network,
            Node,
            Message,
            Signal,
            EnvironmentVariable,
            NodeEnvironmentVariable,
            NodeMessage,
            NodeSignal,
        }

        /// <summary>
        /// Value types of attribute definitions.
        /// </summary>
        public enum AttribDefValueType
        {
            INT,
            HEX,
            FLOAT,
            STRING,
            ENUM,
        }

        /// <summary>
        /// Value type of a signal (SIG_VALTYPE_).
        /// </summary>
        public enum SignalValueType
        {
            Integer,
            Float,
            Double,
        }

        /// <summary>
        /// An object with a name and a comment, shown as a tooltip.
        /// </summary>
        public interface IDBCComment
        {
            string Name { get; }
            string Comment { get; }
            string toToolTipString();
        }

        /// <summary>
        /// A node (BU_) and the messages it sends.
        /// </summary>
        public sealed class SourceType : IDBCComment
        {
            readonly DBCFile mFile;
            string mName;
            internal SourceType(DBCFile file, string name) { mFile = file; mName = name; }
            public string Name { get { return mName; } set { mName = value; mFile.onNameChanged(); } }
            public string Comment { get; set; }
            [Browsable(false)]
            public DBCFile File => mFile;
            [Browsable(false)]
            public List<MsgType> Messages { get; } = new List<MsgType>();
            /// <summary>
            /// True if listed in BU_ (a sender such as Vector__XXX is not).
            /// </summary>
            [Browsable(false)]
            public bool IsNode { get; set; }
            [Browsable(false)]
            public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
            public string toToolTipString() { return Comment ?? string.Empty; }
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// A message (BO_). ID is the DBC ID: bit 31 is set for an extended ID.
        /// </summary>
        public sealed class MsgType : IDBCComment
        {
            public const uint EXTENDED_ID = 0x80000000;
            string mName;
            internal MsgType(SourceType src, uint id, string name, byte dlc) { Source = src; ID = id; mName = name; DLC = dlc; }
            public string Name { get { return mName; } set { mName = value; Source.File.onNameChanged(); } }
            [ReadOnly(true)]
            public uint ID { get; }
            public string IDString => IsExtended ? string.Format("0x{0:X8}x", CANId) : string.Format("0x{0:X3}", CANId);
            public bool IsExtended => (ID & EXTENDED_ID) != 0;
            /// <summary>
            /// The ID without the extended bit.
            /// </summary>
            public uint CANId => ID & 0x1FFFFFFF;
            /// <summary>
            /// False for an ID no frame can have, such as the 0xC0000000 of the
            /// VECTOR__INDEPENDENT_SIG_MSG that only holds signals.
            /// </summary>
            public bool IsValid => IsExtended ? (ID & 0x60000000) == 0 : ID <= 0x7FF;
            public byte DLC { get; set; }
            public string Comment { get; set; }
            [Browsable(false)]
            public SourceType Source { get; }
            [Browsable(false)]
            public List<SignalType> Signals { get; } = new List<SignalType>();
            [Browsable(false)]
            public List<SignalGroupType> SignalGroups { get; } = new List<SignalGroupType>();
            [Browsable(false)]
            public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
            /// <summary>
            /// The data of the last frame received (see DBCFile.update), or null.
            /// </summary>
            [Browsable(false)]
            public byte[] Data { get; internal set; }
            [Browsable(false)]
            public DateTime LastUpdate { get; internal set; } = DateTime.MinValue;
            /// <summary>
            /// The multiplexer (switch) signal, or null.
            /// </summary>
            public SignalType getMultiplexSignal() { return Signals.Find(s => s.IsMultiplexSignal); }
            public SignalType addSignal(string name) { SignalType s = new SignalType(this, name); Signals.Add(s); return s; }
            public string toToolTipString() { return string.Format("{0} DLC={1}\n{2}", IDString, DLC, Comment); }
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// A signal (SG_) of a message.
        /// </summary>
        public sealed class SignalType : IDBCComment
        {
            string mName;
            internal SignalType(MsgType msg, string name) { Msg = msg; mName = name; }
            public string Name { get { return mName; } set { mName = value; Msg.Source.File.onNameChanged(); } }
            [Browsable(false)]
            public MsgType Msg { get; }
            /// <summary>
            /// The start bit as in the file: the LSB for Intel, the MSB for Motorola byte order.
            /// </summary>
            public int Start { get; set; }
            public int Len { get; set; }
            /// <summary>
            /// Intel (@1) when true, Motorola (@0) when false.
            /// </summary>
            public bool IsLittleEndian { get; set; } = true;
            public bool IsSigned { get; set; }
            public SignalValueType ValueType { get; set; }
            public double Factor { get; set; } = 1;
            public double Offset { get; set; }
            public double Min { get; set; }
            public double Max { get; set; }
            public string Unit { get; set; } = string.Empty;
            public string Comment { get; set; }
            /// <summary>
            /// The multiplexer (switch) signal of its message (M).
            /// </summary>
            public bool IsMultiplexSignal { get; set; }
            /// <summary>
            /// Present only while the multiplexer has MultiplexValue (mN).
            /// </summary>
            public bool IsMultiplexed { get; set; }
            public ulong MultiplexValue { get; set; }
            [Browsable(false)]
            public List<string> Receivers { get; } = new List<string>();
            /// <summary>
            /// The value descriptions (VAL_), or null.
            /// </summary>
            [Browsable(false)]
            public ValueTable Values { get; set; }
            [Browsable(false)]
            public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
            [Browsable(false)]
            public DateTime LastUpdate => Msg.LastUpdate;

            /// <summary>
            /// The data type the raw value fits.
            /// </summary>
            public DATA_TYPE DataType
            {
                get
                {
                    if (ValueType == SignalValueType.Float) return DATA_TYPE.FLOAT32_IEEE;
                    if (ValueType == SignalValueType.Double) return DATA_TYPE.FLOAT64_IEEE;
                    switch (Len)
                    {
                        case 8: return IsSigned ? DATA_TYPE.SBYTE : DATA_TYPE.UBYTE;
                        case 16: return IsSigned ? DATA_TYPE.SWORD : DATA_TYPE.UWORD;
                        case 32: return IsSigned ? DATA_TYPE.SLONG : DATA_TYPE.ULONG;
                        case 64: return IsSigned ? DATA_TYPE.A_INT64 : DATA_TYPE.A_UINT64;
                        default: return DATA_TYPE.BITFIELD;
                    }
                }
            }

            /// <summary>
            /// Len bits set, e.g. 0xFFF for 12 bits.
            /// </summary>
            [Browsable(false)]
            public ulong Mask => Len >= 64 ? ulong.MaxValue : (1UL << Len) - 1;

            /// <summary>
            /// The bit position in the frame's data, counted from bit 0 of byte 0 up, where the
            /// signal's lowest bit lies: Start for Intel; for Motorola the lowest position the
            /// signal covers (0 for 16 bits from start bit 7).
            /// </summary>
            public int GetLsbStart()
            {
                if (IsLittleEndian)
                    return Start;
                int pos = Start, min = Start;
                for (int i = 1; i < Len; i++)
                {
                    pos = nextMotorolaBit(pos);
                    min = Math.Min(min, pos);
                }
                return min;
            }

            // Motorola bits run from bit 7 down to bit 0 of a byte, then on to bit 7 of the next.
            static int nextMotorolaBit(int pos) { return pos % 8 == 0 ? pos + 15 : pos - 1; }

            /// <summary>
            /// The raw value from frame data; signed values are sign-extended, float values are
            /// their bit pattern.
            /// </summary>
            public long decode(byte[] data)
            {
                ulong raw = 0;
                int pos = Start;
                for (int i = 0; i < Len; i++)
                {
                    int bit = IsLittleEndian ? i : Len - 1 - i;
                    if (pos / 8 < data.Length && (data[pos / 8] & (1 << (pos % 8))) != 0)
                        raw |= 1UL << bit;
                    pos = IsLittleEndian ? pos + 1 : nextMotorolaBit(pos);
                }
                if (IsSigned && ValueType == SignalValueType.Integer && Len < 64 && (raw & (1UL << (Len - 1))) != 0)
                    raw |= ~Mask;
                return (long)raw;
            }

            /// <summary>
            /// Writes the raw value into frame data, leaving the other bits.
            /// </summary>
            public void encode(byte[] data, long raw)
            {
                int pos = Start;
                for (int i = 0; i < Len; i++)
                {
                    int bit = IsLittleEndian ? i : Len - 1 - i;
                    if (((ulong)raw & (1UL << bit)) != 0)
                        data[pos / 8] |= (byte)(1 << (pos % 8));
                    else
                        data[pos / 8] &= (byte)~(1 << (pos % 8));
                    pos = IsLittleEndian ? pos + 1 : nextMotorolaBit(pos);
                }
            }

            /// <summary>
            /// physical = raw * Factor + Offset
            /// </summary>
            public double toPhysical(long raw)
            {
                double v;
                switch (ValueType)
                {
                    case SignalValueType.Float: v = BitConverter.ToSingle(BitConverter.GetBytes((uint)raw), 0); break;
                    case SignalValueType.Double: v = BitConverter.Int64BitsToDouble(raw); break;
                    default: v = IsSigned ? raw : (double)(ulong)raw; break;
                }
                return v * Factor + Offset;
            }

            /// <summary>
            /// raw = (physical - Offset) / Factor, rounded to the nearest integer.
            /// </summary>
            public long toRaw(double physical)
            {
                double v = (physical - Offset) / Factor;
                switch (ValueType)
                {
                    case SignalValueType.Float: return BitConverter.ToUInt32(BitConverter.GetBytes((float)v), 0);
                    case SignalValueType.Double: return BitConverter.DoubleToInt64Bits(v);
                    default: return IsSigned || v < long.MaxValue ? (long)Math.Round(v) : (long)(ulong)Math.Round(v);
                }
            }

            /// <summary>
            /// The raw value of the last frame received for its message.
            /// </summary>
            /// <returns>false if no frame was received yet</returns>
            public bool getRawValue(out long data, out DateTime time)
            {
                byte[] d = Msg.Data;
                time = Msg.LastUpdate;
                data = d == null ? 0 : decode(d);
                return d != null;
            }

            /// <summary>
            /// The value of the last frame received, formatted; empty if none was received yet.
            /// </summary>
            /// <param name="fmt">physical or raw (decimal, hex, binary)</param>
            /// <param name="decimals">decimals of a physical value</param>
            /// <param name="useValueTable">physical values with a value description show it</param>
            public string toStringValue(ValueObjectFormat fmt, int decimals, bool useValueTable)
            {
                if (!getRawValue(out long raw, out DateTime time))
                    return string.Empty;
                switch (fmt)
                {
                    case ValueObjectFormat.Raw: return raw.ToString(CultureInfo.CurrentCulture);
                    case ValueObjectFormat.RawHex: return "0x" + ((ulong)raw & Mask).ToString("X");
                    case ValueObjectFormat.RawBin: return Convert.ToString((long)((ulong)raw & Mask), 2).PadLeft(Len, '0');
                }
                if (useValueTable && Values != null && Values.Enum.TryGetValue(raw, out string text))
                    return text;
                return toPhysical(raw).ToString("F" + decimals, CultureInfo.CurrentCulture);
            }

            public string toToolTipString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}|{1}@{2}{3} ({4},{5}) [{6}|{7}] \"{8}\"", Start, Len, IsLittleEndian ? 1 : 0, IsSigned ? '-' : '+', Factor, Offset, Min, Max, Unit);
                if (!string.IsNullOrEmpty(Comment))
                    sb.Append('\n').Append(Comment);
                return sb.ToString();
            }
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// A signal group (SIG_GROUP_) of a message.
        /// </summary>
        public sealed class SignalGroupType
        {
            public string Name { get; set; }
            public uint Repetitions { get; set; } = 1;
            public List<string> SignalRefs { get; } = new List<string>();
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// Value descriptions: a value table (VAL_TABLE_) or those of a signal or environment
        /// variable (VAL_).
        /// </summary>
        public sealed class ValueTable
        {
            public ValueTable(string name) { Name = name; }
            public string Name { get; set; }
            public IDictionary<long, string> Enum { get; } = new SortedDictionary<long, string>();
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// An attribute definition (BA_DEF_, BA_DEF_REL_) with its default (BA_DEF_DEF_).
        /// </summary>
        public sealed class AttribDefType
        {
            public AttribDefType(string name) { Name = name; }
            public string Name { get; set; }
            public AttribDefObjectType ObjectType { get; set; }
            public AttribDefValueType DataType { get; set; }
            /// <summary>
            /// The range of INT, HEX and FLOAT values.
            /// </summary>
            public double Min { get; set; }
            public double Max { get; set; }
            /// <summary>
            /// The values of ENUM.
            /// </summary>
            public List<string> EnumValues { get; } = new List<string>();
            /// <summary>
            /// The default value: a string for STRING and ENUM, else a number.
            /// </summary>
            public object Default { get; set; }
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// An environment variable (EV_).
        /// </summary>
        public sealed class EnvironmentType : IDBCComment
        {
            public EnvironmentType(string name, string comment) { Name = name; Comment = comment; }
            public string Name { get; set; }
            public string Comment { get; set; }
            /// <summary>
            /// 0 integer, 1 float, 2 string.
            /// </summary>
            public int VarType { get; set; }
            public double Min { get; set; }
            public double Max { get; set; }
            public string Unit { get; set; } = string.Empty;
            public double InitialValue { get; set; }
            public uint ID { get; set; }
            /// <summary>
            /// 0 unrestricted, 1 read, 2 write, 3 read/write; bit 15 (0x8000) marks a string.
            /// </summary>
            public uint AccessType { get; set; }
            [Browsable(false)]
            public List<string> AccessNodes { get; } = new List<string>();
            /// <summary>
            /// Size of a data variable (ENVVAR_DATA_), 0 for none.
            /// </summary>
            public uint DataSize { get; set; }
            [Browsable(false)]
            public ValueTable Values { get; set; }
            [Browsable(false)]
            public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
            public string toToolTipString() { return Comment ?? string.Empty; }
            public override string ToString() { return Name; }
        }
    }
}
