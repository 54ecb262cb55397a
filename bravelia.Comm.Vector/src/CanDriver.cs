using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using bravelia.Comm.CAN;

/// <summary>
/// A CAN channel of the XL driver library, opened for classic CAN at the configured bit rate.
/// The library's notification event of the port signals the provider's receive event. Bit 31
/// of an id marks an extended id, in the library as in this project's frames.
/// </summary>
internal sealed class CanDriver : XLDriver
{
    // Event tags and message flags of the XL API (vxlapi.h).
    private const byte RECEIVE_MSG = 1;
    private const byte TRANSMIT_MSG = 10;
    private const ushort SKIPPED_FLAGS = 0x01 | 0x10 | 0x40 | 0x80; // error, remote, tx completed, tx request
    private readonly AutoResetEvent rxEvent;
    private readonly SetBitrateDelegate setBitrate;
    private readonly SetNotificationDelegate setNotification;
    private readonly TransmitDelegate transmit;
    private readonly ReceiveDelegate receive;
    private CANConfiguration config;
    private RegisteredWaitHandle notification;

    internal CanDriver(AutoResetEvent rxEvent)
    {
        this.rxEvent = rxEvent;
        setBitrate = createDelegate<SetBitrateDelegate>("xlCanSetChannelBitrate");
        setNotification = createDelegate<SetNotificationDelegate>("xlSetNotification");
        transmit = createDelegate<TransmitDelegate>("xlCanTransmit");
        receive = createDelegate<ReceiveDelegate>("xlReceive");
    }

    /// <summary>
    /// (Re)opens the channel of the configured hardware type and channel number.
    /// </summary>
    internal bool Open(CANConfiguration cfg)
    {
        config = cfg;
        if (!OpenChannel((byte)cfg.HardwareType, cfg.Channel, BUS_TYPE_CAN,
            () => cfg.Baudrate <= CANBaudrate.NotSet || setBitrate(port, mask, (uint)cfg.Baudrate) == XL_SUCCESS))
            return false;
        if (setNotification(port, out IntPtr handle, 1) == XL_SUCCESS)
        {
            var wait = new AutoResetEvent(false) { SafeWaitHandle = new SafeWaitHandle(handle, false) };
            notification = ThreadPool.RegisterWaitForSingleObject(wait, (state, timedOut) => rxEvent.Set(), null, -1, false);
        }
        return true;
    }

    internal override void Close()
    {
        notification?.Unregister(null);
        notification = null;
        base.Close();
    }

    /// <summary>
    /// Sends up to 8 bytes as a classic CAN frame, whatever the type asks; returns the data
    /// length sent, 0 on failure.
    /// </summary>
    internal int Send(uint canID, byte[] data, FrameType type)
    {
        if (!IsOpen || data.Length > 8)
            return 0;
        XLevent ev = new XLevent { tag = TRANSMIT_MSG, id = canID, dlc = (ushort)data.Length, data = new byte[8] };
        Buffer.BlockCopy(data, 0, ev.data, 0, data.Length);
        uint count = 1;
        return transmit(port, mask, ref count, ref ev) == XL_SUCCESS ? data.Length : 0;
    }

    /// <summary>
    /// Takes the next received data frame from the port's queue; other events, error and remote
    /// frames and transmit receipts are skipped. False when the queue is empty.
    /// </summary>
    internal bool Receive(out CANFrame frame)
    {
        frame = null;
        uint count = 1;
        while (IsOpen && receive(port, ref count, out XLevent ev) == XL_SUCCESS)
        {
            count = 1;
            if (ev.tag != RECEIVE_MSG || (ev.msgFlags & SKIPPED_FLAGS) != 0)
                continue;
            frame = new CANFrame(ref config.BusId, ev.id, ev.data, (byte)Math.Min(ev.dlc, (ushort)8), false, FrameType.CAN20B);
            return true;
        }
        return false;
    }

    /// <summary>
    /// An event of the library (48 bytes) holding a CAN message: tag, channel, transaction id,
    /// port, flags, time stamp, then id, message flags, length, data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct XLevent
    {
        internal byte tag;
        internal byte chanIndex;
        internal ushort transId;
        internal ushort portHandle;
        internal byte flags;
        internal byte reserved;
        internal ulong timeStamp;
        internal uint id;
        internal ushort msgFlags;
        internal ushort dlc;
        internal ulong res1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] data;
        internal ulong res2;
    }

    private delegate short SetBitrateDelegate(int port, ulong accessMask, uint bitrate);
    private delegate short SetNotificationDelegate(int port, out IntPtr handle, int queueLevel);
    private delegate short TransmitDelegate(int port, ulong accessMask, ref uint messageCount, ref XLevent message);
    private delegate short ReceiveDelegate(int port, ref uint eventCount, out XLevent ev);
}
