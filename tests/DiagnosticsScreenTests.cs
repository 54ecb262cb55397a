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
            // The same ODX file feeds both the simulator process and openODXFile, so both sides
            // agree on services and DTC texts.
            string dir = AppDomain.CurrentDomain.BaseDirectory, odx = Path.Combine(dir, "Simulator", "sim.odx");
            using (var sim = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "ECUSimulator.exe") + "\" UDS:simulator:61 \"" + odx + "\"") { UseShellExecute = false }))
            {
                // Both settings are put back in the timer tick before the view closes, because
                // closing saves the settings.
                var saved = ASAP2Demo.Properties.Settings.Default.CANProviders;
                bool allow = ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections;
                // the simulator runs already: no question whether to start it
                ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections = false;
                // Activated, so the main view finds a working bus as soon as it opens.
                var cfg = new CANProviderConfiguration(CANProviderConfigurationList.Defaults.Single(c => c.AssemblyName == "Simulator")) { State = ProviderState.Activated };
                cfg.Configuration.Channel = 60;
                ASAP2Demo.Properties.Settings.Default.CANProviders = new CANProviderConfigurationList { cfg };
                // Gives the separate simulator process time to start listening before the view
                // connects.
                Thread.Sleep(3000);
                bool connected = false;
                string[] dtcs = null;
                // A thread of its own because Application.Run needs a message loop; STA is set
                // before starting it.
                var ui = new Thread(() =>
                {
                    var view = new MainView();
                    // A Windows Forms timer ticks on the UI thread, so its handler may read and
                    // drive controls; it polls every 200 ms for at most 20 seconds.
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    var until = DateTime.Now.AddSeconds(20);
                    timer.Tick += (s, e) =>
                    {
                        var log = view.Controls.Find("dockPanel", false)[0].Controls.Find("-1570950462", true).OfType<LogCtrl>().Single();
                        // Connection counts as made only when the log holds a Success-level entry
                        // tagged with a UDSClient.
                        connected = log.Items.Cast<ListViewItem>().Any(i => i.Tag is LogCtrl.LogEntry entry && entry.Level == LogCtrl.LogLevel.Success && entry.Tag is bravelia.Diagnose.Comm.UDS.UDSClient);
                        if (connected)
                            try
                            {
                                // Index 1 is the DTC tab; the button is clicked and the grid rows
                                // are read as "code text" strings.
                                view.Controls.Find("-1570950493", true).OfType<TabControl>().Single().SelectedIndex = 1;
                                view.Controls.Find("-1570936770", true).OfType<Button>().Single().PerformClick();
                                dtcs = view.Controls.Find("-1570936489", true).OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value).ToArray();
                            }
                            catch (Exception ex) { dtcs = new[] { ex.Message }; }
                        // Closing the view ends Application.Run, so the thread finishes and
                        // ui.Join below returns.
                        if (connected || DateTime.Now > until)
                        {
                            // restored before closing, which saves the settings
                            ASAP2Demo.Properties.Settings.Default.CANProviders = saved;
                            ASAP2Demo.Properties.Settings.Default.AllowSimulatorConnections = allow;
                            view.Close();
                        }
                    };
                    // The ODX file is opened from Shown so the form exists before the document
                    // docks; only then does polling start.
                    view.Shown += (s, e) => { view.openODXFile(odx); timer.Start(); };
                    Application.Run(view);
                    timer.Dispose();
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                ui.Join();
                // The provider is stopped and the simulator killed before asserting, so a failed
                // assertion leaves neither running.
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
            // Temporary PRM script of one command; the editor must show exactly this text.
            string path = Path.GetTempFileName(), text = null;
            File.WriteAllText(path, "UDSB_INIT_COMMUNICATION()\n");
            // The starting values are the failing ones, so the asserts fail if the UI code never
            // reaches its checks.
            bool before = true, after = false;
            UiThread.run(() =>
            {
                // The editor gets the file path and the commands parsed from that file.
                using (var dlg = new PrmEditDlg(path, bravelia.Diagnose.PRM.PRMFile.open(path).GetCommands()))
                {
                    dlg.Show();
                    var editor = dlg.Controls.Find("tbEditor", true).OfType<FastColoredTextBoxNS.FastColoredTextBox>().Single();
                    var save = dlg.getButton(DialogForm.ButtonsType.Apply);
                    text = editor.Text;
                    // before ends false only when Save is disabled while OK and Cancel are both
                    // enabled.
                    before = save.Enabled || !dlg.getButton(DialogForm.ButtonsType.OK).Enabled || !dlg.getButton(DialogForm.ButtonsType.Cancel).Enabled;
                    // Appending text counts as an edit; Save must then be enabled and labelled
                    // "&Save" (the ampersand marks its access key).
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
        /// PRM Flash: a script run without a CAN interface ("None") leaves its messages in the
        /// result box once Start is given back.
        /// </summary>
        [Fact]
        public void PrmFlashRunKeepsTheScriptsMessages()
        {
            string path = Path.GetTempFileName(), result = null;
            // The script sets up flash programming and then displays "hello"; that message must
            // survive in the result box.
            File.WriteAllText(path, "INIT_FLASH_PROGRAMMING(0x10, 1, \"BAUDRATE=500000\")\nDISPLAY_MESSAGE(\"hello\", 0)\n");
            var settings = ASAP2Demo.Properties.Settings.Default;
            // All three settings are restored in finally even if the UI run throws.
            var saved = Tuple.Create(settings.PRMPath, settings.PRMDataPath, settings.CANProviders);
            settings.PRMPath = path;
            settings.PRMDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulator", "sim.hex");
            // an activated interface, so that no warning comes up on opening
            settings.CANProviders = new CANProviderConfigurationList { new CANProviderConfiguration(CANProviderConfigurationList.Defaults.Single(c => c.AssemblyName == "Simulator")) { State = ProviderState.Activated } };
            try
            {
                UiThread.run(() =>
                {
                    using (var dlg = new PrmFlashDlg())
                    {
                        dlg.Show();
                        object field(string name) => typeof(PrmFlashDlg).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dlg);
                        ((ComboBox)field("cmbCAN")).SelectedIndex = 0;
                        var start = (Button)field("btnFlash");
                        start.PerformClick();
                        var until = DateTime.Now.AddSeconds(20);
                        // Start stays disabled while the script runs; wait until it is enabled
                        // again or 20 seconds pass.
                        while (!start.Enabled && DateTime.Now < until)
                            Application.DoEvents();
                        result = ((RichTextBox)field("rtbResult")).Text;
                    }
                });
            }
            finally
            {
                settings.PRMPath = saved.Item1;
                settings.PRMDataPath = saved.Item2;
                settings.CANProviders = saved.Item3;
                File.Delete(path);
            }
            Assert.Contains("hello", result);
        }

        /// <summary>
        /// UDS download: the data file's segments are written to the ECU simulator one after
        /// another, each row ends Ok and the dialog reports success; the grid is changed on its
        /// own thread only (Windows Forms' cross-thread check is on).
        /// </summary>
        [Fact]
        public void UdsDownloadWritesEachSegmentToTheSimulator()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The simulator on channel 51 answers the client's IDs 0x700 and 0x708, reached
            // through the provider on channel 50.
            using (new SimulatorTests.Simulator("UDS:simulator:51:700:708"))
            using (var provider = new Stubs.Bus.SimulatorCAN())
            {
                provider.open(new CANConfiguration { Channel = 50, Baudrate = CANBaudrate._500kBit });
                var client = new bravelia.Diagnose.Comm.UDS.UDSClient(provider, 0x700, 0x708, false, 500, 0, true, 0xAA, null);
                // Lets the simulator thread start before the download begins.
                Thread.Sleep(3000);
                // With this static check on, any grid update from a worker thread throws; it is
                // static, so it is switched off again in finally.
                Control.CheckForIllegalCrossThreadCalls = true;
                try
                {
                    UiThread.run(() =>
                    {
                        using (var dlg = new UdsDownloadForm(client))
                        {
                            dlg.Show();
                            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                            // SetDataFile is private and is handed the simulator's hex file parsed
                            // as a data file.
                            typeof(UdsDownloadForm).GetMethod("SetDataFile", flags).Invoke(dlg, new object[] { bravelia.ASAP2.Values.DataFile.open(Path.Combine(dir, "Simulator", "sim.hex"), null, 0, null) });
                            object field(string name) => typeof(UdsDownloadForm).GetField(name, flags).GetValue(dlg);
                            var download = (Button)field("btnDownload");
                            var grid = (DataGridView)field("dgvSegments");
                            download.PerformClick();
                            var until = DateTime.Now.AddSeconds(20);
                            while (!download.Enabled && DateTime.Now < until)
                                Application.DoEvents();
                            Assert.True(download.Enabled);
                            // Every row's fifth cell must read Ok.
                            Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(bravelia.Diagnose.Comm.Dump.Results.Ok, r.Cells[4].Value));
                            // Each row's third and fourth cells must also be equal.
                            Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(r.Cells[2].Value, r.Cells[3].Value));
                        }
                    });
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = false;
                    client.Dispose();
                }
            }
        }

        /// <summary>
        /// UDS upload: while an upload waits for the ECU, an edit of the length enables Upload
        /// again, and a second click leaves the running upload alone.
        /// </summary>
        [Fact]
        public void UdsUploadClickedAgainWhileRunningKeepsTheUpload()
        {
            // The length setting is put back after the test.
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
                        // The task started by the first click; the second click must leave this
                        // same instance in the field.
                        var task = (System.Threading.Tasks.Task)field("downloadTask");
                        // Editing the length is what enables Upload again while the upload still
                        // runs.
                        length.Value = 32;
                        Assert.True(upload.Enabled);
                        upload.PerformClick();
                        Assert.Same(task, field("downloadTask"));
                        // Waits for the upload to time out before the dialog is disposed, so the
                        // task no longer uses it or the client.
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
