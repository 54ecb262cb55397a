using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// Why a value of a calibration file was not imported.
    /// </summary>
    public enum SkipReason
    {
        [Description("Not in the description")]
        NotFound,
        [Description("Other type")]
        TypeMismatch,
        [Description("Other size")]
        SizeMismatch,
        [Description("Invalid value")]
        InvalidValue,
    }

    /// <summary>
    /// The values read from a calibration file (DCM, CDF, PAR, MATLAB), ready for
    /// IDataFile.import, and those skipped with the reason.
    /// </summary>
    public sealed class DataConservation
    {
        public readonly List<ICharValue> Values = new List<ICharValue>();
        public readonly List<Tuple<string, SkipReason>> SkippedValues = new List<Tuple<string, SkipReason>>();

        readonly A2LMODULE mModule;

        public DataConservation(A2LMODULE module)
        {
            mModule = module;
        }

        /// <summary>
        /// Adds the physical value of the characteristic name: a text (ASCII or a verbal table's
        /// text), or numbers on axes with the given point counts (null: no axes). Names not in the
        /// description, other types and other sizes are skipped.
        /// </summary>
        public void add(string name, CHAR_TYPE type, int[] axisCounts, double[] values, double[][] axes, string text = null)
        {
            A2LRECORD_LAYOUT_REF node = null;
            mModule?.Project?.CharDict.TryGetValue(name, out node);
            var characteristic = node as A2LCHARACTERISTIC;
            if (characteristic == null)
            {
                SkippedValues.Add(Tuple.Create(name, SkipReason.NotFound));
                return;
            }
            CHAR_TYPE charType = characteristic.CharType;
            if (charType != type && !(type == CHAR_TYPE.VAL_BLK && charType == CHAR_TYPE.VALUE && values.Length == 1))
            {
                SkippedValues.Add(Tuple.Create(name, SkipReason.TypeMismatch));
                return;
            }
            int count = charType == CHAR_TYPE.ASCII ? characteristic.getNumberOfElements() : values.Length;
            CharacteristicValue value = CharacteristicValue.create(characteristic, ValueObjectFormat.Physical, axisCounts ?? new int[0], count);
            if (charType == CHAR_TYPE.ASCII)
                value.Value = text ?? string.Empty;
            else if (text != null)
            {
                double raw;
                if (!tryVerbToRaw(characteristic, text, out raw))
                {
                    SkippedValues.Add(Tuple.Create(name, SkipReason.InvalidValue));
                    return;
                }
                value.getValues()[0] = raw;
            }
            else
            {
                Array.Copy(values, value.getValues(), values.Length);
                for (int k = 0; axes != null && value.Axes != null && k < axes.Length && k < value.Axes.Length; ++k)
                    Array.Copy(axes[k], value.Axes[k], Math.Min(axes[k].Length, value.Axes[k].Length));
            }
            Values.Add(value);
        }

        /// <summary>The raw value of a verbal table's text.</summary>
        static bool tryVerbToRaw(A2LCHARACTERISTIC characteristic, string text, out double raw)
        {
            raw = double.NaN;
            A2LCOMPU_TAB_BASE tab = characteristic.RefCompuMethod?.RefCompuTab;
            if (tab is A2LCOMPU_VTAB vtab)
                raw = vtab.toRaw(text);
            else if (tab is A2LCOMPU_VTAB_RANGE range)
                raw = range.toRaw(text);
            return !double.IsNaN(raw);
        }

        /// <summary>
        /// The text of a VALUE whose conversion is a verbal table, else null.
        /// </summary>
        internal static string getVerb(A2LCHARACTERISTIC characteristic, double raw)
        {
            A2LCOMPU_TAB_BASE tab = characteristic.RefCompuMethod?.RefCompuTab;
            if (tab is A2LCOMPU_VTAB vtab)
                return vtab.toPhysical(raw);
            if (tab is A2LCOMPU_VTAB_RANGE range)
                return range.toPhysical(raw);
            return null;
        }

        /// <summary>
        /// The physical values of the characteristics that dataFile holds data for.
        /// </summary>
        internal static IEnumerable<CharacteristicValue> getValues(IDataFile dataFile, IEnumerable<A2LCHARACTERISTIC> characteristics, EventHandler<ProgressArgs> progress)
        {
            List<A2LCHARACTERISTIC> list = characteristics.ToList();
            for (int i = 0; i < list.Count; ++i)
            {
                var value = CharacteristicValue.createValue(dataFile, list[i], ValueObjectFormat.Physical) as CharacteristicValue;
                if (value != null)
                    yield return value;
                if (progress != null)
                {
                    var args = new ProgressArgs((i + 1) * 100 / list.Count);
                    progress(null, args);
                    if (args.Cancel)
                        yield break;
                }
            }
        }

        internal static string format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static double parse(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
