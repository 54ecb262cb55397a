using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using bravelia.Comm.CAN;
using bravelia.Helpers;

/// <summary>
/// The interface CAN&lt;channel + 1&gt; through the NI-XNET library in frame stream mode: one input and
/// one output session on an in-memory database. A task polls the input session, queues the frames
/// read and signals the provider's receive event.
/// </summary>
internal sealed class CANRxReader : DLLWrapper {
    // Session modes, properties, frame types and flags of the NI-XNET API (nixnet.h).
    private const UInt32 MODE_FRAME_IN_STREAM = 6;
    private const UInt32 MODE_FRAME_OUT_STREAM = 9;
    private const UInt32 PROP_INTF_BAUD_RATE64 = 0x09100016;
    private const UInt32 PROP_INTF_CAN_IO_MODE = 0x00100026;
    private const UInt32 PROP_INTF_CAN_FD_BAUD_RATE64 = 0x09100027;
    private const UInt32 CAN_IO_MODE_CAN_FD_BRS = 2;
    private const Byte TYPE_CAN_DATA = 0x00;
    private const Byte TYPE_CAN20_DATA = 0x08;
    private const Byte TYPE_CANFD_DATA = 0x10;
    private const Byte TYPE_CANFDBRS_DATA = 0x18;
    private const UInt32 ID_CAN_IS_EXTENDED = 0x20000000;
    /// <summary>
    /// A frame is this header (timestamp, identifier, type, flags, info, payload length) followed
    /// by its payload, padded to a multiple of 8 bytes and at least 8.
    /// </summary>
    private const int FRAME_HEADER = 16;
    /// <summary>
    /// The bit 31 marker of an extended id in this project's frames.
    /// </summary>
    private const UInt32 EXT_BIT = 0x80000000;
    private const int POLL_MS = 5;

    private readonly CreateSessionDelegate createSession;
    private readonly SetPropertyDelegate setProperty;
    private readonly ReadFrameDelegate readFrame;
    private readonly WriteFrameDelegate writeFrame;
    private readonly ClearDelegate clear;
    private readonly AutoResetEvent rxEvent;
    private readonly Queue<CANFrame> rxQueue = new Queue<CANFrame>();
    private CANConfiguration config;
    private UInt32 inSession;
    private UInt32 outSession;
    private Boolean fd;
    /// <summary>
    /// Cleared by Shutdown to end the read task.
    /// </summary>
    private volatile Boolean running;
    private Task readTask;

    internal CANRxReader(AutoResetEvent receiveEvent) : base("nixnet") {
        rxEvent = receiveEvent;
        createSession = createDelegate<CreateSessionDelegate>("nxCreateSession");
        setProperty = createDelegate<SetPropertyDelegate>("nxSetProperty");
        readFrame = createDelegate<ReadFrameDelegate>("nxReadFrame");
        writeFrame = createDelegate<WriteFrameDelegate>("nxWriteFrame");
        clear = createDelegate<ClearDelegate>("nxClear");
    }

    /// <summary>
    /// Closes any open sessions, then opens the interface of the configured channel at its bit
    /// rates (CAN FD with bit rate switch when a data rate is set) and starts reading. False when
    /// the library refuses any step; the sessions opened so far are closed again.
    /// </summary>
    internal Boolean Initialize(CANConfiguration cfg) {
        Shutdown();
        config = cfg;
        fd = cfg.BaudrateFD != CANFDBaudrate.NotUsed;
        String intf = "CAN" + (cfg.Channel + 1);
        Boolean ok = createSession(":memory:", String.Empty, String.Empty, intf, MODE_FRAME_IN_STREAM, out inSession) >= 0
            && createSession(":memory:", String.Empty, String.Empty, intf, MODE_FRAME_OUT_STREAM, out outSession) >= 0;
        if(ok && cfg.Baudrate > CANBaudrate.NotSet) {
            UInt64 rate = (UInt64)cfg.Baudrate;
            ok = setProperty(inSession, PROP_INTF_BAUD_RATE64, sizeof(UInt64), ref rate) >= 0;
        }
        if(ok && fd) {
            // The 32-bit I/O mode is passed in the low half of a 64-bit value (little-endian).
            UInt64 ioMode = CAN_IO_MODE_CAN_FD_BRS, rate = (UInt64)cfg.BaudrateFD;
            ok = setProperty(inSession, PROP_INTF_CAN_IO_MODE, sizeof(UInt32), ref ioMode) >= 0
                && setProperty(inSession, PROP_INTF_CAN_FD_BAUD_RATE64, sizeof(UInt64), ref rate) >= 0;
        }
        if(!ok) {
            Shutdown();
            return false;
        }
        running = true;
        readTask = Task.Factory.StartNew(ReadWorker, TaskCreationOptions.LongRunning);
        return true;
    }

