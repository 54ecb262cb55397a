using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using bravelia.Comm.CAN;
using bravelia.Helpers;
using bravelia.Diagnose.ODX.Session;

namespace bravelia.Diagnose.ODX
{
    /// <summary>
    /// ODX base data types (BASE-DATA-TYPE).
    /// </summary>
    public enum BaseDataType
    {
        [Description("Signed integer 32")]
        A_INT32,
        [Description("Unsigned integer 32")]
        A_UINT32,
        [Description("Float 32")]
        A_FLOAT32,
        [Description("Float 64")]
        A_FLOAT64,
        [Description("ASCII string")]
        A_ASCIISTRING,
        [Description("UTF-8 string")]
        A_UTF8STRING,
        [Description("Unicode string")]
        A_UNICODE2STRING,
        [Description("Byte field")]
        A_BYTEFIELD,
    }

    /// <summary>
    /// An ODX element with ID, SHORT-NAME and LONG-NAME; shown by its long name, else its short
    /// name.
    /// </summary>
    public class NamedId
    {
        public string ID;
        public string SHORT_NAME;
        public string LONG_NAME;

        public override string ToString()
        {
            return string.IsNullOrEmpty(LONG_NAME) ? SHORT_NAME ?? ID : LONG_NAME;
        }
    }

    public sealed class TeamMember : NamedId { }

    public sealed class CompanyData : NamedId
    {
        public List<TeamMember> TEAM_MEMBERS = new List<TeamMember>();
    }

    public sealed class DocRevision
    {
        public TeamMember TEAM_MEMBER;
        public string REVISION_LABEL;
        public string STATE;
        public string DATE;
        public string TOOL;

        public override string ToString()
        {
            return REVISION_LABEL ?? DATE;
        }
    }

    public sealed class AdminData
    {
        public string LANGUAGE;
        public List<DocRevision> DOC_REVISIONS = new List<DocRevision>();
    }

    public sealed class PhysicalDimension : NamedId { }

    public sealed class Unit : NamedId
    {
        public string DISPLAY_NAME;
        public double FACTOR_SI_TO_UNIT = 1, OFFSET_SI_TO_UNIT;
        public PhysicalDimension PHYSICAL_DIMENSION;

        public override string ToString()
        {
            return DISPLAY_NAME ?? base.ToString();
        }
    }

    public sealed class UnitSpec
    {
        public List<Unit> Units = new List<Unit>();
        public List<PhysicalDimension> PhysicalDimensions = new List<PhysicalDimension>();
    }

    /// <summary>
    /// One COMPU-SCALE: the internal range it covers, its rational coefficients or its text.
    /// </summary>
    public sealed class CompuScale
    {
        public double? LOWER_LIMIT, UPPER_LIMIT;
        public double[] Numerator = new double[0];
        public double[] Denominator = new double[0];
        public string VT;
    }

    /// <summary>
    /// COMPU-METHOD: IDENTICAL, LINEAR, SCALE-LINEAR, TEXTTABLE (others are shown as identical).
    /// </summary>
    public sealed class CompuMethod
    {
        public string CATEGORY = "IDENTICAL";
        public List<CompuScale> Scales = new List<CompuScale>();

        /// <summary>
        /// The physical value of an internal number: a text for TEXTTABLE, else a number.
        /// </summary>
        public object toPhys(double value)
        {
            switch (CATEGORY)
            {
                case "LINEAR":
                case "SCALE-LINEAR":
                    foreach (var scale in Scales)
                    {
                        if (scale.LOWER_LIMIT.HasValue && value < scale.LOWER_LIMIT || scale.UPPER_LIMIT.HasValue && value > scale.UPPER_LIMIT)
                            continue;
                        double offset = scale.Numerator.Length > 0 ? scale.Numerator[0] : 0;
                        double factor = scale.Numerator.Length > 1 ? scale.Numerator[1] : 1;
                        double denominator = scale.Denominator.Length > 0 ? scale.Denominator[0] : 1;
                        return (offset + factor * value) / denominator;
                    }
                    return value;
                case "TEXTTABLE":
                    foreach (var scale in Scales)
                        if ((!scale.LOWER_LIMIT.HasValue || value >= scale.LOWER_LIMIT) && (scale.UPPER_LIMIT.HasValue ? value <= scale.UPPER_LIMIT : !scale.LOWER_LIMIT.HasValue || value == scale.LOWER_LIMIT))
                            return scale.VT;
                    return value;
                default:
                    return value;
            }
        }
    }

