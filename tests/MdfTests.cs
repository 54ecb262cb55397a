/*
 * Round-trips recordings through the MDF writer and reader: project parses an A2L text with three
 * kinds of conversion, record writes two DAQ lists from it plus an annotation, and the tests read
 * the file back as MDF 3 or MDF 4, compressed or not, or export it to CSV. The expected raw and
 * physical values follow from the A2L's byte orders, bit mask and conversion formulas, traced at
 * each record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.ASAP2;
using bravelia.Comm;
using bravelia.MDF;
using Xunit;

namespace Tests
{
    public class MdfTests
    {
        /// <summary>
        /// Measurements as the recorder gets them: a big endian value with a linear conversion and
        /// a masked byte with a verbal table of one DAQ list, a float with a rational function of
        /// another.
        /// </summary>
        private static A2LPROJECT project()
        {
            const string a2l = @"ASAP2_VERSION 1 71
/begin PROJECT P """"
/begin MODULE M """"
/begin MOD_COMMON """" BYTE_ORDER MSB_LAST /end MOD_COMMON
/begin MEASUREMENT speed ""vehicle speed"" SWORD CM.speed 0 0 -1000 1000 BYTE_ORDER MSB_FIRST ECU_ADDRESS 0x1000 /end MEASUREMENT
/begin MEASUREMENT state """" UBYTE CM.state 0 0 0 255 BIT_MASK 0x0C ECU_ADDRESS 0x1002 /end MEASUREMENT
/begin MEASUREMENT temp """" FLOAT32_IEEE CM.temp 0 0 -100 100 ECU_ADDRESS 0x1004 /end MEASUREMENT
/begin COMPU_METHOD CM.speed """" LINEAR ""%6.2"" ""km/h"" COEFFS_LINEAR 0.5 10 /end COMPU_METHOD
/begin COMPU_METHOD CM.state """" TAB_VERB ""%d"" """" COMPU_TAB_REF VT.state /end COMPU_METHOD
/begin COMPU_VTAB VT.state """" TAB_VERB 2 0 ""off"" 1 ""on"" DEFAULT_VALUE ""?"" /end COMPU_VTAB
/begin COMPU_METHOD CM.temp """" RAT_FUNC ""%6.2"" ""C"" COEFFS 0 2 -4 0 0 1 /end COMPU_METHOD
/end MODULE
/end PROJECT
";
            var parser = new A2LParser();
            Assert.True(parser.parse(new MemoryStream(Encoding.ASCII.GetBytes(a2l)), false));
            return parser.Project;
        }

        private static string record(MDFType type, bool compress)
        {
            var meas = project().MeasDict;
            // Type and compression are part of the name, so the theory's cases write separate
            // files.
            string path = Path.Combine(Path.GetTempPath(), string.Format("mdftest-{0}-{1}.{2}", type, compress, type == MDFType.V3 ? MDFFileExtension.mdf : MDFFileExtension.mf4));
            using (var w = new MDFWriter("author", "organization", "project", "subject", "comment", type, compress))
            {
                w.addAnnotation(0.5, "start");
                // List 3 holds speed and state, three bytes per record; list 4 holds temp as a
                // four-byte float.
                w.addMeasurements(3, new List<DAQMeasurement> { new DAQMeasurement(meas["speed"], 0), new DAQMeasurement(meas["state"], 0) }, 0);
                w.addMeasurements(4, new List<DAQMeasurement> { new DAQMeasurement(meas["temp"], 0) }, 0);
                // Speed 0xFFFE read big endian is -2, so 0.5 * -2 + 10 = 9; state 0x04 & 0x0C =
                // 0x04, shifted gives 1, "on".
                w.addDataEntry(3, 1.0, new byte[] { 0xFF, 0xFE, 0x04 });
                w.addDataEntry(4, 1.5, BitConverter.GetBytes(21.5f));
                // Speed 0x0064 = 100 gives 60; state 0xF3 & 0x0C = 0, "off".
                w.addDataEntry(3, 2.0, new byte[] { 0x00, 0x64, 0xF3 });
                w.addDataEntry(4, 2.0, BitConverter.GetBytes(22.5f));
                // A list without channels is not recorded.
                w.addDataEntry(7, 2.5, new byte[] { 1, 2, 3 });
                // Speed 0x012C = 300 gives 160; state 0x0C gives 3, which the table lacks, so "?".
                w.addDataEntry(3, 3.0, new byte[] { 0x01, 0x2C, 0x0C });
                Assert.True(w.save(path));
            }
            return path;
        }

        [Theory]
        [InlineData(MDFType.V3, false)]
        [InlineData(MDFType.V4, false)]
        [InlineData(MDFType.V4, true)]
        public void RecordedChannelsReadBack(MDFType type, bool compress)
        {
            using (var r = new MDFReader(record(type, compress)))
            {
                // MDF 3 files report version 330, MDF 4 files 410.
                Assert.Equal(type == MDFType.V3 ? 330 : 410, r.ID.Version);
                Assert.Equal("author", r.Header.Author);
                Assert.Equal("comment", r.Header.Comment);
                Assert.InRange(r.Header.RecordingTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
                // Only informational parser events are allowed, so any warning or error fails the
                // case.
                Assert.DoesNotContain(r.ParserEvents, e => e.Type != bravelia.Helpers.MessageType.Info);

                var speed = r.OpenChannels.Single(c => c.Name == "speed");
                Assert.Equal("km/h", speed.Unit);
                Assert.Equal(SignalType.SIGNED, speed.SignalType);
                Assert.Equal(ChannelType.FIXED_LENGTH, speed.ChannelType);
                Assert.Equal(3UL, speed.CGBlock.RecordCount);
                Assert.Equal(new[] { 1.0, 2.0, 3.0 }, speed.CGBlock.getTimes());
                Assert.Equal(new[] { -2.0, 100, 300 }, speed.getRawValues());
                Assert.Equal(ConversionType.LINEAR, speed.CCBlock.ConversionType);
                Assert.Equal(new[] { 9.0, 60, 160 }, speed.getPhysValues());

                var state = r.OpenChannels.Single(c => c.Name == "state");
                // Channels of one DAQ list share a single channel group, and with it its times and
                // record count.
                Assert.Same(speed.CGBlock, state.CGBlock);
                Assert.Equal(new[] { 1.0, 0, 3 }, state.getRawValues());
                Assert.Equal(new[] { "on", "off", "?" }, state.getTextValues());

                var temp = r.OpenChannels.Single(c => c.Name == "temp");
                Assert.Equal(new[] { 1.5, 2.0 }, temp.CGBlock.getTimes());
                Assert.Equal("C", temp.Unit);
                // The temp floats 21.5 and 22.5 become (21.5 + 4) / 2 = 12.75 and (22.5 + 4) / 2 =
                // 13.25.
                Assert.Equal(new[] { 12.75, 13.25 }, temp.getPhysValues());
                var ann = r.getAnnotations().Single();
                Assert.Equal(0.5, ann.Seconds, 9);
                Assert.Equal("start", ann.Text);
                // The length is the last record's time, 3.0 s, not the annotation's.
                Assert.Equal(3.0, r.getLength());
            }
        }

        /// <summary>
        /// The export writes a row per time; a group without a value at a time leaves its cells empty.
        /// </summary>
        [Fact]
        public void ChannelsExportToCSV()
        {
            string csv = Path.Combine(Path.GetTempPath(), "mdftest.csv");
            using (var r = new MDFReader(record(MDFType.V4, false)))
            {
                // With two decimals the times print as 1.00; times of both groups merge into one
                // sorted column, and 2.00 holds both lists' values in a single row.
                r.ToCSV(csv, 2, null, null);
                Assert.Equal(new[]
                {
                    "time [s];speed [km/h];state;temp [C]",
                    "1.00;9;on;",
                    "1.50;;;12.75",
                    "2.00;60;off;13.25",
                    "3.00;160;?;",
                }, File.ReadAllLines(csv));

                // Zero decimals print the times as whole numbers, and the channel filter leaves
                // only speed's column.
                r.ToCSV(csv, 0, r.OpenChannels.Where(c => c.Name == "speed"), null);
                Assert.Equal(new[] { "time [s];speed [km/h]", "1;9", "2;60", "3;160" }, File.ReadAllLines(csv));
            }
        }
    }
}
