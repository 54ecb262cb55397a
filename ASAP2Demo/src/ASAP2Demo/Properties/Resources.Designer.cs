namespace ASAP2Demo.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.aho(-1570929400), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static System.Drawing.Bitmap A2LWriter {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929325), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap AddFile {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929341), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap AdminData {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570934574), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Annotation {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929291), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap AnnotationText {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929308), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Icon app {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570951369), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static System.Drawing.Bitmap Array {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929505), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ArrowBack {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929533), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ArrowForward {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929485), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ArrowLeftObject {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929504), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ArrowRightObject {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929446), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap BaseType {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929421), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap bgImg {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929436), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string BuildDate {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570929432), resourceCulture);
            }
        }
        public static System.Drawing.Bitmap CAN16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929640), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CAN32x16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929652), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CANGrid {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929603), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CANSim {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929617), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CCP16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929582), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Class {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929594), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Collection {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929590), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Company {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929543), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CompareData {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570929557), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CompuMethod {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899047), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap CompuVTAB {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899017), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Constant {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899033), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap DAQ_STIM {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899032), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap database {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570898983), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap DataSource {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570898998), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Default {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570948186), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Dependency {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570898951), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Icon doc {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570948176), resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        public static System.Drawing.Bitmap DocRevision {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570898968), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Dwarf {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899194), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ecu {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899190), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap EndOfPDU {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899152), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Entry {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899167), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Environment {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899115), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Extension {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899133), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap File {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899085), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Flash {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570934662), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Function {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570960698), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap FunctionFolder {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899080), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap GotoShortcut {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899309), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap group {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899328), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap IF_DATA {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899276), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Index {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899290), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Intel {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899286), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap LeftArrow {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899234), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap LeftArrowBlue {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899250), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Link {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899206), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Logging {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570945790), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap MapItem {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899217), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Memory {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899439), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap MinusBlue {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899452), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Module {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899404), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Motorola {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899417), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap moveLeft {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899416), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap moveRight {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899367), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap NodeAdded {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899383), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap NodeChanged {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899335), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap NodeUnchanged {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899561), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Object {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570950407), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ODXFile {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899581), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap PageNumber {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899531), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Parameter {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899548), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Pin {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899500), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap PlusGreen {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899494), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Pointer {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899510), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Procedure {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899460), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Project {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899476), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Protection {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899682), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap ram {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899699), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap RecordLayout {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899661), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap reference {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899680), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Request {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570956157), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap RightArrow {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899632), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap RightArrowOrange {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899633), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap SaveText {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899592), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Schema {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899607), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Scope {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899812), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap SelectFilter {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570899840), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Service {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570946117), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string strA2LFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899779), resourceCulture);
            }
        }
        public static string strA2LXMLFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899754), resourceCulture);
            }
        }
        public static string strActCANHw {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899764), resourceCulture);
            }
        }
        public static string strAppLicensing {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899718), resourceCulture);
            }
        }
        public static string strAppLicensingMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899948), resourceCulture);
            }
        }
        public static string strASCIICharsAvailable {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899957), resourceCulture);
            }
        }
        public static string strAskToSaveDataFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899922), resourceCulture);
            }
        }
        public static string strBLFAddDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899901), resourceCulture);
            }
        }
        public static string strBLFHeader {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899841), resourceCulture);
            }
        }
        public static string strBLFSimStateFrames {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899860), resourceCulture);
            }
        }
        public static string strBLFSimStateNoFrames {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898047), resourceCulture);
            }
        }
        public static string strBusLoad {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898012), resourceCulture);
            }
        }
        public static string strCalibUploadMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570897965), resourceCulture);
            }
        }
        public static string strCalPersist {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570897973), resourceCulture);
            }
        }
        public static string strCANBrDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570897945), resourceCulture);
            }
        }
        public static string strCANBrFDDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898156), resourceCulture);
            }
        }
        public static string strCANClient {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898161), resourceCulture);
            }
        }
        public static string strCANConfPorts {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898116), resourceCulture);
            }
        }
        public static string strCANdbTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898090), resourceCulture);
            }
        }
        public static string strCANDesc8Devices {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898110), resourceCulture);
            }
        }
        public static string strCANDescAdvantech {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898055), resourceCulture);
            }
        }
        public static string strCANDescEbEl {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898273), resourceCulture);
            }
        }
        public static string strCANDescELM327 {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898294), resourceCulture);
            }
        }
        public static string strCANDescESD {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898269), resourceCulture);
            }
        }
        public static string strCANDescETAS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898209), resourceCulture);
            }
        }
        public static string strCANDescIMEActia {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898230), resourceCulture);
            }
        }
        public static string strCANDescIntrepid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898207), resourceCulture);
            }
        }
        public static string strCANDescIXXAT {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898408), resourceCulture);
            }
        }
        public static string strCANDescKvaser {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898382), resourceCulture);
            }
        }
        public static string strCANDescLawicel {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898389), resourceCulture);
            }
        }
        public static string strCANDescMHS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898365), resourceCulture);
            }
        }
        public static string strCANDescNI {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898305), resourceCulture);
            }
        }
        public static string strCANDescNIXNET {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898324), resourceCulture);
            }
        }
        public static string strCANDescPeak {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898555), resourceCulture);
            }
        }
        public static string strCANDescSofting {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898512), resourceCulture);
            }
        }
        public static string strCANDescVector {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898520), resourceCulture);
            }
        }
        public static string strCANInstallDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898495), resourceCulture);
            }
        }
        public static string strCANInstallLink {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898439), resourceCulture);
            }
        }
        public static string strCANPortDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898671), resourceCulture);
            }
        }
        public static string strCANSimMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898676), resourceCulture);
            }
        }
        public static string strCANSimSignalsFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898631), resourceCulture);
            }
        }
        public static string strCANSimulatorHelp {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898594), resourceCulture);
            }
        }
        public static string strCANSwitchProcDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898572), resourceCulture);
            }
        }
        public static string strCANSwitchProcLink {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898583), resourceCulture);
            }
        }
        public static string strCANTypeDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898802), resourceCulture);
            }
        }
        public static string strCANUsageDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898759), resourceCulture);
            }
        }
        public static string strCANUsageLink {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898733), resourceCulture);
            }
        }
        public static string strCAppErrMultiplier {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898739), resourceCulture);
            }
        }
        public static string strCAppSymbolA2LInvalid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898718), resourceCulture);
            }
        }
        public static string strCAppSymbolAdjust {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898940), resourceCulture);
            }
        }
        public static string strCAppSymbolFilesNotFound {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898886), resourceCulture);
            }
        }
        public static string strCAppSymbolNotMatched {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898855), resourceCulture);
            }
        }
        public static string strCAppSymbolResult {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570898821), resourceCulture);
            }
        }
        public static string strCAppSymbolUnchanged {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901103), resourceCulture);
            }
        }
        public static string strCfgDAQFailedMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901068), resourceCulture);
            }
        }
        public static string strCfgDAQMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901077), resourceCulture);
            }
        }
        public static string strCfgDAQMsgTry {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901032), resourceCulture);
            }
        }
        public static string strChalibrationData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901006), resourceCulture);
            }
        }
        public static string strCharDataNotAvail {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901016), resourceCulture);
            }
        }
        public static string strCharFailedToWrite {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901234), resourceCulture);
            }
        }
        public static string strCharTypeNotSupported {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901213), resourceCulture);
            }
        }
        public static string strChgBr {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901179), resourceCulture);
            }
        }
        public static string strClearDTC {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901130), resourceCulture);
            }
        }
        public static string strClearDTCs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901148), resourceCulture);
            }
        }
        public static string strComparePagesTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901359), resourceCulture);
            }
        }
        public static string strComparePagesUnsupported {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901322), resourceCulture);
            }
        }
        public static string strConnectDlgDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901291), resourceCulture);
            }
        }
        public static string strConnectDlgFooter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901299), resourceCulture);
            }
        }
        public static string strConnectDlgMain {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901277), resourceCulture);
            }
        }
        public static string strConnectDlgTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901477), resourceCulture);
            }
        }
        public static string strConnectTelnetFail {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901454), resourceCulture);
            }
        }
        public static string strConsoleUsage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901417), resourceCulture);
            }
        }
        public static string strCopiedFlashToRam {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901439), resourceCulture);
            }
        }
        public static string strCopiedRamToFlash {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901401), resourceCulture);
            }
        }
        public static string strCopyOf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901603), resourceCulture);
            }
        }
        public static string strCpRAMToFlashWarn {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901619), resourceCulture);
            }
        }
        public static string strCreate {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901597), resourceCulture);
            }
        }
        public static string strCreatedFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901549), resourceCulture);
            }
        }
        public static string strCreateNode {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901554), resourceCulture);
            }
        }
        public static string strCreateNodeFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901510), resourceCulture);
            }
        }
        public static string strCredits {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901744), resourceCulture);
            }
        }
        public static string strCSVFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901745), resourceCulture);
            }
        }
        public static string strCurr {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901704), resourceCulture);
            }
        }
        public static string strDAQAlgorithmDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901718), resourceCulture);
            }
        }
        public static string strDataDownload {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901696), resourceCulture);
            }
        }
        public static string strDataEPKCheckFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901638), resourceCulture);
            }
        }
        public static string strDataFileEPKCheckFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901858), resourceCulture);
            }
        }
        public static string strDataFileInvalid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901826), resourceCulture);
            }
        }
        public static string strDataInitialized {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901803), resourceCulture);
            }
        }
        public static string strDataProgram {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901812), resourceCulture);
            }
        }
        public static string strDataUpload {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901785), resourceCulture);
            }
        }
        public static string strDBCBLFFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901997), resourceCulture);
            }
        }
        public static string strDBCFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902007), resourceCulture);
            }
        }
        public static string strDBCSimDevText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901982), resourceCulture);
            }
        }
        public static string strDBCSimMsgText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901925), resourceCulture);
            }
        }
        public static string strDBCSimSigText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901900), resourceCulture);
            }
        }
        public static string strDBCSimStateNoSignals {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570901907), resourceCulture);
            }
        }
        public static string strDBCSimStateSignals {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900081), resourceCulture);
            }
        }
        public static string strDBCStatusText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900061), resourceCulture);
            }
        }
        public static string strDeleteQuery {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900004), resourceCulture);
            }
        }
        public static string strDLLFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570899977), resourceCulture);
            }
        }
        public static string strDnCancel {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900000), resourceCulture);
            }
        }
        public static string strDnFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900194), resourceCulture);
            }
        }
        public static string strDnOK {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900212), resourceCulture);
            }
        }
        public static string strDocumentChanged {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900162), resourceCulture);
            }
        }
        public static string strDoIPCreateClient {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900139), resourceCulture);
            }
        }
        public static string strDoIPEntityStatus {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900149), resourceCulture);
            }
        }
        public static string strDoIPNone {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900127), resourceCulture);
            }
        }
        public static string strDoIPPowerMode {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900321), resourceCulture);
            }
        }
        public static string strDoIPVehicleId {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900344), resourceCulture);
            }
        }
        public static string strDownloading {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900319), resourceCulture);
            }
        }
        public static string strDriverAvail {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900260), resourceCulture);
            }
        }
        public static string strDriverUnAvail {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900233), resourceCulture);
            }
        }
        public static string strECUConn {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900256), resourceCulture);
            }
        }
        public static string strECUDisc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900449), resourceCulture);
            }
        }
        public static string strECUErr {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900466), resourceCulture);
            }
        }
        public static string strECUEvts {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900418), resourceCulture);
            }
        }
        public static string strECUFrRcv {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900435), resourceCulture);
            }
        }
        public static string strECUFrSnt {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900389), resourceCulture);
            }
        }
        public static string strECURate {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900407), resourceCulture);
            }
        }
        public static string strECUServ {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900360), resourceCulture);
            }
        }
        public static string strECUStats {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900585), resourceCulture);
            }
        }
        public static string strEdit {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900603), resourceCulture);
            }
        }
        public static string strEditAdrExceeds {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900553), resourceCulture);
            }
        }
        public static string strEditBitMaskFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900561), resourceCulture);
            }
        }
        public static string strEditCopyFrom {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900540), resourceCulture);
            }
        }
        public static string strEditErrorMaskFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900482), resourceCulture);
            }
        }
        public static string strEditFactorInvalid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900719), resourceCulture);
            }
        }
        public static string strEditFormulaMissing {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900682), resourceCulture);
            }
        }
        public static string strEditLimitFault {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900694), resourceCulture);
            }
        }
        public static string strEditMemoryExceeded {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900670), resourceCulture);
            }
        }
        public static string strEditMemoryOverlaps {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900634), resourceCulture);
            }
        }
        public static string strEditMissingCM {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900838), resourceCulture);
            }
        }
        public static string strEditMissingRL {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900813), resourceCulture);
            }
        }
        public static string strEditMissingTabRef {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900820), resourceCulture);
            }
        }
        public static string strEditNameNotUnique {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900799), resourceCulture);
            }
        }
        public static string strEditNaN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900762), resourceCulture);
            }
        }
        public static string strEditNode {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900971), resourceCulture);
            }
        }
        public static string strEditNotHex {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900989), resourceCulture);
            }
        }
        public static string strEditorFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900929), resourceCulture);
            }
        }
        public static string strEditReferences {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900951), resourceCulture);
            }
        }
        public static string strEditSelectBase {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900927), resourceCulture);
            }
        }
        public static string strEditSuffixInvalid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570900871), resourceCulture);
            }
        }
        public static string strEditTabNoData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903138), resourceCulture);
            }
        }
        public static string strEditValueNotNumeric {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903113), resourceCulture);
            }
        }
        public static string strELFSyncMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903126), resourceCulture);
            }
        }
        public static string strELFSyncTasks {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903098), resourceCulture);
            }
        }
        public static string strELFTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903056), resourceCulture);
            }
        }
        public static string strELFViewStateText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903058), resourceCulture);
            }
        }
        public static string strEnabled {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903292), resourceCulture);
            }
        }
        public static string strEPKDiffers {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903245), resourceCulture);
            }
        }
        public static string strEPKEquals {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903249), resourceCulture);
            }
        }
        public static string strExportedCSVFileMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903204), resourceCulture);
            }
        }
        public static string strExportParamStateText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903184), resourceCulture);
            }
        }
        public static string strFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903406), resourceCulture);
            }
        }
        public static string strFailedEditValueMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903422), resourceCulture);
            }
        }
        public static string strFailedSeedKeyFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903386), resourceCulture);
            }
        }
        public static string strFailedToConnectCOMPort {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903333), resourceCulture);
            }
        }
        public static string strFailedToLoadFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903301), resourceCulture);
            }
        }
        public static string strFailedToUseSeedKey {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903535), resourceCulture);
            }
        }
        public static string strFeatNI {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903499), resourceCulture);
            }
        }
        public static string strFinished {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903515), resourceCulture);
            }
        }
        public static string strGetStartLink {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903469), resourceCulture);
            }
        }
        public static string strHitCount {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903475), resourceCulture);
            }
        }
        public static string strHwAccFail {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903429), resourceCulture);
            }
        }
        public static string strInstObjChg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903448), resourceCulture);
            }
        }
        public static string strInvalidSK {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903676), resourceCulture);
            }
        }
        public static string strInvalidValue {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903631), resourceCulture);
            }
        }
        public static string strLicBLFFileSupport {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903637), resourceCulture);
            }
        }
        public static string strLicBLFFileSupportDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903616), resourceCulture);
            }
        }
        public static string strLicBLFFileSupportNeeded {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903583), resourceCulture);
            }
        }
        public static string strLicCreateAndEditA2L {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903808), resourceCulture);
            }
        }
        public static string strLicCreateAndEditA2LDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903773), resourceCulture);
            }
        }
        public static string strLicECUProgramming {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903742), resourceCulture);
            }
        }
        public static string strLicECUProgrammingDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903705), resourceCulture);
            }
        }
        public static string strLicMDFRecording {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903912), resourceCulture);
            }
        }
        public static string strLicMDFRecordingDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903873), resourceCulture);
            }
        }
        public static string strLicModifyAxisValues {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903854), resourceCulture);
            }
        }
        public static string strLicModifyAxisValuesDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903819), resourceCulture);
            }
        }
        public static string strLicSyncFromELFFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904044), resourceCulture);
            }
        }
        public static string strLicSyncFromELFFileDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904056), resourceCulture);
            }
        }
        public static string strLINDescETAS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904024), resourceCulture);
            }
        }
        public static string strLINDescIXXAT {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903997), resourceCulture);
            }
        }
        public static string strLINDescKvaser {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903939), resourceCulture);
            }
        }
        public static string strLINDescPeak {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902122), resourceCulture);
            }
        }
        public static string strLINDescVector {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902143), resourceCulture);
            }
        }
        public static string strLINSimMesg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902086), resourceCulture);
            }
        }
        public static string strLINUsageDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902058), resourceCulture);
            }
        }
        public static string strLINUsageLink {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902080), resourceCulture);
            }
        }
        public static string strMAPDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902022), resourceCulture);
            }
        }
        public static string strMAPTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902039), resourceCulture);
            }
        }
        public static string strMaxRecLen {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902265), resourceCulture);
            }
        }
        public static string strMDFFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902220), resourceCulture);
            }
        }
        public static string strMDFFileOpenFileMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902227), resourceCulture);
            }
        }
        public static string strMDFFileSaveFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902207), resourceCulture);
            }
        }
        public static string strMDFFileSaveMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902170), resourceCulture);
            }
        }
        public static string strMDFRecNewFileMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902370), resourceCulture);
            }
        }
        public static string strMDFRecTasks {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902348), resourceCulture);
            }
        }
        public static string strMDFStatusBar {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902353), resourceCulture);
            }
        }
        public static string strMDFTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902311), resourceCulture);
            }
        }
        public static string strMeasConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902281), resourceCulture);
            }
        }
        public static string strMissCAN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902299), resourceCulture);
            }
        }
        public static string strMsgActivePage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902508), resourceCulture);
            }
        }
        public static string strMsgConnected {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902515), resourceCulture);
            }
        }
        public static string strMsgDisconnected {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902489), resourceCulture);
            }
        }
        public static string strMsgErrorReceived {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902434), resourceCulture);
            }
        }
        public static string strMsgEventReceived {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902412), resourceCulture);
            }
        }
        public static string strMsgFailedToSetActivePage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902422), resourceCulture);
            }
        }
        public static string strMsgProgrammedData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902648), resourceCulture);
            }
        }
        public static string strMsgReadData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902611), resourceCulture);
            }
        }
        public static string strMsgServiceRequestReceived {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902568), resourceCulture);
            }
        }
        public static string strMsgSetActivePage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902555), resourceCulture);
            }
        }
        public static string strMsgSetSeeKeyDLL {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902757), resourceCulture);
            }
        }
        public static string strMsgWrittenData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902734), resourceCulture);
            }
        }
        public static string strNoMatches {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902742), resourceCulture);
            }
        }
        public static string strNoMeasConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902713), resourceCulture);
            }
        }
        public static string strNotSupported {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902669), resourceCulture);
            }
        }
        public static string strODXFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902675), resourceCulture);
            }
        }
        public static string strODXTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902906), resourceCulture);
            }
        }
        public static string strODXViewStateText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902860), resourceCulture);
            }
        }
        public static string strOnlineRecStarted {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902870), resourceCulture);
            }
        }
        public static string strOptA2LCreate {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902848), resourceCulture);
            }
        }
        public static string strOptA2LParser {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902790), resourceCulture);
            }
        }
        public static string strOptCCPConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903020), resourceCulture);
            }
        }
        public static string strOptData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570903040), resourceCulture);
            }
        }
        public static string strOptELFReader {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902977), resourceCulture);
            }
        }
        public static string strOptFTPTelnet {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902999), resourceCulture);
            }
        }
        public static string strOptGeneral {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902973), resourceCulture);
            }
        }
        public static string strOptLicense {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902913), resourceCulture);
            }
        }
        public static string strOptLINConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570902933), resourceCulture);
            }
        }
        public static string strOptLogConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905209), resourceCulture);
            }
        }
        public static string strOptOnline {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905165), resourceCulture);
            }
        }
        public static string strOptRecConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905184), resourceCulture);
            }
        }
        public static string strOptVisualization {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905124), resourceCulture);
            }
        }
        public static string strOptWarn {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905102), resourceCulture);
            }
        }
        public static string strOptWriter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905119), resourceCulture);
            }
        }
        public static string strOptXCPConf {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905314), resourceCulture);
            }
        }
        public static string strOSPDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905334), resourceCulture);
            }
        }
        public static string strParseProgress {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905287), resourceCulture);
            }
        }
        public static string strPaused {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905262), resourceCulture);
            }
        }
        public static string strPayPalLicenseLink {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905278), resourceCulture);
            }
        }
        public static string strPrgData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905241), resourceCulture);
            }
        }
        public static string strPrgDataDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905450), resourceCulture);
            }
        }
        public static string strPRMArguments {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905471), resourceCulture);
            }
        }
        public static string strPRMCAN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905413), resourceCulture);
            }
        }
        public static string strPRMCmd {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905429), resourceCulture);
            }
        }
        public static string strPRMCmdDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905381), resourceCulture);
            }
        }
        public static string strPRMDataSelect {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905353), resourceCulture);
            }
        }
        public static string strPRMFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905376), resourceCulture);
            }
        }
        public static string strPRMSelect {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905575), resourceCulture);
            }
        }
        public static string strPRMWarnCAN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905546), resourceCulture);
            }
        }
        public static string strQueryCOMPortDlgTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905566), resourceCulture);
            }
        }
        public static string strQueryRemoveSK {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905532), resourceCulture);
            }
        }
        public static string strRecSaved {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905475), resourceCulture);
            }
        }
        public static string strRecStart {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905493), resourceCulture);
            }
        }
        public static string strRecStopped {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905703), resourceCulture);
            }
        }
        public static string strRefNodesDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905675), resourceCulture);
            }
        }
        public static string strRequestDTC {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905681), resourceCulture);
            }
        }
        public static string strRequestedDTCs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905637), resourceCulture);
            }
        }
        public static string strResUnlock {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905612), resourceCulture);
            }
        }
        public static string strSaveDataFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905631), resourceCulture);
            }
        }
        public static string strSaveToSuccessful {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905829), resourceCulture);
            }
        }
        public static string strSeedKeyTitle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905807), resourceCulture);
            }
        }
        public static string strSelectEditorPath {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905813), resourceCulture);
            }
        }
        public static string strSelectLogFilePath {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905791), resourceCulture);
            }
        }
        public static string strSelectRecFilePath {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905754), resourceCulture);
            }
        }
        public static string strSimulated {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905957), resourceCulture);
            }
        }
        public static string strStartDAQMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905976), resourceCulture);
            }
        }
        public static string strStopDAQMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905949), resourceCulture);
            }
        }
        public static string strSuccess {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905889), resourceCulture);
            }
        }
        public static string strSupp {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905906), resourceCulture);
            }
        }
        public static string strSupportedFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905872), resourceCulture);
            }
        }
        public static string strSymbolFileFilter {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906093), resourceCulture);
            }
        }
        public static string strTelnetResetSucc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906103), resourceCulture);
            }
        }
        public static string strTelnetRestFail {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906080), resourceCulture);
            }
        }
        public static string strTimeoutMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906024), resourceCulture);
            }
        }
        public static string strTT3DDefinePrecision {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905996), resourceCulture);
            }
        }
        public static string strTT3DDefineSelectionSize {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904169), resourceCulture);
            }
        }
        public static string strTT3DDefineTransparency {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904138), resourceCulture);
            }
        }
        public static string strTT3DExpandZAxis {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904106), resourceCulture);
            }
        }
        public static string strTT3DResetView {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904115), resourceCulture);
            }
        }
        public static string strTT3DWireframe {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904090), resourceCulture);
            }
        }
        public static string strTTA2LEncoding {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904289), resourceCulture);
            }
        }
        public static string strTTA2ML {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904312), resourceCulture);
            }
        }
        public static string strTTAllowSimulatorConnections {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904264), resourceCulture);
            }
        }
        public static string strTTAskForSavingA2LFiles {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904253), resourceCulture);
            }
        }
        public static string strTTAskToConnectToECU {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904221), resourceCulture);
            }
        }
        public static string strTTBMLegend {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904442), resourceCulture);
            }
        }
        public static string strTTBrowseLogFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904398), resourceCulture);
            }
        }
        public static string strTTBrowseRecFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904407), resourceCulture);
            }
        }
        public static string strTTBtnConnection {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904384), resourceCulture);
            }
        }
        public static string strTTBtnCopyFlash2RAM {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904345), resourceCulture);
            }
        }
        public static string strTTBtnCopyRAM2Flash {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904549), resourceCulture);
            }
        }
        public static string strTTBtnDownload {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904513), resourceCulture);
            }
        }
        public static string strTTBtnProgram {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904536), resourceCulture);
            }
        }
        public static string strTTBtnSelectPage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904510), resourceCulture);
            }
        }
        public static string strTTBtnSetSeed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904455), resourceCulture);
            }
        }
        public static string strTTBtnUpload {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904685), resourceCulture);
            }
        }
        public static string strTTCANDesc8Devices {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904690), resourceCulture);
            }
        }
        public static string strTTCANDescAdvantech {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904669), resourceCulture);
            }
        }
        public static string strTTCANDescEbEl {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904633), resourceCulture);
            }
        }
        public static string strTTCANDescELM327 {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904592), resourceCulture);
            }
        }
        public static string strTTCANDescESD {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904809), resourceCulture);
            }
        }
        public static string strTTCANDescETAS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904831), resourceCulture);
            }
        }
        public static string strTTCANDescIMEActia {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904774), resourceCulture);
            }
        }
        public static string strTTCANDescIntrepid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904737), resourceCulture);
            }
        }
        public static string strTTCANDescIXXAT {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904716), resourceCulture);
            }
        }
        public static string strTTCANDescKvaser {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904724), resourceCulture);
            }
        }
        public static string strTTCANDescLawicel {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904957), resourceCulture);
            }
        }
        public static string strTTCANDescMHS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904903), resourceCulture);
            }
        }
        public static string strTTCANDescNI {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904877), resourceCulture);
            }
        }
        public static string strTTCANDescPeak {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904882), resourceCulture);
            }
        }
        public static string strTTCANDescSofting {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904857), resourceCulture);
            }
        }
        public static string strTTCANDescVector {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905059), resourceCulture);
            }
        }
        public static string strTTCANDescXNET {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905036), resourceCulture);
            }
        }
        public static string strTTCANDiagnoseDevice {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905043), resourceCulture);
            }
        }
        public static string strTTCANFD_SJW {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570905024), resourceCulture);
            }
        }
        public static string strTTCANFD_TS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570904965), resourceCulture);
            }
        }
        public static string strTTCANFDClock {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907241), resourceCulture);
            }
        }
        public static string strTTCANFDNonISO {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907263), resourceCulture);
            }
        }
        public static string strTTCANSimConstant {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907206), resourceCulture);
            }
        }
        public static string strTTCANSimDataType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907184), resourceCulture);
            }
        }
        public static string strTTCANSimDefault {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907146), resourceCulture);
            }
        }
        public static string strTTCANSimEndianess {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907155), resourceCulture);
            }
        }
        public static string strTTCANSimExtendedID {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907390), resourceCulture);
            }
        }
        public static string strTTCANSimLenBit {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907354), resourceCulture);
            }
        }
        public static string strTTCANSimSelectDevice {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907298), resourceCulture);
            }
        }
        public static string strTTCANSimSelectID {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907280), resourceCulture);
            }
        }
        public static string strTTCANSimSelectSendCycle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907498), resourceCulture);
            }
        }
        public static string strTTCANSimSignalType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907467), resourceCulture);
            }
        }
        public static string strTTCANSimStartBit {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907479), resourceCulture);
            }
        }
        public static string strTTCaseIns {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907441), resourceCulture);
            }
        }
        public static string strTTCbShowTooltip {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907396), resourceCulture);
            }
        }
        public static string strTTCCPAddressTranslation {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907629), resourceCulture);
            }
        }
        public static string strTTCCPTestCycle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907598), resourceCulture);
            }
        }
        public static string strTTCCPTimeoutFactor {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907606), resourceCulture);
            }
        }
        public static string strTTCheckForUpdates {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907570), resourceCulture);
            }
        }
        public static string strTTColumns {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907549), resourceCulture);
            }
        }
        public static string strTTConnInfo {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907760), resourceCulture);
            }
        }
        public static string strTTCopyTNText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907764), resourceCulture);
            }
        }
        public static string strTTCreateA2LFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907738), resourceCulture);
            }
        }
        public static string strTTCreatedInstances {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907683), resourceCulture);
            }
        }
        public static string strTTDAQConfDAQNo {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907663), resourceCulture);
            }
        }
        public static string strTTDAQConfDAQType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907671), resourceCulture);
            }
        }
        public static string strTTDAQConfEventDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907889), resourceCulture);
            }
        }
        public static string strTTDAQConfEventMax {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907869), resourceCulture);
            }
        }
        public static string strTTDAQConfEventName {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907816), resourceCulture);
            }
        }
        public static string strTTDAQConfEventNo {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907780), resourceCulture);
            }
        }
        public static string strTTDAQConfEventPrio {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908014), resourceCulture);
            }
        }
        public static string strTTDAQConfFixed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907978), resourceCulture);
            }
        }
        public static string strTTDAQConfMaxODT {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907986), resourceCulture);
            }
        }
        public static string strTTDAQConfMaxODTEntries {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907963), resourceCulture);
            }
        }
        public static string strTTDAQConfUse {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907931), resourceCulture);
            }
        }
        public static string strTTDAQInfo {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908129), resourceCulture);
            }
        }
        public static string strTTDAQTimeCycle {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908148), resourceCulture);
            }
        }
        public static string strTTDataBytesPerLine {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908124), resourceCulture);
            }
        }
        public static string strTTDataCreateDefaultData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908072), resourceCulture);
            }
        }
        public static string strTTDataFileCheckEPK {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908057), resourceCulture);
            }
        }
        public static string strTTDataFileSaveAll {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906213), resourceCulture);
            }
        }
        public static string strTTDataFileTryLoad {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906192), resourceCulture);
            }
        }
        public static string strTTDeleteKey {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906155), resourceCulture);
            }
        }
        public static string strTTDisplayTooltipTime {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906176), resourceCulture);
            }
        }
        public static string strTTDoIPActivation {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906142), resourceCulture);
            }
        }
        public static string strTTDoIPRefresh {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906344), resourceCulture);
            }
        }
        public static string strTTDoIPSrcAdr {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906319), resourceCulture);
            }
        }
        public static string strTTDoIPV4BC {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906325), resourceCulture);
            }
        }
        public static string strTTDoIPV4BCReset {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906297), resourceCulture);
            }
        }
        public static string strTTDoIPVersion {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906242), resourceCulture);
            }
        }
        public static string strTTDontLoadA2LContent {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906473), resourceCulture);
            }
        }
        public static string strTTDWARFBitOffset {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906487), resourceCulture);
            }
        }
        public static string strTTDwarfMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906449), resourceCulture);
            }
        }
        public static string strTTDwarfSymbols {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906405), resourceCulture);
            }
        }
        public static string strTTEditCopyFrom {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906381), resourceCulture);
            }
        }
        public static string strTTELFDWARFUse {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906389), resourceCulture);
            }
        }
        public static string strTTELFSections {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906620), resourceCulture);
            }
        }
        public static string strTTELFSymbols {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906563), resourceCulture);
            }
        }
        public static string strTTELFSynchronizeA2LAddress {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906537), resourceCulture);
            }
        }
        public static string strTTELFSynchronizeELFAddress {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906509), resourceCulture);
            }
        }
        public static string strTTELFSynchronizeObject {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906721), resourceCulture);
            }
        }
        public static string strTTELFSynchronizeSize {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906689), resourceCulture);
            }
        }
        public static string strTTELFSyncIgnoreSC {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906671), resourceCulture);
            }
        }
        public static string strTTELFSyncMul {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906634), resourceCulture);
            }
        }
        public static string strTTExportDataAddDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906656), resourceCulture);
            }
        }
        public static string strTTExportDataAddFunc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906877), resourceCulture);
            }
        }
        public static string strTTextAxisPts {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906842), resourceCulture);
            }
        }
        public static string strTTextBlobs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906800), resourceCulture);
            }
        }
        public static string strTTextCharacteristics {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906804), resourceCulture);
            }
        }
        public static string strTTextCompuMethods {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906770), resourceCulture);
            }
        }
        public static string strTTextCompuTabs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907005), resourceCulture);
            }
        }
        public static string strTTextCompuVTabRanges {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906949), resourceCulture);
            }
        }
        public static string strTTextCompuVTabs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906915), resourceCulture);
            }
        }
        public static string strTTextFunctions {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906892), resourceCulture);
            }
        }
        public static string strTTextGroups {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570906900), resourceCulture);
            }
        }
        public static string strTTextIfDatas {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907129), resourceCulture);
            }
        }
        public static string strTTextInstances {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907087), resourceCulture);
            }
        }
        public static string strTTextMeasurements {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907095), resourceCulture);
            }
        }
        public static string strTTextRecLayouts {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907058), resourceCulture);
            }
        }
        public static string strTTextTransformers {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570907035), resourceCulture);
            }
        }
        public static string strTTextTypeDefs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909286), resourceCulture);
            }
        }
        public static string strTTextUnits {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909261), resourceCulture);
            }
        }
        public static string strTTFTPPass {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909265), resourceCulture);
            }
        }
        public static string strTTFTPRelDir {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909220), resourceCulture);
            }
        }
        public static string strTTFTPUser {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909193), resourceCulture);
            }
        }
        public static string strTTInitialEndianess {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909212), resourceCulture);
            }
        }
        public static string strTTInsertBlanks {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909416), resourceCulture);
            }
        }
        public static string strTTInsertTabs {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909392), resourceCulture);
            }
        }
        public static string strTTLINDescIXXAT {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909398), resourceCulture);
            }
        }
        public static string strTTLINDescKvaser {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909374), resourceCulture);
            }
        }
        public static string strTTLINDescPeak {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909319), resourceCulture);
            }
        }
        public static string strTTLINDescVector {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909550), resourceCulture);
            }
        }
        public static string strTTLogCAN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909559), resourceCulture);
            }
        }
        public static string strTTLogCANGrid {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909529), resourceCulture);
            }
        }
        public static string strTTLogCCP {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909487), resourceCulture);
            }
        }
        public static string strTTLogColASCII {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909489), resourceCulture);
            }
        }
        public static string strTTLogColCANId {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909448), resourceCulture);
            }
        }
        public static string strTTLogColCCPCtr {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909679), resourceCulture);
            }
        }
        public static string strTTLogColCCPType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909687), resourceCulture);
            }
        }
        public static string strTTLogColData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909664), resourceCulture);
            }
        }
        public static string strTTLogColDoIPDst {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909606), resourceCulture);
            }
        }
        public static string strTTLogColDoIPSrc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909583), resourceCulture);
            }
        }
        public static string strTTLogColDoIPType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909592), resourceCulture);
            }
        }
        public static string strTTLogColDoIPVersion {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909810), resourceCulture);
            }
        }
        public static string strTTLogColFacility {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909791), resourceCulture);
            }
        }
        public static string strTTLogColJ1939DP {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909753), resourceCulture);
            }
        }
        public static string strTTLogColJ1939PF {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909698), resourceCulture);
            }
        }
        public static string strTTLogColJ1939PG {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909931), resourceCulture);
            }
        }
        public static string strTTLogColJ1939PGN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909940), resourceCulture);
            }
        }
        public static string strTTLogColJ1939Prio {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909918), resourceCulture);
            }
        }
        public static string strTTLogColJ1939PS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909881), resourceCulture);
            }
        }
        public static string strTTLogColJ1939SA {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909826), resourceCulture);
            }
        }
        public static string strTTLogColLen {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910059), resourceCulture);
            }
        }
        public static string strTTLogColLINId {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910080), resourceCulture);
            }
        }
        public static string strTTLogColSeverity {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910023), resourceCulture);
            }
        }
        public static string strTTLogColSource {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909985), resourceCulture);
            }
        }
        public static string strTTLogColTime {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909961), resourceCulture);
            }
        }
        public static string strTTLogColUDSSF {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909983), resourceCulture);
            }
        }
        public static string strTTLogColUDSSrv {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910182), resourceCulture);
            }
        }
        public static string strTTLogColXCPCtr {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910158), resourceCulture);
            }
        }
        public static string strTTLogColXCPType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910166), resourceCulture);
            }
        }
        public static string strTTLogDoIP {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910143), resourceCulture);
            }
        }
        public static string strTTLogJ1939 {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910082), resourceCulture);
            }
        }
        public static string strTTLogLIN {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570910102), resourceCulture);
            }
        }
        public static string strTTLogMissingDAQ {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908264), resourceCulture);
            }
        }
        public static string strTTLogSyslog {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908225), resourceCulture);
            }
        }
        public static string strTTLogUDS {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908246), resourceCulture);
            }
        }
        public static string strTTLogXCP {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908200), resourceCulture);
            }
        }
        public static string strTTMAPSymbols {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908170), resourceCulture);
            }
        }
        public static string strTTMaximumTooltipLines {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908192), resourceCulture);
            }
        }
        public static string strTTMDFArrayIndexBase {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908415), resourceCulture);
            }
        }
        public static string strTTMDFCompress {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908380), resourceCulture);
            }
        }
        public static string strTTMDFExportDecimalPlaces {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908323), resourceCulture);
            }
        }
        public static string strTTMDFType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908293), resourceCulture);
            }
        }
        public static string strTTMemAddress {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908312), resourceCulture);
            }
        }
        public static string strTTMemInitialized {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908542), resourceCulture);
            }
        }
        public static string strTTMemSegUsage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908488), resourceCulture);
            }
        }
        public static string strTTMemSize {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908463), resourceCulture);
            }
        }
        public static string strTTMemSizeHex {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908466), resourceCulture);
            }
        }
        public static string strTTModifyValueText {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908424), resourceCulture);
            }
        }
        public static string strTTMotorolaFileType {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908643), resourceCulture);
            }
        }
        public static string strTTOpenFTP {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908623), resourceCulture);
            }
        }
        public static string strTTOpenTelnet {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908626), resourceCulture);
            }
        }
        public static string strTTOptimize {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908584), resourceCulture);
            }
        }
        public static string strTTPersistOnDevice {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908556), resourceCulture);
            }
        }
        public static string strTTPreventBlockModes {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908567), resourceCulture);
            }
        }
        public static string strTTPreventStandby {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908788), resourceCulture);
            }
        }
        public static string strTTProcFmt {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908766), resourceCulture);
            }
        }
        public static string strTTRemoveEmptyNodes {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908705), resourceCulture);
            }
        }
        public static string strTTRequestAdaptiveChars {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908685), resourceCulture);
            }
        }
        public static string strTTReset {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908909), resourceCulture);
            }
        }
        public static string strTTRespectOptionalCmds {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908926), resourceCulture);
            }
        }
        public static string strTTSaveFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908893), resourceCulture);
            }
        }
        public static string strTTSelectEdit {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908833), resourceCulture);
            }
        }
        public static string strTTSimulatorStartmode {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908855), resourceCulture);
            }
        }
        public static string strTTSort {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908821), resourceCulture);
            }
        }
        public static string strTTStartStopDAQInSync {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909029), resourceCulture);
            }
        }
        public static string strTTSYSLogPort {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908995), resourceCulture);
            }
        }
        public static string strTTSystemDefaultEncoding {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908969), resourceCulture);
            }
        }
        public static string strTTTelnetReset {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908938), resourceCulture);
            }
        }
        public static string strTTToggleFullscreen {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570908945), resourceCulture);
            }
        }
        public static string strTTTTL {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909181), resourceCulture);
            }
        }
        public static string strTTUDSFB {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909132), resourceCulture);
            }
        }
        public static string strTTUDSFillByte {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909149), resourceCulture);
            }
        }
        public static string strTTUDSIdRequest {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909092), resourceCulture);
            }
        }
        public static string strTTUDSP2Client {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909068), resourceCulture);
            }
        }
        public static string strTTUDSP3Client {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570909075), resourceCulture);
            }
        }
        public static string strTTUseOriginalVersion {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911354), resourceCulture);
            }
        }
        public static string strTTUseSingleInstance {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911304), resourceCulture);
            }
        }
        public static string strTTUseStrictParsing {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911269), resourceCulture);
            }
        }
        public static string strTTValue {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911233), resourceCulture);
            }
        }
        public static string strTTViewA2LLineNumbers {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911250), resourceCulture);
            }
        }
        public static string strTTViewStandard {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911488), resourceCulture);
            }
        }
        public static string strTTWriteValuesDirectToRAMPage {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911432), resourceCulture);
            }
        }
        public static string strTTXCPIdMode {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911422), resourceCulture);
            }
        }
        public static string strTTXCPUseBroadcast {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911363), resourceCulture);
            }
        }
        public static System.Drawing.Bitmap Structure {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911598), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string strUDSStartedSim {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911614), resourceCulture);
            }
        }
        public static string strUDSStartSim {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911557), resourceCulture);
            }
        }
        public static string strUDSTP {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911530), resourceCulture);
            }
        }
        public static string strUpCancel {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911545), resourceCulture);
            }
        }
        public static string strUpFailed {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911499), resourceCulture);
            }
        }
        public static string strUploadedFile {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911517), resourceCulture);
            }
        }
        public static string strUploading {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911715), resourceCulture);
            }
        }
        public static string strUpOK {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911734), resourceCulture);
            }
        }
        public static string strUserExampleMsg {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911684), resourceCulture);
            }
        }
        public static string strWaitOpt {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911660), resourceCulture);
            }
        }
        public static string strWaitWrite {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911677), resourceCulture);
            }
        }
        public static string strWarnXCPCtoDtoDiff {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911632), resourceCulture);
            }
        }
        public static string strWrCalData {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911851), resourceCulture);
            }
        }
        public static string strWrCalDataDesc {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911870), resourceCulture);
            }
        }
        public static string strXCPMaster {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911813), resourceCulture);
            }
        }
        public static string strYTURL {
            get {
                return ResourceManager.GetString(StringTable.aho(-1570911832), resourceCulture);
            }
        }
        public static System.Drawing.Bitmap symbol {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911783), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Synchronize {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911796), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Tag {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911750), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap TextboxGreen {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911776), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap TrackEnd {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911971), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Transform {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911986), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap TransformIn {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911938), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap TransformOut {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911956), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap TypeDef {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911911), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Union {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911925), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Unit {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570958087), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Unsupported {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911873), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap usb {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570911891), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap User {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912109), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap UseZAxis {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912104), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Variable {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912119), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Variant {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912070), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Vehicle {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912084), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Verbal {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912034), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap Wireframe {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912063), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap XCP16 {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912015), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap XCPCmd {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912027), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap XCPEvent {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912024), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap XCPPage {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912231), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static System.Drawing.Bitmap XCPRes {
            get {
                object obj = ResourceManager.GetObject(StringTable.aho(-1570912245), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        public static string MNU_FLASH {
            get {
                return ResourceManager.GetString("MNU_FLASH", resourceCulture);
            }
        }
        public static string strDnErr {
            get {
                return ResourceManager.GetString("strDnErr", resourceCulture);
            }
        }
        public static string strDnOk {
            get {
                return ResourceManager.GetString("strDnOk", resourceCulture);
            }
        }
        public static string strFailedToReqUpld {
            get {
                return ResourceManager.GetString("strFailedToReqUpld", resourceCulture);
            }
        }
        public static string strDataDownloadFailed {
            get {
                return ResourceManager.GetString("strDataDownloadFailed", resourceCulture);
            }
        }
        public static string strDataDownloadFailedDesc {
            get {
                return ResourceManager.GetString("strDataDownloadFailedDesc", resourceCulture);
            }
        }
        public static string strNoDataSectionsSelected {
            get {
                return ResourceManager.GetString("strNoDataSectionsSelected", resourceCulture);
            }
        }
        public static string strAddress {
            get {
                return ResourceManager.GetString("strAddress", resourceCulture);
            }
        }
        public static string strAnalysisComplete {
            get {
                return ResourceManager.GetString("strAnalysisComplete", resourceCulture);
            }
        }
        public static string strCompareHasNotBeenPerformed {
            get {
                return ResourceManager.GetString("strCompareHasNotBeenPerformed", resourceCulture);
            }
        }
        public static string strELFAddress {
            get {
                return ResourceManager.GetString("strELFAddress", resourceCulture);
            }
        }
        public static string strELFSynchronize {
            get {
                return ResourceManager.GetString("strELFSynchronize", resourceCulture);
            }
        }
        public static string strHexAddress {
            get {
                return ResourceManager.GetString("strHexAddress", resourceCulture);
            }
        }
        public static string strKeinSegmentVerfugbar {
            get {
                return ResourceManager.GetString("strKeinSegmentVerfugbar", resourceCulture);
            }
        }
        public static string strMemSizeMultiply {
            get {
                return ResourceManager.GetString("strMemSizeMultiply", resourceCulture);
            }
        }
        public static string strName {
            get {
                return ResourceManager.GetString("strName", resourceCulture);
            }
        }
        public static string strPleaseWait {
            get {
                return ResourceManager.GetString("strPleaseWait", resourceCulture);
            }
        }
        public static string strSize {
            get {
                return ResourceManager.GetString("strSize", resourceCulture);
            }
        }
        public static string strSymLinkOffset {
            get {
                return ResourceManager.GetString("strSymLinkOffset", resourceCulture);
            }
        }
        public static string strSynchronizeWith {
            get {
                return ResourceManager.GetString("strSynchronizeWith", resourceCulture);
            }
        }
        public static string strType {
            get {
                return ResourceManager.GetString("strType", resourceCulture);
            }
        }
        public static string strTypeToCompare {
            get {
                return ResourceManager.GetString("strTypeToCompare", resourceCulture);
            }
        }
        public static string strValueToCompare {
            get {
                return ResourceManager.GetString("strValueToCompare", resourceCulture);
            }
        }
        public static string strXCPSlave {
            get {
                return ResourceManager.GetString("strXCPSlave", resourceCulture);
            }
        }
        public static string lblAddressGranularity {
            get {
                return ResourceManager.GetString("lblAddressGranularity", resourceCulture);
            }
        }
        public static string lblByte {
            get {
                return ResourceManager.GetString("lblByte", resourceCulture);
            }
        }
        public static string lblDevice {
            get {
                return ResourceManager.GetString("lblDevice", resourceCulture);
            }
        }
        public static string lblSerialNo {
            get {
                return ResourceManager.GetString("lblSerialNo", resourceCulture);
            }
        }
        public static string lblVersion {
            get {
                return ResourceManager.GetString("lblVersion", resourceCulture);
            }
        }
        public static string lblWord {
            get {
                return ResourceManager.GetString("lblWord", resourceCulture);
            }
        }
        public static string strAddressingMode {
            get {
                return ResourceManager.GetString("strAddressingMode", resourceCulture);
            }
        }
        public static string strAvailableResources {
            get {
                return ResourceManager.GetString("strAvailableResources", resourceCulture);
            }
        }
        public static string strCopyRAMToFlashWarning {
            get {
                return ResourceManager.GetString("strCopyRAMToFlashWarning", resourceCulture);
            }
        }
        public static string strDAQClock {
            get {
                return ResourceManager.GetString("strDAQClock", resourceCulture);
            }
        }
        public static string strDAQRange {
            get {
                return ResourceManager.GetString("strDAQRange", resourceCulture);
            }
        }
        public static string strECUErrors {
            get {
                return ResourceManager.GetString("strECUErrors", resourceCulture);
            }
        }
        public static string strECUEvents {
            get {
                return ResourceManager.GetString("strECUEvents", resourceCulture);
            }
        }
        public static string strECUFrameRcv {
            get {
                return ResourceManager.GetString("strECUFrameRcv", resourceCulture);
            }
        }
        public static string strECUFrameSnt {
            get {
                return ResourceManager.GetString("strECUFrameSnt", resourceCulture);
            }
        }
        public static string strECUPage {
            get {
                return ResourceManager.GetString("strECUPage", resourceCulture);
            }
        }
        public static string strECUServices {
            get {
                return ResourceManager.GetString("strECUServices", resourceCulture);
            }
        }
        public static string strElement {
            get {
                return ResourceManager.GetString("strElement", resourceCulture);
            }
        }
        public static string strKeyByte {
            get {
                return ResourceManager.GetString("strKeyByte", resourceCulture);
            }
        }
        public static string strMaxBSCST {
            get {
                return ResourceManager.GetString("strMaxBSCST", resourceCulture);
            }
        }
        public static string strMaxEvents {
            get {
                return ResourceManager.GetString("strMaxEvents", resourceCulture);
            }
        }
        public static string strMaxSegment {
            get {
                return ResourceManager.GetString("strMaxSegment", resourceCulture);
            }
        }
        public static string strMeasurementsConfigured {
            get {
                return ResourceManager.GetString("strMeasurementsConfigured", resourceCulture);
            }
        }
        public static string strMinMaxDAQ {
            get {
                return ResourceManager.GetString("strMinMaxDAQ", resourceCulture);
            }
        }
        public static string strMsgByteOrder {
            get {
                return ResourceManager.GetString("strMsgByteOrder", resourceCulture);
            }
        }
        public static string strMsgDAQRes {
            get {
                return ResourceManager.GetString("strMsgDAQRes", resourceCulture);
            }
        }
        public static string strMsgDurationValue {
            get {
                return ResourceManager.GetString("strMsgDurationValue", resourceCulture);
            }
        }
        public static string strMsgMaxBS {
            get {
                return ResourceManager.GetString("strMsgMaxBS", resourceCulture);
            }
        }
        public static string strMsgMinST {
            get {
                return ResourceManager.GetString("strMsgMinST", resourceCulture);
            }
        }
        public static string strMsgSequenceNumber {
            get {
                return ResourceManager.GetString("strMsgSequenceNumber", resourceCulture);
            }
        }
        public static string strMsgTelnetFile {
            get {
                return ResourceManager.GetString("strMsgTelnetFile", resourceCulture);
            }
        }
        public static string strNoMeasurementsToConfigure {
            get {
                return ResourceManager.GetString("strNoMeasurementsToConfigure", resourceCulture);
            }
        }
        public static string strNotListed {
            get {
                return ResourceManager.GetString("strNotListed", resourceCulture);
            }
        }
        public static string strPAGMethods {
            get {
                return ResourceManager.GetString("strPAGMethods", resourceCulture);
            }
        }
        public static string strPGMInfo {
            get {
                return ResourceManager.GetString("strPGMInfo", resourceCulture);
            }
        }
        public static string strProperties {
            get {
                return ResourceManager.GetString("strProperties", resourceCulture);
            }
        }
        public static string strQueryRemoveSeedAndKey {
            get {
                return ResourceManager.GetString("strQueryRemoveSeedAndKey", resourceCulture);
            }
        }
        public static string strResourceUnlockedMsg {
            get {
                return ResourceManager.GetString("strResourceUnlockedMsg", resourceCulture);
            }
        }
        public static string strSessionStatus {
            get {
                return ResourceManager.GetString("strSessionStatus", resourceCulture);
            }
        }
        public static string strStatic {
            get {
                return ResourceManager.GetString("strStatic", resourceCulture);
            }
        }
        public static string strTTOpenFTPSession {
            get {
                return ResourceManager.GetString("strTTOpenFTPSession", resourceCulture);
            }
        }
        public static string strTTOpenTelnetSession {
            get {
                return ResourceManager.GetString("strTTOpenTelnetSession", resourceCulture);
            }
        }
        public static string strTTResetECU {
            get {
                return ResourceManager.GetString("strTTResetECU", resourceCulture);
            }
        }
        public static string strVariable {
            get {
                return ResourceManager.GetString("strVariable", resourceCulture);
            }
        }
        public static string strWarningXCP_CTO_DTO_Difference {
            get {
                return ResourceManager.GetString("strWarningXCP_CTO_DTO_Difference", resourceCulture);
            }
        }
        public static string strYes {
            get {
                return ResourceManager.GetString("strYes", resourceCulture);
            }
        }
        public static string strCANMsgTN06120 {
            get {
                return ResourceManager.GetString("strCANMsgTN06120", resourceCulture);
            }
        }
        public static string strDBCSimSigfText {
            get {
                return ResourceManager.GetString("strDBCSimSigfText", resourceCulture);
            }
        }
        public static string strDBCSimUnText {
            get {
                return ResourceManager.GetString("strDBCSimUnText", resourceCulture);
            }
        }
        public static string strDBCSimExcText {
            get {
                return ResourceManager.GetString("strDBCSimExcText", resourceCulture);
            }
        }
        public static string strMng {
            get {
                return ResourceManager.GetString("strMng", resourceCulture);
            }
        }
        public static string strSim {
            get {
                return ResourceManager.GetString("strSim", resourceCulture);
            }
        }
        public static string strOnlyLeftBrackets {
            get {
                return ResourceManager.GetString("strOnlyLeftBrackets", resourceCulture);
            }
        }
        public static string strMsgLogCount {
            get {
                return ResourceManager.GetString("strMsgLogCount", resourceCulture);
            }
        }
        public static string strMsgLogTimeHeader {
            get {
                return ResourceManager.GetString("strMsgLogTimeHeader", resourceCulture);
            }
        }
        public static string strMsgLogSourceHeader {
            get {
                return ResourceManager.GetString("strMsgLogSourceHeader", resourceCulture);
            }
        }
        public static string strMsgLogIdHeader {
            get {
                return ResourceManager.GetString("strMsgLogIdHeader", resourceCulture);
            }
        }
        public static string strMsgLogLenHeader {
            get {
                return ResourceManager.GetString("strMsgLogLenHeader", resourceCulture);
            }
        }
        public static string strMsgLogDataHeader {
            get {
                return ResourceManager.GetString("strMsgLogDataHeader", resourceCulture);
            }
        }
        public static string strMsgLogASCIIHeader {
            get {
                return ResourceManager.GetString("strMsgLogASCIIHeader", resourceCulture);
            }
        }
        public static string strNewProject {
            get {
                return ResourceManager.GetString("strNewProject", resourceCulture);
            }
        }
        public static string strChoiceA2LProject {
            get {
                return ResourceManager.GetString("strChoiceA2LProject", resourceCulture);
            }
        }
        public static string strAddMeasurementError {
            get {
                return ResourceManager.GetString("strAddMeasurementError", resourceCulture);
            }
        }
        public static string strHeader {
            get {
                return ResourceManager.GetString("strHeader", resourceCulture);
            }
        }
    }
}
