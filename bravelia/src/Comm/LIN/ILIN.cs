using System;

namespace bravelia.Comm.LIN
{
    /// <summary>
    /// Protocol version choices; the leading underscores only make the names valid identifiers.
    /// </summary>
    public enum LinVersion
    {
        _1_3,
        _2_0,
        _2_1,
        _2_2
    }

    /// <summary>
    /// Baudrate
    /// </summary>
    public enum LINBaudrate : ushort
    {
        /// <summary>
        /// Each value is the baud rate itself; ushort is enough because the highest is 19200.
        /// </summary>
        [System.ComponentModel.Description("Not set")]
        NotSet = 0,
        [System.ComponentModel.Description("1200 Baud")]
        _1200Baud = 1200,
        [System.ComponentModel.Description("2400 Baud")]
        _2400Baud = 2400,
        [System.ComponentModel.Description("4800 Baud")]
        _4800Baud = 4800,
        [System.ComponentModel.Description("9600 Baud")]
        _9600Baud = 9600,
        [System.ComponentModel.Description("19200 Baud")]
        _19200Baud = 19200,
    }

    /// <summary>
    /// Enhanced includes the protected identifier in the checksum; Classic covers the data bytes
    /// only.
    /// </summary>
    public enum ChecksumType
    {
        /// <summary>
        /// Not chosen yet
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Classic checksum over data bytes only
        /// </summary>
        Classic = 0,
        /// <summary>
        /// Enhanced checksum including protected identifier (default) 
        /// </summary>
        Enhanced = 1,
    }

    /// <summary>
    /// LIN interface
    /// </summary>
    public interface ILINProvider: IFrameProvider<LINEventArgs>, IDisposable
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
        /// Open Lin connection
        /// </summary>
        /// <param name="config">LIN configuration</param>
        /// <returns>True if successful else false</returns>
        bool open(LINConfiguration config);

        /// <summary>
        /// Send LIN message with given ID and data
        /// </summary>
        /// <param name="id">LIN is</param>
        /// <param name="data">LIN data</param>
        /// <returns>Error code if used, given driver depending</returns>
        int send(byte id, byte[] data);
    }
}
