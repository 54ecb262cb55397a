/*
 * Writes the parsed project tree out as A2L text or as XML, and reads that XML back into a tree.
 * write(string) chooses XML or text from the file extension. Both writers can first build a skip
 * set of unreferenced definitions, then walk the tree down from Project, reorder only a module's
 * children, and leave out skipped and instanced nodes. The text writer spreads each block's tokens
 * over lines using the node's fixed count, table layout and keyword set. readFromXML accepts plain
 * XML or a zip archive, rebuilds the nodes recursively, and calls finishProject only once a
 * PROJECT was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using bravelia.Helpers;

namespace bravelia.ASAP2
{
    /// <summary>
    /// Writing the tree back as A2L text or XML, and reading the XML.
    /// </summary>
    public sealed partial class A2LParser
    {
        /// <summary>
        /// The version the writer puts out unless the original is kept.
        /// </summary>
        private const string WriterVersion = "1 71";

        /// <summary>
        /// Writes the project as A2L text, or as XML (writeToXML) for an .xml name. sortMode orders
        /// the module's objects; optimize leaves out conversions, tables, record layouts and units
        /// no object names (names compared ignoring case with caseInsensitive); useOriginalVersion
        /// keeps the file's ASAP2_VERSION.
        /// </summary>
        public bool write(string fileName, WriterSortMode sortMode, bool optimize, bool caseInsensitive, bool useOriginalVersion)
        {
            // Without a parsed project nothing is written, no file is created, and the caller gets
            // false.
            if (Project == null)
                return false;
            try
            {
                // The extension test ignores case, so "out.XML" also goes to the XML writer, which
                // writes UTF-8 whatever encoding the A2L was read with.
                if (string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase))
                {
                    using (var stream = File.Create(fileName))
                        writeToXML(stream, sortMode, optimize, caseInsensitive);
                    return true;
                }
                // The text keeps the encoding it was read with, but any UTF-8 encoding is swapped
                // for one that writes no byte order mark.
                Encoding encoding = mEncoding ?? Encoding.Default;
                using (var writer = new StreamWriter(fileName, false, encoding is UTF8Encoding ? new UTF8Encoding(false) : encoding))
                    write(writer, sortMode, optimize, caseInsensitive, useOriginalVersion);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                // Only file-system, access and argument errors are caught and logged against the
                // project; any other exception reaches the caller.
                logMessage(Project, MessageType.Error, "Cannot write {0}: {1}", fileName, ex.Message);
                return false;
            }
        }

        internal void write(TextWriter writer, WriterSortMode sortMode, bool optimize, bool caseInsensitive, bool useOriginalVersion)
        {
            // Forces CRLF line ends on every platform.
            writer.NewLine = "\r\n";
            // The read version is used only when asked for and when the file had one; otherwise
            // WriterVersion is written.
            writer.WriteLine("ASAP2_VERSION " + (useOriginalVersion && Asap2Version != null ? Asap2Version : WriterVersion));
            if (useOriginalVersion && A2mlVersion != null)
                writer.WriteLine("A2ML_VERSION " + A2mlVersion);
            // When not optimizing, the empty set makes every later skip check fail, so nothing is
            // left out.
            HashSet<A2LNODE> skip = optimize ? getUnreferenced(caseInsensitive) : new HashSet<A2LNODE>();
            writeNode(writer, Project, 0, sortMode, skip);
        }

        private static void writeNode(TextWriter writer, A2LNODE node, int level, WriterSortMode sortMode, HashSet<A2LNODE> skip)
        {
            // Two spaces per level. At level 2, "/begin" gets 4 spaces and the parameter lines get
            // 6.
            string indent = new string(' ', level * 2);
            string inner = new string(' ', level * 2 + 2);
            List<string> tokens = node.mTokens;
            // An inline node is one line of keyword and tokens, with no /begin, /end or children.
            if (node.mInline)
            {
                writer.WriteLine(indent + node.mKeyword + (tokens.Count > 0 ? " " + string.Join(" ", tokens) : string.Empty));
                return;
            }
            var line = new StringBuilder(indent + "/begin " + node.mKeyword);
            // A2ML text is written as it stands between /begin and /end, and its tokens and
            // children are not written.
            if (node is A2LA2ML a2ml && a2ml.Text != null)
            {
                writer.WriteLine(line);
                writer.WriteLine(a2ml.Text);
                writer.WriteLine(indent + "/end A2ML");
                return;
            }
            int fixedCount = node.FixedCount;
            // With no known fixed count, references and annotation texts get 0, so each token
            // lands on its own line. Other nodes treat all their tokens as fixed.
            if (fixedCount < 0)
                fixedCount = node is A2LREFERENCE || node is A2LANNOTATION_TEXT ? 0 : tokens.Count;
            // Table entries start after the count token and are EntryLength tokens wide. With
            // CountIndex 3 and EntryLength 2, entry lines start at tokens 4, 6, 8 and so on. For
            // other nodes entryStart equals fixedCount, so no entry rows fall inside the fixed
            // part.
            int entryStart = node is A2LCOMPU_TAB_BASE tab ? tab.CountIndex + 1 : fixedCount;
            int entryLength = node is A2LCOMPU_TAB_BASE tab2 ? tab2.EntryLength : 1;
            HashSet<string> keywords = node.KeywordSet;
            int i = 0;
            // The name and description stay on the /begin line.
            for (; i < Math.Min(node is A2LNAMEDNODE ? 2 : 1, Math.Min(fixedCount, entryStart)) && i < tokens.Count; i++)
            {
                // For a node without a known fixed count, a keyword among the leading tokens ends
                // the /begin line early.
                if (node.FixedCount < 0 && keywords.Contains(tokens[i]))
                    break;
                line.Append(' ').Append(tokens[i]);
            }
            writer.WriteLine(line);
            line.Clear();
            // firstLine marks where the second line begins, so the first remaining token always
            // opens a new line.
            int firstLine = i;
            for (; i < tokens.Count; i++)
            {
                // The other fixed parameters share a line, table entries take one each, and
                // each keyword starts one.
                bool newLine = i == firstLine || (i < fixedCount ? i >= entryStart && (i - entryStart) % entryLength == 0 : i == fixedCount || keywords.Contains(tokens[i]))
                    || node is A2LREFERENCE || node is A2LANNOTATION_TEXT;
                // Example: a named node with fixedCount 5 and no table puts tokens 0 and 1 on the
                // /begin line and tokens 2 to 4 on one line. Token 5 opens a new line as the first
                // optional token, and later tokens open one only when they are keywords.
                if (newLine && line.Length > 0)
                {
                    writer.WriteLine(inner + line);
                    line.Clear();
                }
                if (line.Length > 0)
                    line.Append(' ');
                line.Append(tokens[i]);
            }
            if (line.Length > 0)
                writer.WriteLine(inner + line);
            // Children follow the parameters, one level deeper.
            if (node.Childs != null)
            {
                IEnumerable<A2LNODE> childs = node.Childs;
                // Only a module's direct children are reordered, and a copy is sorted, so the tree
                // keeps its read order.
                if (node is A2LMODULE && sortMode != WriterSortMode.None)
                {
                    var sorted = new List<A2LNODE>(node.Childs);
                    sorted.Sort(sortMode == WriterSortMode.ByName ? A2LNODE.sortByName : A2LNODE.sortByTypeAndName);
                    childs = sorted;
                }
                foreach (A2LNODE child in childs)
                {
                    // A skipped or instanced node is left out together with everything below it.
                    if (!skip.Contains(child) && !child.IsInstanced)
                        writeNode(writer, child, level + 1, sortMode, skip);
                }
            }
            writer.WriteLine(indent + "/end " + node.mKeyword);
        }

        /// <summary>
        /// The definitions (conversions, tables, record layouts, units) no other block names.
        /// </summary>
        private HashSet<A2LNODE> getUnreferenced(bool caseInsensitive)
        {
            // The comparer decides whether a name spelled in another case counts as a use.
            StringComparer comparer = caseInsensitive ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
            var used = new HashSet<string>(comparer);
            foreach (A2LNODE node in Project.enumChildNodes<A2LNODE>())
            {
                // The first token of a named node is not counted, so a definition does not keep
                // itself alive. Any other token equal to a name counts, whatever its role.
                int start = node is A2LNAMEDNODE ? 1 : 0;
                for (int i = start; i < node.mTokens.Count; i++)
                    used.Add(node.mTokens[i]);
            }
            var result = new HashSet<A2LNODE>();
            foreach (A2LNODE node in Project.enumChildNodes<A2LNAMEDNODE>())
            {
                // Only these four definition kinds can be dropped; for example, a COMPU_METHOD
                // whose name appears in no other counted token goes into the skip set.
                if ((node is A2LCOMPU_METHOD || node is A2LCOMPU_TAB_BASE || node is A2LRECORD_LAYOUT || node is A2LUNIT)
                    && !used.Contains(node.Name))
                    result.Add(node);
            }
            return result;
        }

        #region XML
        /// <summary>
        /// Writes the project as XML: one element per block, named after its keyword, holding
        /// its parameters as T elements.
        /// </summary>
        public void writeToXML(Stream stream, WriterSortMode sortMode, bool optimize, bool caseInsensitive)
        {
            // With no project the stream is left untouched.
            if (Project == null)
                return;
            HashSet<A2LNODE> skip = optimize ? getUnreferenced(caseInsensitive) : new HashSet<A2LNODE>();
            // CloseOutput false leaves the stream open for its owner; write(string) disposes the
            // file stream itself.
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false };
            using (XmlWriter xml = XmlWriter.Create(stream, settings))
            {
                xml.WriteStartElement("A2L");
                // Unlike the text writer, the read version is kept whenever there is one.
                xml.WriteAttributeString("ASAP2_VERSION", Asap2Version ?? WriterVersion);
                if (A2mlVersion != null)
                    xml.WriteAttributeString("A2ML_VERSION", A2mlVersion);
                writeXmlNode(xml, Project, sortMode, skip);
                xml.WriteEndElement();
            }
        }

        private static void writeXmlNode(XmlWriter xml, A2LNODE node, WriterSortMode sortMode, HashSet<A2LNODE> skip)
        {
            // Encoding makes every keyword a valid element name, and readXmlNode reverses it with
            // DecodeName.
            xml.WriteStartElement(XmlConvert.EncodeLocalName(node.mKeyword));
            // The attribute lets readXmlNode restore mInline.
            if (node.mInline)
                xml.WriteAttributeString("inline", "1");
            foreach (string token in node.mTokens)
                xml.WriteElementString("T", token);
            // Unlike the text writer, an A2ML node with text still gets its tokens and children
            // written as well.
            if (node is A2LA2ML a2ml && a2ml.Text != null)
                xml.WriteElementString("Text", a2ml.Text);
            if (node.Childs != null)
            {
                var childs = new List<A2LNODE>(node.Childs);
                if (node is A2LMODULE && sortMode != WriterSortMode.None)
                    childs.Sort(sortMode == WriterSortMode.ByName ? A2LNODE.sortByName : A2LNODE.sortByTypeAndName);
                foreach (A2LNODE child in childs)
                {
                    if (!skip.Contains(child) && !child.IsInstanced)
                        writeXmlNode(xml, child, sortMode, skip);
                }
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// Reads a project written by writeToXML, from an XML file or from an .a2lz archive
        /// (the entry named after the archive).
        /// </summary>
        public bool readFromXML(string fileName)
        {
            reset();
            FileName = fileName;
            try
            {
                using (FileStream fs = File.OpenRead(fileName))
                {
                    // Zip archives start with "PK". The two ReadByte calls advance the stream, so
                    // both branches rewind before reading.
                    if (fs.Length > 1 && fs.ReadByte() == 'P' && fs.ReadByte() == 'K')
                    {
                        fs.Position = 0;
                        using (var zip = new ZipArchive(fs, ZipArchiveMode.Read))
                        {
                            // The entry named like the archive file is preferred; otherwise the
                            // first entry is used.
                            ZipArchiveEntry entry = zip.GetEntry(Path.GetFileName(fileName)) ?? zip.Entries.FirstOrDefault();
                            if (entry == null)
                            {
                                logMessage(null, MessageType.Error, "{0} holds no description", fileName);
                                return false;
                            }
                            using (Stream s = entry.Open())
                                readXml(s);
                        }
                    }
                    else
                    {
                        fs.Position = 0;
                        readXml(fs);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                logMessage(null, MessageType.Error, "Cannot read {0}: {1}", fileName, ex.Message);
                return false;
            }
            // Project stays null when the root has no element other than T, or when that element
            // is not a PROJECT.
            if (Project == null)
            {
                logMessage(null, MessageType.Error, "No PROJECT found in {0}", fileName);
                return false;
            }
            // finishProject runs only after a read that produced a project.
            finishProject();
            return true;
        }

        private void readXml(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            Asap2Version = (string)root.Attribute("ASAP2_VERSION");
            A2mlVersion = (string)root.Attribute("A2ML_VERSION");
            // The project is the root's first child that is not a T parameter.
            XElement project = root.Elements().FirstOrDefault(e => e.Name.LocalName != "T");
            if (project != null)
                Project = readXmlNode(project, null) as A2LPROJECT;
        }

        private static A2LNODE readXmlNode(XElement element, A2LNODE parent)
        {
            // The keyword is decoded back from the element name, and the parent's IF_DATA context
            // is passed on (null for the root).
            A2LNODE node = A2LKeywords.createNode(XmlConvert.DecodeName(element.Name.LocalName), parent?.getIfData());
            // Any tokens the new node starts with are dropped, so it holds exactly the T elements,
            // in document order.
            node.mTokens.Clear();
            node.Parent = parent;
            node.mInline = (string)element.Attribute("inline") == "1";
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "T")
                    node.mTokens.Add(child.Value);
                else if (child.Name.LocalName == "Text" && node is A2LA2ML a2ml)
                    a2ml.Text = child.Value;
                else
                {
                    // The child list is created only when a child element appears, so leaf nodes
                    // keep a null Childs, which both writers check for.
                    if (node.Childs == null)
                        node.Childs = new List<A2LNODE>();
                    node.Childs.Add(readXmlNode(child, node));
                }
            }
            return node;
        }
        #endregion
    }
}