    /// <summary>
    /// Ends the read task, closes both sessions and drops the frames not read.
    /// </summary>
    internal void Shutdown() {
        running = false;
        readTask?.Wait();
        readTask = null;
        if(inSession != 0)
            clear(inSession);
        if(outSession != 0)
            clear(outSession);
        inSession = outSession = 0;
        lock(rxQueue)
            rxQueue.Clear();
    }

    /// <summary>
    /// Sends one frame; bit 31 of canID marks an extended id. On a CAN FD interface a frame of type
    /// FD goes out as CAN FD (with bit rate switch when BRS is set), any other as CAN 2.0.
    /// Returns the data length sent, 0 on failure.
    /// </summary>
    internal int Transmit(UInt32 canID, Byte[] data, FrameType type) {
        if(outSession == 0)
            return 0;
        Byte frameType = TYPE_CAN_DATA;
        if(fd)
            frameType = (type & FrameType.FD) == 0 ? TYPE_CAN20_DATA : (type & FrameType.BRS) != 0 ? TYPE_CANFDBRS_DATA : TYPE_CANFD_DATA;
        Byte[] frame = new Byte[FRAME_HEADER + Math.Max(8, (data.Length + 7) & ~7)];
        UInt32 id = (canID & EXT_BIT) != 0 ? (canID & 0x1FFFFFFF) | ID_CAN_IS_EXTENDED : canID & 0x7FF;
        Buffer.BlockCopy(BitConverter.GetBytes(id), 0, frame, 8, 4);
        frame[12] = frameType;
        frame[15] = (Byte)data.Length;
        Buffer.BlockCopy(data, 0, frame, FRAME_HEADER, data.Length);
        return writeFrame(outSession, frame, (UInt32)frame.Length, 0.1) >= 0 ? data.Length : 0;
    }

    /// <summary>
    /// Takes the oldest received frame.
    /// </summary>
    internal Boolean TryRead(out CANFrame frame) {
        lock(rxQueue)
            frame = rxQueue.Count > 0 ? rxQueue.Dequeue() : null;
        return frame != null;
    }

    public override void Dispose() {
        // The sessions are closed while the library is still loaded.
        Shutdown();
        base.Dispose();
    }

    /// <summary>
    /// Reads what the input session holds without waiting and queues its data frames; the event is
    /// signalled once per read that queued any. An extended id gets bit 31.
    /// </summary>
    private void ReadWorker() {
        Byte[] buffer = new Byte[0x10000];
        while(running) {
            if(readFrame(inSession, buffer, (UInt32)buffer.Length, 0, out UInt32 length) < 0 || length == 0) {
                Thread.Sleep(POLL_MS);
                continue;
            }
            int received = 0;
            for(int pos = 0; pos + FRAME_HEADER <= length;) {
                UInt32 id = BitConverter.ToUInt32(buffer, pos + 8);
                Byte frameType = buffer[pos + 12];
                Byte len = buffer[pos + 15];
                int payload = pos + FRAME_HEADER;
                pos = payload + Math.Max(8, (len + 7) & ~7);
                if(frameType != TYPE_CAN_DATA && frameType != TYPE_CAN20_DATA && frameType != TYPE_CANFD_DATA && frameType != TYPE_CANFDBRS_DATA)
                    continue;
                if((id & ID_CAN_IS_EXTENDED) != 0)
                    id = (id & 0x1FFFFFFF) | EXT_BIT;
                FrameType type = frameType == TYPE_CANFDBRS_DATA ? FrameType.FD | FrameType.BRS : frameType == TYPE_CANFD_DATA ? FrameType.FD : FrameType.CAN20B;
                Byte[] data = new Byte[len];
                Buffer.BlockCopy(buffer, payload, data, 0, Math.Min(len, buffer.Length - payload));
                lock(rxQueue)
                    rxQueue.Enqueue(new CANFrame(ref config.BusId, id, data, false, type));
                received++;
            }
            if(received > 0)
                rxEvent.Set();
        }
    }

    private delegate Int32 CreateSessionDelegate(String databaseName, String clusterName, String list, String intf, UInt32 mode, out UInt32 session);
    private delegate Int32 SetPropertyDelegate(UInt32 session, UInt32 propertyId, UInt32 propertySize, ref UInt64 value);
    private delegate Int32 ReadFrameDelegate(UInt32 session, Byte[] buffer, UInt32 size, Double timeout, out UInt32 bytesReturned);
    private delegate Int32 WriteFrameDelegate(UInt32 session, Byte[] buffer, UInt32 size, Double timeout);
    private delegate Int32 ClearDelegate(UInt32 session);
}
