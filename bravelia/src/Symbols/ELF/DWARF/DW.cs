/*
 * Names the numeric codes of DWARF debugging information: entry tags, attribute names, attribute
 * forms, base type encodings and source languages. Each member has an explicit value, so the order
 * of members does not matter, and any value without a member still casts into its enum and prints
 * as a number. Attribute.ToString turns Language and Encoding values into DW_LANG and DW_ATE
 * names. System.ComponentModel supplies the Description attribute that gives each language its
 * display text.
 */
using System.ComponentModel;

namespace bravelia.Symbols.ELF.DWARF
{
    /// <summary>
    /// DWARF tags of the debugging information entries (DWARF 2 to 5). Tags not listed keep their
    /// numeric value.
    /// </summary>
    public enum DW_TAG
    {
        Array_type = 0x01,
        Class_type = 0x02,
        EntryPoint = 0x03,
        EnumerationType = 0x04,
        FormalParameter = 0x05,
        Label = 0x0a,
        LexicalBlock = 0x0b,
        Member = 0x0d,
        Pointer_type = 0x0f,
        Reference_type = 0x10,
        CompileUnit = 0x11,
        Structure_type = 0x13,
        Subroutine_type = 0x15,
        Typedef = 0x16,
        Union_type = 0x17,
        UnspecifiedParameters = 0x18,
        Variant = 0x19,
        InlinedSubroutine = 0x1d,
        Subrange_type = 0x21,
        Base_type = 0x24,
        Const_type = 0x26,
        Constant = 0x27,
        Enumerator = 0x28,
        Subprogram = 0x2e,
        Variable = 0x34,
        Volatile_type = 0x35,
        Restrict_type = 0x37,
        Namespace = 0x39,
        Unspecified_type = 0x3b,
        PartialUnit = 0x3c,
        Atomic_type = 0x47,
        CallSite = 0x48,
        /// <summary>
        /// GNU extension tag, numbered above the standard tag values.
        /// </summary>
        GNUCallSite = 0x4109,
    }

    /// <summary>
    /// DWARF attribute names (DWARF 2 to 5). Attributes not listed keep their numeric value.
    /// </summary>
    public enum DW_AT
    {
        Sibling = 0x01,
        Location = 0x02,
        Name = 0x03,
        ByteSize = 0x0b,
        BitOffset = 0x0c,
        BitSize = 0x0d,
        StmtList = 0x10,
        LowPc = 0x11,
        HighPc = 0x12,
        Language = 0x13,
        CompDir = 0x1b,
        ConstValue = 0x1c,
        Inline = 0x20,
        LowerBound = 0x22,
        Producer = 0x25,
        Prototyped = 0x27,
        UpperBound = 0x2f,
        AbstractOrigin = 0x31,
        Accessibility = 0x32,
        Artificial = 0x34,
        Count = 0x37,
        DataMemberLocation = 0x38,
        DeclColumn = 0x39,
        DeclFile = 0x3a,
        DeclLine = 0x3b,
        Declaration = 0x3c,
        Encoding = 0x3e,
        External = 0x3f,
        FrameBase = 0x40,
        Specification = 0x47,
        Type = 0x49,
        Ranges = 0x55,
        DataBitOffset = 0x6b,
        /// <summary>
        /// Listed after DataBitOffset (0x6b) even though its value is lower; the explicit values
        /// keep this harmless.
        /// </summary>
        MainSubprogram = 0x6a,
        Linkage_name = 0x6e,
        CallAllCalls = 0x7a,
        Alignment = 0x88,
    }

