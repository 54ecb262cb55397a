/*
 * Mirrors each packet a slave sends as a class with sequential, one-byte-packed fields, so a
 * received byte array maps field by field onto an instance. XCPMasterBase.read zero-pads a
 * response shorter than the class's marshalled size, fills an instance from it, and calls
 * changeEndianness when the slave's byte order differs, which swaps only the fields wider than a
 * byte, in place. RespBase defaults the PID to RES, while the error, service and event
 * constructors set ERR, SERV or EV, as onPacketReceived does when it wraps an EV or SERV packet.
 */
using System.Runtime.InteropServices;
using bravelia.ASAP2.Helpers;
using bravelia.Helpers;

namespace bravelia.Comm.XCP
{
    // The packets a slave sends (RES, ERR, EV, SERV), laid out byte by byte as on the wire.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespBase
    {
        /// <summary>
        /// First byte of every packet; onPacketReceived dispatches on it, and any value other than
        /// RES, ERR, EV or SERV is handed to onDTO as DAQ data.
        /// </summary>
        public PIDSlaveMaster PID;
        public RespBase() { PID = PIDSlaveMaster.RES; }
        public RespBase(PIDSlaveMaster pid) { PID = pid; }
        /// <summary>
        /// Empty here because a packet of single bytes has no byte order; subclasses with ushort or
        /// uint fields override it, and since the swap is in place, calling it twice restores the
        /// original values.
        /// </summary>
        public virtual void changeEndianness() { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespError : RespBase
    {
        /// <summary>
        /// Second byte of an ERR packet; receive returns it as the request's result, or ERR_GENERIC
        /// when the packet is only one byte long.
        /// </summary>
        public CmdResult ErrorCode;
        public RespError() { }
        public RespError(CmdResult errorCode) : base(PIDSlaveMaster.ERR) { ErrorCode = errorCode; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespService : RespBase
    {
        /// <summary>
        /// onPacketReceived fills this from the second byte and hands on the whole packet as well,
        /// so anything after the code stays in XCPServiceRequestArgs.Data.
        /// </summary>
        public ServiceRequestCode ServiceRequestCode;
        public RespService() { }
        public RespService(ServiceRequestCode code) : base(PIDSlaveMaster.SERV) { ServiceRequestCode = code; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class EventBase : RespBase
    {
        /// <summary>
        /// onPacketReceived wakes the waiting request on PENDING and drops the connection on
        /// SESSION_TERMINATED or INTERNAL_DISCONNECT; every event code then goes to the event
        /// handler.
        /// </summary>
        public EventCodes EventCode;
        public EventBase() { }
        public EventBase(EventCodes code) : base(PIDSlaveMaster.EV) { EventCode = code; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class EventTimeSync : EventBase
    {
        /// <summary>
        /// Placeholder that keeps Timestamp at the position the slave puts it.
        /// </summary>
        public ushort Reserved;
        public uint Timestamp;
        public EventTimeSync() { }
        public EventTimeSync(uint timestamp) : base(EventCodes.TIME_SYNC) { Timestamp = timestamp; }
        public override void changeEndianness() { Timestamp = Extensions.changeEndianess(Timestamp); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespConnect : RespBase
    {
        public ResourceType Resource;
        /// <summary>
        /// Its BYTE_ORDER bit decides XCPMasterBase.ByteOrder: set gives MSB_FIRST, clear gives
        /// MSB_LAST.
        /// </summary>
        public CommModeBasic CommModeBasic;
        public byte MaxCTO;
        /// <summary>
        /// The only field wider than a byte, so the only one changeEndianness swaps.
        /// </summary>
        public ushort MaxDTO;
        /// <summary>
        /// Version joins this and TransportLayerVersion with a dot, so 1 and 0 give "1.0".
        /// </summary>
        public byte ProtocolLayerVersion;
        public byte TransportLayerVersion;
        public RespConnect() { }
        public RespConnect(ResourceType resource, CommModeBasic commModeBasic, byte maxCTO, ushort maxDTO, byte protocolLayerVersion, byte transportLayerVersion)
        {
            Resource = resource; CommModeBasic = commModeBasic; MaxCTO = maxCTO; MaxDTO = maxDTO;
            ProtocolLayerVersion = protocolLayerVersion; TransportLayerVersion = transportLayerVersion;
        }
        public override void changeEndianness() { MaxDTO = Extensions.changeEndianess(MaxDTO); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetStatus : RespBase
    {
        public SessionState SessionState;
        public ResourceType ResourceProtectionState;
        public byte Reserved;
        public ushort SessionConfigurationId;
        public RespGetStatus() { }
        public RespGetStatus(SessionState sessionState, ResourceType protection, ushort sessionConfigurationId)
        {
            SessionState = sessionState; ResourceProtectionState = protection; SessionConfigurationId = sessionConfigurationId;
        }
        /// <summary>
        /// SessionConfigurationId is the only two-byte field; the single-byte states stay as read.
        /// </summary>
        public override void changeEndianness() { SessionConfigurationId = Extensions.changeEndianess(SessionConfigurationId); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetCommModeInfo : RespBase
    {
        public byte Reserved1;
        public CommModeOptional CommModeOptional;
        public byte Reserved2;
        public byte MaxBS;
        public byte MinST;
        public byte QueueSize;
        public byte XCPDriverVersion;
        public RespGetCommModeInfo() { }
        public RespGetCommModeInfo(CommModeOptional optional, byte maxBS, byte minST, byte queueSize, byte driverVersion)
        {
            CommModeOptional = optional; MaxBS = maxBS; MinST = minST; QueueSize = queueSize; XCPDriverVersion = driverVersion;
        }
        public override string ToString()
        {
            // The driver version packs the major number in the high nibble and the minor in the
            // low one, so 0x13 prints as V1.3.
            return string.Format("{0}, MAX_BS={1}, MIN_ST={2}, QUEUE_SIZE={3}, V{4}.{5}", CommModeOptional, MaxBS, MinST, QueueSize, XCPDriverVersion >> 4, XCPDriverVersion & 0x0F);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetSeed : RespBase
    {
        public byte Length;
        public RespGetSeed() { }
        public RespGetSeed(byte length) { Length = length; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespUnlock : RespBase
    {
        public ResourceType ResourceProtectionState;
        public RespUnlock() { }
        public RespUnlock(ResourceType protection) { ResourceProtectionState = protection; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetID : RespBase
    {
        public GetIDRespType Mode;
        public ushort Reserved;
        /// <summary>
        /// Swapped by changeEndianness; Reserved keeps Length on its wire position after Mode.
        /// </summary>
        public uint Length;
        public RespGetID() { }
        public RespGetID(GetIDRespType mode, uint length) { Mode = mode; Length = length; }
        public override void changeEndianness() { Length = Extensions.changeEndianess(Length); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetCALPage : RespBase
    {
        public byte Reserved1;
        public byte Reserved2;
        public byte PageNo;
        public RespGetCALPage() { }
        public RespGetCALPage(byte pageNo) { PageNo = pageNo; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetPAGProcessorInfo : RespBase
    {
        public byte MaxSegment;
        public PAGProperties Properties;
        public RespGetPAGProcessorInfo() { }
        public RespGetPAGProcessorInfo(byte maxSegment, PAGProperties properties) { MaxSegment = maxSegment; Properties = properties; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetPageInfo : RespBase
    {
        public PageProperties Properties;
        public byte InitSegment;
        public RespGetPageInfo() { }
        public RespGetPageInfo(PageProperties properties, byte initSegment) { Properties = properties; InitSegment = initSegment; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetSegmentInfo : RespBase
    {
        public byte MaxPages;
        public byte AddressExtension;
        public byte MaxMapping;
        public byte CompressionMethod;
        public byte EncryptionMethod;
        public RespGetSegmentInfo() { }
        public RespGetSegmentInfo(byte maxPages, byte addressExtension, byte maxMapping, byte compression, byte encryption)
        {
            MaxPages = maxPages; AddressExtension = addressExtension; MaxMapping = maxMapping; CompressionMethod = compression; EncryptionMethod = encryption;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetSegmentInfoAddress : RespBase
    {
        public byte Reserved1;
        public ushort Reserved2;
        /// <summary>
        /// Reserved1 and Reserved2 fill the bytes before BasicInfo, the one field that is swapped.
        /// </summary>
        public uint BasicInfo;
        public RespGetSegmentInfoAddress() { }
        public RespGetSegmentInfoAddress(uint basicInfo) { BasicInfo = basicInfo; }
        public override void changeEndianness() { BasicInfo = Extensions.changeEndianess(BasicInfo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQProcessorInfo : RespBase
    {
        /// <summary>
        /// TimestampSize returns 0 unless DAQ_EVENT_LIST_TIMESTAMP_SUPPORTED is set here, whatever
        /// the resolution info says.
        /// </summary>
        public DAQProperties Properties;
        public ushort MaxDAQ;
        public ushort MaxEventChannel;
        public byte MinDAQ;
        /// <summary>
        /// IdField masks this with 0xC0; those two top bits pick the identification field, which
        /// IdFieldSize turns into 1 to 4 header bytes in front of each DTO's data.
        /// </summary>
        public DAQKeyByte DAQKeyByte;
        public RespGetDAQProcessorInfo() { }
        public RespGetDAQProcessorInfo(DAQProperties properties, ushort maxDAQ, ushort maxEventChannel, byte minDAQ, DAQKeyByte keyByte)
        {
            Properties = properties; MaxDAQ = maxDAQ; MaxEventChannel = maxEventChannel; MinDAQ = minDAQ; DAQKeyByte = keyByte;
        }
        public override void changeEndianness() { MaxDAQ = Extensions.changeEndianess(MaxDAQ); MaxEventChannel = Extensions.changeEndianess(MaxEventChannel); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQResolutionInfo : RespBase
    {
        public byte GranularityODTEntrySizeDAQ;
        /// <summary>
        /// addToLayout reads 0 as no limit; otherwise a value is split into entries of at most this
        /// many bytes, so 10 bytes with a maximum of 4 become entries of 4, 4 and 2 when the ODTs
        /// have room.
        /// </summary>
        public byte MaxODTEntrySizeDAQ;
        public byte GranularityODTEntrySizeSTIM;
        public byte MaxODTEntrySizeSTIM;
        /// <summary>
        /// The low three bits give the timestamp size in bytes, with 3 read as no timestamp; the
        /// upper nibble is the unit as a power of ten of nanoseconds, so unit 3 with 10 ticks gives
        /// 1e-6 s times 10, that is 10 µs per tick.
        /// </summary>
        public DAQTimestampMode TimestampMode;
        /// <summary>
        /// TimestampTick uses at least 1 here, so a slave reporting 0 ticks behaves as if it
        /// reported 1.
        /// </summary>
        public ushort TimestampTicks;
        public RespGetDAQResolutionInfo() { }
        public RespGetDAQResolutionInfo(byte granularityDAQ, byte maxSizeDAQ, byte granularitySTIM, byte maxSizeSTIM, DAQTimestampMode mode, ushort ticks)
        {
            GranularityODTEntrySizeDAQ = granularityDAQ; MaxODTEntrySizeDAQ = maxSizeDAQ; GranularityODTEntrySizeSTIM = granularitySTIM;
            MaxODTEntrySizeSTIM = maxSizeSTIM; TimestampMode = mode; TimestampTicks = ticks;
        }
        public override void changeEndianness() { TimestampTicks = Extensions.changeEndianess(TimestampTicks); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQListInfo : RespBase
    {
        public DAQListProperties Properties;
        public byte MaxODT;
        public byte MaxODTEntries;
        public ushort FixedEvent;
        public RespGetDAQListInfo() { }
        public RespGetDAQListInfo(DAQListProperties properties, byte maxODT, byte maxODTEntries, ushort fixedEvent)
        {
            Properties = properties; MaxODT = maxODT; MaxODTEntries = maxODTEntries; FixedEvent = fixedEvent;
        }
        public override void changeEndianness() { FixedEvent = Extensions.changeEndianess(FixedEvent); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQEventInfo : RespBase
    {
        public DAQEventProperties Properties;
        public byte MaxDAQList;
        public byte NameLength;
        /// <summary>
        /// All fields are single bytes, so the class keeps the empty changeEndianness of RespBase.
        /// </summary>
        public byte TimeCycle;
        public byte TimeUnit;
        public byte Priority;
        public RespGetDAQEventInfo() { }
        public RespGetDAQEventInfo(DAQEventProperties properties, byte maxDAQList, byte nameLength, byte timeCycle, byte timeUnit, byte priority)
        {
            Properties = properties; MaxDAQList = maxDAQList; NameLength = nameLength; TimeCycle = timeCycle; TimeUnit = timeUnit; Priority = priority;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQListMode : RespBase
    {
        public byte Mode;
        public ushort Reserved;
        public ushort EventChannelNo;
        public byte Prescaler;
        public byte Priority;
        public RespGetDAQListMode() { }
        public override void changeEndianness() { EventChannelNo = Extensions.changeEndianess(EventChannelNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespStartStopDAQList : RespBase
    {
        /// <summary>
        /// startMeasurements stores this in the list; with absolute PIDs decodeDTO maps PID p to
        /// ODT p minus FirstPID, so FirstPID 5 and PID 7 give ODT 2.
        /// </summary>
        public byte FirstPID;
        public RespStartStopDAQList() { }
        public RespStartStopDAQList(byte firstPID) { FirstPID = firstPID; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQClock : RespBase
    {
        public byte Reserved1;
        public ushort Reserved2;
        /// <summary>
        /// readDAQInfo keeps this in DAQClock when GET_DAQ_CLOCK succeeds; the two reserved fields
        /// only hold the bytes in front of it.
        /// </summary>
        public uint Timestamp;
        public RespGetDAQClock() { }
        public RespGetDAQClock(uint timestamp) { Timestamp = timestamp; }
        public override void changeEndianness() { Timestamp = Extensions.changeEndianess(Timestamp); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespProgramStart : RespBase
    {
        public byte Reserved;
        public CommModeProgram CommModePGM;
        /// <summary>
        /// Like CommModePGM and the block sizes, a single byte, so nothing here is swapped.
        /// </summary>
        public byte MaxCTO;
        public byte MaxBS;
        public byte MinST;
        public byte QueueSize;
        public RespProgramStart() { }
        public RespProgramStart(CommModeProgram commMode, byte maxCTO, byte maxBS, byte minST, byte queueSize)
        {
            CommModePGM = commMode; MaxCTO = maxCTO; MaxBS = maxBS; MinST = minST; QueueSize = queueSize;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetPGMProcessorInfo : RespBase
    {
        public ProgramProperties Properties;
        public byte MaxSector;
        public RespGetPGMProcessorInfo() { }
        public RespGetPGMProcessorInfo(ProgramProperties properties, byte maxSector) { Properties = properties; MaxSector = maxSector; }
    }

    /// <summary>
    /// BUILD_CHECKSUM response: checksum type (the XCP code, the low byte of ChecksumType) and
    /// the checksum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespBuildChecksum : RespBase
    {
        /// <summary>
        /// The constructor's cast keeps only the low byte of a ChecksumType.
        /// </summary>
        public byte Type;
        public ushort Reserved;
        /// <summary>
        /// The only field swapped by changeEndianness; Reserved holds the two bytes between Type
        /// and it.
        /// </summary>
        public uint Checksum;
        public RespBuildChecksum() { }
        public RespBuildChecksum(ChecksumType type, uint checksum) { Type = (byte)type; Checksum = checksum; }
        public override void changeEndianness() { Checksum = Extensions.changeEndianess(Checksum); }
    }
}
