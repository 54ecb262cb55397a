using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Comm.CAN;
using bravelia.Comm.CCP;
using bravelia.Diagnose.Comm;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Helpers;

namespace bravelia.Diagnose.PRM
{
    /// <summary>
    /// Carries out a PRM script's commands over the CAN provider of the run: CAN messages, CCP
    /// (command and response IDs from CCPB_SET_CANIDS, multi-byte values in the run's byte order)
    /// and UDS on ISO-TP (IDs from the INIT_FLASH_PROGRAMMING configuration).
    /// The ECU's memory segments are those of the run's data file.
    /// </summary>
    sealed class PrmExecutor : IPrmExecutor
    {
        /// <summary>
        /// Wait for a CCP command return in ms, unless CCPB_STORE_CCP_CMD_TIMEOUT set another.
        /// </summary>
        const int DefaultTimeout = 1000;

        readonly PRMFile mPrm;
        readonly ICANProvider mProvider;
        readonly string mDataFile;
        readonly bool mSwap;
        readonly Dictionary<string, MemorySegmentList> mDataFiles = new Dictionary<string, MemorySegmentList>();
        readonly Dictionary<ulong, ulong> mVariables = new Dictionary<ulong, ulong>();
        readonly Dictionary<CommandCode, int> mTimeouts = new Dictionary<CommandCode, int>();
        readonly AutoResetEvent mResponseSignal = new AutoResetEvent(false);
        volatile byte[] mResponse;
        /// <summary>
        /// Wait for a UDS response in ms.
        /// </summary>
        const uint P2Client = 1000;

        PrmConfiguration mCnf = new PrmConfiguration();
        IsoTp mIsoTp;
        byte[] mLastResponse = new byte[0];
        uint mCmdId = uint.MaxValue;
        ushort mStationAddr;
        byte mCtr;

        public ulong State { get; set; }

        internal PrmExecutor(PRMFile prm, ICANProvider provider, string dataFile, BYTEORDER_TYPE byteOrder)
        {
            mPrm = prm;
            mProvider = provider;
            mDataFile = dataFile;
            mSwap = (byteOrder == BYTEORDER_TYPE.MSB_FIRST) == BitConverter.IsLittleEndian;
        }

        ICANProvider Provider => mProvider ?? throw new PrmException("no CAN provider selected");

        #region Common

        public ulong CALL(string procedure)
        {
            return State = mPrm.call(procedure);
        }

        public void SET_RE_ENTRY(string step)
        {
            mPrm.setReEntry(step);
        }

        public void WAIT(ulong timeInMs)
        {
            mPrm.wait((int)Math.Min(timeInMs, int.MaxValue));
        }

        public void DISPLAY_MESSAGE(string msg, ulong par)
        {
            mPrm.report(msg);
        }

        /// <summary>
        /// There is no message database here: the message ID is shown.
        /// </summary>
        public void DISPLAY_ERROR_MESSAGE(ulong par)
        {
            mPrm.report("Error message " + par, MsgEventArgs.MsgType.Error);
        }

        /// <summary>
        /// The output is a single list: there is no screen layout to reset.
        /// </summary>
        public void DEFAULT_SCREEN_LAYOUT(ulong value)
        {
        }

        public void EXTENDED_MESSAGE(ulong par)
        {
            mPrm.report("Message " + par, MsgEventArgs.MsgType.Help);
        }

        public void SET_VARIABLE(ulong variable, ulong action)
        {
            mVariables[variable] = action;
        }

        /// <summary>
        /// The variable's value becomes the state (#_STATE).
        /// </summary>
        public void GET_VARIABLE(ulong variable)
        {
            if (!mVariables.TryGetValue(variable, out ulong value))
                throw new PrmException("variable " + variable + " not set");
            State = value;
        }

        public void RUN_DLL(string file, params object[] args)
        {
            throw new PrmException("RUN_DLL " + file + ": DLL functions have no host here");
        }

