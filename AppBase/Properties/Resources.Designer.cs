namespace AppBase.Properties {
    /// <summary>
    /// The images and texts of AppBase, read from Resources.resx.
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
                    resourceMan = new global::System.Resources.ResourceManager("AppBase.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        public static System.Drawing.Bitmap AppWindow => (System.Drawing.Bitmap)ResourceManager.GetObject("AppWindow", resourceCulture);
        public static System.Drawing.Bitmap CaseSensitive => (System.Drawing.Bitmap)ResourceManager.GetObject("CaseSensitive", resourceCulture);
        public static System.Drawing.Bitmap Close => (System.Drawing.Bitmap)ResourceManager.GetObject("Close", resourceCulture);
        public static System.Drawing.Bitmap collapseAll => (System.Drawing.Bitmap)ResourceManager.GetObject("collapseAll", resourceCulture);
        public static System.Drawing.Bitmap Copy => (System.Drawing.Bitmap)ResourceManager.GetObject("Copy", resourceCulture);
        public static System.Drawing.Bitmap DeleteHS => (System.Drawing.Bitmap)ResourceManager.GetObject("DeleteHS", resourceCulture);
        public static System.Drawing.Bitmap Edit => (System.Drawing.Bitmap)ResourceManager.GetObject("Edit", resourceCulture);
        public static System.Drawing.Bitmap export => (System.Drawing.Bitmap)ResourceManager.GetObject("export", resourceCulture);
        public static System.Drawing.Bitmap Filter2HS => (System.Drawing.Bitmap)ResourceManager.GetObject("Filter2HS", resourceCulture);
        public static System.Drawing.Bitmap FindHS => (System.Drawing.Bitmap)ResourceManager.GetObject("FindHS", resourceCulture);
        public static System.Drawing.Bitmap FullScreen => (System.Drawing.Bitmap)ResourceManager.GetObject("FullScreen", resourceCulture);
        public static System.Drawing.Bitmap graphhs => (System.Drawing.Bitmap)ResourceManager.GetObject("graphhs", resourceCulture);
        public static System.Drawing.Bitmap import => (System.Drawing.Bitmap)ResourceManager.GetObject("import", resourceCulture);
        public static System.Drawing.Bitmap Keys => (System.Drawing.Bitmap)ResourceManager.GetObject("Keys", resourceCulture);
        public static System.Drawing.Bitmap License => (System.Drawing.Bitmap)ResourceManager.GetObject("License", resourceCulture);
        public static System.Drawing.Bitmap message => (System.Drawing.Bitmap)ResourceManager.GetObject("message", resourceCulture);
        public static System.Drawing.Bitmap MultiMonitor => (System.Drawing.Bitmap)ResourceManager.GetObject("MultiMonitor", resourceCulture);
        public static System.Drawing.Bitmap Network => (System.Drawing.Bitmap)ResourceManager.GetObject("Network", resourceCulture);
        public static System.Drawing.Bitmap New => (System.Drawing.Bitmap)ResourceManager.GetObject("New", resourceCulture);
        public static System.Drawing.Bitmap offline => (System.Drawing.Bitmap)ResourceManager.GetObject("offline", resourceCulture);
        public static System.Drawing.Bitmap online => (System.Drawing.Bitmap)ResourceManager.GetObject("online", resourceCulture);
        public static System.Drawing.Bitmap onlineOrange => (System.Drawing.Bitmap)ResourceManager.GetObject("onlineOrange", resourceCulture);
        public static System.Drawing.Bitmap openfile => (System.Drawing.Bitmap)ResourceManager.GetObject("openfile", resourceCulture);
        public static System.Drawing.Bitmap openHS => (System.Drawing.Bitmap)ResourceManager.GetObject("openHS", resourceCulture);
        public static System.Drawing.Bitmap OptionsHS => (System.Drawing.Bitmap)ResourceManager.GetObject("OptionsHS", resourceCulture);
        public static System.Drawing.Bitmap Paste => (System.Drawing.Bitmap)ResourceManager.GetObject("Paste", resourceCulture);
        public static System.Drawing.Bitmap PauseHS => (System.Drawing.Bitmap)ResourceManager.GetObject("PauseHS", resourceCulture);
        public static System.Drawing.Bitmap PlayHS => (System.Drawing.Bitmap)ResourceManager.GetObject("PlayHS", resourceCulture);
        public static System.Drawing.Bitmap Props => (System.Drawing.Bitmap)ResourceManager.GetObject("Props", resourceCulture);
        public static System.Drawing.Bitmap RecordHS => (System.Drawing.Bitmap)ResourceManager.GetObject("RecordHS", resourceCulture);
        public static System.Drawing.Bitmap Refresh => (System.Drawing.Bitmap)ResourceManager.GetObject("Refresh", resourceCulture);
        public static System.Drawing.Bitmap Rename => (System.Drawing.Bitmap)ResourceManager.GetObject("Rename", resourceCulture);
        public static System.Drawing.Bitmap Reopen32 => (System.Drawing.Bitmap)ResourceManager.GetObject("Reopen32", resourceCulture);
        public static System.Drawing.Bitmap saveHS => (System.Drawing.Bitmap)ResourceManager.GetObject("saveHS", resourceCulture);
        public static System.Drawing.Bitmap SingleMonitor => (System.Drawing.Bitmap)ResourceManager.GetObject("SingleMonitor", resourceCulture);
        public static System.Drawing.Bitmap TableHS => (System.Drawing.Bitmap)ResourceManager.GetObject("TableHS", resourceCulture);
        public static System.Drawing.Bitmap ToolTip => (System.Drawing.Bitmap)ResourceManager.GetObject("ToolTip", resourceCulture);
        public static System.Drawing.Bitmap warning => (System.Drawing.Bitmap)ResourceManager.GetObject("warning", resourceCulture);
        public static System.Drawing.Bitmap Web => (System.Drawing.Bitmap)ResourceManager.GetObject("Web", resourceCulture);
        public static System.Drawing.Bitmap Zoom => (System.Drawing.Bitmap)ResourceManager.GetObject("Zoom", resourceCulture);
        public static string strCancel => ResourceManager.GetString("strCancel", resourceCulture);
        public static string strClose => ResourceManager.GetString("strClose", resourceCulture);
        public static string strDateTimeMSFmt => ResourceManager.GetString("strDateTimeMSFmt", resourceCulture);
        public static string strDontAskAgain => ResourceManager.GetString("strDontAskAgain", resourceCulture);
        public static string strExeFileFilter => ResourceManager.GetString("strExeFileFilter", resourceCulture);
        public static string strFailedToOpenFile => ResourceManager.GetString("strFailedToOpenFile", resourceCulture);
        public static string strFailedToSaveFile => ResourceManager.GetString("strFailedToSaveFile", resourceCulture);
        public static string strFatalException => ResourceManager.GetString("strFatalException", resourceCulture);
        public static string strGoogleSearchURL => ResourceManager.GetString("strGoogleSearchURL", resourceCulture);
        public static string strHomeURI => ResourceManager.GetString("strHomeURI", resourceCulture);
        public static string strLicAvailableFeatures => ResourceManager.GetString("strLicAvailableFeatures", resourceCulture);
        public static string strLicCost => ResourceManager.GetString("strLicCost", resourceCulture);
        public static string strLicCosts => ResourceManager.GetString("strLicCosts", resourceCulture);
        public static string strLicenseMailto => ResourceManager.GetString("strLicenseMailto", resourceCulture);
        public static string strLicenseRequestMsg => ResourceManager.GetString("strLicenseRequestMsg", resourceCulture);
        public static string strLicFeature => ResourceManager.GetString("strLicFeature", resourceCulture);
        public static string strLicFeatureCosts => ResourceManager.GetString("strLicFeatureCosts", resourceCulture);
        public static string strLicFeatureNotLicensed => ResourceManager.GetString("strLicFeatureNotLicensed", resourceCulture);
        public static string strLicInvalid => ResourceManager.GetString("strLicInvalid", resourceCulture);
        public static string strLicReadMoreLink => ResourceManager.GetString("strLicReadMoreLink", resourceCulture);
        public static string strLicRequest => ResourceManager.GetString("strLicRequest", resourceCulture);
        public static string strLicRequestSendFailed => ResourceManager.GetString("strLicRequestSendFailed", resourceCulture);
        public static string strLicRequestSent => ResourceManager.GetString("strLicRequestSent", resourceCulture);
        public static string strNo => ResourceManager.GetString("strNo", resourceCulture);
        public static string strNone => ResourceManager.GetString("strNone", resourceCulture);
        public static string strNotePad => ResourceManager.GetString("strNotePad", resourceCulture);
        public static string strOptions => ResourceManager.GetString("strOptions", resourceCulture);
        public static string strRestartRequired => ResourceManager.GetString("strRestartRequired", resourceCulture);
        public static string strSearchWeb => ResourceManager.GetString("strSearchWeb", resourceCulture);
        public static string strSearchWebEnd => ResourceManager.GetString("strSearchWebEnd", resourceCulture);
        public static string strSmtpAddress => ResourceManager.GetString("strSmtpAddress", resourceCulture);
        public static string strTDAdd => ResourceManager.GetString("strTDAdd", resourceCulture);
        public static string strTDDel => ResourceManager.GetString("strTDDel", resourceCulture);
        public static string strTimeFmt => ResourceManager.GetString("strTimeFmt", resourceCulture);
        public static string strTimeLabel => ResourceManager.GetString("strTimeLabel", resourceCulture);
        public static string strTTApplicationRendering => ResourceManager.GetString("strTTApplicationRendering", resourceCulture);
        public static string strTTDeleteMRUFiles => ResourceManager.GetString("strTTDeleteMRUFiles", resourceCulture);
        public static string strTTLicInstall => ResourceManager.GetString("strTTLicInstall", resourceCulture);
        public static string strTTLicLicenseOwner => ResourceManager.GetString("strTTLicLicenseOwner", resourceCulture);
        public static string strTTLicSaveReqToFile => ResourceManager.GetString("strTTLicSaveReqToFile", resourceCulture);
        public static string strTTLicSendRequest => ResourceManager.GetString("strTTLicSendRequest", resourceCulture);
        public static string strTTLicSendRequestToOwnAccount => ResourceManager.GetString("strTTLicSendRequestToOwnAccount", resourceCulture);
        public static string strTTScreenCaptureType => ResourceManager.GetString("strTTScreenCaptureType", resourceCulture);
        public static string strYes => ResourceManager.GetString("strYes", resourceCulture);
        /// <summary>
        /// Captions of the diagnostic description trees.
        /// </summary>
        public static class Strings {
            public static string LLinks => ResourceManager.GetString("Strings.LLinks", resourceCulture);
            public static string PHVehLink => ResourceManager.GetString("Strings.PHVehLink", resourceCulture);
            public static string PkgInf_ADMIN_DATA => ResourceManager.GetString("Strings.PkgInf_ADMIN_DATA", resourceCulture);
            public static string PkgInf_BASEVARS => ResourceManager.GetString("Strings.PkgInf_BASEVARS", resourceCulture);
            public static string PkgInf_COMPANY_DATAS => ResourceManager.GetString("Strings.PkgInf_COMPANY_DATAS", resourceCulture);
            public static string PkgInf_DataObjectProp => ResourceManager.GetString("Strings.PkgInf_DataObjectProp", resourceCulture);
            public static string PkgInf_DDDSpec => ResourceManager.GetString("Strings.PkgInf_DDDSpec", resourceCulture);
            public static string PkgInf_DTCDOPS => ResourceManager.GetString("Strings.PkgInf_DTCDOPS", resourceCulture);
            public static string PkgInf_DynamicLengthFields => ResourceManager.GetString("Strings.PkgInf_DynamicLengthFields", resourceCulture);
            public static string PkgInf_ECUSHARED => ResourceManager.GetString("Strings.PkgInf_ECUSHARED", resourceCulture);
            public static string PkgInf_EndOfPDUFields => ResourceManager.GetString("Strings.PkgInf_EndOfPDUFields", resourceCulture);
            public static string PkgInf_EnvDataDescs => ResourceManager.GetString("Strings.PkgInf_EnvDataDescs", resourceCulture);
            public static string PkgInf_FNCs => ResourceManager.GetString("Strings.PkgInf_FNCs", resourceCulture);
            public static string PkgInf_Muxs => ResourceManager.GetString("Strings.PkgInf_Muxs", resourceCulture);
            public static string PkgInf_NEGRESPS => ResourceManager.GetString("Strings.PkgInf_NEGRESPS", resourceCulture);
            public static string PkgInf_PHYSDIMS => ResourceManager.GetString("Strings.PkgInf_PHYSDIMS", resourceCulture);
            public static string PkgInf_POSRESPS => ResourceManager.GetString("Strings.PkgInf_POSRESPS", resourceCulture);
            public static string PkgInf_PROTOCOLS => ResourceManager.GetString("Strings.PkgInf_PROTOCOLS", resourceCulture);
            public static string PkgInf_REQS => ResourceManager.GetString("Strings.PkgInf_REQS", resourceCulture);
            public static string PkgInf_StaticFields => ResourceManager.GetString("Strings.PkgInf_StaticFields", resourceCulture);
            public static string PkgInf_Structures => ResourceManager.GetString("Strings.PkgInf_Structures", resourceCulture);
            public static string PkgInf_Tables => ResourceManager.GetString("Strings.PkgInf_Tables", resourceCulture);
            public static string PkgInf_UNITS => ResourceManager.GetString("Strings.PkgInf_UNITS", resourceCulture);
            public static string VCons => ResourceManager.GetString("Strings.VCons", resourceCulture);
            public static string VInf => ResourceManager.GetString("Strings.VInf", resourceCulture);
        }
    }
}
