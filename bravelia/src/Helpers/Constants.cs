namespace bravelia.Helpers
{
    public static class Constants
    {
        /// <summary>
        /// Splits a text into its lines.
        /// </summary>
        public static readonly char[] CRLF_DELIMITER = { '\r', '\n' };
    }
}