        public void CHECK_INCA_CONFIGURATION()
        {
            mPrm.report("CHECK_INCA_CONFIGURATION: no measurement tool here, nothing checked", MsgEventArgs.MsgType.Warning);
        }

        /// <summary>
        /// ecuAddress becomes the CCP station address.
        /// </summary>
        public void INIT_FLASH_PROGRAMMING(ulong ecuAddress, long type, string cnf)
        {
            mStationAddr = (ushort)ecuAddress;
            mCnf = PrmConfiguration.parse(cnf);
            mPrm.report(string.Format("Programming ECU 0x{0:X} ({1})", ecuAddress, (Mode)type));
        }

        public void SHOW_PROGRAMMING_INFO(ulong step, string binFile, ulong p2)
        {
            mPrm.report(string.Format("Step {0}: {1}", step, binFile), MsgEventArgs.MsgType.Help);
        }

        /// <summary>
        /// data: hex bytes, e.g. "01 A2 FF".
        /// </summary>
        public void CAN_SEND_MESSAGE(ulong id, string data)
        {
            byte[] bytes = toBytes(data);
            Provider.send((uint)id, bytes, true);
            mPrm.report(string.Format("CAN 0x{0:X}: {1}", id, toHex(bytes)));
        }

        #endregion

        #region UDS

        /// <summary>
        /// Opens UDS on the CAN IDs of the cnf text (REQID, RSPID) and checks that the ECU answers
        /// tester present.
        /// </summary>
        public void UDSB_INIT_COMMUNICATION()
        {
            if (mCnf.ReqId == uint.MaxValue || mCnf.RspId == uint.MaxValue)
                throw new PrmException("no UDS CAN IDs (REQID, RSPID) in the INIT_FLASH_PROGRAMMING configuration");
            Provider.unregisterClient(onIsoTpFrame);
            mIsoTp = new IsoTp(mCnf.ReqId, mCnf.RspId, false, P2Client, 0, true, 0x55);
            mProvider.registerClient(mCnf.RspId, onIsoTpFrame);
            uds((byte)SID.TesterPresent, 0);
            mPrm.report(string.Format("UDS on 0x{0:X}/0x{1:X}", mCnf.ReqId, mCnf.RspId));
        }

        /// <summary>
        /// The byte at idx of the last positive response (after its SID) becomes the state.
        /// </summary>
        public void UDSB_MSG_RET_GET_AT(ulong idx, byte _default)
        {
            State = idx < (ulong)mLastResponse.Length ? mLastResponse[idx] : _default;
        }

        public void UDS_COMMUNICATION_CONTROL(ulong CONTROL_TYPE, ulong COMMUNICATION_TYPE)
        {
            uds((byte)SID.CommControl, (byte)CONTROL_TYPE, (byte)COMMUNICATION_TYPE);
        }

        public void UDS_DIAGNOSTIC_SESSION_CONTROL(ulong sf)
        {
            uds((byte)SID.DiagnosticSessionControl, (byte)sf);
            mPrm.report(string.Format("Session 0x{0:X2}", sf));
        }

        /// <summary>
        /// msg: the option record as hex bytes, may be empty.
        /// </summary>
        public void UDS_CONTROL_DTC_SETTING(ulong dtcOff, string msg)
        {
            uds(new[] { (byte)SID.ControlDTCSetting, (byte)dtcOff }.Concat(toBytes(msg)).ToArray());
        }

        public void UDS_READ_DATA_BY_IDENTIFIER(string hexValue)
        {
            ushort id = (ushort)PRMFile.toNumber(hexValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? hexValue : "0x" + hexValue);
            byte[] resp = uds((byte)SID.ReadDataByIdent, (byte)(id >> 8), (byte)id);
            mPrm.report(string.Format("DID 0x{0:X4}: {1}", id, toHex(resp.Skip(2))));
        }

        public void UDS_WRITE_DATA_BY_IDENTIFIER(ulong id, string hexData)
        {
            uds(new[] { (byte)SID.WriteDataByIdent, (byte)(id >> 8), (byte)id }.Concat(toBytes(hexData)).ToArray());
            mPrm.report(string.Format("DID 0x{0:X4} written: {1}", id, hexData));
        }

