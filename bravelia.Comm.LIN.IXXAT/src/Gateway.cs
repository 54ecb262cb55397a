using System;
using System.Runtime.InteropServices;
using bravelia.Comm.LIN;
using bravelia.Helpers;

/// <summary>
/// The LIN channel of the first IXXAT device through the vendor's VCI library ("vcinpl"): a LIN
/// controller in master mode sends, a message monitor on the same channel receives.
/// </summary>
internal sealed class Gateway : DLLWrapper
{
    // Operating modes, message types and flags of the VCI LIN API (lintype.h).
    private const byte OPMODE_MASTER = 0x01;
    private const byte MSGTYPE_DATA = 0x00;
    private const byte MSGFLAGS_ECS = 0x01;
    private const byte MSGFLAGS_IDO = 0x08;
    /// <summary>
    /// Size of the library's device information; its first 8 bytes are the device's VCI id.
    /// </summary>
    private const int DEVICE_INFO_SIZE = 304;
    private const ushort MONITOR_FIFO = 256;

    private readonly EnumOpenDelegate enumOpen;
    private readonly EnumNextDelegate enumNext;
    private readonly CloseDelegate enumClose;
    private readonly DeviceOpenDelegate deviceOpen;
    private readonly CloseDelegate deviceClose;
    private readonly ControlOpenDelegate controlOpen;
    private readonly ControlInitializeDelegate controlInitialize;
    private readonly EnableDelegate controlStart;
    private readonly ControlWriteDelegate controlWrite;
    private readonly CloseDelegate controlClose;
    private readonly MonitorOpenDelegate monitorOpen;
    private readonly MonitorInitializeDelegate monitorInitialize;
    private readonly EnableDelegate monitorActivate;
    private readonly MonitorReadDelegate monitorRead;
    private readonly CloseDelegate monitorClose;
    private LINConfiguration config;
    private IntPtr device, control, monitor;

    internal Gateway() : base("vcinpl")
    {
        enumOpen = createDelegate<EnumOpenDelegate>("vciEnumDeviceOpen");
        enumNext = createDelegate<EnumNextDelegate>("vciEnumDeviceNext");
        enumClose = createDelegate<CloseDelegate>("vciEnumDeviceClose");
        deviceOpen = createDelegate<DeviceOpenDelegate>("vciDeviceOpen");
        deviceClose = createDelegate<CloseDelegate>("vciDeviceClose");
        controlOpen = createDelegate<ControlOpenDelegate>("linControlOpen");
        controlInitialize = createDelegate<ControlInitializeDelegate>("linControlInitialize");
        controlStart = createDelegate<EnableDelegate>("linControlStart");
        controlWrite = createDelegate<ControlWriteDelegate>("linControlWriteMessage");
        controlClose = createDelegate<CloseDelegate>("linControlClose");
        monitorOpen = createDelegate<MonitorOpenDelegate>("linMonitorOpen");
        monitorInitialize = createDelegate<MonitorInitializeDelegate>("linMonitorInitialize");
        monitorActivate = createDelegate<EnableDelegate>("linMonitorActivate");
        monitorRead = createDelegate<MonitorReadDelegate>("linMonitorReadMessage");
        monitorClose = createDelegate<CloseDelegate>("linMonitorClose");
    }

    /// <summary>
    /// Closes what is open, then opens the configured channel of the first device as master at
    /// the configured baud rate and starts it. False when there is no device or the library
    /// refuses a step; what was opened is closed again.
    /// </summary>
    internal bool init(LINConfiguration cfg)
    {
        close();
        config = cfg;
        bool ok = openFirstDevice()
            && monitorOpen(device, (uint)cfg.Channel, false, out monitor) >= 0
            && monitorInitialize(monitor, MONITOR_FIFO, 1) >= 0
            && monitorActivate(monitor, true) >= 0
            && controlOpen(device, (uint)cfg.Channel, out control) >= 0
            && controlInitialize(control, OPMODE_MASTER, cfg.Baudrate) >= 0
            && controlStart(control, true) >= 0;
        if (!ok)
            close();
        return ok;
    }

