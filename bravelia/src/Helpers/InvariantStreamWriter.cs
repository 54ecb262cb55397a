/*
 * Stream writer that overwrites path, using the default encoding and a one-megabyte buffer, and
 * formats values with the invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace bravelia.Helpers
{
    public sealed class InvariantStreamWriter : StreamWriter
    {
        public InvariantStreamWriter(string path) : base(path, false, Encoding.Default, 1024 * 1024) { }
        public override IFormatProvider FormatProvider => CultureInfo.InvariantCulture;
    }
}
