using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.Values;
using bravelia.ASAP2.XCP;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Comm.XCP.SxI;
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Diagnose.ODX;
using bravelia.Helpers;
using bravelia.Logging;
using ECUSimulator.Properties;


namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        #region --> declarations

        static readonly ILog log = LogManager.GetLogger(typeof(Program));
        static volatile bool DaqActive;
        static uint timestamp;
        /// <summary>
        /// uint.MaxValue means "no CAN ID given". physRespCanId starts at 0, so only the request ID
        /// needs this marker.
        /// </summary>
        static uint physReqCanId = uint.MaxValue, physRespCanId;
        static Randomizer randomizer;
        static A2LParser asap2Parser;
        static ODXFile odxFile;
        static string connectionTarget;
        static SimType simType;
        static XCPType xcpType;
        static XCP_HEADER_LEN headerLength;
        static byte[] receiveBuffer;
        static IPAddress ipAddress;
        static CANConfiguration canConfiguration;
        static volatile ushort frameCounter;
        static UdpClient udpClient;
        static TcpClient tcpClient;
        static XCPReceiveBuffer xcpReceiveBuffer = new XCPReceiveBuffer(XCP_HEADER_LEN.HEADER_LEN_CTR_WORD, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL);
        static ICANProvider canProvider;
        static ISxIProvider sxiProvider;
        static A2LXCP_ON_CAN xcpOnCan;
        static A2LXCP_CAN_FD xcpCanFd;
        static A2LCCP_TP_BLOB ccpTpBlob;
        static A2LXCP_ON_SxI xcpOnSxi;
        static Handshake handshake = Handshake.RequestToSend;
        static int handshakeDelay = 100;
        static IDictionary<uint, A2LMEASUREMENT> measurementsByAddress = new Dictionary<uint, A2LMEASUREMENT>();
        static Dictionary<ushort, A2LXCP_DAQ_LIST_CAN_ID> daqListsByCanId = new Dictionary<ushort, A2LXCP_DAQ_LIST_CAN_ID>();
        static Dictionary<uint, A2LCCP_QP_BLOB> qpBlobs = new Dictionary<uint, A2LCCP_QP_BLOB>();
        static MeasurementAccessData measurementAccess;
        static DAQDictXCP daqLists = new DAQDictXCP();
        static ODT currentOdt;
        internal static A2LXCP_PROTOCOL_LAYER protocolLayer;
        internal static A2LXCP_DAQ xcpDaq;
        internal static A2LXCP_PAG xcpPag;
        internal static A2LXCP_PGM xcpPgm;
        internal static A2LXCP_CHECKSUM xcpChecksum;
        internal static A2LXCP_TIMESTAMP_SUPPORTED timestampSupported;
        static readonly object syncRoot = new object();
        static A2LPROJECT project;
        static IDataFile dataFile;
        static IDataFile clonedDataFile;
        static IPEndPoint remoteEndPoint;
        static string a2lFilePath;
        static string calibrationFilePath;
        static Comm.XCP.ResourceType resources;
        static Comm.XCP.ResourceType lockedResources;
        static ECUPage activePage;
        static ushort sessionConfigurationId = 1;
        static bool swapEndianness;
        static int addressGranularity;
        static volatile bool connected;
        static volatile bool running;
        static ManualResetEvent exitEvent = new ManualResetEvent(false);
        /// <summary>
        /// Holds the console control delegate in a static field, so it stays reachable while native
        /// code keeps a pointer to it after SetConsoleCtrlHandler.
        /// </summary>
        static ConsoleCtrlHandler consoleCtrlHandler;
        #endregion

        #region --> WinAPI
        [DllImport("Kernel32", EntryPoint = "SetConsoleCtrlHandler")]
        static extern bool SetConsoleCtrlHandler(ConsoleCtrlHandler handlerRoutine, bool add);
        #endregion

        #region --> methods

        // builds internal accessable memory objects list
        static void BuildMeasurementMap(A2LMODULE module)
        {
            List<A2LMEASUREMENT> lstMeas = module.getNodeList<A2LMEASUREMENT>(false);
            foreach (A2LMEASUREMENT measurement in lstMeas)
            {
                var arraySize = measurement.getArraySize();
                var dataTypeSize = (uint)measurement.DataType.getSizeInByte();
                uint oldestAddress = 0;
                for (int i = 0; i < arraySize; i++)
                {
                    // Each array element gets its own address key, spaced by the element size. For
                    // example, 4 elements of 2 bytes at 0x1000 give the keys 0x1000, 0x1002,
                    // 0x1004 and 0x1006. If two measurements share an address, the one registered
                    // later takes that key.
                    measurementsByAddress[measurement.Address + oldestAddress] = measurement;
                    oldestAddress += dataTypeSize;
                }
            }
            measurementAccess = new MeasurementAccessData(lstMeas);
        }

        // try to get the measurement for the given address
        static A2LMEASUREMENT FindMeasurement(uint address, out int indexByte)
        {
            A2LMEASUREMENT measurement = null;
            indexByte = 0;
            // Walks back at most 7 bytes to find the start of the element that contains the
            // address. For example, 0x1003 matches key 0x1002 with indexByte 1. If nothing
            // matches, the result is null and indexByte ends at 8.
            while ((indexByte < 8) && (!measurementsByAddress.TryGetValue(address - (uint)indexByte, out measurement)))
                indexByte++;
            return measurement;
        }

        // check if measurements are started
        static void UpdateDaqActiveState()
        {
            // This local hides the static running field; only DaqActive is updated.
            bool running = false;
            foreach (DAQListXCP daqList in daqLists)
            {
                if (daqList.State == StartStopMode.START)
                {
                    if (daqList.ODTDict.Count > 0)
                    {
                        running = true;
                        break;
                    }
                }
            }
            // DaqActive is true only when a started list holds at least one ODT.
            DaqActive = running;
        }

        // reset raster definition
        static void ResetDaqLists(bool delete, bool remove)
        {
            // DaqActive is cleared before taking the lock, so the DAQ loop's "&& DaqActive" checks
            // end its current pass early. With delete false, the list definitions are kept.
            DaqActive = false;
            currentOdt = null;
            if (!delete)
                return;
            lock (daqLists)
            {
                // Iterates over a snapshot because Remove changes daqLists during the loop.
                foreach (DAQListXCP daqList in daqLists.ToList())
                {
                    // For CCP (xcpType None), lists are only emptied and never removed, whatever
                    // the remove argument says.
                    if (xcpType != XCPType.NONE)
                    {
                        daqList.ODTDict.Clear();
                        if (remove)
                            daqLists.Remove(daqList);
                    }
                    else
                        daqList.ODTDict.Clear();
                }
            }
        }

        // create the identification field, optionally followed by the timestamp
        static byte[] BuildPacketBytes(List<byte> listBytes, ushort daqNo, bool isFirstPID)
        {
            switch (xcpDaq.IDField)
            {
                // Only the low byte of the DAQ number fits in this ID field. ABS_ODT_NUMBER adds
                // nothing here, because the PID alone identifies the ODT.
                case XCP_ID_FIELD_TYPE.RELATIVE_BYTE:
                    listBytes.Add((byte)daqNo);
                    break;
                case XCP_ID_FIELD_TYPE.RELATIVE_WORD:
                    // BitConverter uses machine byte order. swapEndianness reverses it for a
                    // master that expects the other order.
                    listBytes.AddRange(BitConverter.GetBytes(swapEndianness ? daqNo.changeEndianess() : daqNo));
                    break;
                case XCP_ID_FIELD_TYPE.RELATIVE_WORD_ALIGNED:
                    listBytes.Add(0);
                    listBytes.AddRange(BitConverter.GetBytes(swapEndianness ? daqNo.changeEndianess() : daqNo));
                    break;
            }
            if (isFirstPID && timestampSupported != null)
            {
                switch (timestampSupported.Size)
                {
                    case XCP_TIMESTAMP_SIZE.SIZE_BYTE:
                        listBytes.Add((byte)timestamp);
                        break;
                    case XCP_TIMESTAMP_SIZE.SIZE_WORD:
                        listBytes.AddRange(BitConverter.GetBytes(swapEndianness ? ((ushort)timestamp).changeEndianess() : (ushort)timestamp));
                        break;
                    case XCP_TIMESTAMP_SIZE.SIZE_DWORD:
                        listBytes.AddRange(BitConverter.GetBytes(swapEndianness ? timestamp.changeEndianess() : timestamp));
                        break;
                }
            }
            return listBytes.ToArray();
        }

        // add timestamp-units by elapsed microseconds
        static void AdvanceTimestamp(long elapsedUS)
        {
            if (timestampSupported == null)
                return;
            long elapsed;
            switch (timestampSupported.Resolution)
            {
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_PS:
                    elapsed = elapsedUS * 1000000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_10_PS:
                    elapsed = elapsedUS * 100000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_100_PS:
                    elapsed = elapsedUS * 10000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_NS:
                    elapsed = elapsedUS * 1000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_10_NS:
                    elapsed = elapsedUS * 100;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_100_NS:
                    elapsed = elapsedUS * 10;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_US:
                    elapsed = elapsedUS;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_10_US:
                    elapsed = elapsedUS / 10;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_100_US:
                    elapsed = elapsedUS / 100;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_MS:
                    elapsed = elapsedUS / 1000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_10_MS:
                    elapsed = elapsedUS / 10000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_100_MS:
                    elapsed = elapsedUS / 100000;
                    break;
                case XCP_TIMESTAMP_RESOLUTION.XCP_TIMESTAMP_1_S:
                    elapsed = elapsedUS / 1000000;
                    break;
                default:
                    throw new NotSupportedException(timestampSupported.Resolution.ToString());
            }
            // The microseconds are first converted to resolution units, with integer division, so
            // 5 µs at 10 µs resolution adds 0. The result is then scaled by Ticks, so 1000 µs at
            // 10 µs resolution with Ticks 1 adds 100. The uint counter wraps around, and 1-byte
            // and 2-byte timestamps send only its low bits.
            timestamp += (uint)(elapsed * timestampSupported.Ticks);
        }

        // running in own thread to send data event packages
        static void RunDaqLoop()
        {
            long lastRun = 0;
            List<byte> lstStim = new List<byte>();
            List<byte> lstPID = new List<byte>();
            try
            {
                while (true)
                {
                    // The sender thread runs for the whole process and polls every 1 ms while no
                    // DAQ list is running.
                    if (!DaqActive)
                    {
                        lastRun = 0;
                        Thread.Sleep(1);
                        continue;
                    }
                    else if (lastRun == 0)
                    {
                        // generate time sync first
                        SendEvent(new EventTimeSync(timestamp));
                        // lastRun == 0 is the marker for "DAQ just started". The time sync event
                        // is sent once per start, before any data.
                        lastRun = TimeBase.ElapsedTicks;
                        continue;
                    }
                    lock (daqLists)
                    {
                        long current = TimeBase.ElapsedTicks;
                        // Number of whole DAQ periods due since the last pass: elapsed stopwatch
                        // ticks are turned into milliseconds, then divided by the period in
                        // milliseconds. For example, with a 10 MHz stopwatch, 25,000 ticks are 2.5
                        // ms, and a DAQFreqInUS of 1000 gives loop = 2. The fraction is truncated
                        // and is not carried over, because lastRun is set to current below.
                        int loop = (int)((((double)current - lastRun) / (double)(Stopwatch.Frequency / 1000L)) / (Settings.Default.DAQFreqInUS / 1000d));
                        // lastRun stays unchanged here, so elapsed time keeps adding up until at
                        // least one full period has passed.
                        if (loop < 1)
                        {
                            Thread.Sleep(1);
                            continue;
                        }
                        lastRun = current;
                        // Each catch-up iteration advances the timestamp by one period. Frames
                        // sent back to back after a stall therefore still carry evenly spaced
                        // timestamps.
                        for (int i = 0; i < loop && DaqActive; i++)
                        {
                            AdvanceTimestamp(Settings.Default.DAQFreqInUS);
                            randomizer.nextSample();
                            for (int j = 0; j < daqLists.Count && DaqActive; j++)
                            {
                                DAQListXCP daqList = (DAQListXCP)daqLists[j];
                                if (daqList.ODTDict.Count == 0 || daqList.State != StartStopMode.START)
                                    continue;
                                uint id = daqList.CANId;
                                // currPID counts up once per ODT. It is used only for the
                                // ABS_ODT_NUMBER ID field, where PIDs are numbered across the
                                // lists.
                                byte currPID = daqLists.getFirstPID(daqList);
                                if (xcpType != XCPType.NONE)
                                {
                                    lstPID.Clear();
                                    // The return value is ignored because BuildPacketBytes also
                                    // appends to the passed list. lstPID keeps the timestamp-free
                                    // ID field for every ODT of this list.
                                    BuildPacketBytes(lstPID, daqList.DAQNo, false);
                                }
                                foreach (ODT odt in daqList.ODTDict.Values)
                                {
                                    // create PID
                                    lstStim.Clear();
                                    if (xcpType != XCPType.NONE)
                                    {
                                        // When bit 0x10 of the list mode is set, the ODT flagged
                                        // IsFirstPID gets a fresh ID field followed by the
                                        // timestamp. Every other ODT reuses the prebuilt ID field
                                        // without a timestamp.
                                        bool first = ((int)daqList.Mode & 0x10) > 0;
                                        if (first && odt.IsFirstPID)
                                            BuildPacketBytes(lstStim, daqList.DAQNo, first);
                                        else
                                            lstStim.AddRange(lstPID);
                                    }
                                    else
                                        lstStim.Add((byte)(daqList.FirstPID + odt.PID));
                                    // insert stimulus data
                                    randomizer.appendValues(odt, lstStim);
                                    // create header for XCP
                                    if (xcpType != XCPType.NONE)
                                    {
                                        ushort counter = frameCounter++;
                                        byte pid;
                                        if (xcpDaq.IDField != XCP_ID_FIELD_TYPE.ABSOLUTE)
                                        {
                                            pid = odt.PID;
                                        }
                                        else
                                        {
                                            pid = currPID;
                                            currPID++;
                                        }
                                        // Wraps the payload in the transport header with the
                                        // running frame counter, then replaces lstStim with the
                                        // complete frame.
                                        byte[] msg = XCPFrame.toByteArray(headerLength, counter, new RespBase((PIDSlaveMaster)pid), lstStim.ToArray());
                                        lstStim.Clear();
                                        lstStim.AddRange(msg);
                                    }
                                    // DaqActive is checked again before sending, so a reset during
                                    // frame assembly stops further frames.
                                    if (!DaqActive)
                                        break;
                                    SendToTransport(lstStim.ToArray(), id);
                                }
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            if (log.IsFatalEnabled)
                log.Fatal(Strings.ct(249447731));
        }

        static IDataFile GetActiveDataFile()
        {
            // Returns null when no calibration file was loaded.
            if (activePage != ECUPage.Working)
                return clonedDataFile;
            return dataFile;
        }
        #endregion

        #region --> main
        public static void Main(string[] args)
        {
            int currArg = 0;
            if (-1 == (currArg = ParseArguments(args)))
            {
                Environment.ExitCode = -1;
                Console.WriteLine(string.Format(Messages.bn(), Extensions.AppName, Extensions.AppVersion));
                return;
            }
            if (log.IsInfoEnabled)
            {
                string simTypeString = simType.ToString();
                if (simType == SimType.XCP)
                    simTypeString += string.Format(Strings.ct(249447707), xcpType);
                log.Info(string.Format(Messages.bo(), new object[] { Extensions.AppName, Environment.CommandLine, simTypeString, Settings.Default.SendStatusEvents, Settings.Default.LockedMode, Settings.Default.DAQFreqInUS, Settings.Default.DataAlgorithm }));
            }

            switch (simType)
            {
                case SimType.UDS:
                    {
                        Protocol protocol = null;
                        if (!string.IsNullOrEmpty(a2lFilePath))
                        {
                            odxFile = ODXFile.open(a2lFilePath);
                            protocol = odxFile.ODX.PhysicalProtocol;
                            // Both physical CAN IDs must be set in the file's protocol. Otherwise
                            // the simulator stops.
                            if ((protocol == null) || (protocol.PhysRespCANId == uint.MaxValue) || (protocol.PhysReqCANId == uint.MaxValue))
                            {
                                log.Warn(a2lFilePath + Strings.ct(249447791));
                                return;
                            }
                        }
                        else if ((physReqCanId < uint.MaxValue) && (physRespCanId < uint.MaxValue))
                            protocol = new Protocol() { PhysReqCANId = physReqCanId, PhysRespCANId = physRespCanId, P2Client = 1000, P3Client = 1000 };

                        UDSSim.ConfigureIsoTp(protocol);
                    }
                    break;
                case SimType.UDS_DOIP:
                    try
                    {
                        // 13400 is the DoIP port defined by ISO 13400.
                        new DoIpDiscoveryHost(ProtocolVersion.Iso_13400_2_2019, ipAddress, 13400, 4096);
                    }
                    catch (Exception e)
                    {
                        log.Fatal(string.Format(Strings.ct(249447766), ipAddress), e);
                        return;
                    }
                    break;
                default: // XCP, CCP
                    {
                        A2LMODULE module = null;
                        MemorySegmentList memorySegmentList = null;
                        if (!string.IsNullOrEmpty(a2lFilePath) && File.Exists(a2lFilePath))
                        {
                            asap2Parser = new A2LParser();
                            if (!asap2Parser.parse(a2lFilePath, false))
                            {
                                if (log.IsErrorEnabled)
                                    log.Error(Strings.ct(249448079));
                                Environment.ExitCode = -1;
                                return;
                            }
                            project = asap2Parser.Project;
                            module = project.getNode<A2LMODULE>(false);
                            BuildMeasurementMap(module);
                            switch (simType)
                            {
                                case SimType.XCP:
                                    XCPSim.ConfigureFromModule(module);
                                    break;
                                case SimType.CCP: CCPSim.Initialize(module);
                                    break;
                            }
                            // After configuration, either an XCP protocol layer or a CCP transport
                            // blob must exist, or no transport can be set up.
                            if ((protocolLayer == null) && (ccpTpBlob == null))
                            {
                                if (log.IsErrorEnabled)
                                    log.Error(Strings.ct(249448172));
                                Environment.ExitCode = -1;
                                return;
                            }
                            // init memory
                            memorySegmentList = module.createInitialMemorySegments(true);
                            if ((memorySegmentList == null) && (log.IsErrorEnabled))
                                log.Warn(Strings.ct(249447995) + Path.GetFileName(a2lFilePath) + Strings.ct(249447957));

                            if (log.IsInfoEnabled)
                                log.Info(Strings.ct(249448036) + Path.GetFileName(a2lFilePath) + Strings.ct(249448054));
                        }
                        else
                        {
                            if (log.IsErrorEnabled)
                                log.Error(Strings.ct(249448012));
                            Environment.ExitCode = -1;
                            return;
                        }
                        // init memory file
                        if ((memorySegmentList != null) && (!string.IsNullOrEmpty(calibrationFilePath) && File.Exists(calibrationFilePath)))
                        {
                            resources |= Comm.XCP.ResourceType.CAL_PAG;
                            // Locked mode marks calibration as locked for both the XCP and the CCP
                            // side.
                            if (Settings.Default.LockedMode)
                            {
                                lockedResources |= Comm.XCP.ResourceType.CAL_PAG;
                                CCPSim.BusyResources |= Comm.CCP.ResourceType.CAL_PAG;
                            }
                            dataFile = DataFile.open(calibrationFilePath, memorySegmentList);
                            // The segment order is fixed before cloning, so both pages list their
                            // segments in the same order.
                            dataFile.SegmentList.Sort(MemorySegmentList.sortDataSegsToFront);
                            Randomizer.fillDataFile(dataFile);
                            // The clone serves every page other than Working (see
                            // GetActiveDataFile).
                            clonedDataFile = (IDataFile)dataFile.Clone();

                            if (log.IsInfoEnabled)
                                log.Info(Strings.ct(249448036) + Path.GetFileName(calibrationFilePath) + Strings.ct(249448054));
                        }
                        else
                        {
                            if (log.IsWarnEnabled)
                                log.Warn(Strings.ct(249448016));
                        }
                        randomizer = new Randomizer(swapEndianness);
                        // The DAQ thread starts before the transport exists. It idles until a list
                        // is started.
                        Task.Factory.StartNew(RunDaqLoop); // start send thread
                        xcpReceiveBuffer.reset();
                    }
                    break;
            }
            // Runs for every simulation type. UDS over DoIP matches no case inside, so it only
            // resets the buffer.
            if (!InitializeTransport())
            {
                if (log.IsErrorEnabled)
                    log.Error(string.Format(Strings.ct(249448372), xcpType, Extensions.AppName));
                Environment.ExitCode = -1;
                return;
            }
            if (log.IsInfoEnabled)
                log.Info(Strings.ct(249448401) + args[currArg] + Strings.ct(249448054));
            running = true;
            try
            {
                consoleCtrlHandler += OnStopSignal;
                bool setConsoleCtrlHandler;
                try { setConsoleCtrlHandler = SetConsoleCtrlHandler(consoleCtrlHandler, true); }
                catch (DllNotFoundException)
                {
                    // Without Kernel32 (Mono on Linux) Ctrl+C (SIGINT) and SIGTERM give the stop signal.
                    setConsoleCtrlHandler = false;
                    var signals = new[] { new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGINT), new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGTERM) };
                    new Thread(() => OnStopSignal(Mono.Unix.UnixSignal.WaitAny(signals) == 0 ? CtrlSignal.CTRL_C_EVENT : CtrlSignal.CTRL_CLOSE_EVENT)) { IsBackground = true }.Start();
                }
                log.Info(string.Format(Strings.ct(249448253), setConsoleCtrlHandler));
                // wait for exit by user
                exitEvent.WaitOne();
                Shutdown();
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled)
                    log.Error(Strings.ct(249448222), e);
            }
        }

        // setup sockets to send and receive etc...
        static bool InitializeTransport()
        {
            List<uint> canIDList;
            try
            {
                switch (simType)
                {
                    case SimType.XCP:
                        switch (xcpType)
                        {
                            case XCPType.TCP:
                                RestartTcpListener();
                                break;
                            case XCPType.UDP:
                                // For TCP and UDP, connectionTarget holds the local port number,
                                // bound on all interfaces.
                                udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, int.Parse(connectionTarget)));
                                udpClient.Client.SendBufferSize = 4096;
                                if (udpClient.Client.Available > 0)
                                {
                                    remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                                    udpClient.Client.Bind(remoteEndPoint);
                                }
                                udpClient.BeginReceive(OnUdpReceived, udpClient);
                                break;
                            case XCPType.CAN:
                                break;
                            case XCPType.SXI:
                                if (!Extensions.isPortAvailable(connectionTarget))
                                {
                                    log.Error(string.Format(Messages.nz(), connectionTarget));
                                    return false;
                                }
                                try
                                {
                                    sxiProvider = new SerialPortProvider(connectionTarget, xcpOnSxi, handshake, handshakeDelay);
                                    sxiProvider.open();
                                    sxiProvider.SxIDataReceived += OnSxIFrame;
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(string.Format(Messages.bp(), connectionTarget, e));
                                    return false;
                                }
                                break;
                            default:
                                Console.WriteLine(string.Format(Messages.bn(), Extensions.AppName, Extensions.AppVersion));
                                return false;
                        }
                        break;
                    case SimType.UDS:
                        // The nominal baud rate comes from the data file, or is 1 Mbit/s without
                        // one. A configured CAN FD rate forces the nominal rate to 1 Mbit/s.
                        canConfiguration.Baudrate = odxFile?.ODX.PhysicalProtocol.Baudrate ?? CANBaudrate._1MBit;
                        if (Settings.Default.UDSCANFDBaudrate > 0)
                        {
                            canConfiguration.Baudrate = CANBaudrate._1MBit;
                            canConfiguration.BaudrateFD = Settings.Default.UDSCANFDBaudrate;
                        }
                        break;
                }
                if (simType == SimType.CCP || simType == SimType.UDS || (simType == SimType.XCP && xcpType == XCPType.CAN))
                {

                    if (!CreateCanProvider(connectionTarget))
                        return false;
                    // connectionTarget names the CAN hardware and is compared case-insensitively.
                    string hardware = connectionTarget.ToLower();
                    if (hardware == Strings.ct(249448297)) canConfiguration.HardwareType = 1;
                    else if (hardware == Strings.ct(249448314)) canConfiguration.HardwareType = 1793;
                    else if (hardware == Strings.ct(249448305)) canConfiguration.Baudrate = CANBaudrate._1MBit;
                    canIDList = new List<uint>();
                    // Only the first available ID source registers IDs, in the order XCP on CAN,
                    // CCP, data file, command line.
                    if (xcpOnCan != null)
                    {
                        // Command and broadcast IDs are registered with bits 29 and 30 cleared,
                        // while bit 31 and the low 29 bits are kept. For example, 0xE0000100
                        // becomes 0x80000100. uint.MaxValue marks an ID that is not configured.
                        if (xcpOnCan.CANIDCmd != uint.MaxValue) canIDList.Add(xcpOnCan.CANIDCmd & 0x9fffffff);
                        if (xcpOnCan.CANIDBroadcast != uint.MaxValue) canIDList.Add(xcpOnCan.CANIDBroadcast & 0x9fffffff);
                    }
                    else if (ccpTpBlob != null)
                        canIDList.Add(ccpTpBlob.CANIDCmd);
                    else if (odxFile != null)
                        canIDList.Add(odxFile.ODX.PhysicalProtocol.PhysReqCANId);
                    else if (physReqCanId < uint.MaxValue)
                        canIDList.Add(physReqCanId);

                    canProvider.registerClient(canIDList, OnCanFrame);
                    if (!canProvider.open(canConfiguration)) return false;
                }
                xcpReceiveBuffer.reset();
                return true;
            }
            catch (Exception e)
            {
                log.Fatal(Strings.ct(249448284), e);
                return false;
            }
        }

        // send a response to the master
        static bool SendResponse(byte[] data)
        {
            // slow down sending by the configured response block time (in microseconds)
            if (Settings.Default.RspBlockInUS > 0) // wait for given amount of microseconds
                TimeBase.BlockForMicroSecs(Settings.Default.RspBlockInUS);
            // Non-CAN transports get CAN ID 0, which SendToTransport does not use.
            uint canID = xcpType == XCPType.CAN ? xcpOnCan.CANIDResp : simType == SimType.CCP ? ccpTpBlob.CANIDResp : 0;
            return SendToTransport(data, canID);
        }

        static bool SendToTransport(byte[] data, uint canID)
        {
            // syncRoot serializes DAQ frames from the sender thread and command responses, so
            // frames never interleave on one transport.
            lock (syncRoot)
            {
                try
                {
                    int bytesSent = 0;
                    // The first transport object that is non-null is used, in the order TCP, UDP,
                    // serial, CAN. canID matters only for CAN.
                    if (tcpClient != null)
                        bytesSent = tcpClient.Client.Send(data);
                    else if (udpClient != null)
                        bytesSent = udpClient.Send(data, data.Length, remoteEndPoint);
                    else if (sxiProvider != null)
                        bytesSent = sxiProvider.sendMsg(data);
                    else if (canProvider != null)
                    {
                        switch (simType)
                        {
                            case SimType.CCP: bytesSent = canProvider.sendMsg(canID, data, true, 8, (byte)0); break;
                            case SimType.XCP: bytesSent = canProvider.sendMsg(canID, data, xcpCanFd == null, xcpCanFd == null && xcpOnCan.MaxDLCRequired ? 8 : xcpCanFd?.MaxDLCRequired == true ? xcpCanFd.MaxDLC : 0, (byte)0); break;
                            case SimType.UDS: bytesSent = canProvider.sendMsg(canID, data, false, 0, (byte)0); break;
                        }
                    }
                    // A partial send counts as failure, and so does any exception.
                    return bytesSent >= data.Length;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// callback receive from sockets
        /// </summary>
        /// <param name="asyncResult"></param>
        static void OnUdpReceived(IAsyncResult asyncResult)
        {
            XCPFrame frame = new XCPFrame();
            UdpClient udpClient = (UdpClient)asyncResult.AsyncState;
            try
            {
                // EndReceive updates remoteEndPoint, so responses and DAQ frames go to the sender
                // of the latest datagram.
                byte[] data = udpClient.EndReceive(asyncResult, ref remoteEndPoint);
                while (true)
                {
                    // The first call passes the datagram. Later calls pass null, so only frames
                    // still buffered from that datagram are drained.
                    if (!xcpReceiveBuffer.getFrameFromData(XCPType.UDP, null, data, out frame))
                        break;
                    data = null;
                    // A rejected command (or DISCONNECT) ends the session. UDP has no connection
                    // to drop, so the port keeps listening: a socket closed in its own callback
                    // stays bound under Mono, and a new one would hear nothing.
                    if (running && !XCPSim.DispatchCommand(frame, false))
                    {
                        ResetDaqLists(false, false);
                        connected = false;
                    }
                }
                udpClient.BeginReceive(OnUdpReceived, udpClient);
            }
            catch (SocketException)
            {
                // Stops DAQ but keeps the list definitions, then rebuilds the whole transport.
                ResetDaqLists(false, false);
                connected = false;
                udpClient.Close();
                InitializeTransport();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        static void OnTcpAccepted(IAsyncResult iar)
        {
            TcpListener tcpListener = iar.AsyncState as TcpListener;
            tcpClient = tcpListener.EndAcceptTcpClient(iar);
            // The listener is stopped after the first accept, so only one master is served at a
            // time. RestartTcpListener opens a new one when that client goes away.
            tcpListener.Stop();
            // NoDelay sends short command and DAQ frames at once instead of coalescing them.
            tcpClient.NoDelay = true;
            if (log.IsInfoEnabled)
                log.Info(Strings.ct(249448614));
            // Bytes left over from a previous connection must not be parsed as part of the new
            // stream.
            xcpReceiveBuffer.reset();
            try
            {
                receiveBuffer = new byte[65536];
                tcpClient.Client.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, ReceiveCallback, tcpClient.Client);
            }
            catch
            {
                RestartTcpListener();
            }
        }

        static void RestartTcpListener()
        {
            // reset connection on remote shutdown or client died
            if (log.IsWarnEnabled)
                log.Warn(Strings.ct(249448630));
            // Only stops DAQ; the list definitions survive a reconnect.
            ResetDaqLists(false, false);
            connected = false;
            // tcpClient is null before the first connection, and the empty catch absorbs that.
            try { tcpClient.Close(); } catch { }
            try
            {
                TcpListener tcpListener = new TcpListener(IPAddress.Any, int.Parse(connectionTarget));
                // Linger off makes Close return without waiting for unsent data.
                tcpListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, new LingerOption(false, 0));
                // A backlog of 0 matches serving a single client. If any step here fails, the
                // error is swallowed and no listener is left.
                tcpListener.Start(0);
                tcpListener.BeginAcceptTcpClient(OnTcpAccepted, tcpListener);
            }
            catch { }
        }
        #endregion

        #region Methods

        private static void ReceiveCallback(System.IAsyncResult ar)
        {
            System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)ar.AsyncState;
            try
            {
                int n = socket.EndReceive(ar);
                if (n > 0)
                {
                    byte[] data = new byte[n];
                    System.Buffer.BlockCopy(receiveBuffer, 0, data, 0, data.Length);
                    XCPFrame q;
                    while (xcpReceiveBuffer.getFrameFromData(XCPType.TCP, null, data, out q))
                    {
                        data = null;
                        // call XCP server command processor;
                        if (!XCPSim.DispatchCommand(q, false))
                        {
                            throw new System.IO.IOException();
                        }
                    }
                }
                else
                {
                    // the master closed the connection
                    RestartTcpListener();
                    return;
                }
            }
            catch (System.ObjectDisposedException) { return; }
            catch { RestartTcpListener(); return; }
            // give back control
            try
            {
                socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, 0, ReceiveCallback, socket);
            }
            catch
            {
                RestartTcpListener();
            }
        }

        private static void OnCanFrame(object sender, CANEventArgs e)
        {
            switch (simType)
            {
                case SimType.XCP:
                    if (xcpOnCan == null)
                    {
                        return;
                    }

                    XCPFrame xf = new XCPFrame(XCPType.CAN, string.Empty, e.Frame.Data, false, headerLength);
                    bool isBroadcast = e.Frame.ID == (xcpOnCan.CANIDBroadcast & 0x9FFFFFFF);
                    if (((e.Frame.ID == (xcpOnCan.CANIDCmd & 0x9FFFFFFF)) || isBroadcast) && (!XCPSim.DispatchCommand(xf, isBroadcast)))
                    {
                        ResetDaqLists(false, false);
                        connected = false;
                    }
                    break;
                case SimType.CCP:
                    if (e.Frame.ID != ccpTpBlob.CANIDCmd)
                    {
                        return;
                    }

                    CCP.CCPFrame ccp = new CCP.CCPFrame(ref e.Frame.BusID, ccpTpBlob.CANIDCmd, e.Frame.Data, false);
                    if (!CCPSim.DispatchCommand(ccp))
                    {
                        ResetDaqLists(false, false);
                        connected = false;
                    }
                    break;
                case SimType.UDS:
                    UDSSim.HandleFrame(e);
                    break;
            }
        }

        private static void OnSxIFrame(object sender, XCP.SxI.SxIEventArgs e)
        {
            XCPFrame f;
            if (sxiProvider.getFrameFromData(XCPType.SXI, ((XCP.SxI.ISxIProvider)sender).Port, e.Data, out f))
            {
                if (!XCPSim.DispatchCommand(f, false))
                {
                    sxiProvider.reset();
                }
            }
        }

        private static uint MapAddress(uint address, bool reverse)
        {
            uint original = address;
            bravelia.ASAP2.A2LMODULE a2lmodule = asap2Parser.Project.getNode<bravelia.ASAP2.A2LMODULE>(false);
            bravelia.ASAP2.A2LMOD_PAR a2lmod_PAR = a2lmodule != null ? a2lmodule.RefModPar : null;
            if (a2lmod_PAR != null)
            {
                address = a2lmod_PAR.mapAddress(address, reverse, true);
            }
            if (original != address && log.IsDebugEnabled)
            {
                log.Debug(string.Format(global::ECUSimulator.Properties.Resources.addrMapping, original, address));
            }
            return address;
        }

        private static bool SendEvent<T>(T evt) where T : bravelia.Comm.XCP.EventBase
        {
            if (xcpType == XCPType.NONE || !global::ECUSimulator.Properties.Settings.Default.SendStatusEvents && evt.EventCode != EventCodes.STATUS_UPD)
            {
                return true;
            }
            bravelia.ASAP2.XCP.XCP_HEADER_LEN header = headerLength;
            ushort counter = frameCounter;
            frameCounter = (ushort)(counter + 1);
            return SendResponse(XCPFrame.toByteArray<T>(header, counter, evt));
        }

        private static bool CreateCanProvider(string name)
        {
            switch (name.ToLower())
            {
                case "kvaser":
                    canProvider = new Comm.CAN.Kvaser.KvaserCAN();
                    break;
                case "vector":
                    canProvider = new Comm.CAN.Vector.VectorCAN();
                    break;
#if VENDOR_CAN_DRIVERS // providers not yet in the build (README)
                case "ni":
                    canProvider = new Comm.CAN.NI.NICAN();
                    break;
#endif
                case "nixnet":
                    canProvider = new Comm.CAN.NIXNET.NIXNET();
                    break;
#if VENDOR_CAN_DRIVERS
                case "esd":
                    canProvider = new Comm.CAN.ESD.ESDCAN();
                    break;
                case "ixxat":
                    canProvider = new Comm.CAN.IXXAT.IXXATCAN();
                    break;
#endif
                case "lawicel":
                    canProvider = new Comm.CAN.Lawicel.LawicelCAN();
                    break;
#if VENDOR_CAN_DRIVERS
                case "softing":
                    canProvider = new Comm.CAN.Softing.SoftingCAN();
                    break;
                case "ebel":
                    canProvider = new Comm.CAN.EbEl.EbElCAN();
                    break;
                case "advantech":
                    canProvider = new Comm.CAN.Advantech.AdvantechCAN();
                    break;
                case "peak":
                    canProvider = new Comm.CAN.Peak.PeakCAN();
                    break;
                case "8devices":
                    canProvider = new Comm.CAN._8Devices._8DevicesCAN();
                    break;
                case "mhs":
                    canProvider = new Comm.CAN.MHS.MHSCAN();
                    break;
#endif
                case "intrepid":
                    canProvider = new Comm.CAN.Intrepid.IntrepidCAN();
                    break;
                case "etas":
                    canProvider = new Comm.CAN.ETAS.ETASCAN();
                    break;
                case "imeactia":
                    canProvider = new Comm.CAN.IMEActia.IMEActiaCAN();
                    break;
                case "simulator":
                    canProvider = new Stubs.Bus.SimulatorCAN();
                    break;
                default:
                    return false;
            }
            return true;
        }
        private static void Shutdown()
        {
            try
            {
                ResetDaqLists(false, false);
                if (canProvider != null)
                {
                    canProvider.unregisterClient(OnCanFrame);
                    canProvider.Dispose();
                }
                if (tcpClient?.Client?.Connected ?? false)
                {
                    try { tcpClient?.Client.Shutdown(System.Net.Sockets.SocketShutdown.Both); } catch {}
                    try { tcpClient?.Client.Disconnect(false); } catch { }
                }
                tcpClient?.Close();
                udpClient?.Close();
                if (log.IsInfoEnabled)
                {
                    log.Info(global::ECUSimulator.Properties.Resources.shutdown);
                }
                System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
                if (log.IsInfoEnabled)
                {
                    log.InfoFormat(global::ECUSimulator.Properties.Resources.statisticShut,
                        bravelia.Helpers.Extensions.AppName,
                        bravelia.Helpers.Extensions.AppVersion,
                        System.DateTime.Now.Subtract(current.StartTime).TotalHours,
                        current.TotalProcessorTime.TotalHours,
                        System.TimeSpan.FromMilliseconds(System.Environment.TickCount).TotalHours);
                }
                return;
            }
            catch (System.Exception ex)
            {
                log.Warn(global::ECUSimulator.Properties.Resources.errorOnShutdownSim, ex);
                return;
            }
            finally
            {
                if (asap2Parser != null)
                {
                    asap2Parser.Dispose();
                    asap2Parser = null;
                }
            }
        }

        private static int ParseArguments(string[] args)
        {
            if (args.Length < 1)
            {
                return -1;
            }
            int connectionArg = 0;
            if (args[0].Equals("-log", System.StringComparison.OrdinalIgnoreCase))
            {
                ConfigureLogging();
                ++connectionArg;
            }
            if (args.Length - connectionArg < 1)
            {
                return -1;
            }
            string[] parts = args[connectionArg].ToUpper().Split(new char[]
            {
                ':'
            });
            try
            {
                Enum.TryParse<XCPType>(parts[0], true, out xcpType);
                switch (xcpType)
                {
                    case XCPType.CAN:
                        canConfiguration = new Comm.CAN.CANConfiguration();
                        if (parts.Length > 2)
                        {
                            canConfiguration.Channel = int.Parse(parts[2]);
                        }
                        simType = SimType.XCP;
                        if (parts.Length < 2)
                        {
                            return -1;
                        }
                        connectionTarget = parts[1];
                        break;
                    case XCPType.UDP:
                    case XCPType.TCP:
                        simType = SimType.XCP;
                        headerLength = ASAP2.XCP.XCP_HEADER_LEN.HEADER_LEN_CTR_WORD;
                        if (parts.Length < 2)
                        {
                            return -1;
                        }
                        connectionTarget = parts[1];
                        break;
                    case XCPType.SXI:
                        simType = SimType.XCP;
                        // the port's name keeps its case (device names on Linux)
                        connectionTarget = args[connectionArg].Split(':')[1];
                        if (parts.Length > 2)
                        {
                            Enum.TryParse<System.IO.Ports.Handshake>(parts[2], true, out handshake);
                        }
                        if (parts.Length > 3)
                        {
                            handshakeDelay = int.Parse(parts[3]);
                        }
                        break;
                    case XCPType.NONE:
                        if (parts.Length < 2)
                        {
                            return -1;
                        }
                        switch (parts[0])
                        {
                            case "CCP":
                                connectionTarget = parts[1];
                                simType = SimType.CCP;
                                canConfiguration = new Comm.CAN.CANConfiguration();
                                canConfiguration.Channel = ((parts.Length > 2) ? int.Parse(parts[2]) : 0);
                                break;
                            case "UDS":
                                if (args[connectionArg].ToLower().Contains("doip"))
                                {
                                    string[] targets = args[connectionArg].Split(new char[]{',', ' '});
                                    simType = SimType.UDS_DOIP;
                                    ipAddress = System.Net.IPAddress.Parse(targets[1]);
                                }
                                else
                                {
                                    connectionTarget = parts[1];
                                    simType = SimType.UDS;
                                    canConfiguration = new Comm.CAN.CANConfiguration();
                                    canConfiguration.Channel = ((parts.Length > 2) ? int.Parse(parts[2]) : 0);
                                    physReqCanId = (parts.Length > 3) ? uint.Parse(parts[3], System.Globalization.NumberStyles.HexNumber) : uint.MaxValue;
                                    physRespCanId = (parts.Length > 4) ? uint.Parse(parts[4], System.Globalization.NumberStyles.HexNumber) : uint.MaxValue;
                                }
                                break;
                            default:
                                return -1;
                        }
                        break;
                }
            }
            catch
            {
                return -1;
            }
            if (args.Length - connectionArg > 1)
            {
                a2lFilePath = args[1 + connectionArg];
            }
            if (args.Length - connectionArg > 2)
            {
                calibrationFilePath = args[2 + connectionArg];
            }
            return connectionArg;
        }

        private static void ConfigureLogging()
        {
            string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string repository = System.IO.Path.Combine(directoryName, "log4net.config");
            string appPath = System.IO.Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, $"{bravelia.Helpers.Extensions.AppName}.log");
            bravelia.Logging.LogManager.configureLogOutput(repository, appPath);
            bravelia.Logging.LogManager.addColoredConsoleAppender();
        }

        private static bool OnStopSignal(CtrlSignal signal)
        {
            try { SetConsoleCtrlHandler(consoleCtrlHandler, false); } catch (DllNotFoundException) { }
            exitEvent.Set();
            return true;
        }
        #endregion Methods

        private delegate bool ConsoleCtrlHandler(CtrlSignal signal);

        /// <summary>
        /// The console control events SetConsoleCtrlHandler hands to its handler.
        /// </summary>
        private enum CtrlSignal
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6,
        }

        private enum SimType
        {
            Unknown,
            XCP,
            CCP,
            UDS,
            UDS_DOIP,
        }
    }
}
