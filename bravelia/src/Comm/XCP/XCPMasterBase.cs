using System;
using System.Collections.Generic;
using System.Threading;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.Logging;

namespace bravelia.Comm.XCP
{
    public sealed class XCPEventArgs : EventArgs
    {
        public readonly EventBase ReceivedEvent;
        /// <summary>
        /// The whole event packet.
        /// </summary>
        public readonly byte[] Data;

        public XCPEventArgs(EventBase receivedEvent, byte[] data)
        {
            ReceivedEvent = receivedEvent;
            Data = data;
        }
    }

    public sealed class XCPServiceRequestArgs : EventArgs
    {
        public readonly RespService ReceivedServiceRequest;
        /// <summary>
        /// The whole service request packet (a text follows the code for DISPLAY_TEXT_REQUEST).
        /// </summary>
        public readonly byte[] Data;

        public XCPServiceRequestArgs(RespService receivedServiceRequest, byte[] data)
        {
            ReceivedServiceRequest = receivedServiceRequest;
            Data = data;
        }
    }

    public sealed class XCPErrorArgs : EventArgs
    {
        public readonly CmdResult ErrorCode;

        public XCPErrorArgs(CmdResult errorCode)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// How a data file is programmed: clear mode, verification mode with its type and value.
    /// </summary>
    public sealed class XCPPrgParams
    {
        public readonly ProgramClearMode ClearMode;
        public readonly ProgramVerifyMode VerifyMode;
        public readonly ushort VerificationType;
        public readonly uint VerificationValue;
        /// <summary>
        /// The data file whose CODE and DATA segments are programmed.
        /// </summary>
        public readonly IDataFile DataFile;

        public XCPPrgParams(ProgramClearMode clearMode, ProgramVerifyMode verifyMode, ushort verificationType, uint verificationValue, IDataFile dataFile)
        {
            ClearMode = clearMode;
            VerifyMode = verifyMode;
            VerificationType = verificationType;
            VerificationValue = verificationValue;
            DataFile = dataFile;
        }
    }

    /// <summary>
    /// The transport independent part of an XCP master: the request/response engine with its
    /// timeouts, the handling of events, service requests and errors, the standard, paging,
    /// memory and programming commands, and the decoding of the DTOs into the DAQ lists.
    /// A transport sends a packet with sendPacket and hands each received packet to
    /// onPacketReceived.
    /// </summary>
    public abstract partial class XCPMasterBase : CommMaster
    {
        static readonly ILog log = LogManager.GetLogger(typeof(XCPMasterBase));

        /// <summary>
        /// Timeouts T1..T7 in ms (T1 standard, T3 PROGRAM_START, T4 PROGRAM_CLEAR, T5 PROGRAM,
        /// T6 CONNECT user defined, T7 wait after EV_CMD_PENDING / ERR_CMD_BUSY).
        /// </summary>
        protected readonly int[] mTimings = { 1000, 1000, 1000, 1000, 1000, 1000, 1000 };

        protected byte mMaxCTO = 8;
        protected ushort mMaxDTO = 8;
        /// <summary>
        /// Address granularity in bytes (1, 2 or 4).
        /// </summary>
        protected int mAG = 1;
        /// <summary>
        /// True when the slave's byte order differs from this machine's.
        /// </summary>
        protected bool mSwap;
        protected byte mMaxBS = 1;
        protected byte mMinST;
        protected bool mMasterBlockMode;
        protected bool mSlaveBlockMode;

        readonly object mCmdLock = new object();
        readonly Queue<byte[]> mResponses = new Queue<byte[]>();
        readonly AutoResetEvent mResponseSignal = new AutoResetEvent(false);
        volatile bool mConnected;
        ushort mCtr;

        protected EventHandler mOnStateChanged;
        protected EventHandler<XCPEventArgs> mOnEvent;
        protected EventHandler<XCPServiceRequestArgs> mOnServiceRequest;
        protected EventHandler<XCPErrorArgs> mOnError;

