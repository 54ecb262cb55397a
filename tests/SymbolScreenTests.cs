/*
 * Drives the symbol viewer through the main window against a small C program that
 * SymbolsTests.Build compiles with gcc. Each test shows a MainView, calls openSymbolFile with the
 * ELF file or its linker map, and takes the one SymbolViewerForm from Application.OpenForms. It
 * then inspects the pages of the viewer's ExTabControl, their trees and their text, and closes
 * that viewer before the next lookup. The three tests share the fixed folder "symbolscreen" in the
 * temp path and rebuild into it each time, which works only because the assembly runs tests one at
 * a time.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ASAP2Demo;
using ASAP2Demo.Symbols;
using AppBase;
using bravelia.Symbols.ELF.DWARF;
using Xunit;

namespace Tests
{
    public class SymbolScreenTests
    {
        /// <summary>
        /// A program built by gcc, opened from the main window with a new project active, shows
        /// the symbol viewer with the synchronize, sections, symbols and both DWARF tabs; its
        /// linker map shows its symbols.
        /// </summary>
        [Fact]
        public void OpenSymbolFileShowsTheViewerWithItsTabs()
        {
            // The folder is never deleted, so each build overwrites t.c, t.out and t.map from the
            // last run; the DWARF 4 build matches one of the versions SymbolsTests checks.
            var dir = Path.Combine(Path.GetTempPath(), "symbolscreen");
            Directory.CreateDirectory(dir);
            var elf = SymbolsTests.Build(dir, "-gdwarf-4");
            using (var main = new MainView())
            {
                main.Show();
                // The handler is called directly, with the button as sender, so that a project is
                // active before the symbol file is opened.
                main.newProjectButton_Click(main.newProjectButton, System.EventArgs.Empty);
                Assert.NotNull(main.getActView());
                main.openSymbolFile(elf);
                // Single() also checks that opening the file made exactly one viewer; a viewer
                // still open from an earlier test would make it throw.
                var viewer = Application.OpenForms.OfType<SymbolViewerForm>().Single();
                try
                {
                    // The page order is fixed by the checks below: 0 synchronize, 1 ELF sections,
                    // 2 ELF symbols, 4 DWARF structure; page 3 is not looked at here.
                    var tabs = viewer.Controls.OfType<AppBase.ExTabControl>().Single().TabPages.Cast<TabPage>().ToList();
                    Assert.IsType<SyncPage>(tabs[0]);
                    Assert.IsType<ElfSectionsPage>(tabs[1]);
                    Assert.IsType<DWARFStructureTab>(tabs[4]);
                    var symbols = (ElfSymbolsPage)tabs[2];
                    // The symbol list is the only ListView in the first panel of the symbols
                    // page's split container, and g_point is a global of the compiled source.
                    Assert.Contains(symbols.splitContainer.Panel1.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>(), i => i.Text == "g_point");
                }
                finally
                {
                    viewer.Close();
                }
                // t.map comes from the same link as the ELF file, so its symbol list holds the
                // same g_point; page 1 of this viewer carries the list as a direct child.
                main.openSymbolFile(Path.Combine(dir, "t.map"));
                viewer = Application.OpenForms.OfType<SymbolViewerForm>().Single();
                var map = viewer.Controls.OfType<AppBase.ExTabControl>().Single().TabPages[1];
                Assert.Contains(map.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>(), i => i.Text == "g_point");
                viewer.Close();
            }
        }

        /// <summary>
        /// In the DWARF structure tab each node chosen after the compile unit selected on load
        /// shows its own attributes.
        /// </summary>
        [Fact]
        public void DwarfStructureShowsEachChosenNode()
        {
            var dir = Path.Combine(Path.GetTempPath(), "symbolscreen");
            Directory.CreateDirectory(dir);
            var elf = SymbolsTests.Build(dir, "-gdwarf-4");
            using (var main = new MainView())
            {
                main.Show();
                main.openSymbolFile(elf);
                var viewer = Application.OpenForms.OfType<SymbolViewerForm>().Single();
                try
                {
                    var tabs = viewer.Controls.OfType<ExTabControl>().Single();
                    var tab = tabs.TabPages.OfType<DWARFStructureTab>().Single();
                    tabs.SelectedTab = tab;
                    var tree = tab.getChilds<FastTree>().Single();
                    var info = tab.getChilds<ExLinkLabel>().Single();
                    // On load the tree has already selected the compile unit, so the link label
                    // must already hold links before any node is chosen.
                    var cu = (AbbrevEntry)tree.SelectedNode;
                    Assert.NotEmpty(info.Links.Cast<LinkLabel.Link>());
                    // For each of the first two children, the label text must be the second item
                    // of every attribute tuple, each followed by a newline, in attribute order;
                    // two attributes "a" and "b" give "a\r\nb\r\n" on Windows.
                    tree.ExpandNode(cu);
                    foreach (var node in cu.Childs.Take(2))
                    {
                        tree.SelectNode(node, true);
                        Assert.Equal(string.Concat(node.Attributes.Select(a => a.Item2 + System.Environment.NewLine)), info.Text);
                    }
                }
                finally
                {
                    viewer.Close();
                }
            }
        }

        /// <summary>
        /// In the DWARF symbols tab an array entry shows its own bytes only, and the entries of an
        /// array inside an entry of another array show their own addresses.
        /// </summary>
        [Fact]
        public void DwarfSymbolsShowEachEntryAtItsAddress()
        {
            var dir = Path.Combine(Path.GetTempPath(), "symbolscreen");
            Directory.CreateDirectory(dir);
            var elf = SymbolsTests.Build(dir, "-gdwarf-4");
            ulong arr, segs;
            // Addresses come from a separate ELFFile, opened and disposed before the window, so
            // the expected values do not come from the viewer under test.
            using (var file = new bravelia.Symbols.ELF.ELFFile(elf, true))
            {
                arr = file.Dwarf.Symbols["g_arr"].Address;
                segs = file.Dwarf.Symbols["g_segs"].Address;
            }
            using (var main = new MainView())
            {
                main.Show();
                main.openSymbolFile(elf);
                var viewer = Application.OpenForms.OfType<SymbolViewerForm>().Single();
                try
                {
                    var tabs = viewer.Controls.OfType<ExTabControl>().Single();
                    var tab = tabs.TabPages.OfType<DWARFSymbolsTab>().Single();
                    tabs.SelectedTab = tab;
                    var tree = tab.getChilds<FastTree>().Single();
                    // Finds the one node in tree.Nodes whose text starts with the prefix. The
                    // trailing space in "g_arr " and "g_segs " keeps the prefix from also matching
                    // element nodes such as "g_arr[1][0]".
                    object node(string text) => tree.Nodes.Cast<object>().Single(n => n.ToString().StartsWith(text));
                    tree.ExpandNode(node("g_arr "));
                    // g_arr is int[4][3], so g_arr[1][0] lies (1 * 3 + 0) * 4 = 12 bytes in and
                    // holds 4, stored little endian as 04 00 00 00. The dump line must start with
                    // that address as 8 hex digits and show only those 4 bytes before the blanks,
                    // not the bytes of the next element.
                    tree.SelectNode(node("g_arr[1][0]"), true);
                    Assert.StartsWith(string.Format("{0:X8}  04 00 00 00    ", arr + 12), tab.getChilds<ExRichTextbox>().Single().Text);
                    // struct outer is one struct inner of two shorts, 4 bytes, so g_segs[1] starts
                    // 4 bytes in, its member in starts there too, and v[1] lies 2 bytes further: 6
                    // bytes from g_segs. The node text must show that absolute address and not one
                    // relative to the outer array.
                    tree.ExpandNode(node("g_segs "));
                    tree.ExpandNode(node("g_segs[1]"));
                    tree.ExpandNode(node("in "));
                    tree.ExpandNode(node("v "));
                    Assert.Contains(string.Format("Addr: 0x{0:X} ", segs + 6), node("v[1]").ToString());
                }
                finally
                {
                    viewer.Close();
                }
            }
        }
    }
}
