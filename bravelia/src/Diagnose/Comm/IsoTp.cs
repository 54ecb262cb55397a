using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bravelia.Comm.CAN;
using bravelia.Helpers;
using bravelia.Logging;

namespace bravelia.Diagnose.Comm
{
    /// <summary>
    /// Result of a transport request.
    /// </summary>
    public enum MsgState
    {
        Success,
        /// <summary>
        /// No answer (flow control, consecutive frame or response) in time.
        /// </summary>
        Timeout,
        /// <summary>
        /// The driver refused the frame or the connection is gone.
        /// </summary>
        SendError,
        /// <summary>
        /// A consecutive frame came with the wrong sequence number.
        /// </summary>
        WrongSequence,
        /// <summary>
        /// The receiver answered flow control with overflow, or the message is too long.
        /// </summary>
        Overflow,
        /// <summary>
        /// The answer did not fit the request.
        /// </summary>
        InvalidResponse,
    }

    /// <summary>
    /// ISO-TP protocol control information: the high nibble of a frame's first byte.
    /// </summary>
    public enum FrameType : byte
    {
        SingleFrame = 0x00,
        FirstFrame = 0x10,
        ConsecutiveFrame = 0x20,
        FlowControl = 0x30,
    }

    /// <summary>
    /// ISO 15765-2 transport over CAN: a message goes in a single frame or in a first frame and
    /// consecutive frames paced by the receiver's flow control (block size, STmin). Classic CAN
    /// carries 8 bytes a frame, CAN FD 64. Received frames are handed in through onReceived (the
    /// owner registers for RspId); messages are sent on CmdId.
    /// </summary>
    public sealed class IsoTp
    {
        /// <summary>
        /// N_Bs and N_Cr: the wait for a flow control and for the next consecutive frame (ms).
        /// </summary>
        public static int FrameTimeout = 1000;

        public uint CmdId;
        public uint RspId;
        public bool CANFD;
        /// <summary>
        /// Wait for the start of a response (ms).
        /// </summary>
        public uint P2Client;
        public uint P3Client;
        public bool UseFillByte;
        public byte FillByte;
        /// <summary>
        /// Block size and STmin this side asks for in its own flow control.
        /// </summary>
        public byte BlockSize;
        public byte STmin;

        private static readonly ILog log = LogManager.GetLogger(typeof(IsoTp));
        private readonly object mLock = new object();
        /// <summary>
        /// The provider flow control goes out on; sendRequest sets it.
        /// </summary>
        public ICANProvider Provider;
        // Flow control received while sending
        private byte mFlowStatus, mFlowBlockSize, mFlowSTmin;
        private bool mFlowReceived;
        // Message being received
        private readonly List<byte> mRxBuffer = new List<byte>();
        private int mRxLength, mRxSequence, mRxBlockCount;
        private bool mRxActive;
        private MsgState mRxError = MsgState.Success;
        private readonly Queue<byte[]> mMessages = new Queue<byte[]>();

        public IsoTp(uint cmdId, uint rspId, bool canFD, uint p2Client, uint p3Client, bool useFillByte, byte fillByte)
        {
            CmdId = cmdId;
            RspId = rspId;
            CANFD = canFD;
            P2Client = p2Client;
            P3Client = p3Client;
            UseFillByte = useFillByte;
            FillByte = fillByte;
        }

        /// <summary>
        /// The bytes a frame carries: 8 on classic CAN, 64 on CAN FD.
        /// </summary>
        private int FrameLength { get { return CANFD ? 64 : 8; } }

        /// <summary>
        /// Sends data as one message. With response given and noResponse false, it then waits P2
        /// for the answer and puts it into response (earlier unread answers are dropped first).
        /// </summary>
        public MsgState sendRequest(ICANProvider provider, IList<byte> data, List<byte> response, bool noResponse)
        {
            Provider = provider;
            if (response != null && !noResponse)
                lock (mLock)
                    mMessages.Clear();
            MsgState state = send(provider, data);
            if (state != MsgState.Success || noResponse || response == null)
                return state;
            return receive(response, (int)P2Client);
        }

