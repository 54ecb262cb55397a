using System;
using System.Globalization;
using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.VaMEditor
{
    /// <summary>
    /// The rules of a typed value: read in the format it is shown in, and taken only when its
    /// physical value lies within the limits, as stepping a value checks it.
    /// </summary>
    internal static class ValueInput
    {
        /// <summary>
        /// Reads text as a number of format: hex or binary digits for those raw formats, else a
        /// number (current or invariant culture), else a verbal table's text (its raw value).
        /// </summary>
        internal static bool parse(string text, ValueObjectFormat format, A2LCOMPU_METHOD method, out double value)
        {
            text = (text ?? string.Empty).Trim();
            value = double.NaN;
            try
            {
                switch (format)
                {
                    case ValueObjectFormat.RawHex:
                        if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                            text = text.Substring(2);
                        value = ulong.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
                        return true;
                    case ValueObjectFormat.RawBin:
                        value = Convert.ToUInt64(text, 2);
                        return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return true;
            try
            {
                switch (method?.RefCompuTab)
                {
                    case A2LCOMPU_VTAB vtab:
                        value = vtab.toRaw(text);
                        return !double.IsNaN(value);
                    case A2LCOMPU_VTAB_RANGE vtabRange:
                        value = vtabRange.toRaw(text);
                        return !double.IsNaN(value);
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// True when value (in format) converts to a physical value within lower..upper; a raw
        /// value is converted first, and table conversions hold raw values in either format.
        /// </summary>
        internal static bool isInLimits(double value, ValueObjectFormat format, A2LCOMPU_METHOD method, double lower, double upper)
        {
            method = method ?? A2LCOMPU_METHOD.mDefaultCompuMethod;
            bool numeric = method.ConversionType != CONVERSION_TYPE.TAB_VERB && method.ConversionType != CONVERSION_TYPE.TAB_NOINTP;
            double raw = format == ValueObjectFormat.Physical && numeric ? method.toRaw(value) : value;
            double phys = method.toPhysical(raw);
            return !double.IsNaN(phys) && phys >= lower && phys <= upper;
        }
    }
}
