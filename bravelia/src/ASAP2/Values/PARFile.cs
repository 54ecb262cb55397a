using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// Parameter file (.par): a header line naming the A2L file and module, comment lines
    /// starting with ';', and one line a value: "name [unit] values", a text in quotes. Arrays,
    /// curves and maps list their values (a map x by x, see CharacteristicValue); the axes stay
    /// those of the data file.
    /// </summary>
    public static class PARFile
    {
        const string Header = "PAR:";

        public enum ParType
        {
            /// <summary>Values written from a data file.</summary>
            Export,
        }

        /// <summary>
        /// Writes the physical values of characteristics (those dataFile holds data for) to path,
        /// with description and the non-empty texts author, project, ecu and comment as comment
        /// lines. Returns the bytes written.
        /// </summary>
        public static int save(string a2lFileName, IDataFile dataFile, A2LMODULE module, string path, string description, IEnumerable<A2LCHARACTERISTIC> characteristics,
            EventHandler<ProgressArgs> progress, ParType type, bool withUnits, bool rawValues, string author, string project, string ecu, string comment)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0} {1} {2}", Header, Path.GetFileName(a2lFileName), module.Name).AppendLine();
            foreach (string line in new[] { description, author, project, ecu, comment, Path.GetFileName(dataFile.SourceFilename) }
                         .Where(t => !string.IsNullOrEmpty(t)).SelectMany(t => t.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)))
                sb.Append("; ").AppendLine(line);
            var format = rawValues ? ValueObjectFormat.Raw : ValueObjectFormat.Physical;
            foreach (A2LCHARACTERISTIC c in characteristics)
            {
                var value = CharacteristicValue.createValue(dataFile, c, format) as CharacteristicValue;
                if (value == null)
                    continue;
                sb.Append(c.Name);
                if (withUnits)
                    sb.AppendFormat(" [{0}]", c.Unit);
                if (c.CharType == CHAR_TYPE.ASCII)
                    sb.AppendFormat(" \"{0}\"", value.Value).AppendLine();
                else
                    sb.Append(' ').AppendLine(string.Join(" ", value.getValues().Select(DataConservation.format)));
            }
            byte[] bytes = Encoding.Default.GetBytes(sb.ToString());
            File.WriteAllBytes(path, bytes);
            return bytes.Length;
        }

        /// <summary>
        /// Reads the physical values of a parameter file for the characteristics of module.
        /// </summary>
        public static DataConservation open(string path, A2LMODULE module)
        {
            var result = new DataConservation(module);
            foreach (string rawLine in File.ReadAllLines(path, Encoding.Default))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line.StartsWith(Header, StringComparison.Ordinal))
                    continue;
                int blank = line.IndexOfAny(new[] { ' ', '\t' });
                if (blank < 0)
                    continue;
                string name = line.Substring(0, blank);
                string rest = line.Substring(blank).Trim();
                if (rest.StartsWith("["))
                {
                    int close = rest.IndexOf(']');
                    rest = close < 0 ? string.Empty : rest.Substring(close + 1).Trim();
                }
                A2LRECORD_LAYOUT_REF node = null;
                module.Project?.CharDict.TryGetValue(name, out node);
                var c = node as A2LCHARACTERISTIC;
                CHAR_TYPE type = c?.CharType ?? CHAR_TYPE.VALUE;
                if (rest.StartsWith("\""))
                {
                    result.add(name, type, null, new double[0], null, rest.Trim('"'));
                    continue;
                }
                double[] values;
                try
                {
                    values = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(DataConservation.parse).ToArray();
                }
                catch (FormatException)
                {
                    result.SkippedValues.Add(Tuple.Create(name, SkipReason.InvalidValue));
                    continue;
                }
                result.add(name, type, null, values, null);
            }
            return result;
        }
    }
}
