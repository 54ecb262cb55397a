/*
 * Exports characteristic values to a DCM text file and imports them back. save writes comment
 * lines, the format line, an optional FUNKTIONEN block and one block a value through writeValue,
 * which splits long number rows with writeLines; the text is built in memory and written at once.
 * open reads line by line as a small state machine: a keyword line opens a block, WERT, ST/X, ST/Y
 * and TEXT lines fill shared lists, and END hands them to addValue, which checks map sizes and
 * reorders map values before adding them to a DataConservation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// DCM calibration file (KONSERVIERUNG_FORMAT 2.0): FESTWERT, FESTWERTEBLOCK, TEXTSTRING,
    /// KENNLINIE/FESTKENNLINIE/GRUPPENKENNLINIE and KENNFELD/FESTKENNFELD/GRUPPENKENNFELD with
    /// physical values; comments start with '*'.
    /// </summary>
    public static class DCMFile
    {
        /// <summary>
        /// writeLines breaks rows after this many numbers: 14 values become lines of 6, 6 and 2.
        /// </summary>
        const int ValuesPerLine = 6;

        /// <summary>
        /// Writes the physical values of characteristics (those dataFile holds data for; cuboids
        /// have no DCM form) to path, with description as a comment, and with exportFunctions
        /// the FUNKTIONEN block and each value's function. Returns the bytes written.
        /// </summary>
        public static int save(IDataFile dataFile, A2LMODULE module, string path, string description, IEnumerable<A2LCHARACTERISTIC> characteristics,
            bool exportFunctions, EventHandler<ProgressArgs> progress, bool exportDescriptions)
        {
            var sb = new StringBuilder();
            // Each nonblank description line becomes a '*' comment, which open skips.
            foreach (string line in (description ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                sb.AppendLine("* " + line);
            sb.AppendLine("* " + Path.GetFileName(dataFile.SourceFilename));
            sb.AppendLine();
            sb.AppendLine("KONSERVIERUNG_FORMAT 2.0");
            sb.AppendLine();
            // Cuboids are dropped here, as this DCM form has no block for them.
            List<CharacteristicValue> values = DataConservation.getValues(dataFile, characteristics, progress)
                .Where(v => v.Characteristic.CharType != CHAR_TYPE.CUBOID && v.Characteristic.CharType != CHAR_TYPE.CUBE_4 && v.Characteristic.CharType != CHAR_TYPE.CUBE_5).ToList();
            if (exportFunctions)
            {
                // Distinct lists each function once, in order of first use; values without a
                // default function add none, and no FUNKTIONEN block is written when none is left.
                var functions = values.Select(v => v.Characteristic.getDefCharacteristicFunction()).Where(f => f != null).Distinct().ToList();
                if (functions.Count > 0)
                {
                    sb.AppendLine("FUNKTIONEN");
                    foreach (A2LFUNCTION function in functions)
                        sb.AppendFormat("   FKT {0} \"{1}\" \"{2}\"", function.Name, function.Version, function.Description).AppendLine();
                    sb.AppendLine("END");
                    sb.AppendLine();
                }
            }
            foreach (CharacteristicValue value in values)
                writeValue(sb, value, exportFunctions, exportDescriptions);
            // Encoded with Encoding.Default, the same encoding open reads with; the return value
            // is the byte count, not the character count.
            byte[] bytes = Encoding.Default.GetBytes(sb.ToString());
            File.WriteAllBytes(path, bytes);
            return bytes.Length;
        }

        static void writeValue(StringBuilder sb, CharacteristicValue value, bool exportFunctions, bool exportDescriptions)
        {
            A2LCHARACTERISTIC c = value.Characteristic;
            double[] values = value.getValues();
            string keyword;
            string dims = string.Empty;
            switch (c.CharType)
            {
                case CHAR_TYPE.VALUE: keyword = "FESTWERT"; break;
                case CHAR_TYPE.ASCII: keyword = "TEXTSTRING"; break;
                // FESTWERTEBLOCK carries its value count after the name; curves and maps carry
                // their axis point counts.
                case CHAR_TYPE.VAL_BLK: keyword = "FESTWERTEBLOCK"; dims = " " + values.Length; break;
                case CHAR_TYPE.CURVE:
                    keyword = axisPrefix(c, 0) + "KENNLINIE";
                    dims = " " + value.Axes[0].Length;
                    break;
                default:
                    // A map keeps a prefix only when both axes share it: a FIX_AXIS x with a
                    // COM_AXIS y gives plain KENNFELD.
                    keyword = (axisPrefix(c, 0) == axisPrefix(c, 1) ? axisPrefix(c, 0) : string.Empty) + "KENNFELD";
                    dims = " " + value.Axes[0].Length + " " + value.Axes[1].Length;
                    break;
            }
            sb.Append(keyword).Append(' ').Append(c.Name).AppendLine(dims);
            // A non-empty description is always written; with exportDescriptions a missing one
            // gives an empty LANGNAME, since a null format argument prints as nothing.
            if (exportDescriptions || !string.IsNullOrEmpty(c.Description))
                sb.AppendFormat("   LANGNAME \"{0}\"", c.Description).AppendLine();
            A2LFUNCTION function = exportFunctions ? c.getDefCharacteristicFunction() : null;
            if (function != null)
                sb.Append("   FUNKTION ").AppendLine(function.Name);
            List<A2LAXIS_DESCR> axes = c.getNodeList<A2LAXIS_DESCR>();
            // Only the first two axes get a unit line, X then Y; a missing axis description or
            // unit leaves the quotes empty.
            for (int k = 0; value.Axes != null && k < value.Axes.Length && k < 2; ++k)
                sb.AppendFormat("   EINHEIT_{0} \"{1}\"", k == 0 ? "X" : "Y", axes.Count > k ? axes[k].RefCompuMethod?.Unit : string.Empty).AppendLine();
            sb.AppendFormat("   EINHEIT_W \"{0}\"", c.Unit).AppendLine();
            switch (c.CharType)
            {
                case CHAR_TYPE.VALUE:
                    // A VALUE with a verbal text is written as TEXT, which open passes back as the
                    // text of the value.
                    string verb = DataConservation.getVerb(c, values[0]);
                    if (verb != null)
                        sb.AppendFormat("   TEXT \"{0}\"", verb).AppendLine();
                    else
                        sb.Append("   WERT ").AppendLine(DataConservation.format(values[0]));
                    break;
                case CHAR_TYPE.ASCII:
                    sb.AppendFormat("   TEXT \"{0}\"", value.Value).AppendLine();
                    break;
                case CHAR_TYPE.VAL_BLK:
                    writeLines(sb, "WERT", values);
                    break;
                case CHAR_TYPE.CURVE:
                    writeLines(sb, "ST/X", value.Axes[0]);
                    writeLines(sb, "WERT", values);
                    break;
                default:
                    int nx = value.Axes[0].Length, ny = value.Axes[1].Length;
                    writeLines(sb, "ST/X", value.Axes[0]);
                    // Maps are written y by y: nx=3, ny=2 writes ST/X, then for y=0 the values at
                    // flat indices 0, 2, 4 and for y=1 those at 1, 3, 5, each row after its ST/Y
                    // point.
                    for (int y = 0; y < ny; ++y)
                    {
                        sb.Append("   ST/Y ").AppendLine(DataConservation.format(value.Axes[1][y]));
                        writeLines(sb, "WERT", Enumerable.Range(0, nx).Select(x => values[x * ny + y]).ToArray());
                    }
                    break;
            }
            // Every block ends with END and a blank line; open closes a block only on END.
            sb.AppendLine("END");
            sb.AppendLine();
        }

        /// <summary>FEST (fixed axis), GRUPPEN (common axis) or nothing (standard axis).</summary>
        static string axisPrefix(A2LCHARACTERISTIC c, int axis)
        {
            List<A2LAXIS_DESCR> axes = c.getNodeList<A2LAXIS_DESCR>();
            if (axis >= axes.Count)
                return string.Empty;
            switch (axes[axis].AxisType)
            {
                case AXIS_TYPE.FIX_AXIS: return "FEST";
                // COM_AXIS and RES_AXIS both give GRUPPEN; every other axis type falls through to
                // no prefix.
                case AXIS_TYPE.COM_AXIS:
                case AXIS_TYPE.RES_AXIS: return "GRUPPEN";
            }
            return string.Empty;
        }

        static void writeLines(StringBuilder sb, string keyword, double[] values)
        {
            for (int i = 0; i < values.Length; i += ValuesPerLine)
                sb.Append("   ").Append(keyword).Append(' ')
                  .AppendLine(string.Join(" ", values.Skip(i).Take(ValuesPerLine).Select(DataConservation.format)));
        }

        /// <summary>
        /// Reads the values of a DCM file for the characteristics of module.
        /// </summary>
        public static DataConservation open(string path, A2LMODULE module)
        {
            var result = new DataConservation(module);
            // keyword is null outside a block; the block's name, text and three lists are shared
            // across lines and cleared when a new value block starts.
            string keyword = null, name = null, text = null;
            var values = new List<double>();
            var xAxis = new List<double>();
            var yAxis = new List<double>();
            foreach (string rawLine in File.ReadAllLines(path, Encoding.Default))
            {
                string line = rawLine.Trim();
                // Blank lines and lines starting with '*', '!' or '.' are skipped both inside and
                // outside blocks.
                if (line.Length == 0 || line[0] == '*' || line[0] == '!' || line[0] == '.')
                    continue;
                // Quoted items lose their quotes, so a quoted text with blanks stays one item.
                string[] items = split(line);
                string first = items[0];
                if (keyword == null)
                {
                    // A block starts only with a known value keyword followed by a name; dimension
                    // numbers after the name are ignored, and sizes come from the counts read.
                    if (items.Length >= 2 && typeOf(first) != null)
                    {
                        keyword = first;
                        name = items[1];
                        text = null;
                        values.Clear();
                        xAxis.Clear();
                        yAxis.Clear();
                    }
                    else if (first == "FUNKTIONEN" || first == "VARIANTENKODIERUNG" || first == "MODULKOPF")
                        keyword = first;
                    // Other lines outside a block are ignored; FUNKTIONEN, VARIANTENKODIERUNG and
                    // MODULKOPF set keyword, so their contents are passed over until END.
                    continue;
                }
                // Inside a block only END, WERT, ST/X, ST/Y and TEXT are read; LANGNAME, unit and
                // FUNKTION lines fall through.
                switch (first)
                {
                    case "END":
                        // For the non-value blocks typeOf gives null, so END only closes them;
                        // resetting keyword lets the next line open a new block.
                        CHAR_TYPE? type = typeOf(keyword);
                        if (type.HasValue)
                            addValue(result, name, type.Value, values, xAxis, yAxis, text);
                        keyword = null;
                        break;
                    case "WERT":
                        // Values accumulate over as many WERT lines as the block has, in file
                        // order.
                        values.AddRange(items.Skip(1).Select(DataConservation.parse));
                        break;
                    case "ST/X":
                        xAxis.AddRange(items.Skip(1).Select(DataConservation.parse));
                        break;
                    case "ST/Y":
                        yAxis.AddRange(items.Skip(1).Select(DataConservation.parse));
                        break;
                    case "TEXT":
                        text = items.Length > 1 ? items[1] : string.Empty;
                        break;
                }
            }
            return result;
        }

        static void addValue(DataConservation result, string name, CHAR_TYPE type, List<double> values, List<double> xAxis, List<double> yAxis, string text)
        {
            switch (type)
            {
                case CHAR_TYPE.CURVE:
                    result.add(name, type, new[] { xAxis.Count }, values.ToArray(), new[] { xAxis.ToArray() });
                    break;
                case CHAR_TYPE.MAP:
                    // the file holds the values y by y; the value x by x
                    int nx = xAxis.Count, ny = yAxis.Count;
                    // Example: 3 ST/X and 2 ST/Y points need exactly 6 WERT values, else the map
                    // is skipped as a size mismatch.
                    if (values.Count != nx * ny)
                    {
                        result.SkippedValues.Add(Tuple.Create(name, SkipReason.SizeMismatch));
                        return;
                    }
                    var flat = new double[nx * ny];
                    // values[y * nx + x] moves to flat[x * ny + y]: with nx=3, ny=2, file index 5
                    // (x=2, y=1) goes to flat index 5 and file index 3 (x=0, y=1) to flat index 1.
                    for (int y = 0; y < ny; ++y)
                        for (int x = 0; x < nx; ++x)
                            flat[x * ny + y] = values[y * nx + x];
                    result.add(name, type, new[] { nx, ny }, flat, new[] { xAxis.ToArray(), yAxis.ToArray() });
                    break;
                default:
                    // VALUE, ASCII and VAL_BLK pass no axes; text carries a TEXTSTRING or the TEXT
                    // of a FESTWERT.
                    result.add(name, type, null, values.ToArray(), null, text);
                    break;
            }
        }

        /// <summary>
        /// Each FEST and GRUPPEN variant maps to the plain curve or map type, so the axis kind is
        /// not read back.
        /// </summary>
        static CHAR_TYPE? typeOf(string keyword)
        {
            switch (keyword)
            {
                case "FESTWERT": return CHAR_TYPE.VALUE;
                case "TEXTSTRING": return CHAR_TYPE.ASCII;
                case "FESTWERTEBLOCK": return CHAR_TYPE.VAL_BLK;
                case "KENNLINIE":
                case "FESTKENNLINIE":
                case "GRUPPENKENNLINIE": return CHAR_TYPE.CURVE;
                case "KENNFELD":
                case "FESTKENNFELD":
                case "GRUPPENKENNFELD": return CHAR_TYPE.MAP;
            }
            return null;
        }

        /// <summary>Splits a line at blanks, keeping "quoted text" as one item (without quotes).</summary>
        static string[] split(string line)
        {
            var items = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    ++i;
                    continue;
                }
                int start;
                // Example: LANGNAME "Idle speed" splits into LANGNAME and Idle speed; an unclosed
                // quote takes the rest of the line, and a quote inside a word stays part of it.
                if (line[i] == '"')
                {
                    start = ++i;
                    while (i < line.Length && line[i] != '"')
                        ++i;
                    items.Add(line.Substring(start, i - start));
                    ++i;
                    continue;
                }
                start = i;
                while (i < line.Length && !char.IsWhiteSpace(line[i]))
                    ++i;
                items.Add(line.Substring(start, i - start));
            }
            return items.ToArray();
        }
    }
}
