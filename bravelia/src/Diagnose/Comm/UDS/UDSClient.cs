using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bravelia.ASAP2;
using bravelia.Comm.CAN;
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Diagnose.ODX;
using bravelia.Helpers;
using bravelia.Logging;

namespace bravelia.Diagnose.Comm.UDS
{
    /// <summary>
    /// UDS client (ISO 14229-1) over ISO-TP on CAN or over DoIP. Each request waits P2 for its
    /// answer, and P2* again after each "response pending" (0x78). A background thread reads the
    /// registered identifiers cyclically.
    /// </summary>
    public sealed class UDSClient : IDisposable
    {
        /// <summary>
        /// The wait after a response pending (ms).
        /// </summary>
        public static int P2StarClient = 5000;

        /// <summary>
        /// The last answer to a cyclically read identifier.
        /// </summary>
        public sealed class IdentifierRequest
        {
            public readonly IdentifierRecord Record;
            public readonly int Cycle;
            public byte[] LastResponse;
            /// <summary>
            /// Environment.TickCount of LastResponse.
            /// </summary>
            public int LastUpdate;
            internal int NextRead;

            internal IdentifierRequest(IdentifierRecord record, int cycle)
            {
                Record = record;
                Cycle = cycle;
            }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(UDSClient));
        private readonly ICANProvider mProvider;
        private readonly IsoTp mIsoTp;
        private readonly DoIPClient mDoIP;
        private readonly ushort mTarget;
        private readonly object mLock = new object();
        private readonly Dictionary<ushort, IdentifierRequest> mIdentifiers = new Dictionary<ushort, IdentifierRequest>();
        private readonly Thread mThread;
        private readonly ManualResetEvent mStop = new ManualResetEvent(false);
        private byte mLastErrorCode;
        private uint mP2Client;

        /// <summary>
        /// Texts of the negative response codes; the enum names when none are given.
        /// </summary>
        public readonly IDictionary<byte, string> NegativeResponseCodes;
        /// <summary>
        /// Tester present asks for no response (suppress bit).
        /// </summary>
        public bool NoResponseTesterPresent;
        public byte CurrentDiagSession = (byte)DiagnosticSessionType.DiagnosticDefaultSession;
        /// <summary>
        /// Block length of ReadMemoryByAddress uploads (bytes).
        /// </summary>
        public int DefaultReadBlockLength = 0x100;
        /// <summary>
        /// TransferData (after RequestUpload) or ReadMemoryByAddress.
        /// </summary>
        public SID UploadService = SID.TransferData;

        private UDSClient(IDictionary<byte, string> negativeResponseCodes)
        {
            NegativeResponseCodes = negativeResponseCodes ?? Enum.GetValues(typeof(NegRespCode)).Cast<NegRespCode>().ToDictionary(c => (byte)c, c => c.ToString());
            mThread = new Thread(cycle) { IsBackground = true, Name = "UDS" };
        }

        /// <summary>
        /// A client on CAN: requests on reqId, responses on respId (bit 31: 29-bit IDs).
        /// </summary>
        public UDSClient(ICANProvider provider, uint reqId, uint respId, bool canFD, uint p2Client, uint p3Client, bool useFillByte, byte fillByte, IDictionary<byte, string> negativeResponseCodes)
            : this(negativeResponseCodes)
        {
            mProvider = provider;
            mIsoTp = new IsoTp(reqId, respId, canFD, p2Client, p3Client, useFillByte, fillByte) { Provider = provider };
            mP2Client = p2Client;
            provider.registerClient(respId, onFrame);
            mThread.Start();
        }

        /// <summary>
        /// A client on a DoIP connection (routing activated) to the target address.
        /// </summary>
        public UDSClient(DoIPClient client, uint target, int p2Client, IDictionary<byte, string> negativeResponseCodes)
            : this(negativeResponseCodes)
        {
            mDoIP = client;
            mTarget = (ushort)target;
            mP2Client = (uint)p2Client;
            mThread.Start();
        }

        private void onFrame(object sender, CANEventArgs e)
        {
            mIsoTp.onReceived(e.Frame);
        }

