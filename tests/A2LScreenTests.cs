using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ASAP2Demo;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Helpers;
using Xunit;

namespace Tests
{
    public class A2LScreenTests
    {
        /// <summary>
        /// The object locator lists the nodes whose names start with the typed character, and none
        /// of the conversion methods, tables or units.
        /// </summary>
        [Fact]
        public void ObjectLocatorFindsTheNodesStartingWithTheTypedCharacter()
        {
            var parser = new A2LParser();
            Assert.True(parser.parse(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", "test.a2l"), false, Encoding.UTF8, true));
            ASAP2Demo.Properties.Settings.Default.A2LObjectFilter = A2lBlockType.All;
            ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly = false;
            using (var form = new ObjectLocatorForm('n', parser.Project))
            {
                var found = (List<A2LNODE>)typeof(ObjectLocatorForm).GetField("itemsFound", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.Contains(found, n => n.Name == "nEngine");
                Assert.All(found, n => Assert.StartsWith("n", n.Name, StringComparison.OrdinalIgnoreCase));
                Assert.DoesNotContain(found, n => n.Type == A2LType.COMPU_METHOD || n.Type == A2LType.UNIT);
                Assert.Equal(found.Count, ((DataGridView)form.Controls.Find("dataGridView", true)[0]).RowCount);
            }
        }

        static IEnumerable<Control> controls(Control parent)
            => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(controls(c)));

        /// <summary>
        /// Opens test.a2l, with an S-record file holding "Hello ECU" at txtName's address, from a
        /// main window, as File > Open... does (no connection asked for).
        /// </summary>
        static void withOpenFile(Action<A2LView> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), "a2lscreen" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "test.a2l", "test_part.a2l" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "A2L", name), Path.Combine(dir, name));
            File.WriteAllLines(Path.Combine(dir, "test.s19"), new[] { "S3158001020048656C6C6F204543550000000000000076", "S705800000007A" });
            var settings = ASAP2Demo.Properties.Settings.Default;
            bool ask = settings.AskToConnectToECU;
            settings.AskToConnectToECU = false;
            try
            {
                using (var main = new MainView())
                {
                    main.Show();
                    test(main.projectOpen(Path.Combine(dir, "test.a2l")));
                }
            }
            finally
            {
                settings.AskToConnectToECU = ask;
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The ASCII characteristic (NO_COMPU_METHOD) shows its text in the calibration view's
        /// editor, and a text confirmed there with Enter is written to the data file.
        /// </summary>
        [Fact]
        public void AsciiCharacteristicIsShownAndWrittenByTheCalibrationView()
        {
            withOpenFile(view =>
            {
                CalibrationView calib = controls(view).OfType<CalibrationView>().Single();
                var txtName = (A2LCHARACTERISTIC)view.GetParser().Project.CharDict["txtName"];
                calib.SelectNode(txtName);
                var box = controls(calib).OfType<AppBase.ExTextBox>().Single(b => b.Parent.Parent is AsciiValueEditor);
                Assert.Equal("Hello ECU", box.Text);

                box.Text = "Bye";
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs('\r') });
                IDataFile df = calib.GetDataFile();
                Assert.Equal("Bye", CharacteristicValue.createValue(df, txtName, ValueObjectFormat.Physical).Value);
                Assert.Contains(txtName, df.ChangedValues);
            });
        }

        /// <summary>
        /// The compu method dialog opens on a LINEAR method with its name, type and coefficients in
        /// their rows, the coefficients open to editing and the table not.
        /// </summary>
        [Fact]
        public void CompuMethodDialogOpensOnTheMethodsFields()
        {
            withOpenFile(view =>
            {
                using (var dlg = new CompuMethodDlg(view, view.GetParser().Project.CompDict["CM_Linear"], null))
                {
                    dlg.Show();
                    var table = controls(dlg).OfType<TableLayoutPanel>().First();
                    Assert.Equal("CM_Linear", table.GetControlFromPosition(1, 0).Text);
                    Assert.Equal("LINEAR", table.GetControlFromPosition(1, 2).Text);
                    Assert.Equal("0.5 10", table.GetControlFromPosition(1, 5).Text);
                    Assert.True(table.GetControlFromPosition(1, 5).Enabled);
                    Assert.False(table.GetControlFromPosition(1, 6).Enabled);
                    Assert.True(controls(dlg).OfType<Button>().Single(b => b.Tag is AppBase.DialogForm.ButtonsType t && t == AppBase.DialogForm.ButtonsType.OK).Enabled);
                }
            });
        }

        /// <summary>
        /// The range table dialog opens on a table whose text stands for two ranges, listing each
        /// range.
        /// </summary>
        [Fact]
        public void RangeTableDialogListsEachRangeOfAText()
        {
            withOpenFile(view =>
            {
                var range = view.GetParser().Project.CompVTabRangeDict["VTABR_Level"];
                range.Verbs = new Dictionary<string, List<sRange>>
                {
                    ["low"] = new List<sRange> { new sRange { Min = 0, Max = 4 }, new sRange { Min = 6, Max = 9 } },
                    ["high"] = new List<sRange> { new sRange { Min = 10, Max = 255 } },
                };
                using (var dlg = new CompuVtabRangeDlg(view, range, null))
                {
                    var list = (ListBox)typeof(CompuVtabRangeDlg).GetField("xListRanges", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    Assert.Equal(new[] { "10 - 255  =>  high", "0 - 4  =>  low", "6 - 9  =>  low" }, list.Items.Cast<string>());
                }
            });
        }

        /// <summary>
        /// Right-clicking the tree while no node is selected (as after opening a file) opens no
        /// menu.
        /// </summary>
        [Fact]
        public void TreeMenuWithoutSelectedNodeIsNotOpened()
        {
            withOpenFile(view =>
            {
                var tree = (AppBase.FastTree)typeof(A2LView).GetField("A2LTree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
                tree.SelectedNode = null;
                var e = new System.ComponentModel.CancelEventArgs();
                typeof(ToolStripDropDown).GetMethod("OnOpening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree.ContextMenuStrip, new object[] { e });
                Assert.True(e.Cancel);
            });
        }

        /// <summary>
        /// The measurement dialog takes the largest raw value of an unsigned 64-bit measurement.
        /// </summary>
        [Fact]
        public void MeasurementDialogTakesTheLargestUnsigned64BitRawValue()
        {
            withOpenFile(view =>
            {
                var nEngine = view.GetParser().Project.MeasDict["nEngine"];
                nEngine.DataType = DATA_TYPE.A_UINT64;
                using (var dlg = new ASAP2Demo.CreateAndEdit.MeasurementDlg(view, nEngine))
                {
                    dlg.Show();
                    var raw = (NumericUpDown)typeof(ASAP2Demo.CreateAndEdit.MeasurementDlg).GetField("mRawValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                    raw.Value = ulong.MaxValue;
                    Assert.Equal(ulong.MaxValue, raw.Value);
                }
            });
        }
    }
}
