using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace bravelia.Symbols.MAP
{
    /// <summary>
    /// One symbol of a linker map file.
    /// </summary>
    public sealed class MAPSymbol
    {
        public string Name { get; internal set; }
        public ulong Address { get; internal set; }
        public override string ToString() { return Name; }
    }

    /// <summary>
    /// A linker map file as GNU ld writes it (-Map): the symbols of the memory map with their
    /// addresses, in file order.
    /// </summary>
    public sealed class MAPFile : SymbolFile
    {
        const string MemoryMapStart = "Linker script and memory map";

        public List<MAPSymbol> Symbols { get; private set; }
        Dictionary<string, MAPSymbol> byName;

        public MAPFile(string fileName)
        {
            SourceFile = fileName;
            Symbols = new List<MAPSymbol>();
            bool inMap = false;
            foreach (var line in File.ReadLines(fileName))
            {
                if (!inMap)
                {
                    inMap = line.StartsWith(MemoryMapStart);
                    continue;
                }
                // A symbol line is "<blanks>0x<address><blanks><name>"; section, fill and input
                // file lines have more fields, assignments an '='.
                var fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                ulong address;
                if (fields.Length != 2 || line.Length == 0 || !char.IsWhiteSpace(line[0])
                    || !fields[0].StartsWith("0x") || fields[1].StartsWith("0x") || fields[1].IndexOfAny(new[] { '=', '(', ')' }) >= 0
                    || !ulong.TryParse(fields[0].Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out address))
                    continue;
                Symbols.Add(new MAPSymbol { Name = fields[1], Address = address });
            }
        }

        public override bool tryGetSymbol(string name, out ulong address, out ulong size)
        {
            if (byName == null)
            {
                byName = new Dictionary<string, MAPSymbol>();
                foreach (var s in Symbols)
                    if (!byName.ContainsKey(s.Name))
                        byName.Add(s.Name, s);
            }
            MAPSymbol symbol;
            byName.TryGetValue(name, out symbol);
            address = symbol == null ? 0 : symbol.Address;
            size = 0;
            return symbol != null;
        }
    }
}
