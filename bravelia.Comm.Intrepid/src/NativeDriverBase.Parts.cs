using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The device side shared by the CAN and LIN drivers: the first device the library finds is
/// opened, a worker waits for received messages and hands them to ProcessReceive, and closing
/// stops the worker and closes the device.
///
/// ChannelState is the library's message (ChannelStatus the same message with a byte header, as
/// LIN uses it); its fields hold: Header the status bits, Descriptor the second status bits,
/// Priority the network, Settings the protocol, Flags whether Buffer points to the data (CAN FD
/// beyond 8 bytes), Status the header length, ErrorCode the data length, Timestamp the id (CAN) or
/// the header bytes (LIN), Counter the first 8 data bytes, Filter the CAN FD bits.
/// </summary>
internal abstract partial class NativeDriverBase
{
    /// <summary>
    /// Network ids of the library: the CAN and LIN networks of a device.
    /// </summary>
    internal enum NativeConfig
    {
        HSCAN = 1,
        MSCAN = 2,
        LIN = 16,
        HSCAN2 = 42,
        HSCAN3 = 44,
        LIN2 = 48,
        LIN3 = 49,
        LIN4 = 50,
        HSCAN4 = 61,
        HSCAN5 = 62,
        HSCAN6 = 96,
        HSCAN7 = 97,
    }

    /// <summary>
    /// The type of a device the library found.
    /// </summary>
    internal struct BlockHeader
    {
        internal uint DeviceType;
    }

    /// <summary>
    /// Status bits of a message.
    /// </summary>
    [System.Flags]
    internal enum ChannelHeader : uint
    {
        GLOBAL_ERR = 0x01,
        TX_MSG = 0x02,
        XTD_FRAME = 0x04,
        REMOTE_FRAME = 0x08,
        NETWORK_MESSAGE_TYPE = 0x4000000,
        LIN_MASTER = 0x20000000,
    }

    /// <summary>
    /// The second status bits of a message.
    /// </summary>
    internal struct ChannelDescriptor
    {
        internal uint Status2;
    }

    /// <summary>
    /// The protocol of a message and the piece of a long one.
    /// </summary>
    internal struct ChannelSettings
    {
        internal const byte PROTOCOL_CAN = 1;
        internal const byte PROTOCOL_LIN = 12;
        internal const byte PROTOCOL_CANFD = 30;
        internal byte Protocol;
        internal byte PieceId;
    }

    /// <summary>
    /// CAN FD bits of a message.
    /// </summary>
    [System.Flags]
    internal enum ChannelFilter : uint
    {
        CANFD_FDF = 0x08,
        CANFD_BRS = 0x10,
    }

    /// <summary>
    /// Opens the first device the library finds; false when there is none or it can't be opened.
    /// </summary>
    private protected bool OpenDevice()
    {
        PollInfo device = default;
        ReadBuffer options = default;
        int count = 1;
        if (readFramesFn(ref device, ref count, 0, 0, ref options, 0) == 0 || count < 1)
            return false;
        nint opened = 0;
        // No network list, the device's configuration read, no time sync with this computer.
        if (writeDataFn(ref device.Block, ref opened, null, 1, 0) == 0)
            return false;
        handle = opened;
        return true;
    }

    /// <summary>
    /// Starts the worker: it waits up to 100 ms at a time for received messages and lets
    /// ProcessReceive take them, until isRunning is cleared.
    /// </summary>
    private protected void StartWorker()
    {
        isRunning = true;
        workerTask = Task.Factory.StartNew(() =>
        {
            while (isRunning)
            {
                int result = timeoutFn(handle, 100);
                if (result > 0)
                    ProcessReceive();
                else if (result < 0)
                    Thread.Sleep(100);
            }
        }, TaskCreationOptions.LongRunning);
    }

    /// <summary>
    /// Stops the worker and closes the device.
    /// </summary>
    internal virtual void STNeoClose()
    {
        isRunning = false;
        workerTask?.Wait();
        workerTask = null;
        if (handle == 0)
            return;
        int errors = 0;
        getCountFn(handle, ref errors);
        handle = 0;
    }
}
