/*
 * Writes a small MDF 4 recording with the library's writer and opens it through the main window,
 * then checks the panes of the viewer form that opening brings up. The shared record helper builds
 * its channels from an A2L text parsed in memory, so the channel names, comment and unit come from
 * that text. Each test finds the viewer among the application's open forms with Single and closes
 * it in a finally block, so a failed assertion leaves no viewer behind for the next test's lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.MDF;
using AppBase;
using bravelia.ASAP2;
using bravelia.Comm;
using bravelia.MDF;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests
{
    public class MdfScreenTests
    {
        /// <summary>
        /// A recording of two channels (0.1 s apart) with one annotation, written as the recorder writes it.
        /// </summary>
        internal static string record(string path)
        {
            // Speed gets a linear conversion with unit km/h; temp has none, so its values stay
            // raw.
            const string a2l = @"ASAP2_VERSION 1 71
/begin PROJECT P """"
/begin MODULE M """"
/begin MEASUREMENT speed ""vehicle speed"" SWORD CM.speed 0 0 -1000 1000 ECU_ADDRESS 0x1000 /end MEASUREMENT
/begin MEASUREMENT temp """" UBYTE NO_COMPU_METHOD 0 0 0 255 ECU_ADDRESS 0x1002 /end MEASUREMENT
/begin COMPU_METHOD CM.speed """" LINEAR ""%6.2"" ""km/h"" COEFFS_LINEAR 0.5 0 /end COMPU_METHOD
/end MODULE
/end PROJECT
";
            // The parse must succeed, or the MeasDict lookups below would find no measurements.
            var parser = new A2LParser();
            Assert.True(parser.parse(new MemoryStream(Encoding.ASCII.GetBytes(a2l)), false));
            var meas = parser.Project.MeasDict;
            using (var w = new MDFWriter("author", "organization", "project", "subject", "comment", MDFType.V4, false))
            {
                w.addAnnotation(1.0, "start");
                // Both channels form one group under DAQ list 0, in this order, which the viewer's
                // channel list is expected to keep as speed, temp.
                w.addMeasurements(0, new List<DAQMeasurement> { new DAQMeasurement(meas["speed"], 0), new DAQMeasurement(meas["temp"], 0) }, 0);
                for (int i = 1; i <= 100; i++)
                    w.addDataEntry(0, i / 10.0, BitConverter.GetBytes((short)(100 * Math.Sin(i / 10.0))).Concat(new[] { (byte)i }).ToArray());
                Assert.True(w.save(path));
            }
            return path;
        }

        /// <summary>
        /// Opening a recording from the main window shows the viewer with block tree, property grid
        /// (the file's root selected), log, annotations and the channel list of the scope.
        /// </summary>
        [Fact]
        public void OpenDataFileShowsTheViewerWithItsPanes()
        {
            string path = record(Path.Combine(Path.GetTempPath(), "mdfscreen.mf4"));
            using (var main = new MainView())
            {
                main.Show();
                main.OpenDataFile(path);
                var viewer = Application.OpenForms.OfType<MdfViewerForm>().Single();
                try
                {
                    // Lets the messages queued on the UI thread run before the docked panes are
                    // inspected.
                    Application.DoEvents();
                    var contents = viewer.Controls.OfType<DockPanel>().Single().Contents;
                    // The property grid starts on the file's root block, the IDBLOCK.
                    Assert.IsType<IDBLOCK>(contents.OfType<PropertyGridDockForm>().Single().propertyGrid.SelectedObject);
                    Assert.Single(contents.OfType<MdfTreeForm>());
                    // The log pane holds a single entry whose fourth column begins with the file's
                    // format version, 4.10 for this V4 file.
                    Assert.StartsWith("MDF 4.10", contents.OfType<LogDockForm>().Single().ald.Items.Cast<ListViewItem>().Single().SubItems[3].Text);
                    Assert.Single(contents.OfType<AnnotationsDockForm>());
                    Assert.Equal(new[] { "speed", "temp" }, contents.OfType<DocSignal>().Single().allEntries.Select(e => e.GetName()));
                }
                finally
                {
                    viewer.Close();
                }
            }
        }

        /// <summary>
        /// A recording without records opens without the channel list; its export button and an
        /// annotation's cursor move do nothing.
        /// </summary>
        [Fact]
        public void RecordingWithoutRecordsOpensAndExportsNothing()
        {
            // Only an annotation is written, so the file has no channel group and no records.
            string path = Path.Combine(Path.GetTempPath(), "mdfscreenempty.mf4");
            using (var w = new MDFWriter("author", "organization", "project", "subject", "comment", MDFType.V4, false))
            {
                w.addAnnotation(1.0, "start");
                Assert.True(w.save(path));
            }
            using (var main = new MainView())
            {
                main.Show();
                main.OpenDataFile(path);
                var viewer = Application.OpenForms.OfType<MdfViewerForm>().Single();
                try
                {
                    Application.DoEvents();
                    // Without records the scope's channel list pane is not created at all.
                    Assert.Empty(viewer.Controls.OfType<DockPanel>().Single().Contents.OfType<DocSignal>());
                    // The third tool strip item is clicked as the export button; the test passes
                    // as long as neither this nor the cursor move throws.
                    viewer.getChilds<ExToolStrip>().Single().Items[2].PerformClick();
                    viewer.SetCursorTime(1.0);
                }
                finally
                {
                    viewer.Close();
                }
            }
        }
    }
}
