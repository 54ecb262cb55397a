namespace ASAP2Demo.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastDataPath {
            get {
                return ((string)(this[StringTable.aho(-1570912194)]));
            }
            set {
                this[StringTable.aho(-1570912194)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool WasStartedBefore {
            get {
                return ((bool)(this[StringTable.aho(-1570912216)]));
            }
            set {
                this[StringTable.aho(-1570912216)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewStatusBar {
            get {
                return ((bool)(this[StringTable.aho(-1570951776)]));
            }
            set {
                this[StringTable.aho(-1570951776)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewToolBar {
            get {
                return ((bool)(this[StringTable.aho(-1570951804)]));
            }
            set {
                this[StringTable.aho(-1570951804)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ChildMaximized {
            get {
                return ((bool)(this[StringTable.aho(-1570912191)]));
            }
            set {
                this[StringTable.aho(-1570912191)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Categorized")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.PropertySort PgSortMode {
            get {
                return ((global::System.Windows.Forms.PropertySort)(this[StringTable.aho(-1570912132)]));
            }
            set {
                this[StringTable.aho(-1570912132)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SearchModeContainsOnly {
            get {
                return ((bool)(this[StringTable.aho(-1570912149)]));
            }
            set {
                this[StringTable.aho(-1570912149)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SearchModeCaseSensitive {
            get {
                return ((bool)(this[StringTable.aho(-1570910322)]));
            }
            set {
                this[StringTable.aho(-1570910322)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LastObjectSearch {
            get {
                return ((string)(this[StringTable.aho(-1570910304)]));
            }
            set {
                this[StringTable.aho(-1570910304)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size A2LObjectLocatorSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570910247)]));
            }
            set {
                this[StringTable.aho(-1570910247)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point A2LObjectLocatorLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1570910210)]));
            }
            set {
                this[StringTable.aho(-1570910210)] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASAP2.chm")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string InterfaceDoc {
            get {
                return ((string)(this[StringTable.aho(-1570910433)]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DataFileTryLoad {
            get {
                return ((bool)(this[StringTable.aho(-1570910452)]));
            }
            set {
                this[StringTable.aho(-1570910452)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DataFileCheckEPK {
            get {
                return ((bool)(this[StringTable.aho(-1570910426)]));
            }
            set {
                this[StringTable.aho(-1570910426)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("All")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::A2lBlockType A2LObjectFilter {
            get {
                return ((global::A2lBlockType)(this[StringTable.aho(-1570956169)]));
            }
            set {
                this[StringTable.aho(-1570956169)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ALL")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::DataKindFlags A2LCharacteristicsFilter {
            get {
                return ((global::DataKindFlags)(this[StringTable.aho(-1570956202)]));
            }
            set {
                this[StringTable.aho(-1570956202)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewPropertyGrid {
            get {
                return ((bool)(this[StringTable.aho(-1570948147)]));
            }
            set {
                this[StringTable.aho(-1570948147)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewA2LTree {
            get {
                return ((bool)(this[StringTable.aho(-1570948122)]));
            }
            set {
                this[StringTable.aho(-1570948122)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewAppLog {
            get {
                return ((bool)(this[StringTable.aho(-1570948332)]));
            }
            set {
                this[StringTable.aho(-1570948332)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AskForSavingFiles {
            get {
                return ((bool)(this[StringTable.aho(-1570910369)]));
            }
            set {
                this[StringTable.aho(-1570910369)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DataCreateDefaultData {
            get {
                return ((bool)(this[StringTable.aho(-1570910345)]));
            }
            set {
                this[StringTable.aho(-1570910345)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AdjustValuesAsPercentage {
            get {
                return ((bool)(this[StringTable.aho(-1570910357)]));
            }
            set {
                this[StringTable.aho(-1570910357)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("330")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SplitDistCalibMain {
            get {
                return ((int)(this[StringTable.aho(-1570910580)]));
            }
            set {
                this[StringTable.aho(-1570910580)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("250")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SplitDistCalibMultiValue {
            get {
                return ((int)(this[StringTable.aho(-1570910557)]));
            }
            set {
                this[StringTable.aho(-1570910557)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("165")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SplitDistMain {
            get {
                return ((int)(this[StringTable.aho(-1570910524)]));
            }
            set {
                this[StringTable.aho(-1570910524)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("280")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SplitDistMainData {
            get {
                return ((int)(this[StringTable.aho(-1570910480)]));
            }
            set {
                this[StringTable.aho(-1570910480)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("145")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SplitDistMainLeft {
            get {
                return ((int)(this[StringTable.aho(-1570910488)]));
            }
            set {
                this[StringTable.aho(-1570910488)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AskToConnectToECU {
            get {
                return ((bool)(this[StringTable.aho(-1570910720)]));
            }
            set {
                this[StringTable.aho(-1570910720)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AllowSimulatorConnections {
            get {
                return ((bool)(this[StringTable.aho(-1570910664)]));
            }
            set {
                this[StringTable.aho(-1570910664)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SeedAndKeyPathXCP {
            get {
                return ((string)(this[StringTable.aho(-1570910632)]));
            }
            set {
                this[StringTable.aho(-1570910632)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int OsciViewExtensionFactor {
            get {
                return ((int)(this[StringTable.aho(-1570910608)]));
            }
            set {
                this[StringTable.aho(-1570910608)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool PersistDataOnDownload {
            get {
                return ((bool)(this[StringTable.aho(-1570910830)]));
            }
            set {
                this[StringTable.aho(-1570910830)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ShowOperationPoint {
            get {
                return ((bool)(this[StringTable.aho(-1570910794)]));
            }
            set {
                this[StringTable.aho(-1570910794)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DCMExportFunctions {
            get {
                return ((bool)(this[StringTable.aho(-1570910803)]));
            }
            set {
                this[StringTable.aho(-1570910803)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string DCMExportDescription {
            get {
                return ((string)(this[StringTable.aho(-1570910780)]));
            }
            set {
                this[StringTable.aho(-1570910780)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UploadCalibrationVars {
            get {
                return ((bool)(this[StringTable.aho(-1570910727)]));
            }
            set {
                this[StringTable.aho(-1570910727)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int DCMExportGlobalFilterIndex {
            get {
                return ((int)(this[StringTable.aho(-1570910947)]));
            }
            set {
                this[StringTable.aho(-1570910947)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewCommLog {
            get {
                return ((bool)(this[StringTable.aho(-1570951758)]));
            }
            set {
                this[StringTable.aho(-1570951758)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LogFramesFilePath {
            get {
                return ((string)(this[StringTable.aho(-1570910916)]));
            }
            set {
                this[StringTable.aho(-1570910916)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogXCPFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570946417)]));
            }
            set {
                this[StringTable.aho(-1570946417)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570910892)]));
            }
            set {
                this[StringTable.aho(-1570910892)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570910912)]));
            }
            set {
                this[StringTable.aho(-1570910912)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570910854)]));
            }
            set {
                this[StringTable.aho(-1570910854)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColCtr {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570911081)]));
            }
            set {
                this[StringTable.aho(-1570911081)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColType {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570911100)]));
            }
            set {
                this[StringTable.aho(-1570911100)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570911056)]));
            }
            set {
                this[StringTable.aho(-1570911056)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogXCPColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570911060)]));
            }
            set {
                this[StringTable.aho(-1570911060)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point XCPLogLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1570911033)]));
            }
            set {
                this[StringTable.aho(-1570911033)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size XCPLogSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570910990)]));
            }
            set {
                this[StringTable.aho(-1570910990)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool OnlineMeasuring {
            get {
                return ((bool)(this[StringTable.aho(-1570951716)]));
            }
            set {
                this[StringTable.aho(-1570951716)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool XCPLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1570911007)]));
            }
            set {
                this[StringTable.aho(-1570911007)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("anonymous")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FTPUser {
            get {
                return ((string)(this[StringTable.aho(-1570911202)]));
            }
            set {
                this[StringTable.aho(-1570911202)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FTPPass {
            get {
                return ((string)(this[StringTable.aho(-1570911232)]));
            }
            set {
                this[StringTable.aho(-1570911232)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FTPRelativeDir {
            get {
                return ((string)(this[StringTable.aho(-1570911182)]));
            }
            set {
                this[StringTable.aho(-1570911182)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.ASAP2.WriterSortMode WriterSortMode {
            get {
                return ((global::bravelia.ASAP2.WriterSortMode)(this[StringTable.aho(-1570911187)]));
            }
            set {
                this[StringTable.aho(-1570911187)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool StartStopDAQInSync {
            get {
                return ((bool)(this[StringTable.aho(-1570911144)]));
            }
            set {
                this[StringTable.aho(-1570911144)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AskForSavingA2LFiles {
            get {
                return ((bool)(this[StringTable.aho(-1570911105)]));
            }
            set {
                this[StringTable.aho(-1570911105)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("reset")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TelnetResetCmd {
            get {
                return ((string)(this[StringTable.aho(-1570913388)]));
            }
            set {
                this[StringTable.aho(-1570913388)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool XCPLogMissingDAQ {
            get {
                return ((bool)(this[StringTable.aho(-1570913393)]));
            }
            set {
                this[StringTable.aho(-1570913393)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf CalColType {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913352)]));
            }
            set {
                this[StringTable.aho(-1570913352)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf CalColName {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913321)]));
            }
            set {
                this[StringTable.aho(-1570913321)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf CalColValue {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913338)]));
            }
            set {
                this[StringTable.aho(-1570913338)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf CalColUnit {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913292)]));
            }
            set {
                this[StringTable.aho(-1570913292)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewA2LLineNumbers {
            get {
                return ((bool)(this[StringTable.aho(-1570950112)]));
            }
            set {
                this[StringTable.aho(-1570950112)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool WriterOptimize {
            get {
                return ((bool)(this[StringTable.aho(-1570913309)]));
            }
            set {
                this[StringTable.aho(-1570913309)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool WriterOptimizeCaseInsensitive {
            get {
                return ((bool)(this[StringTable.aho(-1570913506)]));
            }
            set {
                this[StringTable.aho(-1570913506)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCANColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913478)]));
            }
            set {
                this[StringTable.aho(-1570913478)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCANColID {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913450)]));
            }
            set {
                this[StringTable.aho(-1570913450)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCANColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913468)]));
            }
            set {
                this[StringTable.aho(-1570913468)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCANColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913424)]));
            }
            set {
                this[StringTable.aho(-1570913424)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCANColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913427)]));
            }
            set {
                this[StringTable.aho(-1570913427)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LINLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1570913640)]));
            }
            set {
                this[StringTable.aho(-1570913640)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogLINFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570939132)]));
            }
            set {
                this[StringTable.aho(-1570939132)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogLINColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913611)]));
            }
            set {
                this[StringTable.aho(-1570913611)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogLINColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913631)]));
            }
            set {
                this[StringTable.aho(-1570913631)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogLINColID {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913573)]));
            }
            set {
                this[StringTable.aho(-1570913573)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogLINColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913591)]));
            }
            set {
                this[StringTable.aho(-1570913591)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogLINColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913563)]));
            }
            set {
                this[StringTable.aho(-1570913563)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogLINColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913774)]));
            }
            set {
                this[StringTable.aho(-1570913774)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CANLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1570913779)]));
            }
            set {
                this[StringTable.aho(-1570913779)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogCANFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570951712)]));
            }
            set {
                this[StringTable.aho(-1570951712)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogSYSFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570943886)]));
            }
            set {
                this[StringTable.aho(-1570943886)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SYSLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1570913734)]));
            }
            set {
                this[StringTable.aho(-1570913734)] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MMM d HH:mm:ss")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SysLogTimestampFormat {
            get {
                return ((string)(this[StringTable.aho(-1570913705)]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogSYSColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913717)]));
            }
            set {
                this[StringTable.aho(-1570913717)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogSYSColSev {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913689)]));
            }
            set {
                this[StringTable.aho(-1570913689)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogSYSColCat {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913900)]));
            }
            set {
                this[StringTable.aho(-1570913900)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogSYSColMsg {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913919)]));
            }
            set {
                this[StringTable.aho(-1570913919)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("514")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int SYSLogPort {
            get {
                return ((int)(this[StringTable.aho(-1570913858)]));
            }
            set {
                this[StringTable.aho(-1570913858)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogSYSColFaq {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913875)]));
            }
            set {
                this[StringTable.aho(-1570913875)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCANColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913830)]));
            }
            set {
                this[StringTable.aho(-1570913830)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ASAP2Demo.CANProviderConfigurationList CANProviders {
            get {
                return ((global::ASAP2Demo.CANProviderConfigurationList)(this[StringTable.aho(-1570913804)]));
            }
            set {
                this[StringTable.aho(-1570913804)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CANHardwareIndex {
            get {
                return ((int)(this[StringTable.aho(-1570913823)]));
            }
            set {
                this[StringTable.aho(-1570913823)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ASAP2Demo.LINProviderConfigurationList LINProviders {
            get {
                return ((global::ASAP2Demo.LINProviderConfigurationList)(this[StringTable.aho(-1570914022)]));
            }
            set {
                this[StringTable.aho(-1570914022)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ParameterExportDescription {
            get {
                return ((bool)(this[StringTable.aho(-1570913993)]));
            }
            set {
                this[StringTable.aho(-1570913993)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogCCPFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570940585)]));
            }
            set {
                this[StringTable.aho(-1570940585)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CCPLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1570913962)]));
            }
            set {
                this[StringTable.aho(-1570913962)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913981)]));
            }
            set {
                this[StringTable.aho(-1570913981)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913921)]));
            }
            set {
                this[StringTable.aho(-1570913921)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570913943)]));
            }
            set {
                this[StringTable.aho(-1570913943)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColCtr {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914170)]));
            }
            set {
                this[StringTable.aho(-1570914170)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColType {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914125)]));
            }
            set {
                this[StringTable.aho(-1570914125)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914129)]));
            }
            set {
                this[StringTable.aho(-1570914129)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogCCPColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914085)]));
            }
            set {
                this[StringTable.aho(-1570914085)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int LogPageIndex {
            get {
                return ((int)(this[StringTable.aho(-1570914058)]));
            }
            set {
                this[StringTable.aho(-1570914058)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalImportFilterIndex {
            get {
                return ((int)(this[StringTable.aho(-1570914077)]));
            }
            set {
                this[StringTable.aho(-1570914077)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalExportFilterIndex {
            get {
                return ((int)(this[StringTable.aho(-1570914280)]));
            }
            set {
                this[StringTable.aho(-1570914280)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColMsg {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914243)]));
            }
            set {
                this[StringTable.aho(-1570914243)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColSignal {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914262)]));
            }
            set {
                this[StringTable.aho(-1570914262)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColValue {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914236)]));
            }
            set {
                this[StringTable.aho(-1570914236)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColUnit {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914177)]));
            }
            set {
                this[StringTable.aho(-1570914177)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColSrc {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570914197)]));
            }
            set {
                this[StringTable.aho(-1570914197)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastOSPFile {
            get {
                return ((string)(this[StringTable.aho(-1570912360)]));
            }
            set {
                this[StringTable.aho(-1570912360)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastDBCPath {
            get {
                return ((string)(this[StringTable.aho(-1570912333)]));
            }
            set {
                this[StringTable.aho(-1570912333)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastDBCBLFPath {
            get {
                return ((string)(this[StringTable.aho(-1570912338)]));
            }
            set {
                this[StringTable.aho(-1570912338)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CSV")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::LogFileFormat CANRecordToFmt {
            get {
                return ((global::LogFileFormat)(this[StringTable.aho(-1570912314)]));
            }
            set {
                this[StringTable.aho(-1570912314)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TimeOneNans")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.BLF.ObjectFlagsType BLFTimeFmt {
            get {
                return ((global::bravelia.BLF.ObjectFlagsType)(this[StringTable.aho(-1570912271)]));
            }
            set {
                this[StringTable.aho(-1570912271)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string BLFDescription {
            get {
                return ((string)(this[StringTable.aho(-1570912288)]));
            }
            set {
                this[StringTable.aho(-1570912288)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColUpdate {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570912485)]));
            }
            set {
                this[StringTable.aho(-1570912485)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDBCColBus {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1570912459)]));
            }
            set {
                this[StringTable.aho(-1570912459)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int OpenFileFilterIndex {
            get {
                return ((int)(this[StringTable.aho(-1570912478)]));
            }
            set {
                this[StringTable.aho(-1570912478)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DBCTreeHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912424)]));
            }
            set {
                this[StringTable.aho(-1570912424)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DBCPropGridHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912396)]));
            }
            set {
                this[StringTable.aho(-1570912396)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DBCAvailSignalsHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912404)]));
            }
            set {
                this[StringTable.aho(-1570912404)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DBCGraphHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912640)]));
            }
            set {
                this[StringTable.aho(-1570912640)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DBCBitMaskMSBFirst {
            get {
                return ((bool)(this[StringTable.aho(-1570912581)]));
            }
            set {
                this[StringTable.aho(-1570912581)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point DBCWndLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1570912558)]));
            }
            set {
                this[StringTable.aho(-1570912558)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size DBCWndSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570912563)]));
            }
            set {
                this[StringTable.aho(-1570912563)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.FormWindowState DBCWndState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this[StringTable.aho(-1570912516)]));
            }
            set {
                this[StringTable.aho(-1570912516)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int DataFileBytesPerLine {
            get {
                return ((int)(this[StringTable.aho(-1570912534)]));
            }
            set {
                this[StringTable.aho(-1570912534)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool StrictParsing {
            get {
                return ((bool)(this[StringTable.aho(-1570912753)]));
            }
            set {
                this[StringTable.aho(-1570912753)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NotSet")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.ASAP2.Values.MotorolaFileType MotorolaFileFormat {
            get {
                return ((global::bravelia.ASAP2.Values.MotorolaFileType)(this[StringTable.aho(-1570912709)]));
            }
            set {
                this[StringTable.aho(-1570912709)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SeedAndKeyPathCCP {
            get {
                return ((string)(this[StringTable.aho(-1570912686)]));
            }
            set {
                this[StringTable.aho(-1570912686)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PrimarysScreen")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.CaptureType ScreenCapture {
            get {
                return ((global::AppBase.CaptureType)(this[StringTable.aho(-1570912694)]));
            }
            set {
                this[StringTable.aho(-1570912694)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastMDFPath {
            get {
                return ((string)(this[StringTable.aho(-1570912666)]));
            }
            set {
                this[StringTable.aho(-1570912666)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.FormWindowState MDFWndState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this[StringTable.aho(-1570912879)]));
            }
            set {
                this[StringTable.aho(-1570912879)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point MDFWndLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1570912881)]));
            }
            set {
                this[StringTable.aho(-1570912881)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size MDFWndSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570912838)]));
            }
            set {
                this[StringTable.aho(-1570912838)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFTreeHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912855)]));
            }
            set {
                this[StringTable.aho(-1570912855)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFPropGridHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912827)]));
            }
            set {
                this[StringTable.aho(-1570912827)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool OnlineRecording {
            get {
                return ((bool)(this[StringTable.aho(-1570951690)]));
            }
            set {
                this[StringTable.aho(-1570951690)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFExportALL {
            get {
                return ((bool)(this[StringTable.aho(-1570912771)]));
            }
            set {
                this[StringTable.aho(-1570912771)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public byte MDFExportMasterDecimalPlaces {
            get {
                return ((byte)(this[StringTable.aho(-1570912790)]));
            }
            set {
                this[StringTable.aho(-1570912790)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFAnnotationsHidden {
            get {
                return ((bool)(this[StringTable.aho(-1570912969)]));
            }
            set {
                this[StringTable.aho(-1570912969)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CANSendProviderIndex {
            get {
                return ((int)(this[StringTable.aho(-1570912980)]));
            }
            set {
                this[StringTable.aho(-1570912980)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Segoe UI, 8.25pt")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Font ViewFont {
            get {
                return ((global::System.Drawing.Font)(this[StringTable.aho(-1570958027)]));
            }
            set {
                this[StringTable.aho(-1570958027)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size FormCANSimulatorSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570912959)]));
            }
            set {
                this[StringTable.aho(-1570912959)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool A2LDeleteEmptyNodes {
            get {
                return ((bool)(this[StringTable.aho(-1570912922)]));
            }
            set {
                this[StringTable.aho(-1570912922)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastSymbolPath {
            get {
                return ((string)(this[StringTable.aho(-1570913124)]));
            }
            set {
                this[StringTable.aho(-1570913124)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point ELFWndLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1570913100)]));
            }
            set {
                this[StringTable.aho(-1570913100)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size ELFWndSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570913105)]));
            }
            set {
                this[StringTable.aho(-1570913105)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ELFSymbolSplitterDist {
            get {
                return ((int)(this[StringTable.aho(-1570913058)]));
            }
            set {
                this[StringTable.aho(-1570913058)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ELFSectionSplitterDist {
            get {
                return ((int)(this[StringTable.aho(-1570913038)]));
            }
            set {
                this[StringTable.aho(-1570913038)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastVaMPath {
            get {
                return ((string)(this[StringTable.aho(-1570913259)]));
            }
            set {
                this[StringTable.aho(-1570913259)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point VaMWndLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1570913280)]));
            }
            set {
                this[StringTable.aho(-1570913280)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size VaMWndSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1570913221)]));
            }
            set {
                this[StringTable.aho(-1570913221)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.FormWindowState VaMWndState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this[StringTable.aho(-1570913238)]));
            }
            set {
                this[StringTable.aho(-1570913238)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DataFileSaveAll {
            get {
                return ((bool)(this[StringTable.aho(-1570913192)]));
            }
            set {
                this[StringTable.aho(-1570913192)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewDataCtrlTabIndex {
            get {
                return ((int)(this[StringTable.aho(-1570913166)]));
            }
            set {
                this[StringTable.aho(-1570913166)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hidden")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Diagnostics.ProcessWindowStyle ECUSimProcessMode {
            get {
                return ((global::System.Diagnostics.ProcessWindowStyle)(this[StringTable.aho(-1571013737)]));
            }
            set {
                this[StringTable.aho(-1571013737)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("us-ascii")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string A2LEncoding {
            get {
                return ((string)(this[StringTable.aho(-1571013745)]));
            }
            set {
                this[StringTable.aho(-1571013745)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewA2LZoom {
            get {
                return ((int)(this[StringTable.aho(-1570950073)]));
            }
            set {
                this[StringTable.aho(-1570950073)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Windows.Forms.FormWindowState ODXWndState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this[StringTable.aho(-1571013699)]));
            }
            set {
                this[StringTable.aho(-1571013699)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point ODXWndLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1571013717)]));
            }
            set {
                this[StringTable.aho(-1571013717)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size ODXWndSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1571013690)]));
            }
            set {
                this[StringTable.aho(-1571013690)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ODXTreeHidden {
            get {
                return ((bool)(this[StringTable.aho(-1571013643)]));
            }
            set {
                this[StringTable.aho(-1571013643)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ODXPropGridHidden {
            get {
                return ((bool)(this[StringTable.aho(-1571013663)]));
            }
            set {
                this[StringTable.aho(-1571013663)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ODXTeamMemberIdx {
            get {
                return ((int)(this[StringTable.aho(-1571013863)]));
            }
            set {
                this[StringTable.aho(-1571013863)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ODXCompanyIdx {
            get {
                return ((int)(this[StringTable.aho(-1571013838)]));
            }
            set {
                this[StringTable.aho(-1571013838)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("notepad.exe")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UserTextEditor {
            get {
                return ((string)(this[StringTable.aho(-1571013842)]));
            }
            set {
                this[StringTable.aho(-1571013842)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UDSLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1571013799)]));
            }
            set {
                this[StringTable.aho(-1571013799)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogUDSFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570946273)]));
            }
            set {
                this[StringTable.aho(-1570946273)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013770)]));
            }
            set {
                this[StringTable.aho(-1571013770)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013790)]));
            }
            set {
                this[StringTable.aho(-1571013790)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013988)]));
            }
            set {
                this[StringTable.aho(-1571013988)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColSrv {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014007)]));
            }
            set {
                this[StringTable.aho(-1571014007)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013978)]));
            }
            set {
                this[StringTable.aho(-1571013978)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013934)]));
            }
            set {
                this[StringTable.aho(-1571013934)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013939)]));
            }
            set {
                this[StringTable.aho(-1571013939)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571013896)]));
            }
            set {
                this[StringTable.aho(-1571013896)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColVersion {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014127)]));
            }
            set {
                this[StringTable.aho(-1571014127)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColType {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014135)]));
            }
            set {
                this[StringTable.aho(-1571014135)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColSrcAdr {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014108)]));
            }
            set {
                this[StringTable.aho(-1571014108)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColDstAdr {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014051)]));
            }
            set {
                this[StringTable.aho(-1571014051)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014026)]));
            }
            set {
                this[StringTable.aho(-1571014026)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014046)]));
            }
            set {
                this[StringTable.aho(-1571014046)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogDoIPColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014243)]));
            }
            set {
                this[StringTable.aho(-1571014243)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AppLastODXFile {
            get {
                return ((string)(this[StringTable.aho(-1571014217)]));
            }
            set {
                this[StringTable.aho(-1571014217)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool J1939LogActive {
            get {
                return ((bool)(this[StringTable.aho(-1571014238)]));
            }
            set {
                this[StringTable.aho(-1571014238)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogJ1939FramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570938975)]));
            }
            set {
                this[StringTable.aho(-1570938975)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColTime {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014179)]));
            }
            set {
                this[StringTable.aho(-1571014179)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColSource {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014153)]));
            }
            set {
                this[StringTable.aho(-1571014153)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColID {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014161)]));
            }
            set {
                this[StringTable.aho(-1571014161)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColLen {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014373)]));
            }
            set {
                this[StringTable.aho(-1571014373)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014346)]));
            }
            set {
                this[StringTable.aho(-1571014346)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColAData {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014368)]));
            }
            set {
                this[StringTable.aho(-1571014368)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColSA {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014311)]));
            }
            set {
                this[StringTable.aho(-1571014311)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColPGN {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014283)]));
            }
            set {
                this[StringTable.aho(-1571014283)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColPrio {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014304)]));
            }
            set {
                this[StringTable.aho(-1571014304)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColDP {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014502)]));
            }
            set {
                this[StringTable.aho(-1571014502)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColPF {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014474)]));
            }
            set {
                this[StringTable.aho(-1571014474)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColPS {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014494)]));
            }
            set {
                this[StringTable.aho(-1571014494)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogJ1939ColPG {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571014434)]));
            }
            set {
                this[StringTable.aho(-1571014434)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string RecFramesFilePath {
            get {
                return ((string)(this[StringTable.aho(-1571014454)]));
            }
            set {
                this[StringTable.aho(-1571014454)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ViewA2LContent {
            get {
                return ((bool)(this[StringTable.aho(-1571014430)]));
            }
            set {
                this[StringTable.aho(-1571014430)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("V4")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.MDF.MDFType MDFRecType {
            get {
                return ((global::bravelia.MDF.MDFType)(this[StringTable.aho(-1571014627)]));
            }
            set {
                this[StringTable.aho(-1571014627)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("mf4")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.MDF.MDFFileExtension MDFRecFileExtension {
            get {
                return ((global::bravelia.MDF.MDFFileExtension)(this[StringTable.aho(-1571014644)]));
            }
            set {
                this[StringTable.aho(-1571014644)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFRecAskToOpen {
            get {
                return ((bool)(this[StringTable.aho(-1571014622)]));
            }
            set {
                this[StringTable.aho(-1571014622)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFRecAppendTimestamp {
            get {
                return ((bool)(this[StringTable.aho(-1571014564)]));
            }
            set {
                this[StringTable.aho(-1571014564)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MDFRecAuthor {
            get {
                return ((string)(this[StringTable.aho(-1571014544)]));
            }
            set {
                this[StringTable.aho(-1571014544)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MDFRecOrganization {
            get {
                return ((string)(this[StringTable.aho(-1571014547)]));
            }
            set {
                this[StringTable.aho(-1571014547)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MDFRecProject {
            get {
                return ((string)(this[StringTable.aho(-1571012732)]));
            }
            set {
                this[StringTable.aho(-1571012732)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MDFRecSubject {
            get {
                return ((string)(this[StringTable.aho(-1571012688)]));
            }
            set {
                this[StringTable.aho(-1571012688)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MDFRecComment {
            get {
                return ((string)(this[StringTable.aho(-1571012692)]));
            }
            set {
                this[StringTable.aho(-1571012692)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MDFRecAskInit {
            get {
                return ((int)(this[StringTable.aho(-1571012648)]));
            }
            set {
                this[StringTable.aho(-1571012648)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("HardReset")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.Diagnose.Comm.UDS.ResetType UDSResetType {
            get {
                return ((global::bravelia.Diagnose.Comm.UDS.ResetType)(this[StringTable.aho(-1571012620)]));
            }
            set {
                this[StringTable.aho(-1571012620)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("255")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public decimal UDSReadBlockSize {
            get {
                return ((decimal)(this[StringTable.aho(-1570937148)]));
            }
            set {
                this[StringTable.aho(-1570937148)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4095")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public decimal UDSWriteBlockSize {
            get {
                return ((decimal)(this[StringTable.aho(-1570935341)]));
            }
            set {
                this[StringTable.aho(-1570935341)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TransferData")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.Diagnose.Comm.UDS.SID UDSUploadService {
            get {
                return ((global::bravelia.Diagnose.Comm.UDS.SID)(this[StringTable.aho(-1571012639)]));
            }
            set {
                this[StringTable.aho(-1571012639)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TransferData")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.Diagnose.Comm.UDS.SID UDSDownloadService {
            get {
                return ((global::bravelia.Diagnose.Comm.UDS.SID)(this[StringTable.aho(-1571012838)]));
            }
            set {
                this[StringTable.aho(-1571012838)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UDSDownloadFile {
            get {
                return ((string)(this[StringTable.aho(-1571012815)]));
            }
            set {
                this[StringTable.aho(-1571012815)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UDSSeedKeyPath {
            get {
                return ((string)(this[StringTable.aho(-1571012821)]));
            }
            set {
                this[StringTable.aho(-1571012821)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UDSEditParameter {
            get {
                return ((bool)(this[StringTable.aho(-1571012794)]));
            }
            set {
                this[StringTable.aho(-1571012794)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::AppBase.DataGridViewColConf LogUDSColSF {
            get {
                return ((global::AppBase.DataGridViewColConf)(this[StringTable.aho(-1571012737)]));
            }
            set {
                this[StringTable.aho(-1571012737)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UDSNoResponseOnTesterPresent {
            get {
                return ((bool)(this[StringTable.aho(-1571012755)]));
            }
            set {
                this[StringTable.aho(-1571012755)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Font ViewLogFont {
            get {
                return ((global::System.Drawing.Font)(this[StringTable.aho(-1570943657)]));
            }
            set {
                this[StringTable.aho(-1570943657)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public decimal UDSUploadStart {
            get {
                return ((decimal)(this[StringTable.aho(-1570937091)]));
            }
            set {
                this[StringTable.aho(-1570937091)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public decimal UDSUploadLen {
            get {
                return ((decimal)(this[StringTable.aho(-1570937337)]));
            }
            set {
                this[StringTable.aho(-1570937337)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection CANSimulatorDBCs {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this[StringTable.aho(-1571012982)]));
            }
            set {
                this[StringTable.aho(-1571012982)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ELFDWARFUse {
            get {
                return ((bool)(this[StringTable.aho(-1571012957)]));
            }
            set {
                this[StringTable.aho(-1571012957)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool WriterUseOriginalVersion {
            get {
                return ((bool)(this[StringTable.aho(-1571012911)]));
            }
            set {
                this[StringTable.aho(-1571012911)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool MDFRecCompress {
            get {
                return ((bool)(this[StringTable.aho(-1571012878)]));
            }
            set {
                this[StringTable.aho(-1571012878)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint MDFRecArrayIndexBase {
            get {
                return ((uint)(this[StringTable.aho(-1571012883)]));
            }
            set {
                this[StringTable.aho(-1571012883)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int XCPProgramVerifyMode {
            get {
                return ((int)(this[StringTable.aho(-1571013118)]));
            }
            set {
                this[StringTable.aho(-1571013118)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public ushort XCPProgramVerifyType {
            get {
                return ((ushort)(this[StringTable.aho(-1571013081)]));
            }
            set {
                this[StringTable.aho(-1571013081)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint XCPProgramVerifyValue {
            get {
                return ((uint)(this[StringTable.aho(-1571013028)]));
            }
            set {
                this[StringTable.aho(-1571013028)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int XCPProgramMode {
            get {
                return ((int)(this[StringTable.aho(-1571013008)]));
            }
            set {
                this[StringTable.aho(-1571013008)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public ushort XCPGetSlaveIDsTimeout {
            get {
                return ((ushort)(this[StringTable.aho(-1571013013)]));
            }
            set {
                this[StringTable.aho(-1571013013)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool XCPUseBroadcastID {
            get {
                return ((bool)(this[StringTable.aho(-1571013233)]));
            }
            set {
                this[StringTable.aho(-1571013233)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASCII")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.Comm.XCP.GetIDType XCPGetIDType {
            get {
                return ((global::bravelia.Comm.XCP.GetIDType)(this[StringTable.aho(-1571013209)]));
            }
            set {
                this[StringTable.aho(-1571013209)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ELFSyncMultiply {
            get {
                return ((int)(this[StringTable.aho(-1571013164)]));
            }
            set {
                this[StringTable.aho(-1571013164)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ELFSyncIgnoreSizeChanges {
            get {
                return ((bool)(this[StringTable.aho(-1571013170)]));
            }
            set {
                this[StringTable.aho(-1571013170)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ELFSyncDeleteNodes {
            get {
                return ((bool)(this[StringTable.aho(-1571013137)]));
            }
            set {
                this[StringTable.aho(-1571013137)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewSearchWidth {
            get {
                return ((int)(this[StringTable.aho(-1571013370)]));
            }
            set {
                this[StringTable.aho(-1571013370)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewMDFLeftWidth {
            get {
                return ((int)(this[StringTable.aho(-1571013328)]));
            }
            set {
                this[StringTable.aho(-1571013328)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("220")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewODXLeftWidth {
            get {
                return ((int)(this[StringTable.aho(-1571013335)]));
            }
            set {
                this[StringTable.aho(-1571013335)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("220")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewDBCLeftWidth {
            get {
                return ((int)(this[StringTable.aho(-1571013310)]));
            }
            set {
                this[StringTable.aho(-1571013310)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ViewDBCBottomHeight {
            get {
                return ((int)(this[StringTable.aho(-1571013253)]));
            }
            set {
                this[StringTable.aho(-1571013253)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool DoIPLogActive {
            get {
                return ((bool)(this[StringTable.aho(-1571013487)]));
            }
            set {
                this[StringTable.aho(-1571013487)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool LogDoIPFramesToFile {
            get {
                return ((bool)(this[StringTable.aho(-1570940683)]));
            }
            set {
                this[StringTable.aho(-1570940683)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string DoIPInterface {
            get {
                return ((string)(this[StringTable.aho(-1571013491)]));
            }
            set {
                this[StringTable.aho(-1571013491)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Iso_13400_2_2019")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.Diagnose.Comm.DoIp.ProtocolVersion DoIPProtocol {
            get {
                return ((global::bravelia.Diagnose.Comm.DoIp.ProtocolVersion)(this[StringTable.aho(-1571013447)]));
            }
            set {
                this[StringTable.aho(-1571013447)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3712")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public ushort DoIPSrcAdr {
            get {
                return ((ushort)(this[StringTable.aho(-1571013418)]));
            }
            set {
                this[StringTable.aho(-1571013418)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int DoIPTimeout {
            get {
                return ((int)(this[StringTable.aho(-1571013435)]));
            }
            set {
                this[StringTable.aho(-1571013435)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::bravelia.Diagnose.Comm.DoIp.Activation DoIPActivation {
            get {
                return ((global::bravelia.Diagnose.Comm.DoIp.Activation)(this[StringTable.aho(-1571013389)]));
            }
            set {
                this[StringTable.aho(-1571013389)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Point DoIPWndLocation {
            get {
                return ((global::System.Drawing.Point)(this[StringTable.aho(-1571013394)]));
            }
            set {
                this[StringTable.aho(-1571013394)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Drawing.Size DoIPWndSize {
            get {
                return ((global::System.Drawing.Size)(this[StringTable.aho(-1571013608)]));
            }
            set {
                this[StringTable.aho(-1571013608)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UseDescription {
            get {
                return ((bool)(this[StringTable.aho(-1570926536)]));
            }
            set {
                this[StringTable.aho(-1570926536)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.IO.Ports.Handshake COMPortHandshake {
            get {
                return ((global::System.IO.Ports.Handshake)(this[StringTable.aho(-1571013578)]));
            }
            set {
                this[StringTable.aho(-1571013578)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int COMPortTimeout {
            get {
                return ((int)(this[StringTable.aho(-1571013585)]));
            }
            set {
                this[StringTable.aho(-1571013585)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_CM")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CRUDA2LCmSuffix {
            get {
                return ((string)(this[StringTable.aho(-1571013542)]));
            }
            set {
                this[StringTable.aho(-1571013542)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_TAB")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CRUDA2LTabSuffix {
            get {
                return ((string)(this[StringTable.aho(-1571013516)]));
            }
            set {
                this[StringTable.aho(-1571013516)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_VTAB")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CRUDA2LVTabSuffix {
            get {
                return ((string)(this[StringTable.aho(-1571013523)]));
            }
            set {
                this[StringTable.aho(-1571013523)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_RL")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CRUDA2LRLSuffix {
            get {
                return ((string)(this[StringTable.aho(-1571015803)]));
            }
            set {
                this[StringTable.aho(-1571015803)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PRMPath {
            get {
                return ((string)(this[StringTable.aho(-1571015745)]));
            }
            set {
                this[StringTable.aho(-1571015745)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PRMDataPath {
            get {
                return ((string)(this[StringTable.aho(-1571015775)]));
            }
            set {
                this[StringTable.aho(-1571015775)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string PRMArgs {
            get {
                return ((string)(this[StringTable.aho(-1571015713)]));
            }
            set {
                this[StringTable.aho(-1571015713)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public byte PRMByteOrder {
            get {
                return ((byte)(this[StringTable.aho(-1571015743)]));
            }
            set {
                this[StringTable.aho(-1571015743)] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool PRMonSim {
            get {
                return ((bool)(this[StringTable.aho(-1571015682)]));
            }
            set {
                this[StringTable.aho(-1571015682)] = value;
            }
        }
    }
}