        public void UDS_ROUTINE_CONTROL(ulong sf, ulong routine, string dataBytes)
        {
            byte[] resp = uds(new[] { (byte)SID.RoutineCtrl, (byte)sf, (byte)(routine >> 8), (byte)routine }.Concat(toBytes(dataBytes)).ToArray());
            mPrm.report(string.Format("Routine 0x{0:X4}: {1}", routine, toHex(resp.Skip(3))));
        }

        public void UDS_PASS_THROUGH(string hexData)
        {
            mPrm.report(toHex(uds(toBytes(hexData))));
        }

        public void UDS_ECU_RESET(ulong type)
        {
            uds((byte)SID.ECUReset, (byte)type);
        }

        /// <summary>
        /// The byte at idx of the last read identifier's data record becomes the state.
        /// </summary>
        public void UDS_READ_DATA_BY_IDENTIFIER_GET_DATA_REC_AT(ulong idx)
        {
            if (mLastResponse.Length < 2 || idx >= (ulong)mLastResponse.Length - 2)
                throw new PrmException("no data record byte " + idx);
            State = mLastResponse[idx + 2];
        }

        /// <summary>
        /// p: the DTC group (three bytes), 0xFFFFFF for all.
        /// </summary>
        public void UDS_CLEAR_DTC_INFORMATION(ulong p)
        {
            uds((byte)SID.ClearDiagnosticsInfo, (byte)(p >> 16), (byte)(p >> 8), (byte)p);
        }

        /// <summary>
        /// Reads the ECU segment dstSegIdx back (ReadMemoryByAddress, blocks of maxBlockLen) and
        /// compares it with segment srcSegIdx of file; a nonzero checksum must equal the sum of
        /// the bytes read.
        /// </summary>
        public void UDSX_VERIFY_MEMORY(string file, ulong srcSegIdx, ulong dstSegIdx, ulong maxBlockLen, ulong checksum, ulong timeoutMSec)
        {
            MemorySegment src = segment(file, srcSegIdx);
            MemorySegment dst = segment(mDataFile, dstSegIdx);
            int size = Math.Min(src.Size, dst.Size), block = (int)Math.Max(1, Math.Min(maxBlockLen, 0xFFF));
            var read = new List<byte>(size);
            int end = Environment.TickCount + (int)Math.Min(timeoutMSec, int.MaxValue);
            while (read.Count < size)
            {
                mPrm.checkCanceled();
                if (timeoutMSec != 0 && Environment.TickCount - end > 0)
                    throw new PrmException("verify: timeout");
                int n = Math.Min(block, size - read.Count);
                read.AddRange(uds(addressAndLength(SID.ReadMemoryByAddress, dst.Address + (uint)read.Count, (uint)n)).Take(n));
            }
            if (!read.SequenceEqual(src.Data.Take(size)) || checksum != 0 && checksum != (ulong)read.Sum(b => b))
                throw new PrmException(string.Format("verify: memory at 0x{0:X8} differs", dst.Address));
            mPrm.report(string.Format("Verified 0x{0:X} bytes at 0x{1:X8}", size, dst.Address));
        }

        /// <summary>
        /// Unlocks level sf with the key the seed and key library skFile computes; variant is
        /// passed to it as four bytes.
        /// </summary>
        public void UDSX_SECURITY_ACCESS(ulong sf, ulong variant, string skFile)
        {
            byte[] seed = uds((byte)SID.SecurityAccess, (byte)sf).Skip(1).ToArray();
            if (seed.All(b => b == 0))
                return;
            byte[] key;
            using (var dll = new NativeSKDLL(skFile))
            {
                if (dll.ComputeKeyFromSeed((uint)sf, BitConverter.GetBytes((uint)variant), seed, out key) != NativeSKDLL.VKeyGenResultEx.Ok)
                    throw new PrmException(skFile + " gave no key");
            }
            uds(new[] { (byte)SID.SecurityAccess, (byte)(sf + 1) }.Concat(key).ToArray());
            mPrm.report(string.Format("Security level 0x{0:X2} unlocked", sf));
        }

