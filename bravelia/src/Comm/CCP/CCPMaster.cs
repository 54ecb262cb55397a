/*
 * Drives a CCP slave over an ICANProvider: each command goes out as an 8-byte CAN frame under
 * mCmdLock, and the receive callback hands the matching command return back through mResponse and
 * mResponseSignal. Frames that are neither command returns nor events are treated as DAQ data.
 * Connect runs CONNECT, EXCHANGE_ID, the seed-and-key unlocks and GET_ACTIVE_CAL_PAGE, then starts
 * a periodic TEST timer. Memory calls set MTA0 first and then move at most 5 bytes per command.
 * For measurement, configureMeasurements packs values into DAQ lists, writeDAQLists sends them to
 * the slave while connected, and startMeasurements/stopMeasurements control them. onDTO puts the
 * incoming ODTs back together into one buffer per cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Helpers;

namespace bravelia.Comm.CCP
{
    /// <summary>
    /// CCP master on CAN: CROs on the A2L command ID, DTOs (command returns, events, DAQ) on the
    /// response ID and the DAQ lists' IDs.
    /// </summary>
    public sealed class CCPMaster : CommMaster
    {
        /// <summary>
        /// Data bytes a DAQ DTO carries after its PID.
        /// </summary>
        const int ODTSize = 7;

        /// <summary>
        /// Commands every slave must answer; all others must be listed as OPTIONAL_CMD.
        /// </summary>
        static readonly HashSet<CommandCode> MandatoryCmds = new HashSet<CommandCode>
        {
            CommandCode.CONNECT, CommandCode.GET_CCP_VERSION, CommandCode.EXCHANGE_ID, CommandCode.SET_MTA, CommandCode.DNLOAD,
            CommandCode.UPLOAD, CommandCode.GET_DAQ_SIZE, CommandCode.SET_DAQ_PTR, CommandCode.WRITE_DAQ, CommandCode.START_STOP,
            CommandCode.DISCONNECT,
        };

        /// <summary>
        /// Shared by every command; frames arrive on the provider's receive thread through
        /// onCanFrame.
        /// </summary>
        readonly ICANProvider mProvider;
        readonly A2LCCP_TP_BLOB mTpBlob;
        readonly EventHandler mOnStateChanged;
        readonly object mCmdLock = new object();
        /// <summary>
        /// Set by onCanFrame when a command return arrives and reset by request before each send,
        /// so an earlier return cannot end a new wait.
        /// </summary>
        readonly AutoResetEvent mResponseSignal = new AutoResetEvent(false);
        /// <summary>
        /// The last command return, written on the receive thread and read by request after the
        /// signal; request only accepts it if its counter byte matches.
        /// </summary>
        byte[] mResponse;
        /// <summary>
        /// Command counter; as a byte it wraps from 255 to 0.
        /// </summary>
        byte mCtr;
        bool mConnected;
        /// <summary>
        /// True when the slave's byte order differs from the host's, e.g. MSB_FIRST on a
        /// little-endian host; multi-byte values are then swapped in both directions.
        /// </summary>
        bool mSwap;
        /// <summary>
        /// Exists only while connected; it is also cleared on Dispose, which testConnection checks
        /// to stop.
        /// </summary>
        Timer mTestTimer;

        /// <summary>
        /// Wait for a command return in ms (the timeout factor of the settings times 25 ms).
        /// </summary>
        public int Timeout = ASAP2.Properties.Settings.Default.CCPTimeoutFact * 25;

        /// <summary>
        /// Keeps the last result that was not Acknowledge, timeouts included, until resetLastError
        /// sets it back.
        /// </summary>
        public CmdResult LastErrorEnum { get; private set; } = CmdResult.Acknowledge;
        public RespExchangeID ExchangeIDResponse { get; private set; }
        public NativeSKDLL SeedAndKeyDLL { get; set; }

        public CCPMaster(ICANProvider provider, A2LCCP_TP_BLOB tpBlob, EventHandler stateChanged = null)
        {
            mProvider = provider;
            Interface = mTpBlob = tpBlob;
            mOnStateChanged = stateChanged;
            mSwap = (tpBlob.ByteOrder == BYTEORDER_TYPE.MSB_FIRST) == BitConverter.IsLittleEndian;
            // The response ID carries command returns; each DAQ source with a QP_BLOB adds its own
            // DTO ID. Sources without one map to uint.MaxValue and are dropped, and Distinct keeps
            // an ID shared by several sources from being registered twice.
            var ids = new List<uint> { tpBlob.CANIDResp };
            ids.AddRange(tpBlob.SourceAndRasterMap.Values.Select(s => s.Source.getNode<A2LCCP_QP_BLOB>()?.CANId ?? uint.MaxValue).Where(id => id != uint.MaxValue));
            mProvider.registerClient(ids.Distinct(), onCanFrame);
        }

        public override bool Connected => mConnected;

        void setConnected(bool connected)
        {
            // Returning early on an unchanged state keeps the timer from being recreated and the
            // event from being raised twice.
            if (mConnected == connected)
                return;
            mConnected = connected;
            // While connected, TEST asks for the slave each connection test cycle; no answer ends
            // the connection.
            mTestTimer?.Dispose();
            int cycle = ASAP2.Properties.Settings.Default.CCPConnectionTestCycle;
            // The first TEST runs one cycle after connecting and then once every cycle, in ms.
            mTestTimer = connected ? new Timer(testConnection, null, cycle, cycle) : null;
            mOnStateChanged?.Invoke(this, EventArgs.Empty);
        }

        void testConnection(object state)
        {
            CmdResult res;
            // Holding the command lock makes the disposed check and the TEST one step with respect
            // to Dispose, which clears the timer under the same lock.
            lock (mCmdLock)
            {
                // Not once the master is disposed.
                if (mTestTimer == null)
                    return;
                res = request(new CmdTest(0, mTpBlob.StationAddress), out _);
            }
            // Only a missing answer ends the connection; an error code returned by the slave keeps
            // it.
            if (res == CmdResult.Timeout)
                setConnected(false);
        }

        #region Request engine

        uint toSlave(uint value) => mSwap ? Extensions.changeEndianess(value) : value;

        /// <summary>
        /// Sends a CRO (filled to 8 bytes) and waits for the command return with its counter.
        /// </summary>
        CmdResult request<T>(T cmd, out byte[] response, byte[] data = null) where T : CmdBase
        {
            lock (mCmdLock)
            {
                // Taking the counter inside the lock gives concurrent callers distinct counters,
                // and their commands never interleave on the bus.
                cmd.Ctr = mCtr++;
                if (mSwap)
                    cmd.changeEndianness();
                var cro = new byte[8];
                var packet = CCPFrame.toByteArray(cmd, data);
                // Packets longer than 8 bytes are cut to the CRO size; shorter ones are
                // zero-filled by the new array.
                Buffer.BlockCopy(packet, 0, cro, 0, Math.Min(8, packet.Length));
                mResponse = null;
                mResponseSignal.Reset();
                string bus = null;
                CCPFrameQueue.Instance.add(new CCPFrame(ref bus, mTpBlob.CANIDCmd, cro, true));
                countBytes(8);
                // Sent as a classic CAN frame padded to 8 bytes with 0.
                mProvider.sendMsg(mTpBlob.CANIDCmd, cro, true, 8, 0);
                while (true)
                {
                    // Every wait restarts the full Timeout, so a slave that keeps sending returns
                    // with other counters can stretch the total time.
                    if (!mResponseSignal.WaitOne(Timeout))
                    {
                        response = null;
                        return LastErrorEnum = CmdResult.Timeout;
                    }
                    response = mResponse;
                    // Byte 2 of a command return is the counter it answers; a return with another
                    // counter is skipped and the wait goes on.
                    if (response != null && response[2] == cmd.Ctr)
                        break;
                }
                // Byte 1 holds the return code.
                var res = (CmdResult)response[1];
                if (res != CmdResult.Acknowledge)
                    LastErrorEnum = res;
                return res;
            }
        }

        void onCanFrame(object sender, CANEventArgs e)
        {
            var data = e.Frame.Data;
            if (data == null || data.Length == 0)
                return;
            string bus = null;
            // Each frame received under a registered ID is logged and counted before it is
            // dispatched.
            CCPFrameQueue.Instance.add(new CCPFrame(ref bus, e.Frame.ID, data, false));
            countBytes(data.Length);
            switch ((PIDSlaveMaster)data[0])
            {
                case PIDSlaveMaster.ResponsePacket:
                    // A command return is only passed on if it is at least 3 bytes long, because
                    // request reads bytes 1 and 2.
                    if (data.Length >= 3)
                    {
                        mResponse = data;
                        mResponseSignal.Set();
                    }
                    break;
                // Events are logged but not acted on.
                case PIDSlaveMaster.EventPacket:
                    break;
                default:
                    // Any other first byte is taken as a DAQ PID.
                    onDTO(data);
                    break;
            }
        }

        /// <summary>
        /// True when the slave supports the command: a mandatory one, or an optional one the A2L
        /// lists (any, while the RespectOptionalCmds setting is off).
        /// </summary>
        public bool isAllowedRequest(CommandCode cmd)
        {
            // Example: with RespectOptionalCmds on and START_STOP_ALL missing from OPTIONAL_CMD,
            // the synchronous start and stop fall back to one START_STOP per list.
            return MandatoryCmds.Contains(cmd) || !ASAP2.Properties.Settings.Default.RespectOptionalCmds || mTpBlob.OptionalCmds.Contains((byte)cmd);
        }

        public override void resetLastError()
        {
            LastErrorEnum = CmdResult.Acknowledge;
        }

        #endregion

        #region Session

        /// <summary>
        /// CONNECT with the station address, EXCHANGE_ID and unlocking of protected resources
        /// with the seed and key library.
        /// </summary>
        public CmdResult Connect()
        {
            var res = request(new CmdConnect(CommandCode.CONNECT, 0, mTpBlob.StationAddress), out _);
            // A failed CONNECT returns its code and leaves the master disconnected; the later
            // steps are optional.
            if (res != CmdResult.Acknowledge)
                return res;
            if (request(new CmdBase(CommandCode.EXCHANGE_ID, 0), out byte[] data) == CmdResult.Acknowledge)
            {
                CCPFrame.convertToReference(data, out RespExchangeID id);
                ExchangeIDResponse = id;
                if (SeedAndKeyDLL != null)
                {
                    // Each resource flagged in the protection mask is unlocked in turn; their
                    // results do not affect the connection.
                    foreach (ResourceType r in new[] { ResourceType.CAL_PAG, ResourceType.DAQ, ResourceType.PGM })
                    {
                        if ((id.ResourceProtection & r) != 0)
                            unlock(r);
                    }
                }
            }
            if (request(new CmdBase(CommandCode.GET_ACTIVE_CAL_PAGE, 0), out data) == CmdResult.Acknowledge)
            {
                CCPFrame.convertToReference(data, out RespGetActiveCALPage page);
                // The slave reports the address in its own byte order, so it is swapped before the
                // A2L page lookup.
                var found = mTpBlob.findPage(page.AddressExtension, toSlave(page.Address));
                // An unknown page gives NotSet; a page with the RAM flag gives RAM and any other
                // gives FLASH.
                ActivePage = found == null ? ECUPage.NotSet : (found.PageType & CCP_MEMORY_PAGE_TYPE.RAM) != 0 ? ECUPage.RAM : ECUPage.FLASH;
            }
            // The connection is marked up even when EXCHANGE_ID or GET_ACTIVE_CAL_PAGE failed; the
            // result returned is that of CONNECT.
            setConnected(true);
            return res;
        }

        public void Disconnect()
        {
            if (!Connected)
                return;
            // The result is ignored, so the master counts as disconnected even when the slave did
            // not answer.
            request(new CmdDisconnect(0, 1, mTpBlob.StationAddress), out _);
            setConnected(false);
        }

        public CmdResult unlock(ResourceType resource)
        {
            var res = request(new CmdGetSeed(0, resource), out byte[] data);
            // Returns without unlocking when GET_SEED fails, the return is shorter than 8 bytes,
            // or byte 3 is 0.
            if (res != CmdResult.Acknowledge || data.Length < 8 || data[3] == 0)
                return res;
            // The seed is read from bytes 4 to 7 of the return.
            var seed = data.Skip(4).Take(4).ToArray();
            if (SeedAndKeyDLL == null || !SeedAndKeyDLL.ComputeKeyFromSeed(seed, out byte[] key))
                return LastErrorEnum = CmdResult.AccessLocked;
            // The CRO has room for 6 parameter bytes after command code and counter, so only the
            // first 6 key bytes are sent.
            return request(new CmdBase(CommandCode.UNLOCK, 0), out _, key.Take(6).ToArray());
        }

        #endregion

        #region Memory

        bool setMTA(byte number, byte addressExtension, uint address)
        {
            // Every memory call below uses MTA0, which the slave advances as data moves.
            return request(new CmdSetMTA(0, number, addressExtension, address), out _) == CmdResult.Acknowledge;
        }

        public override bool upload(byte addressExtension, uint address, int size, out byte[] data)
        {
            data = null;
            if (!setMTA(0, addressExtension, address))
                return false;
            var res = new List<byte>(size);
            while (res.Count < size)
            {
                // An UPLOAD returns at most 5 bytes, taken from byte 3 on. Example: size 12 runs
                // as 5, 5 and 2.
                byte n = (byte)Math.Min(5, size - res.Count);
                if (request(new CmdUpload(0, n), out byte[] resp) != CmdResult.Acknowledge)
                    return false;
                res.AddRange(resp.Skip(3).Take(n));
            }
            data = res.ToArray();
            return true;
        }

        public override bool download(byte addressExtension, uint address, byte[] data)
        {
            if (!setMTA(0, addressExtension, address))
                return false;
            // Example: 12 bytes go as DNLOAD of 5, 5 and 2 bytes. The first failure stops the
            // download, and the bytes already written stay in the slave.
            for (int offset = 0; offset < data.Length; offset += 5)
            {
                byte n = (byte)Math.Min(5, data.Length - offset);
                if (request(new CmdDownload(CommandCode.DNLOAD, 0, n), out _, data.Skip(offset).Take(n).ToArray()) != CmdResult.Acknowledge)
                    return false;
            }
            return true;
        }

        public override bool getChecksum(byte addressExtension, uint address, uint size, ref uint checksum)
        {
            if (!setMTA(0, addressExtension, address)
                || request(new CmdMoveClearBC(CommandCode.BUILD_CHKSUM, 0, size), out byte[] data) != CmdResult.Acknowledge)
                return false;
            CCPFrame.convertToReference(data, out RespBuildChecksum resp);
            // The checksum comes in slave byte order.
            if (mSwap)
                resp.changeEndianness();
            checksum = resp.Checksum;
            return true;
        }

        /// <summary>
        /// SELECT_CAL_PAGE of the first RAM (or ROM/FLASH) page, addressed by MTA0.
        /// </summary>
        public override bool setPage(ECUPage page)
        {
            // No command is sent when the page is already the active one; after a failed switch
            // ActivePage keeps its old value.
            if (page == ActivePage)
                return true;
            var pages = mTpBlob.getPages(page == ECUPage.RAM ? CCP_MEMORY_PAGE_TYPE.RAM : CCP_MEMORY_PAGE_TYPE.ROM | CCP_MEMORY_PAGE_TYPE.FLASH);
            if (pages.Count == 0 || !setMTA(0, pages[0].AddressExt, pages[0].Address)
                || request(new CmdBase(CommandCode.SELECT_CAL_PAGE, 0), out _) != CmdResult.Acknowledge)
                return false;
            ActivePage = page;
            return true;
        }

        protected override bool persistData()
        {
            // Asks the slave to store the calibration data through the session status bits.
            return request(new CmdSetSStatus(0, SessionState.CAL | SessionState.STORE), out _) == CmdResult.Acknowledge;
        }

        public override void PrgData(XCPPrgParams prgParams)
        {
            // Programming with XCP parameters is not offered by this master.
            throw new NotSupportedException();
        }

        #endregion

        #region DAQ

        /// <summary>
        /// Fills the A2L's DAQ lists (SOURCE with QP_BLOB) in list order, ODTs of 7 bytes, values
        /// split into entries of at most 4 bytes.
        /// </summary>
        public override void configureMeasurements(IList<DAQMeasurement> measurements)
        {
            // Holding the DAQs lock keeps onDTO from reading the lists while they are rebuilt.
            lock (DAQs)
            {
                DAQs.Clear();
                var map = mTpBlob.SourceAndRasterMap;
                // A copy is walked because each measurement that fits is removed from the caller's
                // list, so the caller keeps only the values left unplaced.
                foreach (var m in measurements.ToList())
                {
                    // Lists are tried in DAQ number order; a measurement goes into the first list
                    // with room.
                    foreach (var kvp in map.OrderBy(k => k.Key))
                    {
                        // Sources the user switched off (DAQ view) take no measurements.
                        if (!kvp.Value.Source.Active)
                            continue;
                        var qp = kvp.Value.Source.getNode<A2LCCP_QP_BLOB>();
                        var list = DAQs.find(kvp.Key);
                        if (list == null)
                        {
                            var raster = kvp.Value.Raster;
                            // A list is created the first time its source is tried, even if
                            // nothing fits; without a raster its event channel is 0.
                            list = new DAQList(kvp.Key, raster?.EvtChnNo ?? 0)
                            {
                                ByteOrder = mTpBlob.ByteOrder,
                                TimeCycle = raster == null ? null : A2LCCP_NODE.getCycleTime(raster.ScalingUnit, raster.Rate),
                            };
                            DAQs.Add(list);
                        }
                        // A source without a QP_BLOB has 0 ODTs, so nothing fits there.
                        if (addToList(list, qp?.Length ?? 0, m))
                        {
                            measurements.Remove(m);
                            break;
                        }
                    }
                }
                // Lists that ended up empty are not sent to the slave.
                DAQs.RemoveAll(l => l.ODTs.Count == 0);
            }
            // When disconnected, the lists stay local until writeDAQLists is called.
            if (Connected)
                writeDAQLists();
        }

        static bool addToList(DAQList list, int maxODT, DAQMeasurement m)
        {
            int size = m.Size;
            var entries = new List<ODTEntry>();
            int done = 0;
            // Filling starts in the list's last ODT, so space left in earlier ODTs is not used
            // again.
            byte odtNo = (byte)Math.Max(0, list.ODTs.Count - 1);
            var added = new List<byte>();
            while (done < size && odtNo < maxODT)
            {
                if (!list.ODTs.TryGetValue(odtNo, out ODTList odt))
                {
                    list.ODTs[odtNo] = odt = new ODTList();
                    added.Add(odtNo);
                }
                // Each piece is the smallest of 4 bytes, what remains of the value and the free
                // room in the ODT.
                int n = Math.Min(Math.Min(4, size - done), ODTSize - odt.Sum(e => e.Size));
                // CCP elements are 1, 2 or 4 bytes.
                n = n >= 4 ? 4 : n >= 2 ? 2 : n;
                // A full ODT moves on to the next one. Example: a 4-byte value after 6 bytes in
                // ODT 0 is split into 1 byte there, then 2 and 1 bytes in ODT 1.
                if (n <= 0)
                {
                    odtNo++;
                    continue;
                }
                var entry = new ODTEntry(list, done, n, m.Index, m.Address + (uint)done, m.Measurement.AddressExtension) { ValueSize = size, Measurement = m.Measurement };
                // Pieces after the first point to it, so the pieces of a value can be joined
                // again.
                if (entries.Count > 0)
                    entry.First = entries[0];
                odt.Add(entry);
                entries.Add(entry);
                done += n;
            }
            if (done == size)
                return true;
            // When the value does not fit within maxODT ODTs, its pieces and any ODTs created for
            // it are removed, leaving the list as it was.
            foreach (var odt in list.ODTs.Values)
                odt.RemoveAll(e => entries.Contains(e));
            foreach (var no in added)
                list.ODTs.Remove(no);
            return false;
        }

        /// <summary>
        /// GET_DAQ_SIZE (clears the list, gives its first PID), SET_DAQ_PTR and WRITE_DAQ for every
        /// entry.
        /// </summary>
        bool writeDAQLists()
        {
            var map = mTpBlob.SourceAndRasterMap;
            List<DAQList> lists;
            // Works on a snapshot so the slow command exchange does not hold the DAQs lock.
            lock (DAQs)
                lists = DAQs.ToList();
            foreach (var list in lists)
            {
                var qp = map.TryGetValue(list.DAQNo, out SourceAndRaster sr) ? sr.Source.getNode<A2LCCP_QP_BLOB>() : null;
                // Passes the CAN ID its DTOs will use: the source's QP_BLOB ID, or the response
                // ID.
                if (request(new CmdGetDAQSize(0, (byte)list.DAQNo, qp?.CANId ?? mTpBlob.CANIDResp), out byte[] data) != CmdResult.Acknowledge)
                    return false;
                CCPFrame.convertToReference(data, out RespGetDAQSize size);
                // onDTO needs the first PID to map PIDs to ODTs.
                list.FirstPID = size.FirstPID;
                foreach (var kvp in list.ODTs)
                {
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        var entry = kvp.Value[i];
                        // Each element is written by pointing at it (list, ODT, element index) and
                        // then giving its size and address. The first failure returns false, and
                        // lists written before it stay configured in the slave.
                        if (request(new CmdSetDAQPtr(0, (byte)list.DAQNo, kvp.Key, (byte)i), out _) != CmdResult.Acknowledge
                            || request(new CmdWriteDAQ(0, (byte)entry.Size, entry.AddressExtension, entry.Address), out _) != CmdResult.Acknowledge)
                            return false;
                    }
                }
            }
            return true;
        }

        public override bool startMeasurements(bool synchronous)
        {
            if (!Connected)
                return false;
            // Started together only where the slave has START_STOP_ALL, else each list at once.
            synchronous &= isAllowedRequest(CommandCode.START_STOP_ALL);
            List<DAQList> lists;
            lock (DAQs)
                lists = DAQs.ToList();
            // After a stop the DAQ time counts from 0 again, so the samples of the last measurement go.
            TimeBase.resetDAQTime();
            foreach (var list in lists)
            {
                // The cycle buffer and entry values are cleared, so no value from the previous run
                // gets into the first cycle.
                list.CycleData = null;
                foreach (var odt in list.ODTs.Values)
                    odt.ForEach(entry => entry.clear());
                // SELECT only prepares the list for the START_STOP_ALL sent after the loop; START
                // starts it at once.
                var mode = synchronous ? StartStopMode.SELECT : StartStopMode.START;
                // ODT keys run from 0 without gaps, so Count - 1 is the last ODT number.
                if (request(new CmdStartStop(0, mode, (byte)list.DAQNo, (byte)(list.ODTs.Count - 1), (byte)list.EventChannel, list.Prescaler), out _) != CmdResult.Acknowledge)
                    return false;
            }
            // With no lists there is nothing to start together, and it counts as success.
            return !synchronous || lists.Count == 0 || request(new CmdStartStopAll(0, StartStopMode.START), out _) == CmdResult.Acknowledge;
        }

        public override bool stopMeasurements(bool synchronous)
        {
            if (!Connected)
                return false;
            // A single STOP of all lists when allowed, else one STOP per list, stopping at the
            // first failure.
            if (synchronous && isAllowedRequest(CommandCode.START_STOP_ALL))
                return request(new CmdStartStopAll(0, StartStopMode.STOP), out _) == CmdResult.Acknowledge;
            List<DAQList> lists;
            lock (DAQs)
                lists = DAQs.ToList();
            foreach (var list in lists)
            {
                if (request(new CmdStartStop(0, StartStopMode.STOP, (byte)list.DAQNo, 0, (byte)list.EventChannel, list.Prescaler), out _) != CmdResult.Acknowledge)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A DAQ DTO: the PID gives list and ODT (PID - first PID), the data follows.
        /// </summary>
        void onDTO(byte[] dto)
        {
            lock (DAQs)
            {
                byte pid = dto[0];
                // A list owns the PIDs from FirstPID to FirstPID + ODT count - 1; a PID outside
                // all lists is dropped.
                var list = DAQs.FirstOrDefault(l => pid >= l.FirstPID && pid < l.FirstPID + l.ODTs.Count);
                if (list == null)
                    return;
                // Example: FirstPID 0x10 with 3 ODTs takes PIDs 0x10 to 0x12, and PID 0x11 is ODT
                // 1.
                byte odt = (byte)(pid - list.FirstPID);
                // ODT 0 opens a cycle and takes a new timestamp; later ODTs of the cycle share it.
                if (odt == 0)
                    list.CycleTime = TimeBase.ElapsedDAQSeconds;
                TimeBase.DAQLastTimestamp = list.CycleTime;
                if (list.CycleData == null)
                    list.CycleData = new byte[list.DataSize];
                int pos = 0;
                int offset = 1;
                // pos walks every entry in ODT order to find each entry's place in the cycle
                // buffer, while only entries of the received ODT copy data.
                foreach (var kvp in list.ODTs.OrderBy(k => k.Key))
                {
                    foreach (var entry in kvp.Value)
                    {
                        // Data starts after the PID byte; entries that do not fit in a short frame
                        // are skipped and keep their old bytes.
                        if (kvp.Key == odt && offset + entry.Size <= dto.Length)
                        {
                            entry.putData(dto, offset, list.CycleTime);
                            Buffer.BlockCopy(dto, offset, list.CycleData, pos, entry.Size);
                            offset += entry.Size;
                        }
                        pos += entry.Size;
                    }
                }
                // The cycle is passed on when its last ODT arrives; the copy protects the
                // delivered bytes from the next cycle's writes.
                if (odt == list.ODTs.Keys.Max())
                    raiseValuesReceived(list.DAQNo, list.CycleTime, (byte[])list.CycleData.Clone());
            }
        }

        #endregion

        public override void Dispose()
        {
            // Taking the command lock waits for a running TEST, and the cleared timer stops later
            // ones.
            lock (mCmdLock)
            {
                mTestTimer?.Dispose();
                mTestTimer = null;
            }
            // After this no more frames reach the master.
            mProvider.unregisterClient(onCanFrame);
            base.Dispose();
        }
    }
}
