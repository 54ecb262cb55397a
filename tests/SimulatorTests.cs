using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Diagnose.Comm;
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Diagnose.ODX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The masters against the ECU simulator, started as its own process the way the README says:
    /// [mono] ECUSimulator.exe [-log] TRANSPORT[:target] file.a2l [file.hex].
    /// </summary>
    public class SimulatorTests
    {
        static string dataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulator", name);

        /// <summary>
        /// The simulator process; disposing it gives it the stop signal (SIGINT) and waits for
        /// its end.
        /// </summary>
        internal sealed class Simulator : IDisposable
        {
            public readonly Process Process;

            public Simulator(params string[] args)
            {
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUSimulator.exe");
                string line = string.Join(" ", args.Select(a => "\"" + a + "\""));
                bool mono = Type.GetType("Mono.Runtime") != null;
                Process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + line : line)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                });
                Process.OutputDataReceived += (s, e) => { };
                Process.BeginOutputReadLine();
            }

            public void Dispose()
            {
                if (!Process.HasExited)
                {
                    using (var kill = Process.Start("kill", "-INT " + Process.Id))
                        kill.WaitForExit();
                    if (!Process.WaitForExit(5000))
                        Process.Kill();
                }
                Process.Dispose();
            }
        }

        static T retry<T>(Func<T> action, Func<T, bool> done, int ms = 10000)
        {
            var sw = Stopwatch.StartNew();
            T result;
            while (!done(result = action()) && sw.ElapsedMilliseconds < ms)
                Thread.Sleep(200);
            return result;
        }

        /// <summary>
        /// An XCP master on the simulator's Ethernet transport: connect, GET_ID, upload and
        /// download of kGain, the checksum of the calibration segment and a dynamic DAQ list
        /// with two measurements.
        /// </summary>
        static void xcpOnEthernet<T>(string transport) where T : A2LXCP_ON_ETHERNET
        {
            using (new Simulator(transport, dataPath("sim.a2l"), dataPath("sim.hex")))
            using (var parser = new A2LParser())
            {
                Assert.True(parser.parse(dataPath("sim.a2l"), false));
                var module = parser.Project.getNode<A2LMODULE>(false);
                var eth = module.getXCPInterfaces().OfType<T>().First();
                eth.getSettings(out var pl, out _, out _, out var daq, out _);
                using (var m = new XCPMaster(ConnectBehaviourType.Active, eth, pl, daq, null, null, null, null))
                {
                    Assert.Equal(CmdResult.OK, retry(() => m.Connect(ConnectMode.Normal, out _), r => r == CmdResult.OK));

                    Assert.True(m.getID(GetIDType.WITHOUT_EXT_A2L, out byte[] id));
                    Assert.Equal("sim", System.Text.Encoding.ASCII.GetString(id));

                    // kGain holds 0x1234 in the hex file (Intel byte order).
                    Assert.True(m.upload(0, 0x80010000, 2, out byte[] gain));
                    Assert.Equal(new byte[] { 0x34, 0x12 }, gain);
                    Assert.True(m.download(0, 0x80010000, new byte[] { 0x78, 0x56 }));
                    Assert.True(m.upload(0, 0x80010000, 2, out gain));
                    Assert.Equal(new byte[] { 0x78, 0x56 }, gain);

                    // XCP_ADD_11: the byte sum of the block, over the data as it is now.
                    Assert.True(m.upload(0, 0x80010000, 0x40, out byte[] block));
                    uint checksum = 0;
                    Assert.True(m.getChecksum(0, 0x80010000, 0x40, ref checksum));
                    Assert.Equal((uint)(block.Sum(b => b) & 0xFF), checksum);

                    // A dynamic DAQ list with nEngine and tOil delivers samples.
                    Assert.Equal(CmdResult.OK, m.readDAQInfo());
                    var samples = new List<ValuesReceivedEventArgs>();
                    m.OnValuesReceived += (s, e) => { lock (samples) samples.Add(e); };
                    m.configureMeasurements(module.getNodeList<A2LMEASUREMENT>(false).Select(x => new DAQMeasurement(x, 0)).ToList());
                    Assert.True(m.startMeasurements(false));
                    Assert.True(retry(() => { lock (samples) return samples.Count; }, n => n >= 5) >= 5);
                    Assert.True(m.stopMeasurements(false));
                    lock (samples)
                    {
                        Assert.All(samples, e => Assert.Equal(0, e.DAQListNo));
                        // The values follow a curve: not all samples are alike.
                        Assert.True(samples.Select(e => BitConverter.ToString(e.Data)).Distinct().Count() > 1);
                    }
                    m.Disconnect(-1);
                }
                // After DISCONNECT the simulator takes the next master.
                using (var m = new XCPMaster(ConnectBehaviourType.Active, eth, pl, daq, null, null, null, null))
                    Assert.Equal(CmdResult.OK, retry(() => m.Connect(ConnectMode.Normal, out _), r => r == CmdResult.OK, 3000));
            }
        }

        [Fact]
        public void XcpOnUdp_MasterConnectsReadsWritesChecksAndMeasures() => xcpOnEthernet<A2LXCP_ON_UDP_IP>("UDP:15556");

        [Fact]
        public void XcpOnTcp_MasterConnectsReadsWritesChecksAndMeasures() => xcpOnEthernet<A2LXCP_ON_TCP_IP>("TCP:15555");

        /// <summary>
        /// An A2L whose XCP interface has no DAQ section: the simulator answers CONNECT and
        /// DISCONNECT, and then takes the next master.
        /// </summary>
        [Fact]
        public void XcpOnUdp_WithoutDaqSection_MasterConnectsAndDisconnects()
        {
            string a2l = Path.Combine(Path.GetTempPath(), "sim_nodaq_" + Guid.NewGuid().ToString("N") + ".a2l");
            File.WriteAllText(a2l, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(dataPath("sim.a2l")),
                @"/begin DAQ .*?/end DAQ\s", "", System.Text.RegularExpressions.RegexOptions.Singleline));
            try
            {
                using (new Simulator("UDP:15556", a2l, dataPath("sim.hex")))
                using (var parser = new A2LParser())
                {
                    Assert.True(parser.parse(a2l, false));
                    var eth = parser.Project.getNode<A2LMODULE>(false).getXCPInterfaces().OfType<A2LXCP_ON_UDP_IP>().First();
                    eth.getSettings(out var pl, out _, out _, out var daq, out _);
                    Assert.Null(daq);
                    for (int i = 0; i < 2; i++)
                        using (var m = new XCPMaster(ConnectBehaviourType.Active, eth, pl, daq, null, null, null, null))
                        {
                            Assert.Equal(CmdResult.OK, retry(() => m.Connect(ConnectMode.Normal, out _), r => r == CmdResult.OK, i == 0 ? 10000 : 3000));
                            Assert.True(m.upload(0, 0x80010000, 2, out byte[] gain));
                            Assert.Equal(new byte[] { 0x34, 0x12 }, gain);
                            m.Disconnect(-1);
                        }
                }
            }
            finally
            {
                File.Delete(a2l);
            }
        }

        /// <summary>
        /// The bus stand-in, opened on channel (its partner channel is channel ^ 1).
        /// </summary>
        static Stubs.Bus.SimulatorCAN openBus(int channel)
        {
            var bus = new Stubs.Bus.SimulatorCAN();
            Assert.True(bus.open(new CANConfiguration { Channel = channel }));
            return bus;
        }

        /// <summary>
        /// A CCP master on the bus stand-in: connect, upload of kGain from the working page and
        /// DAQ list 0 with two measurements, started in sync as the settings default asks: the
        /// A2L lists no START_STOP_ALL, so each list is started by itself.
        /// </summary>
        [Fact]
        public void CcpOnCan_MasterConnectsUploadsAndMeasures()
        {
            using (new Simulator("CCP:simulator:41", dataPath("sim.a2l"), dataPath("sim.hex")))
            using (var parser = new A2LParser())
            using (var bus = openBus(40))
            {
                Assert.True(parser.parse(dataPath("sim.a2l"), false));
                var module = parser.Project.getNode<A2LMODULE>(false);
                var tp = module.getCCPInterface();
                using (var m = new bravelia.Comm.CCP.CCPMaster(bus, tp))
                {
                    Assert.Equal(bravelia.Comm.CCP.CmdResult.Acknowledge, retry(() => m.Connect(), r => r == bravelia.Comm.CCP.CmdResult.Acknowledge));
                    // The working page (RAM) holds the data file's reference page.
                    Assert.True(m.upload(0, 0x18000, 2, out byte[] gain));
                    Assert.Equal(new byte[] { 0x34, 0x12 }, gain);

                    var samples = new List<ValuesReceivedEventArgs>();
                    m.OnValuesReceived += (s, e) => { lock (samples) samples.Add(e); };
                    var measurements = module.getNodeList<A2LMEASUREMENT>(false).Select(x => new DAQMeasurement(x, 0)).ToList();
                    m.configureMeasurements(measurements);
                    Assert.Empty(measurements);
                    Assert.True(m.startMeasurements(true));
                    Assert.True(retry(() => { lock (samples) return samples.Count; }, n => n >= 5) >= 5);
                    Assert.True(m.stopMeasurements(true));
                    lock (samples)
                    {
                        Assert.All(samples, e => Assert.Equal(0, e.DAQListNo));
                        Assert.True(samples.Select(e => BitConverter.ToString(e.Data)).Distinct().Count() > 1);
                    }
                }
            }
        }

        /// <summary>
        /// CCP calibration of the working page: a download lands there, BUILD_CHKSUM sums it, and
        /// the reference page keeps the hex file's data.
        /// </summary>
        [Fact]
        public void CcpOnCan_DownloadChangesTheWorkingPageAndItsChecksumOnly()
        {
            string a2l = Path.Combine(Path.GetTempPath(), "sim_ccp_" + Guid.NewGuid().ToString("N") + ".a2l");
            File.WriteAllText(a2l, File.ReadAllText(dataPath("sim.a2l")).Replace("0x7E0 0x7E1 0x1234 1",
                "0x7E0 0x7E1 0x1234 1 OPTIONAL_CMD 0x0E OPTIONAL_CMD 0x11 CHECKSUM_PARAM 0xC001 0xFFFFFFFF"));
            try
            {
                using (new Simulator("CCP:simulator:41", a2l, dataPath("sim.hex")))
                using (var parser = new A2LParser())
                using (var bus = openBus(40))
                {
                    Assert.True(parser.parse(a2l, false));
                    using (var m = new bravelia.Comm.CCP.CCPMaster(bus, parser.Project.getNode<A2LMODULE>(false).getCCPInterface()))
                    {
                        Assert.Equal(bravelia.Comm.CCP.CmdResult.Acknowledge, retry(() => m.Connect(), r => r == bravelia.Comm.CCP.CmdResult.Acknowledge));
                        Assert.True(m.download(0, 0x18000, new byte[] { 0x78, 0x56 }));
                        uint checksum = 0;
                        Assert.True(m.getChecksum(0, 0x18000, 2, ref checksum));
                        Assert.Equal(0x78u + 0x56u, checksum);
                        Assert.True(m.setPage(ECUPage.FLASH));
                        Assert.True(m.upload(0, 0x80010000, 2, out byte[] gain));
                        Assert.Equal(new byte[] { 0x34, 0x12 }, gain);
                    }
                }
            }
            finally
            {
                File.Delete(a2l);
            }
        }

        /// <summary>
        /// A UDS tester on the simulator's ECU from the ODX file: extended session, the DTCs the
        /// file lists, its identifier and security access (the simulator takes any key).
        /// </summary>
        [Fact]
        public void UdsOnCan_TesterOpensSessionReadsDtcsAndIdentifierAndUnlocks()
        {
            using (new Simulator("UDS:simulator:43", dataPath("sim.odx")))
            using (var bus = openBus(42))
            using (var client = new UDSClient(bus, 0x700, 0x708, false, 500, 0, false, 0, null))
            {
                RespSession session;
                Assert.Equal(MsgState.Success, retry(() => client.DiagnosticSessionControl(out session, DiagnosticSessionType.ExtendedDiagnosticSession, true), r => r == MsgState.Success));
                Assert.Equal((byte)DiagnosticSessionType.ExtendedDiagnosticSession, client.CurrentDiagSession);

                RespDTCRecords dtcs = null;
                Assert.Equal(MsgState.Success, client.ReadDTCInformationRecords(ref dtcs, ReportDTCType.reportDTCByStatusMask, DTCStatusMaskType.all));
                Assert.Equal(new uint[] { 4352, 8704 }, dtcs.DTCs.Select(d => d.DTC).OrderBy(d => d));

                var record = ODXFile.open(dataPath("sim.odx")).ODX.getService(0x22, null, 0, 0xF190, true).Identifiers.Single();
                client.addIdentifier(record, 50);
                byte[] answer = retry(() => client.getResponse(0xF190).LastResponse, a => a != null);
                Assert.Equal(new byte[] { 0x62, 0xF1, 0x90, (byte)'A', (byte)'B' }, answer);

                RespSecurityAccess access;
                Assert.Equal(MsgState.Success, client.SecurityAccessRequestSeed(out access, 1, null));
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, access.SecuritySeed);
                Assert.Equal(MsgState.Success, client.SecurityAccessSendKey(ref access, 2, new byte[] { 4, 3, 2, 1 }, true));
                Assert.Equal(0, access.ErrorCode);
            }
        }

        /// <summary>
        /// The simulator's DoIP entity on 127.0.0.5 answers a vehicle identification request
        /// with its VIN and activates routing for a tester.
        /// </summary>
        [Fact]
        public void DoIP_EntityIdentifiesItselfAndActivatesRouting()
        {
            var entity = IPAddress.Parse("127.0.0.5");
            using (new Simulator("UDS:DoIP,127.0.0.5"))
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.ReceiveTimeout = 500;
                // Vehicle identification request: ISO 13400-2:2019 header without payload.
                byte[] answer = retry(() =>
                {
                    udp.Send(new byte[] { 0x03, 0xFC, 0x00, 0x01, 0, 0, 0, 0 }, 8, new IPEndPoint(entity, 13400));
                    try
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        return udp.Receive(ref from);
                    }
                    catch (SocketException) { return null; }
                }, a => a != null);
                Assert.Equal(new byte[] { 0x03, 0xFC, 0x00, 0x04 }, answer.Take(4));
                Assert.Equal("SOP5406", System.Text.Encoding.ASCII.GetString(answer, 8, 17).TrimEnd('\0'));

                using (var client = new DoIPClient(entity, IPAddress.Loopback, Activation.Default, DoIPClient.DefaultSrcAdr, 0x1000, ProtocolVersion.Iso_13400_2_2019))
                {
                    Assert.Equal(ResponseState.Ok, client.RoutingActivation(out RoutingActivationResponse activation));
                    Assert.Equal(ActivationCode.Success, activation.ActivationResult);
                }
            }
        }
    }
}
