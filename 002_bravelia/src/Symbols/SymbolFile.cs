namespace bravelia.Symbols
{
    /// <summary>
    /// A file that gives the addresses of a program's symbols (ELF or linker map file).
    /// </summary>
    public abstract class SymbolFile
    {
        /// <summary>The path the symbols were read from.</summary>
        public string SourceFile { get; protected set; }

        /// <summary>
        /// Finds the address and the size in bytes (0 if unknown) of the symbol called name.
        /// </summary>
        public abstract bool tryGetSymbol(string name, out ulong address, out ulong size);
    }
}
