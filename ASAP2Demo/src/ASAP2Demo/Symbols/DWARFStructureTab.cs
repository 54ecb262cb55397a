/*
 * A WinForms tab page that shows the DWARF entries of an ELF file as a tree on the left and the
 * selected entry's attributes as link text on the right. When the control is created, the root
 * entries of every compilation unit are gathered and sorted. The tree then fills itself on demand
 * through its events for children, captions and icons, and selection changes. Selecting an entry
 * rewrites the label and turns some attribute lines into links, and clicking a link launches the
 * configured editor or the shell. ExpandToEntry lets callers reveal an entry by expanding its
 * ancestors from the top down.
 */
using AppBase;
using bravelia.Symbols.ELF;
using bravelia.Symbols.ELF.DWARF;
using bravelia.VaMEditor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ASAP2Demo.Symbols
{
  internal sealed class DWARFStructureTab : TabPage
  {
    #region Fields
    private readonly ELFFile file;
    /// <summary>
    /// Top-level entries of all compilation units, filled in OnCreateControl and handed to the tree
    /// as its root level.
    /// </summary>
    private readonly List<AbbrevEntry> roots = new List<AbbrevEntry>();
    #endregion

    #region Constructors
    /// <summary>
    /// Only stores the file; the roots are collected later, in OnCreateControl.
    /// </summary>
    public DWARFStructureTab(ELFFile file)
      : base("DWARF codemap structure")
    {
      this.file = file;

      InitializeComponent();

      mniCopyText.Image = AppBase.Properties.Resources.Copy;

      ImageIndex = 3;

      ToolTipText = Properties.Resources.strTTDwarfMsg;
    }
    #endregion

    #region Methods

    protected override void OnCreateControl()
    {
      base.OnCreateControl();

      fastTree.SelectionColor = ControlPaint.Light(ControlPaint.LightLight(SystemColors.Highlight));

      foreach (var cu in file.Dwarf.CompilationUnits)
      {
        roots.AddRange(cu.RootEntries);
      }
      // Roots are ordered by Name alone, while children use Compare, which substitutes the
      // upper-cased tag for an empty name.
      roots.Sort(delegate(AbbrevEntry lhs, AbbrevEntry rhs)
        {
          return lhs.Name.CompareTo(rhs.Name);
        }
      );

      fastTree.Build(string.Empty);
      // Guards the empty case, where there is no first root to select.
      if (roots.Count > 0)
        fastTree.SelectNode(roots[0], true);

      // Subscribed here rather than in the designer code, so each call of this method adds the
      // handler once more.
      lnkInfo.LinkClicked += OnLinkClicked;
    }

    /// <summary>
    /// The link tag is a (path, line) tuple built in OnNodeSelectedStateChanged; a line of -1 marks
    /// a directory or a whole file.
    /// </summary>
    private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      string editor = Properties.Settings.Default.UserTextEditor;

      var info = (Tuple<string, int>)e.Link.Tag;

      if (info.Item2 < 0)
      {
        // A path that is not an existing file, such as the compile directory, is passed quoted on
        // its own so the shell opens it; existing files go to the editor.
        if (!File.Exists(info.Item1))
        {
          Extensions.executeProcess("\"" + info.Item1 + "\"");
          return;
        }

        Extensions.executeProcess(editor, "\"" + info.Item1 + "\"");
        return;
      }

      Extensions.executeProcess(editor, string.Format("-l {0} \"{1}\"", info.Item2, info.Item1));
    }

    /// <summary>
    /// Unnamed entries sort under their upper-cased tag, so an unnamed structure sorts as
    /// STRUCTURE_TYPE. string.CompareTo is culture-sensitive.
    /// </summary>
    private static int Compare(AbbrevEntry lhs, AbbrevEntry rhs)
    {
      string l = string.IsNullOrEmpty(lhs.Name) ? lhs.TAG.ToString().ToUpper() : lhs.Name;
      string r = string.IsNullOrEmpty(rhs.Name) ? rhs.TAG.ToString().ToUpper() : rhs.Name;

      return l.CompareTo(r);
    }

    private void OnNodeChildrenNeeded(object sender, NodeChildrenNeededEventArgs e)
    {
      AbbrevEntry tag = e.Node as AbbrevEntry;

      if (tag != null) // childs are requested
      {
        // Sorting a copy leaves the entry's own Childs order unchanged.
        var childs = new List<AbbrevEntry>(tag.Childs);
        childs.Sort(Compare);
        e.Children = childs;
        return;
      }

      // root are requested
      e.Children = roots;
    }

    private void OnNodeSelectedStateChanged(object sender, NodeSelectedStateChangedEventArgs e)
    {
      AbbrevEntry tag = e.Node as AbbrevEntry;
      if (tag != null)
      {
        StringBuilder sb = new StringBuilder();

        // show attribute Text
        foreach (var attr in tag.Attributes)
        {
          // One line per attribute, in attribute order; the links below are placed against these
          // texts.
          sb.AppendLine(attr.Item2.ToString());
        }
        if (tag.TAG == DW_TAG.Variable)
        {
          sb.AppendLine();
          sb.AppendLine();
        }

        // Redraw is paused while the text and links change, so the label repaints once.
        lnkInfo.setRedrawState(false);
        lnkInfo.Text = sb.ToString();

        // Set from DeclFile, which must come before DeclLine in the attribute list to take effect;
        // a non-numeric DeclFile makes TryParse store 0.
        int lineNo = 1;
        // Declaration-line links are offered only when the configured editor path contains "gvim",
        // in any case.
        bool fileEditor = Properties.Settings.Default.UserTextEditor.ToLower().Contains("gvim");

        foreach (var pair in tag.Attributes)
        {
          object linkTag = null;
          string txt = pair.Item2.Value.ToString();
          int line = -1;
          switch (pair.Item2.AT)
          {
            case DW_AT.DeclFile:
              int.TryParse(txt, out lineNo);
              continue;
            case DW_AT.DeclLine:
              if (!fileEditor)
                continue;

              // show link to file content
              var fileCU = tag.getParent<AbbrevEntryCU>();
              if (fileCU == null || !int.TryParse(txt, out line) || !File.Exists(fileCU.Name))
                continue;
              txt = string.Format("Show file @ line {0}", line);
              linkTag = new Tuple<string, int>(fileCU.Name, line);
              break;
            case DW_AT.CompDir:
              if (!Directory.Exists(txt))
                continue;
              linkTag = new Tuple<string, int>(txt, -1);
              break;
            case DW_AT.Name:
              // A Name attribute becomes a link only on a compile-unit entry whose name is an
              // existing file.
              if (!(tag is AbbrevEntryCU) || !File.Exists(txt))
                continue;
              linkTag = new Tuple<string, int>(txt, -1);
              break;
            default:
              continue;
          }

          if(line < 0 || lineNo == 1)
            lnkInfo.setLink(txt, linkTag, StringComparison.InvariantCulture);
        }
        lnkInfo.setRedrawState(true);
        return;
      }

      lnkInfo.ResetText();
    }

    private void OnNodeContentNeeded(object sender, ContentNodeEventArgs e)
    {
      AbbrevEntry entry = e.Node as AbbrevEntry;
      if (entry == null)
        return;

      // A compile unit without a name is captioned by its CompDir value instead.
      string active = entry.Name;
      bravelia.Symbols.ELF.DWARF.Attribute attr;
      if ((entry.TAG == DW_TAG.CompileUnit) && string.IsNullOrEmpty(active))
      {
        attr = entry.getAttribute(DW_AT.CompDir);
        if (attr != null)
        {
          active = attr.Value as string;
        }
      }

      string tag = entry.TAG.ToString().ToUpper();
      // Example: a variable named speed becomes "speed@VARIABLE"; an unnamed entry shows only its
      // tag.
      string txt = string.IsNullOrEmpty(active) ? tag : active + "@" + tag;
      // Each node gets one icon chosen by tag, with Default for tags not listed.
      Image[] content = new Image[1];
      switch (entry.TAG)
      {
        case DW_TAG.Class_type:
          content[0] = Properties.Resources.Class;
          break;
        case DW_TAG.Structure_type:
          content[0] = Properties.Resources.Structure;
          break;
        case DW_TAG.Member:
        case DW_TAG.Enumerator:
          content[0] = Properties.Resources.Variable;
          break;
        case DW_TAG.CompileUnit:
          content[0] = Properties.Resources.File;
          break;
        case DW_TAG.Typedef:
          content[0] = Properties.Resources.TypeDef;
          break;
        case DW_TAG.Variable:
          content[0] = Properties.Resources.Object;
          break;
        case DW_TAG.Base_type:
          content[0] = Properties.Resources.BaseType;
          break;
        case DW_TAG.Array_type:
          content[0] = Properties.Resources.CompuVTAB;
          break;
        case DW_TAG.Subroutine_type:
        case DW_TAG.Subprogram:
          content[0] = Properties.Resources.Procedure;
          break;
        case DW_TAG.EnumerationType:
          content[0] = Properties.Resources.Verbal;
          break;
        case DW_TAG.FormalParameter:
          content[0] = Properties.Resources.Parameter;
          break;
        case DW_TAG.Constant:
          content[0] = Properties.Resources.Constant;
          break;
        case DW_TAG.LexicalBlock:
          content[0] = Properties.Resources.Scope;
          break;
        case DW_TAG.Pointer_type:
          content[0] = Properties.Resources.Pointer;
          break;
        case DW_TAG.Union_type:
          content[0] = Properties.Resources.Union;
          break;
        default:
          content[0] = Properties.Resources.Default;
          break;
      }

      // Tooltip texts are built only for compile units, members and variables; other tags get
      // none.
      string info = null;
      string tooltip = null;
      switch (entry.TAG)
      {
        case DW_TAG.CompileUnit:
          var cu = (AbbrevEntryCU)entry;
          // Path.GetFileName throws ArgumentException on invalid path characters, in which case
          // the full text is shown.
          try { tooltip = Path.GetFileName(active); }
          catch (ArgumentException)
          {
            tooltip = active;
          }

          info = string.Format("Version {0}, {1}\r\n\r\n{2}",
            cu.UH.Version, EnumDescConverter.GetDescription(cu.Language),
            cu.Producer);
          break;
        case DW_TAG.Member:
          tooltip = entry.Name;
          info = "Bitoffset " + ((AbbrevEntryMember)entry).BitOffset.ToString();
          break;
        case DW_TAG.Variable:
          var v = (AbbrevEntryVariable)entry;
          tooltip = entry.TAG.ToString().ToUpper() + ": " + entry.Name;
          var sb = new StringBuilder();
          // ulong.MaxValue marks a variable without a location, so the Location part is left out.
          if (v.Location != ulong.MaxValue)
          {
            sb.Append(string.Format("Location: 0x{0:X}, ", v.Location));
          }
          sb.Append("Type: " + file.Dwarf.getTypeStr(v));
          sb.Append(Environment.NewLine + (v.IsExternal ? "External variable" : "Local variable"));
          info = sb.ToString();
          break;
      }

      ToolTipInfo toolTip = null;
      // A tooltip exists only when there is info text and the ViewToolTips setting is on.
      if (!string.IsNullOrEmpty(info) && bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips)
      {
        toolTip = new ToolTipInfo(info, tooltip, ToolTipIcon.Info);
      }
      e.Result = new NodeContent(txt, content, toolTip, null);
    }

    private void OnCopyText(object sender, EventArgs e)
    {
      // Copies the plain label text, without link data.
      SafeClipboard.SetText(lnkInfo.Text);
    }

    /// <summary>
    /// Walks up through Parent until it is no longer an AbbrevEntry. It then expands from the
    /// outermost ancestor inward, so each node is present before its child is expanded, and finally
    /// selects the entry itself.
    /// </summary>
    internal void ExpandToEntry(AbbrevEntry entry)
    {
      List<AbbrevEntry> childs = new List<AbbrevEntry>();
      AbbrevEntry tag = entry;
      while (tag != null)
      {
        childs.Add(tag);
        tag = tag.Parent as AbbrevEntry;
      }
      for (int i = childs.Count - 1; i >= 0; i--)
        fastTree.ExpandNode(childs[i], false);

      fastTree.SelectNode(entry, true);
      return;
    }

    protected override void Dispose(bool disposing)
    {
      // components owns the context menu created in InitializeComponent.
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the tree and its caption sit in the left panel, and the link label with the
    /// copy context menu sits in the right panel.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.splitter = new System.Windows.Forms.SplitContainer();
      this.lnkInfo = new AppBase.ExLinkLabel();
      this.popup = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.mniCopyText = new System.Windows.Forms.ToolStripMenuItem();
      this.fastTree = new AppBase.FastTree();
      System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
      System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.splitter)).BeginInit();
      this.splitter.Panel1.SuspendLayout();
      this.splitter.Panel2.SuspendLayout();
      this.splitter.SuspendLayout();
      this.popup.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      label1.Dock = System.Windows.Forms.DockStyle.Top;
      label1.Location = new System.Drawing.Point(0, 0);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(211, 23);
      label1.TabIndex = 1;
      label1.Text = "Compile Units";
      label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // label2
      // 
      label2.Dock = System.Windows.Forms.DockStyle.Top;
      label2.Location = new System.Drawing.Point(0, 0);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(199, 23);
      label2.TabIndex = 2;
      label2.Text = "DWARF information";
      label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // splitter
      // 
      this.splitter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitter.Location = new System.Drawing.Point(0, 0);
      this.splitter.Name = "splitter";
      // 
      // splitter.Panel1
      // 
      this.splitter.Panel1.Controls.Add(this.fastTree);
      this.splitter.Panel1.Controls.Add(label1);
      // 
      // splitter.Panel2
      // 
      this.splitter.Panel2.Controls.Add(this.lnkInfo);
      this.splitter.Panel2.Controls.Add(label2);
      this.splitter.Size = new System.Drawing.Size(414, 355);
      this.splitter.SplitterDistance = 211;
      this.splitter.TabIndex = 0;
      // 
      // lnkInfo
      // 
      this.lnkInfo.BackColor = System.Drawing.SystemColors.Info;
      this.lnkInfo.ContextMenuStrip = this.popup;
      this.lnkInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lnkInfo.Location = new System.Drawing.Point(0, 23);
      this.lnkInfo.Name = "lnkInfo";
      this.lnkInfo.Padding = new System.Windows.Forms.Padding(10);
      this.lnkInfo.Size = new System.Drawing.Size(199, 332);
      this.lnkInfo.TabIndex = 3;
      // 
      // popup
      // 
      this.popup.ImageScalingSize = new System.Drawing.Size(24, 24);
      this.popup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniCopyText});
      this.popup.Name = "popup";
      this.popup.Size = new System.Drawing.Size(229, 36);
      // 
      // mniCopyText
      // 
      this.mniCopyText.Name = "mniCopyText";
      this.mniCopyText.Size = new System.Drawing.Size(228, 32);
      this.mniCopyText.Text = "Copy text to &clipboard";
      this.mniCopyText.Click += new System.EventHandler(this.OnCopyText);
      // 
      // fastTree
      // 
      this.fastTree.ShowToolTips = false;
      this.fastTree.EnableOnDemandToolTip = true;
      this.fastTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.fastTree.Location = new System.Drawing.Point(100, 23);
      this.fastTree.Name = "fastTree";
      this.fastTree.Size = new System.Drawing.Size(111, 332);
      this.fastTree.TabIndex = 2;
      this.fastTree.NodeChildrenNeeded += new System.EventHandler<AppBase.NodeChildrenNeededEventArgs>(this.OnNodeChildrenNeeded);
      this.fastTree.NodeContentNeeded += new System.EventHandler<AppBase.ContentNodeEventArgs>(this.OnNodeContentNeeded);
      this.fastTree.NodeSelectedStateChanged += new System.EventHandler<AppBase.NodeSelectedStateChangedEventArgs>(this.OnNodeSelectedStateChanged);
      // 
      // DWARFStructureTab
      // 
      this.Controls.Add(this.splitter);
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "DWARFStructureTab";
      this.Size = new System.Drawing.Size(414, 355);
      this.splitter.Panel1.ResumeLayout(false);
      this.splitter.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitter)).EndInit();
      this.splitter.ResumeLayout(false);
      this.popup.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    #region Fields

    private IContainer components;
    private SplitContainer splitter;
    private ExLinkLabel lnkInfo;
    private ContextMenuStrip popup;
    private ToolStripMenuItem mniCopyText;
    private FastTree fastTree;

    #endregion
  }
}
