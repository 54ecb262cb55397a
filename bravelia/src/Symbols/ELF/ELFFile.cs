using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using bravelia.Helpers;
using bravelia.Symbols.ELF.DWARF;

namespace bravelia.Symbols.ELF
{
    /// <summary>
    /// File class (EI_CLASS).
    /// </summary>
    public enum ELFClass
    {
        [Description("32 Bit")]
        ELF32 = 1,
        [Description("64 Bit")]
        ELF64 = 2,
    }

    /// <summary>
    /// Object file type (e_type).
    /// </summary>
    public enum ELFType
    {
        None = 0,
        Relocatable = 1,
        Executable = 2,
        Shared = 3,
        Core = 4,
    }

    /// <summary>
    /// Target machine (e_machine); machines not listed keep their numeric value.
    /// </summary>
    public enum ELFMachine
    {
        [Description("No machine")]
        None = 0,
        [Description("SPARC")]
        SPARC = 2,
        [Description("Intel 80386")]
        I386 = 3,
        [Description("Motorola 68000")]
        M68K = 4,
        [Description("MIPS")]
        MIPS = 8,
        [Description("PowerPC")]
        PPC = 20,
        [Description("PowerPC 64")]
        PPC64 = 21,
        [Description("Fujitsu FR20")]
        FR20 = 37,
        [Description("ARM")]
        ARM = 40,
        [Description("Renesas SuperH")]
        SH = 42,
        [Description("Infineon TriCore")]
        TriCore = 44,
        [Description("Renesas H8/300")]
        H8_300 = 46,
        [Description("Motorola MC68HC12")]
        M68HC12 = 53,
        [Description("AMD x86-64")]
        X86_64 = 62,
        [Description("Freescale MC68HC11")]
        M68HC11 = 70,
        [Description("Freescale MC68HC08")]
        M68HC08 = 71,
        [Description("Atmel AVR")]
        AVR = 83,
        [Description("Renesas V850")]
        V850 = 87,
        [Description("TI MSP430")]
        MSP430 = 105,
        [Description("ARM 64 Bit")]
        AARCH64 = 183,
        [Description("RISC-V")]
        RISCV = 243,
    }

    /// <summary>
    /// The ELF file header.
    /// </summary>
    public sealed class ELFHeader
    {
        public ELFClass Format { get; internal set; }
        public BYTEORDER_TYPE Endianness { get; internal set; }
        public ELFType Type { get; internal set; }
        public ELFMachine Machine { get; internal set; }
        internal ulong SectionHeaderOffset;
        internal ushort SectionHeaderSize, SectionCount, SectionNameIndex;
        public bool Is64 { get { return Format == ELFClass.ELF64; } }
    }

    /// <summary>
    /// Section types (sh_type); types not listed keep their numeric value.
    /// </summary>
    public enum ELFSectionType
    {
        Null = 0,
        ProgBits = 1,
        SymTab = 2,
        StrTab = 3,
        Rela = 4,
        Hash = 5,
        Dynamic = 6,
        Note = 7,
        NoBits = 8,
        Rel = 9,
        DynSym = 11,
    }

    /// <summary>
    /// One section of the file.
    /// </summary>
    public sealed class ELFSection
    {
        /// <summary>Section occupies memory during execution (SHF_ALLOC).</summary>
        public const ulong SHF_ALLOC = 2;
        public string Name { get; internal set; }
        public ELFSectionType Type { get; internal set; }
        public ulong Flags { get; internal set; }
        public ulong Address { get; internal set; }
        public ulong Offset { get; internal set; }
        public ulong Size { get; internal set; }
        public uint Link { get; internal set; }
        public ulong EntrySize { get; internal set; }
        internal uint NameOffset;

        /// <summary>
        /// The section's bytes from the file; a section without file data (NOBITS) gives none.
        /// </summary>
        public byte[] getData(ELFReader reader)
        {
            if (Type == ELFSectionType.NoBits)
                return new byte[0];
            reader.BaseStream.Seek((long)Offset, SeekOrigin.Begin);
            return reader.ReadBytes((int)Size);
        }

        public override string ToString() { return Name; }
    }

