using System;
using bravelia.Helpers;

/// <summary>
/// One channel of the vendor's XL driver library (vxlapi, vxlapi64 in a 64-bit process): the
/// channel is chosen by hardware type and channel number, opened as a port of its own and
/// activated for one bus type. CanDriver and LinDriver add their bus's setup, sending and
/// receiving.
/// </summary>
internal abstract class XLDriver : DLLWrapper
{
    // Status, bus types and flags of the XL API (vxlapi.h).
    protected const short XL_SUCCESS = 0;
    protected const uint BUS_TYPE_CAN = 1;
    protected const uint BUS_TYPE_LIN = 2;
    private const uint INTERFACE_VERSION = 3;
    private const uint ACTIVATE_RESET_CLOCK = 8;
    private const uint RX_QUEUE_SIZE = 256;
    private const int INVALID_PORTHANDLE = -1;

    private readonly StatusDelegate openDriver;
    private readonly StatusDelegate closeDriver;
    private readonly GetChannelMaskDelegate getChannelMask;
    private readonly OpenPortDelegate openPort;
    private readonly PortDelegate closePort;
    private readonly ActivateChannelDelegate activateChannel;
    private readonly ChannelDelegate deactivateChannel;
    private readonly bool driverOpen;
    protected int port = INVALID_PORTHANDLE;
    protected ulong mask;

    protected XLDriver() : base(IntPtr.Size == 8 ? "vxlapi64" : "vxlapi")
    {
        openDriver = createDelegate<StatusDelegate>("xlOpenDriver");
        closeDriver = createDelegate<StatusDelegate>("xlCloseDriver");
        getChannelMask = createDelegate<GetChannelMaskDelegate>("xlGetChannelMask");
        openPort = createDelegate<OpenPortDelegate>("xlOpenPort");
        closePort = createDelegate<PortDelegate>("xlClosePort");
        activateChannel = createDelegate<ActivateChannelDelegate>("xlActivateChannel");
        deactivateChannel = createDelegate<ChannelDelegate>("xlDeactivateChannel");
        driverOpen = openDriver() == XL_SUCCESS;
    }

    protected bool IsOpen { get { return port != INVALID_PORTHANDLE; } }

    /// <summary>
    /// Closes the port if open, then opens the channel (hardware type, channel number) for the
    /// bus type, lets setup configure it (only when this port was granted the right to), and
    /// activates it. False when the channel is not there or a step fails; the port is closed
    /// again.
    /// </summary>
    protected bool OpenChannel(int hwType, int channel, uint busType, Func<bool> setup)
    {
        Close();
        mask = driverOpen ? getChannelMask(hwType, 0, channel) : 0;
        if (mask == 0)
            return false;
        ulong permission = mask;
        bool ok = openPort(out port, GetType().Assembly.GetName().Name, mask, ref permission, RX_QUEUE_SIZE, INTERFACE_VERSION, busType) == XL_SUCCESS
            && (permission != mask || setup())
            && activateChannel(port, mask, busType, ACTIVATE_RESET_CLOCK) == XL_SUCCESS;
        if (!ok)
            Close();
        return ok;
    }

    /// <summary>
    /// Takes the channel off the bus and closes its port.
    /// </summary>
    internal virtual void Close()
    {
        if (port == INVALID_PORTHANDLE)
            return;
        deactivateChannel(port, mask);
        closePort(port);
        port = INVALID_PORTHANDLE;
    }

    public override void Dispose()
    {
        // The port and the driver are closed while the library is still loaded.
        Close();
        if (driverOpen)
            closeDriver();
        base.Dispose();
    }

    private delegate short StatusDelegate();
    private delegate ulong GetChannelMaskDelegate(int hwType, int hwIndex, int hwChannel);
    private delegate short OpenPortDelegate(out int port, string userName, ulong accessMask, ref ulong permissionMask, uint rxQueueSize, uint interfaceVersion, uint busType);
    private delegate short PortDelegate(int port);
    private delegate short ActivateChannelDelegate(int port, ulong accessMask, uint busType, uint flags);
    private delegate short ChannelDelegate(int port, ulong accessMask);
}
