using System.Globalization;

namespace bravelia.Helpers
{
    /// <summary>
    /// Stores information about minimum and maximum value
    /// </summary>
    public struct sRange
    {
        /// <summary>
        /// Nothing here enforces Min &lt;= Max.
        /// </summary>
        public double Min;
        public double Max;

        /// <summary>
        /// Invariant culture keeps the decimal point fixed regardless of the user's locale.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Min={0} Max={1}", Min, Max);
        }
    }
}
