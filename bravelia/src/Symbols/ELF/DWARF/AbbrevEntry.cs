using System;
using System.Collections.Generic;
using System.Linq;

namespace bravelia.Symbols.ELF.DWARF
{
    /// <summary>
    /// One attribute of a debugging information entry. Value is a string, a bool (flags), a long
    /// (signed constants), a byte[] (blocks, expressions) or else a ulong; references hold the
    /// offset of the referenced entry in .debug_info.
    /// </summary>
    public sealed class Attribute
    {
        public DW_AT AT { get; private set; }
        public DW_FORM Form { get; private set; }
        public object Value { get; private set; }

        internal Attribute(DW_AT at, DW_FORM form, object value)
        {
            AT = at;
            Form = form;
            Value = value;
        }

        internal bool IsReference
        {
            get
            {
                return Form == DW_FORM.RefAddr || (Form >= DW_FORM.Ref1 && Form <= DW_FORM.RefUdata);
            }
        }

        /// <summary>
        /// E.g. "Name: point", "Type: &lt;0x5a&gt;", "Location: 03 20 40 00 00".
        /// </summary>
        public override string ToString()
        {
            string text;
            var block = Value as byte[];
            if (block != null)
                text = string.Join(" ", block.Select(b => b.ToString("X2")));
            else if (IsReference)
                text = string.Format("<0x{0:X}>", Value);
            else if (AT == DW_AT.Language && Value is ulong)
                text = ((DW_LANG)(ulong)Value).ToString();
            else if (AT == DW_AT.Encoding && Value is ulong)
                text = ((DW_ATE)(ulong)Value).ToString();
            else if (AT == DW_AT.LowPc || AT == DW_AT.StmtList || Form == DW_FORM.Addr)
                text = string.Format("0x{0:X}", Value);
            else
                text = Value.ToString();
            return AT + ": " + text;
        }
    }

    /// <summary>
    /// The header of a unit in .debug_info.
    /// </summary>
    public sealed class UnitHeader
    {
        /// <summary>Offset of the unit in .debug_info.</summary>
        public ulong Offset { get; internal set; }
        public ulong Length { get; internal set; }
        public ushort Version { get; internal set; }
        /// <summary>DW_UT unit type (DWARF 5; 1 = compile unit before).</summary>
        public byte UnitType { get; internal set; }
        public ulong AbbrevOffset { get; internal set; }
        public byte AddressSize { get; internal set; }
        /// <summary>4 in the 32-bit DWARF format, 8 in the 64-bit one.</summary>
        public int OffsetSize { get; internal set; }
    }

    /// <summary>
    /// One unit of .debug_info with its top level entries (the compile unit entry).
    /// </summary>
    public sealed class CompilationUnit
    {
        public UnitHeader Header { get; private set; }
        public List<AbbrevEntry> RootEntries { get; private set; }

        internal CompilationUnit(UnitHeader header)
        {
            Header = header;
            RootEntries = new List<AbbrevEntry>();
        }
    }

    /// <summary>
    /// One declaration of .debug_abbrev: the tag and the attributes with their forms that entries
    /// using its code carry.
    /// </summary>
    internal sealed class Abbreviation
    {
        internal DW_TAG Tag;
        internal bool HasChildren;
        internal readonly List<Tuple<DW_AT, DW_FORM, long>> Specs = new List<Tuple<DW_AT, DW_FORM, long>>();
    }

    /// <summary>
    /// A debugging information entry, built from its abbreviation: tag, attributes and the child
    /// entries (members of a structure, enumerators, subranges of an array, ...).
    /// </summary>
    public class AbbrevEntry
    {
        readonly List<AbbrevEntry> childs = new List<AbbrevEntry>();
        readonly List<Tuple<ulong, Attribute>> attributes = new List<Tuple<ulong, Attribute>>();

        public DW_TAG TAG { get; private set; }
        /// <summary>Offset of the entry in .debug_info.</summary>
        public ulong Offset { get; private set; }
        public AbbrevEntry Parent { get; private set; }
        public CompilationUnit Unit { get; private set; }
        /// <summary>The entry's name; empty if it has none.</summary>
        public string Name { get; internal set; }
        public IList<AbbrevEntry> Childs { get { return childs; } }
        /// <summary>The attributes in file order, each with its offset in .debug_info.</summary>
        public IList<Tuple<ulong, Attribute>> Attributes { get { return attributes; } }

        internal static AbbrevEntry create(DW_TAG tag)
        {
            switch (tag)
            {
                case DW_TAG.CompileUnit: return new AbbrevEntryCU();
                case DW_TAG.Variable: return new AbbrevEntryVariable();
                case DW_TAG.Member: return new AbbrevEntryMember();
                default: return new AbbrevEntry();
            }
        }

        internal void init(DW_TAG tag, ulong offset, CompilationUnit unit, AbbrevEntry parent)
        {
            TAG = tag;
            Offset = offset;
            Unit = unit;
            Parent = parent;
            if (parent != null)
                parent.childs.Add(this);
            else
                unit.RootEntries.Add(this);
        }