        #region transport parameters
        public uint CmdId
        {
            get { return mIsoTp != null ? mIsoTp.CmdId : mTarget; }
            set { if (mIsoTp != null) mIsoTp.CmdId = value; }
        }

        /// <summary>
        /// Changing the response ID registers the client for the new one.
        /// </summary>
        public uint RspId
        {
            get { return mIsoTp != null ? mIsoTp.RspId : (mDoIP?.SrcAdr ?? 0); }
            set
            {
                if (mIsoTp == null || mIsoTp.RspId == value)
                    return;
                mProvider.unregisterClient(onFrame);
                mIsoTp.RspId = value;
                mProvider.registerClient(value, onFrame);
            }
        }

        public bool UseFillByte
        {
            get { return mIsoTp != null && mIsoTp.UseFillByte; }
            set { if (mIsoTp != null) mIsoTp.UseFillByte = value; }
        }

        public byte FillByte
        {
            get { return mIsoTp?.FillByte ?? 0; }
            set { if (mIsoTp != null) mIsoTp.FillByte = value; }
        }

        public uint P2Client
        {
            get { return mP2Client; }
            set
            {
                mP2Client = value;
                if (mIsoTp != null)
                    mIsoTp.P2Client = value;
            }
        }

        public uint P3Client
        {
            get { return mIsoTp?.P3Client ?? 0; }
            set { if (mIsoTp != null) mIsoTp.P3Client = value; }
        }
        #endregion

        #region request engine
        /// <summary>
        /// Sends a request and, unless noResponse, waits for its final answer: P2 for the first,
        /// P2* after each response pending. A negative answer to the request's SID gives
        /// Success with ErrorCode set in resp; an answer to another SID is no answer.
        /// </summary>
        private MsgState request<T>(IList<byte> data, bool noResponse, out T resp) where T : RespBase, new()
        {
            resp = new T { Service = (SID)data[0] };
            var answer = new List<byte>();
            MsgState state;
            lock (mLock)
            {
                state = transmit(data, noResponse, answer);
                int timeout = (int)mP2Client;
                while (state == MsgState.Success && !noResponse)
                {
                    if (answer.Count >= 3 && answer[0] == (byte)SID.NegativeResponse && answer[1] == data[0])
                    {
                        if (answer[2] != (byte)NegRespCode.RequestCorrectlyReceived)
                        {
                            resp.ErrorCode = answer[2];
                            break;
                        }
                        timeout = P2StarClient;
                    }
                    else if (answer.Count > 0 && answer[0] == (data[0] | 0x40))
                    {
                        resp.Data = answer.Skip(1).ToArray();
                        break;
                    }
                    state = receive(answer, timeout);
                }
                if (noResponse && state == MsgState.Success && mIsoTp != null && mIsoTp.P3Client > 0)
                    Thread.Sleep((int)mIsoTp.P3Client);
                mLastErrorCode = resp.ErrorCode;
            }
            if (state != MsgState.Success && log.IsDebugEnabled)
                log.Debug(string.Format("{0} {1}: {2}", this, (SID)data[0], state));
            return state;
        }

        private MsgState transmit(IList<byte> data, bool noResponse, List<byte> answer)
        {
            UDSFrameQueue.Instance.add(new UDSFrame(data.ToArray(), true));
            if (mIsoTp != null)
            {
                MsgState state = mIsoTp.sendRequest(mProvider, data, answer, noResponse);
                return state == MsgState.Success && !noResponse ? logAnswer(answer) : state;
            }
            switch (mDoIP.sendDiagnosticMessage(mTarget, data.ToArray()))
            {
                case ResponseState.Ok:
                    return noResponse ? MsgState.Success : receive(answer, (int)mP2Client);
                case ResponseState.Timeout:
                    return MsgState.Timeout;
                default:
                    return MsgState.SendError;
            }
        }