    /// <summary>
    /// DATA-OBJECT-PROP: how a parameter is coded (DIAG-CODED-TYPE), converted (COMPU-METHOD) and
    /// shown (PHYSICAL-TYPE, UNIT).
    /// </summary>
    public class DataObjectProp : NamedId
    {
        public BaseDataType CodedType = BaseDataType.A_UINT32;
        public BaseDataType PhysicalType = BaseDataType.A_UINT32;
        /// <summary>
        /// 0 for types without a fixed length (MIN-MAX-LENGTH-TYPE up to the end of the message).
        /// </summary>
        public long BitLength;
        public CompuMethod COMPU_METHOD = new CompuMethod();
        public Unit UNIT;
    }

    public sealed class Dtc : NamedId
    {
        public int TROUBLE_CODE;
        public string DISPLAY_TROUBLE_CODE;
        public string TEXT;
        public int LEVEL;

        public override string ToString()
        {
            return (DISPLAY_TROUBLE_CODE ?? TROUBLE_CODE.ToString("X6")) + " " + TEXT;
        }
    }

    public sealed class DtcDop : DataObjectProp
    {
        public IDictionary<int, Dtc> Dtcs = new Dictionary<int, Dtc>();
    }

    /// <summary>
    /// A field (STATIC-FIELD, DYNAMIC-LENGTH-FIELD, END-OF-PDU-FIELD, MUX, TABLE, ENV-DATA).
    /// </summary>
    public sealed class Field : NamedId
    {
        public bool IS_VISIBLE = true;
    }

    public sealed class EnvDataDesc : NamedId
    {
        public List<NamedId> ENV_DATAS = new List<NamedId>();
    }

    /// <summary>
    /// A PARAM of a request, response or structure.
    /// </summary>
    public sealed class Param : NamedId
    {
        /// <summary>
        /// The xsi:type: CODED-CONST, VALUE, PHYS-CONST, RESERVED, MATCHING-REQUEST-PARAM, NRC-CONST...
        /// </summary>
        public string Type;
        public string SEMANTIC;
        public int BYTE_POSITION = -1;
        public int BIT_POSITION;
        public string CODED_VALUE;
        /// <summary>
        /// The coded length of a CODED-CONST or RESERVED parameter, else the DOP's.
        /// </summary>
        public long BitLength;
        public BaseDataType DataType = BaseDataType.A_UINT32;
        public DataObjectProp DOP;

