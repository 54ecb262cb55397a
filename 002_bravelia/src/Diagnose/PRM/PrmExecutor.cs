using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Comm.CAN;
using bravelia.Comm.CCP;
using bravelia.Helpers;

namespace bravelia.Diagnose.PRM
{
    /// <summary>
    /// Carries out a PRM script's commands over the CAN provider of the run: CAN messages and CCP
    /// (command and response IDs from CCPB_SET_CANIDS, multi-byte values in the run's byte order).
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

        static PrmException noUDS()
        {
            return new PrmException("UDS commands need the UDS client (bravelia.Diagnose.Comm.UDS), not here yet");
        }

        public void UDSB_INIT_COMMUNICATION() { throw noUDS(); }
        public void UDSB_MSG_RET_GET_AT(ulong idx, byte _default) { throw noUDS(); }
        public void UDS_COMMUNICATION_CONTROL(ulong CONTROL_TYPE, ulong COMMUNICATION_TYPE) { throw noUDS(); }
        public void UDS_DIAGNOSTIC_SESSION_CONTROL(ulong sf) { throw noUDS(); }
        public void UDS_CONTROL_DTC_SETTING(ulong dtcOff, string msg) { throw noUDS(); }
        public void UDS_READ_DATA_BY_IDENTIFIER(string hexValue) { throw noUDS(); }
        public void UDS_WRITE_DATA_BY_IDENTIFIER(ulong id, string hexData) { throw noUDS(); }
        public void UDS_ROUTINE_CONTROL(ulong sf, ulong routine, string dataBytes) { throw noUDS(); }
        public void UDS_PASS_THROUGH(string hexData) { throw noUDS(); }
        public void UDS_ECU_RESET(ulong type) { throw noUDS(); }
        public void UDS_READ_DATA_BY_IDENTIFIER_GET_DATA_REC_AT(ulong idx) { throw noUDS(); }
        public void UDS_CLEAR_DTC_INFORMATION(ulong p) { throw noUDS(); }
        public void UDSX_VERIFY_MEMORY(string file, ulong srcSegIdx, ulong dstSegIdx, ulong maxBlockLen, ulong checksum, ulong timeoutMSec) { throw noUDS(); }
        public void UDSX_SECURITY_ACCESS(ulong sf, ulong variant, string skFile) { throw noUDS(); }
        public void UDSX_PROGRAM_MEMORY(string file, ulong srcSegIdx, ulong dstSegIdx, ulong p1, string p2) { throw noUDS(); }
        public void UDSX_READ_DATA_BY_IDENTIFIER_SCALING(string msg, string unknown, string hexId, string hexIdx) { throw noUDS(); }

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
        byte[] ccp(CmdBase cmd, byte[] data = null, int timeout = 0)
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
            mResponseSignal.Dispose();
        }
    }
}
