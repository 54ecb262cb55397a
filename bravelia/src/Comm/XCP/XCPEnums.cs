using System;

namespace bravelia.Comm.XCP
{
    /// <summary>
    /// XCP transport the frames travel on. NONE marks a non-XCP (CCP/UDS) session.
    /// </summary>
    public enum XCPType
    {
        NONE,
        CAN,
        TCP,
        UDP,
        SXI,
    }

    /// <summary>
    /// XCP command codes (first byte of every CTO sent by the master).
    /// </summary>
    public enum CommandCode : byte
    {
        CONNECT = 0xFF,
        DISCONNECT = 0xFE,
        GET_STATUS = 0xFD,
        SYNCH = 0xFC,
        GET_COMM_MODE_INFO = 0xFB,
        GET_ID = 0xFA,
        SET_REQUEST = 0xF9,
        GET_SEED = 0xF8,
        UNLOCK = 0xF7,
        SET_MTA = 0xF6,
        UPLOAD = 0xF5,
        SHORT_UPLOAD = 0xF4,
        BUILD_CHECKSUM = 0xF3,
        TRANSPORT_LAYER_CMD = 0xF2,
        USER_CMD = 0xF1,
        DOWNLOAD = 0xF0,
        DOWNLOAD_NEXT = 0xEF,
        DOWNLOAD_MAX = 0xEE,
        SHORT_DOWNLOAD = 0xED,
        MODIFY_BITS = 0xEC,
        SET_CAL_PAGE = 0xEB,
        GET_CAL_PAGE = 0xEA,
        GET_PAG_PROCESSOR_INFO = 0xE9,
        GET_SEGMENT_INFO = 0xE8,
        GET_PAGE_INFO = 0xE7,
        SET_SEGMENT_MODE = 0xE6,
        GET_SEGMENT_MODE = 0xE5,
        COPY_CAL_PAGE = 0xE4,
        CLEAR_DAQ_LIST = 0xE3,
        SET_DAQ_PTR = 0xE2,
        WRITE_DAQ = 0xE1,
        SET_DAQ_LIST_MODE = 0xE0,
        GET_DAQ_LIST_MODE = 0xDF,
        START_STOP_DAQ_LIST = 0xDE,
        START_STOP_SYNCH = 0xDD,
        GET_DAQ_CLOCK = 0xDC,
        READ_DAQ = 0xDB,
        GET_DAQ_PROCESSOR_INFO = 0xDA,
        GET_DAQ_RESOLUTION_INFO = 0xD9,
        GET_DAQ_LIST_INFO = 0xD8,
        GET_DAQ_EVENT_INFO = 0xD7,
        FREE_DAQ = 0xD6,
        ALLOC_DAQ = 0xD5,
        ALLOC_ODT = 0xD4,
        ALLOC_ODT_ENTRY = 0xD3,
        PROGRAM_START = 0xD2,
        PROGRAM_CLEAR = 0xD1,
        PROGRAM = 0xD0,
        PROGRAM_RESET = 0xCF,
        GET_PGM_PROCESSOR_INFO = 0xCE,
        GET_SECTOR_INFO = 0xCD,
        PROGRAM_PREPARE = 0xCC,
        PROGRAM_FORMAT = 0xCB,
        PROGRAM_NEXT = 0xCA,
        PROGRAM_MAX = 0xC9,
        PROGRAM_VERIFY = 0xC8,
        WRITE_DAQ_MULTIPLE = 0xC7,
    }

    /// <summary>
    /// Error codes of an ERR packet, plus the master's own results OK and ERR_TIMEOUT, which
    /// never travel on the wire.
    /// </summary>
    public enum CmdResult : byte
    {
        ERR_CMD_SYNCH = 0x00,
        ERR_CMD_BUSY = 0x10,
        ERR_DAQ_ACTIVE = 0x11,
        ERR_PGM_ACTIVE = 0x12,
        ERR_CMD_UNKNOWN = 0x20,
        ERR_CMD_SYNTAX = 0x21,
        ERR_OUT_OF_RANGE = 0x22,
        ERR_WRITE_PROTECTED = 0x23,
        ERR_ACCESS_DENIED = 0x24,
        ERR_ACCESS_LOCKED = 0x25,
        ERR_PAGE_NOT_VALID = 0x26,
        ERR_MODE_NOT_VALID = 0x27,
        ERR_SEGMENT_NOT_VALID = 0x28,
        ERR_SEQUENCE = 0x29,
        ERR_DAQ_CONFIG = 0x2A,
        ERR_MEMORY_OVERFLOW = 0x2B,
        ERR_GENERIC = 0x2C,
        ERR_VERIFY = 0x2D,
        ERR_RESOURCE_TEMPORARY_NOT_ACCESSIBLE = 0x2E,
        ERR_TIMEOUT = 0xFE,
        OK = 0xFF,
    }