        private MsgState receive(List<byte> answer, int timeout)
        {
            if (mIsoTp != null)
            {
                MsgState state = mIsoTp.receive(answer, timeout);
                return state == MsgState.Success ? logAnswer(answer) : state;
            }
            byte[] data;
            switch (mDoIP.receiveDiagnosticMessage(out data, timeout))
            {
                case ResponseState.Ok:
                    answer.Clear();
                    answer.AddRange(data);
                    return logAnswer(answer);
                case ResponseState.Timeout:
                    return MsgState.Timeout;
                default:
                    return MsgState.SendError;
            }
        }

        private static MsgState logAnswer(List<byte> answer)
        {
            UDSFrameQueue.Instance.add(new UDSFrame(answer.ToArray(), false));
            return MsgState.Success;
        }
        #endregion

        #region services
        /// <summary>
        /// The text of a negative response code, else its number.
        /// </summary>
        public string getNegResCode(byte code)
        {
            string text;
            return NegativeResponseCodes.TryGetValue(code, out text) ? text : "0x" + code.ToString("X2");
        }

        /// <summary>
        /// The outcome of the last request as a code: PositiveResponse, the negative response
        /// code, or GeneralReject when no answer came.
        /// </summary>
        public NegRespCode NRC(MsgState state)
        {
            return state != MsgState.Success ? NegRespCode.GeneralReject : (NegRespCode)mLastErrorCode;
        }

        private static byte subfunction(byte value, bool suppressResponse)
        {
            return (byte)(suppressResponse ? value | 0x80 : value);
        }

        /// <summary>
        /// Switches the session; wait false sends it with the suppress bit and waits for nothing.
        /// A positive answer sets CurrentDiagSession.
        /// </summary>
        public MsgState DiagnosticSessionControl(out RespSession resp, DiagnosticSessionType session, bool wait)
        {
            MsgState state = request(new byte[] { (byte)SID.DiagnosticSessionControl, subfunction((byte)session, !wait) }, !wait, out resp);
            if (state == MsgState.Success && resp.ErrorCode == 0)
            {
                CurrentDiagSession = (byte)session;
                if (resp.Data.Length > 0)
                    resp.SubFunction = resp.Data[0];
                // P2 in ms, P2* in units of 10 ms.
                if (resp.Data.Length >= 5)
                {
                    resp.P2Server = (uint)((resp.Data[1] << 8) | resp.Data[2]);
                    resp.P2StarServer = (uint)((resp.Data[3] << 8) | resp.Data[4]) * 10;
                }
            }
            return state;
        }

        /// <summary>
        /// Resets the ECU; after a positive answer the ECU is back in its default session.
        /// </summary>
        public MsgState EcuReset(out RespReset resp, ResetType type, bool wait)
        {
            MsgState state = request(new byte[] { (byte)SID.ECUReset, subfunction((byte)type, !wait) }, !wait, out resp);
            if (state == MsgState.Success && resp.ErrorCode == 0)
            {
                CurrentDiagSession = (byte)DiagnosticSessionType.DiagnosticDefaultSession;
                if (resp.Data.Length > 0)
                    resp.SubFunction = resp.Data[0];
                if (resp.Data.Length > 1)
                    resp.PowerDownTime = resp.Data[1];
            }
            return state;
        }

        /// <summary>
        /// Tester present; with NoResponseTesterPresent the ECU is asked not to answer.
        /// </summary>
        public MsgState TesterPresent(out RespSFBase resp, bool wait)
        {
            bool noResponse = NoResponseTesterPresent || !wait;
            return request(new byte[] { (byte)SID.TesterPresent, subfunction(0, noResponse) }, noResponse, out resp);
        }

