/*
 * Defines the byte layouts of CCP messages on CAN and converts them to and from raw frame bytes.
 * Commands the master sends derive from CmdBase (command code, then counter), and slave replies
 * derive from RespBase (PID, result, counter). Sequential layout with Pack 1 puts every field in
 * declaration order with no padding, base fields first, so a class's field order is its byte order
 * in the frame. CCPFrame carries one such message with its bus and CAN id, and its static helpers
 * map byte arrays onto these classes. Classes with word or dword fields override changeEndianness
 * to convert just those fields.
 */
using System;
using System.Runtime.InteropServices;
using bravelia.Comm.XCP;
using bravelia.Helpers;

namespace bravelia.Comm.CCP
{
    /// <summary>
    /// CCP command codes (first byte of a CRO).
    /// </summary>
    public enum CommandCode : byte
    {
        /// <summary>
        /// Byte-backed, so a value set in CmdBase.Cmd becomes byte 0 of the frame when the packet
        /// is converted.
        /// </summary>
        CONNECT = 0x01,
        SET_MTA = 0x02,
        DNLOAD = 0x03,
        UPLOAD = 0x04,
        TEST = 0x05,
        START_STOP = 0x06,
        DISCONNECT = 0x07,
        START_STOP_ALL = 0x08,
        GET_ACTIVE_CAL_PAGE = 0x09,
        SET_S_STATUS = 0x0C,
        GET_S_STATUS = 0x0D,
        BUILD_CHKSUM = 0x0E,
        SHORT_UPLOAD = 0x0F,
        CLEAR_MEMORY = 0x10,
        SELECT_CAL_PAGE = 0x11,
        GET_SEED = 0x12,
        UNLOCK = 0x13,
        GET_DAQ_SIZE = 0x14,
        SET_DAQ_PTR = 0x15,
        WRITE_DAQ = 0x16,
        EXCHANGE_ID = 0x17,
        PROGRAM = 0x18,
        MOVE = 0x19,
        GET_CCP_VERSION = 0x1B,
        DIAG_SERVICE = 0x20,
        ACTION_SERVICE = 0x21,
        PROGRAM6 = 0x22,
        DNLOAD6 = 0x23,
    }

    /// <summary>
    /// CCP command return codes, plus the master's own OK and Timeout.
    /// </summary>
    public enum CmdResult : byte
    {
        Acknowledge = 0x00,
        DAQProcessorOverload = 0x01,
        CmdProcessorBusy = 0x10,
        DAQProcessorBusy = 0x11,
        InternalTimeout = 0x12,
        KeyRequest = 0x18,
        SessionStatusRequest = 0x19,
        ColdStartRequest = 0x20,
        CalDataInitRequest = 0x21,
        DAQListInitRequest = 0x22,
        CodeUpdateRequest = 0x23,
        CmdUnknown = 0x30,
        CmdSyntax = 0x31,
        OutOfRange = 0x32,
        AccessDenied = 0x33,
        LengthExceeded = 0x34,
        AccessLocked = 0x35,
        FunctionNotAvailable = 0x36,
        ResourceTemporaryNotAvailble = 0x37,
        Timeout = 0xFE,
    }

    /// <summary>
    /// Flag values combine: CAL_PAG | DAQ is 0x03 and names both resources in one byte.
    /// </summary>
    [Flags]
    public enum ResourceType : byte
    {
        NONE = 0x00,
        CAL_PAG = 0x01,
        DAQ = 0x02,
        PGM = 0x40,
    }

    /// <summary>
    /// Flags combine the same way: CAL | RUN gives 0x81.
    /// </summary>
    [Flags]
    public enum SessionState : byte
    {
        NONE = 0x00,
        CAL = 0x01,
        DAQ = 0x02,
        RESUME = 0x04,
        STORE = 0x40,
        RUN = 0x80,
    }

    /// <summary>
    /// PID of a DTO: command return, event; lower values are DAQ ODT numbers.
    /// </summary>
    public enum PIDSlaveMaster : byte
    {
        ResponsePacket = 0xFF,
        EventPacket = 0xFE,
    }

    /// <summary>
    /// A CCP message on CAN: a CRO the master sends or a DTO the slave sends.
    /// </summary>
    public class CCPFrame : Frame
    {
        /// <summary>
        /// Set once in the constructor; ToString prints only CanID, not BusID.
        /// </summary>
        public readonly string BusID;
        public readonly uint CanID;

        /// <summary>
        /// busID is only read here, so the ref changes nothing at the caller.
        /// </summary>
        public CCPFrame(ref string busID, uint canID, byte[] data, bool isTx) : base(data, isTx)
        {
            BusID = busID;
            CanID = canID;
        }