        /// <summary>
        /// Downloads segment srcSegIdx of file to the ECU segment dstSegIdx: RequestDownload,
        /// TransferData in blocks the ECU accepts, RequestTransferExit.
        /// </summary>
        public void UDSX_PROGRAM_MEMORY(string file, ulong srcSegIdx, ulong dstSegIdx, ulong p1, string p2)
        {
            MemorySegment src = segment(file, srcSegIdx);
            MemorySegment dst = segment(mDataFile, dstSegIdx);
            int size = Math.Min(src.Size, dst.Size);
            byte[] resp = uds(new byte[] { (byte)SID.RequestDownload, 0 }.Concat(addressAndLength(SID.RequestDownload, dst.Address, (uint)size).Skip(1)).ToArray());
            int lenSize = resp.Length > 0 ? resp[0] >> 4 : 0;
            int maxBlock = 0;
            for (int i = 1; i <= lenSize && i < resp.Length; i++)
                maxBlock = (maxBlock << 8) | resp[i];
            int block = maxBlock > 2 ? maxBlock - 2 : 0xFF0;
            byte counter = 1;
            for (int offset = 0; offset < size; offset += block)
            {
                mPrm.checkCanceled();
                uds(new[] { (byte)SID.TransferData, counter++ }.Concat(src.Data.Skip(offset).Take(Math.Min(block, size - offset))).ToArray());
            }
            uds((byte)SID.RequestTransferExit);
            mPrm.report(string.Format("Programmed 0x{0:X} bytes at 0x{1:X8}", size, dst.Address));
        }

        /// <summary>
        /// ReadScalingDataByIdentifier of hexId; the scaling byte at hexIdx becomes the state,
        /// msg is shown with it.
        /// </summary>
        public void UDSX_READ_DATA_BY_IDENTIFIER_SCALING(string msg, string unknown, string hexId, string hexIdx)
        {
            ushort id = (ushort)PRMFile.toNumber("0x" + hexId.Replace("0x", string.Empty));
            ulong idx = PRMFile.toNumber("0x" + hexIdx.Replace("0x", string.Empty));
            byte[] resp = uds(0x24, (byte)(id >> 8), (byte)id);
            if (idx >= (ulong)resp.Length - 2)
                throw new PrmException("no scaling byte " + idx);
            State = resp[idx + 2];
            mPrm.report(string.Format("{0} 0x{1:X2}", msg, State));
        }

        /// <summary>
        /// The address and length format 0x44 with a 4-byte address and a 4-byte size.
        /// </summary>
        static byte[] addressAndLength(SID sid, uint address, uint length)
        {
            return new[] { (byte)sid, (byte)0x44 }.Concat(BitConverter.GetBytes(address).Reverse()).Concat(BitConverter.GetBytes(length).Reverse()).ToArray();
        }

        /// <summary>
        /// Sends a UDS request and gives its positive response without the SID; waits P2*
        /// after each response pending, throws on a negative response or none.
        /// </summary>
        byte[] uds(params byte[] request)
        {
            if (mIsoTp == null)
                throw new PrmException("UDS not initialized (UDSB_INIT_COMMUNICATION)");
            var answer = new List<byte>();
            MsgState state = mIsoTp.sendRequest(mProvider, request, answer, false);
            while (state == MsgState.Success)
            {
                if (answer.Count >= 3 && answer[0] == (byte)SID.NegativeResponse && answer[1] == request[0])
                {
                    if (answer[2] != (byte)NegRespCode.RequestCorrectlyReceived)
                        throw new PrmException(string.Format("{0}: negative response {1}", (SID)request[0], (NegRespCode)answer[2]));
                }
                else if (answer.Count > 0 && answer[0] == (request[0] | 0x40))
                    return mLastResponse = answer.Skip(1).ToArray();
                mPrm.checkCanceled();
                state = mIsoTp.receive(answer, UDSClient.P2StarClient);
            }
            throw new PrmException(string.Format("{0}: {1}", (SID)request[0], state));
        }

