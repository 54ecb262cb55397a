/*
 * Shows an ELF file's DWARF symbols as a filterable tree, with a hex view of the selected symbol's
 * bytes. OnCreateControl wraps each top-level symbol in a Symbol node, sorts the nodes by name and
 * copies them into the filtered list that the tree root reads. Filtering rebuilds that list from
 * the full one. Children are built lazily when the tree asks for them, each carrying a byte
 * offset. The context menu hands the selected node to the owning SymbolViewerForm, or jumps to its
 * type in the structure tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using bravelia.Helpers;
using bravelia.Symbols.ELF;
using bravelia.Symbols.ELF.DWARF;
using AppBase;
using bravelia.VaMEditor.Properties;
using bravelia.VaMEditor.Controls;

namespace ASAP2Demo.Symbols
{
  internal sealed class DWARFSymbolsTab : TabPage
  {
    /// <summary>
    /// Tree node over a DWARF value; an array entry node shares its array's symbolValue and is
    /// marked by a non-null indexName.
    /// </summary>
    private sealed class Symbol
    {
      private readonly Symbol parent;
      internal readonly string indexName;
      internal readonly DWARFInfo.SymbolValue symbolValue;
      /// <summary>
      /// Added to symbolValue.Address. It is zero at top level, grows by EntrySize per array entry,
      /// and members inherit it unchanged.
      /// </summary>
      private readonly ulong offset;
      private IList<Symbol> children;
      internal Symbol(DWARFInfo.SymbolValue value, Symbol parent = null, ulong offset = 0, string indexName = null)
      {
        this.symbolValue = value;
        this.parent = parent;
        this.offset = offset;
        this.indexName = indexName;
      }
      private static readonly Image[] ObjectIcons = new Image[] { Properties.Resources.Object };
      private static readonly Image[] ObjectArrayIcons = new Image[] { Properties.Resources.Object, Properties.Resources.Index };
      private static readonly Image[] VariableIcons = new Image[] { Properties.Resources.Variable };
      private static readonly Image[] VariableArrayIcons = new Image[] { Properties.Resources.Variable, Properties.Resources.Index };
      private static readonly Image[] EntryIcons = new Image[] { Properties.Resources.Entry };
      internal ulong GetAddress() => this.symbolValue.Address + this.offset;
      /// <summary>
      /// Checked in order: an entry lists the shared value's members at its own offset, an array
      /// lists one entry per index string, and anything else lists its members. For an array at
      /// offset 0x10 with EntrySize 4 and three indexes, the entries sit at 0x10, 0x14 and 0x18.
      /// The list is cached on the first call, so the value must already be expanded by then.
      /// </summary>
      internal IList<Symbol> GetChildren()
      {
        if (this.children == null)
        {
          this.children = new List<Symbol>();
          if (this.indexName != null)
          {
            if (this.symbolValue.Childs != null)
            {
              var childs = this.symbolValue.Childs; var count = childs.Count; for (var i = 0; i < count; i++) { var child = childs[i];
                this.children.Add(new Symbol(child, this, this.offset));
              }
            }
          }
          else if (this.symbolValue.ArrayDim != null)
          {
            var indexes = this.symbolValue.buildArrayIndexes();
            var entryOffset = this.offset;
            var index = 0; var count = indexes.Count; while (index < count)
            {
              this.children.Add(new Symbol(this.symbolValue, this, entryOffset, indexes[index]));
              index++; entryOffset += this.symbolValue.EntrySize; 
            }
          }
          else if (this.symbolValue.Childs != null)
          {
            var childs = this.symbolValue.Childs; var count = childs.Count; for (var i = 0; i < count; i++) { var child = childs[i];
              this.children.Add(new Symbol(child, this, this.offset));
            }
          }
        }
        return this.children;
      }
      /// <summary>
      /// Top-level nodes get the object icon and nested ones the variable icon; arrays add the
      /// index icon, and entries get only the entry icon.
      /// </summary>
      internal Image[] GetIcons()
      {
        if (this.parent != null)
        {
          if (this.indexName == null)
          {
            return this.symbolValue.ArrayDim == null ? VariableIcons : VariableArrayIcons;
          }
          return EntryIcons;
        }
        return this.symbolValue.ArrayDim == null ? ObjectIcons : ObjectArrayIcons;
      }
      /// <summary>
      /// Prepends each ancestor's name and a dot. An entry already carries its array's name plus
      /// index text, so a step landing on an entry skips that entry's parent. For member x under an
      /// entry of top-level array s, this yields s, the index text, then .x.
      /// </summary>
      public string GetFullName()
      {
        var sb = new StringBuilder();
        sb.Append(this.symbolValue.Name);
        if (this.indexName != null)
        {
          sb.Append(this.indexName);
        }
        for (var current = (this.indexName == null ? this.parent : this.parent?.parent); current != null; current = (current.indexName == null ? current.parent : current.parent?.parent))
        {
          sb.Insert(0, '.'); if (current.indexName != null) { sb.Insert(0, current.indexName); } sb.Insert(0, current.symbolValue.Name);
        }
        return sb.ToString();
      }
      /// <summary>
      /// Size is in bits; an entry's EntrySize is in bytes, so it is scaled by 8. Whole bytes are
      /// shown in hex: 32 bits gives 0x4 Bytes and 8 bits gives 0x1 Byte. Other sizes show bits and
      /// the bit offset.
      /// </summary>
      public override string ToString()
      {
        var sb = new StringBuilder();
        if (this.indexName == null)
        {
          sb.Append(this.symbolValue.ToString());
        }
        else
        {
          sb.Append(this.symbolValue.Name); sb.Append(this.indexName);
        }
        var bits = (this.indexName == null ? this.symbolValue.Size : this.symbolValue.EntrySize * 8);
        if ((bits % 8) == 0L)
        {
          sb.Append(string.Format("; Addr: 0x{0:X} Size: 0x{1:X} Byte{2}",this.GetAddress(), bits/8,(bits/8>1 ? "s":string.Empty)));
        }
        else
        {
          sb.Append(string.Format("; Addr: 0x{0:X} Size: {1:X} bit{2} Offset: {3}",this.GetAddress(), bits, bits>1 ? "s":string.Empty, this.symbolValue.BitOffset));
        }
        return sb.ToString();
      }
    }
    private readonly bravelia.Symbols.ELF.ELFFile elfFile;
    /// <summary>
    /// All top-level nodes, sorted once by name. Filtering reads this list but never changes it.
    /// </summary>
    private readonly List<Symbol> allSymbols = new List<Symbol>();
    private readonly List<Symbol> filteredSymbols = new List<Symbol>();
    /// <summary>
    /// Set after OnCreateControl fills the lists, so earlier filter events are ignored.
    /// </summary>
    private bool initialized;
    #region components
    private IContainer components = null;
    #endregion

    #region treeContextMenu
    private ContextMenuStrip treeContextMenu;
    #endregion

    #region showStructureTypeToolStripMenuItem
    private ToolStripMenuItem showStructureTypeToolStripMenuItem;
    #endregion

    #region contextTree
    private FastTree contextTree;
    #endregion

    #region addAsToolStripMenuItem
    private ToolStripMenuItem addAsToolStripMenuItem;
    #endregion

    #region measurementToolStripMenuItem
    private ToolStripMenuItem measurementToolStripMenuItem;
    #endregion

    #region parameterToolStripMenuItem
    private ToolStripMenuItem parameterToolStripMenuItem;
    #endregion

    #region tableLayoutPanel
    private TableLayoutPanel tableLayoutPanel;
    #endregion

    #region hexTextBox
    private ExRichTextbox hexTextBox;
    #endregion

    #region toolTip
    private ToolTip toolTip;
    #endregion

    #region filterCtrl
    private FilterCtrl filterCtrl;
    #endregion


    public DWARFSymbolsTab(bravelia.Symbols.ELF.ELFFile elf) : base(ASAP2Demo.Properties.Strings.cj)
    {
      this.elfFile = elf;
      this.InitializeComponent();
      this.showStructureTypeToolStripMenuItem.Image = AppBase.Properties.Resources.Copy;
      this.ImageIndex = 4;
      this.ToolTipText = Properties.Resources.strTTDwarfMsg;
      this.toolTip.SetToolTip(this.filterCtrl.getControl(FilterCtrl.Part.Case), bravelia.VaMEditor.Properties.Resources.strTTCaseSensitive);
      this.toolTip.SetToolTip(this.filterCtrl.getControl(FilterCtrl.Part.Contains), bravelia.VaMEditor.Properties.Resources.strTTContainsOnly);
      this.showStructureTypeToolStripMenuItem.Image = Properties.Resources.GotoShortcut;
      this.addAsToolStripMenuItem.Image = AppBase.Properties.Resources.New;
      this.measurementToolStripMenuItem.Image = bravelia.VaMEditor.Properties.Resources.Measurement;
      this.parameterToolStripMenuItem.Image = bravelia.VaMEditor.Properties.Resources.CharValue;
      this.hexTextBox.Font = AppBase.Extensions.getMonospcedFont(8);
    }
    /// <summary>
    /// Selects the first symbol, if any. CompareTo is culture-aware, so the order may differ from
    /// ordinal order.
    /// </summary>
    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      this.contextTree.SelectionColor = ControlPaint.Light(ControlPaint.LightLight(SystemColors.Highlight));
      var symbols=this.elfFile.Dwarf.Symbols; foreach (var value in symbols.Values) { this.allSymbols.Add(new Symbol(value));
      }
      this.allSymbols.Sort((a, b) => a.symbolValue.Name.CompareTo(b.symbolValue.Name));
      this.filteredSymbols.AddRange(this.allSymbols);
      this.UpdateTree();
      if (this.filteredSymbols.Count > 0)
      {
        this.contextTree.SelectNode(this.filteredSymbols[0], true);
      }
      this.initialized = true;
    }
    #region Events
    /// <summary>
    /// A non-Symbol node is the root and gets the filtered list. Expansion must precede
    /// GetChildren, since its first result is cached.
    /// </summary>
    private void OnNodeChildrenNeeded(object sender, NodeChildrenNeededEventArgs e)
    {
      var symbol = e.Node as Symbol;
      if (symbol != null)
      {
        if (!symbol.symbolValue.IsExpanded)
        {
          this.elfFile.Dwarf.expandSymbol(symbol.symbolValue);
        }
        e.Children = symbol.GetChildren();
        return;
      }
      e.Children = this.filteredSymbols;
    }
    /// <summary>
    /// The byte count is the bit size divided by 8 and truncated: a 12-bit field reads 1 byte,
    /// while a 3-bit field reads none. A failed read or a non-Symbol node clears the view.
    /// </summary>
    private void OnNodeSelectedStateChanged(object sender, NodeSelectedStateChangedEventArgs ev)
    {
      var symbol = ev.Node as Symbol;
      if (symbol != null)
      {
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          var address = symbol.GetAddress();
          byte[] data;
          if (!this.elfFile.Sections.getData(this.elfFile.Reader, address, (symbol.indexName == null ? symbol.symbolValue.Size : symbol.symbolValue.EntrySize * 8) / 8, out data))
          {
            this.hexTextBox.ResetText();
            return;
          }
          this.hexTextBox.setHexData(address, data, 16); return;
        }
        finally { Cursor.Current = Cursors.Default; }
      }
      this.hexTextBox.ResetText();
    }
    private void OnNodeContentNeeded(object sender, ContentNodeEventArgs e)
    {
      var args = e as ContentNodeEventArgs;
      var symbol = e.Node as Symbol;
      args.Result = symbol != null ? new NodeContent(symbol.ToString(), symbol.GetIcons()) : null;
    }
    /// <summary>
    /// Switches the parent TabControl to the sibling DWARFStructureTab and expands it to the
    /// selected symbol's type entry.
    /// </summary>
    private void OnShowStructureTypeClick(object sender, EventArgs e)
    {
      var structureTab = this.Parent.getChild<DWARFStructureTab>();
      (this.Parent as TabControl).SelectedTab = structureTab; structureTab.ExpandToEntry((AbbrevEntry)((Symbol)this.contextTree.SelectedNode).symbolValue.VarBase);
    }
    /// <summary>
    /// Prevents the menu handlers from running without a selected node.
    /// </summary>
    private void OnTreeContextMenuOpening(object sender, CancelEventArgs e)
    {
      e.Cancel = this.contextTree.SelectedNode == null;
    }
    /// <summary>
    /// Returns null for entries and non-arrays, and one int per ArrayDim element otherwise.
    /// </summary>
    private static int[] GetArrayDimensions(Symbol symbol)
    {
      if (symbol.indexName != null || symbol.symbolValue.ArrayDim == null)
      {
        return null;
      }
      var dimensions = new int[symbol.symbolValue.ArrayDim.Length]; for (var i = 0; i != dimensions.Length; i++)
      {
        dimensions[i] = (int)symbol.symbolValue.ArrayDim[i];
      }
      return dimensions;
    }
    /// <summary>
    /// Both submenu items share this handler: the measurement item calls AddMeasurement, and any
    /// other sender calls AddCharacteristic. The uint cast passes only the low 32 bits of the
    /// address.
    /// </summary>
    private void OnAddClick(object sender, EventArgs e)
    {
      if (!(this.contextTree.SelectedNode is Symbol symbol))
      {
        return;
      }
      var name = symbol.GetFullName();
      var address = (uint)symbol.GetAddress();
      var dataType = symbol.symbolValue.tryGetDataType();
      var bitMask = symbol.symbolValue.tryGetBitMask(); 
      if (sender == this.measurementToolStripMenuItem)
      {
        this.getParent<SymbolViewerForm>().AddMeasurement(name, address, dataType, bitMask, GetArrayDimensions(symbol));
      }
      else
      {
        this.getParent<SymbolViewerForm>().AddCharacteristic(name, address, dataType, bitMask, GetArrayDimensions(symbol));
      }
    }
    /// <summary>
    /// Matches by prefix, or by substring when contains-only is set. A case-insensitive substring
    /// search lowercases both sides, while a prefix search passes the comparison to StartsWith. An
    /// empty filter matches everything. Example: with case sensitivity off, Eng matches engineSpeed
    /// by prefix.
    /// </summary>
    private void OnFilterChanged(object sender, HandledEventArgs ev)
    {
      if (!this.initialized || !Visible)
      {
        return;
      }
      ev.Handled = true;
      this.filteredSymbols.Clear();
      var stringComparison = ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
      var compareLowered = ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly && stringComparison == StringComparison.OrdinalIgnoreCase;
      var filter = compareLowered ? filterCtrl.Filtertext.ToLower() : filterCtrl.Filtertext;
      foreach (var symbol in this.allSymbols)
      {
        var name = compareLowered ? symbol.symbolValue.Name.ToLower() : symbol.symbolValue.Name;
        if (ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly ? name.Contains(filter) : name.StartsWith(filter, stringComparison))
        {
          this.filteredSymbols.Add(symbol);
        }
      }
      this.UpdateTree();
    }
    #endregion
    /// <summary>
    /// Shows a count such as 12 of 340, then rebuilds the tree, which refills its root through
    /// OnNodeChildrenNeeded.
    /// </summary>
    private void UpdateTree()
    {
      this.filterCtrl.setInfo(string.Format("{0} of {1}", this.filteredSymbols.Count, this.allSymbols.Count));
      this.contextTree.Build(string.Empty);
    }
    #region Dispose
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponent
    /// <summary>
    /// The upper split panel stacks the filter above the tree, and the lower one holds the
    /// read-only hex box, which keeps its size on resize.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      var splitContainer = new SplitContainer();
      this.tableLayoutPanel = new TableLayoutPanel();
      this.contextTree = new FastTree();
      this.treeContextMenu = new ContextMenuStrip(components);
      this.addAsToolStripMenuItem = new ToolStripMenuItem();
      this.measurementToolStripMenuItem = new ToolStripMenuItem();
      this.parameterToolStripMenuItem = new ToolStripMenuItem();
      this.showStructureTypeToolStripMenuItem = new ToolStripMenuItem();
      var separator = new ToolStripSeparator();
      this.filterCtrl = new FilterCtrl();
      this.hexTextBox = new ExRichTextbox();
      this.toolTip = new ToolTip(components);
      ((ISupportInitialize)splitContainer).BeginInit();
      splitContainer.Panel1.SuspendLayout();
      splitContainer.Panel2.SuspendLayout();
      splitContainer.SuspendLayout();
      this.tableLayoutPanel.SuspendLayout();
      this.treeContextMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      splitContainer.Dock = DockStyle.Fill;
      splitContainer.FixedPanel = FixedPanel.Panel2;
      splitContainer.Location = new Point(0, 0);
      splitContainer.Name = "splitContainer1";
      splitContainer.Orientation = Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      splitContainer.Panel1.Controls.Add(this.tableLayoutPanel);
      // 
      // splitContainer1.Panel2
      // 
      splitContainer.Panel2.Controls.Add(this.hexTextBox);
      splitContainer.Size = new Size(414, 355);
      splitContainer.SplitterDistance = 313;
      splitContainer.TabIndex = 3;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel.AutoSize = true;
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
      this.tableLayoutPanel.Controls.Add(this.contextTree, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.filterCtrl, 0, 0);
      this.tableLayoutPanel.Dock = DockStyle.Fill;
      this.tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
      this.tableLayoutPanel.Location = new Point(0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel1";
      this.tableLayoutPanel.RowCount = 2;
      this.tableLayoutPanel.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
      this.tableLayoutPanel.Size = new Size(414, 313);
      this.tableLayoutPanel.TabIndex = 0;
      // 
      // contextTree
      // 
      this.contextTree.BackColor = SystemColors.Window;
      this.contextTree.ContextMenuStrip = this.treeContextMenu;
      this.contextTree.Dock = DockStyle.Fill;
      this.contextTree.EnableOnDemandToolTip = true;
      this.contextTree.Location = new Point(3, 39);
      this.contextTree.Name = "contextTree";
      this.contextTree.ShowToolTips = false;
      this.contextTree.Size = new Size(408, 271);
      this.contextTree.TabIndex = 1;
      this.contextTree.NodeContentNeeded += this.OnNodeContentNeeded;
      this.contextTree.NodeSelectedStateChanged += this.OnNodeSelectedStateChanged;
      this.contextTree.NodeChildrenNeeded += this.OnNodeChildrenNeeded;

      // 
      // treeContextMenu
      // 
      this.treeContextMenu.Items.AddRange(new ToolStripItem[]{this.addAsToolStripMenuItem, separator,this.showStructureTypeToolStripMenuItem});
      this.treeContextMenu.Name = "treeContextMenu";
      this.treeContextMenu.Size = new Size(207, 54);
      this.treeContextMenu.Opening += this.OnTreeContextMenuOpening;
      // 
      // measurementToolStripMenuItem
      // 
      this.addAsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]{this.measurementToolStripMenuItem,this.parameterToolStripMenuItem});
      this.addAsToolStripMenuItem.Name = "measurementToolStripMenuItem";
      this.addAsToolStripMenuItem.Size = new Size(206, 22);
      this.addAsToolStripMenuItem.Text = "Hinzufgen als...";
      // 
      // measurementToolStripMenuItem1
      // 
      this.measurementToolStripMenuItem.Name = "measurementToolStripMenuItem1";
      this.measurementToolStripMenuItem.Size = new Size(156, 22);
      this.measurementToolStripMenuItem.Text = "Measurement";
      this.measurementToolStripMenuItem.Click += this.OnAddClick;
      // 
      // parameterToolStripMenuItem
      // 
      this.parameterToolStripMenuItem.Name = "parameterToolStripMenuItem";
      this.parameterToolStripMenuItem.Size = new Size(156, 22);
      this.parameterToolStripMenuItem.Text = "Parameter";
      this.parameterToolStripMenuItem.Click += this.OnAddClick;
      // 
      // toolStripSeparator1
      // 
      separator.Name = "toolStripSeparator1";
      separator.Size = new Size(203, 6);
      // 
      // showStructureTypeToolStripMenuItem
      // 
      this.showStructureTypeToolStripMenuItem.Name = "showStructureTypeToolStripMenuItem";
      this.showStructureTypeToolStripMenuItem.Size = new Size(206, 22);
      this.showStructureTypeToolStripMenuItem.Text = ASAP2Demo.Properties.Strings.bw;
      this.showStructureTypeToolStripMenuItem.Click += this.OnShowStructureTypeClick;
      // 
      // filterCtrl1
      // 
      this.filterCtrl.AutoSize = true;
      this.filterCtrl.Dock = DockStyle.Top;
      this.filterCtrl.Location = new Point(3, 3);
      this.filterCtrl.Name = "filterCtrl1";
      this.filterCtrl.Size = new Size(408, 30);
      this.filterCtrl.TabIndex = 1;
      this.filterCtrl.FilterChanged += this.OnFilterChanged;
      // 
      // richTextBox1
      // 
      this.hexTextBox.BackColor = SystemColors.Info;
      this.hexTextBox.Dock = DockStyle.Fill;
      this.hexTextBox.ForeColor = SystemColors.WindowText;
      this.hexTextBox.Location = new Point(0, 0);
      this.hexTextBox.Name = "richTextBox1";
      this.hexTextBox.ReadOnly = true;
      this.hexTextBox.Size = new Size(414, 38);
      this.hexTextBox.TabIndex = 0;
      this.hexTextBox.Text = string.Empty;
      this.hexTextBox.WordWrap = false;
      // 
      // DWSyms
      // 
      this.Controls.Add(splitContainer);
      this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.Name = "DWSyms";
      this.Size = new Size(414, 355);
      splitContainer.Panel1.ResumeLayout(false);
      splitContainer.Panel1.PerformLayout();
      splitContainer.Panel2.ResumeLayout(false);
      ((ISupportInitialize)splitContainer).EndInit();
      splitContainer.ResumeLayout(false);
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.treeContextMenu.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
