/*
 * Each class is one command packet whose bytes come straight from its fields: the CmdBase code
 * byte first, then each subclass's fields in declaration order, with Pack = 1 leaving no padding,
 * so a ushort can sit at an odd offset. A caller builds a packet with the constructor that sets
 * the code, calls changeEndianness before the object is marshalled, and passes it to
 * XCPFrame.toByteArray. That method marshals it through Extensions.convertToByte, appends any
 * trailing bytes (key, download data, WRITE_DAQ_MULTIPLE records) and puts the transport header in
 * front. CmdDownload and CmdShortDownload add no field; they only fix or pass on the code their
 * constructor sets.
 */
using System.Runtime.InteropServices;
using bravelia.Helpers;

namespace bravelia.Comm.XCP
{
    // The command packets (CTO) the master sends. Each one is laid out byte by byte as on the
    // wire; Marshal.SizeOf gives the header length that precedes any data. changeEndianness
    // swaps the multi-byte fields for a slave of the other byte order.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdBase
    {
        /// <summary>
        /// Declared in the base class, so in every subclass it marshals as byte 0, the command code
        /// on the wire.
        /// </summary>
        public CommandCode CmdCode;
        /// <summary>
        /// Parameterless constructors here and in the subclasses leave every field at zero, CmdCode
        /// included. Only the overloads that take or fix a code fill CmdCode.
        /// </summary>
        public CmdBase() { }
        public CmdBase(CommandCode cmdCode) { CmdCode = cmdCode; }
        /// <summary>
        /// The base version does nothing because a single byte has no byte order. Overrides convert
        /// only ushort and uint fields, never single bytes, and the reserved words are left out.
        /// </summary>
        public virtual void changeEndianness() { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdConnect : CmdBase
    {
        public ConnectMode Mode;
        public CmdConnect() { }
        public CmdConnect(ConnectMode mode) : base(CommandCode.CONNECT) { Mode = mode; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetRequest : CmdBase
    {
        public SETREQUEST.ModeType Mode;
        /// <summary>
        /// SessionId follows code and mode at offset 2, so the packet is 4 bytes.
        /// </summary>
        public ushort SessionId;
        public CmdSetRequest() { }
        public CmdSetRequest(SETREQUEST.ModeType mode, ushort sessionId) : base(CommandCode.SET_REQUEST) { Mode = mode; SessionId = sessionId; }
        public override void changeEndianness() { SessionId = Extensions.changeEndianess(SessionId); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetID : CmdBase
    {
        public GetIDType IDType;
        public CmdGetID() { }
        public CmdGetID(GetIDType idType) : base(CommandCode.GET_ID) { IDType = idType; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetSeed : CmdBase
    {
        public SeedModeType Mode;
        public ResourceType Resource;
        public CmdGetSeed() { }
        public CmdGetSeed(SeedModeType mode, ResourceType resource) : base(CommandCode.GET_SEED) { Mode = mode; Resource = resource; }
    }

    /// <summary>
    /// UNLOCK: the length byte counts the key bytes still to come, the key part follows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdUnlock : CmdBase
    {
        /// <summary>
        /// Being a byte, one packet can state at most 255 key bytes. The key itself is not a field;
        /// it travels as trailing data after this 2-byte header.
        /// </summary>
        public byte Length;
        public CmdUnlock() { }
        public CmdUnlock(byte length) : base(CommandCode.UNLOCK) { Length = length; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetMTA : CmdBase
    {
        /// <summary>
        /// Keeps Address at offset 4: code, two reserved bytes, extension, then the 4-byte address
        /// make an 8-byte packet. It stays zero and is never swapped.
        /// </summary>
        public ushort Reserved;
        public byte AddressExtension;
        public uint Address;
        public CmdSetMTA() { }
        public CmdSetMTA(byte addressExtension, uint address) : base(CommandCode.SET_MTA) { AddressExtension = addressExtension; Address = address; }
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    /// <summary>
    /// UPLOAD, and the header of DOWNLOAD/DOWNLOAD_NEXT/PROGRAM/PROGRAM_NEXT: code and number of
    /// elements (in address granularity units).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdUpload : CmdBase
    {
        /// <summary>
        /// For the download and program codes, the data bytes go after this 2-byte header as
        /// trailing data. Because the count is in granularity units, 4 elements at WORD granularity
        /// mean 8 data bytes.
        /// </summary>
        public byte NumberOfElements;
        public CmdUpload() { }
        /// <summary>
        /// The code is a parameter, not fixed, so this one layout serves UPLOAD and the download
        /// and program commands. Nothing checks that the code matches one of them.
        /// </summary>
        public CmdUpload(CommandCode code, byte numberOfElements) : base(code) { NumberOfElements = numberOfElements; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdDownload : CmdUpload
    {
        public CmdDownload() { }
        public CmdDownload(CommandCode code, byte numberOfElements) : base(code, numberOfElements) { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdShortUpload : CmdBase
    {
        public byte NumberOfElements;
        /// <summary>
        /// Keeps Address at offset 4 after code, count, this byte and the extension, for an 8-byte
        /// packet. SHORT_DOWNLOAD reuses the same layout.
        /// </summary>
        public byte Reserved;
        public byte AddressExtension;
        public uint Address;
        public CmdShortUpload() { }
        public CmdShortUpload(CommandCode code, byte numberOfElements, byte addressExtension, uint address) : base(code)
        {
            NumberOfElements = numberOfElements; AddressExtension = addressExtension; Address = address;
        }
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdShortDownload : CmdShortUpload
    {
        public CmdShortDownload() { }
        /// <summary>
        /// Fixes the code to SHORT_DOWNLOAD. The bytes to write are appended after the 8-byte
        /// header, and NumberOfElements tells how many elements they hold.
        /// </summary>
        public CmdShortDownload(byte numberOfElements, byte addressExtension, uint address)
            : base(CommandCode.SHORT_DOWNLOAD, numberOfElements, addressExtension, address) { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdBuildChecksum : CmdBase
    {
        /// <summary>
        /// Reserved1 and Reserved2 (1 + 2 bytes) push BlockSize to offset 4, giving 8 bytes.
        /// Neither reserved field is set or swapped.
        /// </summary>
        public byte Reserved1;
        public ushort Reserved2;
        public uint BlockSize;
        public CmdBuildChecksum() { }
        public CmdBuildChecksum(uint blockSize) : base(CommandCode.BUILD_CHECKSUM) { BlockSize = blockSize; }
        public override void changeEndianness() { BlockSize = Extensions.changeEndianess(BlockSize); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdModifyBits : CmdBase
    {
        public byte ShiftValue;
        /// <summary>
        /// The masks sit at offsets 2 and 4 after code and shift, for a 6-byte packet. Both are
        /// ushorts, so both are swapped.
        /// </summary>
        public ushort ANDMask;
        public ushort XORMask;
        public CmdModifyBits() { }
        public override void changeEndianness() { ANDMask = Extensions.changeEndianess(ANDMask); XORMask = Extensions.changeEndianess(XORMask); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetCALPage : CmdBase
    {
        /// <summary>
        /// All fields of the page classes are single bytes, so none of them overrides
        /// changeEndianness.
        /// </summary>
        public byte Mode;
        public byte SegmentNo;
        public byte PageNo;
        public CmdSetCALPage() { }
        public CmdSetCALPage(byte mode, byte segmentNo, byte pageNo) : base(CommandCode.SET_CAL_PAGE) { Mode = mode; SegmentNo = segmentNo; PageNo = pageNo; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetCALPage : CmdBase
    {
        public byte Mode;
        public byte SegmentNo;
        public CmdGetCALPage() { }
        public CmdGetCALPage(byte mode, byte segmentNo) : base(CommandCode.GET_CAL_PAGE) { Mode = mode; SegmentNo = segmentNo; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdCopyCalPage : CmdBase
    {
        public byte SrcSegmentNo;
        public byte SrcPageNo;
        public byte DstSegmentNo;
        public byte DstPageNo;
        public CmdCopyCalPage() { }
        public CmdCopyCalPage(byte srcSegment, byte srcPage, byte dstSegment, byte dstPage) : base(CommandCode.COPY_CAL_PAGE)
        {
            SrcSegmentNo = srcSegment; SrcPageNo = srcPage; DstSegmentNo = dstSegment; DstPageNo = dstPage;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetPageInfo : CmdBase
    {
        /// <summary>
        /// Keeps SegmentNo and PageNo at offsets 2 and 3.
        /// </summary>
        public byte Reserved;
        public byte SegmentNo;
        public byte PageNo;
        public CmdGetPageInfo() { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdGetSegmentInfo : CmdBase
    {
        public GetSegmentModeType Mode;
        public byte SegmentNo;
        public byte SegmentInfo;
        public byte MappingIndex;
        public CmdGetSegmentInfo() { }
    }

    /// <summary>
    /// Commands that carry one list (or event channel) number: GET_DAQ_LIST_INFO,
    /// GET_DAQ_EVENT_INFO, CLEAR_DAQ_LIST, GET_DAQ_LIST_MODE.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdList : CmdBase
    {
        /// <summary>
        /// Pads ListNo to offset 2, for a 4-byte packet. The ALLOC and SET_DAQ_PTR classes below
        /// use the same pad before their list number.
        /// </summary>
        public byte Reserved;
        public ushort ListNo;
        public CmdList() { }
        public CmdList(CommandCode code, ushort listNo) : base(code) { ListNo = listNo; }
        public override void changeEndianness() { ListNo = Extensions.changeEndianess(ListNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdAllocateDAQ : CmdBase
    {
        public byte Reserved;
        public ushort DAQCount;
        public CmdAllocateDAQ() { }
        public CmdAllocateDAQ(ushort daqCount) : base(CommandCode.ALLOC_DAQ) { DAQCount = daqCount; }
        public override void changeEndianness() { DAQCount = Extensions.changeEndianess(DAQCount); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdAllocateODT : CmdBase
    {
        public byte Reserved;
        public ushort DAQListNo;
        /// <summary>
        /// ODTCount follows the list number at offset 4, giving 5 bytes. Only DAQListNo needs
        /// swapping.
        /// </summary>
        public byte ODTCount;
        public CmdAllocateODT() { }
        public CmdAllocateODT(ushort daqListNo, byte odtCount) : base(CommandCode.ALLOC_ODT) { DAQListNo = daqListNo; ODTCount = odtCount; }
        public override void changeEndianness() { DAQListNo = Extensions.changeEndianess(DAQListNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdAllocateODTEntry : CmdBase
    {
        public byte Reserved;
        public ushort DAQListNo;
        public byte ODTNo;
        public byte ODTEntriesCount;
        public CmdAllocateODTEntry() { }
        public CmdAllocateODTEntry(ushort daqListNo, byte odtNo, byte count) : base(CommandCode.ALLOC_ODT_ENTRY) { DAQListNo = daqListNo; ODTNo = odtNo; ODTEntriesCount = count; }
        public override void changeEndianness() { DAQListNo = Extensions.changeEndianess(DAQListNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetDAQPtr : CmdBase
    {
        public byte Reserved;
        public ushort DAQListNo;
        public byte ODTNo;
        /// <summary>
        /// Together with DAQListNo and ODTNo, this selects the entry a following WRITE_DAQ fills.
        /// The packet is 6 bytes.
        /// </summary>
        public byte ODTEntryNo;
        public CmdSetDAQPtr() { }
        public CmdSetDAQPtr(ushort daqListNo, byte odtNo, byte odtEntryNo) : base(CommandCode.SET_DAQ_PTR) { DAQListNo = daqListNo; ODTNo = odtNo; ODTEntryNo = odtEntryNo; }
        public override void changeEndianness() { DAQListNo = Extensions.changeEndianess(DAQListNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdWriteDAQ : CmdBase
    {
        public byte BitOffset;
        public byte ElementSize;
        public byte AddressExtension;
        public uint Address;
        public CmdWriteDAQ() { }
        public CmdWriteDAQ(byte elementSize, byte addressExtension, uint address) : base(CommandCode.WRITE_DAQ)
        {
            // The constructor always sets BitOffset to 0xFF, so a caller that needs another bit
            // offset must overwrite it after construction. Address lands at offset 4 in an 8-byte
            // packet.
            BitOffset = 0xFF; ElementSize = elementSize; AddressExtension = addressExtension; Address = address;
        }
        public override void changeEndianness() { Address = Extensions.changeEndianess(Address); }
    }

    /// <summary>
    /// WRITE_DAQ_MULTIPLE header; RecordCount records of 8 bytes (bit offset, size, address,
    /// extension, dummy) follow.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdWriteDAQMultiple : CmdBase
    {
        /// <summary>
        /// Only this byte follows the code. Each record adds 8 trailing bytes, so 3 records make 2
        /// + 24 = 26 bytes.
        /// </summary>
        public byte RecordCount;
        public CmdWriteDAQMultiple() { }
        public CmdWriteDAQMultiple(byte recordCount) : base(CommandCode.WRITE_DAQ_MULTIPLE) { RecordCount = recordCount; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdSetDAQListMode : CmdBase
    {
        /// <summary>
        /// Mode is a raw byte rather than an enum, so its bits are left to the caller. DAQListNo
        /// lands at offset 2, EventChannelNo at 4, prescaler and priority at 6 and 7, for 8 bytes.
        /// </summary>
        public byte Mode;
        public ushort DAQListNo;
        public ushort EventChannelNo;
        public byte Prescaler;
        public byte Priority;
        public CmdSetDAQListMode() { }
        public CmdSetDAQListMode(byte mode, ushort daqListNo, ushort eventChannelNo, byte prescaler, byte priority) : base(CommandCode.SET_DAQ_LIST_MODE)
        {
            Mode = mode; DAQListNo = daqListNo; EventChannelNo = eventChannelNo; Prescaler = prescaler; Priority = priority;
        }
        public override void changeEndianness() { DAQListNo = Extensions.changeEndianess(DAQListNo); EventChannelNo = Extensions.changeEndianess(EventChannelNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdStartStopDAQList : CmdBase
    {
        /// <summary>
        /// The 1-byte mode puts DAQListNo at offset 2, for 4 bytes in all.
        /// </summary>
        public StartStopMode Mode;
        public ushort DAQListNo;
        public CmdStartStopDAQList() { }
        public CmdStartStopDAQList(StartStopMode mode, ushort daqListNo) : base(CommandCode.START_STOP_DAQ_LIST) { Mode = mode; DAQListNo = daqListNo; }
        public override void changeEndianness() { DAQListNo = Extensions.changeEndianess(DAQListNo); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdStartStopSynch : CmdBase
    {
        /// <summary>
        /// Unlike START_STOP_DAQ_LIST, no list number follows; code and mode make the whole 2-byte
        /// packet.
        /// </summary>
        public StartStopMode Mode;
        public CmdStartStopSynch() { }
        public CmdStartStopSynch(StartStopMode mode) : base(CommandCode.START_STOP_SYNCH) { Mode = mode; }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdProgramClear : CmdBase
    {
        public ProgramClearMode Mode;
        /// <summary>
        /// Pads ClearRange to offset 4 in an 8-byte packet. It stays zero and is not swapped.
        /// </summary>
        public ushort Reserved;
        public uint ClearRange;
        public CmdProgramClear() { }
        public CmdProgramClear(ProgramClearMode mode, uint clearRange) : base(CommandCode.PROGRAM_CLEAR) { Mode = mode; ClearRange = clearRange; }
        public override void changeEndianness() { ClearRange = Extensions.changeEndianess(ClearRange); }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdProgramVerify : CmdBase
    {
        public ProgramVerifyMode Mode;
        /// <summary>
        /// VerificationType at offset 2 and VerificationValue at offset 4 are both swapped; the
        /// packet is 8 bytes.
        /// </summary>
        public ushort VerificationType;
        public uint VerificationValue;
        public CmdProgramVerify() { }
        public CmdProgramVerify(ProgramVerifyMode mode, ushort type, uint value) : base(CommandCode.PROGRAM_VERIFY) { Mode = mode; VerificationType = type; VerificationValue = value; }
        public override void changeEndianness() { VerificationType = Extensions.changeEndianess(VerificationType); VerificationValue = Extensions.changeEndianess(VerificationValue); }
    }

    /// <summary>
    /// TRANSPORT_LAYER_CMD (and USER_CMD) header: code and sub command, parameters follow.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class CmdUserTransCmd : CmdBase
    {
        /// <summary>
        /// The code is passed in, so the same 2-byte header serves both command families. The sub
        /// command's parameters are appended as trailing data.
        /// </summary>
        public byte SubCommand;
        public CmdUserTransCmd() { }
        public CmdUserTransCmd(CommandCode code, byte subCommand) : base(code) { SubCommand = subCommand; }
    }
}
