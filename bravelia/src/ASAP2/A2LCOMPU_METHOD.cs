/*
 * Converts between raw ECU values and physical values, with each setting read from and written
 * back to the node's token list. A2LCOMPU_METHOD picks its conversion from the type parameter:
 * LINEAR and RAT_FUNC use the coefficient keywords, and FORM evaluates the FORMULA child's text.
 * The table types find an A2LCOMPU_TAB by COMPU_TAB_REF in the project's dictionaries and hand the
 * work to it. The table classes keep their entries as a flat run of tokens after a count
 * parameter, and A2LCOMPU_TAB_BASE reads and replaces that run. The verbal tables map raw values
 * or raw ranges to texts and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using bravelia.ASAP2.Formulas;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    /// <summary>
    /// Conversion between raw ECU values and physical values.
    /// </summary>
    public partial class A2LCOMPU_METHOD : A2LNAMEDNODE
    {
        /// <summary>
        /// The conversion of an object that names none (NO_COMPU_METHOD): identical, with no format of its
        /// own, so the object's format and decimals stay its own.
        /// </summary>
        public static readonly A2LCOMPU_METHOD mDefaultCompuMethod = new A2LCOMPU_METHOD("NO_COMPU_METHOD \"\" IDENTICAL \"\" \"\"");

        /// <summary>
        /// Matches a display format: "%" length "." decimals (e.g. "%8.3").
        /// </summary>
        public static readonly Regex FormatMatcher = new Regex(@"%\s*(\d*)\.?(\d*)");

        /// <summary>
        /// The cached evaluator, paired with mFormulaText; getEvaluator rebuilds it only when the
        /// formula text changes.
        /// </summary>
        private IEvaluator mFormula;
        private string mFormulaText;

        /// <summary>
        /// Token positions: name 0, long identifier 1, conversion type 2, format 3, unit 4, which
        /// are the indexes the properties below use.
        /// </summary>
        public A2LCOMPU_METHOD() : base(A2LType.COMPU_METHOD, "NewCompuMethod \"\" IDENTICAL \"%.3\" \"\"") { }
        public A2LCOMPU_METHOD(A2LNODE src, A2LNODE parent) : base(src, parent) { }
        /// <summary>
        /// Used only to build mDefaultCompuMethod from a fixed token text.
        /// </summary>
        private A2LCOMPU_METHOD(string tokens) : base(A2LType.COMPU_METHOD, tokens) { }

        [Category("Conversion")]
        public CONVERSION_TYPE ConversionType
        {
            // IDENTICAL is passed as the fallback for the type parameter.
            get { return getParEnum(2, CONVERSION_TYPE.IDENTICAL); }
            set { setPar(2, value.ToString()); }
        }

        [Category("Conversion")]
        public string Format
        {
            get { return unquote(getPar(3)); }
            set { setPar(3, quote(value)); }
        }

        /// <summary>
        /// The unit: REF_UNIT's display text, else the PHYS_UNIT parameter.
        /// </summary>
        [Category("Conversion")]
        public string Unit
        {
            get
            {
                A2LUNIT unit = null;
                // REF_UNIT wins only when a project is attached and knows the unit; otherwise
                // parameter 4 is read. The setter writes only parameter 4, so while REF_UNIT
                // resolves, a value that was set is not what is read back.
                string refUnit = getKwIdent("REF_UNIT");
                if (refUnit != null && Project != null && Project.UnitDict.TryGetValue(refUnit, out unit))
                    return unit.Display;
                return unquote(getPar(4));
            }
            set { setPar(4, quote(value)); }
        }

        /// <summary>
        /// COEFFS a..f of a rational function (null if not given).
        /// </summary>
        [Category("Conversion")]
        public double[] Coeffs
        {
            // A missing keyword gives null through the null-conditional; otherwise each token is
            // parsed in order.
            get { return getKw("COEFFS")?.Select(toDouble).ToArray(); }
            set { setKw("COEFFS", value?.Select(numText).ToArray()); }
        }

        /// <summary>
        /// COEFFS_LINEAR a, b (null if not given).
        /// </summary>
        [Category("Conversion")]
        public double[] CoeffsLinear
        {
            get { return getKw("COEFFS_LINEAR")?.Select(toDouble).ToArray(); }
            set { setKw("COEFFS_LINEAR", value?.Select(numText).ToArray()); }
        }

        [Category("Conversion")]
        public string CompuTabRef
        {
            get { return getKwIdent("COMPU_TAB_REF"); }
            set { setKwIdent("COMPU_TAB_REF", value); }
        }

        /// <summary>
        /// The formula of a FORM conversion.
        /// </summary>
        [Category("Conversion")]
        public string Formula
        {
            get
            {
                A2LNODE formula = getFormulaNode();
                // The formula text is the FORMULA child's first token; toRaw looks for the token
                // after FORMULA_INV in the same child.
                return formula == null ? null : unquote(formula.Tokens.FirstOrDefault());
            }
        }

        [Browsable(false)]
        public A2LCOMPU_TAB_BASE RefCompuTab
        {
            get
            {
                string name = CompuTabRef;
                A2LPROJECT project = Project;
                if (name == null || project == null)
                    return null;
                A2LCOMPU_TAB tab;
                A2LCOMPU_VTAB vtab;
                A2LCOMPU_VTAB_RANGE vtabRange;
                // Lookup order is numeric table, verbal table, then range table, so a name found
                // in more than one dictionary resolves to the first.
                if (project.CompTabDict.TryGetValue(name, out tab))
                    return tab;
                if (project.CompVTabDict.TryGetValue(name, out vtab))
                    return vtab;
                if (project.CompVTabRangeDict.TryGetValue(name, out vtabRange))
                    return vtabRange;
                return null;
            }
        }

        private A2LNODE getFormulaNode()
        {
            // Childs may be null, which yields null here and null from Formula.
            return Childs?.FirstOrDefault(c => c.Type == A2LType.FORMULA);
        }

        /// <summary>
        /// Decimal places of a format ("%8.3" gives 3, none gives 0).
        /// </summary>
        public static byte getDecimalCount(string format)
        {
            if (string.IsNullOrEmpty(format))
                return 0;
            // For "%8.3", group 2 is "3" and the result is 3; for "%8", group 2 is empty, TryParse
            // fails and the result is 0.
            Match match = FormatMatcher.Match(format);
            int digits;
            // Capped at 15 to match the largest digit count Math.Round accepts; "%.20" gives 15.
            return match.Success && int.TryParse(match.Groups[2].Value, out digits) ? (byte)Math.Min(digits, 15) : (byte)0;
        }

        /// <summary>
        /// Converts a raw value to its physical value, rounded to digits decimals.
        /// </summary>
        public double toPhysical(double raw, byte digits)
        {
            double value = toPhysical(raw);
            // NaN and infinities are returned without rounding.
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value;
            // Math.Round throws for more than 15 digits, hence the cap.
            return Math.Round(value, Math.Min((int)digits, 15));
        }

        /// <summary>
        /// Converts a raw value to its physical value (verbal tables keep the raw value).
        /// </summary>
        public double toPhysical(double raw)
        {
            double[] c;
            switch (ConversionType)
            {
                case CONVERSION_TYPE.LINEAR:
                    c = CoeffsLinear;
                    // For a = 0.5, b = 10 and raw 100 the result is 60; with no coefficients or a
                    // count other than 2, raw is returned.
                    return c != null && c.Length == 2 ? c[0] * raw + c[1] : raw;
                case CONVERSION_TYPE.RAT_FUNC:
                    c = Coeffs;
                    // Exactly six coefficients are required; with any other count, raw is
                    // returned.
                    return c != null && c.Length == 6 ? ratFuncToPhysical(c, raw) : raw;
                case CONVERSION_TYPE.FORM:
                    IEvaluator eval = getEvaluator();
                    return eval != null ? eval.eval(raw) : raw;
                case CONVERSION_TYPE.TAB_INTP:
                case CONVERSION_TYPE.TAB_NOINTP:
                    A2LCOMPU_TAB tab = RefCompuTab as A2LCOMPU_TAB;
                    // Only numeric tables convert here; a verbal table fails the cast and raw is
                    // returned.
                    return tab != null ? tab.toPhysical(raw) : raw;
            }
            // IDENTICAL and any type not handled above return raw.
            return raw;
        }

        /// <summary>
        /// Converts a physical value back to its raw value.
        /// </summary>
        public double toRaw(double phys)
        {
            double[] c;
            switch (ConversionType)
            {
                case CONVERSION_TYPE.LINEAR:
                    c = CoeffsLinear;
                    // Inverse of the linear form: with a = 0.5, b = 10, phys 60 gives (60 - 10) /
                    // 0.5 = 100; a = 0 returns phys.
                    return c != null && c.Length == 2 && c[0] != 0 ? (phys - c[1]) / c[0] : phys;
                case CONVERSION_TYPE.RAT_FUNC:
                    c = Coeffs;
                    if (c == null || c.Length != 6)
                        return phys;
                    // Evaluates the rational function directly with phys as input; coefficients
                    // 0,1,0,0,0,1 give raw = phys. A zero denominator gives NaN.
                    double den = c[3] * phys * phys + c[4] * phys + c[5];
                    return den == 0 ? double.NaN : (c[0] * phys * phys + c[1] * phys + c[2]) / den;
                case CONVERSION_TYPE.FORM:
                    A2LNODE formula = getFormulaNode();
                    // Takes the single token after FORMULA_INV; a new evaluator is built on each
                    // call, not cached.
                    List<string> inv = formula?.Tokens.SkipWhile(t => t != "FORMULA_INV").Skip(1).Take(1).ToList();
                    if (inv != null && inv.Count == 1)
                        return new FormulaEvaluator(unquote(inv[0])).eval(phys);
                    // With no inverse formula, phys is returned as it is.
                    return phys;
                case CONVERSION_TYPE.TAB_INTP:
                case CONVERSION_TYPE.TAB_NOINTP:
                    A2LCOMPU_TAB tab = RefCompuTab as A2LCOMPU_TAB;
                    return tab != null ? tab.toRaw(phys) : phys;
            }
            return phys;
        }

        /// <summary>
        /// RAT_FUNC gives raw = (a*p^2 + b*p + c) / (d*p^2 + e*p + f); this solves it for p.
        /// </summary>
        private static double ratFuncToPhysical(double[] c, double raw)
        {
            // Rearranges raw * (d p² + e p + f) = a p² + b p + c into qa p² + qb p + qc = 0. With
            // coefficients 0,1,0,0,0,1 and raw 5: qa = 0, qb = 1, qc = -5.
            double qa = c[0] - c[3] * raw, qb = c[1] - c[4] * raw, qc = c[2] - c[5] * raw;
            if (qa == 0)
                return qb == 0 ? double.NaN : -qc / qb;
            double disc = qb * qb - 4 * qa * qc;
            // No real root, so NaN.
            if (disc < 0)
                return double.NaN;
            // Only the root with +√ is returned: for raw = p² (a = 1, f = 1, others 0) and raw 4,
            // disc = 16 gives 2, never -2.
            return (-qb + Math.Sqrt(disc)) / (2 * qa);
        }

        private IEvaluator getEvaluator()
        {
            string text = Formula;
            if (text == null)
                return null;
            // Comparing the text makes an edited FORMULA child take effect on the next call.
            if (mFormula == null || mFormulaText != text)
            {
                mFormula = new FormulaEvaluator(text);
                mFormulaText = text;
            }
            return mFormula;
        }

        internal override bool refersTo(string name, A2LNODE target)
        {
            // True for a table named by COMPU_TAB_REF or STATUS_STRING_REF, or for a unit named by
            // REF_UNIT.
            return (target is A2LCOMPU_TAB_BASE && CompuTabRef == name)
                || (target is A2LUNIT && getKwIdent("REF_UNIT") == name)
                || (target is A2LCOMPU_TAB_BASE && getKwIdent("STATUS_STRING_REF") == name);
        }
    }

    /// <summary>
    /// Base of the conversion tables.
    /// </summary>
    public abstract partial class A2LCOMPU_TAB_BASE : A2LNAMEDNODE
    {
        protected A2LCOMPU_TAB_BASE(A2LType type, string defaultTokens) : base(type, defaultTokens) { }
        protected A2LCOMPU_TAB_BASE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        /// <summary>
        /// Position of the entry count; the entries follow it.
        /// </summary>
        internal abstract int CountIndex { get; }
        /// <summary>
        /// Tokens per entry: 2 (raw, value or text) for the two tables, 3 (min, max, text) for the
        /// range table.
        /// </summary>
        internal abstract int EntryLength { get; }

        /// <summary>
        /// Declared token count. A COMPU_TAB with count 2 gives 3 + 1 + 2 * 2 = 8, so its entries
        /// are tokens 4 to 7.
        /// </summary>
        internal override int FixedCount => CountIndex + 1 + EntryLength * (int)toLong(getPar(CountIndex));

        protected List<string> getEntries()
        {
            int start = CountIndex + 1;
            // Clamping to mTokens.Count covers a declared count larger than the tokens present;
            // GetRange returns a copy, so editing the result leaves the tokens unchanged.
            int count = Math.Min(FixedCount, mTokens.Count) - start;
            return count > 0 ? mTokens.GetRange(start, count) : new List<string>();
        }

        protected void setEntries(List<string> entries)
        {
            int start = CountIndex + 1;
            // The old entries are removed before the count is rewritten, because FixedCount is
            // computed from the old count.
            int old = Math.Min(FixedCount, mTokens.Count) - start;
            if (old > 0)
                mTokens.RemoveRange(start, old);
            // The count becomes entries.Count / EntryLength; six range tokens give 2.
            setPar(CountIndex, (entries.Count / EntryLength).ToString(CultureInfo.InvariantCulture));
            mTokens.InsertRange(start, entries);
        }

        [Category("Conversion")]
        public string DefaultValue
        {
            get { return getKwStr("DEFAULT_VALUE"); }
            set { setKwStr("DEFAULT_VALUE", value); }
        }
    }

    /// <summary>
    /// Numeric table, with or without interpolation.
    /// </summary>
    public partial class A2LCOMPU_TAB : A2LCOMPU_TAB_BASE
    {
        public A2LCOMPU_TAB() : base(A2LType.COMPU_TAB, "NewCompuTab \"\" TAB_NOINTP 0") { }
        public A2LCOMPU_TAB(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int CountIndex => 3;
        internal override int EntryLength => 2;

        [Category("Conversion")]
        public CONVERSION_TYPE ConversionType
        {
            get { return getParEnum(2, CONVERSION_TYPE.TAB_NOINTP); }
            set { setPar(2, value.ToString()); }
        }

        /// <summary>
        /// Raw value to physical value.
        /// </summary>
        [Browsable(false)]
        public SortedList<float, double> Values
        {
            get
            {
                // Keys are cast to float; a later entry with an equal float key overwrites an
                // earlier one, and an unpaired last token is ignored.
                var values = new SortedList<float, double>();
                List<string> entries = getEntries();
                for (int i = 0; i + 1 < entries.Count; i += 2)
                    values[(float)toDouble(entries[i])] = toDouble(entries[i + 1]);
                return values;
            }
            set
            {
                var entries = new List<string>();
                foreach (KeyValuePair<float, double> pair in value)
                {
                    entries.Add(numText(pair.Key));
                    entries.Add(numText(pair.Value));
                }
                setEntries(entries);
            }
        }

        /// <summary>
        /// DEFAULT_VALUE_NUMERIC; NaN if not given.
        /// </summary>
        [Category("Conversion")]
        public double DefaultValueNumeric
        {
            // NaN stands for absent; setting NaN passes null instead of a number.
            get { return getKwDouble("DEFAULT_VALUE_NUMERIC", double.NaN); }
            set { setKw("DEFAULT_VALUE_NUMERIC", double.IsNaN(value) ? null : new[] { numText(value) }); }
        }

        /// <summary>
        /// Table lookup: interpolated between points (TAB_INTP, clamped at the ends), or the
        /// exact point (TAB_NOINTP; otherwise the default value, else the nearest lower point).
        /// </summary>
        public double toPhysical(double raw)
        {
            // Values is rebuilt from the tokens on each call.
            SortedList<float, double> values = Values;
            if (values.Count == 0)
                return double.IsNaN(DefaultValueNumeric) ? raw : DefaultValueNumeric;
            IList<float> keys = values.Keys;
            // -1 when raw lies below the first key.
            int idx = lowerIndex(keys, raw);
            if (ConversionType == CONVERSION_TYPE.TAB_INTP)
            {
                // Worked case: keys 0 and 10 with values 0 and 100. Raw 2.5 gives idx 0 and 0 +
                // 100 * 2.5 / 10 = 25; raw -1 gives 0; raw 20 gives 100.
                if (idx < 0)
                    return values.Values[0];
                if (idx >= keys.Count - 1)
                    return values.Values[keys.Count - 1];
                double x0 = keys[idx], x1 = keys[idx + 1], y0 = values.Values[idx], y1 = values.Values[idx + 1];
                return y0 + (y1 - y0) * (raw - x0) / (x1 - x0);
            }
            // Compared as float because the keys are floats.
            if (idx >= 0 && keys[idx] == (float)raw)
                return values.Values[idx];
            // An inexact TAB_NOINTP lookup gives the numeric default first. Without one it gives
            // the nearest lower point, or the first point below the table: keys 0 and 10 with raw
            // 5 give the value at 0.
            if (!double.IsNaN(DefaultValueNumeric))
                return DefaultValueNumeric;
            return values.Values[Math.Max(idx, 0)];
        }

        /// <summary>
        /// Physical text to raw value (inverse lookup, interpolated for TAB_INTP).
        /// </summary>
        public double toRaw(string physical)
        {
            // The text is parsed to a number and looked up as a physical value.
            return toRaw(Extensions.parse2DoubleVal(physical));
        }

        public double toRaw(double phys)
        {
            SortedList<float, double> values = Values;
            if (values.Count == 0)
                return phys;
            // Scans in key order, and an exact value match returns its key. For TAB_INTP, a
            // negative product means phys lies strictly between two neighbouring values, rising or
            // falling: values 0 and 100 at keys 0 and 10 with phys 25 give 2.5. The first matching
            // segment wins.
            for (int i = 0; i < values.Count; i++)
            {
                if (values.Values[i] == phys)
                    return values.Keys[i];
                if (ConversionType == CONVERSION_TYPE.TAB_INTP && i + 1 < values.Count)
                {
                    double y0 = values.Values[i], y1 = values.Values[i + 1];
                    if ((phys - y0) * (phys - y1) < 0)
                        return values.Keys[i] + (values.Keys[i + 1] - values.Keys[i]) * (phys - y0) / (y1 - y0);
                }
            }
            // The nearest point otherwise.
            int best = 0;
            for (int i = 1; i < values.Count; i++)
            {
                if (Math.Abs(values.Values[i] - phys) < Math.Abs(values.Values[best] - phys))
                    best = i;
            }
            return values.Keys[best];
        }

        private static int lowerIndex(IList<float> keys, double value)
        {
            // The keys are sorted, so the loop stops at the first key above value. Keys 0, 10, 20
            // with value 15 give 1.
            int idx = -1;
            for (int i = 0; i < keys.Count && keys[i] <= value; i++)
                idx = i;
            return idx;
        }
    }

    /// <summary>
    /// Verbal table: raw value to text.
    /// </summary>
    public partial class A2LCOMPU_VTAB : A2LCOMPU_TAB_BASE
    {
        public A2LCOMPU_VTAB() : base(A2LType.COMPU_VTAB, "NewCompuVTab \"\" TAB_VERB 0") { }
        public A2LCOMPU_VTAB(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int CountIndex => 3;
        internal override int EntryLength => 2;

        [Browsable(false)]
        public SortedList<long, string> Verbs
        {
            get
            {
                // Keys are parsed as doubles and truncated to long; equal keys overwrite.
                var verbs = new SortedList<long, string>();
                List<string> entries = getEntries();
                for (int i = 0; i + 1 < entries.Count; i += 2)
                    verbs[(long)toDouble(entries[i])] = unquote(entries[i + 1]);
                return verbs;
            }
            set
            {
                var entries = new List<string>();
                foreach (KeyValuePair<long, string> pair in value)
                {
                    entries.Add(pair.Key.ToString(CultureInfo.InvariantCulture));
                    entries.Add(quote(pair.Value));
                }
                setEntries(entries);
            }
        }

        /// <summary>
        /// The text of a raw value; the default value (or the number) if there is none.
        /// </summary>
        public string toPhysical(double raw)
        {
            string text;
            // Raw is rounded to even before lookup, so 2.5 looks up 2 and 3.5 looks up 4.
            if (Verbs.TryGetValue((long)Math.Round(raw), out text))
                return text;
            // With no matching text, DEFAULT_VALUE is returned, else raw as invariant text.
            return DefaultValue ?? raw.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The raw value of a text (a number is taken as it is); NaN if unknown.
        /// </summary>
        public double toRaw(string physical)
        {
            // The first exact, case-sensitive text match in key order gives its key; otherwise
            // numeric text is parsed, else the result is NaN.
            foreach (KeyValuePair<long, string> pair in Verbs)
            {
                if (pair.Value == physical)
                    return pair.Key;
            }
            double value;
            return Extensions.tryParse2DoubleVal(physical, out value) ? value : double.NaN;
        }
    }

    /// <summary>
    /// Verbal range table: raw value ranges to text.
    /// </summary>
    public partial class A2LCOMPU_VTAB_RANGE : A2LCOMPU_TAB_BASE
    {
        /// <summary>
        /// Has no conversion type parameter, so the count sits at index 2.
        /// </summary>
        public A2LCOMPU_VTAB_RANGE() : base(A2LType.COMPU_VTAB_RANGE, "NewCompuVTabRange \"\" 0") { }
        public A2LCOMPU_VTAB_RANGE(A2LNODE src, A2LNODE parent) : base(src, parent) { }

        internal override int CountIndex => 2;
        internal override int EntryLength => 3;

        /// <summary>
        /// Text to the raw ranges that give it.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, List<sRange>> Verbs
        {
            get
            {
                var verbs = new Dictionary<string, List<sRange>>();
                List<string> entries = getEntries();
                // Each triple is min, max, text; ranges are grouped by text and keep their token
                // order within a text.
                for (int i = 0; i + 2 < entries.Count; i += 3)
                {
                    string text = unquote(entries[i + 2]);
                    List<sRange> ranges;
                    if (!verbs.TryGetValue(text, out ranges))
                        verbs[text] = ranges = new List<sRange>();
                    ranges.Add(new sRange { Min = toDouble(entries[i]), Max = toDouble(entries[i + 1]) });
                }
                return verbs;
            }
            set
            {
                var entries = new List<string>();
                // Writing back puts each text's ranges together, so the token order may differ
                // from the order read.
                foreach (KeyValuePair<string, List<sRange>> pair in value)
                {
                    foreach (sRange range in pair.Value)
                    {
                        entries.Add(numText(range.Min));
                        entries.Add(numText(range.Max));
                        entries.Add(quote(pair.Key));
                    }
                }
                setEntries(entries);
            }
        }

        public string toPhysical(double raw)
        {
            foreach (KeyValuePair<string, List<sRange>> pair in Verbs)
            {
                // Both bounds are inclusive: a range 0..10 matches raw 10.
                if (pair.Value.Any(r => raw >= r.Min && raw <= r.Max))
                    return pair.Key;
            }
            return DefaultValue ?? raw.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The lower end of the first range of a text (a number is taken as it is); NaN if unknown.
        /// </summary>
        public double toRaw(string physical)
        {
            List<sRange> ranges;
            // Null is turned into an empty string because a Dictionary throws on a null key; a
            // known text gives the Min of its first range.
            if (Verbs.TryGetValue(physical ?? string.Empty, out ranges) && ranges.Count > 0)
                return ranges[0].Min;
            double value;
            // Otherwise numeric text is parsed; unknown text gives NaN.
            return Extensions.tryParse2DoubleVal(physical, out value) ? value : double.NaN;
        }
    }
}
