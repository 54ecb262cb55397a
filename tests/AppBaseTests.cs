/*
 * Exercises the AppBase user-interface helpers with xUnit: a virtual owner-drawn grid that sorts a
 * list it is handed and filters columns, column layouts carried through XmlSerializer, text-box
 * parsing of hex and numbers, a tree that loads nodes through events, and the licence lookup
 * together with its options page. Each test creates its controls in using blocks so they are
 * disposed when it ends. The tree test places its tree on a form and pumps messages so that
 * painting asks for node content. The licence test writes a licence file only when none exists and
 * deletes only a file it wrote itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using AppBase;
using AppBase.Licensing;
using Xunit;

namespace Tests
{
    public class AppBaseTests
    {
        /// <summary>
        /// Minimal row for the virtual grid: column index n reads Texts[n], so a row with fewer
        /// texts than the grid has columns throws when that column is read.
        /// </summary>
        private sealed class Row : IDataGridViewRowData
        {
            internal readonly string[] Texts;

            internal Row(params string[] texts) => Texts = texts;

            public void getText(int column, ref string text) => text = Texts[column];

            /// <summary>
            /// Paint data has no image and Color.Empty for both colours, so rows differ only in
            /// their text.
            /// </summary>
            public void getCellPaintData(int column, out string text, out Image image, out Color foreColor, out Color backColor)
            {
                text = Texts[column];
                image = null;
                foreColor = backColor = Color.Empty;
            }
        }

        /// <summary>
        /// A header click sorts the rows by the column's text, a second click reverses them; a
        /// column filter hides the chosen texts and tells the grid's owner.
        /// </summary>
        [Fact]
        public void GridSortsByColumnTextAndFiltersChosenTexts()
        {
            // The asserts read this list directly, so sorting must reorder this same list in
            // place; the starting order b, c, a is neither ascending nor descending, so both sort
            // directions are visible.
            var rows = new List<Row> { new Row("b", "2"), new Row("c", "1"), new Row("a", "3") };
            using (var grid = new VirtualDataGridViewOwnerDraw<Row>(rows))
            {
                // Only column 0 is given Programmatic sort mode; column 1 keeps its default mode
                // and is still sorted by the explicit sortByColumn call below.
                grid.Columns.AddRange(new FilteredTextBoxColumn { SortMode = DataGridViewColumnSortMode.Programmatic }, new FilteredTextBoxColumn());
                grid.RowCount = rows.Count;

                // First call on a column sorts it ascending and sets that header's glyph: b, c, a
                // becomes a, b, c.
                grid.sortByColumn(0);
                Assert.Equal(new[] { "a", "b", "c" }, rows.Select(r => r.Texts[0]));
                Assert.Equal(SortOrder.Ascending, grid.Columns[0].HeaderCell.SortGlyphDirection);
                // A second call on the same column reverses the direction: c, b, a.
                grid.sortByColumn(0);
                Assert.Equal(new[] { "c", "b", "a" }, rows.Select(r => r.Texts[0]));
                // Moving to column 1 sorts by its texts (rows c/1, b/2, a/3 give 1, 2, 3) and
                // clears column 0's glyph, so only one header shows a direction at a time.
                grid.sortByColumn(1);
                Assert.Equal(new[] { "1", "2", "3" }, rows.Select(r => r.Texts[1]));
                Assert.Equal(SortOrder.None, grid.Columns[0].HeaderCell.SortGlyphDirection);

                // Counts FilterUpdate events; each of the two setFilter calls below must raise
                // exactly one, giving 2.
                int updates = 0;
                grid.FilterUpdate += (s, e) => updates++;
                var col = (FilteredTextBoxColumn)grid.Columns[1];
                // Filtering column 1 on {"2"} marks that text as filtered and leaves any other
                // text, such as "1", unfiltered.
                grid.setFilter(1, new[] { "2" });
                Assert.True(col.isFiltered("2"));
                Assert.False(col.isFiltered("1"));
                // An empty selection removes the filter instead of filtering everything: the
                // column's Tag becomes null and "2" is no longer filtered.
                grid.setFilter(1, new string[0]);
                Assert.Null(col.Tag);
                Assert.False(col.isFiltered("2"));
                Assert.Equal(2, updates);
            }
        }

        /// <summary>
        /// A column's layout goes through the settings (XML) and back onto a column; no stored
        /// layout leaves the column as it is. (Mono's grid moves columns by DisplayIndex only
        /// roughly, so the restored position is not compared.)
        /// </summary>
        [Fact]
        public void ColumnConfigurationRoundTripsThroughTheSettings()
        {
            // Two separate grids with matching columns: the layout is read from one grid and
            // applied to the other, so nothing can pass through a shared column object.
            using (var grid = new ExDataGridView())
            using (var restored = new ExDataGridView())
            {
                grid.Columns.AddRange(new DataGridViewTextBoxColumn(), new DataGridViewTextBoxColumn(), new DataGridViewTextBoxColumn());
                restored.Columns.AddRange(new DataGridViewTextBoxColumn(), new DataGridViewTextBoxColumn(), new DataGridViewTextBoxColumn());
                var col = grid.Columns[0];
                // Width, DisplayIndex and Visible are all moved off their defaults, so each value
                // carried into the stored copy can be told apart from a default.
                col.Width = 123;
                col.DisplayIndex = 2;
                col.Visible = false;

                // Round-trips through XmlSerializer as the settings do, which needs
                // DataGridViewColConf to be XML-serializable with a public parameterless
                // constructor.
                var xml = new XmlSerializer(typeof(DataGridViewColConf));
                var text = new StringWriter();
                xml.Serialize(text, ExDataGridView.getColConf(col));
                var conf = (DataGridViewColConf)xml.Deserialize(new StringReader(text.ToString()));

                Assert.Equal(col.DisplayIndex, conf.DisplayIndex);

                var other = restored.Columns[0];
                // Applying the deserialized copy to a fresh column gives it width 123 and hides
                // it.
                ExDataGridView.setColConf(other, conf);
                Assert.Equal(123, other.Width);
                Assert.False(other.Visible);

                var third = restored.Columns[1];
                int width = third.Width;
                // Passing null must not throw; the width captured just before is compared
                // afterward.
                ExDataGridView.setColConf(third, null);
                Assert.Equal(width, third.Width);
                Assert.True(third.Visible);
            }
        }

        /// <summary>
        /// Hex fields read with or without "0x"; number fields read decimals and "0x" hex; other
        /// text is refused.
        /// </summary>
        [Fact]
        public void TextBoxParsesHexAndNumbers()
        {
            using (var box = new ExTextBox())
            {
                // With the "0x" prefix, 0x1A2B reads as 6699.
                box.Text = "0x1A2B";
                Assert.True(box.parseToHexValue(out ulong hex));
                Assert.Equal(0x1A2BUL, hex);
                // Surrounding spaces are trimmed and sixteen f digits fill all 64 bits, so the
                // largest ulong parses without overflow.
                box.Text = " ffffffffffffffff ";
                Assert.True(box.parseToHexValue(out hex));
                Assert.Equal(ulong.MaxValue, hex);
                // G is not a hex digit, so the whole text is refused rather than read up to that
                // character.
                box.Text = "12G";
                Assert.False(box.parseToHexValue(out hex));

                // parseToNumeric also accepts 0x-prefixed hex: 0x10 gives 16.0.
                box.Text = "0x10";
                Assert.True(box.parseToNumeric(out double number));
                Assert.Equal(16.0, number);
                // Sign and exponent are accepted: -2.5e3 is -2.5 × 1000 = -2500.
                box.Text = "-2.5e3";
                Assert.True(box.parseToNumeric(out number));
                Assert.Equal(-2500.0, number);
                box.Text = "abc";
                Assert.False(box.parseToNumeric(out number));
            }
        }

        /// <summary>
        /// The tree asks for a node's children only when the node is first expanded, and for its
        /// content only when it is shown; only loaded nodes can be selected.
        /// </summary>
        [Fact]
        public void TreeLoadsChildrenOnDemand()
        {
            // asked records every node whose children were requested and contents every node whose
            // content was requested, so the asserts can check what was loaded and when.
            var asked = new List<object>();
            var contents = new List<object>();
            using (var form = new Form())
            using (var tree = new FastTree { Dock = DockStyle.Fill, ShowRootNode = true })
            {
                form.Controls.Add(tree);
                // Children come from the node name: names shorter than 3 characters get two
                // children with 1 and 2 appended (r gives r1, r2; r2 gives r21, r22), longer names
                // get null, meaning no children.
                tree.NodeChildrenNeeded += (s, e) =>
                {
                    asked.Add(e.Node);
                    e.Children = e.Node is string name && name.Length < 3 ? new[] { name + "1", name + "2" } : null;
                };
                // Content is the node's own text with no images.
                tree.NodeContentNeeded += (s, e) => { contents.Add(e.Node); e.Result = new NodeContent(e.Node.ToString(), (Image[])null); };
                var selected = new List<object>();
                tree.NodeSelectedStateChanged += (s, e) => { if (e.Selected) selected.Add(e.Node); };

                // Building with root r must not request any children yet.
                tree.Build("r");
                Assert.Empty(asked);
                // r1 is not loaded before r is expanded, so selecting it leaves no selection.
                tree.SelectNode("r1", true);
                Assert.Null(tree.SelectedNode);

                tree.ExpandNode("r");
                Assert.Equal(new object[] { "r" }, asked);
                Assert.True(tree.IsNodeExpanded("r"));
                // Collapsing and expanding again reuses the children already loaded: asked still
                // holds only r.
                tree.CollapseNode("r");
                tree.ExpandNode("r");
                Assert.Equal(new object[] { "r" }, asked);

                // Expanding r2 loads r21 and r22, which makes r21 selectable; the selection event
                // reports it once with Selected true.
                tree.ExpandNode("r2");
                Assert.Equal(new object[] { "r", "r2" }, asked);
                tree.SelectNode("r21", true);
                Assert.Equal("r21", tree.SelectedNode);
                Assert.Equal(new object[] { "r21" }, selected);

                // Showing the form and refreshing, with message pumping on both sides, lets the
                // tree paint and ask for the content of the nodes it shows.
                form.Show();
                Application.DoEvents();
                tree.Refresh();
                Application.DoEvents();
                // Content was requested for exactly the loaded nodes r, r1, r2, r21 and r22
                // (duplicates removed), and never for r11, because r1 was never expanded.
                Assert.Equal(new object[] { "r", "r1", "r2", "r21", "r22" }, contents.Distinct().OrderBy(o => o));
                Assert.DoesNotContain("r11", contents);
            }
        }

        /// <summary>
        /// A licence with every feature set, lying where the licence is looked for, is not
        /// accepted: the licence in force has no feature, and the licence page lists every feature
        /// as not licensed.
        /// </summary>
        [Fact]
        public void LicenceIsRefusedAndThePageListsNoFeatureAsLicensed()
        {
            // The offered licence sets all six features and an owner.
            var offered = new ASAP2Demo.License { Owner = "x@y.z", SyncFromELFFile = true, MDFRecording = true, ModifyAxisValues = true, CreateAndEditA2L = true, BLFFileSupport = true, ECUProgramming = true };
            // The licence file is looked for as license.xml under the common, unversioned
            // application-data path.
            var file = Path.Combine(ApplicationPaths.getUnversionedCommonAppDataPath(), "license.xml");
            bool existed = File.Exists(file);
            // An existing file is left untouched; one is written only when none is there, so the
            // finally block deletes only what this test created.
            if (!existed)
                offered.serialize<ASAP2Demo.License>(file);
            try
            {
                // Whatever file is present, the licence in force has all six features off and an
                // empty owner.
                var lic = LV.getL<ASAP2Demo.License>();
                Assert.False(lic.SyncFromELFFile || lic.MDFRecording || lic.ModifyAxisValues || lic.CreateAndEditA2L || lic.BLFFileSupport || lic.ECUProgramming);
                Assert.True(string.IsNullOrEmpty(lic.Owner));
            }
            finally
            {
                if (!existed)
                    File.Delete(file);
            }

            using (var page = new ASAP2Demo.Options.LicenseView())
            {
                // The page's grid holds its rows in a RowData property read by reflection; it must
                // have six rows, one per feature, with none checked.
                var grid = page.getChild<DataGridView>();
                var rows = (System.Collections.IList)grid.GetType().GetProperty("RowData").GetValue(grid);
                Assert.Equal(6, rows.Count);
                Assert.All(rows.Cast<IDataGridViewRowDataChecked>(), r => Assert.False(r.IsChecked));
            }
        }
    }
}
