using System;

/// <summary>
/// Flags of canOpenChannel (canOPEN_* in canlib.h).
/// </summary>
[Flags]
enum CanOpenFlags
{
    CAN_OPEN_ACCEPT_VIRTUAL = 0x0020,
    CAN_OPEN_CAN_FD = 0x0400,
    CAN_OPEN_CAN_FD_NONISO = 0x0800,
}

/// <summary>
/// Message flags of canWrite and canRead (canMSG_* and canFDMSG_* in canlib.h).
/// </summary>
[Flags]
enum BlockInfo : uint
{
    STD = 0x0002,
    EXT = 0x0004,
    ERROR_FRAME = 0x0020,
    TXACK = 0x0040,
    TXRQ = 0x0080,
    DELAY_MSG = 0x0100,
    FDF = 0x010000,
    BRS = 0x020000,
}

/// <summary>
/// Status codes of the LIN library; 0 is success, errors are negative.
/// </summary>
enum LinStatus
{
    LIN_OK = 0,
}

/// <summary>
/// Message flags of linReadMessage (LIN_* in linlib.h); the error flags start at BAD_CHECKSUM.
/// </summary>
[Flags]
enum LinFrameFlags : uint
{
    TX = 1,
    RX = 2,
    WAKEUP_FRAME = 4,
    NODATA = 8,
    BAD_CHECKSUM = 16,
    PARITY_ERROR = 32,
    SYNCH_ERROR = 64,
    BIT_ERROR = 128,
}

/// <summary>
/// Modes of linOpenChannel.
/// </summary>
enum Config
{
    LIN_OPEN_MASTER = 1,
    LIN_OPEN_SLAVE = 2,
}

internal sealed partial class PrimaryNativeLibrary
{
    /// <summary>
    /// The library's constant for a CAN FD bit rate in bit/s (canFD_BITRATE_*); any other rate is
    /// passed on as it is.
    /// </summary>
    internal static int setBitrate(int bitrate)
    {
        switch (bitrate)
        {
            case 500000: return -1000;
            case 1000000: return -1001;
            case 2000000: return -1002;
            case 4000000: return -1003;
            case 8000000: return -1004;
            default: return bitrate;
        }
    }
}
