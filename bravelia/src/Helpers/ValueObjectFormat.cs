using System.ComponentModel;

namespace bravelia.Helpers
{
    /// <summary>
    /// Output format
    /// </summary>
    public enum ValueObjectFormat
    {
        /// <summary>
        /// The order sets the values 0..3; the Description text is what editors display.
        /// </summary>
        [Description("Physical values")]
        Physical,
        [Description("Raw values (decimal)")]
        Raw,     // Raw value decimal
        [Description("Raw values (hexadecimal)")]
        RawHex,  // Raw value hex)
        [Description("Raw values (binary)")]
        RawBin   // Raw value bin
    }
}
