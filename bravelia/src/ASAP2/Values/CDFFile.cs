/*
 * Converts characteristic values between a data file and ASAM CDF 2.0 XML. save gathers values
 * through DataConservation.getValues, turns each into an SW-INSTANCE with instance, nests them in
 * an MSRSW document and writes it at once. open walks every SW-INSTANCE, parses its category,
 * values and axes, and either adds it to a DataConservation or records why it was skipped. Map
 * values are written flat with the first axis slowest and read back in that same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using bravelia.Helpers;

namespace bravelia.ASAP2.Values
{
    /// <summary>
    /// ASAM CDF 2.0 calibration data file (XML, root MSRSW): one SW-INSTANCE a value, with its
    /// CATEGORY, physical values (SW-VALUES-PHYS: V numbers, VT texts, VG groups of a map's
    /// columns) and axes (SW-AXIS-CONTS).
    /// </summary>
    public static class CDFFile
    {
        /// <summary>
        /// Writes the physical values of characteristics (those dataFile holds data for) to path;
        /// exportFunctions adds each value's function (SW-FEATURE-REF), exportDescriptions its
        /// description (LONG-NAME). Returns the bytes written.
        /// </summary>
        public static int save(string a2lFileName, IDataFile dataFile, A2LMODULE module, string path, string description, IEnumerable<A2LCHARACTERISTIC> characteristics,
            bool exportFunctions, bool exportDescriptions)
        {
            // Named after the data file; every SW-INSTANCE goes under it.
            var instances = new XElement("SW-INSTANCE-TREE",
                new XElement("SHORT-NAME", Path.GetFileNameWithoutExtension(dataFile.SourceFilename)),
                new XElement("CATEGORY", "NO_VCD"));
            // No progress handler is passed, so this export reports no progress.
            foreach (CharacteristicValue value in DataConservation.getValues(dataFile, characteristics, null))
                instances.Add(instance(value, exportFunctions, exportDescriptions));
            // The MSRSW root carries the output file name, the CDF20 category, description as
            // revision label (empty when null) and the module as SW-SYSTEM with the A2L file name
            // as its long name.
            var doc = new XDocument(new XDeclaration("1.0", "UTF-8", null),
                new XDocumentType("MSRSW", "-//ASAM//DTD CALIBRATION DATA FORMAT:V2.0.0:LAI:IAI:XML:CDF200.XSD//EN", "cdf_v2.0.0.sl.dtd", null),
                new XElement("MSRSW",
                    new XElement("SHORT-NAME", Path.GetFileNameWithoutExtension(path)),
                    new XElement("CATEGORY", "CDF20"),
                    new XElement("ADMIN-DATA", new XElement("DOC-REVISIONS", new XElement("DOC-REVISION",
                        new XElement("REVISION-LABEL", description ?? string.Empty)))),
                    new XElement("SW-SYSTEMS", new XElement("SW-SYSTEM",
                        new XElement("SHORT-NAME", module.Name),
                        new XElement("LONG-NAME", Path.GetFileName(a2lFileName)),
                        new XElement("SW-INSTANCE-SPEC", instances)))));
            using (var stream = new MemoryStream())
            {
                // The writer is disposed before the bytes are taken, so everything it buffered has
                // reached the stream; CloseOutput defaults to false, so the stream stays open and
                // its Length can still be read.
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
                    doc.Save(writer);
                File.WriteAllBytes(path, stream.ToArray());
                return (int)stream.Length;
            }
        }

        static XElement instance(CharacteristicValue value, bool exportFunctions, bool exportDescriptions)
        {
            A2LCHARACTERISTIC c = value.Characteristic;
            double[] values = value.getValues();
            var element = new XElement("SW-INSTANCE", new XElement("SHORT-NAME", c.Name));
            if (exportDescriptions)
                element.Add(new XElement("LONG-NAME", c.Description ?? string.Empty));
            element.Add(new XElement("CATEGORY", c.CharType.ToString()));
            // With exportFunctions false, or with no default function, SW-FEATURE-REF is left out.
            A2LFUNCTION function = exportFunctions ? c.getDefCharacteristicFunction() : null;
            if (function != null)
                element.Add(new XElement("SW-FEATURE-REF", function.Name));
            var phys = new XElement("SW-VALUES-PHYS");
            // Only a VALUE is looked up for a verbal text, so values[0] is read only for that
            // type; a non-null text replaces the number.
            string verb = c.CharType == CHAR_TYPE.VALUE ? DataConservation.getVerb(c, values[0]) : null;
            if (c.CharType == CHAR_TYPE.ASCII)
                phys.Add(new XElement("VT", (string)value.Value));
            else if (verb != null)
                phys.Add(new XElement("VT", verb));
            else if (value.Axes != null && value.Axes.Length > 1)
            {
                // one group for each point of the first axis, holding the values over the others
                int inner = values.Length / Math.Max(1, value.Axes[0].Length);
                // Example: a first axis of 3 points, a second of 4 and 12 values give inner 4, and
                // group i holds values 4i to 4i+3, one x with all its y, matching the x * ny + y
                // layout; Math.Max keeps an empty first axis from dividing by zero.
                for (int i = 0; i < value.Axes[0].Length; ++i)
                    phys.Add(new XElement("VG", values.Skip(i * inner).Take(inner).Select(v => new XElement("V", DataConservation.format(v)))));
            }
            else
                phys.Add(values.Select(v => new XElement("V", DataConservation.format(v))));
            element.Add(new XElement("SW-VALUE-CONT", new XElement("UNIT-DISPLAY-NAME", c.Unit ?? string.Empty), phys));
            if (value.Axes != null)
            {
                // Axis k takes its category and unit from the k-th AXIS_DESCR; axes beyond that
                // list fall back to STD_AXIS and an empty unit.
                List<A2LAXIS_DESCR> descrs = c.getNodeList<A2LAXIS_DESCR>();
                element.Add(new XElement("SW-AXIS-CONTS", value.Axes.Select((axis, k) => new XElement("SW-AXIS-CONT",
                    new XElement("CATEGORY", k < descrs.Count ? descrs[k].AxisType.ToString() : AXIS_TYPE.STD_AXIS.ToString()),
                    new XElement("UNIT-DISPLAY-NAME", k < descrs.Count ? descrs[k].RefCompuMethod?.Unit ?? string.Empty : string.Empty),
                    new XElement("SW-VALUES-PHYS", axis.Select(v => new XElement("V", DataConservation.format(v))))))));
            }
            return element;
        }

        /// <summary>
        /// Reads the SW-INSTANCEs of a CDF file for the characteristics of module.
        /// </summary>
        public static DataConservation open(string path, A2LMODULE module)
        {
            var result = new DataConservation(module);
            XDocument doc;
            // DtdProcessing.Ignore lets the DOCTYPE that save writes be read without processing
            // the referenced DTD, which the default Prohibit setting would reject.
            using (var reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
                doc = XDocument.Load(reader);
            foreach (XElement instance in doc.Descendants("SW-INSTANCE"))
            {
                string name = (string)instance.Element("SHORT-NAME");
                CHAR_TYPE type;
                // A missing or unknown CATEGORY fails the parse, and the instance is skipped as a
                // type mismatch.
                if (!Enum.TryParse((string)instance.Element("CATEGORY"), out type))
                {
                    result.SkippedValues.Add(Tuple.Create(name, SkipReason.TypeMismatch));
                    continue;
                }
                XElement phys = instance.Element("SW-VALUE-CONT")?.Element("SW-VALUES-PHYS");
                // The first VT anywhere under the physical values, or null; it carries the text of
                // an ASCII or verbal value.
                string text = (string)phys?.Descendants("VT").FirstOrDefault();
                double[] values;
                double[][] axes;
                try
                {
                    // Descendants flattens VG groups in document order, so map values come back
                    // first axis slowest; a FormatException from any value or axis point skips the
                    // whole instance.
                    values = phys?.Descendants("V").Select(v => DataConservation.parse(v.Value)).ToArray() ?? new double[0];
                    axes = instance.Element("SW-AXIS-CONTS")?.Elements("SW-AXIS-CONT")
                        .Select(a => a.Descendants("V").Select(v => DataConservation.parse(v.Value)).ToArray()).ToArray();
                }
                catch (FormatException)
                {
                    result.SkippedValues.Add(Tuple.Create(name, SkipReason.InvalidValue));
                    continue;
                }
                // The axis point counts must multiply to the value count: axes of 3 and 4 points
                // need 12 values. Without SW-AXIS-CONTS no check is made.
                if (axes != null && axes.Aggregate(1, (n, a) => n * a.Length) != values.Length)
                {
                    result.SkippedValues.Add(Tuple.Create(name, SkipReason.SizeMismatch));
                    continue;
                }
                result.add(name, type, axes?.Select(a => a.Length).ToArray(), values, axes, text);
            }
            return result;
        }
    }
}
