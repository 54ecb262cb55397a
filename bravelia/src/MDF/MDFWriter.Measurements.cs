/*
 * Converts ASAP2 measurement descriptions into channels of a DAQ list's records. addMeasurements
 * maps each DAQMeasurement through channelOf and passes the list to addChannels, which places the
 * channels one after another behind the record's time value. channelOf derives the name, signal
 * type, bit width, byte order (with the module's order as fallback) and a bit field from a
 * contiguous mask. It then calls conversionOf, which turns the COMPU_METHOD into a Conversion
 * using MDF 4 conventions: numeric parameters in P and texts or a formula in Refs. The MDF 3 and
 * MDF 4 builders later write these Conversions out.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using bravelia.ASAP2;
using bravelia.Comm;
using bravelia.Helpers;

namespace bravelia.MDF
{
    public sealed partial class MDFWriter
    {
        /// <summary>
        /// Adds the measurements a DAQ list sends, in the order their values follow in its data.
        /// </summary>
        public void addMeasurements(int daqNo, List<DAQMeasurement> measurements, uint arrayIndexBase)
        {
            // The list order must match the order of the values in the DAQ data, because
            // addChannels gives each channel the next byte offset in turn.
            addChannels(daqNo, measurements.Select(m => channelOf(m.Measurement, m.Index, arrayIndexBase)).ToList());
        }

        /// <summary>
        /// The channel of a measurement element: name (an array element's index counted from
        /// arrayIndexBase), unit, data type, byte order (the module's where the measurement sets
        /// none), bit mask and COMPU_METHOD as MDF conversion.
        /// </summary>
        internal static Channel channelOf(A2LMEASUREMENT meas, int index, uint arrayIndexBase)
        {
            var c = new Channel
            {
                Name = meas.getArraySize() > 1 ? string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", meas.Name, index + arrayIndexBase) : meas.Name,
                Description = meas.Description,
                Unit = meas.Unit,
            };
            int size = meas.DataType.getSizeInByte();
            // Only the listed signed and float types are classified; every other data type is
            // taken as unsigned.
            switch (meas.DataType)
            {
                case DATA_TYPE.SBYTE:
                case DATA_TYPE.SWORD:
                case DATA_TYPE.SLONG:
                case DATA_TYPE.A_INT64:
                    c.Type = SignalType.SIGNED;
                    break;
                case DATA_TYPE.FLOAT16_IEEE:
                case DATA_TYPE.FLOAT32_IEEE:
                case DATA_TYPE.FLOAT64_IEEE:
                    c.Type = SignalType.REAL;
                    break;
                default:
                    c.Type = SignalType.UNSIGNED;
                    break;
            }
            // This starts as the full width of the type and may be narrowed by the bit mask below.
            c.BitCount = 8 * size;
            // The measurement's own byte order wins, then the MOD_COMMON order of the enclosing
            // module. If neither is set the result is NotSet, and only MSB_FIRST makes the channel
            // big endian.
            BYTEORDER_TYPE order = meas.ByteOrder != BYTEORDER_TYPE.NotSet ? meas.ByteOrder
                : meas.getParent<A2LMODULE>()?.RefModCommon?.BYTE_ORDER ?? BYTEORDER_TYPE.NotSet;
            c.BigEndian = order == BYTEORDER_TYPE.MSB_FIRST;

            // A contiguous bit mask narrows the value to its bits.
            ulong full = size >= 8 ? ulong.MaxValue : (1UL << 8 * size) - 1, mask = meas.BitMask & full;
            // A mask of 0 or of all bits selects the whole value, and float values are never
            // narrowed.
            if (c.Type != SignalType.REAL && mask != 0 && mask != full)
            {
                int lo = 0, count = 0;
                // This finds the lowest set bit. The loop ends because mask is not 0 here.
                while ((mask >> lo & 1) == 0)
                    lo++;
                // This counts the run of ones that starts at bit lo.
                while (lo + count < 64 && (mask >> (lo + count) & 1) != 0)
                    count++;
                // The mask is contiguous only if nothing is set above the run. For example, 0x0F0
                // gives BitOffset 4 and BitCount 4, while 0x505 keeps the full width.
                if (lo + count == 64 || mask >> (lo + count) == 0)
                {
                    c.BitOffset = lo;
                    c.BitCount = count;
                }
            }
            // Size is set explicitly so the record keeps the whole bytes even when BitCount has
            // been narrowed.
            c.Size = size;
            c.Conversion = conversionOf(meas.RefCompuMethod);
            return c;
        }

        /// <summary>
        /// Returns null when no conversion applies. The conversion type is tried first; table types
        /// fall through to the switch on the referenced table.
        /// </summary>
        private static Conversion conversionOf(A2LCOMPU_METHOD cm)
        {
            double[] k;
            switch (cm?.ConversionType)
            {
                case CONVERSION_TYPE.LINEAR:
                    k = cm.CoeffsLinear;
                    // MDF LINEAR computes P1 + P2·x, so the coefficients are stored reversed: k[1]
                    // becomes the offset and k[0] the factor. Any length other than 2 gives no
                    // conversion.
                    return k?.Length == 2 ? new Conversion { Type = ConversionType.LINEAR, P = new[] { k[1], k[0] } } : null;
                case CONVERSION_TYPE.RAT_FUNC:
                    // RAT_FUNC gives raw from physical: raw = (a p^2 + b p + c) / (d p^2 + e p + f).
                    // Without the squares p = (f x - c) / (b - e x), else the root of the quadratic.
                    k = cm.Coeffs;
                    if (k?.Length != 6)
                        return null;
                    if (k[0] == 0 && k[3] == 0)
                        return new Conversion { Type = ConversionType.RATIONAL, P = new[] { 0, k[5], -k[2], 0, -k[4], k[1] } };
                    // Solving a p² + b p + c = x(d p² + e p + f) gives (a−dx)p² + (b−ex)p + (c−fx)
                    // = 0. These three terms are built as text in X, with invariant culture so
                    // that decimals use a point.
                    string qa = string.Format(CultureInfo.InvariantCulture, "({0}-{1}*X)", k[0], k[3]),
                        qb = string.Format(CultureInfo.InvariantCulture, "({0}-{1}*X)", k[1], k[4]),
                        qc = string.Format(CultureInfo.InvariantCulture, "({0}-{1}*X)", k[2], k[5]);
                    // Only the root with +sqrt is used, written as a formula string in Refs[0].
                    return new Conversion { Type = ConversionType.ALGEBRAIC, Refs = new object[] { string.Format("(-{1}+sqrt({1}*{1}-4*{0}*{2}))/(2*{0})", qa, qb, qc) } };
                case CONVERSION_TYPE.FORM:
                    // The formula text is passed through unchanged; a method without one gets no
                    // conversion.
                    return cm.Formula == null ? null : new Conversion { Type = ConversionType.ALGEBRAIC, Refs = new object[] { cm.Formula } };
            }
            // Reached for the remaining types and for a null COMPU_METHOD, which matches no case
            // and so returns null.
            switch (cm?.RefCompuTab)
            {
                case A2LCOMPU_TAB tab when tab.Values.Count > 0:
                    {
                        // Keys and values are read separately; the i'th key pairs with values[i].
                        var keys = tab.Values.Keys.Select(x => (double)x).ToList();
                        var values = tab.Values.Values.ToList();
                        if (cm.ConversionType == CONVERSION_TYPE.TAB_INTP)
                            return new Conversion { Type = ConversionType.TAB_INTP, P = keys.SelectMany((x, i) => new[] { x, values[i] }).ToArray() };
                        // TAB_NOINTP: the exact point, else the default value, else the nearest lower point.
                        bool exact = !double.IsNaN(tab.DefaultValueNumeric);
                        // Each key becomes a (min, max, value) triple. With a default, the range
                        // is [x, x]; without one, it runs up to the next key, and to
                        // double.MaxValue for the last. For example, keys 0 and 10 with values 5
                        // and 7 and no default give {0,10,5, 10,MaxValue,7, 5}.
                        var p = keys.SelectMany((x, i) => new[] { x, exact ? x : i + 1 < keys.Count ? keys[i + 1] : double.MaxValue, values[i] });
                        // The last element of P is the default value, or values[0] when the table
                        // has none.
                        return new Conversion { Type = ConversionType.RANGE_TAB, P = p.Concat(new[] { exact ? tab.DefaultValueNumeric : values[0] }).ToArray() };
                    }
                case A2LCOMPU_VTAB vtab:
                    // Refs holds one text per key plus the default text last, so Refs.Length is
                    // P.Length + 1 even when the default is null.
                    return new Conversion { Type = ConversionType.TEXT_TAB, P = vtab.Verbs.Keys.Select(x => (double)x).ToArray(), Refs = vtab.Verbs.Values.Concat(new[] { vtab.DefaultValue }).ToArray() };
                case A2LCOMPU_VTAB_RANGE range:
                    {
                        // A text may own several ranges; each range becomes its own entry,
                        // repeating the text.
                        var entries = range.Verbs.SelectMany(v => v.Value.Select(r => new { Text = v.Key, Range = r })).ToList();
                        return new Conversion
                        {
                            Type = ConversionType.RANGE_TEXT_TAB,
                            P = entries.SelectMany(e => new[] { e.Range.Min, e.Range.Max }).ToArray(),
                            Refs = entries.Select(e => e.Text).Concat(new[] { range.DefaultValue }).ToArray(),
                        };
                    }
            }
            return null;
        }
    }
}
