using System;
using System.Collections.Generic;
using System.Linq;
using bravelia.Helpers;

namespace bravelia.Comm.XCP
{
    public abstract partial class XCPMasterBase
    {
        /// <summary>
        /// Bit of the DAQ list mode that makes the slave send a timestamp with the first ODT.
        /// </summary>
        public const byte DAQ_MODE_TIMESTAMP = 0x10;

        bool mTimestampValid;
        uint mLastTimestamp;
        double mTimestampSeconds;

        /// <summary>
        /// Identification field type of the DTOs (the top bits of the DAQ key byte).
        /// </summary>
        protected DAQKeyByte IdField => (DAQKeyByte)((byte)(DAQProcInfo?.DAQKeyByte ?? 0) & 0xC0);

        /// <summary>
        /// Bytes of the identification field: PID, plus the DAQ list number as byte, word or
        /// word after a fill byte.
        /// </summary>
        protected int IdFieldSize
        {
            get
            {
                switch (IdField)
                {
                    case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE: return 2;
                    case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD: return 3;
                    case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED: return 4;
                    default: return 1;
                }
            }
        }

        /// <summary>
        /// Bytes of the timestamp the slave sends with the first ODT of a list, 0 if none.
        /// </summary>
        protected int TimestampSize
        {
            get
            {
                if (DAQProcInfo == null || (DAQProcInfo.Properties & DAQProperties.DAQ_EVENT_LIST_TIMESTAMP_SUPPORTED) == 0 || DAQResolutionInfo == null)
                    return 0;
                int size = (byte)DAQResolutionInfo.TimestampMode & 0x07;
                return size == 3 ? 0 : size;
            }
        }

        /// <summary>
        /// Seconds of one timestamp tick: the unit (upper nibble, 1 ns * 10^n) times the ticks.
        /// </summary>
        protected double TimestampTick
        {
            get
            {
                if (DAQResolutionInfo == null)
                    return 0;
                int unit = (byte)DAQResolutionInfo.TimestampMode >> 4;
                return Math.Pow(10, unit - 9) * Math.Max((ushort)1, DAQResolutionInfo.TimestampTicks);
            }
        }

        #region DTO decoding

        /// <summary>
        /// Finds list and ODT of a DTO by its identification field and reads the timestamp of a
        /// first ODT. offset is where the ODT's data starts. False if no configured list matches.
        /// </summary>
        public bool decodeDTO(byte[] dto, out DAQList list, out byte odt, out int offset, out uint? timestamp)
        {
            list = null;
            odt = 0;
            offset = IdFieldSize;
            timestamp = null;
            if (dto.Length < offset)
                return false;
            byte pid = dto[0];
            switch (IdField)
            {
                case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE:
                    list = DAQs.find(dto[1]);
                    odt = pid;
                    break;
                case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD:
                    list = DAQs.find(toSlave(BitConverter.ToUInt16(dto, 1)));
                    odt = pid;
                    break;
                case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED:
                    list = DAQs.find(toSlave(BitConverter.ToUInt16(dto, 2)));
                    odt = pid;
                    break;
                default:
                    list = DAQs.FirstOrDefault(l => pid >= l.FirstPID && pid < l.FirstPID + l.ODTs.Count);
                    if (list != null)
                        odt = (byte)(pid - list.FirstPID);
                    break;
            }
            if (list == null || !list.ODTs.ContainsKey(odt))
                return false;
            int size = TimestampSize;
            if (odt == 0 && list.Timestamp && size > 0)
            {
                if (dto.Length < offset + size)
                    return false;
                switch (size)
                {
                    case 1: timestamp = dto[offset]; break;
                    case 2: timestamp = toSlave(BitConverter.ToUInt16(dto, offset)); break;
                    default: timestamp = toSlave(BitConverter.ToUInt32(dto, offset)); break;
                }
                offset += size;
            }
            return true;
        }

        /// <summary>
        /// Seconds of a slave timestamp counted from the first one after the start; wraps of the
        /// counter are added up.
        /// </summary>
        double toSeconds(uint timestamp)
        {
            if (!mTimestampValid)
            {
                mTimestampValid = true;
                mTimestampSeconds = TimeBase.ElapsedDAQSeconds;
            }
            else
            {
                int bits = TimestampSize * 8;
                ulong delta = (timestamp - (ulong)mLastTimestamp) & (bits >= 32 ? uint.MaxValue : (1UL << bits) - 1);
                mTimestampSeconds += delta * TimestampTick;
            }
            mLastTimestamp = timestamp;
            return mTimestampSeconds;
        }