    /// <summary>
    /// PID of the packets a slave sends; values below SERV are DAQ PIDs.
    /// </summary>
    public enum PIDSlaveMaster : byte
    {
        RES = 0xFF,
        ERR = 0xFE,
        EV = 0xFD,
        SERV = 0xFC,
    }

    public enum EventCodes : byte
    {
        RESUME_MODE = 0x00,
        CLEAR_DAQ = 0x01,
        STORE_DAQ = 0x02,
        STORE_CAL = 0x03,
        PENDING = 0x05,
        DAQ_STOP_OVERRUN = 0x06,
        SESSION_TERMINATED = 0x07,
        TIME_SYNC = 0x08,
        STIM_TIMEOUT = 0x09,
        SLEEP = 0x0A,
        WAKE_UP = 0x0B,
        STATUS_UPD = 0xFB,
        INTERNAL_CONNECT = 0xFC,
        INTERNAL_DISCONNECT = 0xFD,
        USER = 0xFE,
        TRANSPORT = 0xFF,
    }

    public enum ServiceRequestCode : byte
    {
        RESET_REQUEST = 0x00,
        DISPLAY_TEXT_REQUEST = 0x01,
    }

    [Flags]
    public enum ResourceType : byte
    {
        NONE = 0x00,
        CAL_PAG = 0x01,
        DAQ = 0x04,
        STIM = 0x08,
        PGM = 0x10,
    }

    /// <summary>
    /// COMM_MODE_BASIC of the CONNECT response. BlockSize and AddressGranularity1 are the two
    /// address granularity bits (DWORD, WORD).
    /// </summary>
    [Flags]
    public enum CommModeBasic : byte
    {
        BYTE_ORDER = 0x01,
        AddressGranularity1 = 0x02,
        BlockSize = 0x04,
        SlaveInterleaved = 0x08,
        SlavePGM = 0x10,
        SLAVE_BLOCK_MODE = 0x40,
        OPTIONAL = 0x80,
    }

    [Flags]
    public enum CommModeOptional : byte
    {
        MasterBlockModeInterleaved = 0x01,
        InterleavedMode = 0x02,
    }

    /// <summary>
    /// Communication modes an A2L COMMUNICATION_MODE_SUPPORTED offers.
    /// </summary>
    [Flags]
    public enum CommMode
    {
        Master_Block_Mode = 0x01,
        Slave_Block_Mode = 0x02,
        Slave_Interleaved_Mode = 0x04,
        Master_Block_Mode_Interleaved_Mode = 0x08,
    }

    [Flags]
    public enum CommModeProgram : byte
    {
        Master = 0x01,
        Interlaved = 0x02,
        Slave = 0x40,
    }

    [Flags]
    public enum SessionState : byte
    {
        Nothing = 0x00,
        STORE_CAL_REQ = 0x01,
        STORE_DAQ_REQ = 0x04,
        CLEAR_DAQ_REQ = 0x08,
        Connected = 0x40,
        RESUME = 0x80,
    }

    /// <summary>
    /// GET_ID identification types; the option pages list them by index, so they are numbered
    /// without gaps.
    /// </summary>
    public enum GetIDType : byte
    {
        ASCII = 0,
        WITHOUT_EXT_A2L = 1,
        ASAM_COMPLETE_A2L = 2,
        USER_DEFINED = 3,
        SERIAL_NUMBER = 4,
    }

    /// <summary>
    /// Mode byte of the GET_ID response: with ID_TRANSFER_MODE_UPLOAD the identification follows
    /// in the response, with ID_TRANSFER_MODE the master reads it by UPLOAD from the MTA.
    /// </summary>
    public enum GetIDRespType : byte
    {
        ID_TRANSFER_MODE = 0,
        ID_TRANSFER_MODE_UPLOAD = 1,
    }

    public enum SeedModeType : byte
    {
        First = 0,
        Remainder = 1,
    }

    public enum ConnectMode : byte
    {
        Normal = 0,
        UserDefined = 1,
    }

