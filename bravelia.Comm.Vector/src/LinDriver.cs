using System;
using System.Runtime.InteropServices;
using bravelia.Comm.LIN;

/// <summary>
/// A LIN channel of the XL driver library as master. A frame is sent by giving the master's own
/// response for its id and requesting the id; received frames are read from the port's queue.
/// </summary>
internal sealed class LinDriver : XLDriver
{
    /// <summary>
    /// The library's flags for computing a response's checksum (classic, or enhanced over the
    /// protected id too).
    /// </summary>
    internal enum ChecksumMode : ushort
    {
        Classic = 0x100,
        Enhanced = 0x200,
    }

    // Modes, versions, event tags and message flags of the XL API (vxlapi.h).
    private const uint LIN_MASTER = 1;
    private const byte LIN_MSG = 20;
    private const ushort MSGFLAG_CRCERROR = 0x81;
    private readonly SetChannelParamsDelegate setChannelParams;
    private readonly SetDlcDelegate setDlc;
    private readonly SetSlaveDelegate setSlave;
    private readonly SendRequestDelegate sendRequest;
    private readonly ReceiveDelegate receive;
    private LINConfiguration config;

    internal LinDriver()
    {
        setChannelParams = createDelegate<SetChannelParamsDelegate>("xlLinSetChannelParams");
        setDlc = createDelegate<SetDlcDelegate>("xlLinSetDLC");
        setSlave = createDelegate<SetSlaveDelegate>("xlLinSetSlave");
        sendRequest = createDelegate<SendRequestDelegate>("xlLinSendRequest");
        receive = createDelegate<ReceiveDelegate>("xlReceive");
    }

    /// <summary>
    /// (Re)opens the channel of the configured hardware type and channel number as master at the
    /// configured baud rate and LIN version, every id with the configured data length.
    /// </summary>
    internal bool Open(LINConfiguration cfg)
    {
        config = cfg;
        return OpenChannel((byte)cfg.HardwareType, cfg.Channel, BUS_TYPE_LIN, () =>
        {
            // The library's versions 1.3, 2.0 and 2.1 are 1..3; LIN 2.2 runs as 2.1.
            var par = new LinStatPar { mode = LIN_MASTER, baudrate = cfg.Baudrate, version = (uint)Math.Min((int)cfg.Version + 1, 3) };
            byte[] dlc = new byte[64];
            for (int i = 0; i < dlc.Length; i++)
                dlc[i] = cfg.DLC;
            return setChannelParams(port, mask, par) == XL_SUCCESS && setDlc(port, mask, dlc) == XL_SUCCESS;
        });
    }

    /// <summary>
    /// Sends a frame on id with the given checksum; without data only the header goes out (a
    /// request for a slave's response). The master's own id plays no part with this library.
    /// Returns the data length sent, 0 on failure.
    /// </summary>
    internal int Send(byte masterID, byte id, byte[] data, ChecksumMode checksum)
    {
        if (!IsOpen)
            return 0;
        if (data.Length > 0)
        {
            byte[] response = new byte[8];
            Buffer.BlockCopy(data, 0, response, 0, Math.Min(data.Length, 8));
            if (setSlave(port, mask, id, response, (byte)data.Length, (ushort)checksum) != XL_SUCCESS)
                return 0;
        }
        return sendRequest(port, mask, id, 0) == XL_SUCCESS ? data.Length : 0;
    }

    /// <summary>
    /// Takes the next LIN frame from the port's queue; other events and frames with a checksum
    /// error are skipped. False when the queue is empty.
    /// </summary>
    internal bool Receive(out LINFrame frame)
    {
        frame = null;
        uint count = 1;
        while (IsOpen && receive(port, ref count, out XLevent ev) == XL_SUCCESS)
        {
            count = 1;
            if (ev.tag != LIN_MSG || (ev.msgFlags & MSGFLAG_CRCERROR) == MSGFLAG_CRCERROR)
                continue;
            frame = new LINFrame(ref config.BusId, ev.id, ev.data, Math.Min(ev.dlc, (byte)8), config.ChecksumType == ChecksumType.Enhanced);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The LIN channel parameters (mode, baud rate, LIN version).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct LinStatPar
    {
        internal uint mode;
        internal int baudrate;
        internal uint version;
        internal uint reserved;
    }

    /// <summary>
    /// An event of the library (48 bytes) holding a LIN message: tag, channel, transaction id,
    /// port, flags, time stamp, then id, length, message flags, data, checksum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 48)]
    private struct XLevent
    {
        internal byte tag;
        internal byte chanIndex;
        internal ushort transId;
        internal ushort portHandle;
        internal byte flags;
        internal byte reserved;
        internal ulong timeStamp;
        internal byte id;
        internal byte dlc;
        internal ushort msgFlags;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] data;
        internal byte crc;
    }

    private delegate short SetChannelParamsDelegate(int port, ulong accessMask, LinStatPar statPar);
    private delegate short SetDlcDelegate(int port, ulong accessMask, byte[] dlc);
    private delegate short SetSlaveDelegate(int port, ulong accessMask, byte linId, byte[] data, byte dlc, ushort checksum);
    private delegate short SendRequestDelegate(int port, ulong accessMask, byte linId, uint flags);
    private delegate short ReceiveDelegate(int port, ref uint eventCount, out XLevent ev);
}