        void onIsoTpFrame(object sender, CANEventArgs e)
        {
            mIsoTp?.onReceived(e.Frame);
        }

        #endregion

        #region CCP

        public void CCPB_SET_CANIDS(ulong cmdId, ulong rspId, ulong stationAddr)
        {
            Provider.unregisterClient(onCanFrame);
            mCmdId = (uint)cmdId;
            mStationAddr = (ushort)stationAddr;
            mProvider.registerClient((uint)rspId, onCanFrame);
        }

        public void CCPB_STORE_CCP_CMD_TIMEOUT(ulong cmd, ulong timeout)
        {
            mTimeouts[(CommandCode)cmd] = (int)Math.Min(timeout, int.MaxValue);
        }

        public void CCPX_START_ECU_COMMUNICATION()
        {
            ccp(new CmdConnect(CommandCode.CONNECT, 0, mStationAddr));
            mPrm.report(string.Format("Connected to station 0x{0:X4}", mStationAddr));
        }

        /// <summary>
        /// A nonzero permanent ends the session; zero disconnects temporarily.
        /// </summary>
        public void CCP_DISCONNECT(ulong permanent)
        {
            ccp(new CmdDisconnect(0, (byte)(permanent != 0 ? 1 : 0), mStationAddr));
            mPrm.report(string.Format("Disconnected from station 0x{0:X4}", mStationAddr));
        }

        public void CCPX_DIAG_SERVICE(ulong diag, params ulong[] p)
        {
            service(CommandCode.DIAG_SERVICE, diag, p);
        }

        public void CCPX_ACTION_SERVICE(ulong action, params ulong[] p)
        {
            service(CommandCode.ACTION_SERVICE, action, p);
        }

        /// <summary>
        /// Clears the ECU segment segIdx.
        /// </summary>
        public void CCPX_ERASE_MEMORY(ulong segIdx, ulong timeout)
        {
            MemorySegment seg = segment(mDataFile, segIdx);
            setMTA(seg.Address);
            ccp(new CmdMoveClearBC(CommandCode.CLEAR_MEMORY, 0, (uint)seg.Size), null, (int)Math.Min(timeout, int.MaxValue));
            mPrm.report(string.Format("Erased 0x{0:X} bytes at 0x{1:X8}", seg.Size, seg.Address));
        }

        /// <summary>
        /// Programs segment srcSegIdx of dataFile into the ECU segment dstSegIdx; a nonzero
        /// ccpProgramZero ends with a PROGRAM of no bytes.
        /// </summary>
        public void CCPX_PROGRAM_MEMORY(string dataFile, ulong srcSegIdx, ulong dstSegIdx, ulong ccpProgramZero, ulong timeout)
        {
            MemorySegment src = segment(dataFile, srcSegIdx);
            MemorySegment dst = segment(mDataFile, dstSegIdx);
            int size = Math.Min(src.Size, dst.Size);
            int wait = (int)Math.Min(timeout, int.MaxValue);
            setMTA(dst.Address);
            for (int offset = 0; offset < size; offset += 5)
            {
                mPrm.checkCanceled();
                byte n = (byte)Math.Min(5, size - offset);
                ccp(new CmdDownload(CommandCode.PROGRAM, 0, n), src.Data.Skip(offset).Take(n).ToArray(), wait);
            }
            if (ccpProgramZero != 0)
                ccp(new CmdDownload(CommandCode.PROGRAM, 0, 0), null, wait);
            mPrm.report(string.Format("Programmed 0x{0:X} bytes at 0x{1:X8}", size, dst.Address));
        }