        /// <summary>
        /// Waits up to timeout ms for the next whole message (a started one may take longer, frame
        /// by frame).
        /// </summary>
        public MsgState receive(List<byte> response, int timeout)
        {
            int end = Environment.TickCount + timeout;
            lock (mLock)
            {
                while (true)
                {
                    if (mMessages.Count > 0)
                    {
                        response.Clear();
                        response.AddRange(mMessages.Dequeue());
                        return MsgState.Success;
                    }
                    if (mRxError != MsgState.Success)
                    {
                        MsgState error = mRxError;
                        mRxError = MsgState.Success;
                        return error;
                    }
                    // While a message comes in frame by frame, each frame restarts the wait.
                    int wait = mRxActive ? FrameTimeout : end - Environment.TickCount;
                    if (wait <= 0 || !Monitor.Wait(mLock, wait))
                    {
                        if (mMessages.Count > 0)
                            continue;
                        mRxActive = false;
                        return MsgState.Timeout;
                    }
                }
            }
        }

        private MsgState send(ICANProvider provider, IList<byte> data)
        {
            int frameLength = FrameLength;
            if (data.Count <= (CANFD ? frameLength - 2 : 7))
            {
                // Single frame; above 7 bytes (CAN FD) the length moves to the second byte.
                List<byte> sf = new List<byte>();
                if (data.Count <= 7)
                    sf.Add((byte)data.Count);
                else
                {
                    sf.Add(0);
                    sf.Add((byte)data.Count);
                }
                sf.AddRange(data);
                return sendFrame(provider, sf.ToArray());
            }
            // First frame: 12-bit length, or 0 and a 32-bit length above 4095 bytes.
            List<byte> ff = new List<byte>();
            if (data.Count <= 0xFFF)
            {
                ff.Add((byte)((byte)FrameType.FirstFrame | (data.Count >> 8)));
                ff.Add((byte)data.Count);
            }
            else
            {
                ff.Add((byte)FrameType.FirstFrame);
                ff.Add(0);
                ff.AddRange(((long)data.Count).numToArray(4));
            }
            int offset = frameLength - ff.Count;
            ff.AddRange(data.Take(offset));
            lock (mLock)
                mFlowReceived = false;
            MsgState state = sendFrame(provider, ff.ToArray());
            byte sequence = 1;
            while (state == MsgState.Success && offset < data.Count)
            {
                state = waitFlowControl();
                if (state != MsgState.Success)
                    break;
                int blockSize = mFlowBlockSize;
                int stMin = mFlowSTmin;
                for (int block = 0; offset < data.Count && (blockSize == 0 || block < blockSize); ++block)
                {
                    if (offset > frameLength && stMin > 0)
                    {
                        // 0x01..0x7F ms; 0xF1..0xF9 are 100..900 µs; other values mean 127 ms.
                        if (stMin <= 0x7F)
                            Thread.Sleep(stMin);
                        else if (stMin >= 0xF1 && stMin <= 0xF9)
                            TimeBase.BlockForMicroSecs((stMin - 0xF0) * 100, null);
                        else
                            Thread.Sleep(0x7F);
                    }
                    List<byte> cf = new List<byte> { (byte)((byte)FrameType.ConsecutiveFrame | (sequence++ & 0x0F)) };
                    int count = Math.Min(frameLength - 1, data.Count - offset);
                    cf.AddRange(data.Skip(offset).Take(count));
                    offset += count;
                    state = sendFrame(provider, cf.ToArray());
                    if (state != MsgState.Success)
                        break;
                }
            }
            return state;
        }

