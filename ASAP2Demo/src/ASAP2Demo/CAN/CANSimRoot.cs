/*
 * Holds a CAN simulation setup: messages with an ID and send cycle, each carrying signals placed
 * at bit offsets, stored and loaded as XML through one shared XmlSerializer. open reads a file and
 * recomputes each signal's Mask, which is not stored, before returning it. save writes indented
 * UTF-8 XML without namespace declarations. At send time a message's PackSignals calls EncodeInto
 * on each of its signals in list order. Each signal ORs its value into a shared BigInteger at its
 * Start bit and raises a shared byte length. Inactive signals send their DefaultValue; active ones
 * send a constant, sawtooth or sine value driven by a per-signal Counter that advances on each
 * encode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using bravelia.Helpers;

namespace ASAP2Demo.CAN
{
    /// <summary>
    /// Root element of the simulator file; its Messages list is written as child elements of this
    /// root.
    /// </summary>
    [XmlRoot("CANSimulator")]
    public sealed class CANSimRoot
    {
        #region helper data types
        /// <summary>
        /// Chooses how EncodeInto produces a value; it only takes effect while the signal is
        /// Active, otherwise the Constant path with DefaultValue is used.
        /// </summary>
        public enum SignalType : int
        {
            [Description("Constant value")]
            Constant,
            //Saw tooth wave
            Sawtooth,
            //Sine wave
            [Description("Sine curve")]
            Sine
        }
        /// <summary>
        /// Decides the Mask width, how sine and sawtooth values are scaled, and which byte swap
        /// applies. UpdateMask has no case for FLOAT16_IEEE and throws NotSupportedException for
        /// it.
        /// </summary>
        public enum DataType : int
        {
            [Description("8 Bit unsigned")]
            UBYTE,
            [Description("8 Bit signed")]
            SBYTE,
            [Description("16 Bit unsigned")]
            UWORD,
            [Description("16 Bit signed")]
            SWORD,
            [Description("32 Bit unsigned")]
            ULONG,
            [Description("32 Bit signed")]
            SLONG,
            [Description("32 Bit floating point")]
            FLOAT32,
            [Description("64 Bit signed")]
            INT64,
            [Description("64 Bit unsigned")]
            UINT64,
            [Description("64 Bit floating point")]
            FLOAT64,
            [Description("16 Bit float")]
            FLOAT16_IEEE,
            [Description("Bitfield")]
            BITFIELD,            
        }
        #endregion

        #region properties
        public List<CANSimMsg> Messages = new List<CANSimMsg>();
        #endregion

        #region message
        [XmlType("Message")]
        public sealed class CANSimMsg:ICloneable
        {
            #region properties
            #region public
            [XmlAttribute()]
            public String Name;
            [XmlAttribute()]
            public UInt32 ID;
            /// <summary>
            /// Because the DefaultValue attribute matches the initializer, XmlSerializer omits the
            /// attribute when the cycle is _1Hz and the initializer restores it on load.
            /// </summary>
            [XmlAttribute()]
            [System.ComponentModel.DefaultValue(SendCycle._1Hz)]
            public SendCycle SendCycle = SendCycle._1Hz;
            /// <summary>
            /// The parameterless constructor used by XmlSerializer leaves this null; the name
            /// constructor starts it as an empty list.
            /// </summary>
            public List<CANSimSignal> Signals;
            #endregion
            #region internal
            /// <summary>
            /// Internal, so XmlSerializer neither writes nor reads it; every loaded or cloned
            /// message starts with false.
            /// </summary>
            internal bool IsModified = false;
            #endregion
            #endregion
			
            #region ctors
            public CANSimMsg() { }
            public CANSimMsg(string name)
            {
                Name = name;
                Signals = new List<CANSimSignal>();
            }
            #endregion
            #region methods
            /// <summary>
            /// The ID text comes from CANProvider.toCANIDString; the label is the name, a " | "
            /// separator and that text.
            /// </summary>
            internal string BuildLabel()
            {
                return this.Name + " | " + bravelia.Comm.CAN.CANProvider.toCANIDString(ID);
            }
            /// <summary>
            /// Deep copy: the new message gets its own list and a clone of each signal, so edits to
            /// the copy's signals leave this message unchanged. IsModified is not copied.
            /// </summary>
            public Object Clone()
            {
                var msg = new CANSimMsg(this.Name) { ID = this.ID, SendCycle = this.SendCycle };
                foreach (var sig in this.Signals)
                {
                    msg.Signals.Add((CANSimSignal)sig.Clone());
                }
                return msg;
            }
            /// <summary>
            /// Every signal is encoded, inactive ones included, so their DefaultValue bits still
            /// fill the payload. The result is true only if at least one signal is Active. List
            /// order matters only for Counter advancement; bits are combined by OR.
            /// </summary>
            internal bool PackSignals(ref System.Numerics.BigInteger result, ref int resultLength)
            {
                var found = false;
                foreach (var sig in Signals)
                {
                    sig.EncodeInto(ref result, ref resultLength);
                    if (sig.Active) found = true;
                }
                return found;
            }
            #endregion
        }
        #endregion

        #region signal
        [XmlType("Signal")]
        public sealed class CANSimSignal:ICloneable
        {
            #region properties
            #region public
            #region xml
            [XmlAttribute()]
            public String Name;
            [XmlAttribute()]
            public SignalType Type;
            /// <summary>
            /// Not serialized, so a loaded signal's waveform restarts at step 0.
            /// </summary>
            [XmlIgnore()]
            public UInt64 Counter;
            /// <summary>
            /// Bit offset in the payload; EncodeInto shifts the value left by this many bits.
            /// </summary>
            [XmlAttribute()]
            public UInt16 Start;
            /// <summary>
            /// Width in bits; it sets the BITFIELD mask, sine scale and sawtooth wrap, and with
            /// Start it decides how many payload bytes are in use.
            /// </summary>
            [XmlAttribute()]
            public UInt16 Len;
            [XmlAttribute()]
            public DataType DataType;
            [XmlAttribute()]
            [System.ComponentModel.DefaultValue(BYTEORDER_TYPE.LITTLE_ENDIAN)]
            public BYTEORDER_TYPE ByteOrder = BYTEORDER_TYPE.LITTLE_ENDIAN;
            [XmlAttribute()]
            [System.ComponentModel.DefaultValue(false)]
            public Boolean Active = false;
            /// <summary>
            /// The attribute is omitted from the file when the value is 0.
            /// </summary>
            [XmlAttribute()]
            [System.ComponentModel.DefaultValue(0)]
            public UInt64 ConstantValue;
            #endregion
            #region non-xml
            #region default values
            /// <summary>
            /// Sent when the signal is inactive, after masking. With all bits set, a UWORD signal
            /// sends 0xFFFF and a UBYTE signal sends 0xFF. The attribute is omitted while it keeps
            /// that all-ones value.
            /// </summary>
            [XmlAttribute()]
            [System.ComponentModel.DefaultValue(typeof(ulong), "0xFFFFFFFFFFFFFFFF")]
            public UInt64 DefaultValue = 0xFFFFFFFFFFFFFFFF;
            #endregion
            /// <summary>
            /// Derived from DataType and Len by UpdateMask and never stored, so it must be
            /// recomputed after either changes or after loading. A Mask of 0 makes every Constant
            /// value encode as 0.
            /// </summary>
            [XmlIgnore()]
            public UInt64 Mask;
            #endregion
            #endregion
            #endregion
			
            #region ctors
            /// <summary>
            /// Used by XmlSerializer; Mask stays 0 until open calls UpdateMask.
            /// </summary>
            public CANSimSignal() { }
            /// <summary>
            /// UpdateMask runs while DataType still has its default UBYTE, so Mask becomes 0xFF
            /// whatever len is. Clone then overwrites Mask with the source's value.
            /// </summary>
            public CANSimSignal(String name, ushort len)
            {
                Name = name;
                Len = len;
                this.UpdateMask();
            }
            #endregion
			
            #region methods
            /// <summary>
            /// Sets Mask to the full width of the data type; float types use the width of their bit
            /// pattern. BITFIELD builds its mask from Len through Extensions.buildBitmask.
            /// </summary>
            internal void UpdateMask()
            {
                switch (DataType)
                {
                    case DataType.UBYTE:
                    case DataType.SBYTE:
                        {
                            Mask = 0xFF;
                            break;
                        }
                    case DataType.UWORD:
                    case DataType.SWORD:
                        {
                            Mask = 0xFFFF;
                            break;
                        }
                    case DataType.SLONG:
                    case DataType.ULONG:
                    case DataType.FLOAT32:
                        {
                            Mask = 0xFFFFFFFF;
                            break;
                        }
                    case DataType.INT64:
                    case DataType.UINT64:
                    case DataType.FLOAT64:
                        {
                            Mask = 0xFFFFFFFFFFFFFFFF;
                            break;
                        }
                    case DataType.BITFIELD:
                        {
                            Mask = Extensions.buildBitmask(Len, 0);
                            break;
                        }
                    default: throw new NotSupportedException(DataType.ToString());
                }
            }
            /// <summary>
            /// Copies Mask as it stands rather than recomputing it. Counter is not copied, so the
            /// copy's waveform starts at step 0.
            /// </summary>
            public Object Clone()
            {
                return new CANSimSignal(this.Name, this.Len) { Type = this.Type, Start = this.Start, Mask = this.Mask, ByteOrder = this.ByteOrder, ConstantValue = this.ConstantValue, DefaultValue = this.DefaultValue, DataType = this.DataType };
            }
            /// <summary>
            /// Works in three steps: compute a raw unsigned value, byte-swap it when ByteOrder
            /// differs from the host, then OR it into result at Start. Counter advances only on the
            /// Sine and Sawtooth paths, which are taken only while Active.
            /// </summary>
            internal void EncodeInto(ref System.Numerics.BigInteger result, ref int resultLength)
            {
                #region calc value
                UInt64 val = 0;
                var sigType = this.Active ? this.Type : SignalType.Constant;
                // On a little-endian host only signals whose ByteOrder is not LITTLE_ENDIAN are
                // swapped; on a big-endian host only LITTLE_ENDIAN signals are swapped.
                var swap = BitConverter.IsLittleEndian != (this.ByteOrder == BYTEORDER_TYPE.LITTLE_ENDIAN);
                switch (sigType)
                {
                    case SignalType.Constant:
                        {
                            // For float types the masked integer is converted numerically and its
                            // IEEE bits are sent; e.g. ConstantValue 2 on FLOAT32 sends
                            // 0x40000000.
                            val = (this.Active ? this.ConstantValue : this.DefaultValue) & this.Mask;
                            switch (DataType)
                            {
                                case DataType.FLOAT32:
                                    val = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(val)), 0);
                                    break;
                                case DataType.FLOAT64:
                                    val = BitConverter.ToUInt64(BitConverter.GetBytes(Convert.ToDouble(val)), 0);
                                    break;
                            }                            
                            break;
                        }
                    case SignalType.Sine:
                        {
                            // Counter counts degrees, one step per encode, so a full sine period
                            // takes 360 encodes; e.g. Counter 90 gives d = 1.
                            double d = Math.Sin(Math.PI * this.Counter / 180.0);
                            this.Counter++;
                            switch (DataType)
                            {
                                case DataType.BITFIELD:
                                    {
                                        // Scaled to 2^Len - 1 and made positive, so the negative
                                        // half-wave mirrors the positive one; e.g. Len=4 at 90
                                        // degrees gives 15, and at 270 degrees also 15.
                                        d *= Convert.ToDouble((1UL << Len) - 1UL);
                                        try
                                        {
                                            val = Convert.ToUInt64(Math.Abs(d));
                                        }
                                        catch (OverflowException)
                                        {
                                            val = UInt64.MaxValue;
                                        }
                                        break;
                                    }
                                case DataType.SBYTE:
                                    {
                                        // Swings between -127 and 127, sent as a two's complement
                                        // byte; e.g. d = -1 gives -127, sent as 0x81.
                                        d *= sbyte.MaxValue;
                                        val = (byte)Convert.ToSByte(d);
                                        break;
                                    }
                                case DataType.UBYTE:
                                    {
                                        // Shifting to 0..2 and scaling by 127.5 maps the wave onto
                                        // 0..255. At 0 degrees 127.5 rounds to the even 128.
                                        d += 1;
                                        d *= 127.5;
                                        val = Convert.ToByte(d);
                                        break;
                                    }
                                case DataType.SWORD:
                                    {
                                        d *= short.MaxValue;
                                        val = (ushort)Convert.ToInt16(d);
                                        break;
                                    }
                                case DataType.UWORD:
                                    {
                                        d += 1;
                                        // Same mapping onto 0..65535; the midpoint 32767.5 rounds
                                        // to 32768.
                                        d *= (ushort.MaxValue / 2.0);
                                        val = Convert.ToUInt16(d);
                                        break;
                                    }
                                case DataType.SLONG:
                                    {
                                        d *= int.MaxValue;
                                        val = (uint)Convert.ToInt32(d);
                                        break;
                                    }
                                case DataType.ULONG:
                                    {
                                        d += 1;
                                        d *= (uint.MaxValue / 2.0);
                                        val = Convert.ToUInt32(d);
                                        break;
                                    }
                                case DataType.INT64:
                                    {
                                        // long.MaxValue becomes 2^63 as a double, so at the peak
                                        // the product is out of range; Convert throws and the
                                        // catch sends long.MaxValue. Negative results keep their
                                        // two's complement bits after the ulong cast.
                                        d *= long.MaxValue;
                                        try
                                        {
                                            val = (ulong)Convert.ToInt64(d);
                                        }
                                        catch (OverflowException)
                                        {
                                            val = long.MaxValue;
                                        }
                                        break;
                                    }
                                case DataType.UINT64:
                                    {
                                        d += 1;
                                        // At the peak the product reaches 2^64, beyond ulong, so
                                        // the catch sends UInt64.MaxValue.
                                        d *= (Convert.ToDouble(ulong.MaxValue) / 2);
                                        try
                                        {
                                            val = Convert.ToUInt64(d);
                                        }
                                        catch (OverflowException)
                                        {
                                            val = UInt64.MaxValue;
                                        }
                                        break;
                                    }
                                case DataType.FLOAT32:
                                    {
                                        // The float types send the raw sine value in -1..1, not a
                                        // scaled one.
                                        val = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(d)), 0);
                                        break;
                                    }
                                case DataType.FLOAT64:
                                    {
                                        val = BitConverter.ToUInt64(BitConverter.GetBytes(d), 0);
                                        break;
                                    }
                            }
                            break;
                        }
                    case SignalType.Sawtooth:
                        {
                            // Post-increment: the first encode sends 0, the next 1, and so on.
                            var tmp = this.Counter++;
                            switch (DataType)
                            {
                                case DataType.BITFIELD:
                                    {
                                        // Wraps at 2^Len; e.g. Len=4 repeats 0..15.
                                        var max = (1UL << Len);
                                        val = (tmp % max);
                                        break;
                                    }
                                case DataType.UBYTE:
                                    {
                                        val = (tmp % 256);
                                        break;
                                    }
                                case DataType.SBYTE:
                                    {
                                        // Adding 128 and masking makes the signed reading climb
                                        // from -128: tmp 0 sends 0x80, tmp 127 sends 0xFF and tmp
                                        // 128 sends 0x00.
                                        val = unchecked((ulong)((sbyte)(tmp % 256) - sbyte.MinValue)) & 0xFF;
                                        break;
                                    }
                                case DataType.UWORD:
                                    {
                                        val = (tmp % 65536);
                                        break;
                                    }
                                case DataType.SWORD:
                                    {
                                        val = unchecked((ulong)((short)(tmp % 65536) - short.MinValue)) & 0xFFFF;
                                        break;
                                    }
                                case DataType.ULONG:
                                    {
                                        // Wraps at 2^32, repeating 0..4294967295.
                                        val = (tmp % 4294967296);
                                        break;
                                    }
                                case DataType.SLONG:
                                    {
                                        val = unchecked((ulong)((int)(tmp % 4294967296) - int.MinValue)) & 0xFFFFFFFF;
                                        break;
                                    }
                                case DataType.UINT64:
                                    {
                                        // Wraps at UInt64.MaxValue, one short of 2^64.
                                        val = (tmp % UInt64.MaxValue);
                                        break;
                                    }
                                case DataType.INT64:
                                    {
                                        // Subtracting 2^63 wraps around in unsigned arithmetic, so
                                        // tmp 0 sends 0x8000000000000000, the signed minimum, and
                                        // the signed reading climbs from there.
                                        val = ((tmp % UInt64.MaxValue) - long.MaxValue - 1) & UInt64.MaxValue;
                                        break;
                                    }
                                case DataType.FLOAT32:
                                    {
                                        // The counter itself is sent as a float; e.g. tmp 1 sends
                                        // 0x3F800000.
                                        val = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(tmp)), 0);
                                        break;
                                    }
                                case DataType.FLOAT64:
                                    {
                                        val = BitConverter.ToUInt64(BitConverter.GetBytes(Convert.ToDouble(tmp)), 0);
                                        break;
                                    }
                            }
                            break;
                        }
                }
                #endregion
                if (swap)
                {
                    switch (DataType)
                    {
                        case DataType.BITFIELD:
                            {
                                // A Len of 8 or less is left unswapped. Otherwise the bytes are
                                // swapped in the smallest 16/32/64-bit container, cut to the
                                // whole bytes Len fills, and all but the lowest byte are shifted
                                // down to meet it. E.g. Len=12 and 0xABC become 0xBC0A, then
                                // 0x0A | 0x0BC0 = 0x0BCA.
                                if (Len > 32)
                                {
                                    // Len=40 is 5 whole bytes, so the swapped value shifts down by
                                    // 24 to keep only those bytes.
                                    val = Extensions.changeEndianess(val) >> (64 - (Len + 7) / 8 * 8); //swap order
                                    val = (val & 0x00000000000000FF) | ((val & 0xFFFFFFFFFFFFFF00) >> ((Len + 7) / 8 * 8 - Len));
                                }
                                else if (Len > 16)
                                {
                                    // Only the low 32 bits are swapped here; e.g. Len=24 shifts
                                    // the swapped value down by 8.
                                    val = Extensions.changeEndianess(unchecked((uint)val)) >> (32 - (Len + 7) / 8 * 8); //swap order
                                    val = (val & 0x00000000000000FF) | ((val & 0xFFFFFF00) >> ((Len + 7) / 8 * 8 - Len));
                                }
                                else if (Len > 8)
                                {
                                    val = Extensions.changeEndianess(unchecked((ushort)val)); //swap order
                                    val = (val & 0x00000000000000FF) | ((val & 0xFF00) >> (16 - Len));
                                }
                                break;
                            }
                        case DataType.SWORD:
                        case DataType.UWORD:
                            {
                                // Only the low 16 bits are swapped; e.g. 0x1234 becomes 0x3412.
                                val = Extensions.changeEndianess(unchecked((ushort)val)); //swap order
                                break;
                            }
                        case DataType.SLONG:
                        case DataType.ULONG:
                        case DataType.FLOAT32:
                            {
                                // FLOAT32 shares this 32-bit swap, since its IEEE bits are already
                                // in the low 32 bits of val.
                                val = Extensions.changeEndianess(unchecked((uint)val)); //swap order
                                break;
                            }
                        case DataType.INT64:
                        case DataType.UINT64:
                        case DataType.FLOAT64:
                            {
                                val = Extensions.changeEndianess(val); //swap order
                                break;
                            }
                           
                    }
                }
                // Bytes up to the last one touched, e.g. Start=12, Len=16 gives 27 / 8 + 1 = 4.
                var usedLength = (Start + Len - 1) / 8 + 1;
                // The length only grows, so the caller sets it to its starting minimum before the
                // first signal.
                resultLength = Math.Max(resultLength, usedLength);
                // OR merges bits instead of replacing them, so result must start at zero, and
                // signals whose bit ranges overlap combine their bits.
                result |= new System.Numerics.BigInteger(val) << Start;
            }
            #endregion
        }
        #endregion
		
        #region ctors
        public CANSimRoot() { }
        #endregion
		
        #region methods
        #region open
        /// <summary>
        /// Returns null if the file is missing or anything throws while reading, deserializing or
        /// computing masks, such as a FLOAT16_IEEE signal. Masks are recomputed here because Mask
        /// is never stored.
        /// </summary>
        public static CANSimRoot open(string filename)
        {
            try
            {
                if (!File.Exists(filename)) return null;
                using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    CANSimRoot tmp;
                    tmp = (CANSimRoot)mSerializer.Deserialize(fs);
                    foreach (var msg in tmp.Messages)
                    {
                        foreach (var sig in msg.Signals)
                        {
                            sig.UpdateMask();
                        }
                    }
                    return tmp;
                }
            }
            catch
            { }
            return null;
        }
        #endregion
        #region save
        /// <summary>
        /// Built once and shared by open and save.
        /// </summary>
        static readonly XmlSerializer mSerializer = new XmlSerializer(typeof(CANSimRoot));
        public void save(string filename)
        {
            // Creates or overwrites the file. Unlike open, errors here reach the caller.
            using (var xtw = new System.Xml.XmlTextWriter(filename, Encoding.UTF8))
            {
                // One tab per nesting level.
                xtw.Indentation = 1;
                xtw.IndentChar = '\t';
                xtw.Formatting = Formatting.Indented;
                var xsn = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding
                // its default xsi and xsd declarations to the root element.
                xsn.Add(String.Empty, String.Empty);
                mSerializer.Serialize(xtw, this, xsn);
            }
        }
        #endregion
        #endregion
    }
}
