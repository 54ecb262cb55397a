using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.Properties;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.ASAP2.XCP;
using bravelia.Helpers;
using bravelia.MDF;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window as the program starts it (its entry point on a UI thread of its own).
    /// </summary>
    public class MainViewTests
    {
        static string dataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulator", name);

        static void waitFor(Func<bool> condition, int seconds, string what)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, what);
                Thread.Sleep(100);
            }
        }

        static System.Collections.Generic.IEnumerable<Control> Descend(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descend(x)));

        static T onUI<T>(Control control, Func<T> f) => (T)control.Invoke(f);

        static ToolStripButton button(MainView main, string toolTip) => onUI(main, () => main.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripButton>()).Single(b => b.ToolTipText == toolTip));

        /// <summary>
        /// Runs test with the main window as the program starts it and the calibration view of a copy
        /// of sim.a2l (in the folder it is given) measuring the rows it shows from the ECU simulator
        /// (XCP on UDP, on a port of its own so other simulator runs don't answer). With measuring
        /// off, the view is shown and connected while the tool bar's Measure switch is off.
        /// </summary>
        static void withMeasuringView(int port, Action<MainView, CalibrationView, string> test, bool measuring = true)
        {
            string dir = Path.Combine(Path.GetTempPath(), "record-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(dir);
            string a2l = Path.Combine(dir, "rec.a2l");
            File.WriteAllText(a2l, File.ReadAllText(dataPath("sim.a2l")).Replace("15556", port.ToString()));
            File.Copy(dataPath("sim.hex"), Path.Combine(dir, "rec.hex"), true);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUSimulator.exe");
            var sim = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" UDP:" + port + " \"" + a2l + "\" \"" + Path.Combine(dir, "rec.hex") + "\"") { UseShellExecute = false });
            var s = Settings.Default;
            var kept = Tuple.Create(s.AskToConnectToECU, s.OnlineMeasuring, s.RecFramesFilePath, s.MDFRecAskToOpen, s.MDFRecAskInit, s.MDFRecAppendTimestamp);
            // No connection choice (the master is made as the XCP tab makes it) and no question
            // after saving.
            s.AskToConnectToECU = false;
            s.OnlineMeasuring = measuring;
            s.RecFramesFilePath = dir;
            s.MDFRecAskToOpen = false;
            s.MDFRecAskInit = 2;
            s.MDFRecAppendTimestamp = false;
            MainView main = null;
            var ui = new Thread(() => typeof(MainView).Assembly.EntryPoint.Invoke(null, null));
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try
            {
                // InvokeRequired: the window's handle was made on the UI thread (IsHandleCreated turns true
                // a moment earlier). An earlier test's main window stays behind, closed.
                waitFor(() => (main = AppState.GetMainView()) != null && !main.IsDisposed && main.InvokeRequired && onUI(main, () => main.Visible), 60, "the main window was not shown");
                var calibration = onUI(main, () =>
                {
                    var view = main.projectOpen(a2l);
                    var page = view.Controls.Find("tcA2L", true).OfType<TabControl>().Single().TabPages.OfType<DataFileTabPage>().Single();
                    ((TabControl)page.Parent).SelectedTab = page;
                    var project = view.GetParser().Project;
                    var udp = project.getNode<A2LMODULE>(false).getXCPInterfaces().OfType<A2LXCP_ON_UDP_IP>().First();
                    udp.getSettings(out var pl, out _, out _, out var daq, out _);
                    ((ProjectTag)project.Tag).createXCPMaster(udp, pl, daq, null, null, null, null);
                    return (CalibrationView)page.Controls[0];
                });
                var tag = calibration.Project;
                var grid = onUI(main, () => Descend(calibration).OfType<AppBase.VirtualDataGridView>().Single());
                waitFor(() => tag.Master.Connected && onUI(main, () => grid.Rows.GetFirstRow(DataGridViewElementStates.Displayed) >= 0), 30, "the master did not connect");
                if (measuring)
                {
                    // What the XCP tab does once connected: DAQ for the rows shown.
                    main.Invoke(new Action(() => calibration.ConfigureMeasurements(true)));
                    waitFor(() => tag.Master.DAQs.Count > 0, 10, "no DAQ list was configured");
                }
                test(main, calibration, dir);
            }
            finally
            {
                main?.Invoke(new Action(main.Close));
                ui.Join(30000);
                (s.AskToConnectToECU, s.OnlineMeasuring, s.RecFramesFilePath, s.MDFRecAskToOpen, s.MDFRecAskInit, s.MDFRecAppendTimestamp) = kept;
                s.OnlineRecording = false;
                s.Save();
                if (!sim.HasExited)
                    sim.Kill();
                sim.Dispose();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The main window's record switch records the channels that the open calibration view
        /// measures from the ECU simulator (XCP on UDP) into an MDF file, until the licence stops
        /// the recording after 10 s and switches it off.
        /// </summary>
        [Fact]
        public void RecordSwitchWritesTheMeasuredChannelsUntilTheLicenceStopsIt()
        {
            withMeasuringView(15733, (main, calibration, dir) =>
            {
                var record = button(main, "Record");
                main.Invoke(new Action(record.PerformClick));
                var recording = Stopwatch.StartNew();
                Assert.True(Settings.Default.OnlineRecording, "the switch did not switch recording on");
                string mf4 = Path.Combine(dir, "rec.mf4");
                waitFor(() => File.Exists(mf4), 30, "no recording was written");
                Assert.InRange(recording.Elapsed.TotalSeconds, 10, 15);
                // The licence's notice is a message box over the main window.
                waitFor(() => onUI(main, () =>
                {
                    var notice = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Modal);
                    notice?.Close();
                    return notice != null;
                }), 10, "the licence gave no notice");
                // The timer tick that showed it runs on once the box is gone.
                Thread.Sleep(1000);
                Assert.False(onUI(main, () => record.Checked));
                using (var reader = new MDFReader(mf4))
                {
                    foreach (var name in new[] { "nEngine", "tOil" })
                        Assert.True(reader.OpenChannels.Single(c => c.Name == name).CGBlock.RecordCount > 10);
                }
            });
        }

        /// <summary>
        /// Measuring switched off and on again by the main window's measure switch: the DAQ time
        /// that the open calibration view charts moves on again (the stop had frozen it), over the
        /// new measurement's samples alone.
        /// </summary>
        [Fact]
        public void MeasureSwitchedOffAndOnMovesTheChartedTimeOnAgain()
        {
            withMeasuringView(15734, (main, calibration, dir) =>
            {
                var entries = calibration.Project.Master.DAQs.SelectMany(l => l.ODTs.Values.SelectMany(o => o)).ToList();
                waitFor(() => entries.All(e => e.Count > 0), 10, "nothing was measured");
                var measure = button(main, "Measure");
                main.Invoke(new Action(measure.PerformClick));
                Assert.False(Settings.Default.OnlineMeasuring);
                main.Invoke(new Action(measure.PerformClick));
                Assert.True(Settings.Default.OnlineMeasuring);
                double since = TimeBase.getDAQTime();
                waitFor(() => TimeBase.getDAQTime() > since + 1, 10, "the charted DAQ time stood still");
                // The samples kept are the new measurement's alone, so their times run in order.
                var x = new List<double>();
                foreach (var entry in entries)
                {
                    entry.getData(ValueObjectFormat.Physical, x, new List<double>(), double.MinValue, double.MaxValue, false);
                    Assert.Equal(x.OrderBy(t => t), x);
                }
            });
        }

        /// <summary>
        /// Measuring switched on by the main window's measure switch in a calibration view that was
        /// shown and connected while it was off: DAQ lists are configured for the rows shown and
        /// samples arrive.
        /// </summary>
        [Fact]
        public void MeasureSwitchedOnInAViewShownWhileOffMeasuresTheRowsShown()
        {
            withMeasuringView(15735, (main, calibration, dir) =>
            {
                var master = calibration.Project.Master;
                Assert.Empty(master.DAQs);
                main.Invoke(new Action(button(main, "Measure").PerformClick));
                Assert.True(Settings.Default.OnlineMeasuring);
                waitFor(() => master.DAQs.Count > 0, 10, "no DAQ list was configured");
                var entries = master.DAQs.SelectMany(l => l.ODTs.Values.SelectMany(o => o)).ToList();
                waitFor(() => entries.Count > 0 && entries.All(e => e.Count > 0), 10, "nothing was measured");
            }, false);
        }

        /// <summary>
        /// The tool bar's Save and the symbol viewer take the project view shown: a new project's
        /// view, then the one whose tab is clicked (the pane's active content; Mono's dock panel
        /// tracks no focus, so its ActiveDocument follows neither).
        /// </summary>
        [Fact]
        public void TheDocumentShownIsTheOneActedOn()
        {
            bool ask = Settings.Default.AskToConnectToECU;
            Settings.Default.AskToConnectToECU = false;
            try
            {
                using (var main = new MainView())
                {
                    main.Show();
                    var first = main.projectOpen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test.a2l"));
                    main.newProjectButton.PerformClick();
                    var created = main.getViews().Single(v => v != first);
                    Assert.Same(created, main.getActView());
                    first.Pane.ActiveContent = first;
                    Assert.Same(first, main.getActView());
                    main.Close();
                }
            }
            finally
            {
                Settings.Default.AskToConnectToECU = ask;
            }
        }

        /// <summary>
        /// Closing the main window closes its documents first, each asking as when its tab
        /// closes it: one that stays open keeps the main window open. A broken A2L file logs
        /// the parser's errors; the files opened are offered again after a restart.
        /// </summary>
        [Fact]
        public void ClosingAsksTheDocumentsAndKeepsTheRecentFiles()
        {
            bool ask = Settings.Default.AskToConnectToECU;
            Settings.Default.AskToConnectToECU = false;
            string a2l = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test.a2l");
            string broken = Path.Combine(Path.GetTempPath(), "broken-" + Process.GetCurrentProcess().Id + ".a2l");
            File.WriteAllText(broken, File.ReadAllText(a2l).Replace("/end MODULE", string.Empty));
            try
            {
                using (var main = new MainView())
                {
                    main.Show();
                    Assert.Null(main.projectOpen(broken));
                    var log = Descend(main).OfType<AppBase.LogCtrl>().Single(l => l.Items.Count > 0);
                    Assert.Contains("MODULE", ((AppBase.LogCtrl.LogEntry)log.Items[0].Tag).Message);

                    var view = main.projectOpen(a2l);
                    bool keep = true;
                    view.FormClosing += (sender, e) => e.Cancel = keep;
                    main.Close();
                    Assert.False(main.IsDisposed);
                    Assert.False(view.IsDisposed);
                    keep = false;
                    main.Close();
                    Assert.True(view.IsDisposed);
                }
                using (var main = new MainView())
                {
                    main.Show();
                    var file = main.Controls.OfType<MenuStrip>().Single().Items.OfType<ToolStripMenuItem>().First();
                    Assert.Contains(file.DropDownItems.OfType<ToolStripMenuItem>(), i => (string)i.Tag == a2l);
                    main.Close();
                }
            }
            finally
            {
                Settings.Default.AskToConnectToECU = ask;
                File.Delete(broken);
            }
        }
    }
}
