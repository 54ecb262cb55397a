/*
 * Shows the value tables of a DBCFile in a list box and the value-to-name entries of the single
 * selected table in a two-column list view. Context menus, the Enter and Delete keys and
 * double-clicks add, rename and delete tables and add, edit and delete entries. Every change is
 * written straight into the DBCFile's ValueTables dictionary or a table's Enum dictionary, and
 * _Modified records that one was made. After most edits the entry view is rebuilt by reselecting
 * the table, which runs the selection handler. RenameTableDialog checks a new table name and
 * assigns it when OK is clicked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using AppBase;
using bravelia.DBC;
using ASAP2Demo;

sealed class ValueTableDialog : DialogForm
{
   #region Fields

   /// <summary>
   /// _Loaded stays false until OnLoad, so layout and selection handlers do nothing while the
   /// constructor fills the list box; _Modified is set by every edit path and read through
   /// HasChanges.
   /// </summary>
   bool _Modified = false, _Loaded = false;
   /// <summary>
   /// The file whose ValueTables dictionary, keyed by table name, is edited in place.
   /// </summary>
   readonly DBCFile _DBC;
   System.ComponentModel.IContainer _Components;

   #endregion

   internal ValueTableDialog(DBCFile dbc) : base(ButtonsType.Close)
   {
      // Set the application icon.
      _DBC = dbc;
      InitializeComponent();
      Icon = Icon.FromHandle(ASAP2Demo.Properties.Resources.CompuVTAB.GetHicon());
      HeaderImage = ASAP2Demo.Properties.Resources.CompuVTAB;

      // Set the item images.

      _cmNew.Image = _cmNew1.Image = AppBase.Properties.Resources.New;
      _cmRename.Image = AppBase.Properties.Resources.Rename;
      _cmDelete1.Image = _cmDelete.Image = AppBase.Properties.Resources.DeleteHS;
      _cmEdit.Image = AppBase.Properties.Resources.Edit;
      // The list box is sorted, so the display order follows its own sorting rather than the
      // dictionary's order.
      _lbVTabs.BeginUpdate();
      foreach (DBCFile.ValueTable vTab in dbc.ValueTables.Values)
         _lbVTabs.Items.Add(vTab);
      _lbVTabs.EndUpdate();
   }

   internal bool HasChanges() { return _Modified; }

   protected override void OnLoad(EventArgs e)
   {
      base.OnLoad(e);
      _Loaded = true;
      // Selecting the first table runs _lbVTabs_SelectedIndexChanged, which fills the entry view;
      // this works only because _Loaded is already true.
      if (_lbVTabs.Items.Count > 0)
         _lbVTabs.SelectedIndex = 0;
   }

   protected override void OnSizeChanged(EventArgs e)
   {
      base.OnSizeChanged(e);
      if (!_Loaded)
         return;
      _lvEntries.BeginUpdate();
      if (_lvEntries.Items.Count > 0)
      {
         // Width -1 autosizes the first column to its content, and Math.Max keeps any wider
         // earlier width: an old width of 60 and a fitted width of 45 stay at 60. With a 280-wide
         // client area, the second column then gets 220.
         int width = _lvEntries.Columns[0].Width;
         _lvEntries.Columns[0].Width = -1;
         _lvEntries.Columns[0].Width = Math.Max(width, _lvEntries.Columns[0].Width);
         _lvEntries.Columns[1].Width = _lvEntries.ClientRectangle.Width - _lvEntries.Columns[0].Width;
      }
      _lvEntries.EndUpdate();
   }

   protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
   {
      // Enter edits the entry only when exactly one is selected; Delete acts on whichever list has
      // focus, and its handlers still ask for confirmation.
      switch (keyData)
      {
         case Keys.Enter:
            if (_lvEntries.Focused && _lvEntries.SelectedIndices.Count == 1)
            {
               _mmEdit_Click(_cmEdit, EventArgs.Empty);
               return true;
            }
            break;
         case Keys.Delete:
            if (_lbVTabs.Focused && _lbVTabs.SelectedIndices.Count > 0)
            {
               deleteVTabs(true);
               return true;
            }
            if (_lvEntries.Focused && _lvEntries.SelectedIndices.Count > 0)
            {
               deleteVEntries(true);
               return true;
            }
            break;
      }
      return base.ProcessCmdKey(ref msg, keyData);
   }

   void _lbVTabs_SelectedIndexChanged(object sender, EventArgs e)
   {
      if (!_Loaded)
         return;

      try
      {
         _lvEntries.BeginUpdate();
         _lvEntries.Items.Clear();
         // The view is cleared before this early return, so a multiple table selection leaves the
         // entry list empty.
         if (_lbVTabs.SelectedItem == null || _lbVTabs.SelectedIndices.Count > 1)   // selection changed to multiple items
            return;
         // fill _lvEntries
         foreach (KeyValuePair<long, string> kvp in ((DBCFile.ValueTable)_lbVTabs.SelectedItem).Enum)
         {
            // The key is shown as decimal text in the first column; delete and edit parse it back
            // with Int64.Parse, so that text must stay the exact key.
            ListViewItem lvi = new ListViewItem(new string[] { kvp.Key.ToString(), kvp.Value });
            _lvEntries.Items.Add(lvi);
         }
         if (_lvEntries.Items.Count > 0)
         {
            int width = _lvEntries.Columns[0].Width;
            _lvEntries.Columns[0].Width = -1;
            _lvEntries.Columns[0].Width = Math.Max(width, _lvEntries.Columns[0].Width);
            _lvEntries.Columns[1].Width = _lvEntries.ClientRectangle.Width - _lvEntries.Columns[0].Width;
         }
      }
      finally { _lvEntries.EndUpdate(); }
   }

   void _cmTables_Opening(object sender, System.ComponentModel.CancelEventArgs e)
   {
      _cmDelete.Enabled = _lbVTabs.SelectedIndices.Count > 0;
      _cmRename.Enabled = _lbVTabs.SelectedIndices.Count > 0;
   }

   void _cmEntries_Opening(object sender, System.ComponentModel.CancelEventArgs e)
   {
      // The entry menu is not shown at all when no table is selected.
      e.Cancel = _lbVTabs.SelectedIndices.Count == 0;
      if (!e.Cancel)
      {
         _cmNew1.Enabled = _lbVTabs.SelectedIndices.Count == 1;
         _cmDelete1.Enabled = _lvEntries.SelectedIndices.Count > 0;
         _cmEdit.Enabled = _lvEntries.SelectedIndices.Count == 1;
      }
   }

   #region Events

   private void deleteVTabs(bool ask)
   {
      if (ask && DialogResult.OK != MessageBox.Show(
            this,
            CommonStrings.CSConfirmLose,
            Application.ProductName,
            MessageBoxButtons.OKCancel,
            MessageBoxIcon.Question))
         return;

      _lbVTabs.BeginUpdate();
      int nextSelect = -1;
      // Walking from the last selected index down means removing an item never shifts the indices
      // still to be read.
      for (int i = _lbVTabs.SelectedIndices.Count - 1; i >= 0; --i)
      {
         // Get the deletable item by name and remove it from items list. Then refresh the
         // selected table list.

         if (nextSelect == -1)
            nextSelect = _lbVTabs.SelectedIndices[i];

         // The table is removed from the dictionary by its name and from the list box by
         // reference.
         DBCFile.ValueTable vt = (DBCFile.ValueTable)_lbVTabs.Items[_lbVTabs.SelectedIndices[i]];
         _DBC.ValueTables.Remove(vt.Name);
         _lbVTabs.Items.Remove(vt);
      }
      // nextSelect is the highest selected index minus one. With A B C D E and B and D selected,
      // it becomes 2, which selects E once the list is A C E.
      nextSelect--;

      _lbVTabs.ClearSelected();
      _lbVTabs.EndUpdate();
      if ( nextSelect >= 0 && nextSelect < _lbVTabs.Items.Count )
      {
         _lbVTabs.SelectedIndex = nextSelect;
      }
      else
      {
         if ( _lbVTabs.Items.Count > 0 )
            _lbVTabs.SelectedIndex = 0;
         else
            _lvEntries.Items.Clear();
      }
      _Modified = true;
   }

   private void deleteVEntries(bool ask)
   {
      if (ask && DialogResult.OK != MessageBox.Show(
            this,
            CommonStrings.CSConfirmLose,
            Application.ProductName,
            MessageBoxButtons.OKCancel,
            MessageBoxIcon.Question))
         return;

      DBCFile.ValueTable vt = (DBCFile.ValueTable)_lbVTabs.SelectedItem;
      for (int i = _lvEntries.SelectedItems.Count - 1; i >= 0; --i)
      {
         ListViewItem lvi = _lvEntries.SelectedItems[i];
         // Keys come from the first column's text, so entries whose text does not parse would
         // throw here.
         vt.Enum.Remove(Int64.Parse(lvi.Text));
      }

      _lbVTabs.BeginUpdate();
      // Clearing and reselecting the same table rebuilds the entry view from the updated Enum.
      _lbVTabs.ClearSelected();
      _lbVTabs.SelectedItem = vt;
      _lbVTabs.EndUpdate();
      _Modified = true;
   }

   void _mmDelete_Click(object sender, EventArgs e)
   {
      deleteVTabs(true);
   }

   void _mmDelete1_Click(object sender, EventArgs e)
   {
      deleteVEntries(true);
   }

   void _mmNew_Click(object sender, EventArgs e)
   {
      using (NameEntryForm form = new NameEntryForm(_DBC))
      {
         if (DialogResult.OK != form.ShowDialog(this))
            return;

         DBCFile.ValueTable vt = new DBCFile.ValueTable(form.GetIdentifier());
         // The indexer stores the new table under its name and replaces any table already held
         // under that key.
         _DBC.ValueTables[vt.Name] = vt;
         _lbVTabs.BeginUpdate();
         _lbVTabs.Items.Add(vt);
         _lbVTabs.ClearSelected();
         _lbVTabs.SelectedItem = vt;
         _lbVTabs.EndUpdate();
      }
   }

   void _mmNew1_Click(object sender, EventArgs e)
   {
      int vtIdx = _lbVTabs.SelectedIndices[0];
      DBCFile.ValueTable vt = (DBCFile.ValueTable)_lbVTabs.Items[vtIdx];
      // Int64.MinValue is passed where the edit path passes the existing key.
      using (ValueEntryForm form = new ValueEntryForm(vt, Int64.MinValue))
      {
         if (DialogResult.OK != form.ShowDialog(this))
            return;

         // Assigning through the indexer replaces the name if the key already exists.
         vt.Enum[form.GetValue()] = form.GetName();
         _lbVTabs.BeginUpdate();
         _lbVTabs.ClearSelected();
         _lbVTabs.SelectedIndex = vtIdx;
         _lbVTabs.EndUpdate();
         string n = form.GetValue().ToString();
         // After the rebuild, the row whose text equals the new key is scrolled into view and
         // selected.
         for ( int i = _lvEntries.Items.Count - 1; i >= 0; i-- )
         {
            if ( _lvEntries.Items[i].Text == n )
            {
               _lvEntries.EnsureVisible(i);
               _lvEntries.Items[i].Selected = true;
               break;
            }
         }
         _Modified = true;
      }
   }

   void _mmEdit_Click(object sender, EventArgs e)
   {
      int vtIdx = _lbVTabs.SelectedIndices[0];
      DBCFile.ValueTable vt = (DBCFile.ValueTable)_lbVTabs.Items[vtIdx];
      // Only the name can change here; the key n stays fixed, so the row is updated in place
      // instead of rebuilt.
      long n = Int64.Parse(_lvEntries.SelectedItems[0].Text);
      using (ValueEntryForm form = new ValueEntryForm(vt, n))
      {
         if (DialogResult.OK != form.ShowDialog(this))
            return;

         vt.Enum[n] = form.GetName();
         _lvEntries.SelectedItems[0].SubItems[1].Text = form.GetName();
         _Modified = true;
      }
   }

   void _lvEntries_ItemActivate(object sender, EventArgs e)
   {
      _mmEdit_Click(_cmEdit, EventArgs.Empty);
   }

   /// <summary>
   /// Wired to MouseDoubleClick on the table list, so a double-click renames the selected table.
   /// </summary>
   void onMouseDown(object sender, MouseEventArgs e)
   {
      // Start renaming the selected table by calling the standard menu item handler

      DBCFile.ValueTable vt = _lbVTabs.SelectedItem as DBCFile.ValueTable;
      if (vt == null)
         return;
      _mmRename_Click(_cmRename, EventArgs.Empty);
   }

   void _mmRename_Click(object sender, EventArgs e)
   {
      DBCFile.ValueTable vt = _lbVTabs.SelectedItem as DBCFile.ValueTable;
      using (RenameTableDialog form = new RenameTableDialog(_DBC, vt))
      {
         // The caption is taken from the sender, so callers must pass a ToolStripItem; both
         // callers pass _cmRename.
         form.Text = ((ToolStripItem)sender).Text;
         if (DialogResult.OK != form.ShowDialog(this))
            return;
         // A changed name can change the table's sort position, so the list box is re-sorted after
         // OK.
         _lbVTabs.reSort();
      }
   }

   #endregion

   #region Dispose

   protected override void Dispose(bool disposing)
   {
      if (disposing && (_Components != null))
         _Components.Dispose();

      base.Dispose(disposing);
   }

   #endregion

   #region Generated Code

   /// <summary>
   /// Places the table list on the left and the entry list on the right, each with its own context
   /// menu.
   /// </summary>
   private void InitializeComponent()
   {
      this._Components = new System.ComponentModel.Container();
      this._lvEntries = new ExListView();
      this._cmEntries = new System.Windows.Forms.ContextMenuStrip(this._Components);
      this._cmNew1 = new System.Windows.Forms.ToolStripMenuItem();
      this._cmEdit = new System.Windows.Forms.ToolStripMenuItem();
      this._cmDelete1 = new System.Windows.Forms.ToolStripMenuItem();
      this._lbVTabs = new ExListBox();
      this._cmTables = new System.Windows.Forms.ContextMenuStrip(this._Components);
      this._cmRename = new System.Windows.Forms.ToolStripMenuItem();
      this._cmNew = new System.Windows.Forms.ToolStripMenuItem();
      this._cmDelete = new System.Windows.Forms.ToolStripMenuItem();
      System.Windows.Forms.ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader();
      System.Windows.Forms.ColumnHeader columnHeader4 = new System.Windows.Forms.ColumnHeader();
      System.Windows.Forms.TableLayoutPanel listTLP = new System.Windows.Forms.TableLayoutPanel();
      listTLP.SuspendLayout();
      this._cmEntries.SuspendLayout();
      this._cmTables.SuspendLayout();
      base.SuspendLayout();
      columnHeader3.Text = CommonStrings.CSHdrValue;
      columnHeader4.Text = CommonStrings.CSHdrDescription;
      listTLP.AutoSize = true;
      listTLP.BackColor = System.Drawing.SystemColors.Window;
      listTLP.ColumnCount = 2;
      listTLP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
      listTLP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
      listTLP.Controls.Add(this._lvEntries, 1, 0);
      listTLP.Controls.Add(this._lbVTabs, 0, 0);
      listTLP.Dock = System.Windows.Forms.DockStyle.Fill;
      listTLP.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
      listTLP.Location = new System.Drawing.Point(0, 29);
      listTLP.Name = "listTLP";
      listTLP.Padding = new System.Windows.Forms.Padding(10);
      listTLP.RowCount = 1;
      listTLP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
      listTLP.Size = new System.Drawing.Size(597, 270);
      listTLP.TabIndex = 0;
      this._lvEntries.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._lvEntries.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader3,
            columnHeader4});
      this._lvEntries.ContextMenuStrip = this._cmEntries;
      this._lvEntries.Dock = System.Windows.Forms.DockStyle.Fill;
      this._lvEntries.FullRowSelect = true;
      this._lvEntries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._lvEntries.HideSelection = false;
      this._lvEntries.LabelWrap = false;
      this._lvEntries.Location = new System.Drawing.Point(301, 13);
      this._lvEntries.Name = "_lvEntries";
      this._lvEntries.ShowItemToolTips = true;
      this._lvEntries.Size = new System.Drawing.Size(283, 244);
      this._lvEntries.TabIndex = 1;
      this._lvEntries.UseCompatibleStateImageBehavior = false;
      this._lvEntries.View = System.Windows.Forms.View.Details;
      this._lvEntries.ItemActivate += new System.EventHandler(this._lvEntries_ItemActivate);
      this._cmEntries.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cmNew1,
            this._cmEdit,
            this._cmDelete1});
      this._cmEntries.Name = "_cmEntries";
      this._cmEntries.Size = new System.Drawing.Size(138, 70);
      this._cmEntries.Opening += new System.ComponentModel.CancelEventHandler(this._cmEntries_Opening);
      this._cmNew1.Name = "_cmNew1";
      this._cmNew1.Size = new System.Drawing.Size(137, 22);
      this._cmNew1.Text = CommonStrings.CMNew;
      this._cmNew1.Click += new System.EventHandler(this._mmNew1_Click);
      this._cmEdit.Name = "_cmEdit";
      this._cmEdit.ShortcutKeyDisplayString = CommonStrings.CMEditShortcut;
      this._cmEdit.Size = new System.Drawing.Size(137, 22);
      this._cmEdit.Text = CommonStrings.CMEdit;
      this._cmEdit.Click += new System.EventHandler(this._mmEdit_Click);
      this._cmDelete1.Name = "_cmDelete1";
      this._cmDelete1.ShortcutKeyDisplayString = CommonStrings.CMDeleteShortcut;
      this._cmDelete1.Size = new System.Drawing.Size(137, 22);
      this._cmDelete1.Text = CommonStrings.CMDelete;
      this._cmDelete1.Click += new System.EventHandler(this._mmDelete1_Click);
      this._lbVTabs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._lbVTabs.ContextMenuStrip = this._cmTables;
      this._lbVTabs.Dock = System.Windows.Forms.DockStyle.Fill;
      this._lbVTabs.FormattingEnabled = true;
      this._lbVTabs.IntegralHeight = false;
      this._lbVTabs.Location = new System.Drawing.Point(13, 13);
      this._lbVTabs.Name = "_lbVTabs";
      this._lbVTabs.RightMouseButtonSelection = false;
      this._lbVTabs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this._lbVTabs.Size = new System.Drawing.Size(282, 244);
      this._lbVTabs.Sorted = true;
      this._lbVTabs.TabIndex = 0;
      this._lbVTabs.SelectedIndexChanged += new System.EventHandler(this._lbVTabs_SelectedIndexChanged);
      this._lbVTabs.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onMouseDown);
      this._cmTables.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._cmRename,
            this._cmNew,
            this._cmDelete});
      this._cmTables.Name = "_cmEntries";
      this._cmTables.Size = new System.Drawing.Size(135, 70);
      this._cmTables.Opening += new System.ComponentModel.CancelEventHandler(this._cmTables_Opening);
      this._cmRename.Name = "_cmRename";
      this._cmRename.Size = new System.Drawing.Size(134, 22);
      this._cmRename.Text = CommonStrings.CMRename;
      this._cmRename.Click += new System.EventHandler(this._mmRename_Click);
      this._cmNew.Name = "_cmNew";
      this._cmNew.Size = new System.Drawing.Size(134, 22);
      this._cmNew.Text = CommonStrings.CMNew;
      this._cmNew.Click += new System.EventHandler(this._mmNew_Click);
      this._cmDelete.Name = "_cmDelete";
      this._cmDelete.ShortcutKeyDisplayString = CommonStrings.CMDeleteShortcut;
      this._cmDelete.Size = new System.Drawing.Size(134, 22);
      this._cmDelete.Text = CommonStrings.CMDelete;
      this._cmDelete.Click += new System.EventHandler(this._mmDelete_Click);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(597, 342);
      this.Controls.Add(listTLP);
      this.DescriptionText = string.Empty;
      this.HeaderText = CommonStrings.DLDBCVTabsCaption;
      this.Name = "DBCVTabsForm";
      this.ShowIcon = true;
      this.Text = CommonStrings.DLDBCVTabsText;
      this.Controls.SetChildIndex(listTLP, 0);
      listTLP.ResumeLayout(false);
      this._cmEntries.ResumeLayout(false);
      this._cmTables.ResumeLayout(false);
      base.ResumeLayout(false);
      base.PerformLayout();
   }

   private ExListView _lvEntries;
   private ExListBox _lbVTabs;
   private ContextMenuStrip _cmTables;
   private ToolStripMenuItem _cmNew;
   private ToolStripMenuItem _cmDelete;
   private ContextMenuStrip _cmEntries;
   private ToolStripMenuItem _cmNew1;
   private ToolStripMenuItem _cmDelete1;
   private ToolStripMenuItem _cmRename;
   private ToolStripMenuItem _cmEdit;

   #endregion
}

/// <summary>
/// Edits the name of one value table; _Name holds the name it had when the dialog opened.
/// </summary>
sealed class RenameTableDialog : DialogForm
{
   readonly DBCFile _DBC;
   readonly DBCFile.ValueTable _VTab;
   string _Name;
   System.ComponentModel.IContainer components;

   internal RenameTableDialog(DBCFile dbc, DBCFile.ValueTable vt)
   {
      _DBC = dbc;
      _VTab = vt;
      _Name = _VTab.Name;
      InitializeComponent();
      Icon = Icon.FromHandle(global::AppBase.Properties.Resources.Rename.GetHicon());
   }

   protected override void OnShown(EventArgs e)
   {
      base.OnShown(e);
      // The text equals _Name, so the TextChanged handler returns without checking it.
      _tbName.Text = _VTab.Name;
      _tbName.SelectAll();
      _tbName.Focus();
   }

   void onButtonClicked(object sender, EventArgs e)
   {
      // The clicked button's Tag holds its ButtonsType; the name is written only for OK, straight
      // into the table object.
      if ((ButtonsType)((Button)sender).Tag == ButtonsType.OK)
         _VTab.Name = _tbName.Text;
   }

   void _tbName_TextChanged(object sender, EventArgs e)
   {
      // The unchanged original name is not checked again.
      if (_Name == _tbName.Text)
         return;
      bool ok = false;
      // An ApplicationException from the check counts as an invalid name, the same as a false
      // result; OK is enabled only on true.
      try { if (DBCFile.checkIdentifier(_DBC, null, _tbName.Text)) ok = true; }
      catch (System.ApplicationException) { }
      getButton(ButtonsType.OK).Enabled = ok;
   }

   #region Dispose

   protected override void Dispose(bool disposing)
   {
      if (disposing && (components != null))
         components.Dispose();

      base.Dispose(disposing);
   }

   #endregion

   #region Generated Code.

   /// <summary>
   /// A label and a text box share a two-column panel; the header is hidden.
   /// </summary>
   private void InitializeComponent()
   {
      this._tbName = new System.Windows.Forms.TextBox();
      System.Windows.Forms.Label lblName = new System.Windows.Forms.Label();
      System.Windows.Forms.TableLayoutPanel tlp = new System.Windows.Forms.TableLayoutPanel();
      tlp.SuspendLayout();
      base.SuspendLayout();
      lblName.AutoSize = true;
      lblName.Location = new System.Drawing.Point(13, 16);
      lblName.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      lblName.Name = "_lblName";
      lblName.Size = new System.Drawing.Size(64, 13);
      lblName.TabIndex = 258;
      lblName.Text = CommonStrings.CNLbName;
      this._tbName.Dock = System.Windows.Forms.DockStyle.Top;
      this._tbName.Location = new System.Drawing.Point(83, 13);
      this._tbName.Name = "_tbName";
      this._tbName.Size = new System.Drawing.Size(216, 22);
      this._tbName.TabIndex = 257;
      this._tbName.TextChanged += new EventHandler(_tbName_TextChanged);
      tlp.AutoSize = true;
      tlp.BackColor = System.Drawing.SystemColors.Window;
      tlp.ColumnCount = 2;
      tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      tlp.Controls.Add(lblName, 0, 0);
      tlp.Controls.Add(_tbName, 1, 0);
      tlp.Dock = System.Windows.Forms.DockStyle.Fill;
      tlp.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
      tlp.Location = new System.Drawing.Point(0, 0);
      tlp.Name = "listTLP";
      tlp.Padding = new System.Windows.Forms.Padding(10);
      tlp.RowCount = 1;
      tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      tlp.Size = new System.Drawing.Size(312, 63);
      tlp.TabIndex = 259;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(312, 106);
      this.Controls.Add(tlp);
      this.Name = "DBCVTRenameForm";
      this.ShowHeader = false;
      this.ShowIcon = true;
      this.Text = CommonStrings.DLRenameVT;
      this.ButtonClicked += new System.EventHandler(this.onButtonClicked);
      this.Controls.SetChildIndex(tlp, 0);
      tlp.ResumeLayout(false);
      tlp.PerformLayout();
      base.ResumeLayout(false);
      base.PerformLayout();
   }

   private TextBox _tbName;

   #endregion
}
