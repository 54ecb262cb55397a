using System;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// CAN standard
    /// </summary>
    public enum CANStandard
    {
        /// <summary>
        /// Either ID length, 11-bit only, or 29-bit only.
        /// </summary>
        CAN20AB,
        CAN20A,
        CAN20B,
    }

    /// <summary>
    /// Baudrate
    /// </summary>
    public enum CANBaudrate
    {
        [System.ComponentModel.Description("Not set")]
        NotSet = 0,
        /// <summary>
        /// Each value is the bit rate in bit/s, so it can be used as a number directly.
        /// </summary>
        [System.ComponentModel.Description("10 kBit/s")]
        _10kBit = 10000,
        [System.ComponentModel.Description("20 kBit/s")]
        _20kBit = 20000,
        [System.ComponentModel.Description("50 kBit/s")]
        _50kBit = 50000,
        [System.ComponentModel.Description("100 kBit/s")]
        _100kBit = 100000,
        [System.ComponentModel.Description("125 kBit/s")]
        _125kBit = 125000,
        [System.ComponentModel.Description("250 kBit/s")]
        _250kBit = 250000,
        [System.ComponentModel.Description("500 kBit/s")]
        _500kBit = 500000,
        [System.ComponentModel.Description("800 kBit/s")]
        _800kBit = 800000,
        [System.ComponentModel.Description("1 MBit/s")]
        _1MBit = 1000000,
        [System.ComponentModel.Description("2 MBit/s")]
        _2MBit = 2000000,
        [System.ComponentModel.Description("4 MBit/s")]
        _4MBit = 4000000,
        [System.ComponentModel.Description("5 MBit/s")]
        _5MBit = 5000000,
        [System.ComponentModel.Description("8 MBit/s")]
        _8MBit = 8000000,
        [System.ComponentModel.Description("10 MBit/s")]
        _10MBit = 10000000,
    }

    /// <summary>
    /// Baudrate
    /// </summary>
    public enum CANFDBaudrate
    {
        /// <summary>
        /// The data-phase rate; NotUsed means classic CAN without FD.
        /// </summary>
        [System.ComponentModel.Description("Not used")]
        NotUsed = 0,
        [System.ComponentModel.Description("500 kBit/s")]
        _500kBit = 500000,
        [System.ComponentModel.Description("1 MBit/s")]
        _1MBit = 1000000,
        [System.ComponentModel.Description("2 MBit/s")]
        _2MBit = 2000000,
        [System.ComponentModel.Description("4 MBit/s")]
        _4MBit = 4000000,
        [System.ComponentModel.Description("5 MBit/s")]
        _5MBit = 5000000,
        [System.ComponentModel.Description("8 MBit/s")]
        _8MBit = 8000000,
        [System.ComponentModel.Description("10 MBit/s")]
        _10MBit = 10000000,
    }

    /// <summary>
    /// CAN frame type
    /// </summary>
    public enum FrameType
    {
        /// <summary>
        /// These values are combined with |, e.g. FD | BRS = 3, even though the enum has no Flags
        /// attribute.
        /// </summary>
        CAN20B = 0,     // CAN 2.0B, no CAN FD
        FD = 1,     // CAN FD frame, CAN 2.0B will be sent with CAN FD if possible
        BRS = 2      // CAN FD frame with baud rate switch bit, CAN 2.0B will be sent with CAN FD if possible
    }

    /// <summary>
    /// PDU format
    /// </summary>
    /// <remarks>
    /// https://www.csselectronics.com/pages/j1939-explained-simple-intro-tutorial
    /// </remarks>
    public enum J1939PDUFormat
    {
        /// <summary>
        /// PDU1 addresses one node; PDU2 is a broadcast.
        /// </summary>
        PDU1,       // Destination specific PDU: PDU Specific field is the destination
        PDU2,       // Broadcast: PDU Specific field contains the 'Group Extension'
    }

    /// <summary>
    /// CAN interface
    /// </summary>
    public interface ICANProvider: IFrameProvider<CANEventArgs>, IDisposable
    {
        /// <summary>
        /// Gets the unique bus ID
        /// </summary>
        int UniqueBusID { get; }

        /// <summary>
        /// Check if driver is available/connected
        /// </summary>
        /// <returns></returns>
        bool isAvailable();

        /// <summary>
        /// Returns true when the bus opened with the given configuration.
        /// </summary>
        bool open(CANConfiguration config);

        /// <summary>
        /// Send CAN message with given ID and data
        /// </summary>
        /// <param name="canID">CAN ID</param>
        /// <param name="data">CAN data</param>
        /// <param name="sendAsCAN20">Send as CAN 2.0B if true, else as CAN FD if available</param>
        /// <returns>Error code if used, given driver depending</returns>
        int send(uint canID, byte[] data, bool sendAsCAN20);

        /// <summary>
        /// The default combines the flags to 3: FD with baud rate switch.
        /// </summary>
        int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS);

        /// <summary>
        /// Send a CAN message to pad with fillbyte (CAN and CANFD)
        /// </summary>
        /// <param name="canID">CAN ID</param>
        /// <param name="data">CAN data</param>
        /// <param name="sendAsCAN20">Send as CAN 2.0B if true, else as CAN FD if available</param>
        /// <param name="maxDLC">Max. length (8 bytes CAN 2.0B, 64 bytes CAN FD)</param>
        /// <param name="fillbyte">Fill byte for CAN FD, CAN 2.0B already filled with 0xFF </param>
        /// <returns>Error code if used, given driver depending</returns>
        int sendMsg(uint canID, byte[] data, bool sendAsCAN20 = false, int maxDLC = 0, byte fillbyte = 0);

        /// <summary>
        /// Both values are per second.
        /// </summary>
        void getBusload(out double bitsPerSec, out int msgPerSec);
    }
}
