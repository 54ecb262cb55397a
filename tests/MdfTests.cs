using System;
using System.IO;
using System.Linq;
using bravelia.MDF;
using Xunit;

namespace Tests
{
    public class MdfTests
    {
        /// <summary>
        /// Two channels of one DAQ list: a signed big endian value with a linear conversion and a
        /// byte with a value-to-text table.
        /// </summary>
        private static MDFWriter.Channel[] channels() => new[]
        {
            new MDFWriter.Channel { Name = "speed", Unit = "km/h", Description = "vehicle speed", Type = SignalType.SIGNED, BitCount = 16, BigEndian = true,
                Conversion = new Conversion { Type = ConversionType.LINEAR, P = new[] { 10d, 0.5 } } },
            new MDFWriter.Channel { Name = "state", Type = SignalType.UNSIGNED, BitCount = 8,
                Conversion = new Conversion { Type = ConversionType.TEXT_TAB, P = new[] { 0d, 1d }, Refs = new object[] { "off", "on" } } },
        };

        private static string record(MDFType type, bool compress)
        {
            string path = Path.Combine(Path.GetTempPath(), string.Format("mdftest-{0}-{1}.{2}", type, compress, type == MDFType.V3 ? MDFFileExtension.mdf : MDFFileExtension.mf4));
            using (var w = new MDFWriter("author", "organization", "project", "subject", "comment", type, compress))
            {
                w.addAnnotation(0.5, "start");
                w.addChannels(3, channels());
                w.addChannels(4, new[] { new MDFWriter.Channel { Name = "temp", Unit = "C", Type = SignalType.REAL, BitCount = 32 } });
                w.addDataEntry(3, 1.0, new byte[] { 0xFF, 0xFE, 1 });
                w.addDataEntry(4, 1.5, BitConverter.GetBytes(21.5f));
                w.addDataEntry(3, 2.0, new byte[] { 0x00, 0x64, 0 });
                w.addDataEntry(4, 2.0, BitConverter.GetBytes(22.5f));
                // A list without channels is not recorded.
                w.addDataEntry(7, 2.5, new byte[] { 1, 2, 3 });
                w.addDataEntry(3, 3.0, new byte[] { 0x01, 0x2C, 1 });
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
                Assert.Equal(type == MDFType.V3 ? 330 : 410, r.ID.Version);
                Assert.Equal("author", r.Header.Author);
                Assert.Equal("comment", r.Header.Comment);
                Assert.Equal(DateTime.Now.Date, r.Header.RecordingTime.Date);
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
                Assert.Same(speed.CGBlock, state.CGBlock);
                Assert.Equal(new[] { "on", "off", "on" }, state.getTextValues());

                var temp = r.OpenChannels.Single(c => c.Name == "temp");
                Assert.Equal(new[] { 1.5, 2.0 }, temp.CGBlock.getTimes());
                Assert.Equal(new[] { 21.5, 22.5 }, temp.getPhysValues());
                var ann = r.getAnnotations().Single();
                Assert.Equal(0.5, ann.Seconds, 9);
                Assert.Equal("start", ann.Text);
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
                r.ToCSV(csv, 2, null, null);
                Assert.Equal(new[]
                {
                    "time [s];speed [km/h];state;temp [C]",
                    "1.00;9;on;",
                    "1.50;;;21.5",
                    "2.00;60;off;22.5",
                    "3.00;160;on;",
                }, File.ReadAllLines(csv));

                r.ToCSV(csv, 0, r.OpenChannels.Where(c => c.Name == "speed"), null);
                Assert.Equal(new[] { "time [s];speed [km/h]", "1;9", "2;60", "3;160" }, File.ReadAllLines(csv));
            }
        }
    }
}