        public RespConnect ConnectResponse { get; protected set; }
        public RespGetStatus StatusResponse { get; protected set; }
        public RespGetCommModeInfo CommModeInfoResponse { get; protected set; }
        public RespGetPAGProcessorInfo PAGProcInfo { get; protected set; }
        public RespGetDAQProcessorInfo DAQProcInfo { get; protected set; }
        public RespGetDAQResolutionInfo DAQResolutionInfo { get; protected set; }
        /// <summary>
        /// The slave's DAQ clock as last read.
        /// </summary>
        public uint DAQClock { get; protected set; }
        public DateTime LastStateChange { get; private set; } = DateTime.Now;
        public CmdResult LastErrorEnum { get; protected set; } = CmdResult.OK;
        /// <summary>
        /// Seed and key library used to unlock protected resources.
        /// </summary>
        public NativeSKDLL SeedAndKeyDLL { get; set; }

        public long FramesSent;
        public long FramesReceived;
        public long EventsReceived;
        public long ServicesReceived;
        public long ErrorsReceived;

        public override bool Connected => mConnected;

        public BYTEORDER_TYPE ByteOrder => (ConnectResponse != null && (ConnectResponse.CommModeBasic & CommModeBasic.BYTE_ORDER) != 0) ? BYTEORDER_TYPE.MSB_FIRST : BYTEORDER_TYPE.MSB_LAST;

        public string StrAddressGranularity => mAG == 4 ? "DWORD" : mAG == 2 ? "WORD" : "BYTE";

        /// <summary>
        /// Protocol and transport layer version from the CONNECT response.
        /// </summary>
        public string Version => ConnectResponse == null ? string.Empty : string.Format("{0}.{1}", ConnectResponse.ProtocolLayerVersion, ConnectResponse.TransportLayerVersion);

        /// <summary>
        /// Padding bytes between a packet's header and its data for the address granularity ag
        /// (alignment of the data to the granularity).
        /// </summary>
        public static int getPaddingSize(int ag)
        {
            return ag > 1 ? ag - 1 : 0;
        }

        /// <summary>
        /// Sends one packet (command code first) with the transport header and counter ctr.
        /// </summary>
        protected abstract bool sendPacket(byte[] packet, ushort ctr);

