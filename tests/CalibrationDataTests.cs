/*
 * Tests calibration data handling: reading Intel-HEX and S-record files into memory segments and
 * saving them back, reading and writing characteristic values through an A2L description, export
 * to and import from DCM, CDF, PAR and MATLAB files, segment usage and checksum algorithms. xUnit
 * creates a new instance for each test, and each instance works in its own temporary directory,
 * created in the constructor and removed with its contents in Dispose. The load helper parses the
 * embedded A2L text, writes a hex image with known bytes at each characteristic's address and
 * opens it with the segments the module describes. The value tests then compare raw bytes read
 * back from that data file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.ASAP2.Helpers;
using bravelia.ASAP2.Values;
using Xunit;

namespace Tests
{
    public class CalibrationDataTests : IDisposable
    {
        /// <summary>
        /// A GUID in the directory name keeps the files of each test instance apart.
        /// </summary>
        readonly string mDir = Path.Combine(Path.GetTempPath(), "caldata" + Guid.NewGuid().ToString("N"));

        public CalibrationDataTests() { Directory.CreateDirectory(mDir); }
        public void Dispose() { Directory.Delete(mDir, true); }

        /// <summary>
        /// Writes the lines into the test directory, ending each with a line break, and returns the
        /// full path.
        /// </summary>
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
            // Under the Intel-HEX format the first record is an extended linear address setting
            // the upper address bits to 0x0001, so data at offsets 0x0000 and 0x0010 lands at
            // 0x10000 and 0x10010; the last record ends the file.
            string path = write("cal.hex",
                ":020000040001F9",
                ":0400000001020304F2",
                ":02001000AABB89",
                ":00000001FF");
            // The one known segment covers 0x10000 to 0x10007, so the 4 bytes at 0x10000 fall
            // inside it and the 2 bytes at 0x10010 lie outside it.
            var segs = new MemorySegmentList { new MemorySegment(0x10000, 8, MEMORYPRG_TYPE.DATA) };
            IDataFile df = DataFile.open(path, segs, 0x10000, "\u0001\u0002");

            // Two segments result: the given one, and one created for the data beyond its end.
            Assert.Equal(2, df.SegmentList.Count);
            // Bytes of the known segment that the file does not write read as 0xFF.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF, 0xFF, 0xFF, 0xFF }, df.findMemSeg(0x10003).Data);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, df.findMemSeg(0x10011).getDataBytes(0x10010, 2));
            // 0x10008 is just past the 8-byte segment and before the extra block at 0x10010, so no
            // segment holds it.
            Assert.Null(df.findMemSeg(0x10008));
            Assert.True(df.checkEPK(0x10000, "\u0001\u0002"));

            // Writing 9 at 0x10004 replaces the first fill byte, so the segment now holds 1, 2, 3,
            // 4, 9, FF, FF, FF.
            df.findMemSeg(0x10000).setDataBytes(new byte[] { 9 }, 0x10004u);
            string saved = Path.Combine(mDir, "saved.hex");
            // With up to 16 bytes per record, the whole 8-byte segment, fill bytes included, comes
            // out as a single record instead of the original 4-byte one; the address record is
            // written again first and the extra segment keeps its 2-byte record.
            df.save(saved, true, 16);
            Assert.Equal(new[] { ":020000040001F9", ":080000000102030409FFFFFFE8", ":02001000AABB89", ":00000001FF" }, File.ReadAllLines(saved));
            // After saving, the data file's source name follows the new path.
            Assert.Equal(saved, df.SourceFilename);
        }

        /// <summary>
        /// An S-record file (S2, 24 bit addresses) is read without segments, one per block; the
        /// clone is independent, and reLoad drops changes.
        /// </summary>
        [Fact]
        public void S19FileIsReadClonedReloadedAndSaved()
        {
            // Under the S-record format, S0 is a header, the S2 records carry the 24-bit addresses
            // 0x010000 and 0x020000, and S8 ends the file; the two blocks are not adjacent.
            string path = write("cal.s19",
                "S00600004844521B",
                "S208010000112233444C",
                "S20602000055663C",
                "S804000000FB");
            // With null segments, each block of the file becomes its own DATA segment at its own
            // start address.
            IDataFile df = DataFile.open(path, null);
            Assert.Equal(new uint[] { 0x10000, 0x20000 }, df.SegmentList.Select(s => s.Address));
            Assert.All(df.SegmentList, s => Assert.Equal(MEMORYPRG_TYPE.DATA, s.PrgType));

            // Changing the clone's first byte leaves the original at 0x11, so the clone does not
            // share segment data with the original.
            var clone = (IDataFile)df.Clone();
            clone.findMemSeg(0x10000).setDataBytes(new byte[] { 0 }, 0x10000u);
            Assert.Equal(0x11, df.findMemSeg(0x10000).Data[0]);

            // reLoad rereads the file, so the 0x77 written at 0x20001 is lost and the segment
            // holds 0x55, 0x66 again.
            df.findMemSeg(0x20001).setDataBytes(new byte[] { 0x77 }, 0x20001u);
            df.reLoad();
            Assert.Equal(new byte[] { 0x55, 0x66 }, df.findMemSeg(0x20001).Data);

            // The first saved line is left out of the comparison; the data and end records must
            // match the input exactly.
            var ms = new MemoryStream();
            df.save(ms, true, 16);
            // Lines are split on CRLF only, so the records separate here only if the writer ends
            // them with CRLF.
            var lines = Encoding.ASCII.GetString(ms.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "S208010000112233444C", "S20602000055663C", "S804000000FB" }, lines.Skip(1));
        }

        /// <summary>
        /// A record with a wrong checksum is refused.
        /// </summary>
        [Fact]
        public void CorruptRecordIsRefused()
        {
            // The hex record carries the same bytes as the valid one in the first test, whose
            // checksum is F2, but ends in F3; the S2 record differs from the valid one above only
            // in its last byte, 49 instead of 4C.
            Assert.Throws<InvalidDataException>(() => DataFile.open(write("bad.hex", ":0400000001020304F3", ":00000001FF"), null));
            Assert.Throws<InvalidDataException>(() => DataFile.open(write("bad.s19", "S2080100001122334449"), null));
        }

        /// <summary>
        /// A minimal description: one DATA segment of 0x100 bytes at 0x1000, a linear conversion
        /// 0.5 * raw + 1, byte and word value layouts, curve and map layouts that store their point
        /// counts before the axes, and an AXIS_PTS used as a common axis. BYTE_ORDER MSB_LAST makes
        /// multi-byte values little-endian, as the bytes written in load show.
        /// </summary>
        const string A2L = @"ASAP2_VERSION 1 71
/begin PROJECT P """"
 /begin MODULE M """"
  /begin MOD_COMMON """" BYTE_ORDER MSB_LAST /end MOD_COMMON
  /begin MOD_PAR """"
   /begin MEMORY_SEGMENT Cal """" DATA FLASH INTERN 0x1000 0x100 -1 -1 -1 -1 -1 /end MEMORY_SEGMENT
  /end MOD_PAR
  /begin COMPU_METHOD CM_LIN """" LINEAR ""%6.2"" """" COEFFS_LINEAR 0.5 1 /end COMPU_METHOD
  /begin RECORD_LAYOUT RL_UWORD FNC_VALUES 1 UWORD COLUMN_DIR DIRECT /end RECORD_LAYOUT
  /begin RECORD_LAYOUT RL_UBYTE FNC_VALUES 1 UBYTE COLUMN_DIR DIRECT /end RECORD_LAYOUT
  /begin RECORD_LAYOUT RL_CURVE NO_AXIS_PTS_X 1 UBYTE AXIS_PTS_X 2 UWORD INDEX_INCR DIRECT FNC_VALUES 3 SWORD COLUMN_DIR DIRECT /end RECORD_LAYOUT
  /begin RECORD_LAYOUT RL_MAP NO_AXIS_PTS_X 1 UBYTE NO_AXIS_PTS_Y 2 UBYTE AXIS_PTS_X 3 UBYTE INDEX_INCR DIRECT AXIS_PTS_Y 4 UBYTE INDEX_INCR DIRECT FNC_VALUES 5 UBYTE ROW_DIR DIRECT /end RECORD_LAYOUT
  /begin CHARACTERISTIC Val """" VALUE 0x1000 RL_UWORD 0 CM_LIN 0 1000 /end CHARACTERISTIC
  /begin CHARACTERISTIC Flag """" VALUE 0x1002 RL_UBYTE 0 NO_COMPU_METHOD 0 3 BIT_MASK 0x0C /end CHARACTERISTIC
  /begin CHARACTERISTIC Cur """" CURVE 0x1010 RL_CURVE 0 NO_COMPU_METHOD -100 100
   /begin AXIS_DESCR STD_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 3 0 100 /end AXIS_DESCR
  /end CHARACTERISTIC
  /begin RECORD_LAYOUT RL_AXIS NO_AXIS_PTS_X 1 UBYTE AXIS_PTS_X 2 UBYTE INDEX_INCR DIRECT /end RECORD_LAYOUT
  /begin AXIS_PTS Ax """" 0x1020 NO_INPUT_QUANTITY RL_AXIS 0 NO_COMPU_METHOD 4 0 255 /end AXIS_PTS
  /begin CHARACTERISTIC GCur """" CURVE 0x1028 RL_UBYTE 0 NO_COMPU_METHOD 0 255
   /begin AXIS_DESCR COM_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 4 0 255 AXIS_PTS_REF Ax /end AXIS_DESCR
  /end CHARACTERISTIC
  /begin CHARACTERISTIC Map """" MAP 0x1030 RL_MAP 0 NO_COMPU_METHOD 0 255
   /begin AXIS_DESCR STD_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 2 0 255 /end AXIS_DESCR
   /begin AXIS_DESCR STD_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 3 0 255 /end AXIS_DESCR
  /end CHARACTERISTIC
 /end MODULE
/end PROJECT
";

        /// <summary>
        /// The description above over a hex file holding: Val raw 100 (UWORD, Intel), Flag 0xF3
        /// (bits 0x0C), Cur 3 points 10,20,30 with -1,0,1 (after a fill byte for the UWORD
        /// alignment), GCur 7,8 on the common axis Ax (2 points 5,6), Map 2x3 points with values stored row by row (x fastest).
        /// </summary>
        A2LMODULE load(out IDataFile df, A2LParser parser)
        {
            string a2l = write("cal.a2l", A2L);
            Assert.True(parser.parse(a2l, false));
            A2LMODULE module = parser.Project.getNode<A2LMODULE>();
            // One 0x40-byte segment from 0x1000 holds every characteristic; it is zero-filled
            // first so that gaps read as 0.
            var image = new MemorySegment(0x1000, 0x40, MEMORYPRG_TYPE.DATA);
            image.setDataBytes(0);
            // Val is raw 100 little-endian at 0x1000, which the conversion turns into 0.5 * 100 +
            // 1 = 51; Flag's byte 0xF3 at 0x1002 has both bits of mask 0x0C clear.
            image.setDataBytes(new byte[] { 100, 0, 0xF3 }, 0x1000u);
            // Cur: point count 3 as a byte, one fill byte so the UWORD axis starts at the even
            // address 0x1012, axis 10, 20, 30, then signed words FF FF = -1, 0, 1.
            image.setDataBytes(new byte[] { 3, 0, 10, 0, 20, 0, 30, 0, 0xFF, 0xFF, 0, 0, 1, 0 }, 0x1010u);
            // Ax at 0x1020: count 2, points 5 and 6; GCur's values 7 and 8 sit at 0x1028 in its
            // byte layout.
            image.setDataBytes(new byte[] { 2, 5, 6, 0, 0, 0, 0, 0, 7, 8 }, 0x1020u);
            // Map at 0x1030: x count 2, y count 3, x points 1, 2, y points 10, 20, 30, then six
            // values from 0x1037 with x changing fastest: 11, 12, 21, 22, 31, 32.
            image.setDataBytes(new byte[] { 2, 3, 1, 2, 10, 20, 30, 11, 12, 21, 22, 31, 32 }, 0x1030u);
            string hex = Path.Combine(mDir, "cal.hex");
            // The image is saved as a real hex file and then reopened with the segments the module
            // describes, so values are read the same way as from any loaded file.
            new DataFileHex(hex, new MemorySegmentList { image }).save(hex, true, 32);
            df = DataFile.open(hex, module.createInitialMemorySegments(true));
            return module;
        }

        static A2LCHARACTERISTIC get(A2LMODULE module, string name) => (A2LCHARACTERISTIC)module.Project.CharDict[name];

        /// <summary>
        /// Reads len bytes starting at address from the segment that holds that address.
        /// </summary>
        static byte[] bytes(IDataFile df, uint address, uint len) => df.findMemSeg(address).getDataBytes(address, len);

        /// <summary>
        /// A VALUE is read through its layout and conversion (0.5 * raw + 1), written back raw,
        /// and stepped; a masked VALUE changes only its bits.
        /// </summary>
        [Fact]
        public void ValueIsReadAndWrittenThroughLayoutConversionAndBitmask()
        {
            using (var parser = new A2LParser())
            {
                A2LMODULE module = load(out IDataFile df, parser);
                // Physical format applies the conversion: raw 100 gives 51.
                ICharValue value = CharacteristicValue.createValue(df, get(module, "Val"), ValueObjectFormat.Physical);
                Assert.Equal(51.0, (double)value.Value);
                // Writing 101 goes back through the inverse, (101 - 1) / 0.5 = 200, stored as the
                // bytes 200, 0.
                value.Value = 101.0;
                Assert.True(CharacteristicValue.setValue(df, value, null));
                Assert.Equal(new byte[] { 200, 0 }, bytes(df, 0x1000, 2));
                Assert.True(df.IsDirty);
                Assert.Contains(get(module, "Val"), df.ChangedValues);
                // In raw format increment adds 3 to the stored 200, giving 203.
                Assert.True(CharacteristicValue.getValue<SingleValue>(df, get(module, "Val"), ValueObjectFormat.Raw).increment(df, 3));
                Assert.Equal(new byte[] { 203, 0 }, bytes(df, 0x1000, 2));

                ICharValue flag = CharacteristicValue.createValue(df, get(module, "Flag"), ValueObjectFormat.Raw);
                Assert.Equal(0.0, (double)flag.Value);
                // 2 placed in the mask bits is 2 shifted into 0x0C, i.e. 0x08; the other bits of
                // 0xF3 stay, giving 0xFB.
                flag.Value = 2.0;
                Assert.True(CharacteristicValue.setValue(df, flag, null));
                Assert.Equal(new byte[] { 0xFB }, bytes(df, 0x1002, 1));
            }
        }

        /// <summary>
        /// A segment's usage counts each byte once, also where a wide range holds two smaller ones.
        /// </summary>
        [Fact]
        public void SegmentUsageCountsNestedRangesOnce()
        {
            // The first range spans the whole segment and holds the other two, so usage must come
            // out at 100 and not above it.
            var ranges = new MemoryRangeList { new MemoryRange(0x1000, 0x1040), new MemoryRange(0x1008, 0x100C), new MemoryRange(0x1020, 0x1028) };
            Assert.Equal(100.0, new MemorySegment(0x1000, 0x40, MEMORYPRG_TYPE.DATA).getUsageInPercent(ranges));
        }

        /// <summary>
        /// A CURVE's axis and values are read after its point count and alignment fill, a curve on
        /// a common axis takes the points of its AXIS_PTS; a MAP
        /// stored row by row is read [x, y]; changed values land on the right bytes.
        /// </summary>
        [Fact]
        public void CurveAndMapAreReadAndWrittenThroughTheirLayouts()
        {
            using (var parser = new A2LParser())
            {
                A2LMODULE module = load(out IDataFile df, parser);
                var curve = (CurveValue)CharacteristicValue.createValue(df, get(module, "Cur"), ValueObjectFormat.Physical);
                Assert.Equal(new[] { 10.0, 20, 30 }, curve.Axes[0]);
                Assert.Equal(new[] { -1.0, 0, 1 }, (double[])curve.Value);
                // Values -2, 0, 2 and the last axis point 40 are written by one setValue call; -2
                // as a signed word is FE FF, and the count and fill byte stay unchanged.
                curve.Value = new[] { -2.0, 0, 2 };
                curve.Axes[0][2] = 40;
                Assert.True(CharacteristicValue.setValue(df, curve, null));
                Assert.Equal(new byte[] { 3, 0, 10, 0, 20, 0, 40, 0, 0xFE, 0xFF, 0, 0, 2, 0 }, bytes(df, 0x1010, 14));
                // GCur's axis comes from Ax (5, 6), while its values 7 and 8 are read at its own
                // address.
                var group = (CurveValue)CharacteristicValue.createValue(df, get(module, "GCur"), ValueObjectFormat.Physical);
                Assert.Equal(new[] { 5.0, 6 }, group.Axes[0]);
                Assert.Equal(new[] { 7.0, 8 }, (double[])group.Value);

                // Map values come back indexed [x, y], so values[1,0] is the second stored value,
                // 12, and values[0,1] is the third, 21.
                var map = (MapValue)CharacteristicValue.createValue(df, get(module, "Map"), ValueObjectFormat.Physical);
                var values = (double[,])map.Value;
                Assert.Equal(new[] { 1.0, 2 }, map.Axes[0]);
                Assert.Equal(new[] { 10.0, 20, 30 }, map.Axes[1]);
                Assert.Equal(12.0, values[1, 0]);
                Assert.Equal(21.0, values[0, 1]);
                // values[1,2] is stored at index y * 2 + x = 5, address 0x1037 + 5 = 0x103C; only
                // that byte becomes 99.
                values[1, 2] = 99;
                map.Value = values;
                Assert.True(CharacteristicValue.setValue(df, map, null));
                Assert.Equal(new byte[] { 11, 12, 21, 22, 31, 99 }, bytes(df, 0x1037, 6));
            }
        }

        /// <summary>
        /// Values exported (DCM, CDF, PAR, MATLAB, as the A2L view calls them) are read back for
        /// the same characteristics and imported into another data file; a name the description
        /// lacks is skipped.
        /// </summary>
        [Theory]
        [InlineData(".dcm", "FESTWERT Unknown\n   WERT 1\nEND\n")]
        [InlineData(".cdf", null)]
        [InlineData(".par", "Unknown [] 1\n")]
        [InlineData(".m", "Unknown = 1;\n")]
        public void ExportIsReadBackAndImported(string ext, string unknown)
        {
            using (var parser = new A2LParser())
            {
                A2LMODULE module = load(out IDataFile df, parser);
                // The clone is taken before any change, so the final byte compare passes only if
                // the import carries every change over.
                IDataFile copy = (IDataFile)df.Clone();
                var chars = new[] { get(module, "Val"), get(module, "Cur"), get(module, "Map") };
                foreach (A2LCHARACTERISTIC c in chars)
                {
                    // The first raw value of each characteristic is raised by 1 and written back,
                    // so all three exported values differ from the clone.
                    var v = (CharacteristicValue)CharacteristicValue.createValue(df, c, ValueObjectFormat.Raw);
                    v.getValues()[0] += 1;
                    Assert.True(CharacteristicValue.setValue(df, v, null));
                }
                string file = Path.Combine(mDir, "cal" + ext);
                // Each format's save returns the number of bytes it wrote, which must equal the
                // file's length.
                int size = ext == ".dcm" ? DCMFile.save(df, module, file, "test", chars, false, null, true)
                         : ext == ".cdf" ? CDFFile.save("cal.a2l", df, module, file, "test", chars, true, true)
                         : ext == ".par" ? PARFile.save("cal.a2l", df, module, file, "test", chars, null, PARFile.ParType.Export, true, false, "", "", "", "")
                         : MatlabFile.save(df, module, file, "test", chars, true, true);
                Assert.Equal(new FileInfo(file).Length, size);
                // A record for a name not in the description is appended; CDF gets none, so its
                // skipped list is not checked.
                if (unknown != null)
                    File.AppendAllText(file, unknown);

                DataConservation read = ext == ".dcm" ? DCMFile.open(file, module) : ext == ".cdf" ? CDFFile.open(file, module)
                                      : ext == ".par" ? PARFile.open(file, module) : MatlabFile.open(file, module);
                // Only the three exported characteristics are read as values; the appended one
                // lands in SkippedValues under its name.
                Assert.Equal(3, read.Values.Count);
                if (unknown != null)
                    Assert.Equal("Unknown", read.SkippedValues.Single().Item1);
                copy.import(read.Values);
                // Importing must make the whole 0x40-byte region of the copy equal to the changed
                // original.
                Assert.Equal(bytes(df, 0x1000, 0x40), bytes(copy, 0x1000, 0x40));
            }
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
            // The leading x is skipped by starting at offset 1 with length 9, so only 123456789 is
            // summed and a non-zero offset is tested.
            byte[] data = Encoding.ASCII.GetBytes("x123456789");
            byte actualSize = 0;
            // Worked sums: the digits are 0x31 to 0x39, totalling 0x1DD, so ADD_11 keeps 0xDD;
            // ADD_22 adds the little-endian words 0x3231 + 0x3433 + 0x3635 + 0x3837 = 0xD4D0, and
            // ADD_44 adds two little-endian dwords, both leaving out the ninth byte, which does
            // not fill a whole word.
            Assert.Equal(expected, Checksum.buildChecksum(type, data, 1, 9, ref actualSize));
            // actualSize returns the checksum's width in bytes.
            Assert.Equal(size, actualSize);
        }
    }
}