    /// <summary>
    /// The sections of the file in header order.
    /// </summary>
    public sealed class ELFSections : List<ELFSection>
    {
        /// <summary>
        /// Reads size bytes at the memory address from the allocated section holding them. Fails
        /// if no section with file data holds the whole range (e.g. .bss).
        /// </summary>
        public bool getData(ELFReader reader, ulong address, ulong size, out byte[] data)
        {
            foreach (var section in this)
            {
                if ((section.Flags & ELFSection.SHF_ALLOC) == 0 || section.Type == ELFSectionType.NoBits
                    || address < section.Address || address + size > section.Address + section.Size)
                    continue;
                reader.BaseStream.Seek((long)(section.Offset + address - section.Address), SeekOrigin.Begin);
                data = reader.ReadBytes((int)size);
                return data.Length == (int)size;
            }
            data = null;
            return false;
        }

        /// <summary>
        /// The first section named name, or null.
        /// </summary>
        public ELFSection find(string name)
        {
            return Find(s => s.Name == name);
        }
    }

    /// <summary>
    /// Symbol types (lower half of st_info).
    /// </summary>
    public enum ELFSymbolType
    {
        NoType = 0,
        Object = 1,
        Func = 2,
        Section = 3,
        File = 4,
        Common = 5,
        TLS = 6,
    }

    /// <summary>
    /// Symbol binding (upper half of st_info).
    /// </summary>
    public enum ELFSymbolBind
    {
        Local = 0,
        Global = 1,
        Weak = 2,
    }

    /// <summary>
    /// One entry of the symbol table.
    /// </summary>
    public sealed class ELFSymbol
    {
        public string Name { get; internal set; }
        public ulong Value { get; internal set; }
        public ulong Size { get; internal set; }
        public ELFSymbolType Type { get; internal set; }
        public ELFSymbolBind Bind { get; internal set; }
        /// <summary>Index of the section the symbol belongs to (0 = undefined).</summary>
        public ushort SectionIndex { get; internal set; }
        public override string ToString() { return Name; }
    }

    /// <summary>
    /// An ELF file (32 or 64 bit, either byte order): header, sections, symbol table and, if
    /// present and wanted, the DWARF debug information. The file stays open until disposed, so
    /// section data is read on demand through Reader.
    /// </summary>
    public sealed class ELFFile : SymbolFile, IDisposable
    {
        public ELFHeader Header { get; private set; }
        public ELFSections Sections { get; private set; }
        public List<ELFSymbol> Symbols { get; private set; }
        public ELFReader Reader { get; private set; }
        /// <summary>The DWARF information; null if the file holds none or it was not wanted.</summary>
        public DWARFInfo Dwarf { get; private set; }
        Dictionary<string, ELFSymbol> dataObjects;