        /// <summary>
        /// Reads DTCs: the count, the DTCs matching the status mask, or the supported DTCs.
        /// </summary>
        public MsgState ReadDTCInformationRecords(ref RespDTCRecords resp, ReportDTCType type, DTCStatusMaskType mask)
        {
            var data = new List<byte> { (byte)SID.ReadDTCInfo, (byte)type };
            if (type != ReportDTCType.reportSupportedDTC)
                data.Add((byte)mask);
            MsgState state = request(data, false, out resp);
            if (state != MsgState.Success || resp.ErrorCode != 0)
                return state;
            byte[] answer = resp.Data;
            if (answer.Length < 2 || answer[0] != (byte)type)
                return MsgState.InvalidResponse;
            resp.SubFunction = answer[0];
            resp.DTCStatusAvailabilityMask = (DTCStatusMaskType)answer[1];
            if (type == ReportDTCType.reportNumberOfDTCByStatusMask)
            {
                if (answer.Length >= 5)
                    resp.DTCCount = (answer[3] << 8) | answer[4];
                return state;
            }
            // Records of three DTC bytes and the status byte.
            for (int i = 2; i + 3 < answer.Length; i += 4)
                resp.DTCs.Add(new DTCAndStatusRecord { DTC = (uint)((answer[i] << 16) | (answer[i + 1] << 8) | answer[i + 2]), StatusOfDTC = (DTCStatusMaskType)answer[i + 3] });
            return state;
        }

        /// <summary>
        /// Clears the DTCs of a group (0xFFFFFF: all) or one DTC.
        /// </summary>
        public MsgState ClearDiagnosticInformation(out RespBase resp, uint group)
        {
            var data = new List<byte> { (byte)SID.ClearDiagnosticsInfo };
            data.AddRange(((long)group).numToArray(3));
            return request(data, false, out resp);
        }

        /// <summary>
        /// Requests the seed of an odd security level; a seed of zeros means the level is
        /// unlocked already.
        /// </summary>
        public MsgState SecurityAccessRequestSeed(out RespSecurityAccess resp, byte level, byte[] accessDataRecord)
        {
            var data = new List<byte> { (byte)SID.SecurityAccess, level };
            if (accessDataRecord != null)
                data.AddRange(accessDataRecord);
            MsgState state = request(data, false, out resp);
            if (state == MsgState.Success && resp.ErrorCode == 0 && resp.Data.Length > 0)
            {
                resp.SubFunction = resp.Data[0];
                resp.SecuritySeed = resp.Data.Skip(1).ToArray();
            }
            return state;
        }

        /// <summary>
        /// Sends the key for the level below (the even subfunction); resp is replaced by the
        /// answer.
        /// </summary>
        public MsgState SecurityAccessSendKey(ref RespSecurityAccess resp, byte level, byte[] key, bool wait)
        {
            var data = new List<byte> { (byte)SID.SecurityAccess, level };
            data.AddRange(key ?? new byte[0]);
            RespSecurityAccess answer;
            MsgState state = request(data, !wait, out answer);
            if (answer.Data.Length > 0)
                answer.SubFunction = answer.Data[0];
            resp = answer;
            return state;
        }

        /// <summary>
        /// Unlocks a security level: seed request, key from the seed and key library, key.
        /// Returns the negative response code, 0 on success; GeneralReject when no answer came or
        /// the library gave no key.
        /// </summary>
        public byte unlock(byte level, NativeSKDLL skDll, byte[] variant)
        {
            RespSecurityAccess resp;
            if (SecurityAccessRequestSeed(out resp, level, null) != MsgState.Success)
                return (byte)NegRespCode.GeneralReject;
            if (resp.ErrorCode != 0)
                return resp.ErrorCode;
            // An all-zero seed: the level is unlocked.
            if (resp.SecuritySeed.All(b => b == 0))
                return 0;
            byte[] key;
            if (skDll == null || skDll.ComputeKeyFromSeed(level, variant, resp.SecuritySeed, out key) != NativeSKDLL.VKeyGenResultEx.Ok)
                return (byte)NegRespCode.GeneralReject;
            if (SecurityAccessSendKey(ref resp, (byte)(level + 1), key, true) != MsgState.Success)
                return (byte)NegRespCode.GeneralReject;
            return resp.ErrorCode;
        }

        /// <summary>
        /// Switches into the extended session for memory access and returns the session the
        /// ECU is in.
        /// </summary>
        public DiagnosticSessionType openSession()
        {
            RespSession resp;
            DiagnosticSessionControl(out resp, DiagnosticSessionType.ExtendedDiagnosticSession, true);
            return (DiagnosticSessionType)CurrentDiagSession;
        }

