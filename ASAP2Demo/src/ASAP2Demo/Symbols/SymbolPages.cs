/*
 * Tab pages that show the contents of ELF and MAP symbol files. The abstract base lays a list
 * above a read-only hex view; subclasses add one row per item and supply getData for a row index,
 * and a change of selection calls getData and shows the item's bytes sixteen per line. Rows are
 * added in the order of the file's collections, so a list index is also the index into those
 * collections. The MAP page is a plain list without a hex view.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using bravelia.Symbols.ELF;
using bravelia.Symbols.MAP;

namespace ASAP2Demo.Symbols
{
  /// <summary>
  /// A tab page listing the items of an ELF file, with a hex view of the selected item's bytes
  /// below. SymbolViewerForm saves the splitter position on closing; the page restores it.
  /// </summary>
  internal abstract class ElfListPage : TabPage
  {
    internal readonly SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
    protected readonly ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
    private readonly ExRichTextbox hexTextBox = new ExRichTextbox { Dock = DockStyle.Fill, ReadOnly = true, WordWrap = false, BackColor = SystemColors.Info };
    protected readonly ELFFile elf;
    /// <summary>
    /// Kept until OnCreateControl, because the split container only has its real height once the
    /// control is created.
    /// </summary>
    private readonly int splitterDistance;

    protected ElfListPage(string text, string toolTip, int imageIndex, ELFFile elf, int splitterDistance, params string[] columns) : base(text)
    {
      this.elf = elf;
      this.splitterDistance = splitterDistance;
      this.ImageIndex = imageIndex;
      this.ToolTipText = toolTip;
      // A monospaced font keeps the hex columns aligned.
      this.hexTextBox.Font = AppBase.Extensions.getMonospcedFont(8);
      foreach (var column in columns)
        this.listView.Columns.Add(column, 100);
      this.listView.SelectedIndexChanged += this.OnSelectedIndexChanged;
      this.splitContainer.Panel1.Controls.Add(this.listView);
      this.splitContainer.Panel2.Controls.Add(this.hexTextBox);
      this.Controls.Add(this.splitContainer);
    }

    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      // The saved distance is clamped so the lower panel keeps its minimum size: with Height 300,
      // Panel2MinSize 25 and SplitterWidth 4, a saved 500 becomes min(500, 271) = 271, and a
      // negative result becomes 0.
      this.splitContainer.SplitterDistance = Math.Max(0, Math.Min(this.splitterDistance, this.splitContainer.Height - this.splitContainer.Panel2MinSize - this.splitContainer.SplitterWidth));
    }

    /// <summary>
    /// Reads the bytes of the item at index; false if it has none in the file.
    /// </summary>
    protected abstract bool getData(int index, out ulong address, out byte[] data);

    private void OnSelectedIndexChanged(object sender, EventArgs e)
    {
      // MultiSelect is off, so the count is 0 or 1; bytes are shown only when one row is selected,
      // getData succeeds and the data is non-empty, otherwise the hex view is cleared.
      if (this.listView.SelectedIndices.Count == 1 && this.getData(this.listView.SelectedIndices[0], out var address, out var data) && data.Length > 0)
        this.hexTextBox.setHexData(address, data, 16);
      else
        this.hexTextBox.ResetText();
    }
  }

  /// <summary>
  /// The sections of an ELF file; a section can be added as memory segment to an A2L project.
  /// </summary>
  internal sealed class ElfSectionsPage : ElfListPage
  {
    public ElfSectionsPage(ELFFile elf) : base("Sections", Properties.Resources.strTTELFSections, 0, elf, Properties.Settings.Default.ELFSectionSplitterDist, "Name", "Type", "Address", "Size", "Flags")
    {
      // Sections are listed in collection order, which getData and the menu handler rely on when
      // they index elf.Sections by the row index.
      foreach (var section in elf.Sections)
        this.listView.Items.Add(new ListViewItem(new[] { section.Name, section.Type.ToString(), $"0x{section.Address:X}", $"0x{section.Size:X}", $"0x{section.Flags:X}" }));
      var menu = new ContextMenuStrip();
      menu.Items.Add("Memory segment", Properties.Resources.Memory, (sender, e) =>
      {
        // Opening is cancelled unless exactly one row is selected, so index 0 exists here.
        var section = this.elf.Sections[this.listView.SelectedIndices[0]];
        this.getParent<SymbolViewerForm>().AddMemorySegment(section.Name, (uint)section.Address);
      });
      menu.Opening += (sender, e) => e.Cancel = this.listView.SelectedIndices.Count != 1;
      this.listView.ContextMenuStrip = menu;
    }

    protected override bool getData(int index, out ulong address, out byte[] data)
    {
      address = this.elf.Sections[index].Address;
      data = this.elf.Sections[index].getData(this.elf.Reader);
      // Always true; a section with no bytes still clears the hex view through the base class's
      // length check.
      return true;
    }
  }

  /// <summary>
  /// The symbol table of an ELF file.
  /// </summary>
  internal sealed class ElfSymbolsPage : ElfListPage
  {
    public ElfSymbolsPage(ELFFile elf) : base("Symbols", Properties.Resources.strTTELFSymbols, 1, elf, Properties.Settings.Default.ELFSymbolSplitterDist, "Name", "Address", "Size", "Type", "Bind", "Section")
    {
      // The section column shows the section's name when the index lies inside the section list,
      // otherwise the number itself.
      foreach (var symbol in elf.Symbols)
        this.listView.Items.Add(new ListViewItem(new[] { symbol.Name, $"0x{symbol.Value:X}", symbol.Size.ToString(), symbol.Type.ToString(), symbol.Bind.ToString(), symbol.SectionIndex < elf.Sections.Count ? elf.Sections[symbol.SectionIndex].Name : symbol.SectionIndex.ToString() }));
    }

    protected override bool getData(int index, out ulong address, out byte[] data)
    {
      var symbol = this.elf.Symbols[index];
      address = symbol.Value;
      // The bytes are read through the section holding the symbol's address and size; false when
      // no section holds them.
      return this.elf.Sections.getData(this.elf.Reader, symbol.Value, symbol.Size, out data);
    }
  }

  /// <summary>
  /// The symbols of a linker MAP file.
  /// </summary>
  internal sealed class MapSymbolsPage : TabPage
  {
    public MapSymbolsPage(MAPFile map) : base("Symbols")
    {
      this.ImageIndex = 1;
      this.ToolTipText = Properties.Resources.strTTMAPSymbols;
      // Unlike the ELF pages, this list has no hex view and no selection handler.
      var listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
      listView.Columns.Add("Name", 200);
      listView.Columns.Add("Address", 100);
      foreach (var symbol in map.Symbols)
        listView.Items.Add(new ListViewItem(new[] { symbol.Name, $"0x{symbol.Address:X}" }));
      this.Controls.Add(listView);
    }
  }
}
