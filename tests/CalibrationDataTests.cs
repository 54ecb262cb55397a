using System;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.ASAP2;
using bravelia.ASAP2.Helpers;
using bravelia.ASAP2.Values;
using Xunit;

namespace Tests
{
    public class CalibrationDataTests : IDisposable
    {
        readonly string mDir = Path.Combine(Path.GetTempPath(), "caldata" + Guid.NewGuid().ToString("N"));

        public CalibrationDataTests() { Directory.CreateDirectory(mDir); }
        public void Dispose() { Directory.Delete(mDir, true); }

        string write(string name, params string[] lines)
        {
            string path = Path.Combine(mDir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// An Intel-HEX file with an extended linear address is read into the A2L's segment, data
        /// outside it gets a segment of its own; the file saves back to the same records.
        /// </summary>
        [Fact]
        public void HexFileIsReadIntoSegmentsAndSavedBack()
        {
            string path = write("cal.hex",
                ":020000040001F9",
                ":0400000001020304F2",
                ":02001000AABB89",
                ":00000001FF");
            var segs = new MemorySegmentList { new MemorySegment(0x10000, 8, MEMORYPRG_TYPE.DATA) };
            IDataFile df = DataFile.open(path, segs, 0x10000, "\u0001\u0002");

            Assert.Equal(2, df.SegmentList.Count);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF, 0xFF, 0xFF, 0xFF }, df.findMemSeg(0x10003).Data);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, df.findMemSeg(0x10011).getDataBytes(0x10010, 2));
            Assert.Null(df.findMemSeg(0x10008));
            Assert.True(df.checkEPK(0x10000, "\u0001\u0002"));

            df.findMemSeg(0x10000).setDataBytes(new byte[] { 9 }, 0x10004u);
            string saved = Path.Combine(mDir, "saved.hex");
            df.save(saved, true, 16);
            Assert.Equal(new[] { ":020000040001F9", ":080000000102030409FFFFFFE8", ":02001000AABB89", ":00000001FF" }, File.ReadAllLines(saved));
            Assert.Equal(saved, df.SourceFilename);
        }

        /// <summary>
        /// An S-record file (S2, 24 bit addresses) is read without segments, one per block; the
        /// clone is independent, and reLoad drops changes.
        /// </summary>
        [Fact]
        public void S19FileIsReadClonedReloadedAndSaved()
        {
            string path = write("cal.s19",
                "S00600004844521B",
                "S208010000112233444C",
                "S20602000055663C",
                "S804000000FB");
            IDataFile df = DataFile.open(path, null);
            Assert.Equal(new uint[] { 0x10000, 0x20000 }, df.SegmentList.Select(s => s.Address));
            Assert.All(df.SegmentList, s => Assert.Equal(MEMORYPRG_TYPE.DATA, s.PrgType));

            var clone = (IDataFile)df.Clone();
            clone.findMemSeg(0x10000).setDataBytes(new byte[] { 0 }, 0x10000u);
            Assert.Equal(0x11, df.findMemSeg(0x10000).Data[0]);

            df.findMemSeg(0x20001).setDataBytes(new byte[] { 0x77 }, 0x20001u);
            df.reLoad();
            Assert.Equal(new byte[] { 0x55, 0x66 }, df.findMemSeg(0x20001).Data);

            var ms = new MemoryStream();
            df.save(ms, true, 16);
            var lines = Encoding.ASCII.GetString(ms.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "S208010000112233444C", "S20602000055663C", "S804000000FB" }, lines.Skip(1));
        }

        /// <summary>
        /// A record with a wrong checksum is refused.
        /// </summary>
        [Fact]
        public void CorruptRecordIsRefused()
        {
            Assert.Throws<InvalidDataException>(() => DataFile.open(write("bad.hex", ":0400000001020304F3", ":00000001FF"), null));
            Assert.Throws<InvalidDataException>(() => DataFile.open(write("bad.s19", "S2080100001122334449"), null));
        }

        /// <summary>
        /// The checksums of "123456789" against the known check values of each algorithm.
        /// </summary>
        [Theory]
        [InlineData(ChecksumType.CRC_32, 0xCBF43926u, 4)]
        [InlineData(ChecksumType.CRC_16, 0xBB3Du, 2)]
        [InlineData(ChecksumType.CRC_16_CITT, 0x29B1u, 2)]
        [InlineData(ChecksumType.ADD_11, 0xDDu, 1)]
        [InlineData(ChecksumType.ADD_12, 0x1DDu, 2)]
        [InlineData(ChecksumType.CCP_ADD_12, 0x1DDu, 2)]
        [InlineData(ChecksumType.ADD_22, 0xD4D0u, 2)]
        [InlineData(ChecksumType.ADD_44, 0x34333231u + 0x38373635, 4)]
        public void ChecksumsMatchKnownAnswers(ChecksumType type, uint expected, byte size)
        {
            byte[] data = Encoding.ASCII.GetBytes("x123456789");
            byte actualSize = 0;
            Assert.Equal(expected, Checksum.buildChecksum(type, data, 1, 9, ref actualSize));
            Assert.Equal(size, actualSize);
        }
    }
}
