/*
 * Turns MDF record bytes into channel values for both the MDF 3 and MDF 4 block classes. split
 * cuts a data group's data into one list of record byte arrays per record id. Layout says where a
 * channel's bits sit in each record; getRaw decodes them to a double and getString to text. The
 * getRawValues, getPhysValues and getTextValues helpers apply this to every record and may pass
 * each raw value through a conversion block. Conversion holds one rule in a common parameter
 * layout and evaluates it for the conversion blocks of both versions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using bravelia.ASAP2.Formulas;

namespace bravelia.MDF
{
    /// <summary>
    /// Where a channel's value sits in its group's records and how it is coded.
    /// </summary>
    internal sealed class Layout
    {
        /// <summary>
        /// Byte in the record where the value starts; getRaw and getString both begin reading here.
        /// </summary>
        internal int ByteOffset;
        /// <summary>
        /// Bits shifted away after the bytes are assembled; MDF 3 channels set it from StartOffset
        /// % 8, so it is 0..7 there.
        /// </summary>
        internal int BitOffset;
        /// <summary>
        /// Width of the value; getRaw gives NaN when offset plus width needs more than 8 bytes, and
        /// getString takes BitCount / 8 bytes.
        /// </summary>
        internal int BitCount;
        /// <summary>
        /// getRaw decodes only types up to REAL in enum order; getTextValues reads any later type
        /// as text through getString.
        /// </summary>
        internal SignalType Type;
        /// <summary>
        /// Reverses byte order while assembling; BitOffset still counts from the low end of the
        /// assembled value.
        /// </summary>
        internal bool BigEndian;
        internal Encoding TextEncoding;
    }

    /// <summary>
    /// Conversion rule in the MDF 4 layout (MDF 3 parameters are brought into it when read):
    /// P holds cc_val, Refs the texts (string) or nested conversions (ICCBLOCK) of cc_ref; an
    /// algebraic conversion has its formula (of X) in Refs[0].
    /// </summary>
    internal sealed class Conversion
    {
        internal ConversionType Type;
        internal double[] P = new double[0];
        internal object[] Refs = new object[0];
        /// <summary>
        /// Built on the first ALGEBRAIC call from the text in Refs[0] and reused by later calls.
        /// </summary>
        private FormulaEvaluator formula;

        /// <summary>
        /// Maps a raw value to its physical value by the rule in Type; any type without a case
        /// returns x unchanged.
        /// </summary>
        internal double toPhys(double x)
        {
            switch (Type)
            {
                case ConversionType.LINEAR:
                    // Example: P = {1, 0.5}, x = 10 gives 1 + 0.5 * 10 = 6.
                    return P[0] + P[1] * x;
                case ConversionType.RATIONAL:
                    return (P[0] * x * x + P[1] * x + P[2]) / (P[3] * x * x + P[4] * x + P[5]);
                case ConversionType.ALGEBRAIC:
                    if (formula == null)
                        formula = new FormulaEvaluator(Refs.FirstOrDefault() as string);
                    return formula.eval(x);
                case ConversionType.TAB_INTP:
                case ConversionType.TAB:
                    {
                        // P holds key/value pairs interleaved as {k0, v0, k1, v1, ...}; the search
                        // stops at the first key not below x, so it relies on ascending keys.
                        int n = P.Length / 2;
                        if (n == 0)
                            return x;
                        // At or below the first key the first value is returned, so no
                        // extrapolation happens below the table.
                        if (x <= P[0])
                            return P[1];
                        for (int i = 1; i < n; i++)
                        {
                            // Example: P = {0, 0, 10, 100}, x = 4: the pair (0, 10) is reached;
                            // TAB picks 0 because 4 - 0 <= 10 - 4, while TAB_INTP gives 0 + 100 *
                            // 4 / 10 = 40.
                            double k0 = P[2 * i - 2], k1 = P[2 * i];
                            if (x > k1)
                                continue;
                            if (Type == ConversionType.TAB)
                                // Without interpolation the nearest key wins, the lower one at the middle.
                                return x - k0 <= k1 - x ? P[2 * i - 1] : P[2 * i + 1];
                            return P[2 * i - 1] + (P[2 * i + 1] - P[2 * i - 1]) * (x - k0) / (k1 - k0);
                        }
                        // Above the last key the last value is returned.
                        return P[2 * n - 1];
                    }
                case ConversionType.RANGE_TAB:
                    {
                        // Where ranges touch, the upper one takes the common end.
                        int n = P.Length / 3;
                        // P holds triples {lo, hi, value}, with an optional extra value as
                        // default. Example: P = {0, 10, 1, 10, 20, 2, 99}: x = 10 matches the
                        // later triple and gives 2, x = 25 matches none and gives 99; without the
                        // trailing default, x passes through unchanged.
                        for (int i = n - 1; i >= 0; i--)
                            if (x >= P[3 * i] && x <= P[3 * i + 1])
                                return P[3 * i + 2];
                        return P.Length > 3 * n ? P[3 * n] : x;
                    }
                case ConversionType.POLYNOMIAL:
                    // Six parameters; x is shifted by P[4] + P[5] before it enters the quotient.
                    return (P[1] - P[3] * (x - P[4] - P[5])) / (P[2] * (x - P[4] - P[5]) - P[0]);
                case ConversionType.EXPONENTIAL:
                    // P[3] selects one of the two forms of the rule; each one takes the logarithm
                    // of an expression built from x - P[6].
                    if (P[3] == 0)
                        return Math.Log(((x - P[6]) * P[5] - P[2]) / P[0]) / P[1];
                    return Math.Log((P[2] / (x - P[6]) - P[5]) / P[3]) / P[4];
                case ConversionType.LOGARITHMIC:
                    // Same selection by P[3] as the exponential case, with the exponential
                    // function in place of the logarithm.
                    if (P[3] == 0)
                        return Math.Exp(((x - P[6]) * P[5] - P[2]) / P[0]) / P[1];
                    return Math.Exp((P[2] / (x - P[6]) - P[5]) / P[3]) / P[4];
                default:
                    return x;
            }
        }

        /// <summary>
        /// Only TEXT_TAB and RANGE_TEXT_TAB produce text; for any other type it returns null, and
        /// callers then fall back to the number.
        /// </summary>
        internal string toText(double x)
        {
            int idx, keys;
            switch (Type)
            {
                case ConversionType.TEXT_TAB:
                    // Exact double comparison, so a key matches only when equal to x.
                    idx = Array.IndexOf(P, x);
                    keys = P.Length;
                    break;
                case ConversionType.RANGE_TEXT_TAB:
                    idx = -1;
                    keys = P.Length / 2;
                    // P holds {lo, hi} pairs and idx counts ranges. Example: P = {0, 5, 6, 10}, x
                    // = 7 matches at i = 2, so idx = 1 and Refs[1] is used; x = 20 matches
                    // nothing, so idx becomes 2 and a default in Refs[2] applies if present.
                    for (int i = 0; i + 1 < P.Length; i += 2)
                        if (x >= P[i] && x <= P[i + 1])
                        {
                            idx = i / 2;
                            break;
                        }
                    break;
                default:
                    return null;
            }
            // An entry after the last key's is the default.
            if (idx < 0)
                idx = keys;
            // Without an entry at idx the result is null, so a value outside the table and with no
            // default yields no text.
            object r = idx < Refs.Length ? Refs[idx] : null;
            // A nested conversion supplies its own text, or else its physical value formatted
            // round-trip in the invariant culture.
            if (r is ICCBLOCK cc)
                return cc.toText(x) ?? cc.toPhys(x).ToString("R", CultureInfo.InvariantCulture);
            return r as string;
        }
    }

    /// <summary>
    /// Reads channel values out of records.
    /// </summary>
    internal static class Samples
    {
        /// <summary>
        /// Code page 28591; MDF 4 channels fall back to this encoding for string types other than
        /// UTF-8 and the two UTF-16 forms.
        /// </summary>
        internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// Gathers the bytes covering the value into a ulong, shifts and masks it, then
        /// sign-extends or reinterprets it. Example: BitOffset 3, BitCount 12 needs n = (3 + 12 +
        /// 7) / 8 = 2 bytes. NaN is returned for text types, for values running past the record,
        /// and for values needing more than 8 bytes.
        /// </summary>
        internal static double getRaw(byte[] rec, Layout l)
        {
            if (l.Type > SignalType.REAL)
                return double.NaN;
            int n = (l.BitOffset + l.BitCount + 7) / 8;
            if (l.ByteOffset + n > rec.Length || n > 8)
                return double.NaN;
            ulong v = 0;
            // Record byte i goes to bits 8i upward; for big endian the bytes are taken from the
            // end, so the first record byte becomes the most significant.
            for (int i = 0; i < n; i++)
                v |= (ulong)rec[l.ByteOffset + (l.BigEndian ? n - 1 - i : i)] << (8 * i);
            v >>= l.BitOffset;
            // A 64-bit value needs no mask, and C# shifts of a ulong use only the low six bits of
            // the count, so 1UL << 64 would be 1 and clear everything.
            if (l.BitCount < 64)
                v &= (1UL << l.BitCount) - 1;
            switch (l.Type)
            {
                case SignalType.SIGNED:
                    // Sign extension fills the bits above the value's top bit. Example: BitCount 4
                    // and v = 0b1100 (12) become -4.
                    if (l.BitCount < 64 && (v & (1UL << (l.BitCount - 1))) != 0)
                        v |= ~0UL << l.BitCount;
                    return (long)v;
                case SignalType.REAL:
                    // 32 bits are reinterpreted as a float; any other width is taken as the bits
                    // of a double.
                    return l.BitCount == 32 ? BitConverter.ToSingle(BitConverter.GetBytes((uint)v), 0) : BitConverter.Int64BitsToDouble((long)v);
                default:
                    return v;
            }
        }

        /// <summary>
        /// n is BitCount / 8 cut to what is left of the record and never below 0. Byte arrays come
        /// back as hyphen-separated hex pairs; text is cut at the first NUL.
        /// </summary>
        internal static string getString(byte[] rec, Layout l)
        {
            int n = Math.Max(0, Math.Min(l.BitCount / 8, rec.Length - l.ByteOffset));
            if (l.Type == SignalType.BYTE_ARRAY)
                return BitConverter.ToString(rec, l.ByteOffset, n);
            string s = l.TextEncoding.GetString(rec, l.ByteOffset, n);
            int end = s.IndexOf('\0');
            return end < 0 ? s : s.Substring(0, end);
        }

        /// <summary>
        /// One raw value per record, in record order, so the result lines up with the group's time
        /// values.
        /// </summary>
        internal static double[] getRawValues(IList<byte[]> recs, Layout l)
        {
            var res = new double[recs.Count];
            for (int i = 0; i < res.Length; i++)
                res[i] = getRaw(recs[i], l);
            return res;
        }

        /// <summary>
        /// Without a conversion block the raw values are returned as they are.
        /// </summary>
        internal static double[] getPhysValues(IList<byte[]> recs, Layout l, ICCBLOCK cc)
        {
            var res = getRawValues(recs, l);
            if (cc != null)
                for (int i = 0; i < res.Length; i++)
                    res[i] = cc.toPhys(res[i]);
            return res;
        }

        /// <summary>
        /// Text types are read directly. Numeric values give the conversion's text, or else the
        /// physical value (the raw value when cc is null) formatted round-trip in the invariant
        /// culture.
        /// </summary>
        internal static string[] getTextValues(IList<byte[]> recs, Layout l, ICCBLOCK cc)
        {
            var res = new string[recs.Count];
            for (int i = 0; i < res.Length; i++)
            {
                if (l.Type > SignalType.REAL)
                {
                    res[i] = getString(recs[i], l);
                    continue;
                }
                double raw = getRaw(recs[i], l);
                // cc?.toText yields null both without a conversion and for conversions without
                // text, and both cases fall back to the number.
                res[i] = cc?.toText(raw) ?? (cc == null ? raw : cc.toPhys(raw)).ToString("R", CultureInfo.InvariantCulture);
            }
            return res;
        }

        /// <summary>
        /// Splits a data group's data into the records of each group. With record ids each record
        /// starts with an id of idSize bytes (MDF 3 with two ids repeats it after the record).
        /// </summary>
        internal static Dictionary<ulong, List<byte[]>> split(byte[] data, int idSize, bool idAfter, Dictionary<ulong, int> sizes)
        {
            // Each known group gets a list up front, so looking up a group with no records gives
            // an empty list instead of throwing.
            var res = new Dictionary<ulong, List<byte[]>>();
            foreach (var id in sizes.Keys)
                res[id] = new List<byte[]>();
            int pos = 0;
            while (pos < data.Length)
            {
                ulong id = 0;
                // The id is read little endian over idSize bytes; with idSize 0 it stays 0, which
                // is how a group without record ids is keyed.
                for (int i = 0; i < idSize && pos + i < data.Length; i++)
                    id |= (ulong)data[pos + i] << (8 * i);
                // An unknown id or a record running past the end of the data stops the split, and
                // whatever remains is dropped.
                if (!sizes.TryGetValue(id, out int size) || pos + idSize + size > data.Length)
                    break;
                pos += idSize;
                var rec = new byte[size];
                Buffer.BlockCopy(data, pos, rec, 0, size);
                res[id].Add(rec);
                // Example: idSize 1, idAfter set and size 4 mean each record takes 1 + 4 + 1 = 6
                // bytes of data.
                pos += size + (idAfter ? idSize : 0);
            }
            return res;
        }
    }
}