        /// <summary>
        /// addressAndLengthFormatIdentifier and the fields: 4-byte address, 4-byte size.
        /// </summary>
        private static List<byte> addressAndLength(SID sid, bool withFormat, uint address, uint length)
        {
            var data = new List<byte> { (byte)sid };
            if (withFormat)
                data.Add(0x00);
            data.Add(0x44);
            data.AddRange(((long)address).numToArray(4));
            data.AddRange(((long)length).numToArray(4));
            return data;
        }

        /// <summary>
        /// The maxNumberOfBlockLength of a RequestDownload/RequestUpload answer (whole message,
        /// SID and counter included).
        /// </summary>
        private static uint maxBlockLength(RespBase resp)
        {
            if (resp.Data.Length < 1)
                return 0;
            int size = resp.Data[0] >> 4;
            if (size == 0 || resp.Data.Length < 1 + size)
                return 0;
            int offset = 1;
            return (uint)((IList<byte>)resp.Data).arrayToNum(ref offset, Math.Min(size, 4));
        }

        /// <summary>
        /// RequestDownload of a segment (data not compressed, not encrypted; compressed sets
        /// compression method 1).
        /// </summary>
        public MsgState requestDownload(MemorySegment segment, bool compressed)
        {
            var data = addressAndLength(SID.RequestDownload, true, segment.Address, (uint)segment.Size);
            data[1] = (byte)(compressed ? 0x10 : 0x00);
            RespBase resp;
            return request(data, false, out resp);
        }

        /// <summary>
        /// RequestUpload of a memory range; maxBlockLength is the longest TransferData answer the
        /// ECU sends. False on any failure.
        /// </summary>
        public bool requestUpload(uint address, uint length, out uint maxBlockLength)
        {
            maxBlockLength = 0;
            if (UploadService != SID.TransferData)
                return true;
            RespBase resp;
            if (request(addressAndLength(SID.RequestUpload, true, address, length), false, out resp) != MsgState.Success || resp.ErrorCode != 0)
                return false;
            maxBlockLength = UDSClient.maxBlockLength(resp);
            return true;
        }

        /// <summary>
        /// Writes a segment: TransferData blocks (after requestDownload) closed by
        /// RequestTransferExit, or WriteMemoryByAddress blocks. blockSize limits a block's data
        /// (bytes the segment holds no data for go as 0xFF); progress may cancel between blocks.
        /// </summary>
        public MsgState download(MemorySegment segment, int blockSize, SID service, EventHandler<ProgressArgs> progress)
        {
            if (blockSize <= 0)
                blockSize = 0xFF0;
            int size = segment.Size;
            byte counter = 1;
            MsgState state = MsgState.Success;
            RespBase resp = null;
            for (int offset = 0; offset < size; offset += blockSize)
            {
                int count = Math.Min(blockSize, size - offset);
                List<byte> data;
                if (service == SID.WriteMemoryByAddress)
                    data = addressAndLength(SID.WriteMemoryByAddress, false, segment.Address + (uint)offset, (uint)count);
                else
                    data = new List<byte> { (byte)SID.TransferData, counter++ };
                data.AddRange(segment.getDataBytes(segment.Address + (uint)offset, (uint)count));
                state = request(data, false, out resp);
                if (state != MsgState.Success || resp.ErrorCode != 0)
                    return state;
                var args = new ProgressArgs((int)((long)(offset + count) * 100 / size), offset + count);
                progress?.Invoke(this, args);
                if (args.Cancel)
                    break;
            }
            if (service == SID.TransferData)
                state = request(new byte[] { (byte)SID.RequestTransferExit }, false, out resp);
            return state;
        }

