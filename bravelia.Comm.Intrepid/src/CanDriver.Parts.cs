using System;
using System.Runtime.InteropServices;
using bravelia.Comm.CAN;

internal sealed partial class CanDriver
{
    /// <summary>
    /// The networks behind channel 0, 1, ...
    /// </summary>
    private static readonly NativeConfig[] Networks = { NativeConfig.HSCAN, NativeConfig.MSCAN, NativeConfig.HSCAN2, NativeConfig.HSCAN3, NativeConfig.HSCAN4, NativeConfig.HSCAN5, NativeConfig.HSCAN6, NativeConfig.HSCAN7 };
    private const uint EXT_BIT = 0x80000000;

    /// <summary>
    /// (Re)opens the first device on the network of the configured channel at its bit rates
    /// (the data phase's too when CAN FD is set) and starts receiving.
    /// </summary>
    internal bool STNeoOpen(CANConfiguration cfg)
    {
        STNeoClose();
        config = cfg;
        if (cfg.Channel < 0 || cfg.Channel >= Networks.Length || !OpenDevice())
            return false;
        channelConfig = Networks[cfg.Channel];
        // The library's calls give 1 on success.
        if ((cfg.Baudrate > CANBaudrate.NotSet && openFn(handle, (int)cfg.Baudrate, channelConfig) == 0)
            || (cfg.BaudrateFD != CANFDBaudrate.NotUsed && closeFn(handle, (int)cfg.BaudrateFD, channelConfig) == 0))
        {
            STNeoClose();
            return false;
        }
        Connected = true;
        StartWorker();
        return true;
    }

    internal override void STNeoClose()
    {
        Connected = false;
        base.STNeoClose();
        lock (rxQueue)
            rxQueue.Clear();
    }

    /// <summary>
    /// Sends a frame; a type with FD goes out as CAN FD (with bit rate switch for BRS), data
    /// beyond 8 bytes from a pinned buffer. Returns the data length sent, 0 on failure.
    /// </summary>
    internal int STNeoTransmit(uint canID, byte[] data, FrameType type)
    {
        if (!Connected)
            return 0;
        ChannelState msg = default;
        msg.Priority = (byte)channelConfig;
        msg.Header = (canID & EXT_BIT) != 0 ? ChannelHeader.XTD_FRAME : 0;
        msg.Timestamp = canID & 0x1FFFFFFF;
        msg.ErrorCode = (byte)data.Length;
        msg.Settings.Protocol = ChannelSettings.PROTOCOL_CAN;
        if ((type & FrameType.FD) != 0 || data.Length > 8)
        {
            msg.Settings.Protocol = ChannelSettings.PROTOCOL_CANFD;
            msg.Filter = ChannelFilter.CANFD_FDF | ((type & FrameType.BRS) != 0 ? ChannelFilter.CANFD_BRS : 0);
        }
        GCHandle pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
        try
        {
            if (data.Length > 8)
            {
                msg.Flags = 1;
                msg.Buffer = pinned.AddrOfPinnedObject();
            }
            else
                msg.Counter = CANProvider.getDataFromArray(data);
            return transmitFn(handle, ref msg, channelConfig, 1) != 0 ? data.Length : 0;
        }
        finally
        {
            pinned.Free();
        }
    }

    /// <summary>
    /// Takes the oldest received frame.
    /// </summary>
    internal bool STNeoReceive(out CANFrame frame)
    {
        lock (rxQueue)
            frame = rxQueue.Count > 0 ? rxQueue.Dequeue() : null;
        return frame != null;
    }

    /// <summary>
    /// Reads the messages waiting and queues the data frames of this network; transmit echoes,
    /// errors and remote frames are skipped. The event is signalled once per read that queued any.
    /// </summary>
    private protected override void ProcessReceive()
    {
        int count = 0, errors = 0;
        if (statusFn(handle, ref channelStates[0], ref count, ref errors) == 0)
            return;
        int received = 0;
        for (int i = 0; i < count; i++)
        {
            ChannelState msg = channelStates[i];
            if (msg.Priority != (byte)channelConfig || (msg.Header & (ChannelHeader.TX_MSG | ChannelHeader.GLOBAL_ERR | ChannelHeader.REMOTE_FRAME)) != 0)
                continue;
            byte[] data = new byte[msg.ErrorCode];
            if (msg.Flags != 0 && msg.Buffer != 0)
                Marshal.Copy(msg.Buffer, data, 0, data.Length);
            else
                Buffer.BlockCopy(BitConverter.GetBytes(msg.Counter), 0, data, 0, Math.Min(data.Length, 8));
            FrameType type = FrameType.CAN20B;
            if (msg.Settings.Protocol == ChannelSettings.PROTOCOL_CANFD)
                type = (msg.Filter & ChannelFilter.CANFD_BRS) != 0 ? FrameType.FD | FrameType.BRS : FrameType.FD;
            uint id = (msg.Header & ChannelHeader.XTD_FRAME) != 0 ? msg.Timestamp | EXT_BIT : msg.Timestamp;
            lock (rxQueue)
                rxQueue.Enqueue(new CANFrame(ref config.BusId, id, data, false, type));
            received++;
        }
        if (received > 0)
            rxEvent.Set();
    }
}