        /// <summary>
        /// The coded value as a number (0 when it is none).
        /// </summary>
        public long CodedNumber
        {
            get
            {
                long value;
                return long.TryParse(CODED_VALUE, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }

        public override string ToString()
        {
            return CODED_VALUE == null ? base.ToString() : base.ToString() + " = " + CODED_VALUE;
        }
    }

    /// <summary>
    /// A REQUEST, POS-RESPONSE, NEG-RESPONSE or STRUCTURE: a list of parameters.
    /// </summary>
    public class ParamContainer : NamedId
    {
        public List<Param> PARAMS = new List<Param>();

        /// <summary>
        /// The constant at byteposition with the given length in bits, or -1.
        /// </summary>
        internal long getCodedConst(int bytePosition, long bitLength)
        {
            var param = PARAMS.FirstOrDefault(p => p.Type == "CODED-CONST" && p.BYTE_POSITION == bytePosition && p.BitLength == bitLength);
            return param == null ? -1 : param.CodedNumber;
        }
    }

    public sealed class Structure : ParamContainer
    {
        public bool IS_VISIBLE = true;
    }

    public sealed class DiagDataDictionarySpec
    {
        public List<DataObjectProp> DataObjectProps = new List<DataObjectProp>();
        public List<DtcDop> DtcDops = new List<DtcDop>();
        public List<Field> DynamicLengthFields = new List<Field>();
        public List<Field> EndOfPDUFields = new List<Field>();
        public List<EnvDataDesc> EnvDataDescs = new List<EnvDataDesc>();
        public List<Field> Muxs = new List<Field>();
        public List<Structure> Structures = new List<Structure>();
        public List<Field> StaticFields = new List<Field>();
        public List<Field> Tables = new List<Field>();
        public UnitSpec UnitSpec = new UnitSpec();
    }

    public sealed class FunctClass : NamedId { }

    /// <summary>
    /// One value of a response parameter: where it sits in the response, its type and unit and,
    /// after decode, its physical value.
    /// </summary>
    public sealed class ParamDataInfo
    {
        public string Name;
        public string Unit;
        public BaseDataType DataType;
        public long BitLength;
        public int BytePosition;
        public int BitPosition;
        /// <summary>
        /// The physical value of the last response decoded; null before any.
        /// </summary>
        public object Value;
        internal DataObjectProp DOP;

        /// <summary>
        /// Sets Value from a whole positive response (SID first). A response too short for this
        /// parameter leaves Value null.
        /// </summary>
        public void decode(IList<byte> response)
        {
            Value = null;
            int byteLength = (int)(BitLength > 0 ? (BitLength + BitPosition).getByteLenFromBitLen() : response.Count - BytePosition);
            if (byteLength <= 0 || BytePosition + byteLength > response.Count)
                return;
            byte[] bytes = response.Skip(BytePosition).Take(byteLength).ToArray();
            BaseDataType codedType = DOP != null ? DOP.CodedType : DataType;
            switch (codedType)
            {
                case BaseDataType.A_ASCIISTRING:
                    Value = Encoding.ASCII.GetString(bytes).TrimEnd('\0');
                    return;
                case BaseDataType.A_UTF8STRING:
                    Value = Encoding.UTF8.GetString(bytes).TrimEnd('\0');
                    return;
                case BaseDataType.A_UNICODE2STRING:
                    Value = Encoding.BigEndianUnicode.GetString(bytes).TrimEnd('\0');
                    return;
                case BaseDataType.A_BYTEFIELD:
                    Value = bytes;
                    return;
                case BaseDataType.A_FLOAT32:
                    if (bytes.Length == 4)
                        Value = (double)BitConverter.ToSingle(bytes.Reverse().ToArray(), 0);
                    return;
                case BaseDataType.A_FLOAT64:
                    if (bytes.Length == 8)
                        Value = BitConverter.ToDouble(bytes.Reverse().ToArray(), 0);
                    return;
            }
            int offset = 0;
            ulong raw = (ulong)((IList<byte>)bytes).arrayToNum(ref offset, Math.Min(bytes.Length, 8)) >> BitPosition;
            if (BitLength < 64)
                raw &= (1UL << (int)BitLength) - 1;
            double number = raw;
            if (codedType == BaseDataType.A_INT32 && BitLength > 0 && BitLength < 64 && (raw & (1UL << (int)(BitLength - 1))) != 0)
                number = (long)raw - (1L << (int)BitLength);
            Value = DOP != null ? DOP.COMPU_METHOD.toPhys(number) : number;
        }

        /// <summary>
        /// The value as text: numbers without trailing zeros, byte fields as hex; empty without a
        /// value.
        /// </summary>
        public string toStringValue()
        {
            if (Value == null)
                return string.Empty;
            if (Value is byte[] bytes)
                return BitConverter.ToString(bytes).Replace('-', ' ');
            if (Value is double d)
                return d.ToString("G", CultureInfo.CurrentCulture);
            return Value.ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A data identifier a service reads or writes, with the values its positive response
    /// carries.
    /// </summary>
    public sealed class IdentifierRecord
    {
        public ushort Identifier;
        public string Name;
        public List<ParamDataInfo> ResponseParamInfo = new List<ParamDataInfo>();

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// DIAG-SERVICE: its request, responses and function classes; SID, Subfunction and
    /// Identifiers come from the request's coded constants.
    /// </summary>
    public sealed class DiagService : NamedId
    {
        public string SEMANTIC;
        public ParamContainer RequestRef;
        public List<ParamContainer> PosResponseRefs = new List<ParamContainer>();
        public List<ParamContainer> NegResponseRefs = new List<ParamContainer>();
        public List<FunctClass> FunctClassRefs = new List<FunctClass>();
        public byte SID;
        /// <summary>
        /// The 8-bit constant after the SID; HasSubfunction tells whether there is one.
        /// </summary>
        public byte Subfunction;
        public bool HasSubfunction;
        /// <summary>
        /// The 16-bit data identifiers after the SID; null when the request has none.
        /// </summary>
        public List<IdentifierRecord> Identifiers;
    }

    /// <summary>
    /// A diagnostic layer (PROTOCOL, BASE-VARIANT, ECU-VARIANT, ECU-SHARED-DATA,
    /// FUNCTIONAL-GROUP): its own services, data and comparams, and the layers it inherits from.
    /// </summary>
    public class DiagLayer : NamedId
    {
        public List<ComparamRef> ComparamRefs = new List<ComparamRef>();
        public DiagDataDictionarySpec DiagDataDictionarySpec;
        public List<DiagService> DiagServices = new List<DiagService>();
        public List<FunctClass> FunctClasses = new List<FunctClass>();
        public List<ParamContainer> Requests = new List<ParamContainer>();
        public List<ParamContainer> PosResponses = new List<ParamContainer>();
        public List<ParamContainer> NegResponses = new List<ParamContainer>();
        public List<ParamContainer> GLOBAL_NEG_RESPONSES = new List<ParamContainer>();
        /// <summary>
        /// The parent layers, each with the short names of the services it does not pass on.
        /// </summary>
        public List<KeyValuePair<DiagLayer, HashSet<string>>> ParentRefs = new List<KeyValuePair<DiagLayer, HashSet<string>>>();

        /// <summary>
        /// This layer's services and, if inherited, those of its parents that it neither
        /// overrides (same short name) nor excludes.
        /// </summary>
        public List<DiagService> getAllServices(bool inherited)
        {
            var result = new List<DiagService>(DiagServices);
            if (!inherited)
                return result;
            var names = new HashSet<string>(DiagServices.Select(s => s.SHORT_NAME));
            foreach (var parent in ParentRefs)
            {
                foreach (var service in parent.Key.getAllServices(true))
                {
                    if (!parent.Value.Contains(service.SHORT_NAME) && names.Add(service.SHORT_NAME))
                        result.Add(service);
                }
            }
            return result;
        }

        /// <summary>
        /// The DTCs of this layer and its parents; this layer's entries win.
        /// </summary>
        internal void collectDTCs(IDictionary<int, Dtc> dtcs)
        {
            foreach (var parent in ParentRefs)
                parent.Key.collectDTCs(dtcs);
            if (DiagDataDictionarySpec != null)
                foreach (var dop in DiagDataDictionarySpec.DtcDops)
                    foreach (var dtc in dop.Dtcs)
                        dtcs[dtc.Key] = dtc.Value;
        }

        /// <summary>
        /// The comparams of the parents first, then this layer's.
        /// </summary>
        internal void collectComparams(List<ComparamRef> refs)
        {
            foreach (var parent in ParentRefs)
                parent.Key.collectComparams(refs);
            refs.AddRange(ComparamRefs);
        }
    }

    /// <summary>
    /// A COMPARAM-REF: the comparam's short name and its value (a complex value lists its
    /// parts).
    /// </summary>
    public sealed class ComparamRef
    {
        public string Name;
        public string Value;
        public List<string> ComplexValue;
        /// <summary>
        /// PROTOCOL-SNREF: the protocol the value is for, null for all.
        /// </summary>
        public string Protocol;

        public override string ToString()
        {
            return Name + " = " + (ComplexValue != null ? string.Join(", ", ComplexValue) : Value);
        }
    }

    /// <summary>
    /// A PROTOCOL layer with the CAN and timing comparams the transport needs. A CAN ID of
    /// uint.MaxValue is not set; bit 31 marks a 29-bit ID. Times are in ms.
    /// </summary>
    public sealed class Protocol : DiagLayer
    {
        public CANBaudrate Baudrate = CANBaudrate._500kBit;
        public uint PhysReqCANId = uint.MaxValue;
        public uint PhysRespCANId = uint.MaxValue;
        public uint FuncReqCANId = uint.MaxValue;
        public uint P2Client = 50;
        public uint P3Client = 55;
        public bool CANFillerByteHandling;
        public byte CANFillerByte = 0xAA;

        internal Protocol copy()
        {
            return (Protocol)MemberwiseClone();
        }

        /// <summary>
        /// Takes the values of the comparams this class knows; ODX times are in µs.
        /// </summary>
        internal void apply(IEnumerable<ComparamRef> refs)
        {
            foreach (var cp in refs)
            {
                if (cp.Protocol != null && cp.Protocol != SHORT_NAME)
                    continue;
                switch (cp.Name)
                {
                    case "CP_Baudrate":
                        Baudrate = (CANBaudrate)(int)toNumber(cp.Value, (long)Baudrate);
                        break;
                    case "CP_CanPhysReqId":
                        PhysReqCANId = toCANId(cp.Value, PhysReqCANId);
                        break;
                    case "CP_CanRespUSDTId":
                        PhysRespCANId = toCANId(cp.Value, PhysRespCANId);
                        break;
                    case "CP_CanFuncReqId":
                        FuncReqCANId = toCANId(cp.Value, FuncReqCANId);
                        break;
                    case "CP_UniqueRespIdTable":
                        // CP_CanPhysReqFormat, CP_CanPhysReqId, CP_CanPhysReqExtAddr,
                        // CP_CanRespUSDTFormat, CP_CanRespUSDTId, ...
                        if (cp.ComplexValue != null && cp.ComplexValue.Count > 4)
                        {
                            PhysReqCANId = toCANId(cp.ComplexValue[1], PhysReqCANId);
                            PhysRespCANId = toCANId(cp.ComplexValue[4], PhysRespCANId);
                        }
                        break;
                    case "CP_CanFillerByte":
                        CANFillerByte = (byte)toNumber(cp.Value, CANFillerByte);
                        break;
                    case "CP_CanFillerByteHandling":
                        CANFillerByteHandling = cp.Value == "1" || string.Equals(cp.Value, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(cp.Value, "enabled", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "CP_P2Max":
                    case "CP_P2Client":
                        P2Client = (uint)(toNumber(cp.Value, P2Client * 1000) / 1000);
                        break;
                    case "CP_P3Phys":
                    case "CP_P3Client_Phys":
                    case "CP_P3Client":
                        P3Client = (uint)(toNumber(cp.Value, P3Client * 1000) / 1000);
                        break;
                }
            }
        }

        private static long toNumber(string value, long fallback)
        {
            long result;
            if (value == null)
                return fallback;
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result) ? result : fallback;
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
        }

        /// <summary>
        /// IDs above 0x7FF are 29-bit IDs and get bit 31.
        /// </summary>
        private static uint toCANId(string value, uint fallback)
        {
            long id = toNumber(value, -1);
            if (id < 0)
                return fallback;
            return id > 0x7FF ? (uint)id | CANProvider.EXT_ID : (uint)id;
        }
    }

    /// <summary>
    /// An ECU-VARIANT (or, as BaseVariant, a BASE-VARIANT).
    /// </summary>
    public class EcuVariant : DiagLayer
    {
        /// <summary>
        /// The protocols among the parent layers (through the base variant), each with the
        /// comparam values this variant and its parents set for it.
        /// </summary>
        public Protocol[] getSupportedProtocols()
        {
            var protocols = new List<Protocol>();
            collectProtocols(this, protocols);
            var refs = new List<ComparamRef>();
            collectComparams(refs);
            return protocols.Select(p =>
            {
                var copy = p.copy();
                copy.apply(refs);
                return copy;
            }).ToArray();
        }

        private static void collectProtocols(DiagLayer layer, List<Protocol> protocols)
        {
            foreach (var parent in layer.ParentRefs)
            {
                if (parent.Key is Protocol protocol)
                {
                    if (!protocols.Contains(protocol))
                        protocols.Add(protocol);
                }
                else
                    collectProtocols(parent.Key, protocols);
            }
        }
    }

    public sealed class BaseVariant : EcuVariant
    {
        /// <summary>
        /// The protocols this base variant names as parents.
        /// </summary>
        public List<Protocol> Protocols = new List<Protocol>();
    }

    public sealed class DiagLayerContainer : NamedId
    {
        public AdminData ADMIN_DATA;
        public List<CompanyData> COMPANY_DATAS = new List<CompanyData>();
        public List<Protocol> PROTOCOLS = new List<Protocol>();
        public List<BaseVariant> BASE_VARIANTS = new List<BaseVariant>();
        public List<EcuVariant> ECU_VARIANTS = new List<EcuVariant>();
        public List<DiagLayer> ECU_SHARED_DATAS = new List<DiagLayer>();
        public List<DiagLayer> FUNCTIONAL_GROUPS = new List<DiagLayer>();
    }

    public sealed class VehicleConnectorPin : NamedId
    {
        public string PIN_NUMBER;
        public string TYPE;
    }

    public sealed class VehicleConnector : NamedId
    {
        public VehicleConnectorPin[] VEHICLE_CONNECTOR_PINS = new VehicleConnectorPin[0];
    }

    public sealed class PhysicalVehicleLink : NamedId
    {
        public string TYPE;
        public List<VehicleConnectorPin> VehicleConnectorPinRefs = new List<VehicleConnectorPin>();
    }

    public sealed class LogicalLink : NamedId
    {
        public string TYPE;
    }

    public sealed class VehicleInformation : NamedId
    {
        public VehicleConnector[] VEHICLE_CONNECTORS = new VehicleConnector[0];
        public PhysicalVehicleLink[] PHYSICAL_VEHICLE_LINKS = new PhysicalVehicleLink[0];
        public LogicalLink[] LOGICAL_LINKS = new LogicalLink[0];
    }

    public sealed class VehicleInfoSpec : NamedId
    {
        public VehicleInformation[] VEHICLE_INFORMATIONS = new VehicleInformation[0];
    }

    /// <summary>
    /// FLASH: the ECU memories with their sessions and data blocks.
    /// </summary>
    public sealed class Flash : NamedId
    {
        public List<EcuMem> ECU_MEMS = new List<EcuMem>();
    }

}

namespace bravelia.Diagnose.ODX.Session
{
    /// <summary>
    /// ECU-MEM of a FLASH document.
    /// </summary>
    public sealed class EcuMem : NamedId
    {
        public List<FlashSession> SESSIONS = new List<FlashSession>();
        public List<DataBlock> DATABLOCKS = new List<DataBlock>();
    }

    /// <summary>
    /// A SESSION: the data blocks flashed together.
    /// </summary>
    public sealed class FlashSession : NamedId
    {
        public List<DataBlock> DATABLOCKS = new List<DataBlock>();
    }

    /// <summary>
    /// A DATABLOCK with its segments (address ranges).
    /// </summary>
    public sealed class DataBlock : NamedId
    {
        public string TYPE;
        public List<KeyValuePair<uint, uint>> SEGMENTS = new List<KeyValuePair<uint, uint>>();
    }
}
