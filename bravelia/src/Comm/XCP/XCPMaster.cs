/*
 * Drives an XCP slave over one of four transports chosen at construction: CAN frames through an
 * ICANProvider, a TCP stream or UDP datagrams with a header carrying a counter, or an SxI
 * provider. Packets built by the base class arrive in sendPacket, which opens the transport lazily
 * and logs each frame in XCPFrameQueue. Incoming data from CAN callbacks, SxI events or the
 * receive thread is split into packets, logged and handed to onPacketReceived. With
 * AUTOCONNECT_DISCONNECT a background loop connects, reads status, page and DAQ information, polls
 * GET_STATUS, and drops the transport on a timeout. mConnectSignal is both the lock for the
 * connect thread state and the event that wakes that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP.SxI;
using bravelia.Logging;

namespace bravelia.Comm.XCP
{
    /// <summary>
    /// XCP master on CAN (with broadcast and CAN FD), Ethernet (TCP, UDP) or SxI, set up from
    /// the A2L IF_DATA XCP. With ConnectBehaviourType.AUTOCONNECT_DISCONNECT a background thread
    /// connects, reads the slave's properties and reconnects when the connection is lost.
    /// </summary>
    public sealed class XCPMaster : XCPMasterBase
    {
        static readonly ILog log = LogManager.GetLogger(typeof(XCPMaster));

        /// <summary>
        /// Commands every slave must answer (for its resources); all others must be listed as
        /// OPTIONAL_CMD.
        /// </summary>
        static readonly HashSet<string> MandatoryCmds = new HashSet<string>
        {
            "CONNECT", "DISCONNECT", "GET_STATUS", "SYNCH", "DOWNLOAD", "SET_CAL_PAGE", "GET_CAL_PAGE", "CLEAR_DAQ_LIST",
            "SET_DAQ_PTR", "WRITE_DAQ", "SET_DAQ_LIST_MODE", "GET_DAQ_LIST_MODE", "START_STOP_DAQ_LIST", "START_STOP_SYNCH",
            "PROGRAM_START", "PROGRAM_CLEAR", "PROGRAM", "PROGRAM_RESET",
        };

        /// <summary>
        /// Transport settings from the A2L; each public constructor passes the subtype matching
        /// mType (A2LXCP_ON_CAN, A2LXCP_ON_ETHERNET or A2LXCP_ON_SxI), and sendPacket and
        /// openTransport cast it back to that subtype.
        /// </summary>
        readonly A2LXCP_MEDIA mMedia;
        readonly A2LXCP_PROTOCOL_LAYER mProtocolLayer;
        /// <summary>
        /// DAQ settings from the A2L, possibly null; here they decide only whether writeDAQLists
        /// treats the lists as dynamic.
        /// </summary>
        readonly A2LXCP_DAQ mDAQ;
        readonly XCPType mType;

        // CAN
        readonly ICANProvider mCanProvider;
        /// <summary>
        /// CAN FD node of the CAN interface; when it is null, sendPacket and getSlaveIDs use
        /// classic CAN framing.
        /// </summary>
        readonly A2LXCP_CAN_FD mCanFD;
        /// <summary>
        /// Set once the receive callback is attached, so openTransport attaches only once and
        /// Dispose knows to detach; it serves both CAN and SxI.
        /// </summary>
        bool mCanRegistered;
        // Ethernet
        TcpClient mTcpClient;
        UdpClient mUdpClient;
        /// <summary>
        /// Reassembles packets from TCP or UDP payloads; openTransport creates a new one for each
        /// socket and closeTransport resets it.
        /// </summary>
        XCPReceiveBuffer mReceiveBuffer;
        /// <summary>
        /// Thread running receiveLoop for the most recently opened socket; each new socket gets a
        /// new thread.
        /// </summary>
        Thread mReceiver;
        // SxI
        readonly ISxIProvider mSxIProvider;

        ConnectBehaviourType mConnectBehaviour;
        Thread mConnectThread;
        /// <summary>
        /// Serves as the monitor guarding mConnectBehaviour and mConnectThread, and as the event
        /// that wakes connectLoop before its poll interval ends.
        /// </summary>
        readonly AutoResetEvent mConnectSignal = new AutoResetEvent(false);
        /// <summary>
        /// Volatile so the connect and receive threads see Dispose without taking a lock.
        /// </summary>
        volatile bool mDisposed;

        /// <summary>
        /// The slave's IP address (Ethernet), else null.
        /// </summary>
        public IPAddress Address { get; }

        /// <summary>
        /// The DAQ lists of the A2L with the event each one is bound to.
        /// </summary>
        public Dictionary<ushort, DAQAndEvt> DAQAndEvtMap { get; }

        /// <summary>
        /// Shared setup for all transports. It does not start the connect thread: each public
        /// constructor sets ConnectBehaviour only after its own transport fields are assigned, so
        /// connectLoop never runs with the provider or address still unset.
        /// </summary>
        XCPMaster(ConnectBehaviourType behaviour, XCPType type, A2LXCP_MEDIA media, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq,
            EventHandler stateChanged, EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
        {
            mType = type;
            Interface = mMedia = media;
            mProtocolLayer = protocolLayer;
            mDAQ = daq;
            mOnStateChanged = stateChanged;
            mOnEvent = onEvent;
            mOnServiceRequest = onServiceRequest;
            mOnError = onError;
            // Falls back to an empty map, so configureMeasurements can iterate it when the A2L has
            // no DAQ section.
            DAQAndEvtMap = daq?.DAQAndEvtMap ?? new Dictionary<ushort, DAQAndEvt>();
            if (protocolLayer != null)
            {
                int[] timings = protocolLayer.Timings;
                // Only positive A2L timings replace the defaults, and only as many as both arrays
                // hold; e.g. A2L timings {0, 500} change only the second entry.
                for (int i = 0; i < Math.Min(timings.Length, mTimings.Length); i++)
                {
                    if (timings[i] > 0)
                        mTimings[i] = timings[i];
                }
                // Initial packet limits; Connect replaces them with the values the slave reports.
                mMaxCTO = protocolLayer.MaxCTO;
                mMaxDTO = protocolLayer.MaxDTO;
            }
        }

        public XCPMaster(ConnectBehaviourType behaviour, ICANProvider canProvider, A2LXCP_ON_CAN xcpOnCan, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq,
            EventHandler stateChanged, EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
            : this(behaviour, XCPType.CAN, xcpOnCan, protocolLayer, daq, stateChanged, onEvent, onServiceRequest, onError)
        {
            mCanProvider = canProvider;
            // A null xcpOnCan or a missing CAN FD node leaves mCanFD null, which selects classic
            // CAN.
            mCanFD = xcpOnCan?.getNode<A2LXCP_CAN_FD>();
            ConnectBehaviour = behaviour;
        }

        public XCPMaster(ConnectBehaviourType behaviour, A2LXCP_ON_ETHERNET ethernet, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq,
            EventHandler stateChanged, EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
            : this(behaviour, ethernet is A2LXCP_ON_TCP_IP ? XCPType.TCP : XCPType.UDP, ethernet, protocolLayer, daq, stateChanged, onEvent, onServiceRequest, onError)
        {
            // A literal IP address is used as is; otherwise the name is resolved and the first
            // IPv4 address taken (First throws when there is none). With no address at all, the
            // loopback address is used.
            Address = IPAddress.TryParse(ethernet.Address ?? string.Empty, out IPAddress ip) ? ip
                : ethernet.Address != null ? Dns.GetHostAddresses(ethernet.Address).First(a => a.AddressFamily == AddressFamily.InterNetwork)
                : IPAddress.Loopback;
            // Set last, so a connect thread started here already finds Address assigned.
            ConnectBehaviour = behaviour;
        }

        public XCPMaster(ConnectBehaviourType behaviour, A2LXCP_ON_SxI sxi, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq, ISxIProvider sxiProvider,
            EventHandler stateChanged, EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
            : this(behaviour, XCPType.SXI, sxi, protocolLayer, daq, stateChanged, onEvent, onServiceRequest, onError)
        {
            // Assigned before ConnectBehaviour for the same reason as in the other constructors.
            mSxIProvider = sxiProvider;
            ConnectBehaviour = behaviour;
        }

        #region Connection

        /// <summary>
        /// AUTOCONNECT_DISCONNECT starts the background connection, STOP ends it (the connection
        /// itself stays until Disconnect).
        /// </summary>
        public ConnectBehaviourType ConnectBehaviour
        {
            get { return mConnectBehaviour; }
            set
            {
                // Under the lock, so the setter cannot race with a connect thread that is clearing
                // mConnectThread on its way out, and a second thread is never started while one is
                // registered.
                lock (mConnectSignal)
                {
                    mConnectBehaviour = value;
                    if ((value & ConnectBehaviourType.AUTOCONNECT_DISCONNECT) != 0 && mConnectThread == null)
                    {
                        mConnectThread = new Thread(connectLoop) { IsBackground = true, Name = "XCP connect" };
                        mConnectThread.Start();
                    }
                }
                // Wakes the loop at once, so a new behaviour takes effect without waiting for the
                // poll interval.
                mConnectSignal.Set();
            }
        }

        /// <summary>
        /// Runs until the master is disposed or AUTOCONNECT_DISCONNECT is cleared. It connects when
        /// not connected, otherwise uses GET_STATUS as a keep-alive, and then waits for the signal
        /// or the poll interval.
        /// </summary>
        void connectLoop()
        {
            try
            {
                while (true)
                {
                    lock (mConnectSignal)
                    {
                        // The check and the clearing of mConnectThread happen under the same lock
                        // the setter uses, so the setter either sees this thread still registered
                        // or starts a fresh one.
                        if (mDisposed || (mConnectBehaviour & ConnectBehaviourType.AUTOCONNECT_DISCONNECT) == 0)
                        {
                            mConnectThread = null;
                            return;
                        }
                    }
                    // connectAndSetup closes the transport itself when CONNECT fails, so the next
                    // cycle starts from a fresh socket.
                    if (!Connected)
                        connectAndSetup();
                    else if (readStatus() == CmdResult.ERR_TIMEOUT)
                    {
                        // The slave is gone: drop the connection and the transport, retry later.
                        closeTransport();
                        setConnected(false);
                    }
                    // Waits at least one second: mTimings[0] = 2000 waits 2 s, mTimings[0] = 200
                    // waits 1 s. ConnectBehaviour and Dispose cut the wait short.
                    mConnectSignal.WaitOne(Math.Max(1000, mTimings[0]));
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop; clearing mConnectThread lets the next
                // ConnectBehaviour assignment start a new one.
                log.Error("XCP connect", ex);
                lock (mConnectSignal)
                    mConnectThread = null;
            }
        }

        /// <summary>
        /// CONNECT, then GET_STATUS, GET_COMM_MODE_INFO, unlocking with the seed and key library,
        /// page and DAQ information, and the DAQ lists configured before; the state change is
        /// reported when all is read.
        /// </summary>
        bool connectAndSetup()
        {
            // Holds back the connected notification raised inside Connect (see setConnected), so
            // listeners hear about the connection only after the setup below; the finally block
            // clears the flag even when a step throws.
            mSilent = true;
            try
            {
                // A failed CONNECT closes the socket, so the next attempt opens a new one.
                if (Connect(ConnectMode.Normal, out RespConnect resp) != CmdResult.OK)
                {
                    closeTransport();
                    return false;
                }
                readStatus();
                // GET_COMM_MODE_INFO is sent only when the CONNECT response flags optional
                // communication mode info.
                if ((resp.CommModeBasic & CommModeBasic.OPTIONAL) != 0)
                    readCommModeInfo();
                // Each of the four resources that GET_STATUS reports as protected is unlocked in
                // turn.
                if (SeedAndKeyDLL != null && StatusResponse != null)
                {
                    foreach (ResourceType r in new[] { ResourceType.CAL_PAG, ResourceType.DAQ, ResourceType.STIM, ResourceType.PGM })
                    {
                        if ((StatusResponse.ResourceProtectionState & r) != 0)
                            unlock(r);
                    }
                }
                // Page information is read only when the slave reports the CAL_PAG resource;
                // GET_PAG_PROCESSOR_INFO must additionally pass isAllowedRequest.
                if ((resp.Resource & ResourceType.CAL_PAG) != 0)
                {
                    if (isAllowedRequest("GET_PAG_PROCESSOR_INFO") && request(build(new CmdBase(CommandCode.GET_PAG_PROCESSOR_INFO)), out byte[] data) == CmdResult.OK)
                        PAGProcInfo = read<RespGetPAGProcessorInfo>(data);
                    readPage();
                }
                if ((resp.Resource & ResourceType.DAQ) != 0)
                {
                    readDAQInfo();
                    // DAQ lists configured earlier are written again after every connect, so a
                    // layout set up before a lost connection is restored.
                    if (DAQs.Count > 0)
                        writeDAQLists(mDAQ?.isDAQDynamic() == true);
                }
                return true;
            }
            finally
            {
                mSilent = false;
                // Reported only when still connected; a setup that ended disconnected raises no
                // event here.
                if (Connected)
                    mOnStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True while connectAndSetup runs; tells setConnected to hold back the state change event.
        /// </summary>
        bool mSilent;

        /// <summary>
        /// While silent, going connected updates the base state with the handler removed for that
        /// call, so no event fires. Going disconnected always passes straight through and is
        /// reported.
        /// </summary>
        protected override void setConnected(bool connected)
        {
            if (mSilent && connected)
            {
                // Reported by connectAndSetup once the slave's properties are read.
                var handler = mOnStateChanged;
                mOnStateChanged = null;
                base.setConnected(true);
                mOnStateChanged = handler;
            }
            else
                base.setConnected(connected);
        }

        #endregion

        #region Transports

        /// <summary>
        /// Sends one XCP packet without transport header, opening the transport first if needed;
        /// each packet is logged before it is sent. Returns false when the transport cannot be
        /// opened or the send fails. An exception also closes the transport, so the next send
        /// reopens it.
        /// </summary>
        protected override bool sendPacket(byte[] packet, ushort ctr)
        {
            try
            {
                if (!openTransport())
                    return false;
                XCPFrameQueue.Instance.add(new XCPFrame(mType, null, packet, true, XCP_HEADER_LEN.NONE) { Ctr = ctr });
                switch (mType)
                {
                    case XCPType.CAN:
                        var can = (A2LXCP_ON_CAN)mMedia;
                        // Requested DLC padding: with CAN FD the A2L's MaxDLC when required, with
                        // classic CAN 8 when required, otherwise 0. E.g. classic CAN with
                        // MaxDLCRequired set pads every command to 8 bytes.
                        int maxDLC = mCanFD != null ? (mCanFD.MaxDLCRequired ? mCanFD.MaxDLC : 0) : can.MaxDLCRequired ? 8 : 0;
                        // The command ID goes through the same mask as the IDs registered in
                        // openTransport.
                        mCanProvider.sendMsg(can.CANIDCmd & 0x9FFFFFFF, packet, mCanFD == null, maxDLC, 0);
                        return true;
                    case XCPType.TCP:
                        // TCP and UDP put a HEADER_LEN_CTR_WORD header carrying ctr in front of
                        // the packet.
                        mTcpClient.Client.Send(XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, ctr, packet));
                        return true;
                    case XCPType.UDP:
                        var frame = XCPFrame.toByteArray(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, ctr, packet);
                        // A UDP send counts as success only when the whole datagram went out.
                        return mUdpClient.Send(frame, frame.Length) == frame.Length;
                    case XCPType.SXI:
                        // SxI uses the header length configured for that interface in the A2L.
                        var sxi = XCPFrame.toByteArray(((A2LXCP_ON_SxI)mMedia).HeaderLen, ctr, packet);
                        return mSxIProvider.sendMsg(sxi) == sxi.Length;
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled) log.Debug("XCP send", ex);
                closeTransport();
            }
            return false;
        }

        /// <summary>
        /// Common sink for all transports: logs the incoming packet with its counter, then passes
        /// it to the base class.
        /// </summary>
        void received(byte[] packet, ushort ctr)
        {
            XCPFrameQueue.Instance.add(new XCPFrame(mType, null, packet, false, XCP_HEADER_LEN.NONE) { Ctr = ctr });
            onPacketReceived(packet);
        }

        /// <summary>
        /// Returns true at once when the transport is already set up. For CAN it registers the
        /// response ID plus the distinct DAQ list CAN IDs. For TCP and UDP it creates a socket, a
        /// receive buffer and a receive thread. For SxI it subscribes once but calls open on every
        /// send.
        /// </summary>
        bool openTransport()
        {
            switch (mType)
            {
                case XCPType.CAN:
                    if (!mCanRegistered)
                    {
                        var can = (A2LXCP_ON_CAN)mMedia;
                        var ids = new List<uint> { can.CANIDResp & 0x9FFFFFFF };
                        // DAQ lists whose CANId is uint.MaxValue are skipped; Distinct drops IDs
                        // equal to the response ID or to each other.
                        ids.AddRange(can.enumChildNodes<A2LXCP_DAQ_LIST_CAN_ID>().Where(d => d.CANId != uint.MaxValue).Select(d => d.CANId & 0x9FFFFFFF));
                        mCanProvider.registerClient(ids.Distinct(), onCanFrame);
                        mCanRegistered = true;
                    }
                    return true;
                case XCPType.TCP:
                case XCPType.UDP:
                    if (mTcpClient != null || mUdpClient != null)
                        return true;
                    var port = ((A2LXCP_ON_ETHERNET)mMedia).Port;
                    // A fresh buffer per socket keeps leftover bytes of an earlier stream out of
                    // the new one.
                    mReceiveBuffer = new XCPReceiveBuffer(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL);
                    if (mType == XCPType.TCP)
                    {
                        var client = new TcpClient(Address.AddressFamily) { NoDelay = true };
                        var ar = client.BeginConnect(Address, port, null, null);
                        // The connect attempt is bounded by mTimings[0]; e.g. with 1000 an
                        // unreachable slave fails after one second. On failure the client is
                        // closed and the next send tries again.
                        if (!ar.AsyncWaitHandle.WaitOne(mTimings[0]) || !client.Connected)
                        {
                            client.Close();
                            return false;
                        }
                        client.EndConnect(ar);
                        mTcpClient = client;
                    }
                    else
                    {
                        // UDP Connect only fixes the remote end point and exchanges no packets, so
                        // an absent slave shows up only as missing responses.
                        mUdpClient = new UdpClient(Address.AddressFamily);
                        mUdpClient.Connect(Address, port);
                    }
                    mReceiver = new Thread(receiveLoop) { IsBackground = true, Name = "XCP receive" };
                    // The thread receives its own socket reference; receiveLoop later compares it
                    // with the current fields to tell whether it still serves the active
                    // connection.
                    mReceiver.Start(mTcpClient != null ? (object)mTcpClient : mUdpClient);
                    return true;
                case XCPType.SXI:
                    if (!mCanRegistered)
                    {
                        mSxIProvider.SxIDataReceived += onSxIData;
                        mCanRegistered = true;
                    }
                    return mSxIProvider.open();
            }
            return false;
        }

        /// <summary>
        /// The fields are cleared before closing, so a receiveLoop woken by the close finds its
        /// socket no longer current and does not disconnect. CAN and SxI registrations are left in
        /// place.
        /// </summary>
        void closeTransport()
        {
            var tcp = mTcpClient;
            var udp = mUdpClient;
            mTcpClient = null;
            mUdpClient = null;
            tcp?.Close();
            udp?.Close();
            mReceiveBuffer?.reset();
        }

        /// <summary>
        /// A CAN frame carries one packet and no counter, hence 0.
        /// </summary>
        void onCanFrame(object sender, CANEventArgs e)
        {
            received(e.Frame.Data, 0);
        }

        /// <summary>
        /// One chunk may hold several frames; the chunk is passed in the first call only and null
        /// afterwards, so it is not fed in twice while frames are drained.
        /// </summary>
        void onSxIData(object sender, SxIEventArgs e)
        {
            var data = e.Data;
            while (mSxIProvider.getFrameFromData(XCPType.SXI, mSxIProvider.Port, data, out XCPFrame frame))
            {
                data = null;
                received(frame.Data, frame.Ctr);
            }
        }

        /// <summary>
        /// Reads from one socket until it closes, fails or the master is disposed; a TCP read of 0
        /// bytes means the peer closed the stream. Afterwards the connection is dropped only if
        /// this socket is still current. A loop ended by closeTransport finds the fields already
        /// cleared and leaves any newer connection alone.
        /// </summary>
        void receiveLoop(object client)
        {
            // 64 KiB holds the largest UDP datagram and any single TCP read.
            var buffer = new byte[0x10000];
            var tcp = client as TcpClient;
            var udp = client as UdpClient;
            try
            {
                while (!mDisposed)
                {
                    byte[] data;
                    if (tcp != null)
                    {
                        int n = tcp.Client.Receive(buffer);
                        if (n <= 0)
                            break;
                        // Copied out because the shared buffer is overwritten by the next Receive.
                        data = new byte[n];
                        Buffer.BlockCopy(buffer, 0, data, 0, n);
                    }
                    else
                    {
                        IPEndPoint remote = null;
                        data = udp.Receive(ref remote);
                    }
                    // A stream or a datagram may hold several packets.
                    while (mReceiveBuffer.getFrameFromData(mType, null, data, out XCPFrame frame))
                    {
                        data = null;
                        received(frame.Data, frame.Ctr);
                    }
                }
            }
            catch (Exception)
            {
            }
            if (tcp != null && tcp == mTcpClient || udp != null && udp == mUdpClient)
            {
                closeTransport();
                setConnected(false);
            }
        }

        #endregion

        #region Services

        /// <summary>
        /// True when the slave supports the command named cmdName (an XCP command name): a
        /// mandatory one, or an optional one the A2L lists (any, while the RespectOptionalCmds
        /// setting is off).
        /// </summary>
        public bool isAllowedRequest(string cmdName)
        {
            // A null protocol layer counts as listing no optional commands.
            return MandatoryCmds.Contains(cmdName) || !ASAP2.Properties.Settings.Default.RespectOptionalCmds || mProtocolLayer?.OptionalCmds.Contains(cmdName) == true;
        }

        /// <summary>
        /// Sends SET_REQUEST with STORE_CAL_REQ; success means only that the slave acknowledged the
        /// request.
        /// </summary>
        protected override bool persistData()
        {
            return request(build(new CmdSetRequest(SETREQUEST.ModeType.STORE_CAL_REQ, 0)), out _) == CmdResult.OK;
        }

        /// <summary>
        /// Puts the measurements into the A2L's DAQ lists in list order, each list sending on its
        /// event, and writes them into the slave when connected.
        /// </summary>
        public override void configureMeasurements(IList<DAQMeasurement> measurements)
        {
            lock (DAQs)
            {
                DAQs.Clear();
                // Iterates over a copy because placed measurements are removed from the caller's
                // list; what remains there afterwards fit into no DAQ list.
                foreach (var m in measurements.ToList())
                {
                    // Lists are tried in ascending number, and a measurement goes into the first
                    // one that takes it; e.g. with list 0 full and list 1 free it lands in list 1.
                    foreach (var kvp in DAQAndEvtMap.OrderBy(k => k.Key))
                    {
                        var listInfo = kvp.Value.DAQList;
                        var evt = kvp.Value.Evt;
                        var entries = addToLayout(kvp.Key, evt?.Id ?? 0, listInfo.MaxODT, listInfo.MaxODTEntries, m.Address, m.Measurement.AddressExtension, m.Size, m.Index);
                        // A null result makes the next list be tried.
                        if (entries == null)
                            continue;
                        foreach (var entry in entries)
                            entry.Measurement = m.Measurement;
                        var list = DAQs.find(kvp.Key);
                        list.ByteOrder = ByteOrder;
                        // Priority and cycle time come from the bound event; a list without an
                        // event gets priority 0 and no cycle time.
                        list.Priority = evt?.Priority ?? 0;
                        list.TimeCycle = evt == null ? null : A2LXCP_NODE.getCycleTime(evt.TimeUnit, evt.TimeCycle);
                        measurements.Remove(m);
                        break;
                    }
                }
            }
            // While disconnected, the new layout is written by connectAndSetup on the next
            // connect.
            if (Connected)
                writeDAQLists(mDAQ?.isDAQDynamic() == true);
        }

        /// <summary>
        /// Uploads the characteristics of project from the ECU into the data files (the values
        /// the ECU may have adapted), when the RefreshCharacteristics setting asks for it.
        /// </summary>
        public void addAdaptiveCharacteristics(A2LPROJECT project, IList<IDataFile> dataFiles)
        {
            if (!ASAP2.Properties.Settings.Default.RefreshCharacteristics || dataFiles == null || dataFiles.Count == 0)
                return;
            foreach (var characteristic in project.getNodeList<A2LCHARACTERISTIC>(true))
            {
                // Characteristics without a memory size, or whose upload fails, are skipped.
                int size = characteristic.getMemorySize();
                if (size <= 0 || !upload(characteristic.AddressExtension, characteristic.Address, size, out byte[] data))
                    continue;
                // Every data file holding a memory segment at that address receives the bytes; the
                // others are left unchanged.
                foreach (var file in dataFiles)
                    file.findMemSeg(characteristic.Address)?.setDataBytes(data, characteristic.Address);
            }
        }

        /// <summary>
        /// Asks all slaves on the bus for their CAN IDs (GET_SLAVE_ID by broadcast) and collects
        /// the (command ID, response ID) pairs answering within timeout ms.
        /// </summary>
        public void getSlaveIDs(ICANProvider provider, out IList<Tuple<uint, uint>> slaveIDs, ushort timeout)
        {
            var found = new List<Tuple<uint, uint>>();
            var pattern = Encoding.ASCII.GetBytes("XCP");
            // A response counts when it starts with the RES PID followed by the echoed ASCII
            // pattern. Bytes 4 to 7, read in host byte order, give the slave's command ID; the
            // frame's own ID is the response ID.
            EventHandler<CANEventArgs> handler = (s, e) =>
            {
                var d = e.Frame.Data;
                if (d.Length >= 8 && d[0] == (byte)PIDSlaveMaster.RES && d[1] == pattern[0] && d[2] == pattern[1] && d[3] == pattern[2])
                {
                    var pair = Tuple.Create(BitConverter.ToUInt32(d, 4), e.Frame.ID);
                    // Locked because the handler may run on another thread than the caller;
                    // repeated responses are added only once.
                    lock (found)
                    {
                        if (!found.Contains(pair))
                            found.Add(pair);
                    }
                }
            };
            provider.registerClient(handler);
            try
            {
                // Takes the broadcast ID from this master's CAN interface but sends through the
                // provider passed in.
                var can = (A2LXCP_ON_CAN)mMedia;
                var cmd = new byte[] { (byte)CommandCode.TRANSPORT_LAYER_CMD, (byte)XCPonCAN.GET_SLAVE_ID, pattern[0], pattern[1], pattern[2], (byte)GetSlaveIDMode.UPPER };
                provider.sendMsg(can.CANIDBroadcast & 0x9FFFFFFF, cmd, mCanFD == null, can.MaxDLCRequired ? 8 : 0, 0);
                // Collects responses for the whole timeout; the finally block unregisters the
                // handler even when sending throws.
                Thread.Sleep(timeout);
            }
            finally
            {
                provider.unregisterClient(handler);
            }
            lock (found)
                slaveIDs = found.ToList();
        }

        #endregion

        /// <summary>
        /// Stops the connect loop through the flag and the signal, detaches the CAN or SxI
        /// callback, and closes any socket, which ends the receive thread.
        /// </summary>
        public override void Dispose()
        {
            mDisposed = true;
            mConnectBehaviour = ConnectBehaviourType.STOP;
            mConnectSignal.Set();
            if (mCanRegistered && mType == XCPType.CAN)
                mCanProvider.unregisterClient(onCanFrame);
            if (mCanRegistered && mType == XCPType.SXI)
                mSxIProvider.SxIDataReceived -= onSxIData;
            closeTransport();
            base.Dispose();
        }
    }
}
