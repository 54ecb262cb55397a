using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.XCP;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The online screens against the ECU simulator (its own process, as the README starts it).
    /// </summary>
    public class OnlineScreenTests
    {
        static string dataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulator", name);

        static Process startSimulator(string line)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUSimulator.exe");
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + line) { UseShellExecute = false });
        }

        static object field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        /// <summary>
        /// The XCP tab of an opened A2L file under Mono: its status group (connection, GET_ID and
        /// the slave's properties) gets the room below the information group, also while no slave
        /// answers.
        /// </summary>
        [Fact]
        public void XcpTabShowsItsStatusWhileNoSlaveAnswers()
        {
            // A port no simulator listens on.
            string a2l = Path.Combine(Path.GetTempPath(), "online-status-" + Process.GetCurrentProcess().Id + ".a2l");
            File.WriteAllText(a2l, File.ReadAllText(dataPath("sim.a2l")).Replace("15556", "15732"));
            try
            {
                var parser = new A2LParser();
                Assert.True(parser.parse(a2l, false));
                using (var main = new MainView())
                using (var view = new A2LView(main, parser))
                {
                    var udp = parser.Project.getNode<A2LMODULE>(false).getXCPInterfaces().OfType<A2LXCP_ON_UDP_IP>().First();
                    udp.getSettings(out var pl, out var cs, out var pag, out var daq, out var pgm);
                    var tabs = (TabControl)field(view, "tcA2L");
                    tabs.TabPages.Add(new A2lTabPage(view, parser.Project, udp, pl, pag, daq, pgm, cs, false));
                    tabs.SelectedIndex = tabs.TabCount - 1;
                    view.Show();
                    Application.DoEvents();
                    var status = (DataGridView)tabs.SelectedTab.Controls.Find("mDataGridViewStatus", true).Single();
                    Assert.True(status.Parent.Height > 0 && status.DisplayedRowCount(false) > 0);
                    Assert.False(((ProjectTag)parser.Project.Tag).Master.Connected);
                    view.Close();
                }
            }
            finally
            {
                File.Delete(a2l);
            }
        }

        /// <summary>
        /// Compare: the project's master (as the XCP panel creates it) connects by itself; the
        /// dialog reads the checksums of the calibration segment on the RAM and FLASH pages, and
        /// the RAM page, loaded from the same hex file, matches the offline checksum.
        /// </summary>
        [Fact]
        public void CompareDialogReadsTheEcuChecksumsOfBothPages()
        {
            // A port of its own, so other simulator runs don't answer.
            string a2l = Path.Combine(Path.GetTempPath(), "online-compare-" + Process.GetCurrentProcess().Id + ".a2l");
            File.WriteAllText(a2l, File.ReadAllText(dataPath("sim.a2l")).Replace("15556", "15731"));
            var sim = startSimulator("UDP:15731 \"" + a2l + "\" \"" + dataPath("sim.hex") + "\"");
            try
            {
                using (var parser = new A2LParser())
                {
                    Assert.True(parser.parse(a2l, false));
                    var module = parser.Project.getNode<A2LMODULE>(false);
                    var tag = new ProjectTag();
                    parser.Project.Tag = tag;
                    tag.DataFiles.Add(DataFile.open(dataPath("sim.hex"), module.createInitialMemorySegments(true)));
                    var udp = module.getXCPInterfaces().OfType<A2LXCP_ON_UDP_IP>().First();
                    udp.getSettings(out var pl, out var cs, out _, out var daq, out _);
                    tag.createXCPMaster(udp, pl, daq, null, null, null, null);
                    var sw = Stopwatch.StartNew();
                    while (!tag.Master.Connected && sw.ElapsedMilliseconds < 15000)
                        Thread.Sleep(100);
                    Assert.True(tag.Master.Connected);

                    using (var dlg = new DlgCompareData(module, tag.Master, cs.CheckSum))
                    {
                        dlg.Show();
                        sw.Restart();
                        Task task;
                        while (((task = (Task)field(dlg, "activate")) == null || !task.IsCompleted) && sw.ElapsedMilliseconds < 15000)
                        {
                            Application.DoEvents();
                            Thread.Sleep(20);
                        }
                        var rows = ((IEnumerable)field(dlg, "gridContent")).Cast<object>().ToList();
                        uint checksum(ECUPage page) => (uint)field(rows.First(r => (ECUPage)field(r, "Page") == page), "Checksum");
                        Assert.NotEqual(uint.MaxValue, checksum(ECUPage.FLASH));
                        Assert.Equal(checksum(ECUPage.NotSet), checksum(ECUPage.RAM));
                        dlg.Close();
                    }
                    tag.Master.Dispose();
                }
            }
            finally
            {
                if (!sim.HasExited)
                    sim.Kill();
                sim.Dispose();
                File.Delete(a2l);
            }
        }
    }
}