        internal void addAttribute(ulong offset, Attribute attr)
        {
            attributes.Add(new Tuple<ulong, Attribute>(offset, attr));
        }

        /// <summary>
        /// Called once all attributes are read.
        /// </summary>
        internal virtual void complete(DWARFInfo info)
        {
            Name = getAttribute(DW_AT.Name)?.Value as string;
            if (Name == null)
            {
                // A definition names its declaration instead of itself.
                var decl = info.getReferenced(this, DW_AT.Specification) ?? info.getReferenced(this, DW_AT.AbstractOrigin);
                Name = decl?.Name ?? string.Empty;
            }
        }

        /// <summary>
        /// The attribute at, or null.
        /// </summary>
        public Attribute getAttribute(DW_AT at)
        {
            foreach (var attr in attributes)
                if (attr.Item2.AT == at)
                    return attr.Item2;
            return null;
        }

        /// <summary>
        /// The constant value of attribute at; defaultValue if there is none (or a reference or
        /// expression instead).
        /// </summary>
        internal ulong getUnsigned(DW_AT at, ulong defaultValue)
        {
            var attr = getAttribute(at);
            var value = attr == null || attr.IsReference ? null : attr.Value;
            if (value is ulong)
                return (ulong)value;
            if (value is long)
                return (ulong)(long)value;
            return defaultValue;
        }

        /// <summary>
        /// The nearest enclosing entry of type T, or null.
        /// </summary>
        public T getParent<T>() where T : AbbrevEntry
        {
            for (var entry = Parent; entry != null; entry = entry.Parent)
                if (entry is T)
                    return (T)entry;
            return null;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? TAG.ToString() : Name + "@" + TAG;
        }
    }

    /// <summary>
    /// The compile unit entry.
    /// </summary>
    public sealed class AbbrevEntryCU : AbbrevEntry
    {
        public UnitHeader UH { get { return Unit.Header; } }
        public DW_LANG Language { get { return (DW_LANG)getUnsigned(DW_AT.Language, 0); } }
        public string Producer { get { return getAttribute(DW_AT.Producer)?.Value as string ?? string.Empty; } }
    }

    /// <summary>
    /// A member of a structure, union or class.
    /// </summary>
    public sealed class AbbrevEntryMember : AbbrevEntry
    {
        /// <summary>Offset of the member's first bit from the start of its parent.</summary>
        public ulong BitOffset { get; private set; }
        /// <summary>Number of bits of a bit field, 0 for other members.</summary>
        public ulong BitSize { get; private set; }

        internal override void complete(DWARFInfo info)
        {
            base.complete(info);
            BitSize = getUnsigned(DW_AT.BitSize, 0);
            var dataBitOffset = getAttribute(DW_AT.DataBitOffset);
            if (dataBitOffset != null)
            {
                BitOffset = getUnsigned(DW_AT.DataBitOffset, 0);
                return;
            }
            // DWARF 2/3: byte offset of the storage unit; DW_AT_bit_offset counts from its most
            // significant bit.
            ulong byteOffset = 0;
            var location = getAttribute(DW_AT.DataMemberLocation);
            if (location != null)
            {
                var block = location.Value as byte[];
                byteOffset = block == null ? getUnsigned(DW_AT.DataMemberLocation, 0) : DWARFInfo.evalPlusUConst(block);
            }
            BitOffset = byteOffset * 8;
            var msbOffset = getAttribute(DW_AT.BitOffset);
            if (msbOffset != null)
            {
                ulong storageBits = getUnsigned(DW_AT.ByteSize, 0) * 8;
                ulong bitOffset = getUnsigned(DW_AT.BitOffset, 0);
                BitOffset += info.BigEndian ? bitOffset : storageBits - bitOffset - BitSize;
            }
        }
    }

    /// <summary>
    /// A variable: its address (Location) if it has a static one, ulong.MaxValue otherwise.
    /// </summary>
    public sealed class AbbrevEntryVariable : AbbrevEntry
    {
        public ulong Location { get; private set; }
        public bool IsExternal { get; private set; }

        internal override void complete(DWARFInfo info)
        {
            base.complete(info);
            var decl = info.getReferenced(this, DW_AT.Specification);
            IsExternal = (getAttribute(DW_AT.External)?.Value as bool? ?? false)
                || (decl?.getAttribute(DW_AT.External)?.Value as bool? ?? false);
            Location = ulong.MaxValue;
            var expr = getAttribute(DW_AT.Location)?.Value as byte[];
            // DW_OP_addr followed by the address.
            if (expr != null && expr.Length == 1 + UH.AddressSize && expr[0] == 0x03)
                Location = info.readAddress(expr, 1, UH.AddressSize);
        }

        UnitHeader UH { get { return Unit.Header; } }
    }
}
