/*
 * Parses the DWARF sections of an ELF file into trees of entries and turns file-scope variables
 * with a static address into SymbolValue objects that can be walked by member and array index. The
 * constructor reads .debug_info one unit at a time. readUnit decodes each unit header, takes its
 * cached abbreviation table and decodes attributes through readValue. Every entry is recorded
 * under its section offset in one shared dictionary. Reference attributes are resolved through
 * that dictionary, which lets the type helpers follow typedefs, qualifiers and arrays to compute
 * sizes, dimensions and type texts. Members are filled in lazily by expandSymbol, and
 * tryFindSymbol walks a dotted designator through them to an address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using bravelia.Helpers;

namespace bravelia.Symbols.ELF.DWARF
{
    /// <summary>
    /// The DWARF debug information of an ELF file (versions 2 to 5 as compilers write them): the
    /// compilation units with their entries and the statically placed variables as symbols.
    /// </summary>
    public sealed class DWARFInfo
    {
        /// <summary>
        /// A variable, or a member or the elements of one, at its address. Array elements are not
        /// single values: an array has ArrayDim, EntrySize and the Childs of one element, each
        /// at the address within the first element.
        /// </summary>
        public sealed class SymbolValue
        {
            public string Name { get; private set; }
            public ulong Address { get; private set; }
            /// <summary>Size in bits: the whole array, or the bits of a bit field.</summary>
            public ulong Size { get; private set; }
            /// <summary>First bit of a bit field, counted from the least significant bit of its storage unit.</summary>
            public int BitOffset { get; private set; }
            /// <summary>The dimensions of an array, null for other values.</summary>
            public uint[] ArrayDim { get; private set; }
            /// <summary>Size of one array element in bytes.</summary>
            public ulong EntrySize { get; private set; }
            /// <summary>The members (of the element of an array); null until expanded or if there are none.</summary>
            public IList<SymbolValue> Childs { get; internal set; }
            public bool IsExpanded { get; internal set; }
            /// <summary>The variable or member entry the value comes from.</summary>
            public AbbrevEntry VarBase { get; private set; }
            /// <summary>The type entry (with typedefs and qualifiers).</summary>
            public AbbrevEntry Type { get; private set; }
            /// <summary>
            /// The type text is computed once in the constructor and returned by ToString.
            /// </summary>
            internal string TypeStr;
            /// <summary>
            /// Set when a nonzero bit size was given, which only expandSymbol does, for bit-field
            /// members.
            /// </summary>
            readonly bool isBitField;
            /// <summary>
            /// The owning info, needed later for type lookups in tryGetDataType.
            /// </summary>
            readonly DWARFInfo info;

            internal SymbolValue(DWARFInfo info, string name, ulong address, AbbrevEntry varBase, AbbrevEntry type, ulong bitSize, int bitOffset)
            {
                this.info = info;
                Name = name;
                Address = address;
                VarBase = varBase;
                Type = type;
                // The array check below depends on getArrayElement returning the very same object
                // for a type that is not an array, so reference inequality means an array was
                // found.
                TypeStr = info.getTypeStr(type);
                var dims = new List<uint>();
                var element = info.getArrayElement(type, dims);
                if (element != type)
                {
                    ArrayDim = dims.ToArray();
                    EntrySize = info.getByteSize(element);
                }
                isBitField = bitSize != 0;
                // For arrays getByteSize already multiplies out all dimensions, so Size covers the
                // whole array. For example, int[4][3] with a 4-byte int gives 48 bytes, which is
                // 384 bits.
                Size = isBitField ? bitSize : info.getByteSize(type) * 8;
                BitOffset = bitOffset;
            }

            /// <summary>
            /// The index texts of all elements in memory order, e.g. "[0][0]", "[0][1]", ...
            /// </summary>
            public IList<string> buildArrayIndexes()
            {
                // The product starts from one empty prefix, so a value that is not an array yields
                // exactly one empty index text.
                var indexes = new List<string> { string.Empty };
                // Each dimension multiplies the prefixes, so the last dimension varies fastest.
                // This row-major order matches the index arithmetic in tryFindSymbol. Dimensions
                // {2,3} give six texts, from "[0][0]" through "[1][2]".
                foreach (var dim in ArrayDim ?? new uint[0])
                {
                    var next = new List<string>();
                    foreach (var prefix in indexes)
                        for (uint i = 0; i < dim; ++i)
                            next.Add(prefix + "[" + i + "]");
                    indexes = next;
                }
                return indexes;
            }

            /// <summary>
            /// The ASAP2 data type of the value (of one element of an array); UBYTE for values
            /// without one, such as structures.
            /// </summary>
            public DATA_TYPE tryGetDataType()
            {
                // Arrays are stripped as well, so the element type decides the data type of an
                // array.
                var type = info.strip(Type, true);
                if (type == null)
                    return DATA_TYPE.UBYTE;
                ulong size = type.getUnsigned(DW_AT.ByteSize, 0);
                // An enumeration or base type without an encoding attribute counts as unsigned.
                var encoding = (DW_ATE)type.getUnsigned(DW_AT.Encoding, (ulong)DW_ATE.Unsigned);
                switch (type.TAG)
                {
                    case DW_TAG.Pointer_type:
                        // A pointer without a byte size takes the unit's address size and is
                        // always unsigned.
                        size = size == 0 ? type.Unit.Header.AddressSize : size;
                        encoding = DW_ATE.Unsigned;
                        break;
                    case DW_TAG.Base_type:
                    case DW_TAG.EnumerationType:
                        break;
                    default:
                        return DATA_TYPE.UBYTE;
                }
                if (encoding == DW_ATE.Float)
                    return size == 2 ? DATA_TYPE.FLOAT16_IEEE : size == 8 ? DATA_TYPE.FLOAT64_IEEE : DATA_TYPE.FLOAT32_IEEE;
                // Only the Signed and SignedChar encodings are signed; Boolean and UnsignedChar
                // stay unsigned.
                bool signed = encoding == DW_ATE.Signed || encoding == DW_ATE.SignedChar;
                switch (size)
                {
                    case 1: return signed ? DATA_TYPE.SBYTE : DATA_TYPE.UBYTE;
                    case 2: return signed ? DATA_TYPE.SWORD : DATA_TYPE.UWORD;
                    case 8: return signed ? DATA_TYPE.A_INT64 : DATA_TYPE.A_UINT64;
                    // Size 4 and any size not listed, such as 0 from a missing byte size, fall
                    // back to the 32-bit types.
                    default: return signed ? DATA_TYPE.SLONG : DATA_TYPE.ULONG;
                }
            }

            /// <summary>
            /// The bit mask of a bit field; ulong.MaxValue (no mask) for other values.
            /// </summary>
            public ulong tryGetBitMask()
            {
                // The width in bits and the start bit are the ones computed by expandSymbol for
                // the member's storage unit.
                return isBitField ? Extensions.buildBitmask((long)Size, BitOffset) : ulong.MaxValue;
            }

            /// <summary>
            /// E.g. "g_point (point_t)".
            /// </summary>
            public override string ToString()
            {
                return Name + " (" + TypeStr + ")";
            }
        }

        /// <summary>
        /// Every entry of every unit, keyed by its absolute offset in .debug_info. Reference
        /// attributes are converted to the same offsets, so lookups work across units.
        /// </summary>
        readonly Dictionary<ulong, AbbrevEntry> entries = new Dictionary<ulong, AbbrevEntry>();
        /// <summary>
        /// Abbreviation tables keyed by their offset in .debug_abbrev, so units sharing a table
        /// parse it once.
        /// </summary>
        readonly Dictionary<ulong, Dictionary<ulong, Abbreviation>> abbrevTables = new Dictionary<ulong, Dictionary<ulong, Abbreviation>>();
        /// <summary>
        /// Raw section bytes, read once. Strings and abbreviations are decoded from these arrays on
        /// demand.
        /// </summary>
        readonly byte[] abbrevData, strData, lineStrData;

        public List<CompilationUnit> CompilationUnits { get; private set; }
        /// <summary>The variables with a static address by name (the first one of a name).</summary>
        public Dictionary<string, SymbolValue> Symbols { get; private set; }
        /// <summary>
        /// Taken from the ELF reader. It drives readAddress and the bit numbering of bit fields.
        /// </summary>
        internal bool BigEndian { get; private set; }

        public DWARFInfo(ELFFile elf)
        {
            // The byte order must be set before any reader is created below, because each reader
            // is given it.
            BigEndian = elf.Reader.BigEndian;
            abbrevData = getSectionData(elf, ".debug_abbrev");
            strData = getSectionData(elf, ".debug_str");
            lineStrData = getSectionData(elf, ".debug_line_str");
            CompilationUnits = new List<CompilationUnit>();
            Symbols = new Dictionary<string, SymbolValue>();
            // The reader works on the section's bytes alone, so stream positions are offsets
            // within .debug_info. These are the keys used by entries and by reference attributes.
            var reader = new ELFReader(new MemoryStream(getSectionData(elf, ".debug_info")), BigEndian);
            // Units follow each other back to back. readUnit leaves the position at the end of the
            // unit it read, so the next one starts there.
            while (reader.BaseStream.Position < reader.BaseStream.Length)
                CompilationUnits.Add(readUnit(reader));
            foreach (var cu in CompilationUnits)
            {
                // Only the direct children of each unit's root entries are examined, so variables
                // nested in functions or other scopes are not added.
                foreach (var root in cu.RootEntries)
                {
                    foreach (var child in root.Childs)
                    {
                        var variable = child as AbbrevEntryVariable;
                        // A Location of ulong.MaxValue marks a variable without a static address.
                        // Unnamed variables are skipped, and for a repeated name the first unit's
                        // variable wins.
                        if (variable == null || variable.Location == ulong.MaxValue || string.IsNullOrEmpty(variable.Name)
                            || Symbols.ContainsKey(variable.Name))
                            continue;
                        Symbols.Add(variable.Name, new SymbolValue(this, variable.Name, variable.Location, variable, getVariableType(variable), 0, 0));
                    }
                }
            }
        }

        static byte[] getSectionData(ELFFile elf, string name)
        {
            var section = elf.Sections.find(name);
            // A missing section yields an empty array rather than null, so readers on it see zero
            // length. An empty .debug_info therefore produces no units.
            return section == null ? new byte[0] : section.getData(elf.Reader);
        }

        #region Reading

        CompilationUnit readUnit(ELFReader reader)
        {
            // Headers before version 5 carry no unit type, so the default is the plain compile
            // unit value.
            var header = new UnitHeader { Offset = (ulong)reader.BaseStream.Position, OffsetSize = 4, UnitType = 1 };
            header.Length = reader.ReadUInt32();
            // A 32-bit length of all ones announces the 64-bit format, where the real length
            // follows in 8 bytes. Section offsets in this unit are then 8 bytes wide instead of 4.
            if (header.Length == 0xffffffff)
            {
                header.OffsetSize = 8;
                header.Length = reader.ReadUInt64();
            }
            // The length excludes its own field, so the end is computed after reading it. A unit
            // at offset 0 with length 0x50 in the 32-bit format ends at 0x54.
            long end = reader.BaseStream.Position + (long)header.Length;
            header.Version = reader.ReadUInt16();
            // Version 5 reordered the header to put the unit type and address size before the
            // abbreviation offset. Older versions put the offset first.
            if (header.Version >= 5)
            {
                header.UnitType = reader.ReadByte();
                header.AddressSize = reader.ReadByte();
                header.AbbrevOffset = reader.readUnsigned(header.OffsetSize);
                // Skeleton and split units carry an id, type units a signature and type offset.
                if (header.UnitType == 4 || header.UnitType == 5)
                    reader.ReadUInt64();
                else if (header.UnitType == 2 || header.UnitType == 6)
                    reader.BaseStream.Seek(8 + header.OffsetSize, SeekOrigin.Current);
            }
            else
            {
                header.AbbrevOffset = reader.readUnsigned(header.OffsetSize);
                header.AddressSize = reader.ReadByte();
            }
            var unit = new CompilationUnit(header);
            var abbrevs = getAbbrevTable(header.AbbrevOffset);
            // The stack holds the entries whose children are still being read. Its top is the
            // parent of each new entry.
            var parents = new Stack<AbbrevEntry>();
            while (reader.BaseStream.Position < end)
            {
                ulong offset = (ulong)reader.BaseStream.Position;
                ulong code = reader.readULEB128();
                // A zero code ends the current sibling list and returns to the parent's level. At
                // top level there is no parent to pop, and it is treated as padding.
                if (code == 0)
                {
                    if (parents.Count > 0)
                        parents.Pop();
                    continue;
                }
                Abbreviation abbrev;
                if (!abbrevs.TryGetValue(code, out abbrev))
                    throw new InvalidDataException(string.Format("DWARF: unknown abbreviation {0} at 0x{1:X}", code, offset));
                var entry = AbbrevEntry.create(abbrev.Tag);
                entry.init(abbrev.Tag, offset, unit, parents.Count > 0 ? parents.Peek() : null);
                foreach (var spec in abbrev.Specs)
                {
                    ulong attrOffset = (ulong)reader.BaseStream.Position;
                    var form = spec.Item2;
                    // The form is passed by reference because an indirect form is replaced by the
                    // form actually read. The attribute then records that real form.
                    var value = readValue(reader, header, ref form, spec.Item3);
                    entry.addAttribute(attrOffset, new Attribute(spec.Item1, form, value));
                }
                // Each entry is stored under its own offset, which is where getReferenced finds it
                // when other entries refer to it.
                entries[offset] = entry;
                entry.complete(this);
                if (abbrev.HasChildren)
                    parents.Push(entry);
            }
            // Jumping to the computed end skips any bytes the entry loop did not consume, so the
            // next unit is read from its true start.
            reader.BaseStream.Position = end;
            return unit;
        }

        Dictionary<ulong, Abbreviation> getAbbrevTable(ulong offset)
        {
            Dictionary<ulong, Abbreviation> table;
            // Several units may use the same offset. The first parse is reused for them.
            if (abbrevTables.TryGetValue(offset, out table))
                return table;
            table = new Dictionary<ulong, Abbreviation>();
            var reader = new ELFReader(new MemoryStream(abbrevData), BigEndian);
            reader.BaseStream.Position = (long)offset;
            ulong code;
            // A table ends with code 0. Each abbreviation lists attribute and form pairs ending
            // with a pair of zeros.
            while ((code = reader.readULEB128()) != 0)
            {
                var abbrev = new Abbreviation { Tag = (DW_TAG)reader.readULEB128(), HasChildren = reader.ReadByte() != 0 };
                while (true)
                {
                    var at = (DW_AT)reader.readULEB128();
                    var form = (DW_FORM)reader.readULEB128();
                    if (at == 0 && form == 0)
                        break;
                    // Implicit-constant forms store their value in the abbreviation, not in
                    // .debug_info. It is kept in the spec and returned by readValue without
                    // reading any entry bytes.
                    long implicitConst = form == DW_FORM.ImplicitConst ? reader.readSLEB128() : 0;
                    abbrev.Specs.Add(new Tuple<DW_AT, DW_FORM, long>(at, form, implicitConst));
                }
                table[code] = abbrev;
            }
            abbrevTables[offset] = table;
            return table;
        }

        object readValue(ELFReader reader, UnitHeader header, ref DW_FORM form, long implicitConst)
        {
            switch (form)
            {
                // Addresses use the unit's address size, so 4- and 8-byte targets are both read
                // correctly.
                case DW_FORM.Addr: return reader.readUnsigned(header.AddressSize);
                case DW_FORM.Data1: case DW_FORM.Ref1: case DW_FORM.Strx1: case DW_FORM.Addrx1:
                    return offsetRef(form, header, reader.ReadByte());
                case DW_FORM.Data2: case DW_FORM.Ref2: case DW_FORM.Strx2: case DW_FORM.Addrx2:
                    return offsetRef(form, header, reader.ReadUInt16());
                // The three-byte index forms have no fixed-width reader, so they go through the
                // size-based reader.
                case DW_FORM.Strx3: case DW_FORM.Addrx3: return reader.readUnsigned(3);
                case DW_FORM.Data4: case DW_FORM.Ref4: case DW_FORM.Strx4: case DW_FORM.Addrx4: case DW_FORM.RefSup4:
                    return offsetRef(form, header, reader.ReadUInt32());
                case DW_FORM.Data8: case DW_FORM.Ref8: case DW_FORM.RefSig8: case DW_FORM.RefSup8:
                    return offsetRef(form, header, reader.ReadUInt64());
                case DW_FORM.Udata: case DW_FORM.RefUdata: case DW_FORM.Strx: case DW_FORM.Addrx:
                case DW_FORM.Loclistx: case DW_FORM.Rnglistx:
                    return offsetRef(form, header, reader.readULEB128());
                case DW_FORM.Sdata: return reader.readSLEB128();
                case DW_FORM.ImplicitConst: return implicitConst;
                case DW_FORM.String: return reader.readCString();
                // Strings held in .debug_str and .debug_line_str are stored as an offset whose
                // width follows the unit's 32- or 64-bit format.
                case DW_FORM.Strp: return ELFReader.getString(strData, reader.readUnsigned(header.OffsetSize));
                case DW_FORM.LineStrp: return ELFReader.getString(lineStrData, reader.readUnsigned(header.OffsetSize));
                case DW_FORM.StrpSup: case DW_FORM.SecOffset: return reader.readUnsigned(header.OffsetSize);
                // A DWARF 2 unit sizes this reference like an address; later versions size it like
                // a section offset.
                case DW_FORM.RefAddr: return reader.readUnsigned(header.Version == 2 ? header.AddressSize : header.OffsetSize);
                case DW_FORM.Flag: return reader.ReadByte() != 0;
                case DW_FORM.FlagPresent: return true;
                case DW_FORM.Block1: return reader.ReadBytes(reader.ReadByte());
                case DW_FORM.Block2: return reader.ReadBytes(reader.ReadUInt16());
                case DW_FORM.Block4: return reader.ReadBytes((int)reader.ReadUInt32());
                case DW_FORM.Block: case DW_FORM.Exprloc: return reader.ReadBytes((int)reader.readULEB128());
                case DW_FORM.Data16: return reader.ReadBytes(16);
                case DW_FORM.Indirect:
                    form = (DW_FORM)reader.readULEB128();
                    // The actual form follows as a ULEB128. Reading it recursively lets it be any
                    // other form, including another indirect form.
                    return readValue(reader, header, ref form, implicitConst);
            }
            throw new InvalidDataException("DWARF: unknown form " + form);
        }

        /// <summary>
        /// References within the unit become offsets in .debug_info.
        /// </summary>
        static ulong offsetRef(DW_FORM form, UnitHeader header, ulong value)
        {
            // Only the unit-relative reference forms, Ref1 to RefUdata, get the unit's start
            // added, which relies on their consecutive numbering. For a unit at 0x100, a Ref4
            // value of 0x2A becomes 0x12A. Data, index and signature values pass through
            // unchanged.
            return form >= DW_FORM.Ref1 && form <= DW_FORM.RefUdata ? header.Offset + value : value;
        }

        internal ulong readAddress(byte[] data, int offset, int size)
        {
            ulong value = 0;
            for (int i = 0; i < size; ++i)
                value |= (ulong)data[offset + i] << (8 * (BigEndian ? size - 1 - i : i));
            return value;
        }

        /// <summary>
        /// The offset of a DWARF 2 member location expression (DW_OP_plus_uconst n).
        /// </summary>
        internal static ulong evalPlusUConst(byte[] expr)
        {
            // Any other expression, or one too short to hold an operand, yields an offset of 0.
            if (expr.Length < 2 || expr[0] != 0x23)
                return 0;
            // The operand is read from the bytes after the opcode. For example, 23 08 gives 8, and
            // 23 90 01 gives 144.
            var reader = new ELFReader(new MemoryStream(expr, 1, expr.Length - 1), false);
            return reader.readULEB128();
        }

        #endregion

        #region Types

        /// <summary>
        /// The entry the reference attribute at of entry points to, or null.
        /// </summary>
        internal AbbrevEntry getReferenced(AbbrevEntry entry, DW_AT at)
        {
            var attr = entry?.getAttribute(at);
            AbbrevEntry target;
            // Null results cover a missing entry, a missing or non-reference attribute, and a
            // target offset not present in the parsed entries.
            if (attr == null || !attr.IsReference || !entries.TryGetValue((ulong)attr.Value, out target))
                return null;
            return target;
        }

        /// <summary>
        /// The type of a variable, taken from its declaration for a definition that has none.
        /// </summary>
        AbbrevEntry getVariableType(AbbrevEntry variable)
        {
            // The fallback follows the definition's Specification reference and takes the type of
            // that declaration.
            return getReferenced(variable, DW_AT.Type) ?? getReferenced(getReferenced(variable, DW_AT.Specification), DW_AT.Type);
        }

        /// <summary>
        /// Follows typedefs and qualifiers (and with arrays, array types) down to the type itself.
        /// </summary>
        internal AbbrevEntry strip(AbbrevEntry type, bool arrays)
        {
            // Each pass follows the Type reference one step. Typedef to const int, for example,
            // ends at the int base type.
            while (type != null)
            {
                switch (type.TAG)
                {
                    case DW_TAG.Typedef:
                    case DW_TAG.Const_type:
                    case DW_TAG.Volatile_type:
                    case DW_TAG.Restrict_type:
                    case DW_TAG.Atomic_type:
                        break;
                    case DW_TAG.Array_type:
                        if (arrays)
                            break;
                        return type;
                    default:
                        return type;
                }
                type = getReferenced(type, DW_AT.Type);
            }
            // The chain ran out without reaching a real type, as for a pointer to void or a type
            // without a Type reference.
            return null;
        }

        /// <summary>
        /// The element type of an array type, adding its dimensions to dims; type itself if it is
        /// no array.
        /// </summary>
        AbbrevEntry getArrayElement(AbbrevEntry type, List<uint> dims)
        {
            // Typedefs and qualifiers in front of an array are looked through, but an array itself
            // is not.
            var array = strip(type, false);
            if (array == null || array.TAG != DW_TAG.Array_type)
                return type;
            // Each subrange child is one dimension, in declaration order, so int[4][3] adds 4 and
            // then 3.
            foreach (var sub in array.Childs)
            {
                if (sub.TAG != DW_TAG.Subrange_type)
                    continue;
                ulong count = sub.getUnsigned(DW_AT.Count, ulong.MaxValue);
                if (count == ulong.MaxValue)
                {
                    // No (constant) upper bound, or -1: an array of unknown or no size.
                    ulong upper = sub.getUnsigned(DW_AT.UpperBound, ulong.MaxValue);
                    // Without a count, the dimension is the upper bound minus the lower bound
                    // (default 0) plus one; bounds 0 to 9 give 10. A missing upper bound gives 0.
                    count = upper == ulong.MaxValue ? 0 : upper - sub.getUnsigned(DW_AT.LowerBound, 0) + 1;
                }
                dims.Add((uint)count);
            }
            // The element type is checked again, so an array whose element is itself an array
            // type, for example through a typedef, adds its dimensions as well.
            return getArrayElement(getReferenced(array, DW_AT.Type), dims);
        }

        /// <summary>
        /// The size of a type in bytes.
        /// </summary>
        internal ulong getByteSize(AbbrevEntry type)
        {
            // Arrays are not stripped here, because an array without a byte size needs its
            // dimensions multiplied below.
            type = strip(type, false);
            if (type == null)
                return 0;
            var size = type.getAttribute(DW_AT.ByteSize);
            // An explicit byte size always takes precedence over the size derived from the tag.
            if (size != null)
                return type.getUnsigned(DW_AT.ByteSize, 0);
            switch (type.TAG)
            {
                case DW_TAG.Pointer_type:
                case DW_TAG.Reference_type:
                    return type.Unit.Header.AddressSize;
                case DW_TAG.Array_type:
                    var dims = new List<uint>();
                    var element = getArrayElement(type, dims);
                    ulong count = 1;
                    foreach (var dim in dims)
                        count *= dim;
                    // The dimensions are multiplied with the element size. {4,3} with a 4-byte
                    // element gives 48, and any zero dimension makes the whole size 0.
                    return count * getByteSize(element);
            }
            return 0;
        }

        /// <summary>
        /// The C text of the variable's type, e.g. "point_t", "int[4][3]", "const char *".
        /// </summary>
        public string getTypeStr(AbbrevEntryVariable variable)
        {
            return getTypeStr(getVariableType(variable));
        }

        internal string getTypeStr(AbbrevEntry type)
        {
            if (type == null)
                return "void";
            // The referenced type is looked up before the switch, because pointers, references,
            // qualifiers and unnamed types all build on it.
            var target = getReferenced(type, DW_AT.Type);
            string name = string.IsNullOrEmpty(type.Name) ? "<anonymous>" : type.Name;
            switch (type.TAG)
            {
                case DW_TAG.Structure_type: return "struct " + name;
                case DW_TAG.Union_type: return "union " + name;
                case DW_TAG.Class_type: return "class " + name;
                case DW_TAG.EnumerationType: return "enum " + name;
                // The text is built outward from the target. A pointer to const char gives "const
                // char *".
                case DW_TAG.Pointer_type: return getTypeStr(target) + " *";
                case DW_TAG.Reference_type: return getTypeStr(target) + " &";
                case DW_TAG.Const_type: return "const " + getTypeStr(target);
                case DW_TAG.Volatile_type: return "volatile " + getTypeStr(target);
                case DW_TAG.Subroutine_type: return getTypeStr(target) + " ()";
                case DW_TAG.Array_type:
                    var dims = new List<uint>();
                    var element = getArrayElement(type, dims);
                    // The element text comes first and the dimensions follow it, so int[4][3]
                    // reads like its C declaration.
                    var sb = new StringBuilder(getTypeStr(element));
                    foreach (var dim in dims)
                        sb.Append("[" + dim + "]");
                    return sb.ToString();
                default:
                    // Base types and typedefs show their own name. Unnamed entries with other
                    // tags, such as restrict, pass through to their target.
                    return string.IsNullOrEmpty(type.Name) ? getTypeStr(target) : type.Name;
            }
        }

        #endregion

        #region Symbols

        /// <summary>
        /// Fills the members of a structure or union value (of the element of an array of them)
        /// once.
        /// </summary>
        public void expandSymbol(SymbolValue value)
        {
            if (value.IsExpanded)
                return;
            // The flag is set before the type check, so values that are not structures are also
            // visited only once and keep null Childs.
            value.IsExpanded = true;
            // Arrays are stripped, so an array of structures expands the members of one element.
            var type = strip(value.Type, true);
            if (type == null || (type.TAG != DW_TAG.Structure_type && type.TAG != DW_TAG.Union_type && type.TAG != DW_TAG.Class_type))
                return;
            var childs = new List<SymbolValue>();
            foreach (var entry in type.Childs)
            {
                var member = entry as AbbrevEntryMember;
                if (member == null)
                    continue;
                var memberType = getReferenced(member, DW_AT.Type);
                // The member bit offset is counted in bits from the start of the structure, so a
                // plain member's byte offset is that value divided by 8.
                ulong byteOffset = member.BitOffset / 8;
                int bitOffset = 0;
                if (member.BitSize != 0)
                {
                    // The storage unit is the member type's size, aligned to it.
                    ulong unitBits = Math.Max(getByteSize(memberType), 1) * 8;
                    ulong unitStart = member.BitOffset / unitBits * unitBits;
                    byteOffset = unitStart / 8;
                    ulong first = member.BitOffset - unitStart;
                    // Example: an offset of 37, a width of 3 and a 4-byte type give a unit at bit
                    // 32 (byte 4) and first bit 5. Little-endian keeps 5; big-endian counts from
                    // the other end, 32-5-3 = 24.
                    bitOffset = (int)(BigEndian ? unitBits - first - member.BitSize : first);
                }
                // The child address adds the offset to the parent's address, which for an array is
                // its first element.
                childs.Add(new SymbolValue(this, member.Name, value.Address + byteOffset, member, memberType, member.BitSize, bitOffset));
            }
            value.Childs = childs;
        }

        /// <summary>
        /// One designator part: a name without dots or brackets, followed by any number of decimal
        /// indexes. "b[2][1]" splits into "b" and "[2][1]".
        /// </summary>
        static readonly Regex DesignatorPart = new Regex(@"^([^.\[\]]+)((?:\[\d+\])*)$");

        /// <summary>
        /// Finds a variable, a member or an array element by its designator, e.g. "a.b[2].c",
        /// giving its address.
        /// </summary>
        public bool tryFindSymbol(string designator, out SymbolValue value, out ulong address)
        {
            value = null;
            address = 0;
            // The parts are taken left to right, and each part is looked up inside the value found
            // for the part before it. An empty designator produces one empty part, which fails the
            // pattern.
            foreach (var part in designator.Split('.'))
            {
                var match = DesignatorPart.Match(part);
                if (!match.Success)
                    return false;
                string name = match.Groups[1].Value;
                SymbolValue found = null;
                if (value == null)
                    Symbols.TryGetValue(name, out found);
                else
                {
                    expandSymbol(value);
                    // If several members share a name, the last one wins, because later matches
                    // overwrite earlier ones.
                    foreach (var child in value.Childs ?? new List<SymbolValue>())
                        if (child.Name == name)
                            found = child;
                }
                if (found == null)
                    return false;
                // Members carry addresses within their parent's first element.
                address = value == null ? found.Address : address + found.Address - value.Address;
                value = found;
                var indexes = match.Groups[2].Value;
                if (indexes.Length > 0)
                {
                    if (value.ArrayDim == null)
                        return false;
                    var numbers = indexes.Trim('[', ']').Split(new[] { "][" }, StringSplitOptions.None);
                    // Every dimension must be indexed; partial indexing, such as one index on a
                    // two-dimensional array, fails.
                    if (numbers.Length != value.ArrayDim.Length)
                        return false;
                    ulong index = 0;
                    for (int i = 0; i < numbers.Length; ++i)
                    {
                        uint n = uint.Parse(numbers[i]);
                        if (n >= value.ArrayDim[i])
                            return false;
                        // The indexes are combined in row-major order: dims {3,4} with "[2][1]"
                        // give 2*4+1 = 9 elements, which is 9*EntrySize bytes past the first
                        // element.
                        index = index * value.ArrayDim[i] + n;
                    }
                    address += index * value.EntrySize;
                }
            }
            return value != null;
        }

        #endregion
    }
}
