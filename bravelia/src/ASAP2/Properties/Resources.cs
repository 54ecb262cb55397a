/*
 * Fixed texts for file dialog filters, file extensions, an error format, column captions and an
 * HTML page head, each a static expression-bodied property with no state behind it.
 */
namespace bravelia.ASAP2.Properties
{
    /// <summary>
    /// Texts of the A2L library (its .resx never shipped: the plainest values their uses need).
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Filter strings alternate a label and its wildcard pattern, separated by '|', in the form
        /// file dialogs take.
        /// </summary>
        public static string strDataFileFilter => "Intel-HEX files (*.hex)|*.hex|Motorola S-Record files (*.s19)|*.s19|All files (*.*)|*.*";
        public static string strCalImportFileFilter => "DCM files (*.dcm)|*.dcm|PAR files (*.par)|*.par|Matlab files (*.m)|*.m|CDF files (*.cdf)|*.cdf|All files (*.*)|*.*";
        public static string strCalExportFileFilter => "DCM files (*.dcm)|*.dcm|PAR files (*.par)|*.par|Matlab files (*.m)|*.m|CDF files (*.cdf)|*.cdf";
        public static string strHexExt => ".hex";
        public static string strs19Ext => ".s19";
        public static string strErrFmtStr => "Invalid format: {0}";
        public static string strName => "Name";
        public static string strType => "Type";
        public static string strStartAddress => "Start address";
        public static string strODXHtml => "<html><head><meta charset=\"utf-8\"></head><body>";
    }
}