        /// <summary>
        /// Puts a DTO's data into the entries of its ODT; after the last ODT of a list the whole
        /// list sample goes to OnValuesReceived.
        /// </summary>
        protected void onDTO(byte[] dto)
        {
            lock (DAQs)
            {
                if (!decodeDTO(dto, out DAQList list, out byte odt, out int offset, out uint? timestamp))
                    return;
                if (timestamp.HasValue)
                    list.CycleTime = toSeconds(timestamp.Value);
                else if (odt == 0)
                    list.CycleTime = TimeBase.ElapsedDAQSeconds;
                TimeBase.DAQLastTimestamp = list.CycleTime;
                if (list.CycleData == null)
                    list.CycleData = new byte[list.DataSize];
                int pos = 0;
                foreach (var kvp in list.ODTs.OrderBy(k => k.Key))
                {
                    foreach (var entry in kvp.Value)
                    {
                        if (kvp.Key == odt && offset + entry.Size <= dto.Length)
                        {
                            entry.putData(dto, offset, list.CycleTime);
                            Buffer.BlockCopy(dto, offset, list.CycleData, pos, entry.Size);
                            offset += entry.Size;
                        }
                        pos += entry.Size;
                    }
                }
                if (odt == list.ODTs.Keys.Max())
                    raiseValuesReceived(list.DAQNo, list.CycleTime, (byte[])list.CycleData.Clone());
            }
        }

        #endregion

        #region DAQ setup

        /// <summary>
        /// Reads GET_DAQ_PROCESSOR_INFO, GET_DAQ_RESOLUTION_INFO and GET_DAQ_CLOCK.
        /// </summary>
        public CmdResult readDAQInfo()
        {
            var res = request(build(new CmdBase(CommandCode.GET_DAQ_PROCESSOR_INFO)), out byte[] data);
            if (res != CmdResult.OK)
                return res;
            DAQProcInfo = read<RespGetDAQProcessorInfo>(data);
            res = request(build(new CmdBase(CommandCode.GET_DAQ_RESOLUTION_INFO)), out data);
            if (res != CmdResult.OK)
                return res;
            DAQResolutionInfo = read<RespGetDAQResolutionInfo>(data);
            if (request(build(new CmdBase(CommandCode.GET_DAQ_CLOCK)), out data) == CmdResult.OK)
                DAQClock = read<RespGetDAQClock>(data).Timestamp;
            return CmdResult.OK;
        }

        /// <summary>
        /// Adds size bytes at address (array element index) to DAQ list daqNo, creating the list
        /// for event channel evt. The value goes into the last ODT as far as it fits and is split
        /// over new ODTs (entries of at most MAX_ODT_ENTRY_SIZE_DAQ bytes) as needed. Returns the
        /// entries, or null when the list has no room (nothing is added then).
        /// </summary>
        public List<ODTEntry> addToLayout(ushort daqNo, ushort evt, byte maxODT, byte maxODTEntries, uint address, byte addressExtension, int size, int index)
        {
            var list = DAQs.find(daqNo);
            bool created = list == null;
            if (created)
            {
                list = new DAQList(daqNo, evt) { Timestamp = TimestampSize > 0 };
                DAQs.Add(list);
            }
            int maxEntry = DAQResolutionInfo?.MaxODTEntrySizeDAQ ?? 0;
            if (maxEntry == 0)
                maxEntry = int.MaxValue;
            if (maxODT == 0)
                maxODT = 0xFC;
            if (maxODTEntries == 0)
                maxODTEntries = 0xFF;
            var entries = new List<ODTEntry>();
            var newODTs = new List<byte>();
            int done = 0;
            byte odtNo = (byte)(list.ODTs.Count == 0 ? 0 : list.ODTs.Count - 1);
            while (done < size)
            {
                if (!list.ODTs.TryGetValue(odtNo, out ODTList odt))
                {
                    if (odtNo >= maxODT)
                        break;
                    list.ODTs[odtNo] = odt = new ODTList();
                    newODTs.Add(odtNo);
                }
                int capacity = mMaxDTO - IdFieldSize - (odtNo == 0 && list.Timestamp ? TimestampSize : 0) - odt.Sum(e => e.Size);
                int n = Math.Min(Math.Min(size - done, maxEntry), capacity);
                if (n <= 0 || odt.Count >= maxODTEntries)
                {
                    odtNo++;
                    continue;
                }
                var entry = new ODTEntry(list, done, n, index, address + (uint)done, addressExtension) { ValueSize = size };
                if (entries.Count > 0)
                    entry.First = entries[0];
                odt.Add(entry);
                entries.Add(entry);
                done += n;
            }
            if (done < size)
            {
                foreach (var odt in list.ODTs.Values)
                    odt.RemoveAll(e => entries.Contains(e));
                foreach (var no in newODTs)
                    list.ODTs.Remove(no);
                if (created)
                    DAQs.Remove(list);
                return null;
            }
            return entries;
        }