        /// <summary>
        /// Reads a memory range with UploadService: TransferData (after requestUpload) and
        /// RequestTransferExit, or ReadMemoryByAddress blocks of DefaultReadBlockLength. data
        /// holds what was read, also after a failure.
        /// </summary>
        public bool uploadMemory(uint address, uint length, out byte[] data, EventHandler<ProgressArgs> progress)
        {
            var read = new List<byte>();
            byte counter = 1;
            bool ok = true;
            RespBase resp;
            while (read.Count < length)
            {
                List<byte> req;
                if (UploadService == SID.ReadMemoryByAddress)
                    req = addressAndLength(SID.ReadMemoryByAddress, false, address + (uint)read.Count, (uint)Math.Min(DefaultReadBlockLength, length - read.Count));
                else
                    req = new List<byte> { (byte)SID.TransferData, counter++ };
                if (request(req, false, out resp) != MsgState.Success || resp.ErrorCode != 0)
                {
                    ok = false;
                    break;
                }
                // A TransferData answer starts with the block counter.
                var block = UploadService == SID.ReadMemoryByAddress ? resp.Data : resp.Data.Skip(1).ToArray();
                if (block.Length == 0)
                {
                    ok = false;
                    break;
                }
                read.AddRange(block.Take((int)(length - read.Count)));
                var args = new ProgressArgs((int)((long)read.Count * 100 / length), read.Count);
                progress?.Invoke(this, args);
                if (args.Cancel)
                {
                    ok = false;
                    break;
                }
            }
            if (UploadService == SID.TransferData)
                ok &= request(new byte[] { (byte)SID.RequestTransferExit }, false, out resp) == MsgState.Success && resp.ErrorCode == 0;
            data = read.ToArray();
            return ok;
        }
        #endregion

        #region cyclic identifiers
        /// <summary>
        /// Reads the identifier every cycle ms from now on.
        /// </summary>
        public void addIdentifier(IdentifierRecord record, int cycle)
        {
            lock (mIdentifiers)
                mIdentifiers[record.Identifier] = new IdentifierRequest(record, cycle) { NextRead = Environment.TickCount };
        }

        public void removeIdentifier(IdentifierRecord record)
        {
            lock (mIdentifiers)
                mIdentifiers.Remove(record.Identifier);
        }

        public void clearServices()
        {
            lock (mIdentifiers)
                mIdentifiers.Clear();
        }

        /// <summary>
        /// The cyclic read of an identifier, null if it is not read.
        /// </summary>
        public IdentifierRequest getResponse(ushort identifier)
        {
            IdentifierRequest request;
            lock (mIdentifiers)
                return mIdentifiers.TryGetValue(identifier, out request) ? request : null;
        }

        /// <summary>
        /// Reads the identifiers that are due.
        /// </summary>
        private void cycle()
        {
            while (!mStop.WaitOne(10))
            {
                IdentifierRequest[] due;
                int now = Environment.TickCount;
                lock (mIdentifiers)
                    due = mIdentifiers.Values.Where(r => now - r.NextRead >= 0).ToArray();
                foreach (var id in due)
                {
                    id.NextRead = now + id.Cycle;
                    RespBase resp;
                    if (request(new byte[] { (byte)SID.ReadDataByIdent, (byte)(id.Record.Identifier >> 8), (byte)id.Record.Identifier }, false, out resp) != MsgState.Success || resp.ErrorCode != 0)
                        continue;
                    byte[] answer = new byte[] { (byte)SID.ReadDataByIdent | 0x40 }.Concat(resp.Data).ToArray();
                    foreach (var param in id.Record.ResponseParamInfo)
                        param.decode(answer);
                    id.LastResponse = answer;
                    id.LastUpdate = Environment.TickCount;
                }
            }
        }
        #endregion

        public override string ToString()
        {
            return mDoIP != null ? "UDS " + mDoIP + " 0x" + mTarget.ToString("X4") : "UDS " + CANProvider.toCANIDString(CmdId) + "/" + CANProvider.toCANIDString(RspId);
        }

        public void Dispose()
        {
            mStop.Set();
            if (mThread.IsAlive && Thread.CurrentThread != mThread)
                mThread.Join(1000);
            if (mProvider != null)
                mProvider.unregisterClient(onFrame);
        }
    }

    /// <summary>
    /// A UDS request or answer as logged to UDSFrameQueue.
    /// </summary>
    public sealed class UDSFrame : bravelia.Comm.Frame
    {
        public UDSFrame(byte[] data, bool isTx)
            : base(data, isTx)
        {
        }
    }
}
