/*
 * XML text reader that reports every namespace URI as empty and resolves no external resources.
 */
using System.IO;
using System.Xml;

namespace bravelia.Helpers
{
    public sealed class IgnoreNSXmlTextReader : XmlTextReader
    {
        public IgnoreNSXmlTextReader(TextReader reader) : base(reader) { XmlResolver = null; }
        public override string NamespaceURI => string.Empty;
    }
}
