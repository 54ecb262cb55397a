using System;
using System.IO;
using System.Windows.Forms;
using AppBase.Licensing;
using bravelia.ASAP2;
using bravelia.ASAP2.Helpers;
using bravelia.ASAP2.Values;
using bravelia.Helpers;
using bravelia.VaMEditor;
using bravelia.VaMEditor.Controls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The editing rules of the value table as the calibration view joins it: the table and the
    /// chart linked both ways, the axis licence from the licence, the view as data provider, and
    /// the chart updated from the data file on OnDataChanged.
    /// </summary>
    public class VaMEditorTests : IDisposable
    {
        readonly string mDir = Path.Combine(Path.GetTempPath(), "vam" + Guid.NewGuid().ToString("N"));

        public VaMEditorTests() { Directory.CreateDirectory(mDir); }
        public void Dispose() { Directory.Delete(mDir, true); }

        const string A2L = @"ASAP2_VERSION 1 71
/begin PROJECT P """"
 /begin MODULE M """"
  /begin MOD_COMMON """" BYTE_ORDER MSB_LAST /end MOD_COMMON
  /begin MOD_PAR """"
   /begin MEMORY_SEGMENT Cal """" DATA FLASH INTERN 0x1000 0x100 -1 -1 -1 -1 -1 /end MEMORY_SEGMENT
  /end MOD_PAR
  /begin COMPU_METHOD CM_LIN """" LINEAR ""%6.1"" """" COEFFS_LINEAR 0.5 1 /end COMPU_METHOD
  /begin RECORD_LAYOUT RL_CURVE NO_AXIS_PTS_X 1 UBYTE AXIS_PTS_X 2 UBYTE INDEX_INCR DIRECT FNC_VALUES 3 UBYTE COLUMN_DIR DIRECT /end RECORD_LAYOUT
  /begin CHARACTERISTIC Cur """" CURVE 0x1000 RL_CURVE 0 CM_LIN 1 51
   /begin AXIS_DESCR STD_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 3 0 100 /end AXIS_DESCR
  /end CHARACTERISTIC
  /begin CHARACTERISTIC Fixed """" CURVE 0x1000 RL_CURVE 0 CM_LIN 1 51 READ_ONLY
   /begin AXIS_DESCR STD_AXIS NO_INPUT_QUANTITY NO_COMPU_METHOD 3 0 100 /end AXIS_DESCR
  /end CHARACTERISTIC
 /end MODULE
/end PROJECT
";

        /// <summary>The calibration view's part: it holds the data file.</summary>
        sealed class Host : UserControl, IDataProviderCtrl
        {
            internal IDataFile DataFile;
            public IDataFile GetDataFile() => DataFile;
            public double GetMeasurementValue(A2LMEASUREMENT q, ValueObjectFormat valueFormat, int scalarIndex, int arrayIndex) => double.NaN;
        }

        /// <summary>
        /// Curve Cur: 3 points 10, 20, 30 (UBYTE) with raw values 2, 4, 6, physical 0.5 * raw + 1
        /// = 2, 3, 4, limits 1..51; the table shows it in format.
        /// </summary>
        (MultiValueCtrl table, MultiValueGLCtrl chart, Host host, IDataFile df, A2LCHARACTERISTIC cur) open(A2LParser parser, string name, ValueObjectFormat format)
        {
            string a2l = Path.Combine(mDir, "cal.a2l");
            File.WriteAllText(a2l, A2L);
            Assert.True(parser.parse(a2l, false));
            A2LMODULE module = parser.Project.getNode<A2LMODULE>();
            var image = new MemorySegment(0x1000, 0x10, MEMORYPRG_TYPE.DATA);
            image.setDataBytes(0);
            image.setDataBytes(new byte[] { 3, 10, 20, 30, 2, 4, 6 }, 0x1000u);
            string hex = Path.Combine(mDir, "cal.hex");
            new DataFileHex(hex, new MemorySegmentList { image }).save(hex, true, 32);
            IDataFile df = DataFile.open(hex, module.createInitialMemorySegments(true));
            var cur = (A2LCHARACTERISTIC)parser.Project.CharDict[name];

            var host = new Host { DataFile = df };
            var chart = new MultiValueGLCtrl();
            var table = new MultiValueCtrl { IsAxisEditLicensed = LV.getL<ASAP2Demo.License>().ModifyAxisValues };
            host.Controls.Add(chart);
            host.Controls.Add(table);
            table.GLCtrl = chart;
            chart.DGVCtrl = table;
            table.OnDataChanged += (s, e) => chart.update(CharacteristicValue.createValue(df, cur, ValueObjectFormat.Physical), true);
            ICharValue value = CharacteristicValue.createValue(df, cur, format);
            table.update(value);
            chart.update(CharacteristicValue.createValue(df, cur, ValueObjectFormat.Physical), false);
            return (table, chart, host, df, cur);
        }

        static byte[] bytes(IDataFile df) => df.findMemSeg(0x1000).getDataBytes(0x1000, 7);

        /// <summary>
        /// A value typed into the curve's table (row 1 holds the values, column 2 the second point)
        /// reaches the value object and the data file, and OnDataChanged is raised.
        /// </summary>
        [Fact]
        public void CurveValueChangedInTableReachesValueAndDataFile()
        {
            using (var parser = new A2LParser())
            {
                var (table, chart, host, df, cur) = open(parser, "Cur", ValueObjectFormat.Physical);
                int changed = 0;
                table.OnDataChanged += (s, e) => changed++;
                ICharValue shown = CharacteristicValue.createValue(df, cur, ValueObjectFormat.Physical);
                table.update(shown);

                Assert.True(table.setCellValue(1, 2, "11"));
                Assert.Equal(new[] { 2.0, 11, 4 }, (double[])shown.Value);
                Assert.Equal(new byte[] { 3, 10, 20, 30, 2, 20, 6 }, bytes(df));
                Assert.Contains(cur, df.ChangedValues);
                Assert.Equal(1, changed);
                host.Dispose();
            }
        }

        /// <summary>
        /// Refused, with value and file unchanged: a physical value beyond the limits, a raw value
        /// whose physical value is beyond them, text that is no number, an axis value without the
        /// licence (none is found here), any value of a read-only characteristic.
        /// </summary>
        [Fact]
        public void OutOfRangeUnlicensedAndReadOnlyEntriesAreRefused()
        {
            using (var parser = new A2LParser())
            {
                var (table, chart, host, df, cur) = open(parser, "Cur", ValueObjectFormat.Physical);
                Assert.False(table.setCellValue(1, 1, "52"));
                Assert.False(table.setCellValue(1, 1, "0.5"));
                Assert.False(table.setCellValue(1, 1, "abc"));
                Assert.False(table.setCellValue(0, 1, "15"));
                Assert.True(table.setCellValue(1, 1, "51"));

                var raw = (CharacteristicValue)CharacteristicValue.createValue(df, cur, ValueObjectFormat.Raw);
                table.update(raw);
                Assert.False(table.setCellValue(1, 3, "101"));
                Assert.True(table.setCellValue(1, 3, "100"));
                Assert.Equal(new byte[] { 3, 10, 20, 30, 100, 4, 100 }, bytes(df));
                host.Dispose();
            }
            using (var parser = new A2LParser())
            {
                var (table, chart, host, df, cur) = open(parser, "Fixed", ValueObjectFormat.Physical);
                Assert.False(table.setCellValue(1, 1, "3"));
                Assert.Equal(new byte[] { 3, 10, 20, 30, 2, 4, 6 }, bytes(df));
                host.Dispose();
            }
        }
    }
}