        public override string ToString()
        {
            // CanID is printed as bare upper-case hex, so 0x7E0 appears as 7E0.
            return string.Format("{0} {1} {2:X} {3}", getTimeStr(), IsTx ? "Tx" : "Rx", CanID, getDataStr());
        }

        /// <summary>
        /// Reads a T from the start of data; false when data is too short.
        /// </summary>
        public static bool convertToReference<T>(byte[] data, out T result) where T : class
        {
            // Assigned first so result is null on every false return.
            result = null;
            // Marshal.SizeOf gives the packed size. CmdSetMTA, for example, is 1+1+1+1+4 = 8
            // bytes, so shorter data returns false without calling Extensions.
            if (data == null || data.Length < Marshal.SizeOf(typeof(T)))
                return false;
            return Extensions.convertToReference(data, out result);
        }

        /// <summary>
        /// As above; the bytes after T are returned in additionalData (null if none).
        /// </summary>
        public static bool convertToReference<T>(byte[] data, out T result, out byte[] additionalData) where T : class
        {
            // Stays null when conversion fails or when data is exactly the size of T.
            additionalData = null;
            if (!convertToReference(data, out result))
                return false;
            // Example: RespGetSeed is 4 bytes (PID, Result, Ctr, ProtectionStatus). An 8-byte DTO
            // therefore yields 4 bytes of additionalData, which hold the seed.
            int size = Marshal.SizeOf(typeof(T));
            if (data.Length > size)
            {
                additionalData = new byte[data.Length - size];
                Buffer.BlockCopy(data, size, additionalData, 0, additionalData.Length);
            }
            return true;
        }

        /// <summary>
        /// Trailing bytes such as the data after a DNLOAD header go in additionalData.
        /// </summary>
        public static byte[] toByteArray<T>(T packet, byte[] additionalData = null) where T : class
        {
            return Extensions.convertToByte(packet, additionalData);
        }
    }

    #region Commands (CRO)

    /// <summary>
    /// Cmd is byte 0 and Ctr byte 1 of every command. Fields declared in derived classes follow
    /// from byte 2 on.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdBase
    {
        public CommandCode Cmd;
        public byte Ctr;
        public CmdBase() { }
        public CmdBase(CommandCode cmd, byte ctr) { Cmd = cmd; Ctr = ctr; }
        /// <summary>
        /// Left empty because this class has only single-byte fields. Subclasses with a word or
        /// dword override it for just those fields.
        /// </summary>
        public virtual void changeEndianness() { }
    }

    /// <summary>
    /// CONNECT and TEST: the station address, always Intel.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdConnect : CmdBase
    {
        /// <summary>
        /// Bytes 2 and 3. There is no changeEndianness override, so the address keeps the order it
        /// was built in.
        /// </summary>
        public ushort StationAddress;
        public CmdConnect() { }
        public CmdConnect(CommandCode cmd, byte ctr, ushort stationAddress) : base(cmd, ctr) { StationAddress = stationAddress; }
    }