        protected virtual void setConnected(bool connected)
        {
            if (mConnected == connected)
                return;
            mConnected = connected;
            LastStateChange = DateTime.Now;
            mOnStateChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Request engine

        /// <summary>
        /// Sends cmd and waits for its RES or ERR. A timeout is followed by SYNCH and one repeat of
        /// the command; EV_CMD_PENDING restarts the wait with T7. Returns OK, the ERR code or
        /// ERR_TIMEOUT, which is also kept in LastErrorEnum.
        /// </summary>
        protected CmdResult request(byte[] cmd, out byte[] response, int timeoutIndex = 0)
        {
            lock (mCmdLock)
            {
                var code = (CommandCode)cmd[0];
                for (int attempt = 0; ; attempt++)
                {
                    var res = transfer(cmd, out response, mTimings[timeoutIndex]);
                    if (res == CmdResult.ERR_CMD_BUSY && attempt < 2)
                    {
                        Thread.Sleep(mTimings[6]);
                        continue;
                    }
                    if (res != CmdResult.ERR_TIMEOUT || attempt > 0 || code == CommandCode.CONNECT || code == CommandCode.SYNCH)
                        return setResult(res);
                    if (log.IsDebugEnabled) log.DebugFormat("{0}: timeout, SYNCH and repeat", code);
                    transfer(new byte[] { (byte)CommandCode.SYNCH }, out _, mTimings[0]);
                }
            }
        }

        /// <summary>
        /// Sends a packet that gets no response of its own (DOWNLOAD_NEXT in master block mode).
        /// </summary>
        protected bool send(byte[] cmd)
        {
            lock (mResponses)
                mResponses.Clear();
            mResponseSignal.Reset();
            countBytes(cmd.Length);
            Interlocked.Increment(ref FramesSent);
            return sendPacket(cmd, mCtr++);
        }

        CmdResult transfer(byte[] cmd, out byte[] response, int timeout)
        {
            response = null;
            if (!send(cmd))
                return CmdResult.ERR_TIMEOUT;
            return receive(out response, timeout);
        }

        /// <summary>
        /// Waits up to timeout ms for the next RES or ERR (further responses of a block upload).
        /// </summary>
        protected CmdResult receive(out byte[] response, int timeout)
        {
            while (true)
            {
                lock (mResponses)
                {
                    if (mResponses.Count > 0)
                    {
                        response = mResponses.Dequeue();
                        if (response[0] == (byte)PIDSlaveMaster.RES)
                            return CmdResult.OK;
                        return response.Length > 1 ? (CmdResult)response[1] : CmdResult.ERR_GENERIC;
                    }
                }
                // A signal without a response is EV_CMD_PENDING: the wait starts again with T7.
                if (!mResponseSignal.WaitOne(timeout))
                {
                    response = null;
                    return CmdResult.ERR_TIMEOUT;
                }
                lock (mResponses)
                {
                    if (mResponses.Count == 0)
                        timeout = mTimings[6];
                }
            }
        }

        CmdResult setResult(CmdResult res)
        {
            if (res != CmdResult.OK)
                LastErrorEnum = res;
            return res;
        }

        public override void resetLastError()
        {
            LastErrorEnum = CmdResult.OK;
        }

        /// <summary>
        /// Takes one packet from the transport (transport header removed).
        /// </summary>
        protected void onPacketReceived(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;
            Interlocked.Increment(ref FramesReceived);
            countBytes(data.Length);
            switch ((PIDSlaveMaster)data[0])
            {
                case PIDSlaveMaster.ERR:
                    Interlocked.Increment(ref ErrorsReceived);
                    if (data.Length > 1)
                        mOnError?.Invoke(this, new XCPErrorArgs((CmdResult)data[1]));
                    lock (mResponses)
                        mResponses.Enqueue(data);
                    mResponseSignal.Set();
                    break;
                case PIDSlaveMaster.RES:
                    lock (mResponses)
                        mResponses.Enqueue(data);
                    mResponseSignal.Set();
                    break;
                case PIDSlaveMaster.EV:
                    Interlocked.Increment(ref EventsReceived);
                    if (data.Length < 2)
                        break;
                    var evt = new EventBase((EventCodes)data[1]);
                    switch (evt.EventCode)
                    {
                        case EventCodes.PENDING:
                            mResponseSignal.Set();
                            break;
                        case EventCodes.SESSION_TERMINATED:
                        case EventCodes.INTERNAL_DISCONNECT:
                            setConnected(false);
                            break;
                    }
                    mOnEvent?.Invoke(this, new XCPEventArgs(evt, data));
                    break;
                case PIDSlaveMaster.SERV:
                    Interlocked.Increment(ref ServicesReceived);
                    if (data.Length > 1)
                        mOnServiceRequest?.Invoke(this, new XCPServiceRequestArgs(new RespService((ServiceRequestCode)data[1]), data));
                    break;
                default:
                    onDTO(data);
                    break;
            }
        }

        #endregion

        #region Helpers

        protected ushort toSlave(ushort value) => mSwap ? Extensions.changeEndianess(value) : value;
        protected uint toSlave(uint value) => mSwap ? Extensions.changeEndianess(value) : value;

        /// <summary>
        /// Marshals a command, swapped to the slave's byte order, and appends data.
        /// </summary>
        protected byte[] build<T>(T cmd, byte[] data = null) where T : CmdBase
        {
            if (mSwap)
                cmd.changeEndianness();
            return Extensions.convertToByte(cmd, data);
        }

        /// <summary>
        /// Reads a response of type T, swapped to this machine's byte order.
        /// </summary>
        protected T read<T>(byte[] response) where T : RespBase
        {
            var buffer = response;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            if (buffer.Length < size)
            {
                buffer = new byte[size];
                Buffer.BlockCopy(response, 0, buffer, 0, response.Length);
            }
            Extensions.convertToReference(buffer, out T res);
            if (mSwap)
                res.changeEndianness();
            return res;
        }

        #endregion
    }
}
