using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ASAP2Demo;
using AppBase;
using bravelia.Comm.CAN;
using Xunit;

namespace Tests
{
    public class DiagnosticsScreenTests
    {
        /// <summary>
        /// File > Open ODX with the simulator bus activated: the online document connects over
        /// UDS on CAN to the ECU simulator started with the same file, and its session request
        /// succeeds (logged as success with the client); Read DTCs on the DTC tab lists the
        /// simulator's active DTCs with their ODX texts.
        /// </summary>
        [Fact]
        public void OpenOdxConnectsTheOnlineDocumentToTheSimulatorAndReadsDTCs()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory, odx = Path.Combine(dir, "Simulator", "sim.odx");
            using (var sim = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "ECUSimulator.exe") + "\" UDS:simulator:61 \"" + odx + "\"") { UseShellExecute = false }))
            {
                var saved = ASAP2Demo.Properties.Settings.Default.CANProviders;
                bool allow = ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections;
                // the simulator runs already: no question whether to start it
                ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections = false;
                var cfg = new CANProviderConfiguration(CANProviderConfigurationList.Defaults.Single(c => c.AssemblyName == "Simulator")) { State = ProviderState.Activated };
                cfg.Configuration.Channel = 60;
                ASAP2Demo.Properties.Settings.Default.CANProviders = new CANProviderConfigurationList { cfg };
                Thread.Sleep(3000);
                bool connected = false;
                string[] dtcs = null;
                var ui = new Thread(() =>
                {
                    var view = new MainView();
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    var until = DateTime.Now.AddSeconds(20);
                    timer.Tick += (s, e) =>
                    {
                        var log = view.Controls.Find("dockPanel", false)[0].Controls.Find("-1570950462", true).OfType<LogCtrl>().Single();
                        connected = log.Items.Cast<ListViewItem>().Any(i => i.Tag is LogCtrl.LogEntry entry && entry.Level == LogCtrl.LogLevel.Success && entry.Tag is bravelia.Diagnose.Comm.UDS.UDSClient);
                        if (connected)
                            try
                            {
                                view.Controls.Find("-1570950493", true).OfType<TabControl>().Single().SelectedIndex = 1;
                                view.Controls.Find("-1570936770", true).OfType<Button>().Single().PerformClick();
                                dtcs = view.Controls.Find("-1570936489", true).OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value).ToArray();
                            }
                            catch (Exception ex) { dtcs = new[] { ex.Message }; }
                        if (connected || DateTime.Now > until)
                        {
                            // restored before closing, which saves the settings
                            ASAP2Demo.Properties.Settings.Default.CANProviders = saved;
                            ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections = allow;
                            view.Close();
                        }
                    };
                    view.Shown += (s, e) => { view.openODXFile(odx); timer.Start(); };
                    Application.Run(view);
                    timer.Dispose();
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                ui.Join();
                cfg.stop();
                sim.Kill();
                Assert.True(connected);
                Assert.Equal(new[] { "P0100 Air flow", "P0200 Injector" }, dtcs);
            }
        }

        /// <summary>
        /// PRM Flash's edit button: the editor opens on the PRM file with its text, and its Save
        /// button (Apply) waits for an edit, while OK (which reloads the script) and Cancel can be pressed.
        /// </summary>
        [Fact]
        public void PrmEditorOpensOnAPrmFileAndAnEditEnablesSave()
        {
            string path = Path.GetTempFileName(), text = null;
            File.WriteAllText(path, "UDSB_INIT_COMMUNICATION()\n");
            bool before = true, after = false;
            UiThread.run(() =>
            {
                using (var dlg = new PrmEditDlg(path, bravelia.Diagnose.PRM.PRMFile.open(path).GetCommands()))
                {
                    dlg.Show();
                    var editor = dlg.Controls.Find("tbEditor", true).OfType<FastColoredTextBoxNS.FastColoredTextBox>().Single();
                    var save = dlg.getButton(DialogForm.ButtonsType.Apply);
                    text = editor.Text;
                    before = save.Enabled || !dlg.getButton(DialogForm.ButtonsType.OK).Enabled || !dlg.getButton(DialogForm.ButtonsType.Cancel).Enabled;
                    editor.AppendText("UDS_DIAGNOSTIC_SESSION_CONTROL(3)\n");
                    after = save.Enabled && save.Text == "&Save";
                }
            });
            File.Delete(path);
            Assert.Equal("UDSB_INIT_COMMUNICATION()\n", text);
            Assert.False(before);
            Assert.True(after);
        }

        /// <summary>
        /// UDS upload: while an upload waits for the ECU, an edit of the length enables Upload
        /// again, and a second click leaves the running upload alone.
        /// </summary>
        [Fact]
        public void UdsUploadClickedAgainWhileRunningKeepsTheUpload()
        {
            decimal saved = ASAP2Demo.Properties.Settings.Default.UDSUploadLen;
            using (var provider = new Stubs.Bus.SimulatorCAN())
            {
                // no ECU on the channel: the upload's session request waits for its timeout
                provider.open(new CANConfiguration { Channel = 32, Baudrate = CANBaudrate._500kBit });
                var client = new bravelia.Diagnose.Comm.UDS.UDSClient(provider, 0x700, 0x708, false, 500, 0, true, 0xAA, null);
                UiThread.run(() =>
                {
                    using (var dlg = new UdsUploadDialog(client))
                    {
                        dlg.Show();
                        object field(string name) => typeof(UdsUploadDialog).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dlg);
                        var length = (NumericUpDown)field("neLen");
                        var upload = (Button)field("btUpload");
                        length.Value = 16;
                        upload.PerformClick();
                        var task = (System.Threading.Tasks.Task)field("downloadTask");
                        length.Value = 32;
                        Assert.True(upload.Enabled);
                        upload.PerformClick();
                        Assert.Same(task, field("downloadTask"));
                        while (!task.IsCompleted)
                            Application.DoEvents();
                    }
                });
                client.Dispose();
            }
            ASAP2Demo.Properties.Settings.Default.UDSUploadLen = saved;
        }
    }
}
