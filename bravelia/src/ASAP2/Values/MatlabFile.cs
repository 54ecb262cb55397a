/*
 * Turns calibration values into a MATLAB script and reads such a script back into a
 * DataConservation. save walks the values that DataConservation.getValues yields for the
 * characteristics and writes one assignment per scalar, text or array, and x, y and z fields for
 * curves and maps. open matches every line against one pattern, groups the right-hand sides by
 * name and field, and then decides each value's type from which fields are present. Both
 * directions use Encoding.Default and DataConservation's number format and parse, so a script
 * written by save reads back with the same text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// MATLAB script (.m) of calibration values: "name = 1.5;", "name = 'text';",
    /// "name = [1 2 3];"; curves and maps as structures with the axes x, y and the values z
    /// (a map's matrix has one row per y). Comments start with '%'.
    /// </summary>
    public static class MatlabFile
    {
        /// <summary>
        /// Group 1 is the name, which may contain dots and brackets and is matched lazily so that a
        /// trailing .x, .y or .z goes to group 3. Group 4 is the right side without the final ';',
        /// and a trailing '%' comment is dropped. Example: "m.z = [1 2; 3 4];" gives name "m",
        /// field "z" and "[1 2; 3 4]".
        /// </summary>
        static readonly Regex mAssignment = new Regex(@"^\s*([A-Za-z_][\w\.\[\]]*?)(\.(x|y|z))?\s*=\s*(.*?)\s*;\s*(%.*)?$", RegexOptions.Compiled);

        /// <summary>
        /// Writes the physical values of characteristics (those dataFile holds data for) to path,
        /// with description as a comment; exportFunctions and exportDescriptions add each value's
        /// function and description as a comment. Returns the bytes written.
        /// </summary>
        public static int save(IDataFile dataFile, A2LMODULE module, string path, string description, IEnumerable<A2LCHARACTERISTIC> characteristics,
            bool exportFunctions, bool exportDescriptions)
        {
            var sb = new StringBuilder();
            // Each line of a multi-line description becomes its own '%' comment line, and empty
            // lines are dropped.
            foreach (string line in (description ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                sb.AppendLine("% " + line);
            sb.AppendLine("% " + Path.GetFileName(dataFile.SourceFilename));
            foreach (CharacteristicValue value in DataConservation.getValues(dataFile, characteristics, null))
            {
                A2LCHARACTERISTIC c = value.Characteristic;
                string name = c.Name;
                var comments = new List<string>();
                if (exportDescriptions && !string.IsNullOrEmpty(c.Description))
                    comments.Add(c.Description);
                // The function comment is added only when exportFunctions is set and the
                // characteristic has a defining function, so comments can hold zero, one or two
                // entries.
                A2LFUNCTION function = exportFunctions ? c.getDefCharacteristicFunction() : null;
                if (function != null)
                    comments.Add(function.Name);
                if (comments.Count > 0)
                    sb.AppendLine("% " + string.Join(", ", comments));
                double[] values = value.getValues();
                switch (c.CharType)
                {
                    case CHAR_TYPE.VALUE:
                        sb.AppendFormat("{0} = {1};", name, DataConservation.format(values[0])).AppendLine();
                        break;
                    case CHAR_TYPE.ASCII:
                        // A quote inside the text is doubled as MATLAB requires, and open undoes
                        // this with Replace("''", "'").
                        sb.AppendFormat("{0} = '{1}';", name, ((string)value.Value).Replace("'", "''")).AppendLine();
                        break;
                    case CHAR_TYPE.VAL_BLK:
                        sb.AppendFormat("{0} = {1};", name, vector(values)).AppendLine();
                        break;
                    case CHAR_TYPE.CURVE:
                        sb.AppendFormat("{0}.x = {1};", name, vector(value.Axes[0])).AppendLine();
                        sb.AppendFormat("{0}.z = {1};", name, vector(values)).AppendLine();
                        break;
                    case CHAR_TYPE.MAP:
                        int nx = value.Axes[0].Length, ny = value.Axes[1].Length;
                        sb.AppendFormat("{0}.x = {1};", name, vector(value.Axes[0])).AppendLine();
                        sb.AppendFormat("{0}.y = {1};", name, vector(value.Axes[1])).AppendLine();
                        // The flat values are indexed [x * ny + y], while the matrix has one row
                        // per y. Example: with nx = 2 and ny = 3, row y = 0 is values[0] values[3]
                        // and row y = 1 is values[1] values[4].
                        sb.AppendFormat("{0}.z = [{1}];", name, string.Join("; ", Enumerable.Range(0, ny).Select(y =>
                            string.Join(" ", Enumerable.Range(0, nx).Select(x => DataConservation.format(values[x * ny + y])))))).AppendLine();
                        break;
                }
            }
            // The count returned is that of the encoded bytes, which can differ from the string
            // length.
            byte[] bytes = Encoding.Default.GetBytes(sb.ToString());
            File.WriteAllBytes(path, bytes);
            return bytes.Length;
        }

        /// <summary>
        /// Example: { 1, 2.5 } becomes "[1 2.5]", with each number formatted by
        /// DataConservation.format.
        /// </summary>
        static string vector(double[] values)
        {
            return "[" + string.Join(" ", values.Select(DataConservation.format)) + "]";
        }

        /// <summary>
        /// Reads the assignments of a MATLAB script written by save for the characteristics of
        /// module.
        /// </summary>
        public static DataConservation open(string path, A2LMODULE module)
        {
            var result = new DataConservation(module);
            // name -> field (empty for a plain assignment) -> right side
            var parts = new Dictionary<string, Dictionary<string, string>>();
            // A dictionary does not keep insertion order, so this list keeps the first appearance
            // of each name and results are added in script order.
            var order = new List<string>();
            foreach (string line in File.ReadAllLines(path, Encoding.Default))
            {
                Match m = mAssignment.Match(line);
                if (!m.Success)
                    continue;
                string name = m.Groups[1].Value;
                if (!parts.ContainsKey(name))
                {
                    parts[name] = new Dictionary<string, string>();
                    order.Add(name);
                }
                // A plain assignment has an empty group 3 and is stored under string.Empty. A
                // repeated name and field overwrites the earlier right side.
                parts[name][m.Groups[3].Value] = m.Groups[4].Value;
            }
            foreach (string name in order)
            {
                Dictionary<string, string> fields = parts[name];
                string plain;
                // A plain assignment takes precedence, and any x, y or z fields of the same name
                // are then ignored.
                if (fields.TryGetValue(string.Empty, out plain))
                {
                    if (plain.StartsWith("'"))
                        result.add(name, CHAR_TYPE.ASCII, null, new double[0], null, plain.Trim('\'').Replace("''", "'"));
                    else if (plain.StartsWith("["))
                        result.add(name, CHAR_TYPE.VAL_BLK, null, rows(plain).SelectMany(r => r).ToArray(), null);
                    else
                        result.add(name, CHAR_TYPE.VALUE, null, new[] { DataConservation.parse(plain) }, null);
                    continue;
                }
                string x, y, z;
                // A structure needs at least x and z. Without y it is read as a curve, and with y
                // as a map.
                if (!fields.TryGetValue("x", out x) || !fields.TryGetValue("z", out z))
                {
                    result.SkippedValues.Add(Tuple.Create(name, SkipReason.InvalidValue));
                    continue;
                }
                double[] xAxis = rows(x).SelectMany(r => r).ToArray();
                if (!fields.TryGetValue("y", out y))
                {
                    result.add(name, CHAR_TYPE.CURVE, new[] { xAxis.Length }, rows(z).SelectMany(r => r).ToArray(), new[] { xAxis });
                    continue;
                }
                double[] yAxis = rows(y).SelectMany(r => r).ToArray();
                List<double[]> matrix = rows(z);
                int nx = xAxis.Length, ny = yAxis.Length;
                // z must have exactly ny rows of nx values each, otherwise the transpose below
                // would index out of range.
                if (matrix.Count != ny || matrix.Any(r => r.Length != nx))
                {
                    result.SkippedValues.Add(Tuple.Create(name, SkipReason.SizeMismatch));
                    continue;
                }
                var flat = new double[nx * ny];
                for (int iy = 0; iy < ny; ++iy)
                    for (int ix = 0; ix < nx; ++ix)
                        flat[ix * ny + iy] = matrix[iy][ix];
                result.add(name, CHAR_TYPE.MAP, new[] { nx, ny }, flat, new[] { xAxis, yAxis });
            }
            return result;
        }

        /// <summary>The rows of a matrix "[1 2; 3 4]" (or one row of a vector or number).</summary>
        static List<double[]> rows(string text)
        {
            // Example: "[1 2; 3 4]" gives { 1, 2 } and { 3, 4 }, and "5" gives a single row { 5 }.
            // Spaces, commas and tabs all separate numbers.
            return text.Trim('[', ']', ' ').Split(';')
                       .Select(r => r.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(DataConservation.parse).ToArray())
                       .ToList();
        }
    }
}
