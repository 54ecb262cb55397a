using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// The value of a characteristic, read from and written to a data file through its record
    /// layout (positions, data types, alignments, index mode), byte order, bit mask, axes and
    /// conversion. createValue reads a value; setValue writes one back.
    /// </summary>
    public abstract class CharacteristicValue : ICharValue
    {
        /// <summary>The values, flat: for a MAP index x * ny + y (x slowest), raw or physical.</summary>
        protected double[] mValues;

        public A2LCHARACTERISTIC Characteristic { get; }
        public ValueObjectFormat ValueFormat { get; }
        public abstract object Value { get; set; }
        /// <summary>
        /// The axis points of a CURVE, MAP, CUBOID.. (one array an axis, converted like the
        /// values); null for the other types.
        /// </summary>
        public double[][] Axes { get; set; }

        protected CharacteristicValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format)
        {
            Characteristic = characteristic;
            ValueFormat = format;
        }

        /// <summary>
        /// Reads the value of characteristic from dataFile; null when the file holds no data for
        /// it (no segment, no record layout, or a type not held here).
        /// </summary>
        public static ICharValue createValue(IDataFile dataFile, A2LCHARACTERISTIC characteristic, ValueObjectFormat format)
        {
            RecordAccess access = RecordAccess.create(dataFile, characteristic);
            if (access == null)
                return null;
            CharacteristicValue value = create(characteristic, format, access.Axes.Select(a => a.Count).ToArray(), access.FncCount);
            value?.read(access);
            return value;
        }

        /// <summary>
        /// Reads the value of characteristic as T (e.g. SingleValue); null if it is no T or has no
        /// data.
        /// </summary>
        public static T getValue<T>(IDataFile dataFile, A2LCHARACTERISTIC characteristic, ValueObjectFormat format) where T : class, ICharValue
        {
            return characteristic.CharType == typeOf<T>() ? createValue(dataFile, characteristic, format) as T : null;
        }

        static CHAR_TYPE typeOf<T>()
        {
            if (typeof(T) == typeof(SingleValue)) return CHAR_TYPE.VALUE;
            if (typeof(T) == typeof(AsciiValue)) return CHAR_TYPE.ASCII;
            if (typeof(T) == typeof(ValBlkValue)) return CHAR_TYPE.VAL_BLK;
            if (typeof(T) == typeof(CurveValue)) return CHAR_TYPE.CURVE;
            if (typeof(T) == typeof(MapValue)) return CHAR_TYPE.MAP;
            return CHAR_TYPE.CUBOID;
        }

        /// <summary>
        /// Creates an empty value of characteristic's type holding count values on axes of the
        /// given point counts (e.g. for an import, which fills it).
        /// </summary>
        public static CharacteristicValue create(A2LCHARACTERISTIC characteristic, ValueObjectFormat format, int[] axisCounts, int count)
        {
            CharacteristicValue value;
            switch (characteristic.CharType)
            {
                case CHAR_TYPE.VALUE: value = new SingleValue(characteristic, format); break;
                case CHAR_TYPE.ASCII: value = new AsciiValue(characteristic, format); break;
                case CHAR_TYPE.VAL_BLK: value = new ValBlkValue(characteristic, format); break;
                case CHAR_TYPE.CURVE: value = new CurveValue(characteristic, format); break;
                case CHAR_TYPE.MAP: value = new MapValue(characteristic, format); break;
                case CHAR_TYPE.CUBOID:
                case CHAR_TYPE.CUBE_4:
                case CHAR_TYPE.CUBE_5: value = new CuboidValue(characteristic, format); break;
                default: return null;
            }
            value.mValues = new double[count];
            if (value is CurveValue || value is MapValue || value is CuboidValue)
                value.Axes = axisCounts.Select(n => new double[n]).ToArray();
            return value;
        }

        /// <summary>
        /// Writes value into dataFile (only the elements at indices, all if null), marks the file
        /// dirty and the characteristic changed. False if the file holds no data for it or it is
        /// read only.
        /// </summary>
        public static bool setValue(IDataFile dataFile, ICharValue value, int[] indices)
        {
            var charValue = value as CharacteristicValue;
            if (charValue == null || charValue.Characteristic.isReadOnly())
                return false;
            RecordAccess access = RecordAccess.create(dataFile, charValue.Characteristic);
            if (access == null || access.FncCount != charValue.mValues.Length)
                return false;
            charValue.write(access, indices);
            dataFile.IsDirty = true;
            if (!dataFile.ChangedValues.Contains(charValue.Characteristic))
                dataFile.ChangedValues.Add(charValue.Characteristic);
            return true;
        }

        /// <summary>The values of a numeric type, flat (see mValues).</summary>
        public double[] getValues() => mValues;

        #region conversion
        /// <summary>
        /// Verbal and non-interpolated tables keep the raw value in physical format; their
        /// texts come from the table.
        /// </summary>
        static bool isNumericConversion(A2LCOMPU_METHOD method)
        {
            return method != null && method.ConversionType != CONVERSION_TYPE.TAB_VERB && method.ConversionType != CONVERSION_TYPE.TAB_NOINTP;
        }

        double toValue(double raw, A2LCOMPU_METHOD method)
        {
            return ValueFormat == ValueObjectFormat.Physical && isNumericConversion(method) ? method.toPhysical(raw) : raw;
        }

        double toRaw(double value, A2LCOMPU_METHOD method, DATA_TYPE dataType)
        {
            double raw = ValueFormat == ValueObjectFormat.Physical && isNumericConversion(method) ? method.toRaw(value) : value;
            return isFloat(dataType) ? raw : Math.Round(raw);
        }

        static bool isFloat(DATA_TYPE dataType)
        {
            return dataType == DATA_TYPE.FLOAT32_IEEE || dataType == DATA_TYPE.FLOAT64_IEEE || dataType == DATA_TYPE.FLOAT16_IEEE;
        }
        #endregion

        #region read and write
        protected virtual void read(RecordAccess access)
        {
            A2LCOMPU_METHOD method = Characteristic.RefCompuMethod;
            for (int i = 0; i < mValues.Length; ++i)
                mValues[i] = toValue(access.readValue(i), method);
            for (int k = 0; Axes != null && k < Axes.Length; ++k)
            {
                double[] raw = access.readAxis(k);
                A2LCOMPU_METHOD axisMethod = access.Axes[k].Descr?.RefCompuMethod;
                for (int i = 0; i < Axes[k].Length && i < raw.Length; ++i)
                    Axes[k][i] = toValue(raw[i], axisMethod);
            }
        }

        protected virtual void write(RecordAccess access, int[] indices)
        {
            A2LCOMPU_METHOD method = Characteristic.RefCompuMethod;
            foreach (int i in indices ?? Enumerable.Range(0, mValues.Length))
                access.writeValue(i, toRaw(mValues[i], method, access.FncType));
            for (int k = 0; Axes != null && k < Axes.Length && k < access.Axes.Count; ++k)
            {
                RecordAccess.AxisAccess axis = access.Axes[k];
                if (axis.Offset < 0)
                    continue;
                A2LCOMPU_METHOD axisMethod = axis.Descr?.RefCompuMethod;
                for (int i = 0; i < Axes[k].Length && i < axis.Count; ++i)
                    access.writeAxis(k, i, toRaw(Axes[k][i], axisMethod, axis.DataType));
            }
        }
        #endregion

        #region editing
        public bool increment(IDataFile dataFile, int steps) => step(dataFile, steps);
        public bool decrement(IDataFile dataFile, int steps) => step(dataFile, -steps);

        /// <summary>
        /// Steps a VALUE by steps raw units (float types: by the last displayed decimal), kept
        /// within the characteristic's limits.
        /// </summary>
        bool step(IDataFile dataFile, int steps)
        {
            if (!(this is SingleValue) || Characteristic.isReadOnly())
                return false;
            RecordAccess access = RecordAccess.create(dataFile, Characteristic);
            if (access == null)
                return false;
            A2LCOMPU_METHOD method = Characteristic.RefCompuMethod ?? A2LCOMPU_METHOD.mDefaultCompuMethod;
            double raw = access.readValue(0);
            double newRaw;
            if (isFloat(access.FncType))
                newRaw = method.toRaw(method.toPhysical(raw) + steps * Math.Pow(10, -Characteristic.DecimalCount));
            else
                newRaw = raw + steps;
            double phys = method.toPhysical(newRaw);
            if (phys < Characteristic.LowerLimit || phys > Characteristic.UpperLimit || newRaw == raw)
                return false;
            mValues[0] = toValue(newRaw, method);
            return setValue(dataFile, this, null);
        }

        public virtual string toClipboardFormat(CultureInfo culture)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            return string.Join("\t", mValues.Select(v => v.ToString(culture)));
        }

        public virtual bool pasteClipboardString(string text, IDataFile dataFile, CultureInfo culture)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            string[] items = (text ?? string.Empty).Split(new[] { '\t', '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length != mValues.Length)
                return false;
            var values = new double[items.Length];
            for (int i = 0; i < items.Length; ++i)
                if (!double.TryParse(items[i].Trim(), NumberStyles.Float, culture, out values[i]))
                    return false;
            mValues = values;
            return setValue(dataFile, this, null);
        }
        #endregion

        public override string ToString()
        {
            return Characteristic.Name + " = " + toClipboardFormat(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>VALUE: one number.</summary>
    public sealed class SingleValue : CharacteristicValue
    {
        public SingleValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format) : base(characteristic, format) { }
        public override object Value
        {
            get { return mValues[0]; }
            set { mValues[0] = Convert.ToDouble(value, CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>ASCII: a text of Number characters (the rest filled with 0).</summary>
    public sealed class AsciiValue : CharacteristicValue
    {
        public AsciiValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format) : base(characteristic, format) { }
        public override object Value
        {
            get
            {
                var sb = new StringBuilder(mValues.Length);
                foreach (double c in mValues)
                {
                    if (c == 0)
                        break;
                    sb.Append((char)(byte)c);
                }
                return sb.ToString();
            }
            set
            {
                byte[] bytes = Encoding.Default.GetBytes((string)value ?? string.Empty);
                for (int i = 0; i < mValues.Length; ++i)
                    mValues[i] = i < bytes.Length ? bytes[i] : 0;
            }
        }
        protected override void read(RecordAccess access)
        {
            for (int i = 0; i < mValues.Length; ++i)
                mValues[i] = access.readValue(i);
        }
        protected override void write(RecordAccess access, int[] indices)
        {
            for (int i = 0; i < mValues.Length; ++i)
                access.writeValue(i, mValues[i]);
        }
        public override string toClipboardFormat(CultureInfo culture) => (string)Value;
        public override bool pasteClipboardString(string text, IDataFile dataFile, CultureInfo culture)
        {
            Value = text;
            return setValue(dataFile, this, null);
        }
    }

    /// <summary>VAL_BLK: an array of numbers.</summary>
    public sealed class ValBlkValue : CharacteristicValue
    {
        public ValBlkValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format) : base(characteristic, format) { }
        public override object Value
        {
            get { return mValues; }
            set { mValues = (double[])value; }
        }
    }

    /// <summary>CURVE: values over one axis (Axes[0]).</summary>
    public sealed class CurveValue : CharacteristicValue
    {
        public CurveValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format) : base(characteristic, format) { }
        public override object Value
        {
            get { return mValues; }
            set { mValues = (double[])value; }
        }
    }

    /// <summary>MAP: values over the axes x (Axes[0]) and y (Axes[1]), Value indexed [x, y].</summary>
    public sealed class MapValue : CharacteristicValue
    {
        public MapValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format) : base(characteristic, format) { }
        public override object Value
        {
            get
            {
                int nx = Axes[0].Length, ny = Axes[1].Length;
                var map = new double[nx, ny];
                for (int x = 0; x < nx; ++x)
                    for (int y = 0; y < ny; ++y)
                        map[x, y] = mValues[x * ny + y];
                return map;
            }
            set
            {
                var map = (double[,])value;
                int nx = map.GetLength(0), ny = map.GetLength(1);
                for (int x = 0; x < nx; ++x)
                    for (int y = 0; y < ny; ++y)
                        mValues[x * ny + y] = map[x, y];
            }
        }

        /// <summary>One line per y, the x values tab separated.</summary>
        public override string toClipboardFormat(CultureInfo culture)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            int nx = Axes[0].Length, ny = Axes[1].Length;
            var lines = new List<string>();
            for (int y = 0; y < ny; ++y)
                lines.Add(string.Join("\t", Enumerable.Range(0, nx).Select(x => mValues[x * ny + y].ToString(culture))));
            return string.Join(Environment.NewLine, lines);
        }

        public override bool pasteClipboardString(string text, IDataFile dataFile, CultureInfo culture)
        {
            culture = culture ?? CultureInfo.CurrentCulture;
            int nx = Axes[0].Length, ny = Axes[1].Length;
            string[] lines = (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length != ny)
                return false;
            var values = new double[mValues.Length];
            for (int y = 0; y < ny; ++y)
            {
                string[] items = lines[y].Split('\t');
                if (items.Length != nx)
                    return false;
                for (int x = 0; x < nx; ++x)
                    if (!double.TryParse(items[x].Trim(), NumberStyles.Float, culture, out values[x * ny + y]))
                        return false;
            }
            mValues = values;
            return setValue(dataFile, this, null);
        }
    }

    /// <summary>CUBOID, CUBE_4, CUBE_5: values over 3..5 axes, flat (first axis slowest).</summary>
    public sealed class CuboidValue : CharacteristicValue
    {
        public CuboidValue(A2LCHARACTERISTIC characteristic, ValueObjectFormat format) : base(characteristic, format) { }
        public override object Value
        {
            get { return mValues; }
            set { mValues = (double[])value; }
        }
    }
}