    /// <summary>
    /// Same layout as CONNECT, with TEST fixed as the command code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdTest : CmdConnect
    {
        public CmdTest() { }
        public CmdTest(byte ctr, ushort stationAddress) : base(CommandCode.TEST, ctr, stationAddress) { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdDisconnect : CmdBase
    {
        /// <summary>
        /// 0 temporary, 1 end of session.
        /// </summary>
        public byte Type;
        /// <summary>
        /// Fills byte 3, which places StationAddress at bytes 4 and 5. That field is not converted
        /// either.
        /// </summary>
        public byte Reserved;
        public ushort StationAddress;
        public CmdDisconnect() { }
        public CmdDisconnect(byte ctr, byte type, ushort stationAddress) : base(CommandCode.DISCONNECT, ctr) { Type = type; StationAddress = stationAddress; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetMTA : CmdBase
    {
        /// <summary>
        /// Number is byte 2 and AddressExtension byte 3, so Address takes bytes 4 to 7 and fills an
        /// 8-byte frame.
        /// </summary>
        public byte Number;
        public byte AddressExtension;
        public uint Address;
        public CmdSetMTA() { }
        public CmdSetMTA(byte ctr, byte number, byte addressExtension, uint address) : base(CommandCode.SET_MTA, ctr) { Number = number; AddressExtension = addressExtension; Address = address; }
        /// <summary>
        /// Address is the only multi-byte field, so it alone goes through
        /// Extensions.changeEndianess.
        /// </summary>
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    /// <summary>
    /// DNLOAD (data follows), UPLOAD: the byte count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdDownload : CmdBase
    {
        /// <summary>
        /// The header is 3 bytes, so an 8-byte CAN frame leaves room for at most 5 data bytes after
        /// it.
        /// </summary>
        public byte Size;
        public CmdDownload() { }
        public CmdDownload(CommandCode cmd, byte ctr, byte size) : base(cmd, ctr) { Size = size; }
    }

    /// <summary>
    /// Shares the DNLOAD layout and fixes UPLOAD as the command code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdUpload : CmdDownload
    {
        public CmdUpload() { }
        public CmdUpload(byte ctr, byte size) : base(CommandCode.UPLOAD, ctr, size) { }
    }

    /// <summary>
    /// Has only the parameterless constructor, so callers set every field, including Cmd and Ctr,
    /// directly. The layout matches CmdWriteDAQ.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdShortUp : CmdBase
    {
        public byte Size;
        public byte AddressExtension;
        public uint Address;
        public CmdShortUp() { }
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    /// <summary>
    /// MOVE, CLEAR_MEMORY and BUILD_CHKSUM: a byte count as dword.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdMoveClearBC : CmdBase
    {
        /// <summary>
        /// A dword at bytes 2 to 5, which makes the command 6 bytes long.
        /// </summary>
        public uint Size;
        public CmdMoveClearBC() { }
        public CmdMoveClearBC(CommandCode cmd, byte ctr, uint size) : base(cmd, ctr) { Size = size; }
        public override void changeEndianness() { Size = Extensions.changeEndianess(Size); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdActionDiagService : CmdBase
    {
        /// <summary>
        /// A word at bytes 2 and 3, converted by the override below.
        /// </summary>
        public ushort ServiceNo;
        public CmdActionDiagService() { }
        public override void changeEndianness() { ServiceNo = Extensions.changeEndianess(ServiceNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetDAQSize : CmdBase
    {
        public byte DAQListNumber;
        /// <summary>
        /// Padding that places CANId at bytes 4 to 7.
        /// </summary>
        public byte Reserved;
        public uint CANId;
        public CmdGetDAQSize() { }
        public CmdGetDAQSize(byte ctr, byte daqListNumber, uint canId) : base(CommandCode.GET_DAQ_SIZE, ctr) { DAQListNumber = daqListNumber; CANId = canId; }
        public override void changeEndianness() { CANId = Extensions.changeEndianess(CANId); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetDAQPtr : CmdBase
    {
        /// <summary>
        /// DAQ list, ODT and element occupy bytes 2, 3 and 4.
        /// </summary>
        public byte DAQListNumber;
        public byte ODTNo;
        public byte ElementNo;
        public CmdSetDAQPtr() { }
        public CmdSetDAQPtr(byte ctr, byte daqListNumber, byte odtNo, byte elementNo) : base(CommandCode.SET_DAQ_PTR, ctr) { DAQListNumber = daqListNumber; ODTNo = odtNo; ElementNo = elementNo; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdWriteDAQ : CmdBase
    {
        /// <summary>
        /// Size is byte 2 and AddressExtension byte 3, so Address takes bytes 4 to 7.
        /// </summary>
        public byte Size;
        public byte AddressExtension;
        public uint Address;
        public CmdWriteDAQ() { }
        public CmdWriteDAQ(byte ctr, byte size, byte addressExtension, uint address) : base(CommandCode.WRITE_DAQ, ctr) { Size = size; AddressExtension = addressExtension; Address = address; }
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdStartStop : CmdBase
    {
        /// <summary>
        /// StartStopMode comes from the XCP namespace. The offsets of the fields after it depend on
        /// its size.
        /// </summary>
        public StartStopMode Mode;
        public byte DAQListNumber;
        public byte LastODTNo;
        public byte EventChannel;
        public ushort Prescaler;
        public CmdStartStop() { }
        public CmdStartStop(byte ctr, StartStopMode mode, byte daqListNumber, byte lastODTNo, byte eventChannel, ushort prescaler) : base(CommandCode.START_STOP, ctr)
        {
            Mode = mode; DAQListNumber = daqListNumber; LastODTNo = lastODTNo; EventChannel = eventChannel; Prescaler = prescaler;
        }
        /// <summary>
        /// Prescaler is the only multi-byte field here, so it alone is converted.
        /// </summary>
        public override void changeEndianness() { Prescaler = Extensions.changeEndianess(Prescaler); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdStartStopAll : CmdBase
    {
        public StartStopMode Mode;
        public CmdStartStopAll() { }
        public CmdStartStopAll(byte ctr, StartStopMode mode) : base(CommandCode.START_STOP_ALL, ctr) { Mode = mode; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetSeed : CmdBase
    {
        /// <summary>
        /// One byte of ResourceType flags naming the resource the seed is requested for.
        /// </summary>
        public ResourceType Resource;
        public CmdGetSeed() { }
        public CmdGetSeed(byte ctr, ResourceType resource) : base(CommandCode.GET_SEED, ctr) { Resource = resource; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetSStatus : CmdBase
    {
        /// <summary>
        /// One byte of SessionState flags written to the slave.
        /// </summary>
        public SessionState SessionState;
        public CmdSetSStatus() { }
        public CmdSetSStatus(byte ctr, SessionState state) : base(CommandCode.SET_S_STATUS, ctr) { SessionState = state; }
    }

    #endregion

    #region Responses (DTO)

    /// <summary>
    /// PID is byte 0, Result byte 1 and Ctr byte 2 of every reply, so subclass fields start at byte
    /// 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespBase
    {
        public PIDSlaveMaster PID;
        public CmdResult Result;
        public byte Ctr;
        /// <summary>
        /// Derived parameterless constructors run this one, so a reply built with new carries the
        /// ResponsePacket PID unless PID is set otherwise.
        /// </summary>
        public RespBase() { PID = PIDSlaveMaster.ResponsePacket; }
        public RespBase(PIDSlaveMaster pid, CmdResult result, byte ctr) { PID = pid; Result = result; Ctr = ctr; }
        /// <summary>
        /// Left empty because the header is all single bytes. Replies with a dword override it.
        /// </summary>
        public virtual void changeEndianness() { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetCCPVersion : RespBase
    {
        /// <summary>
        /// Bytes 3 and 4 of the reply.
        /// </summary>
        public byte MainVersion;
        public byte Release;
        public RespGetCCPVersion() { }
        public RespGetCCPVersion(byte ctr, byte mainVersion, byte release) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { MainVersion = mainVersion; Release = release; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespExchangeID : RespBase
    {
        /// <summary>
        /// The four fields fill bytes 3 to 6. The two ResourceType fields are flag bytes like those
        /// in CmdGetSeed.
        /// </summary>
        public byte IDLength;
        public byte DataType;
        public ResourceType ResourceAvailability;
        public ResourceType ResourceProtection;
        public RespExchangeID() { }
        public RespExchangeID(byte ctr, byte idLength, byte dataType, ResourceType availability, ResourceType protection) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr)
        {
            IDLength = idLength; DataType = dataType; ResourceAvailability = availability; ResourceProtection = protection;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetSStatus : RespBase
    {
        /// <summary>
        /// Byte 3, holding SessionState flags.
        /// </summary>
        public SessionState SessionState;
        public RespGetSStatus() { }
        public RespGetSStatus(byte ctr, SessionState state) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { SessionState = state; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespUnlock : RespBase
    {
        /// <summary>
        /// Byte 3, holding ResourceType flags.
        /// </summary>
        public ResourceType ResourceProtection;
        public RespUnlock() { }
        public RespUnlock(byte ctr, ResourceType protection) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { ResourceProtection = protection; }
    }

    /// <summary>
    /// GET_SEED: protection status (1 = locked); the seed follows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetSeed : RespBase
    {
        /// <summary>
        /// Byte 3. The seed follows from byte 4 and is read through the additionalData overload of
        /// convertToReference.
        /// </summary>
        public byte ProtectionStatus;
        public RespGetSeed() { }
        public RespGetSeed(byte ctr, byte protectionStatus) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { ProtectionStatus = protectionStatus; }
    }

    /// <summary>
    /// Address extension and address: GET_ACTIVE_CAL_PAGE, and the MTA0 after DNLOAD.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetActiveCALPage : RespBase
    {
        public byte AddressExtension;
        /// <summary>
        /// Byte 3 is the extension, so Address takes bytes 4 to 7. It is the only field the
        /// override converts.
        /// </summary>
        public uint Address;
        public RespGetActiveCALPage() { }
        public RespGetActiveCALPage(byte ctr, byte addressExtension, uint address) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { AddressExtension = addressExtension; Address = address; }
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    /// <summary>
    /// Inherits both the layout and the Address conversion unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespDownload : RespGetActiveCALPage
    {
        public RespDownload() { }
        public RespDownload(byte ctr, byte addressExtension, uint address) : base(ctr, addressExtension, address) { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespGetDAQSize : RespBase
    {
        /// <summary>
        /// Byte 3 is Size and byte 4 is FirstPID.
        /// </summary>
        public byte Size;
        public byte FirstPID;
        public RespGetDAQSize() { }
        public RespGetDAQSize(byte ctr, byte size, byte firstPID) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { Size = size; FirstPID = firstPID; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class RespBuildChecksum : RespBase
    {
        public byte Size;
        /// <summary>
        /// Size is byte 3, so Checksum takes bytes 4 to 7. It is the only field changeEndianness
        /// converts.
        /// </summary>
        public uint Checksum;
        public RespBuildChecksum() { }
        public RespBuildChecksum(byte ctr, byte size, uint checksum) : base(PIDSlaveMaster.ResponsePacket, CmdResult.Acknowledge, ctr) { Size = size; Checksum = checksum; }
        public override void changeEndianness() { Checksum = Extensions.changeEndianess(Checksum); }
    }

    #endregion
}