        /// <summary>
        /// DIAG_SERVICE or ACTION_SERVICE with the parameter bytes p; the return information the
        /// ECU leaves at MTA0 is read with UPLOAD and reported. Its length becomes the state.
        /// </summary>
        void service(CommandCode code, ulong serviceNo, ulong[] p)
        {
            byte[] resp = ccp(new CmdActionDiagService { Cmd = code, ServiceNo = (ushort)serviceNo }, p.Select(b => (byte)b).ToArray());
            int len = resp.Length > 3 ? resp[3] : 0;
            var info = new List<byte>(len);
            while (info.Count < len)
            {
                byte n = (byte)Math.Min(5, len - info.Count);
                info.AddRange(ccp(new CmdUpload(0, n)).Skip(3).Take(n));
            }
            State = (ulong)len;
            mPrm.report(string.Format("{0} 0x{1:X}: {2}", code, serviceNo, len == 0 ? "done" : toHex(info)));
        }

        void setMTA(uint address)
        {
            ccp(new CmdSetMTA(0, 0, 0, address));
        }

        /// <summary>
        /// Sends a CRO (filled to 8 bytes) and waits for the command return with its counter;
        /// throws when none comes or it is not an acknowledge.
        /// </summary>
        byte[] ccp<T>(T cmd, byte[] data = null, int timeout = 0) where T : CmdBase
        {
            if (mCmdId == uint.MaxValue)
                throw new PrmException("no CCP CAN IDs set (CCPB_SET_CANIDS)");
            if (timeout <= 0 && !mTimeouts.TryGetValue(cmd.Cmd, out timeout))
                timeout = DefaultTimeout;
            cmd.Ctr = mCtr++;
            if (mSwap)
                cmd.changeEndianness();
            var cro = new byte[8];
            byte[] packet = CCPFrame.toByteArray(cmd, data);
            Buffer.BlockCopy(packet, 0, cro, 0, Math.Min(8, packet.Length));
            mResponse = null;
            mResponseSignal.Reset();
            Provider.sendMsg(mCmdId, cro, true, 8, 0);
            int end = Environment.TickCount + timeout;
            while (true)
            {
                int left = end - Environment.TickCount;
                if (left <= 0 || !mResponseSignal.WaitOne(left))
                    throw new PrmException(string.Format("{0}: no answer within {1} ms", cmd.Cmd, timeout));
                byte[] resp = mResponse;
                if (resp == null || resp[2] != cmd.Ctr)
                    continue;
                if ((CmdResult)resp[1] != CmdResult.Acknowledge)
                    throw new PrmException(string.Format("{0}: {1}", cmd.Cmd, (CmdResult)resp[1]));
                return resp;
            }
        }

        void onCanFrame(object sender, CANEventArgs e)
        {
            byte[] data = e.Frame.Data;
            if (data == null || data.Length < 3 || data[0] != (byte)PIDSlaveMaster.ResponsePacket)
                return;
            mResponse = data;
            mResponseSignal.Set();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Segment idx of a data file (each contiguous block of the file is one segment).
        /// </summary>
        MemorySegment segment(string path, ulong idx)
        {
            if (string.IsNullOrEmpty(path))
                throw new PrmException("no data file");
            if (!mDataFiles.TryGetValue(path, out MemorySegmentList segments))
                mDataFiles[path] = segments = DataFile.open(path, null).SegmentList;
            if (idx >= (ulong)segments.Count)
                throw new PrmException(string.Format("{0} has no segment {1}", path, idx));
            return segments[(int)idx];
        }

        static byte[] toBytes(string hex)
        {
            try
            {
                return hex.Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(b => Convert.ToByte(b.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? b.Substring(2) : b, 16)).ToArray();
            }
            catch (FormatException)
            {
                throw new PrmException("'" + hex + "' are no hex bytes");
            }
        }

        static string toHex(IEnumerable<byte> data)
        {
            return string.Join(" ", data.Select(b => b.ToString("X2")));
        }

        #endregion

        public void Dispose()
        {
            mProvider?.unregisterClient(onCanFrame);
            mProvider?.unregisterClient(onIsoTpFrame);
            mResponseSignal.Dispose();
        }
    }
}