        /// <summary>
        /// Reads the file; with useDwarf the DWARF debug information is read too.
        /// </summary>
        public ELFFile(string fileName, bool useDwarf)
        {
            SourceFile = fileName;
            var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
                var ident = new byte[16];
                if (stream.Read(ident, 0, 16) != 16 || ident[0] != 0x7f || ident[1] != 'E' || ident[2] != 'L' || ident[3] != 'F')
                    throw new InvalidDataException(fileName + ": no ELF file");
                Header = new ELFHeader { Format = (ELFClass)ident[4] };
                if (Header.Format != ELFClass.ELF32 && Header.Format != ELFClass.ELF64)
                    throw new InvalidDataException(fileName + ": unknown ELF class " + ident[4]);
                Header.Endianness = ident[5] == 2 ? BYTEORDER_TYPE.BIG_ENDIAN : BYTEORDER_TYPE.LITTLE_ENDIAN;
                Reader = new ELFReader(stream, Header.Endianness == BYTEORDER_TYPE.BIG_ENDIAN);
                readHeader();
                readSections();
                readSymbols();
                if (useDwarf && Sections.find(".debug_info") != null)
                    Dwarf = new DWARFInfo(this);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        ulong readWord()
        {
            return Header.Is64 ? Reader.ReadUInt64() : Reader.ReadUInt32();
        }

        void readHeader()
        {
            Header.Type = (ELFType)Reader.ReadUInt16();
            Header.Machine = (ELFMachine)Reader.ReadUInt16();
            Reader.ReadUInt32(); // e_version
            readWord(); // e_entry
            readWord(); // e_phoff
            Header.SectionHeaderOffset = readWord();
            Reader.ReadUInt32(); // e_flags
            Reader.ReadUInt16(); // e_ehsize
            Reader.ReadUInt16(); // e_phentsize
            Reader.ReadUInt16(); // e_phnum
            Header.SectionHeaderSize = Reader.ReadUInt16();
            Header.SectionCount = Reader.ReadUInt16();
            Header.SectionNameIndex = Reader.ReadUInt16();
        }

        void readSections()
        {
            Sections = new ELFSections();
            for (int i = 0; i < Header.SectionCount; ++i)
            {
                Reader.BaseStream.Seek((long)Header.SectionHeaderOffset + i * Header.SectionHeaderSize, SeekOrigin.Begin);
                var section = new ELFSection();
                section.NameOffset = Reader.ReadUInt32();
                section.Type = (ELFSectionType)Reader.ReadUInt32();
                section.Flags = readWord();
                section.Address = readWord();
                section.Offset = readWord();
                section.Size = readWord();
                section.Link = Reader.ReadUInt32();
                Reader.ReadUInt32(); // sh_info
                readWord(); // sh_addralign
                section.EntrySize = readWord();
                Sections.Add(section);
            }
            byte[] names = Header.SectionNameIndex < Sections.Count ? Sections[Header.SectionNameIndex].getData(Reader) : null;
            foreach (var section in Sections)
                section.Name = ELFReader.getString(names, section.NameOffset);
        }

        /// <summary>
        /// Reads the symbol table (.symtab, else the dynamic one), leaving out the empty first
        /// entry.
        /// </summary>
        void readSymbols()
        {
            Symbols = new List<ELFSymbol>();
            var table = Sections.Find(s => s.Type == ELFSectionType.SymTab) ?? Sections.Find(s => s.Type == ELFSectionType.DynSym);
            if (table == null || table.EntrySize == 0)
                return;
            byte[] names = table.Link < Sections.Count ? Sections[(int)table.Link].getData(Reader) : null;
            var reader = new ELFReader(new MemoryStream(table.getData(Reader)), Reader.BigEndian);
            for (ulong i = 1; i < table.Size / table.EntrySize; ++i)
            {
                reader.BaseStream.Position = (long)(i * table.EntrySize);
                var symbol = new ELFSymbol();
                uint name = reader.ReadUInt32();
                byte info;
                if (Header.Is64)
                {
                    info = reader.ReadByte();
                    reader.ReadByte(); // st_other
                    symbol.SectionIndex = reader.ReadUInt16();
                    symbol.Value = reader.ReadUInt64();
                    symbol.Size = reader.ReadUInt64();
                }
                else
                {
                    symbol.Value = reader.ReadUInt32();
                    symbol.Size = reader.ReadUInt32();
                    info = reader.ReadByte();
                    reader.ReadByte(); // st_other
                    symbol.SectionIndex = reader.ReadUInt16();
                }
                symbol.Type = (ELFSymbolType)(info & 0xf);
                symbol.Bind = (ELFSymbolBind)(info >> 4);
                symbol.Name = ELFReader.getString(names, name);
                Symbols.Add(symbol);
            }
        }

        /// <summary>
        /// A data object of the symbol table, else a DWARF variable or one of its members and
        /// array elements, e.g. "point.x" or "table[2][1]".
        /// </summary>
        public override bool tryGetSymbol(string name, out ulong address, out ulong size)
        {
            if (dataObjects == null)
            {
                dataObjects = new Dictionary<string, ELFSymbol>();
                foreach (var s in Symbols)
                    if (s.SectionIndex != 0 && (s.Type == ELFSymbolType.Object || s.Type == ELFSymbolType.NoType) && !dataObjects.ContainsKey(s.Name))
                        dataObjects.Add(s.Name, s);
            }
            ELFSymbol symbol;
            if (dataObjects.TryGetValue(name, out symbol))
            {
                address = symbol.Value;
                size = symbol.Size;
                return true;
            }
            DWARFInfo.SymbolValue value;
            if (Dwarf != null && Dwarf.tryFindSymbol(name, out value, out address))
            {
                size = value.Size / 8;
                return true;
            }
            address = size = 0;
            return false;
        }

        public void Dispose()
        {
            Reader?.Dispose();
        }
    }
}
