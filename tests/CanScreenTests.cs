using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.CAN;
using bravelia.Comm.CAN;
using bravelia.DBC;
using Stubs.Bus;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests
{
    public class CanScreenTests
    {
        private static T field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static void invoke(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        /// <summary>
        /// A new CAN interface as the user makes it: the provider "Simulator" and port "Ch 8" chosen
        /// in the CAN configuration dialog, OK, then activated as the CAN interfaces view does;
        /// its frames reach a node on the channel wired to it (channel 6 with 7).
        /// </summary>
        [Fact]
        public void ConfigurationDialogSetsUpTheSimulatorWhoseFramesReachTheWiredChannel()
        {
            UiThread.run(() =>
            {
                CANProviderConfiguration cp;
                using (var dlg = new CANConfDlg())
                {
                    var hardware = field<ComboBox>(dlg, "cbCANHardware");
                    hardware.SelectedItem = "Simulator";
                    invoke(dlg, "OnCANHardwareIndexChanged", hardware, EventArgs.Empty);
                    field<ComboBox>(dlg, "cbPort").SelectedItem = "Ch 8";
                    invoke(dlg, "OnButtonClicked", dlg.getButton(AppBase.DialogForm.ButtonsType.OK), EventArgs.Empty);
                    cp = dlg.GetSelectedProvider();
                }
                Assert.Equal(7, cp.Configuration.Channel);
                cp.State = ProviderState.Configured;
                Assert.True(cp.reConfigure(true, null));
                using (var node = new SimulatorCAN())
                {
                    var got = new ManualResetEvent(false);
                    CANFrame frame = null;
                    Assert.True(node.open(new CANConfiguration { Channel = 6 }));
                    node.registerClient(0x123u, (sender, e) => { frame = e.Frame; got.Set(); });
                    Assert.Equal(2, cp.Provider.send(0x123, new byte[] { 1, 2 }, FrameType.CAN20B));
                    Assert.True(got.WaitOne(5000));
                    Assert.Equal(new byte[] { 1, 2 }, frame.Data);
                }
                cp.reConfigure(false, null);
            });
        }

        /// <summary>
        /// An ELM327 interface as the user makes it (the provider ELM327 and the adapter's port in
        /// the CAN configuration dialog, OK, activated as the CAN interfaces view does) on the
        /// adapter stand-in behind a pseudo-terminal (socat): an XCP CONNECT it sends reaches the
        /// ECU simulator over the bus stand-in, and the answer comes back through the adapter; the
        /// commands the edit dialog offers are answered by the adapter.
        /// Under Mono the port opens with stubs/Serial/ptymodem.so preloaded (.ci/run does so).
        /// </summary>
        [Fact]
        public void Elm327InterfaceExchangesFramesWithTheEcuSimulatorThroughTheAdapterStandIn()
        {
            const string port = "/dev/ttyUSB-ELM327-test";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            using (var socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + port + " \"EXEC:mono " + Path.Combine(dir, "Elm327.exe") + " 44\"") { UseShellExecute = false }))
            using (new SimulatorTests.Simulator("CAN:simulator:45", Path.Combine(dir, "Simulator", "sim.a2l"), Path.Combine(dir, "Simulator", "sim.hex")))
            {
                try
                {
                    for (int i = 0; i < 50 && !File.Exists(port); i++)
                        Thread.Sleep(100);
                    UiThread.run(() =>
                    {
                        CANProviderConfiguration cp;
                        using (var dlg = new CANConfDlg())
                        {
                            var hardware = field<ComboBox>(dlg, "cbCANHardware");
                            hardware.SelectedItem = CANProviderConfigurationList.Defaults.Single(c => c.TypeName == "bravelia.Comm.CAN.ELM327.ELM327CAN").UserName;
                            invoke(dlg, "OnCANHardwareIndexChanged", hardware, EventArgs.Empty);
                            field<ComboBox>(dlg, "cbPort").SelectedItem = port;
                            invoke(dlg, "OnButtonClicked", dlg.getButton(AppBase.DialogForm.ButtonsType.OK), EventArgs.Empty);
                            cp = dlg.GetSelectedProvider();
                        }
                        Assert.Equal(port, cp.Configuration.COMPort);
                        Assert.True(cp.isInstalled());
                        cp.State = ProviderState.Configured;
                        Assert.True(cp.reConfigure(true, null));
                        var got = new ManualResetEvent(false);
                        CANFrame answer = null;
                        cp.Provider.registerClient(0x601u, (sender, e) => { answer = e.Frame; got.Set(); });
                        // The simulator answers once it has started.
                        for (int i = 0; i < 20 && !got.WaitOne(0); i++)
                            Assert.Equal(2, cp.Provider.send(0x600, new byte[] { 0xFF, 0x00 }, FrameType.CAN20B));
                        Assert.True(got.WaitOne(1000));
                        Assert.Equal(0xFF, answer.Data[0]);
                        // The edit dialog's command list holds commands the adapter knows.
                        using (var dlg = new CANConfDlg(cp))
                        {
                            var commands = field<ComboBox>(dlg, "cbELM327Cmd");
                            Assert.NotEmpty(commands.Items);
                            foreach (string cmd in commands.Items.Cast<string>().ToArray())
                            {
                                commands.Text = cmd;
                                invoke(dlg, "OnSendELM327Cmd", null, EventArgs.Empty);
                                string reply = field<TextBox>(dlg, "tbELM327InitResult").Text;
                                Assert.False(reply == "" || reply.EndsWith("?"), cmd);
                            }
                        }
                        cp.reConfigure(false, null);
                        cp.Provider.Dispose();
                    });
                }
                finally
                {
                    using (var kill = Process.Start("kill", socat.Id.ToString()))
                        kill.WaitForExit();
                    socat.WaitForExit(5000);
                }
            }
        }

        /// <summary>
        /// Two DBC files opened from the main window: each tree drives its own signal list, and
        /// both lists show their signal in the one property grid; "Show signal properties" finds
        /// the signal in its own file's tree (and leaves the view font alone); the update column
        /// shows the time of the message's last frame.
        /// </summary>
        [Fact]
        public void TwoDbcFilesEachTreeDrivesItsOwnSignalList()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dbcscreen");
            Directory.CreateDirectory(dir);
            string first = Path.Combine(dir, "first.dbc"), second = Path.Combine(dir, "second.dbc");
            File.WriteAllText(first, "VERSION \"\"\nBU_: A B\nBO_ 513 Data: 2 A\n SG_ S1 : 0|8@1+ (1,0) [0|255] \"\" B\n SG_ S2 : 8|8@1+ (1,0) [0|255] \"\" B\n");
            File.WriteAllText(second, "VERSION \"\"\nBU_: C D\nBO_ 256 Engine: 8 C\n SG_ Speed : 0|16@1+ (0.25,0) [0|16383] \"rpm\" D\nBO_ 257 Other: 8 C\n SG_ Temp : 0|8@1+ (1,-40) [-40|215] \"degC\" D\n");
            var font = ASAP2Demo.Properties.Settings.Default.ViewFont;
            using (var main = new MainView())
            {
                try
                {
                    main.Show();
                    main.openDBCFile(first);
                    main.openDBCFile(second);
                    Application.DoEvents();
                    var contents = field<DockPanel>(main, "dockPanel").Contents;
                    var lists = contents.OfType<SignalListForm>().ToArray();
                    var trees = contents.OfType<DbcTreeDockForm>().ToArray();
                    var properties = contents.OfType<PropertyGridDockForm>().Single();
                    var dbc = field<DBCFile>(lists[1], "mDBCFile");
                    var speed = dbc.getMessage(256).Signals.Single();
                    lists[0].PopulateRows(null, null, null);

                    Assert.True(trees[1].SelectSignalNode(speed));
                    Assert.Same(speed, lists[1].GetSelectedSignal());
                    Assert.Single(lists[1].signalRows);
                    Assert.Equal(2, lists[0].signalRows.Count);
                    Assert.Same(speed, properties.propertyGrid.SelectedObject);

                    ASAP2Demo.Properties.Settings.Default.ViewFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12f);
                    trees[1].SelectSignalNode(dbc.getMessage(257).Signals.Single());
                    lists[1].PopulateRows(null, null, null);
                    lists[1].SelectSignalRow(speed);
                    field<ToolStripMenuItem>(lists[1], "mShowSignalProps").PerformClick();
                    Assert.Same(speed, field<TreeView>(trees[1], "tree").SelectedNode.Tag);
                    Assert.Equal(12f, ASAP2Demo.Properties.Settings.Default.ViewFont.Size);

                    dbc.update(256, new byte[8], new DateTime(2024, 5, 6, 12, 34, 56, 789));
                    string text = null;
                    new SignalListForm.SignalRow(speed).getText(5, ref text);
                    Assert.Equal("12:34:56.789", text);
                }
                finally
                {
                    ASAP2Demo.Properties.Settings.Default.ViewFont = font;
                }
            }
        }

        /// <summary>
        /// The DBC simulator sends a signal that starts mid-byte and crosses a byte boundary
        /// (start bit 4, 8 bits) in a frame long enough for all its bits.
        /// </summary>
        [Fact]
        public void DbcSimulatorSendsASignalThatCrossesAByteBoundaryWhole()
        {
            string path = Path.Combine(Path.GetTempPath(), "dbcsim_cross.dbc");
            File.WriteAllText(path, "VERSION \"\"\nBU_: A B\nBO_ 513 Data: 2 A\n SG_ S : 4|8@1+ (1,0) [0|255] \"\" B\n");
            var dbc = DBCFile.open(path);
            var msg = dbc.getMessage(513);
            UiThread.run(() =>
            {
                using (var tool = new SimulatorCAN())
                using (var node = new SimulatorCAN())
                {
                    var got = new ManualResetEvent(false);
                    CANFrame frame = null;
                    Assert.True(tool.open(new CANConfiguration { Channel = 40 }));
                    Assert.True(node.open(new CANConfiguration { Channel = 41 }));
                    node.registerClient(513u, (sender, e) => { frame = e.Frame; got.Set(); });
                    var page = new DBCSimulatorTabPage(dbc, new CANProviderConfiguration { Provider = tool });
                    try
                    {
                        invoke(page, "GenerateFrames", 0xABUL, 0UL, new System.Collections.Generic.KeyValuePair<DBCFile.MsgType, System.Collections.Generic.List<DBCFile.SignalType>>(msg, msg.Signals.ToList()));
                        Assert.True(got.WaitOne(5000));
                        Assert.Equal(new byte[] { 0xB0, 0x0A }, frame.Data);
                    }
                    finally
                    {
                        page.Shutdown(null);
                        page.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// The CAN simulator packs a signal that starts mid-byte and crosses a byte boundary into a
        /// frame long enough for all its bits, and a big-endian 24-bit field with its bytes in order.
        /// </summary>
        [Fact]
        public void CanSimulatorPacksSignalsWhole()
        {
            var cross = new CANSimRoot.CANSimMsg("M1");
            cross.Signals.Add(new CANSimRoot.CANSimSignal("S", 8) { Start = 4, Active = true, ConstantValue = 0xAB });
            var bigEndian = new CANSimRoot.CANSimMsg("M2");
            var field24 = new CANSimRoot.CANSimSignal("B", 24) { DataType = CANSimRoot.DataType.BITFIELD, ByteOrder = bravelia.Helpers.BYTEORDER_TYPE.BIG_ENDIAN, Active = true, ConstantValue = 0xABCDEF };
            field24.UpdateMask();
            bigEndian.Signals.Add(field24);
            Func<CANSimRoot.CANSimMsg, byte[]> pack = m =>
            {
                System.Numerics.BigInteger data = 0;
                int length = 0;
                Assert.True(m.PackSignals(ref data, ref length));
                return data.ToByteArray().Concat(new byte[8]).Take(length).ToArray();
            };
            Assert.Equal(new byte[] { 0xB0, 0x0A }, pack(cross));
            Assert.Equal(new byte[] { 0xAB, 0xCD, 0xEF }, pack(bigEndian));
        }
    }
}