    /// <summary>
    /// Stops and closes the controller, the monitor and the device.
    /// </summary>
    internal void close()
    {
        if (control != IntPtr.Zero)
        {
            controlStart(control, false);
            controlClose(control);
        }
        if (monitor != IntPtr.Zero)
            monitorClose(monitor);
        if (device != IntPtr.Zero)
            deviceClose(device);
        control = monitor = device = IntPtr.Zero;
    }

    /// <summary>
    /// Sends a frame with the configured checksum; without data only the header goes out (a
    /// request for a slave's response). Returns the data length sent, 0 on failure.
    /// </summary>
    internal int send(byte id, byte[] data)
    {
        if (control == IntPtr.Zero)
            return 0;
        LinMessage msg = new LinMessage { pid = id, type = MSGTYPE_DATA, dlen = (byte)data.Length, data = new byte[8] };
        if (config.ChecksumType == ChecksumType.Enhanced)
            msg.flags |= MSGFLAGS_ECS;
        if (data.Length == 0)
            msg.flags |= MSGFLAGS_IDO;
        Buffer.BlockCopy(data, 0, msg.data, 0, Math.Min(data.Length, 8));
        return controlWrite(control, true, ref msg) >= 0 ? data.Length : 0;
    }

    /// <summary>
    /// Takes the next data frame the monitor holds without waiting; other message types are
    /// skipped. The id loses its parity bits.
    /// </summary>
    internal bool read(out LINFrame frame)
    {
        frame = null;
        while (monitor != IntPtr.Zero && monitorRead(monitor, 0, out LinMessage msg) >= 0)
        {
            if (msg.type != MSGTYPE_DATA)
                continue;
            frame = new LINFrame(ref config.BusId, (byte)(msg.pid & 0x3F), msg.data, Math.Min(msg.dlen, (byte)8), (msg.flags & MSGFLAGS_ECS) != 0);
            return true;
        }
        return false;
    }

    public override void Dispose()
    {
        // The handles are closed while the library is still loaded.
        close();
        base.Dispose();
    }

    private bool openFirstDevice()
    {
        if (enumOpen(out IntPtr hEnum) < 0)
            return false;
        byte[] info = new byte[DEVICE_INFO_SIZE];
        bool found = enumNext(hEnum, info) >= 0;
        enumClose(hEnum);
        long vciId = BitConverter.ToInt64(info, 0);
        return found && deviceOpen(ref vciId, out device) >= 0;
    }

    /// <summary>
    /// A LIN message of the library, 20 bytes: time stamp, protected id, type, data length, flags
    /// and 8 data bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct LinMessage
    {
        internal uint time;
        internal byte pid;
        internal byte type;
        internal byte dlen;
        internal byte flags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] data;
    }

    private delegate int EnumOpenDelegate(out IntPtr hEnum);
    private delegate int EnumNextDelegate(IntPtr hEnum, byte[] info);
    private delegate int CloseDelegate(IntPtr handle);
    private delegate int DeviceOpenDelegate(ref long vciId, out IntPtr hDevice);
    private delegate int ControlOpenDelegate(IntPtr hDevice, uint linNo, out IntPtr hControl);
    private delegate int ControlInitializeDelegate(IntPtr hControl, byte mode, ushort bitrate);
    private delegate int EnableDelegate(IntPtr handle, bool enable);
    private delegate int ControlWriteDelegate(IntPtr hControl, bool send, ref LinMessage msg);
    private delegate int MonitorOpenDelegate(IntPtr hDevice, uint linNo, bool exclusive, out IntPtr hMonitor);
    private delegate int MonitorInitializeDelegate(IntPtr hMonitor, ushort fifoSize, ushort threshold);
    private delegate int MonitorReadDelegate(IntPtr hMonitor, uint timeout, out LinMessage msg);
}
