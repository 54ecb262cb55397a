using System;
using System.Collections.Generic;
using System.Linq;
using bravelia.Comm.LIN;

/// <summary>
/// A LIN network of the first device as master. Frames are sent with their checksum (enhanced
/// when configured, classic for the diagnostic ids 0x3C and 0x3D); the worker queues the frames
/// received, which the provider polls.
/// </summary>
internal sealed class LinDriver : NativeDriverBase
{
    /// <summary>
    /// The networks behind channel 0, 1, ...
    /// </summary>
    private static readonly NativeConfig[] Networks = { NativeConfig.LIN, NativeConfig.LIN2, NativeConfig.LIN3, NativeConfig.LIN4 };
    private readonly Queue<LINFrame> rxQueue = new Queue<LINFrame>();
    private LINConfiguration config;
    private volatile bool connected;

    /// <summary>
    /// (Re)opens the first device on the network of the configured channel at its baud rate and
    /// starts receiving.
    /// </summary>
    internal bool STNeoOpen(LINConfiguration cfg)
    {
        STNeoClose();
        config = cfg;
        if (cfg.Channel < 0 || cfg.Channel >= Networks.Length || !OpenDevice())
            return false;
        channelConfig = Networks[cfg.Channel];
        if (openFn(handle, cfg.Baudrate, channelConfig) == 0)
        {
            STNeoClose();
            return false;
        }
        connected = true;
        StartWorker();
        return true;
    }

    internal override void STNeoClose()
    {
        connected = false;
        base.STNeoClose();
        lock (rxQueue)
            rxQueue.Clear();
    }

    /// <summary>
    /// Sends id as master: the protected id and the first two data bytes go in the message's
    /// header, the rest and the checksum in its data; without data only the header goes out (a
    /// request for a slave's response). The master's own id plays no part with this library.
    /// Returns the data length sent, 0 on failure.
    /// </summary>
    internal int STNeoTransmit(byte masterID, byte id, byte[] data)
    {
        if (!connected)
            return 0;
        byte pid = ProtectedId(id);
        // The enhanced checksum as configured, classic for the diagnostic ids.
        int start = config.ChecksumType == ChecksumType.Enhanced && id < 0x3C ? pid : 0;
        byte[] bytes = data.Length == 0 ? data : data.Concat(new[] { Checksum(start, data) }).ToArray();
        byte[] body = new byte[8];
        Buffer.BlockCopy(bytes, Math.Min(bytes.Length, 2), body, 0, Math.Max(bytes.Length - 2, 0));
        ChannelStatus msg = default;
        msg.Priority = (byte)channelConfig;
        msg.Header = ChannelHeader.NETWORK_MESSAGE_TYPE | ChannelHeader.LIN_MASTER;
        msg.Settings.Protocol = ChannelSettings.PROTOCOL_LIN;
        msg.Channel = pid;
        msg.Direction = bytes.Length > 0 ? bytes[0] : (byte)0;
        msg.Format = bytes.Length > 1 ? bytes[1] : (byte)0;
        msg.Status = (byte)(1 + Math.Min(bytes.Length, 2));
        msg.ErrorCode = (byte)Math.Max(bytes.Length - 2, 0);
        msg.Timestamp = BitConverter.ToUInt64(body, 0);
        return receiveFn(handle, ref msg, channelConfig, 1) != 0 ? data.Length : 0;
    }

    /// <summary>
    /// Takes the oldest received frame.
    /// </summary>
    internal bool STNeoReceive(out LINFrame frame)
    {
        lock (rxQueue)
            frame = rxQueue.Count > 0 ? rxQueue.Dequeue() : null;
        return frame != null;
    }

    /// <summary>
    /// Reads the messages waiting and queues the frames of this network, less their checksum;
    /// transmit echoes and errors are skipped. A frame counts as enhanced when its checksum is the
    /// enhanced one.
    /// </summary>
    private protected override void ProcessReceive()
    {
        int count = 0, errors = 0;
        if (statusFn(handle, ref channelStates[0], ref count, ref errors) == 0)
            return;
        for (int i = 0; i < count; i++)
        {
            ChannelState msg = channelStates[i];
            if (msg.Priority != (byte)channelConfig || (msg.Header & (ChannelHeader.TX_MSG | ChannelHeader.GLOBAL_ERR)) != 0)
                continue;
            byte[] header = BitConverter.GetBytes(msg.Timestamp);
            byte[] bytes = header.Skip(1).Take(Math.Min(msg.Status, (byte)3) - 1)
                .Concat(BitConverter.GetBytes(msg.Counter).Take(Math.Min(msg.ErrorCode, (byte)8))).ToArray();
            byte id = (byte)(header[0] & 0x3F);
            byte[] data = bytes.Take(Math.Max(bytes.Length - 1, 0)).ToArray();
            bool enhanced = bytes.Length > 0 && bytes[bytes.Length - 1] == Checksum(header[0], data);
            lock (rxQueue)
                rxQueue.Enqueue(new LINFrame(ref config.BusId, id, data, (byte)data.Length, enhanced));
        }
    }

    /// <summary>
    /// The id with its two parity bits (bit 6 even over bits 0, 1, 2, 4; bit 7 odd over 1, 3, 4, 5).
    /// </summary>
    private static byte ProtectedId(byte id)
    {
        int p0 = (id ^ id >> 1 ^ id >> 2 ^ id >> 4) & 1;
        int p1 = ~(id >> 1 ^ id >> 3 ^ id >> 4 ^ id >> 5) & 1;
        return (byte)(id & 0x3F | p0 << 6 | p1 << 7);
    }

    /// <summary>
    /// The inverted sum with carry of the data, started with the protected id for the enhanced
    /// checksum, with 0 for the classic one.
    /// </summary>
    private static byte Checksum(int sum, byte[] data)
    {
        foreach (byte b in data)
        {
            sum += b;
            if (sum > 255)
                sum -= 255;
        }
        return (byte)~sum;
    }
}