    /// <summary>
    /// DWARF attribute forms (DWARF 2 to 5).
    /// </summary>
    public enum DW_FORM
    {
        Addr = 0x01,
        Block2 = 0x03,
        Block4 = 0x04,
        Data2 = 0x05,
        Data4 = 0x06,
        Data8 = 0x07,
        String = 0x08,
        Block = 0x09,
        Block1 = 0x0a,
        Data1 = 0x0b,
        Flag = 0x0c,
        Sdata = 0x0d,
        Strp = 0x0e,
        Udata = 0x0f,
        /// <summary>
        /// Attribute.IsReference counts RefAddr plus the contiguous range Ref1 to RefUdata (0x11 to
        /// 0x15) as references, so those values must stay as they are. RefSup4, RefSup8 and RefSig8
        /// lie outside that range and are not treated as references there.
        /// </summary>
        RefAddr = 0x10,
        Ref1 = 0x11,
        Ref2 = 0x12,
        Ref4 = 0x13,
        Ref8 = 0x14,
        RefUdata = 0x15,
        Indirect = 0x16,
        SecOffset = 0x17,
        Exprloc = 0x18,
        FlagPresent = 0x19,
        Strx = 0x1a,
        Addrx = 0x1b,
        RefSup4 = 0x1c,
        StrpSup = 0x1d,
        Data16 = 0x1e,
        LineStrp = 0x1f,
        RefSig8 = 0x20,
        /// <summary>
        /// In DWARF 5 the constant of this form is stored in the abbreviation declaration in
        /// .debug_abbrev, not in the entry in .debug_info.
        /// </summary>
        ImplicitConst = 0x21,
        Loclistx = 0x22,
        Rnglistx = 0x23,
        RefSup8 = 0x24,
        Strx1 = 0x25,
        Strx2 = 0x26,
        Strx3 = 0x27,
        Strx4 = 0x28,
        Addrx1 = 0x29,
        Addrx2 = 0x2a,
        Addrx3 = 0x2b,
        Addrx4 = 0x2c,
    }

    /// <summary>
    /// Base type encodings.
    /// </summary>
    public enum DW_ATE
    {
        /// <summary>
        /// Attribute.ToString casts a ulong Encoding value to this enum, so an encoding without a
        /// member, such as 0x09, prints as the number 9.
        /// </summary>
        Address = 0x01,
        Boolean = 0x02,
        ComplexFloat = 0x03,
        Float = 0x04,
        Signed = 0x05,
        SignedChar = 0x06,
        Unsigned = 0x07,
        UnsignedChar = 0x08,
        UTF = 0x10,
    }

    /// <summary>
    /// Source languages of a compile unit.
    /// </summary>
    public enum DW_LANG
    {
        /// <summary>
        /// Attribute.ToString prints the member name (for example C_plus_plus), not this
        /// Description text.
        /// </summary>
        [Description("ANSI C89")]
        C89 = 0x01,
        [Description("K&R C")]
        C = 0x02,
        [Description("Ada 83")]
        Ada83 = 0x03,
        [Description("C++")]
        C_plus_plus = 0x04,
        [Description("Fortran 77")]
        Fortran77 = 0x07,
        [Description("Fortran 90")]
        Fortran90 = 0x08,
        [Description("Pascal 83")]
        Pascal83 = 0x09,
        [Description("Java")]
        Java = 0x0b,
        [Description("C99")]
        C99 = 0x0c,
        [Description("Ada 95")]
        Ada95 = 0x0d,
        [Description("Fortran 95")]
        Fortran95 = 0x0e,
        [Description("Objective C")]
        ObjC = 0x10,
        [Description("Objective C++")]
        ObjC_plus_plus = 0x11,
        [Description("D")]
        D = 0x13,
        [Description("Rust")]
        Rust = 0x1c,
        [Description("C11")]
        C11 = 0x1d,
        /// <summary>
        /// C++ 03 and C++ 11 (0x19, 0x1a) are listed after C11 (0x1d); order is irrelevant because
        /// each value is explicit.
        /// </summary>
        [Description("C++ 03")]
        C_plus_plus_03 = 0x19,
        [Description("C++ 11")]
        C_plus_plus_11 = 0x1a,
        [Description("C++ 14")]
        C_plus_plus_14 = 0x21,
        [Description("C17")]
        C17 = 0x2c,
        /// <summary>
        /// 0x8001 falls in the vendor-defined language range, which starts at 0x8000.
        /// </summary>
        [Description("MIPS assembler")]
        Mips_Assembler = 0x8001,
    }
}
