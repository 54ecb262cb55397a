using System.ComponentModel;

namespace bravelia.Helpers
{
    /// <summary>
    /// Defines the different data types of ASAP2
    /// </summary>
    public enum DATA_TYPE
    {
        /// <summary>
        /// The numeric values are fixed codes; keep them when adding new types.
        /// </summary>
        [Description("8 Bit unsigned")]
        UBYTE = 0,           //!< %usigned 8 Bit value type.
        [Description("8 Bit signed")]
        SBYTE = 1,           //!< %signed 8 Bit value type.
        [Description("16 Bit unsigned")]
        UWORD = 2,           //!< %usigned 16 Bit value type.
        [Description("16 Bit signed")]
        SWORD = 3,           //!< %signed 16 Bit value type.
        [Description("32 Bit unsigned")]
        ULONG = 4,           //!< %usigned 32 Bit value type.
        [Description("32 Bit signed")]
        SLONG = 5,           //!< %signed 32 Bit value type.
        [Description("32 Bit float")]
        FLOAT32_IEEE = 6,    //!< 32 Bit IEEE 754 float value type.
        [Description("64 Bit unsigned")]
        A_UINT64 = 7,        //!< %usigned 64 Bit value type.
        [Description("64 Bit signed")]
        A_INT64 = 8,         //!< %signed 64 Bit value type.
        [Description("64 Bit float")]
        FLOAT64_IEEE = 9,    //!< 64 Bit IEEE 754 float value type.
        [Description("16 Bit float")]
        FLOAT16_IEEE = 10,   //!< 16 Bit float value type.
        [Description("Bitfield")]
        BITFIELD = 11,       //!< Bit field value type.
    }
}
