/*
 * Models the ASAP2 objects that sit at an ECU address: measurements, characteristics, axis point
 * tables and the axis descriptions inside curves and maps. Each property reads or writes either a
 * fixed parameter, found through an index that the concrete class supplies, or an optional
 * keyword, and many setters remove the keyword when the value equals its default. Reference
 * properties resolve names through the dictionaries of the owning project, and return null when
 * there is no project. Memory sizes combine the data type or record layout with element counts
 * taken from MATRIX_DIM, NUMBER and the axes' point counts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    /// <summary>
    /// A named node with an ECU address.
    /// </summary>
    public abstract partial class A2LADDRESS : A2LNAMEDNODE
    {
        protected A2LADDRESS(A2LType type, string defaultTokens) : base(type, defaultTokens) { }
        protected A2LADDRESS(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Position of the address among the parameters, -1 if it is given by ECU_ADDRESS.
        /// </summary>
        internal abstract int AddressIndex { get; }

        /// <summary>
        /// ECU address; uint.MaxValue if none is set.
        /// </summary>
        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public uint Address
        {
            get
            {
                // With no ECU_ADDRESS keyword, or no parameter at the index, raw is null and the
                // getter returns uint.MaxValue.
                string raw = AddressIndex < 0 ? getKwIdent("ECU_ADDRESS") : getPar(AddressIndex);
                return raw == null ? uint.MaxValue : (uint)toLong(raw);
            }
            set
            {
                // Only the keyword form can be removed: uint.MaxValue drops ECU_ADDRESS, but a
                // positional address is always written, as 0xFFFFFFFF if need be.
                if (AddressIndex >= 0)
                    setPar(AddressIndex, toHex(value));
                else
                    setKw("ECU_ADDRESS", value == uint.MaxValue ? null : new[] { toHex(value) });
            }
        }

        [Category("Memory")]
        public byte AddressExtension
        {
            // An absent ECU_ADDRESS_EXTENSION reads as 0, and writing 0 removes it, so 0 and "not
            // given" are the same value.
            get { return (byte)getKwNum("ECU_ADDRESS_EXTENSION", 0); }
            set { setKw("ECU_ADDRESS_EXTENSION", value == 0 ? null : new[] { value.ToString(CultureInfo.InvariantCulture) }); }
        }

        /// <summary>
        /// Name of the linker symbol (SYMBOL_LINK).
        /// </summary>
        [Category("Memory")]
        public string SymbolLink
        {
            get { return unquote(getKw("SYMBOL_LINK")?.FirstOrDefault()); }
            // The current SymbolOffset is read before the keyword is rewritten, so renaming the
            // symbol keeps its offset; an empty name removes SYMBOL_LINK, and the offset then
            // reads as 0.
            set { setKw("SYMBOL_LINK", string.IsNullOrEmpty(value) ? null : new[] { quote(value), SymbolOffset.ToString(CultureInfo.InvariantCulture) }); }
        }

        [Category("Memory")]
        public int SymbolOffset
        {
            get
            {
                List<string> args = getKw("SYMBOL_LINK");
                // The offset is the second SYMBOL_LINK argument; a link given with only a name
                // reads as offset 0.
                return args != null && args.Count > 1 ? (int)toLong(args[1]) : 0;
            }
            set
            {
                List<string> args = getKw("SYMBOL_LINK");
                // With no SYMBOL_LINK the offset has nowhere to go, and the value is dropped; set
                // SymbolLink first.
                if (args != null)
                    setKw("SYMBOL_LINK", args[0], value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Bytes the object takes in ECU memory.
        /// </summary>
        public abstract int getMemorySize();
    }

    /// <summary>
    /// An object converted to physical values through a COMPU_METHOD.
    /// </summary>
    public abstract partial class A2LCONVERSION_REF : A2LADDRESS
    {
        protected A2LCONVERSION_REF(A2LType type, string defaultTokens) : base(type, defaultTokens) { }
        protected A2LCONVERSION_REF(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal abstract int ConversionIndex { get; }
        internal abstract int LimitsIndex { get; }

        /// <summary>
        /// Name of the COMPU_METHOD (NO_COMPU_METHOD for none).
        /// </summary>
        [Category("Conversion")]
        public string Conversion
        {
            get { return getPar(ConversionIndex); }
            // An empty name is stored as NO_COMPU_METHOD, so the parameter never becomes empty.
            set { setPar(ConversionIndex, string.IsNullOrEmpty(value) ? "NO_COMPU_METHOD" : value); }
        }

        [Browsable(false)]
        public A2LCOMPU_METHOD RefCompuMethod
        {
            get
            {
                A2LCOMPU_METHOD cm = null;
                // When Project is null the lookup is skipped and cm stays null.
                Project?.CompDict.TryGetValue(Conversion ?? string.Empty, out cm);
                // A name that is not in the dictionary gives null, except NO_COMPU_METHOD, which
                // maps to the shared default method.
                return cm ?? (Conversion == "NO_COMPU_METHOD" ? A2LCOMPU_METHOD.mDefaultCompuMethod : null);
            }
        }

        [Category("Conversion")]
        public double LowerLimit
        {
            // The lower and upper limits are two adjacent parameters, at LimitsIndex and
            // LimitsIndex + 1.
            get { return toDouble(getPar(LimitsIndex)); }
            set { setPar(LimitsIndex, numText(value)); }
        }

        [Category("Conversion")]
        public double UpperLimit
        {
            get { return toDouble(getPar(LimitsIndex + 1)); }
            set { setPar(LimitsIndex + 1, numText(value)); }
        }

        /// <summary>
        /// DISPLAY_IDENTIFIER, else the name.
        /// </summary>
        [Category("General")]
        public string DisplayName
        {
            get { return getKwIdent("DISPLAY_IDENTIFIER") ?? Name; }
            // Setting the display name equal to Name removes DISPLAY_IDENTIFIER, and the getter
            // then falls back to Name.
            set { setKwIdent("DISPLAY_IDENTIFIER", value == Name ? null : value); }
        }

        /// <summary>
        /// PHYS_UNIT, else the unit of the conversion.
        /// </summary>
        [Category("Conversion")]
        public string Unit
        {
            get { return getKwStr("PHYS_UNIT") ?? RefCompuMethod?.Unit ?? string.Empty; }
            // Storing the compu method's own unit, or an empty one, removes PHYS_UNIT, so the
            // getter then follows the unit of whatever method is referenced.
            set { setKwStr("PHYS_UNIT", string.IsNullOrEmpty(value) || value == RefCompuMethod?.Unit ? null : value); }
        }

        /// <summary>
        /// FORMAT, else the format of the conversion.
        /// </summary>
        [Category("Conversion")]
        public string Format
        {
            get { return getKwStr("FORMAT") ?? RefCompuMethod?.Format ?? string.Empty; }
            // Same rule as Unit: FORMAT is stored only when it differs from the method's format.
            set { setKwStr("FORMAT", string.IsNullOrEmpty(value) || value == RefCompuMethod?.Format ? null : value); }
        }

        /// <summary>
        /// Decimal places of the format ("%8.3" gives 3).
        /// </summary>
        [Browsable(false)]
        public byte DecimalCount
        {
            get { return A2LCOMPU_METHOD.getDecimalCount(Format); }
        }

        /// <summary>
        /// BYTE_ORDER of the object (NotSet: the module's default applies).
        /// </summary>
        [Category("Memory"), TypeConverter(typeof(TCByteOrderWithNotSet))]
        public BYTEORDER_TYPE ByteOrder
        {
            get { return getKwEnum("BYTE_ORDER", BYTEORDER_TYPE.NotSet); }
            // Every value other than NotSet and MSB_FIRST is written as MSB_LAST.
            set { setKwIdent("BYTE_ORDER", value == BYTEORDER_TYPE.NotSet ? null : value == BYTEORDER_TYPE.MSB_FIRST ? "MSB_FIRST" : "MSB_LAST"); }
        }

        [Category("General")]
        public string ModelLink
        {
            get { return getKwStr("MODEL_LINK"); }
            set { setKwStr("MODEL_LINK", string.IsNullOrEmpty(value) ? null : value); }
        }

        /// <summary>
        /// Dimensions of an array (MATRIX_DIM, or ARRAY_SIZE); null for a single value.
        /// </summary>
        [Category("Memory")]
        public int[] MatrixDim
        {
            get
            {
                // MATRIX_DIM takes precedence, and ARRAY_SIZE is read only when MATRIX_DIM is
                // absent or has no arguments; for example, ARRAY_SIZE 8 alone reads as {8}.
                List<string> args = getKw("MATRIX_DIM");
                if (args != null && args.Count > 0)
                    return args.Select(a => (int)toLong(a)).ToArray();
                long size = getKwNum("ARRAY_SIZE", 0);
                return size > 0 ? new[] { (int)size } : null;
            }
            set
            {
                // ARRAY_SIZE is always removed, so any write turns an ARRAY_SIZE object into its
                // MATRIX_DIM form, and null or an empty array clears both.
                setKw("ARRAY_SIZE", null);
                setKw("MATRIX_DIM", value == null || value.Length == 0 ? null : value.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
            }
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // True when target is a compu method and name is the one stored in Conversion.
            return target is A2LCOMPU_METHOD && Conversion == name;
        }

        /// <summary>
        /// Formats a value: physical through the conversion (verbal tables give their text),
        /// raw as decimal, hex or binary text of the data type.
        /// </summary>
        public static string toStringValue(double value, ValueObjectFormat format, DATA_TYPE dataType, A2LCOMPU_METHOD compuMethod, byte digits)
        {
            // The raw formats return early and ignore compuMethod and digits.
            switch (format)
            {
                case ValueObjectFormat.Raw:
                    return Extensions.toDecimalString(value, dataType);
                case ValueObjectFormat.RawHex:
                    return Extensions.toHexString(value, dataType, false);
                case ValueObjectFormat.RawBin:
                    return Extensions.toBinaryString(value, dataType, false);
            }
            // A verbal conversion whose table is missing, or is neither kind of verbal table,
            // falls through to numeric formatting.
            if (compuMethod != null && compuMethod.ConversionType == CONVERSION_TYPE.TAB_VERB)
            {
                A2LCOMPU_TAB_BASE tab = compuMethod.RefCompuTab;
                if (tab is A2LCOMPU_VTAB vtab)
                    return vtab.toPhysical(value);
                if (tab is A2LCOMPU_VTAB_RANGE vtabRange)
                    return vtabRange.toPhysical(value);
            }
            // NaN and infinities are written with the default invariant text, not a fixed-point
            // format.
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.InvariantCulture);
            // Digits are capped at 15; for example, value 3.14159 with digits 2 gives format "F2"
            // and the text "3.14".
            return value.ToString("F" + Math.Min((int)digits, 15), CultureInfo.InvariantCulture);
        }
    }

    public partial class A2LMEASUREMENT : A2LCONVERSION_REF
    {
        /// <summary>
        /// The index overrides below line up with the positions in this default token string,
        /// counting the name as 0: the data type is at 2, NO_COMPU_METHOD at 3, and the limits 0
        /// and 255 at 6 and 7.
        /// </summary>
        public A2LMEASUREMENT() : base(A2LType.MEASUREMENT, "NewMeasurement \"\" UBYTE NO_COMPU_METHOD 0 0 0 255 ECU_ADDRESS 0xFFFFFFFF") { }
        public A2LMEASUREMENT(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// -1 makes Address use the ECU_ADDRESS keyword rather than a parameter.
        /// </summary>
        internal override int AddressIndex => -1;
        internal override int ConversionIndex => 3;
        internal override int LimitsIndex => 6;

        [Category("Memory")]
        public DATA_TYPE DataType
        {
            get { return getParEnum(2, DATA_TYPE.UBYTE); }
            set { setPar(2, value.ToString()); }
        }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public ulong BitMask
        {
            // An absent BIT_MASK gives -1, which the cast turns into ulong.MaxValue; writing
            // ulong.MaxValue removes the keyword again.
            get { return (ulong)getKwNum("BIT_MASK", -1); }
            set { setKw("BIT_MASK", value == ulong.MaxValue ? null : new[] { toHex((long)value) }); }
        }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public ulong ErrorMask
        {
            get { return (ulong)getKwNum("ERROR_MASK", 0); }
            // An ERROR_MASK of 0 means none is given, and writing 0 removes the keyword.
            set { setKw("ERROR_MASK", value == 0 ? null : new[] { toHex((long)value) }); }
        }

        /// <summary>
        /// Number of elements (1 for a single value).
        /// </summary>
        public int getArraySize()
        {
            int[] dims = MatrixDim;
            // Zero dimensions count as 1; for example, MATRIX_DIM 2 0 3 gives 2 * 1 * 3 = 6, and
            // no dimensions gives 1.
            return dims == null ? 1 : Math.Max(1, dims.Aggregate(1, (a, b) => a * Math.Max(1, b)));
        }

        public override int getMemorySize()
        {
            // The byte size of the data type times the element count; for example, MATRIX_DIM 4
            // with a 2-byte type gives 8.
            return DataType.getSizeInByte() * getArraySize();
        }
    }

    /// <summary>
    /// An object whose memory layout is given by a RECORD_LAYOUT.
    /// </summary>
    public abstract partial class A2LRECORD_LAYOUT_REF : A2LCONVERSION_REF
    {
        protected A2LRECORD_LAYOUT_REF(A2LType type, string defaultTokens) : base(type, defaultTokens) { }
        protected A2LRECORD_LAYOUT_REF(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal abstract int RecordLayoutIndex { get; }

        [Category("Memory")]
        public string RecordLayout
        {
            // Record-layout objects keep the layout name as a fixed parameter, at the index the
            // subclass chooses.
            get { return getPar(RecordLayoutIndex); }
            set { setPar(RecordLayoutIndex, value); }
        }

        [Browsable(false)]
        public A2LRECORD_LAYOUT RefRecordLayout
        {
            get
            {
                A2LRECORD_LAYOUT rl = null;
                // Only an exact name in RecLayDict resolves; an unknown name or a missing project
                // gives null.
                Project?.RecLayDict.TryGetValue(RecordLayout ?? string.Empty, out rl);
                return rl;
            }
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // Extends the compu-method check with a match on the record layout name.
            return base.refersTo(name, target) || (target is A2LRECORD_LAYOUT && RecordLayout == name);
        }
    }

    public partial class A2LCHARACTERISTIC : A2LRECORD_LAYOUT_REF
    {
        /// <summary>
        /// Counting the name as 0: the type is at 2, the address at 3, the layout at 4, MaxDiff at
        /// 5, the conversion at 6, and the limits at 7 and 8, matching the overrides below.
        /// </summary>
        public A2LCHARACTERISTIC() : base(A2LType.CHARACTERISTIC, "NewCharacteristic \"\" VALUE 0xFFFFFFFF NO_RECORD_LAYOUT 0 NO_COMPU_METHOD 0 255") { }
        public A2LCHARACTERISTIC(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int AddressIndex => 3;
        internal override int RecordLayoutIndex => 4;
        internal override int ConversionIndex => 6;
        internal override int LimitsIndex => 7;

        [Category("General")]
        public CHAR_TYPE CharType
        {
            get { return getParEnum(2, CHAR_TYPE.VALUE); }
            set { setPar(2, value.ToString()); }
        }

        [Category("Conversion")]
        public double MaxDiff
        {
            get { return toDouble(getPar(5)); }
            set { setPar(5, numText(value)); }
        }

        [Category("Memory"), TypeConverter(typeof(TCHexType))]
        public ulong Bitmask
        {
            // Same encoding as the measurement's BitMask: absent means ulong.MaxValue.
            get { return (ulong)getKwNum("BIT_MASK", -1); }
            set { setKw("BIT_MASK", value == ulong.MaxValue ? null : new[] { toHex((long)value) }); }
        }

        /// <summary>
        /// EXTENDED_LIMITS, else the limits.
        /// </summary>
        [Category("Conversion")]
        public double LowerLimitEx
        {
            // EXTENDED_LIMITS is used only when it has exactly two arguments; otherwise the normal
            // limits are returned.
            get { List<string> args = getKw("EXTENDED_LIMITS"); return args != null && args.Count == 2 ? toDouble(args[0]) : LowerLimit; }
            // Both bounds are written together, and the other one is taken from its getter; for
            // example, with no EXTENDED_LIMITS and limits 0..255, setting -10 writes "-10 255".
            set { setKw("EXTENDED_LIMITS", numText(value), numText(UpperLimitEx)); }
        }

        [Category("Conversion")]
        public double UpperLimitEx
        {
            get { List<string> args = getKw("EXTENDED_LIMITS"); return args != null && args.Count == 2 ? toDouble(args[1]) : UpperLimit; }
            set { setKw("EXTENDED_LIMITS", numText(LowerLimitEx), numText(value)); }
        }

        /// <summary>
        /// NUMBER: characters of an ASCII string or values of a block.
        /// </summary>
        [Category("Memory")]
        public int Number
        {
            get { return (int)getKwNum("NUMBER", 0); }
            // Zero or a negative value removes NUMBER, which then reads as 0.
            set { setKw("NUMBER", value <= 0 ? null : new[] { value.ToString(CultureInfo.InvariantCulture) }); }
        }

        [Category("General")]
        public bool ReadOnly
        {
            get { return hasKw("READ_ONLY"); }
            // READ_ONLY is a keyword without arguments: an empty array adds it and null removes
            // it.
            set { setKw("READ_ONLY", value ? new string[0] : null); }
        }

        public bool isReadOnly()
        {
            string access = getKwIdent("CALIBRATION_ACCESS");
            // The READ_ONLY flag or either of the two CALIBRATION_ACCESS values makes the object
            // read-only.
            return ReadOnly || access == "NO_CALIBRATION" || access == "NOT_IN_MCD_SYSTEM";
        }

        /// <summary>
        /// Number of values: 1 for VALUE, the array size for ASCII and VAL_BLK, the product of the
        /// axes' point counts for curves and maps.
        /// </summary>
        public int getNumberOfElements()
        {
            int[] dims = MatrixDim;
            // dimCount stays 0 without dimensions; the Math.Max in the ASCII and VAL_BLK case
            // lifts it to 1.
            int dimCount = dims == null ? 0 : dims.Aggregate(1, (a, b) => a * Math.Max(1, b));
            switch (CharType)
            {
                case CHAR_TYPE.VALUE:
                    return 1;
                case CHAR_TYPE.ASCII:
                case CHAR_TYPE.VAL_BLK:
                    // NUMBER, when positive, wins over MATRIX_DIM or ARRAY_SIZE.
                    return Number > 0 ? Number : Math.Max(1, dimCount);
            }
            // All other types (curves, maps and so on) multiply the axis point counts, each at
            // least 1; for example, axes of 8 and 16 points give 128, and no axes gives 1.
            int count = 1;
            foreach (A2LAXIS_DESCR axis in getNodeList<A2LAXIS_DESCR>())
                count *= Math.Max(1, axis.getAxisPointCount());
            return count;
        }

        /// <summary>
        /// The function that defines this characteristic (DEF_CHARACTERISTIC).
        /// </summary>
        public A2LFUNCTION getDefCharacteristicFunction()
        {
            A2LPROJECT project = Project;
            if (project == null)
                return null;
            // Returns the first function, in dictionary order, whose DEF_CHARACTERISTIC lists this
            // name; null if none does.
            return project.FuncDict.Values.FirstOrDefault(f => f.getNode<A2LDEF_CHARACTERISTIC>()?.References.Contains(Name) == true);
        }

        public override int getMemorySize()
        {
            A2LRECORD_LAYOUT rl = RefRecordLayout;
            // Without a resolvable record layout the size is reported as 0.
            if (rl == null)
                return 0;
            List<A2LAXIS_DESCR> axes = getNodeList<A2LAXIS_DESCR>();
            // Axis i contributes its MaxAxisPoints only if it exists and is a STD_AXIS; every
            // other axis, or an index past the last one, gives 0.
            return rl.getSize(getNumberOfElements(), i => i < axes.Count && axes[i].AxisType == AXIS_TYPE.STD_AXIS ? axes[i].MaxAxisPoints : 0);
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            return base.refersTo(name, target);
        }
    }

    public partial class A2LAXIS_PTS : A2LRECORD_LAYOUT_REF
    {
        /// <summary>
        /// Counting the name as 0: the address is at 2, the input quantity at 3, the layout at 4,
        /// the conversion at 6, MaxAxisPoints at 7, and the limits at 8 and 9.
        /// </summary>
        public A2LAXIS_PTS() : base(A2LType.AXIS_PTS, "NewAxisPts \"\" 0xFFFFFFFF NO_INPUT_QUANTITY NO_RECORD_LAYOUT 0 NO_COMPU_METHOD 1 0 255") { }
        public A2LAXIS_PTS(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int AddressIndex => 2;
        internal override int RecordLayoutIndex => 4;
        internal override int ConversionIndex => 6;
        internal override int LimitsIndex => 8;

        [Category("Conversion")]
        public string InputQuantity
        {
            get { return getPar(3); }
            // An empty value is stored as NO_INPUT_QUANTITY.
            set { setPar(3, string.IsNullOrEmpty(value) ? "NO_INPUT_QUANTITY" : value); }
        }

        [Category("Memory")]
        public int MaxAxisPoints
        {
            get { return (int)toLong(getPar(7)); }
            set { setPar(7, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public override int getMemorySize()
        {
            A2LRECORD_LAYOUT rl = RefRecordLayout;
            // There are no characteristic values, so the element count is 0, and only axis 0 gets
            // the table's point count.
            return rl == null ? 0 : rl.getSize(0, i => i == 0 ? MaxAxisPoints : 0);
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // An axis point table also refers to the measurement that is its input quantity.
            return base.refersTo(name, target) || (target is A2LMEASUREMENT && InputQuantity == name);
        }
    }

    public enum AXIS_TYPE
    {
        STD_AXIS,
        COM_AXIS,
        FIX_AXIS,
        RES_AXIS,
        CURVE_AXIS,
    }

    /// <summary>
    /// An axis of a curve or map.
    /// </summary>
    public partial class A2LAXIS_DESCR : A2LNODE
    {
        /// <summary>
        /// The first token is the axis type, not a name, so the indexes here start with AxisType at
        /// 0.
        /// </summary>
        public A2LAXIS_DESCR() : base(A2LType.AXIS_DESCR, "STD_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 1 0 255") { }
        public A2LAXIS_DESCR(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// The input quantity serves as the node's name.
        /// </summary>
        public override string Name => InputQuantity;

        [Category("General")]
        public AXIS_TYPE AxisType
        {
            get { return getParEnum(0, AXIS_TYPE.STD_AXIS); }
            set { setPar(0, value.ToString()); }
        }

        [Category("Conversion")]
        public string InputQuantity
        {
            get { return getPar(1); }
            set { setPar(1, string.IsNullOrEmpty(value) ? "NO_INPUT_QUANTITY" : value); }
        }

        [Category("Conversion")]
        public string Conversion
        {
            get { return getPar(2); }
            set { setPar(2, string.IsNullOrEmpty(value) ? "NO_COMPU_METHOD" : value); }
        }

        [Category("Memory")]
        public int MaxAxisPoints
        {
            get { return (int)toLong(getPar(3)); }
            set { setPar(3, value.ToString(CultureInfo.InvariantCulture)); }
        }

        [Category("Conversion")]
        public double LowerLimit
        {
            get { return toDouble(getPar(4)); }
            set { setPar(4, numText(value)); }
        }

        [Category("Conversion")]
        public double UpperLimit
        {
            get { return toDouble(getPar(5)); }
            set { setPar(5, numText(value)); }
        }

        /// <summary>
        /// AXIS_PTS_REF of a common axis.
        /// </summary>
        [Category("General")]
        public string AxisPtsRef
        {
            get { return getKwIdent("AXIS_PTS_REF"); }
            set { setKwIdent("AXIS_PTS_REF", value); }
        }

        /// <summary>
        /// FIX_AXIS_PAR offset, shift, count (null if not given).
        /// </summary>
        [Browsable(false)]
        public int[] FixAxisPar => getKw("FIX_AXIS_PAR")?.Select(a => (int)toLong(a)).ToArray();

        /// <summary>
        /// FIX_AXIS_PAR_DIST offset, distance, count (null if not given).
        /// </summary>
        [Browsable(false)]
        public double[] FixAxisParDist => getKw("FIX_AXIS_PAR_DIST")?.Select(toDouble).ToArray();

        /// <summary>
        /// FIX_AXIS_PAR_LIST values (null if not given).
        /// </summary>
        [Browsable(false)]
        public double[] FixAxisParList => getNode<A2LNODE>() is A2LNODE list && list.Type == A2LType.FIX_AXIS_PAR_LIST ? list.Tokens.Select(toDouble).ToArray() : null;

        [Browsable(false)]
        public A2LMEASUREMENT RefMeasurement
        {
            get
            {
                A2LMEASUREMENT meas = null;
                Project?.MeasDict.TryGetValue(InputQuantity ?? string.Empty, out meas);
                return meas;
            }
        }

        [Browsable(false)]
        public A2LCOMPU_METHOD RefCompuMethod
        {
            get
            {
                A2LCOMPU_METHOD cm = null;
                Project?.CompDict.TryGetValue(Conversion ?? string.Empty, out cm);
                // Same rule as A2LCONVERSION_REF.RefCompuMethod: an unknown name gives null, and
                // NO_COMPU_METHOD gives the shared default.
                return cm ?? (Conversion == "NO_COMPU_METHOD" ? A2LCOMPU_METHOD.mDefaultCompuMethod : null);
            }
        }

        [Browsable(false)]
        public A2LAXIS_PTS RefAxisPts
        {
            get
            {
                A2LRECORD_LAYOUT_REF axis = null;
                // CharDict holds record-layout objects of both kinds, so a name that belongs to a
                // CHARACTERISTIC yields null through the as cast.
                Project?.CharDict.TryGetValue(AxisPtsRef ?? string.Empty, out axis);
                return axis as A2LAXIS_PTS;
            }
        }

        /// <summary>
        /// Points of the axis: those of a common axis' AXIS_PTS, of a fixed axis' parameters,
        /// else MaxAxisPoints.
        /// </summary>
        public int getAxisPointCount()
        {
            switch (AxisType)
            {
                case AXIS_TYPE.COM_AXIS:
                case AXIS_TYPE.RES_AXIS:
                    // Common and rescale axes take the point count of the referenced AXIS_PTS, and
                    // their own MaxAxisPoints only when it cannot be resolved.
                    return RefAxisPts?.MaxAxisPoints ?? MaxAxisPoints;
                case AXIS_TYPE.FIX_AXIS:
                    // The sources are tried in turn: the third FIX_AXIS_PAR value, then the third
                    // FIX_AXIS_PAR_DIST value truncated, then the list length, then MaxAxisPoints;
                    // for example, FIX_AXIS_PAR 0 4 6 gives 6.
                    int[] par = FixAxisPar;
                    if (par != null && par.Length == 3)
                        return par[2];
                    double[] dist = FixAxisParDist;
                    if (dist != null && dist.Length == 3)
                        return (int)dist[2];
                    return FixAxisParList?.Length ?? MaxAxisPoints;
            }
            // STD_AXIS and CURVE_AXIS use MaxAxisPoints.
            return MaxAxisPoints;
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // An AXIS_PTS target matches either through AXIS_PTS_REF or through CURVE_AXIS_REF.
            return (target is A2LCOMPU_METHOD && Conversion == name) || (target is A2LMEASUREMENT && InputQuantity == name)
                || (target is A2LAXIS_PTS && (AxisPtsRef == name || getKwIdent("CURVE_AXIS_REF") == name));
        }
    }
}
