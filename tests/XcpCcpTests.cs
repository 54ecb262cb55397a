/*
 * Checks the XCP and CCP masters at the packet level and end to end. ScriptedMaster replaces the
 * transport of XCPMasterBase with a delegate that answers each sent packet on a background thread.
 * This lets framing, timeouts, error and event packets, DAQ layout and DTO decoding be checked
 * byte by byte. ScriptedBus does the same for a CANProvider, delivering the answers before send
 * returns. The end-to-end tests parse A2L/test.a2l from the output folder and drive XCPMaster,
 * CCPMaster or the program's CCP tab against these buses, or against a TCP listener on a loopback
 * port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using Xunit;

namespace Tests
{
    public class XcpCcpTests
    {
        /// <summary>
        /// A master whose transport is a scripted slave: each sent packet goes to Slave, whose
        /// answers come back through the master's receive path on another thread.
        /// </summary>
        sealed class ScriptedMaster : XCPMasterBase
        {
            /// <summary>
            /// Every packet handed to sendPacket, in order and without a transport header; the
            /// tests clear it to look at one exchange.
            /// </summary>
            public readonly List<byte[]> Sent = new List<byte[]>();
            /// <summary>
            /// By default every packet gets a lone 0xFF, a positive response. Returning null sends
            /// nothing, and a null entry in the list delays the answers after it by 450 ms.
            /// </summary>
            public Func<byte[], IEnumerable<byte[]>> Slave = p => new[] { new byte[] { 0xFF } };

            public ScriptedMaster(int t1 = 200, int t7 = 200)
            {
                // Index 0 of mTimings takes t1 and index 6 takes t7; the tests use them as the T1
                // response timeout and the T7 wait after a pending event, in milliseconds.
                mTimings[0] = t1;
                mTimings[6] = t7;
            }

            protected override bool sendPacket(byte[] packet, ushort ctr)
            {
                Sent.Add(packet);
                // Slave runs on the sending thread and its answers are copied to a list first;
                // they then reach onPacketReceived from a new background thread, so sendPacket
                // returns before any answer arrives.
                var answers = Slave(packet)?.ToList();
                if (answers != null)
                    new Thread(() => { foreach (var a in answers) if (a == null) Thread.Sleep(450); else onPacketReceived(a); }) { IsBackground = true }.Start();
                return true;
            }

            /// <summary>
            /// Feeds a packet, such as a DTO, into the receive path on the caller's thread.
            /// </summary>
            public void receive(byte[] packet) => onPacketReceived(packet);

            /// <summary>
            /// Left empty: the tests build their layouts through addToLayout.
            /// </summary>
            public override void configureMeasurements(IList<DAQMeasurement> measurements) { }

            protected override bool persistData() => true;

            /// <summary>
            /// Write-only access to the base class's error handler, so a test can collect the error
            /// codes.
            /// </summary>
            public EventHandler<XCPErrorArgs> OnError { set { mOnError = value; } }

            /// <summary>
            /// Exposes the protected writeDAQLists; true writes the lists dynamically, with
            /// FREE_DAQ and the ALLOC commands first.
            /// </summary>
            public bool writeLists(bool dynamic) => writeDAQLists(dynamic);

            public void setDAQInfo(DAQKeyByte key, DAQTimestampMode tsMode, ushort maxDTO, byte maxEntrySize = 0)
            {
                // Sets, without any exchange, the DAQ properties that the layout and DTO decoding
                // read. MAX_DTO comes from maxDTO. The processor info takes key as the
                // identification field type. The resolution info takes tsMode and maxEntrySize as
                // the largest ODT entry, with 1 as granularity and timestamp ticks.
                mMaxDTO = maxDTO;
                DAQProcInfo = new RespGetDAQProcessorInfo(DAQProperties.DAQ_EVENT_LIST_TIMESTAMP_SUPPORTED, 4, 4, 0, key);
                DAQResolutionInfo = new RespGetDAQResolutionInfo(1, maxEntrySize, 1, maxEntrySize, tsMode, 1);
            }

            public CmdResult connect()
            {
                // Connects in normal mode and drops the response, which stays readable as
                // ConnectResponse.
                return Connect(ConnectMode.Normal, out _);
            }
        }

        /// <summary>
        /// A CONNECT response without transport header: CAL_PAG and DAQ resources, the given comm
        /// mode basic, MAX_CTO 8, MAX_DTO 8, and 1 for both layer versions.
        /// </summary>
        static byte[] connectResponse(CommModeBasic basic = 0) =>
            XCPFrame.toByteArray(XCP_HEADER_LEN.NONE, 0, new RespConnect(ResourceType.CAL_PAG | ResourceType.DAQ, basic, 8, 8, 1, 1));

        [Fact]
        public void EthernetFrames_MasterCommandsReachTheSlaveAndResponsesTheMaster()
        {
            // The master frames SET_MTA with LEN and CTR words; the slave's stream buffer gets it
            // split over two reads, together with the start of the next frame.
            var setMta = XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, 0x1234, new CmdSetMTA(3, 0x80001000));
            var upload = XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, 0x1235, new CmdUpload(CommandCode.UPLOAD, 4));
            // The frame is LEN 8 and CTR 0x1234 as Intel words, then the command code, two
            // reserved bytes, extension 3 and the address low byte first.
            Assert.Equal(new byte[] { 8, 0, 0x34, 0x12, (byte)CommandCode.SET_MTA, 0, 0, 3, 0x00, 0x10, 0x00, 0x80 }, setMta);
            var stream = setMta.Concat(upload).ToArray();
            var buffer = new XCPReceiveBuffer(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL);
            // The first 5 bytes are the 4-byte header and one data byte, less than LEN, so no
            // frame is ready yet. The rest completes SET_MTA and also carries all of UPLOAD, which
            // stays buffered.
            Assert.False(buffer.getFrameFromData(XCPType.TCP, null, stream.Take(5).ToArray(), out _));
            Assert.True(buffer.getFrameFromData(XCPType.TCP, null, stream.Skip(5).ToArray(), out XCPFrame frame));
            Assert.Equal(0x1234, frame.Ctr);
            Extensions.convertToReference(frame.Data, out CmdSetMTA cmd);
            Assert.Equal(0x80001000u, cmd.Address);
            Assert.Equal(3, cmd.AddressExtension);
            // A null data argument takes the next frame from what is already buffered; once UPLOAD
            // is taken, nothing is left.
            Assert.True(buffer.getFrameFromData(XCPType.TCP, null, null, out frame));
            Assert.Equal((byte)CommandCode.UPLOAD, frame.Data[0]);
            Assert.False(buffer.getFrameFromData(XCPType.TCP, null, null, out _));

            // The slave's GET_ID response with the ID bytes appended, read back by the master.
            var resp = XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, 7, new RespGetID(GetIDRespType.ID_TRANSFER_MODE_UPLOAD, 3), new byte[] { 0x41, 0x42, 0x43 });
            // Data is the RespGetID struct followed by the 3 ID bytes: 0xFF, mode 1, two reserved
            // bytes, the length 3 as a 4-byte Intel value, then the ID itself.
            var rx = new XCPFrame(XCPType.UDP, null, resp, false, XCP_HEADER_LEN.HEADER_LEN_CTR_WORD);
            Assert.Equal(7, rx.Ctr);
            Assert.Equal(Marshal.SizeOf(typeof(RespGetID)) + 3, rx.Data.Length);
            Assert.Equal(new byte[] { 0xFF, 1, 0, 0, 3, 0, 0, 0, 0x41, 0x42, 0x43 }, rx.Data);
        }

        [Fact]
        public void CanFrames_CarryThePacketWithoutHeaderAndDownloadFillsTheFrame()
        {
            // On CAN a frame is the packet itself: a DOWNLOAD of 10 bytes goes out as one frame of
            // 6 data bytes and, the slave answering only the last, 4 more in a second DOWNLOAD.
            var m = new ScriptedMaster();
            // Only CONNECT gets the full response; every other command gets a bare 0xFF.
            m.Slave = p => p[0] == (byte)CommandCode.CONNECT ? new[] { connectResponse() } : new[] { new byte[] { 0xFF } };
            Assert.Equal(CmdResult.OK, m.connect());
            // Clearing after CONNECT makes Sent[0] the first packet of the download.
            m.Sent.Clear();
            // MAX_CTO is 8, and a DOWNLOAD spends 2 bytes on code and count, so it carries at most
            // 6 data bytes. The 10 bytes therefore go out as SET_MTA 0x1000, a DOWNLOAD of 6 and a
            // DOWNLOAD of the last 4, and the short packet is not padded to 8.
            Assert.True(m.download(0, 0x1000, Enumerable.Range(1, 10).Select(i => (byte)i).ToArray()));
            Assert.Equal(new byte[] { (byte)CommandCode.SET_MTA, 0, 0, 0, 0x00, 0x10, 0, 0 }, m.Sent[0]);
            Assert.Equal(new byte[] { (byte)CommandCode.DOWNLOAD, 6, 1, 2, 3, 4, 5, 6 }, m.Sent[1]);
            Assert.Equal(new byte[] { (byte)CommandCode.DOWNLOAD, 4, 7, 8, 9, 10 }, m.Sent[2]);
            // Read back as a CAN frame without header, Data is the whole packet unchanged.
            var f = new XCPFrame(XCPType.CAN, string.Empty, m.Sent[2], true, XCP_HEADER_LEN.NONE);
            Assert.Equal(m.Sent[2], f.Data);
        }

        [Fact]
        public void Connect_ReadsByteOrderAndGranularityAndSwapsMotorolaFields()
        {
            var m = new ScriptedMaster();
            // BYTE_ORDER in comm mode basic marks a Motorola slave, and AddressGranularity1 makes
            // the master report WORD.
            var resp = connectResponse(CommModeBasic.BYTE_ORDER | CommModeBasic.AddressGranularity1);
            resp[4] = 0x00; resp[5] = 0x40; // MAX_DTO 64 in Motorola order
            m.Slave = p => new[] { resp };
            Assert.Equal(CmdResult.OK, m.connect());
            Assert.True(m.Connected);
            Assert.Equal(64, m.ConnectResponse.MaxDTO);
            Assert.Equal(BYTEORDER_TYPE.MSB_FIRST, m.ByteOrder);
            Assert.Equal("WORD", m.StrAddressGranularity);
            // Commands now go out in Motorola order.
            m.Slave = p => new[] { new byte[] { 0xFF } };
            m.Sent.Clear();
            // After such a CONNECT, SET_MTA sends the address high byte first: 0x01020304 as 1, 2,
            // 3, 4.
            Assert.True(m.upload(0, 0x01020304, 0, out _));
            Assert.Equal(new byte[] { (byte)CommandCode.SET_MTA, 0, 0, 0, 1, 2, 3, 4 }, m.Sent[0]);
        }

        [Fact]
        public void Request_TimeoutSendsSynchAndRepeatsOnce()
        {
            // T1 of 100 ms keeps the wait short, and the slave never answers.
            var m = new ScriptedMaster(t1: 100);
            m.Slave = p => null;
            // After the timeout the master sends SYNCH and repeats GET_STATUS once, then gives up
            // with ERR_TIMEOUT, which also becomes LastErrorEnum.
            Assert.Equal(CmdResult.ERR_TIMEOUT, m.readStatus());
            Assert.Equal(CmdResult.ERR_TIMEOUT, m.LastErrorEnum);
            Assert.Equal(new[] { CommandCode.GET_STATUS, CommandCode.SYNCH, CommandCode.GET_STATUS }, m.Sent.Select(p => (CommandCode)p[0]).ToArray());
            // CONNECT is not repeated.
            m.Sent.Clear();
            Assert.Equal(CmdResult.ERR_TIMEOUT, m.connect());
            Assert.Single(m.Sent);
            Assert.False(m.Connected);
        }

        [Fact]
        public void Request_ErrorPacketGivesItsCodeAndRaisesOnError_PendingExtendsTheWait()
        {
            var m = new ScriptedMaster(t1: 300, t7: 1500);
            var errors = new List<CmdResult>();
            m.OnError = (s, e) => errors.Add(e.ErrorCode);
            // 0xFE is the error packet; its second byte is the code. readStatus returns it, stores
            // it in LastErrorEnum and passes it to OnError without sending the command again.
            m.Slave = p => new[] { new byte[] { 0xFE, (byte)CmdResult.ERR_ACCESS_LOCKED } };
            Assert.Equal(CmdResult.ERR_ACCESS_LOCKED, m.readStatus());
            Assert.Equal(CmdResult.ERR_ACCESS_LOCKED, m.LastErrorEnum);
            Assert.Single(m.Sent);
            Assert.Equal(new[] { CmdResult.ERR_ACCESS_LOCKED }, errors.ToArray());
            Assert.Equal(1, m.ErrorsReceived);
            // resetLastError sets LastErrorEnum back to OK.
            m.resetLastError();
            Assert.Equal(CmdResult.OK, m.LastErrorEnum);

            // EV_CMD_PENDING, then the response 450 ms later: past T1 (300 ms), within T7.
            var status = XCPFrame.toByteArray(XCP_HEADER_LEN.NONE, 0, new RespGetStatus(SessionState.Connected, ResourceType.PGM, 0x0102));
            m.Sent.Clear();
            // 0xFD is an event packet; EV_CMD_PENDING keeps the master waiting past T1, and the
            // null entry makes ScriptedMaster hold the status response for 450 ms.
            m.Slave = p => new[] { new byte[] { 0xFD, (byte)EventCodes.PENDING }, null, status };
            Assert.Equal(CmdResult.OK, m.readStatus());
            Assert.Single(m.Sent);
            Assert.Equal(ResourceType.PGM, m.StatusResponse.ResourceProtectionState);
            Assert.Equal(0x0102, m.StatusResponse.SessionConfigurationId);
            Assert.Equal(1, m.EventsReceived);
        }

        /// <summary>
        /// A DTO as the simulator builds it: PID, the rest of the identification field, the
        /// timestamp on the first ODT, the data.
        /// </summary>
        static byte[] dto(DAQKeyByte key, byte pid, ushort daqNo, byte[] timestamp, params byte[] data)
        {
            // The PID comes first in every layout.
            var l = new List<byte> { pid };
            // Key 0, the absolute type, adds nothing after the PID. Relative byte adds the list
            // number as one byte, relative word adds it as an Intel word, and the aligned form
            // puts a fill byte before that word. For list 1 the results are PID 1, PID 1 0, and
            // PID 0 1 0.
            switch (key)
            {
                case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE: l.Add((byte)daqNo); break;
                case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD: l.AddRange(BitConverter.GetBytes(daqNo)); break;
                case DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED: l.Add(0); l.AddRange(BitConverter.GetBytes(daqNo)); break;
            }
            if (timestamp != null)
                l.AddRange(timestamp);
            l.AddRange(data);
            return l.ToArray();
        }

        [Theory]
        [InlineData((DAQKeyByte)0, false)]
        [InlineData((DAQKeyByte)0, true)]
        [InlineData(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE, false)]
        [InlineData(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE, true)]
        [InlineData(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD, false)]
        [InlineData(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD, true)]
        [InlineData(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED, false)]
        [InlineData(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED, true)]
        public void DTO_DecodedForEachIdFieldType(DAQKeyByte key, bool timestamp)
        {
            var m = new ScriptedMaster();
            // Word timestamps are used when asked for; 0x60 sets unit 6, which the next test
            // treats as 1 ms. MAX_DTO is 16.
            m.setDAQInfo(key, (timestamp ? DAQTimestampMode.TIMESTAMP_SIZE_WORD : 0) | (DAQTimestampMode)0x60, 16);
            // Two lists; list 1 has two ODTs: a 16-byte value split over them, then 2 bytes.
            Assert.NotNull(m.addToLayout(0, 0, 0, 0, 0x100, 0, 1, 0));
            // The 16-byte value cannot fit one 16-byte DTO with its header, so it is split over
            // ODTs 0 and 1 of list 1, and the 2-byte value follows it in ODT 1.
            var big = m.addToLayout(1, 1, 0, 0, 0x200, 0, 16, 0);
            var small = m.addToLayout(1, 1, 0, 0, 0x300, 0, 2, 0);
            var list0 = m.DAQs.find(0);
            var list1 = m.DAQs.find(1);
            Assert.Equal(timestamp, list1.Timestamp);
            Assert.Equal(2, list1.ODTs.Count);
            // With absolute IDs, list 0 owns PID 0 and list 1 PIDs 1 and 2 for its two ODTs. With
            // relative IDs the PID is the ODT number and the list number follows it.
            list0.FirstPID = 0;
            list1.FirstPID = 1;
            var received = new List<ValuesReceivedEventArgs>();
            m.OnValuesReceived += (s, e) => received.Add(e);
            bool abs = key == 0;

            byte[] ts(ushort t) => timestamp ? BitConverter.GetBytes(t) : null;
            // Data bytes in the first DTO are 16, less the ID field (1 absolute, 2 relative byte,
            // 3 relative word, 4 aligned), less a 2-byte timestamp if present. For relative word
            // with timestamp that is 16 - 3 - 2 = 11, so 5 value bytes and the 2-byte value go in
            // the second DTO.
            int payload0 = 16 - (abs ? 1 : key == DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE ? 2 : key == DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD ? 3 : 4) - (timestamp ? 2 : 0);
            var values = Enumerable.Range(1, 16).Select(i => (byte)(0x10 + i)).ToArray();
            var first = dto(key, (byte)(abs ? 1 : 0), 1, ts(1000), values.Take(payload0).ToArray());
            // decodeDTO finds the list from the ID field, the ODT, the offset where data starts
            // (the header size, 16 - payload0) and the timestamp, which only ODT 0 carries;
            // receive then stores the data.
            Assert.True(m.decodeDTO(first, out DAQList list, out byte odt, out int offset, out uint? stamp));
            Assert.Same(list1, list);
            Assert.Equal(0, odt);
            Assert.Equal(16 - payload0, offset);
            Assert.Equal(timestamp ? 1000u : (uint?)null, stamp);
            m.receive(first);

            var rest = values.Skip(payload0).Concat(new byte[] { 0xAA, 0xBB }).ToArray();
            var second = dto(key, (byte)(abs ? 2 : 1), 1, null, rest);
            Assert.True(m.decodeDTO(second, out list, out odt, out offset, out stamp));
            Assert.Equal(1, odt);
            Assert.Null(stamp);
            m.receive(second);

            // The split value is whole again, and the list sample holds all data in order.
            Assert.True(big[0].getRawSample(-1, out _, out byte[] value));
            Assert.Equal(values, value);
            Assert.True(small[0].getRawSample(0, out _, out value));
            Assert.Equal(new byte[] { 0xAA, 0xBB }, value);
            // ValuesReceived is raised once for the list cycle, after both ODTs, with their data
            // in order.
            Assert.Single(received);
            Assert.Equal(1, received[0].DAQListNo);
            Assert.Equal(values.Concat(new byte[] { 0xAA, 0xBB }), received[0].Data);

            // A PID no list claims is dropped.
            Assert.False(m.decodeDTO(dto(key, 9, abs ? (ushort)0 : (ushort)7, null, 1), out _, out _, out _, out _));
        }

        [Fact]
        public void DTO_TimestampsCountOnOverTheWrap()
        {
            var m = new ScriptedMaster();
            // 1-byte timestamps in units of 1 ms (unit 6).
            m.setDAQInfo(0, DAQTimestampMode.TIMESTAMP_SIZE_BYTE | (DAQTimestampMode)0x60, 8);
            // List 0 holds one 1-byte entry, and its Timestamp flag is switched on by hand.
            var e = m.addToLayout(0, 0, 0, 0, 0x100, 0, 1, 0);
            m.DAQs[0].Timestamp = true;
            // Each packet is PID 0, a 1-byte timestamp and the data byte. The counter wraps at
            // 256, so 250 then 4 is a step of 256 - 250 + 4 = 10 ticks, 0.010 s, and not 4 - 250.
            m.receive(new byte[] { 0, 250, 1 });
            m.receive(new byte[] { 0, 4, 2 });
            Assert.True(e[0].getRawSample(0, out double t0, out _));
            Assert.True(e[0].getRawSample(1, out double t1, out _));
            Assert.Equal(0.010, t1 - t0, 6);
        }

        [Fact]
        public void DynamicLayout_FillsODTsUpToMaxDTOAndSplitsLargeValues()
        {
            var m = new ScriptedMaster();
            // MAX_DTO 8, relative byte ID field (2 bytes), 2-byte timestamps: the first ODT takes 4
            // data bytes, the next ones 6; entries hold at most 4 bytes.
            m.setDAQInfo(DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE, DAQTimestampMode.TIMESTAMP_SIZE_WORD, 8, 4);
            // Each entry prints as address+DataOffset:size, and the ODTs are joined by |. ODT 0
            // takes a and the first 2 bytes of b, 4 in all. ODT 1 takes b's other 2 at offset 2
            // and the first 4 of c, entries holding 4. ODT 2 takes c's last 4 at offset 4, 14
            // bytes in all.
            var a = m.addToLayout(5, 2, 3, 0, 0x1000, 0, 2, 0);
            var b = m.addToLayout(5, 2, 3, 0, 0x2000, 0, 4, 1);
            var c = m.addToLayout(5, 2, 3, 0, 0x3000, 0, 8, 0);
            var list = m.DAQs.find(5);
            Assert.True(list.Timestamp);
            Assert.Equal(2, list.EventChannel);
            string layout = string.Join(" | ", list.ODTs.OrderBy(k => k.Key).Select(k => string.Join(",", k.Value.Select(e => $"{e.Address:X}+{e.DataOffset}:{e.Size}"))));
            Assert.Equal("1000+0:2,2000+0:2 | 2002+2:2,3000+0:4 | 3004+4:4", layout);
            // The second part of b points back to the first through First and carries Index 1.
            Assert.Same(b[0], b[1].First);
            Assert.Equal(1, b[1].Index);

            // A list of at most 3 ODTs has no room for 8 more bytes; nothing is left behind.
            Assert.Null(m.addToLayout(5, 2, 3, 0, 0x4000, 0, 8, 0));
            Assert.Equal(3, list.ODTs.Count);
            Assert.Equal(14, list.DataSize);
            // Another event gets its own list.
            Assert.NotNull(m.addToLayout(6, 3, 3, 0, 0x4000, 0, 8, 0));
            Assert.Equal(2, m.DAQs.Count);

            // Written dynamically: free, allocate lists, ODTs and entries, then point and write.
            Assert.True(m.writeLists(true));
            var codes = m.Sent.Select(p => (CommandCode)p[0]).ToList();
            // Order: FREE_DAQ, one ALLOC_DAQ for both lists, then ALLOC_ODT for list 5 with 3
            // (code, reserved, list as Intel word, count) and for list 6. ALLOC_ODT_ENTRY is sent
            // once per ODT, 3 + 2 = 5 times, and Sent[5] gives ODT 1 of list 5 two entries.
            Assert.Equal(new[] { CommandCode.FREE_DAQ, CommandCode.ALLOC_DAQ, CommandCode.ALLOC_ODT, CommandCode.ALLOC_ODT }, codes.Take(4).ToArray());
            Assert.Equal(5, codes.Count(c => c == CommandCode.ALLOC_ODT_ENTRY));
            Assert.Equal(new byte[] { (byte)CommandCode.ALLOC_ODT, 0, 5, 0, 3 }, m.Sent[2]);
            Assert.Equal(new byte[] { (byte)CommandCode.ALLOC_ODT_ENTRY, 0, 5, 0, 1, 2 }, m.Sent[5]);
            // SET_DAQ_PTR points at list 5, ODT 0, entry 0. WRITE_DAQ then sends 0xFF for no bit
            // offset, size 2, extension 0 and address 0x1000 low byte first, once per entry: 5 for
            // list 5 and 2 for list 6.
            int ptr = codes.IndexOf(CommandCode.SET_DAQ_PTR);
            Assert.Equal(new byte[] { (byte)CommandCode.SET_DAQ_PTR, 0, 5, 0, 0, 0 }, m.Sent[ptr]);
            Assert.Equal(new byte[] { (byte)CommandCode.WRITE_DAQ, 0xFF, 2, 0, 0x00, 0x10, 0, 0 }, m.Sent[ptr + 1]);
            Assert.Equal(7, codes.Count(c => c == CommandCode.WRITE_DAQ));
        }

        [Fact]
        public void StartMeasurements_WritesModeSelectsAndStartsInSync()
        {
            var m = new ScriptedMaster();
            // START_STOP_DAQ_LIST is answered with 0xFF and FIRST_PID 7; every other command gets
            // a bare 0xFF.
            m.Slave = p => p[0] == (byte)CommandCode.CONNECT ? new[] { connectResponse() }
                : p[0] == (byte)CommandCode.START_STOP_DAQ_LIST ? new[] { new byte[] { 0xFF, 7 } } : new[] { new byte[] { 0xFF } };
            m.connect();
            m.setDAQInfo(0, DAQTimestampMode.TIMESTAMP_SIZE_WORD, 8);
            // One entry on list 2 for event 9, with word timestamps from setDAQInfo.
            m.addToLayout(2, 9, 0, 0, 0x1000, 0, 4, 0);
            m.Sent.Clear();
            Assert.True(m.startMeasurements(true));
            Assert.Equal(new[] { CommandCode.SET_DAQ_LIST_MODE, CommandCode.START_STOP_DAQ_LIST, CommandCode.START_STOP_SYNCH }, m.Sent.Select(p => (CommandCode)p[0]).ToArray());
            // SET_DAQ_LIST_MODE carries the mode with its timestamp bit, list 2 and event 9 as
            // Intel words, prescaler 1 and priority 0.
            Assert.Equal(new byte[] { (byte)CommandCode.SET_DAQ_LIST_MODE, XCPMasterBase.DAQ_MODE_TIMESTAMP, 2, 0, 9, 0, 1, 0 }, m.Sent[0]);
            // The list is selected and then started with the others through START_STOP_SYNCH; the
            // FIRST_PID from the select response is stored in the list.
            Assert.Equal((byte)StartStopMode.SELECT, m.Sent[1][1]);
            Assert.Equal((byte)StartStopMode.START, m.Sent[2][1]);
            Assert.Equal(7, m.DAQs[0].FirstPID);
        }
    
        /// <summary>
        /// The CCP tab as the program makes it (A2lTabPage for the module's TP_BLOB) keeps
        /// connecting while the slave is silent: a slave answering CONNECT only from its second
        /// try ends connected without Pause/Enable.
        /// </summary>
        [Fact]
        public void CcpTab_KeepsConnectingUntilTheSlaveAnswers()
        {
            using (var parser = parseTestA2L())
            using (var bus = new ScriptedBus())
            using (var main = new ASAP2Demo.MainView())
            using (var view = new ASAP2Demo.A2LView(main, parser))
            {
                int connects = 0;
                // The first CONNECT gets no answer. Later ones, and every other command, get a CRM
                // on 0x7E1: 0xFF, return code 0 and the counter d[1] of the CRO.
                bus.Slave = (id, d) => d[0] == (byte)bravelia.Comm.CCP.CommandCode.CONNECT && ++connects < 2
                    ? null
                    : answer(0x7E1, 0xFF, 0, d[1], 0, 0, 0, 0, 0);
                var tp = parser.Project.getNode<A2LMODULE>().getCCPInterface();
                // The scripted bus is placed in the CCP interface's Tag before the tab is made for
                // it.
                tp.Tag = bus;
                // The A2L view's tab control is the private field tcA2L, reached by reflection.
                var tabs = (System.Windows.Forms.TabControl)view.GetType().GetField("tcA2L", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);
                tabs.TabPages.Add(new ASAP2Demo.A2lTabPage(view, parser.Project, tp, false));
                tabs.SelectedIndex = tabs.TabCount - 1;
                view.Show();
                var master = ((ProjectTag)parser.Project.Tag).Master;
                var until = DateTime.Now.AddSeconds(15);
                // The master may not exist at first, so it is read again on each pass; DoEvents
                // keeps the form's messages running on this thread for up to 15 s.
                while ((master == null || !master.Connected) && DateTime.Now < until)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                    master = ((ProjectTag)parser.Project.Tag).Master;
                }
                Assert.True(master.Connected);
                // Two means the silent first try and the answered second, with no CONNECT after
                // it.
                Assert.Equal(2, connects);
                view.Close();
            }
        }

        /// <summary>
        /// A CAN bus whose other end is a scripted slave: each frame sent goes to Slave, whose
        /// (ID, data) answers come back through the provider's clients at once.
        /// </summary>
        sealed class ScriptedBus : CANProvider
        {
            /// <summary>
            /// Every frame sent; send adds under a lock on the list, and the tests take the same
            /// lock when clearing it.
            /// </summary>
            public readonly List<Tuple<uint, byte[]>> Sent = new List<Tuple<uint, byte[]>>();
            public Func<uint, byte[], IEnumerable<Tuple<uint, byte[]>>> Slave = (id, d) => null;

            /// <summary>
            /// Returns the data length as the number of bytes sent; type is not used.
            /// </summary>
            public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
            {
                lock (Sent)
                    Sent.Add(Tuple.Create(canID, data));
                // The answers arrive before send returns, as a fast slave's would before the
                // master waits.
                foreach (var a in Slave(canID, data) ?? Enumerable.Empty<Tuple<uint, byte[]>>())
                    deliver(a.Item1, a.Item2);
                return data.Length;
            }

            /// <summary>
            /// Hands the frame to the provider's receivers as a CAN 2.0B frame with a null bus
            /// name.
            /// </summary>
            public void deliver(uint id, byte[] data)
            {
                string bus = null;
                hasReceived(new CANFrame(ref bus, id, data, false, FrameType.CAN20B));
            }

            public override bool isAvailable() => true;
            public override void close() { }
            /// <summary>
            /// Always reports no frame; frames reach the master only through deliver.
            /// </summary>
            public override int onReceive(out CANFrame frame) { frame = null; return -1; }
        }

        /// <summary>
        /// The test A2L, its XCP on TCP port replaced by tcpPort when given.
        /// </summary>
        static A2LParser parseTestA2L(int tcpPort = 0)
        {
            string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test.a2l");
            // The port is replaced in a copy beside the original, and the copy is parsed. If
            // test.a2l lacks the exact text "XCP_ON_TCP_IP 0x0100 5555", the copy keeps the old
            // port.
            if (tcpPort != 0)
            {
                string copy = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test_xcp_tcp.a2l");
                System.IO.File.WriteAllText(copy, System.IO.File.ReadAllText(path).Replace("XCP_ON_TCP_IP 0x0100 5555", "XCP_ON_TCP_IP 0x0100 " + tcpPort));
                path = copy;
            }
            var parser = new A2LParser();
            parser.parse(path, false, System.Text.Encoding.UTF8, true);
            return parser;
        }

        /// <summary>
        /// One answer frame on id with the given bytes.
        /// </summary>
        static IEnumerable<Tuple<uint, byte[]>> answer(uint id, params byte[] data) => new[] { Tuple.Create(id, data) };

        [Fact]
        public void XcpOnCan_ConnectsConfiguresStaticDAQAndDecodesTheDTOs()
        {
            using (var parser = parseTestA2L())
            using (var bus = new ScriptedBus())
            {
                var module = parser.Project.getNode<A2LMODULE>();
                // Uses the module's first XCP on CAN interface; its pl and daq settings are handed
                // to the master.
                var can = module.getXCPInterfaces().OfType<A2LXCP_ON_CAN>().First();
                can.getSettings(out var pl, out _, out _, out var daq, out _);
                // A Motorola slave with word granularity, DAQ lists with a relative byte ID field.
                bus.Slave = (id, d) =>
                {
                    switch ((CommandCode)d[0])
                    {
                        // CONNECT answer: 0xFF, resources, comm mode basic 0x03 for the Motorola
                        // slave with word granularity, MAX_CTO 8, MAX_DTO 8 high byte first, and
                        // versions 1 and 1.
                        case CommandCode.CONNECT: return answer(0x201, 0xFF, 0x05, 0x03, 8, 0, 8, 1, 1);
                        // Processor info: properties 0, MAX_DAQ 2 and MAX_EVENT 2 high byte first,
                        // MIN_DAQ 0, then the key byte for the relative byte ID field.
                        case CommandCode.GET_DAQ_PROCESSOR_INFO: return answer(0x201, 0xFF, 0, 0, 2, 0, 2, 0, 0x40);
                        // Resolution info: entries of granularity 1 and at most 7 bytes for DAQ
                        // and STIM, and timestamp mode and ticks 0.
                        case CommandCode.GET_DAQ_RESOLUTION_INFO: return answer(0x201, 0xFF, 1, 7, 1, 7, 0, 0, 0);
                        case CommandCode.START_STOP_DAQ_LIST: return answer(0x201, 0xFF, 0);
                        default: return answer(0x201, 0xFF);
                    }
                };
                using (var m = new XCPMaster(ConnectBehaviourType.Active | ConnectBehaviourType.Passive, bus, can, pl, daq, null, null, null, null))
                {
                    Assert.Equal(CmdResult.OK, m.Connect(ConnectMode.Normal, out RespConnect resp));
                    // CONNECT goes out on 0x200 as just 0xFF 0x00, unpadded.
                    Assert.Equal(new byte[] { 0xFF, 0 }, bus.Sent[0].Item2);
                    Assert.Equal(0x200u, bus.Sent[0].Item1);
                    Assert.Equal(CmdResult.OK, m.readDAQInfo());

                    var nEngine = module.getNodeList<A2LMEASUREMENT>().First(x => x.Name == "nEngine");
                    var aTemps = module.getNodeList<A2LMEASUREMENT>().First(x => x.Name == "aTemps");
                    // The second argument picks the element: 0 for nEngine and 4 for aTemps.
                    var list = new List<DAQMeasurement> { new DAQMeasurement(nEngine, 0), new DAQMeasurement(aTemps, 4) };
                    lock (bus.Sent) bus.Sent.Clear();
                    m.configureMeasurements(list);
                    // The measurements passed in are removed as they are placed, so the list ends
                    // empty.
                    Assert.Empty(list);
                    // Static lists: the A2L list 0 is cleared, then filled at ODT 0 (Motorola order).
                    var cmds = bus.Sent.Select(f => f.Item2).ToList();
                    Assert.Equal(new byte[] { (byte)CommandCode.CLEAR_DAQ_LIST, 0, 0, 0 }, cmds[0]);
                    Assert.Equal(new byte[] { (byte)CommandCode.SET_DAQ_PTR, 0, 0, 0, 0, 0 }, cmds[1]);
                    // WRITE_DAQ for nEngine: no bit offset, size 2, extension 0, address
                    // 0xD0001000 high byte first; aTemps[4] is 1 byte at 0xD0001014.
                    Assert.Equal(new byte[] { (byte)CommandCode.WRITE_DAQ, 0xFF, 2, 0, 0xD0, 0x00, 0x10, 0x00 }, cmds[2]);
                    Assert.Equal(new byte[] { (byte)CommandCode.WRITE_DAQ, 0xFF, 1, 0, 0xD0, 0x00, 0x10, 0x14 }, cmds[3]);
                    Assert.Equal(1, m.DAQs[0].EventChannel);
                    Assert.True(m.startMeasurements(true));

                    // The list's DTO arrives on its own CAN ID: PID 0, list 0, nEngine 1000, aTemps[4] -5.
                    var received = new ManualResetEvent(false);
                    m.OnValuesReceived += (s, e) => received.Set();
                    // After PID 0 and list 0 come nEngine as 0x03E8 = 1000 high byte first and
                    // aTemps[4] as 0xFB, which is -5 as a signed byte.
                    bus.deliver(0x210, new byte[] { 0, 0, 0x03, 0xE8, 0xFB, 0, 0, 0 });
                    Assert.True(received.WaitOne(1000));
                    Assert.True(m.getDAQRawValue(nEngine, out double raw, -1, 0));
                    Assert.Equal(1000, raw);
                    Assert.True(m.getDAQPhysValue(nEngine, out double phys, -1, 0));
                    // The physical value must equal nEngine's own compu method applied to the raw
                    // 1000.
                    Assert.Equal(nEngine.RefCompuMethod.toPhysical(1000), phys);
                    Assert.True(m.getDAQRawValue(aTemps, out raw, -1, 4));
                    Assert.Equal(-5, raw);
                }
            }
        }

        [Fact]
        public void XcpOnCan_SlaveScanCollectsTheIDPairsAnsweringTheBroadcast()
        {
            using (var parser = parseTestA2L())
            using (var bus = new ScriptedBus())
            {
                var can = parser.Project.getNode<A2LMODULE>().getXCPInterfaces().OfType<A2LXCP_ON_CAN>().First();
                can.getSettings(out var pl, out _, out _, out var daq, out _);
                // Two slaves answer GET_SLAVE_ID with the pattern and their command ID (Intel).
                bus.Slave = (id, d) => id == 0x100 && d[0] == (byte)CommandCode.TRANSPORT_LAYER_CMD && d[1] == (byte)XCPonCAN.GET_SLAVE_ID
                    ? new[] { Tuple.Create(0x301u, new byte[] { 0xFF, d[2], d[3], d[4], 0x00, 0x03, 0, 0 }), Tuple.Create(0x401u, new byte[] { 0xFF, d[2], d[3], d[4], 0x00, 0x04, 0, 0 }) }
                    : null;
                using (var m = new XCPMaster(ConnectBehaviourType.Active | ConnectBehaviourType.Passive, bus, can, pl, daq, null, null, null, null))
                {
                    // The broadcast goes on 0x100, and getSlaveIDs collects (command ID, response
                    // ID) pairs, with 200 as its wait.
                    m.getSlaveIDs(bus, out IList<Tuple<uint, uint>> ids, 200);
                    // The order of the answers is not fixed, so the pairs are sorted before they
                    // are compared.
                    Assert.Equal(new[] { Tuple.Create(0x300u, 0x301u), Tuple.Create(0x400u, 0x401u) }, ids.OrderBy(t => t.Item1).ToArray());
                }
            }
        }

        [Fact]
        public void XcpOnTcp_AutoConnectReadsTheSlaveBeforeReportingTheConnection()
        {
            // The slave listens on a free port, which the A2L then names.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            using (var parser = parseTestA2L(((System.Net.IPEndPoint)listener.LocalEndpoint).Port))
            {
                var tcp = parser.Project.getNode<A2LMODULE>().getXCPInterfaces().OfType<A2LXCP_ON_TCP_IP>().First();
                tcp.getSettings(out var pl, out _, out _, out var daq, out _);
                var commands = new List<CommandCode>();
                // The slave side: reassembles the stream and answers each command with the
                // counter it came with.
                new Thread(() =>
                {
                    try
                    {
                        // Clients are accepted one after another, each with a new buffer. The loop
                        // ends only when listener.Stop makes AcceptTcpClient throw, and the empty
                        // catch then ends the thread.
                        while (true)
                        using (var client = listener.AcceptTcpClient())
                        {
                            var buffer = new XCPReceiveBuffer(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL);
                            var bytes = new byte[256];
                            int n;
                            while ((n = client.Client.Receive(bytes)) > 0)
                            {
                                var data = bytes.Take(n).ToArray();
                                // The first call passes the bytes just read, and later calls pass
                                // null to take further frames already buffered; each answer echoes
                                // the counter of its request.
                                while (buffer.getFrameFromData(XCPType.TCP, null, data, out XCPFrame f))
                                {
                                    data = null;
                                    var code = (CommandCode)f.Data[0];
                                    lock (commands) commands.Add(code);
                                    // CONNECT gets comm mode basic 0, so the slave is Intel;
                                    // GET_STATUS gets session configuration id 7; anything else
                                    // gets a bare positive response.
                                    byte[] resp = code == CommandCode.CONNECT
                                        ? XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, f.Ctr, new RespConnect(0, 0, 8, 8, 1, 1))
                                        : code == CommandCode.GET_STATUS
                                        ? XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, f.Ctr, new RespGetStatus(SessionState.Nothing, ResourceType.NONE, 7))
                                        : XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, f.Ctr, new RespBase());
                                    client.Client.Send(resp);
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
                try
                {
                    var connected = new ManualResetEvent(false);
                    RespGetStatus statusAtConnect = null;
                    XCPMaster m = null;
                    // m is declared first so the handler can capture it. When the handler sees
                    // Connected it copies StatusResponse, and id 7 there shows that GET_STATUS was
                    // answered before the connection was reported.
                    m = new XCPMaster(ConnectBehaviourType.AUTOCONNECT_DISCONNECT, tcp, pl, daq,
                        (sender, e) => { if (m.Connected) { statusAtConnect = m.StatusResponse; connected.Set(); } }, null, null, null);
                    using (m)
                    {
                        Assert.True(connected.WaitOne(5000));
                        Assert.Equal(7, statusAtConnect.SessionConfigurationId);
                        Assert.Equal(System.Net.IPAddress.Loopback, m.Address);
                        // STOP is set before Disconnect(-1); with it, Connected reads false
                        // afterwards.
                        m.ConnectBehaviour = ConnectBehaviourType.STOP;
                        m.Disconnect(-1);
                        Assert.False(m.Connected);
                    }
                    // The slave thread may still be adding commands, so the list is read under its
                    // lock.
                    lock (commands)
                        Assert.Equal(new[] { CommandCode.CONNECT, CommandCode.GET_STATUS }, commands.Take(2).ToArray());
                    Assert.Contains(CommandCode.DISCONNECT, commands);
                }
                finally
                {
                    listener.Stop();
                }
            }
        }

        [Fact]
        public void CcpOnCan_SendsFullCROsSetsUpDAQAndReportsErrors()
        {
            using (var parser = parseTestA2L())
            using (var bus = new ScriptedBus())
            {
                var tp = parser.Project.getNode<A2LMODULE>().getCCPInterface();
                // The slave answers each CRO with its counter.
                bus.Slave = (id, d) => d[0] == (byte)bravelia.Comm.CCP.CommandCode.UPLOAD
                    ? answer(0x7E1, 0xFF, 0, d[1], 1, 2, 3, 4, 5)
                    : answer(0x7E1, 0xFF, 0, d[1], 0, 0, 0, 0, 0);
                using (var m = new bravelia.Comm.CCP.CCPMaster(bus, tp))
                {
                    Assert.Equal(bravelia.Comm.CCP.CmdResult.Acknowledge, m.Connect());
                    Assert.True(m.Connected);
                    // CONNECT: 8 bytes on the command ID, station address Intel.
                    Assert.Equal(0x7E0u, bus.Sent[0].Item1);
                    // CONNECT CRO: code 0x01, counter 0, station address 0x1234 low byte first,
                    // padded to 8 bytes.
                    Assert.Equal(new byte[] { 0x01, 0, 0x34, 0x12, 0, 0, 0, 0 }, bus.Sent[0].Item2);
                    Assert.True(m.upload(0, 0x8000, 5, out byte[] data));
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, data);

                    // DAQ: list 0 of the A2L (QP_BLOB on 0x7E2) gets nEngine, its first PID 0x10.
                    var module = parser.Project.getNode<A2LMODULE>();
                    var nEngine = module.getNodeList<A2LMEASUREMENT>().First(x => x.Name == "nEngine");
                    // GET_DAQ_SIZE is answered with list size 8 and first PID 0x10.
                    bus.Slave = (id, d) => d[0] == (byte)bravelia.Comm.CCP.CommandCode.GET_DAQ_SIZE
                        ? answer(0x7E1, 0xFF, 0, d[1], 8, 0x10, 0, 0, 0)
                        : answer(0x7E1, 0xFF, 0, d[1], 0, 0, 0, 0, 0);
                    lock (bus.Sent) bus.Sent.Clear();
                    var list = new List<DAQMeasurement> { new DAQMeasurement(nEngine, 0) };
                    m.configureMeasurements(list);
                    Assert.Empty(list);
                    // GET_DAQ_SIZE (0x14): a counter not checked here, list 0, a reserved byte and
                    // the DTO ID 0x7E2 low byte first.
                    Assert.Equal(new byte[] { 0x14, bus.Sent[0].Item2[1], 0, 0, 0xE2, 0x07, 0, 0 }, bus.Sent[0].Item2);
                    // Sent[2] is WRITE_DAQ (0x16): size 2, extension 0 and address 0xD0001000,
                    // stored as 00 10 00 D0 in Intel order.
                    Assert.Equal(new byte[] { 0x16, bus.Sent[2].Item2[1], 2, 0, 0x00, 0x10, 0x00, 0xD0 }, bus.Sent[2].Item2);
                    Assert.True(m.startMeasurements(true));
                    // The DTO on 0x7E2 is PID 0x10 followed by nEngine 1000 as E8 03, low byte
                    // first.
                    bus.deliver(0x7E2, new byte[] { 0x10, 0xE8, 0x03, 0, 0, 0, 0, 0 });
                    Assert.True(m.getDAQRawValue(nEngine, out double raw, -1, 0));
                    Assert.Equal(1000, raw);

                    // Every CRM now carries AccessLocked as its return code, so the download fails
                    // and the code stays in LastErrorEnum.
                    bus.Slave = (id, d) => answer(0x7E1, 0xFF, (byte)bravelia.Comm.CCP.CmdResult.AccessLocked, d[1], 0, 0, 0, 0, 0);
                    Assert.False(m.download(0, 0x18000, new byte[] { 1 }));
                    Assert.Equal(bravelia.Comm.CCP.CmdResult.AccessLocked, m.LastErrorEnum);

                    // The connection test (TEST each cycle) ends the connection once the slave is silent.
                    bus.Slave = (id, d) => null;
                    // A Timeout of 50 makes the silent slave noticed quickly, and the loop gives
                    // the connection test up to 10 s.
                    m.Timeout = 50;
                    var until = DateTime.Now.AddSeconds(10);
                    while (m.Connected && DateTime.Now < until)
                        Thread.Sleep(50);
                    Assert.False(m.Connected);
                    lock (bus.Sent)
                        Assert.Equal((byte)bravelia.Comm.CCP.CommandCode.TEST, bus.Sent.Last().Item2[0]);
                }
            }
        }
    }
}