        /// <summary>
        /// Waits for a flow control that lets the sender go on; WAIT restarts the wait.
        /// </summary>
        private MsgState waitFlowControl()
        {
            lock (mLock)
            {
                while (true)
                {
                    if (!mFlowReceived && !Monitor.Wait(mLock, FrameTimeout))
                        return MsgState.Timeout;
                    if (!mFlowReceived)
                        continue;
                    mFlowReceived = false;
                    switch (mFlowStatus)
                    {
                        case 0:
                            return MsgState.Success;
                        case 1:
                            continue;
                        default:
                            return MsgState.Overflow;
                    }
                }
            }
        }

        private MsgState sendFrame(ICANProvider provider, byte[] data)
        {
            if (provider == null)
                return MsgState.SendError;
            // Classic CAN frames are padded to 8 bytes with the filler byte when asked; CAN FD
            // frames are always padded to the next valid length.
            int maxDLC = UseFillByte && !CANFD ? 8 : 0;
            return provider.sendMsg(CmdId, data, !CANFD, maxDLC, FillByte) > 0 ? MsgState.Success : MsgState.SendError;
        }

        /// <summary>
        /// Takes a frame received on RspId: flow control paces a message being sent, the other
        /// frames build the message being received.
        /// </summary>
        public void onReceived(CANFrame frame)
        {
            byte[] data = frame.Data;
            if (data.Length == 0)
                return;
            byte[] flowControl = null;
            lock (mLock)
            {
                switch ((FrameType)(data[0] & 0xF0))
                {
                    case FrameType.SingleFrame:
                        {
                            int length = data[0] & 0x0F;
                            int offset = 1;
                            if (length == 0 && data.Length > 8)
                                length = data[offset++];
                            mRxActive = false;
                            if (length == 0 || length > data.Length - offset)
                                return;
                            mMessages.Enqueue(data.Skip(offset).Take(length).ToArray());
                            break;
                        }
                    case FrameType.FirstFrame:
                        {
                            if (data.Length < 2)
                                return;
                            int offset = 2;
                            mRxLength = ((data[0] & 0x0F) << 8) + data[1];
                            if (mRxLength == 0 && data.Length >= 6)
                                mRxLength = (int)((IList<byte>)data).arrayToNum(ref offset, 4);
                            mRxBuffer.Clear();
                            mRxBuffer.AddRange(data.Skip(offset).Take(mRxLength));
                            mRxSequence = 1;
                            mRxBlockCount = 0;
                            mRxActive = true;
                            flowControl = new byte[] { (byte)FrameType.FlowControl, BlockSize, STmin };
                            break;
                        }
                    case FrameType.ConsecutiveFrame:
                        {
                            if (!mRxActive)
                                return;
                            if ((data[0] & 0x0F) != (mRxSequence & 0x0F))
                            {
                                mRxActive = false;
                                mRxError = MsgState.WrongSequence;
                                break;
                            }
                            ++mRxSequence;
                            mRxBuffer.AddRange(data.Skip(1).Take(mRxLength - mRxBuffer.Count));
                            if (mRxBuffer.Count >= mRxLength)
                            {
                                mRxActive = false;
                                mMessages.Enqueue(mRxBuffer.ToArray());
                            }
                            else if (BlockSize > 0 && ++mRxBlockCount >= BlockSize)
                            {
                                mRxBlockCount = 0;
                                flowControl = new byte[] { (byte)FrameType.FlowControl, BlockSize, STmin };
                            }
                            break;
                        }
                    case FrameType.FlowControl:
                        if (data.Length < 3)
                            return;
                        mFlowStatus = (byte)(data[0] & 0x0F);
                        mFlowBlockSize = data[1];
                        mFlowSTmin = data[2];
                        mFlowReceived = true;
                        break;
                    default:
                        return;
                }
                Monitor.PulseAll(mLock);
            }
            if (flowControl != null && sendFrame(Provider, flowControl) != MsgState.Success && log.IsWarnEnabled)
                log.Warn("ISO-TP flow control not sent");
        }
    }
}
