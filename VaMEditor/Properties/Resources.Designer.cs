namespace bravelia.VaMEditor.Properties {
    /// <summary>
    /// The images and texts of the value editors, read from Resources.resx.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("bravelia.VaMEditor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        public static System.Drawing.Bitmap CaseSensitive => (System.Drawing.Bitmap)ResourceManager.GetObject("CaseSensitive", resourceCulture);
        public static System.Drawing.Bitmap CharAscii => (System.Drawing.Bitmap)ResourceManager.GetObject("CharAscii", resourceCulture);
        public static System.Drawing.Bitmap CharCuboid => (System.Drawing.Bitmap)ResourceManager.GetObject("CharCuboid", resourceCulture);
        public static System.Drawing.Bitmap CharCurve => (System.Drawing.Bitmap)ResourceManager.GetObject("CharCurve", resourceCulture);
        public static System.Drawing.Bitmap CharMap => (System.Drawing.Bitmap)ResourceManager.GetObject("CharMap", resourceCulture);
        public static System.Drawing.Bitmap CharValue => (System.Drawing.Bitmap)ResourceManager.GetObject("CharValue", resourceCulture);
        public static System.Drawing.Bitmap CharValueblock => (System.Drawing.Bitmap)ResourceManager.GetObject("CharValueblock", resourceCulture);
        public static System.Drawing.Bitmap Edit => (System.Drawing.Bitmap)ResourceManager.GetObject("Edit", resourceCulture);
        public static System.Drawing.Bitmap Frame => (System.Drawing.Bitmap)ResourceManager.GetObject("Frame", resourceCulture);
        public static System.Drawing.Bitmap Measurement => (System.Drawing.Bitmap)ResourceManager.GetObject("Measurement", resourceCulture);
        public static System.Drawing.Bitmap SearchAny => (System.Drawing.Bitmap)ResourceManager.GetObject("SearchAny", resourceCulture);
        public static System.Drawing.Bitmap Time => (System.Drawing.Bitmap)ResourceManager.GetObject("Time", resourceCulture);
        public static string strDocOsci => ResourceManager.GetString("strDocOsci", resourceCulture);
        public static string strHex => ResourceManager.GetString("strHex", resourceCulture);
        public static string strMessage => ResourceManager.GetString("strMessage", resourceCulture);
        public static string strOpenChannels => ResourceManager.GetString("strOpenChannels", resourceCulture);
        public static string strPresentInSource => ResourceManager.GetString("strPresentInSource", resourceCulture);
        public static string strTTCaseSensitive => ResourceManager.GetString("strTTCaseSensitive", resourceCulture);
        public static string strTTContainsOnly => ResourceManager.GetString("strTTContainsOnly", resourceCulture);
        public static string strTTFilterOnPresent => ResourceManager.GetString("strTTFilterOnPresent", resourceCulture);
        public static string strTTSearchAddress => ResourceManager.GetString("strTTSearchAddress", resourceCulture);
        public static string strUnit => ResourceManager.GetString("strUnit", resourceCulture);
        public static string strValue => ResourceManager.GetString("strValue", resourceCulture);
    }
}