        /// <summary>
        /// Writes the lists of DAQs into the slave: dynamic with FREE_DAQ, ALLOC_DAQ, ALLOC_ODT
        /// and ALLOC_ODT_ENTRY first, static by clearing the predefined lists; then SET_DAQ_PTR and
        /// WRITE_DAQ for every entry.
        /// </summary>
        protected bool writeDAQLists(bool dynamic)
        {
            // The lists are read from a copy: DTOs arriving meanwhile need the lock of DAQs on the
            // receiving thread, which also brings the responses.
            List<DAQList> lists;
            lock (DAQs)
                lists = DAQs.ToList();
            if (dynamic)
            {
                if (request(build(new CmdBase(CommandCode.FREE_DAQ)), out _) != CmdResult.OK
                    || lists.Count > 0 && request(build(new CmdAllocateDAQ((ushort)lists.Count)), out _) != CmdResult.OK)
                    return false;
                foreach (var list in lists)
                {
                    if (request(build(new CmdAllocateODT(list.DAQNo, (byte)list.ODTs.Count)), out _) != CmdResult.OK)
                        return false;
                }
                foreach (var list in lists)
                {
                    foreach (var kvp in list.ODTs)
                    {
                        if (request(build(new CmdAllocateODTEntry(list.DAQNo, kvp.Key, (byte)kvp.Value.Count)), out _) != CmdResult.OK)
                            return false;
                    }
                }
            }
            else
            {
                foreach (var list in lists)
                {
                    if (request(build(new CmdList(CommandCode.CLEAR_DAQ_LIST, list.DAQNo)), out _) != CmdResult.OK)
                        return false;
                }
            }
            foreach (var list in lists)
            {
                foreach (var kvp in list.ODTs)
                {
                    if (request(build(new CmdSetDAQPtr(list.DAQNo, kvp.Key, 0)), out _) != CmdResult.OK)
                        return false;
                    foreach (var entry in kvp.Value)
                    {
                        if (request(build(new CmdWriteDAQ((byte)entry.Size, entry.AddressExtension, entry.Address)), out _) != CmdResult.OK)
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// SET_DAQ_LIST_MODE and START_STOP_DAQ_LIST for every list (SELECT, then one
        /// START_STOP_SYNCH when synchronous); the first PIDs come from the responses.
        /// </summary>
        public override bool startMeasurements(bool synchronous)
        {
            if (!Connected)
                return false;
            List<DAQList> lists;
            lock (DAQs)
                lists = DAQs.ToList();
            mTimestampValid = false;
            // After a stop the DAQ time counts from 0 again, so the samples of the last measurement go.
            TimeBase.resetDAQTime();
            foreach (var list in lists)
            {
                list.CycleData = null;
                foreach (var odt in list.ODTs.Values)
                    odt.ForEach(entry => entry.clear());
                if (request(build(new CmdSetDAQListMode(list.Timestamp ? DAQ_MODE_TIMESTAMP : (byte)0, list.DAQNo, list.EventChannel, list.Prescaler, list.Priority)), out _) != CmdResult.OK)
                    return false;
                if (request(build(new CmdStartStopDAQList(synchronous ? StartStopMode.SELECT : StartStopMode.START, list.DAQNo)), out byte[] data) != CmdResult.OK)
                    return false;
                list.FirstPID = read<RespStartStopDAQList>(data).FirstPID;
            }
            return !synchronous || lists.Count == 0 || request(build(new CmdStartStopSynch(StartStopMode.START)), out _) == CmdResult.OK;
        }

        public override bool stopMeasurements(bool synchronous)
        {
            if (!Connected)
                return false;
            if (synchronous)
                return request(build(new CmdStartStopSynch(StartStopMode.STOP)), out _) == CmdResult.OK;
            List<DAQList> lists;
            lock (DAQs)
                lists = DAQs.ToList();
            foreach (var list in lists)
            {
                if (request(build(new CmdStartStopDAQList(StartStopMode.STOP, list.DAQNo)), out _) != CmdResult.OK)
                    return false;
            }
            return true;
        }

        #endregion
    }
}
