using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using bravelia.ASAP2;

namespace bravelia.Symbols
{
    /// <summary>
    /// What synchronizing an A2L object with the symbol file does to it.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>The symbol is at another address (or has another size): the address is updated.</summary>
        [Description("Address changed")]
        Change,
        /// <summary>The symbol is not in the symbol file: the object may be deleted.</summary>
        [Description("Symbol not found")]
        Delete,
        /// <summary>The object has no SYMBOL_LINK and its symbol is at its address: the link is created.</summary>
        [Description("Symbol link created")]
        Create,
    }

    /// <summary>
    /// One A2L object to update, with the address its symbol has in the symbol file (SYMBOL_LINK
    /// offset included).
    /// </summary>
    public sealed class UpdateData
    {
        public UpdateType Type { get; private set; }
        public A2LADDRESS AddressRef { get; private set; }
        public ulong Address { get; private set; }
        /// <summary>The symbol's size (times the size multiplier) differs from the object's memory size.</summary>
        public bool SizeChanged { get; private set; }

        internal UpdateData(UpdateType type, A2LADDRESS addressRef, ulong address, bool sizeChanged)
        {
            Type = type;
            AddressRef = addressRef;
            Address = address;
            SizeChanged = sizeChanged;
        }
    }

    /// <summary>
    /// A file that gives the addresses of a program's symbols (ELF or linker map file), and the
    /// A2L address update from it.
    /// </summary>
    public abstract class SymbolFile
    {
        /// <summary>The path the symbols were read from.</summary>
        public string SourceFile { get; protected set; }

        /// <summary>
        /// Finds the address and the size in bytes (0 if unknown) of the symbol called name.
        /// </summary>
        public abstract bool tryGetSymbol(string name, out ulong address, out ulong size);

        /// <summary>
        /// Compares each addressed object of the parser's project with its symbol (the SYMBOL_LINK,
        /// else the object's name) and lists those to update. Symbol sizes are multiplied by
        /// multiply before they are compared with the objects' memory sizes. memStart and memEnd
        /// give the address range of the symbols found (both 0 if none).
        /// </summary>
        public IList<UpdateData> getValuesToSynchronize(A2LParser parser, out ulong memStart, out ulong memEnd, int multiply)
        {
            var updates = new List<UpdateData>();
            memStart = ulong.MaxValue;
            memEnd = 0;
            foreach (var node in parser.Project.enumChildNodes<A2LADDRESS>())
            {
                bool linked = !string.IsNullOrEmpty(node.SymbolLink);
                ulong address, size;
                if (!tryGetSymbol(linked ? node.SymbolLink : node.Name, out address, out size))
                {
                    updates.Add(new UpdateData(UpdateType.Delete, node, 0, false));
                    continue;
                }
                if (linked)
                    address = (ulong)((long)address + node.SymbolOffset);
                memStart = Math.Min(memStart, address);
                memEnd = Math.Max(memEnd, address + size);
                // A symbol linked with an offset holds more than the object.
                bool sizeChanged = size != 0 && (!linked || node.SymbolOffset == 0) && node.getMemorySize() > 0 && size * (ulong)multiply != (ulong)node.getMemorySize();
                if (address != node.Address || sizeChanged)
                    updates.Add(new UpdateData(UpdateType.Change, node, address, sizeChanged));
                else if (!linked)
                    updates.Add(new UpdateData(UpdateType.Create, node, address, false));
            }
            if (memStart > memEnd)
                memStart = 0;
            return updates;
        }

        /// <summary>
        /// Applies the updates to the parser's project and writes it to fileName: changed addresses
        /// are set (objects whose size changed only with ignoreSizeChanges), symbol links created,
        /// and objects without symbol deleted with deleteNodes. Returns the number of objects
        /// updated.
        /// </summary>
        public uint updateAndWriteA2L(IList<UpdateData> updates, string fileName, A2LParser parser, bool ignoreSizeChanges, bool deleteNodes)
        {
            uint count = 0;
            foreach (var update in updates)
            {
                switch (update.Type)
                {
                    case UpdateType.Change:
                        if (update.SizeChanged && !ignoreSizeChanges)
                            continue;
                        update.AddressRef.Address = (uint)update.Address;
                        break;
                    case UpdateType.Create:
                        update.AddressRef.SymbolLink = update.AddressRef.Name;
                        break;
                    case UpdateType.Delete:
                        if (!deleteNodes)
                            continue;
                        A2LNODE.deleteFromModel(update.AddressRef);
                        break;
                }
                ++count;
            }
            if (!parser.write(fileName, WriterSortMode.None, false, false, true))
                throw new IOException("Cannot write " + fileName);
            return count;
        }
    }
}