    /// <summary>
    /// How the master keeps its connection. STOP leaves it alone; AUTOCONNECT_DISCONNECT connects
    /// and reconnects in the background; Active and Passive are used for a one-shot master that
    /// connects only when told to.
    /// </summary>
    [Flags]
    public enum ConnectBehaviourType
    {
        STOP = 0x00,
        Active = 0x01,
        Passive = 0x02,
        AUTOCONNECT_DISCONNECT = 0x04,
    }

    /// <summary>
    /// Mode of START_STOP_DAQ_LIST (STOP, START, SELECT) and START_STOP_SYNCH (STOP all, START
    /// selected, STOP selected).
    /// </summary>
    public enum StartStopMode : byte
    {
        STOP = 0,
        START = 1,
        SELECT = 2,
    }

    public static class SETREQUEST
    {
        [Flags]
        public enum ModeType : byte
        {
            STORE_CAL_REQ = 0x01,
            STORE_DAQ_REQ_NO_RESUME = 0x02,
            STORE_DAQ_REQ_RESUME = 0x04,
            CLEAR_DAQ_REQ = 0x08,
        }
    }

    public enum GetSegmentModeType : byte
    {
        SEGMENT_VALID_NOT_BASIC = 0,
        SEGMENT_HAS_BASIC_ADDRESS_INFO = 1,
        SEGMENT_ADAPTER_MAPPING_NOT_VALID = 2,
    }

    [Flags]
    public enum PAGProperties : byte
    {
        CAL_PAGEs_FROZEN = 0x01,
    }

    [Flags]
    public enum PageProperties : byte
    {
        ACCESS_BY_COORDINATION = 0x01,
        READ_ACCESS_CALPAGE = 0x04,
        WRITE_ACCESS_CALPAGE = 0x10,
    }

    [Flags]
    public enum DAQProperties : byte
    {
        DAQ_CONFIG_TYPE = 0x01,
        PRESCALER_SUPPORTED = 0x02,
        RESUME_SUPPORTED = 0x04,
        BIT_STIM_SUPPORTED = 0x08,
        DAQ_EVENT_LIST_TIMESTAMP_SUPPORTED = 0x10,
        PID_OFF_SUPPORTED = 0x20,
    }

    /// <summary>
    /// DAQ key byte: the top two bits give the identification field type of the DTOs.
    /// </summary>
    [Flags]
    public enum DAQKeyByte : byte
    {
        IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE = 0x40,
        IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD = 0x80,
        IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED = 0xC0,
    }

    /// <summary>
    /// Timestamp mode of GET_DAQ_RESOLUTION_INFO: size in bits 0..2, fixed flag, unit in the
    /// upper nibble.
    /// </summary>
    [Flags]
    public enum DAQTimestampMode : byte
    {
        TIMESTAMP_SIZE_BYTE = 0x01,
        TIMESTAMP_SIZE_WORD = 0x02,
        TIMESTAMP_SIZE_DWORD = 0x04,
        TIMESTAMP_FIXED = 0x08,
    }

    [Flags]
    public enum DAQListProperties : byte
    {
        PREDEFINED = 0x01,
        EVENT_FIXED = 0x02,
        SUPPORTED_DIRECTION_DAQ = 0x04,
        SUPPORTED_DIRECTION_STIM = 0x08,
    }

    [Flags]
    public enum DAQEventProperties : byte
    {
        SUPPORTED_DIRECTION_DAQ = 0x04,
        SUPPORTED_DIRECTION_STIM = 0x08,
    }

    [Flags]
    public enum ProgramProperties : byte
    {
        ABSOLUTE = 0x01,
        FUNCTIONAL = 0x02,
    }

    public enum ProgramClearMode : byte
    {
        Absolute = 0,
        Functional = 1,
    }

    public enum ProgramVerifyMode : byte
    {
        ProgramVerifyInternal = 0,
        ProgramVerifyCRC = 1,
    }

    /// <summary>
    /// Sub commands of TRANSPORT_LAYER_CMD on CAN.
    /// </summary>
    public enum XCPonCAN : byte
    {
        GET_SLAVE_ID = 0xFF,
        GET_DAQ_ID = 0xFE,
        SET_DAQ_ID = 0xFD,
    }

    /// <summary>
    /// GET_SLAVE_ID: UPPER asks for the echo of the pattern, LOWER for its inverse.
    /// </summary>
    public enum GetSlaveIDMode : byte
    {
        UPPER = 0,
        LOWER = 1,
    }
}
