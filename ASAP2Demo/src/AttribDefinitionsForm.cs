using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Dialog to view and edit the attribute definitions of a dbc file.
/// </summary>
internal sealed class AttribDefinitionsForm : AppBase.DialogForm
{
    /// <summary>
    /// Has anything be modified?
    /// </summary>
    private bool changed;
    /// <summary>
    /// Control event handling for property grid.
    /// </summary>
    private bool controlPropertyGridBase;
    /// <summary>
    /// The dbc file what is currently used.
    /// </summary>
    private readonly bravelia.DBC.DBCFile dbc;

    private System.ComponentModel.IContainer components;
    private AppBase.ExListBox lstAttribs;
    private AppBase.ExPropertyGrid pgAttribs;
    private System.Windows.Forms.ContextMenuStrip popupMenu;
    private System.Windows.Forms.ToolStripMenuItem miNew;
    private System.Windows.Forms.ToolStripMenuItem miDelete;

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.Windows.Forms.TableLayoutPanel panel;
        this.pgAttribs = new AppBase.ExPropertyGrid();
        this.lstAttribs = new AppBase.ExListBox();
        this.popupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.miNew = new System.Windows.Forms.ToolStripMenuItem();
        this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
        panel = new System.Windows.Forms.TableLayoutPanel();
        panel.SuspendLayout();
        this.popupMenu.SuspendLayout();
        this.SuspendLayout();
        // panel
        panel.AutoSize = true;
        panel.BackColor = System.Drawing.SystemColors.Window;
        panel.ColumnCount = 2;
        panel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        panel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        panel.Controls.Add(this.pgAttribs, 1, 0);
        panel.Controls.Add(this.lstAttribs, 0, 0);
        panel.Dock = System.Windows.Forms.DockStyle.Fill;
        panel.Location = new System.Drawing.Point(0, 29);
        panel.Name = "panel";
        panel.Padding = new System.Windows.Forms.Padding(10);
        panel.RowCount = 1;
        panel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        panel.Size = new System.Drawing.Size(545, 231);
        panel.TabIndex = 0;
        // pgAttribs
        this.pgAttribs.BackColor = System.Drawing.SystemColors.Info;
        this.pgAttribs.CommandsBackColor = System.Drawing.SystemColors.Info;
        this.pgAttribs.CommandsVisibleIfAvailable = false;
        this.pgAttribs.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pgAttribs.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.pgAttribs.HelpBackColor = System.Drawing.SystemColors.Info;
        this.pgAttribs.LineColor = System.Drawing.SystemColors.Window;
        this.pgAttribs.Location = new System.Drawing.Point(275, 13);
        this.pgAttribs.Name = "pgAttribs";
        this.pgAttribs.Size = new System.Drawing.Size(257, 205);
        this.pgAttribs.TabIndex = 1;
        this.pgAttribs.ToolbarVisible = false;
        this.pgAttribs.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
        // lstAttribs
        this.lstAttribs.BorderStyle = BorderStyle.FixedSingle;
        this.lstAttribs.ContextMenuStrip = this.popupMenu;
        this.lstAttribs.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lstAttribs.FormattingEnabled = true;
        this.lstAttribs.IntegralHeight = false;
        this.lstAttribs.Location = new System.Drawing.Point(13, 13);
        this.lstAttribs.Name = "lstAttribs";
        this.lstAttribs.RightMouseButtonSelection = false;
        this.lstAttribs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.lstAttribs.Size = new System.Drawing.Size(256, 205);
        this.lstAttribs.Sorted = true;
        this.lstAttribs.TabIndex = 0;
        this.lstAttribs.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
        // popupMenu
        this.popupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.miNew,
        this.miDelete});
        this.popupMenu.Name = "popupMenu";
        this.popupMenu.Size = new System.Drawing.Size(135, 48);
        // miNew
        this.miNew.Name = "miNew";
        this.miNew.Size = new System.Drawing.Size(134, 22);
        this.miNew.Text = "New attribute...";
        this.miNew.Click += new System.EventHandler(this.OnNew);
        // miDelete
        this.miDelete.Name = "miDelete";
        this.miDelete.ShortcutKeyDisplayString = "Delete";
        this.miDelete.Size = new System.Drawing.Size(134, 22);
        this.miDelete.Text = "Delete attribute";
        this.miDelete.Click += new System.EventHandler(this.OnDelete);
        // AttribDefinitionsForm
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(545, 303);
        this.Controls.Add(panel);
        this.DescriptionText = "";
        this.HeaderText = "Attribute Definitions";
        this.Name = "AttributeDefinitionsDialog";
        this.ShowIcon = true;
        this.Text = "DBC Editor";
        this.Controls.SetChildIndex(panel, 0);
        panel.ResumeLayout(false);
        this.popupMenu.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AttribDefinitionsForm"/> class.
    /// </summary>
    /// <param name="db">The dbc file what is currently used.</param>
    internal AttribDefinitionsForm(bravelia.DBC.DBCFile db)
        : base(ButtonsType.Close, false, ButtonsType.None)
    {
        dbc = db;
        this.InitializeComponent();
        Icon = System.Drawing.Icon.FromHandle(AppBase.Properties.Resources.Props.GetHicon());
        HeaderImage = AppBase.Properties.Resources.Props;
        miNew.Image = AppBase.Properties.Resources.New;
        miDelete.Image = AppBase.Properties.Resources.DeleteHS;
        // fill list of attribdefs:
        lstAttribs.BeginUpdate();
        foreach (bravelia.DBC.DBCFile.AttribDefType at in db.AttributeDefinitions.Values)
            lstAttribs.Items.Add(at);
        lstAttribs.EndUpdate();
    }

    /// <summary>
    /// Check whether anything has been changed.
    /// </summary>
    /// <returns>Attrib definition changed</returns>
    internal bool IsModified()
    {
        // Never reset once set; true after any add, delete or property edit.
        return changed;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // Selection events are ignored until now, so adding items in the constructor does not fill
        // the grid; setting the flag first lets the selection below show in the grid.
        controlPropertyGridBase = true;
        if (lstAttribs.Items.Count > 0)
            lstAttribs.SelectedIndex = 0;
        pgAttribs.PropertySort = PropertySort.Alphabetical;
        pgAttribs.HelpVisible = true;
    }

    /// <summary>
    /// Processes a command key.
    /// </summary>
    /// <param name="msg">[in,out] A <see cref="T:System.Windows.Forms.Message"/>, passed by reference, that represents the Win32 message to process.</param>
    /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"/> values that represents the key to process.</param>
    /// <returns>
    /// true if the character was processed by the control; otherwise, false.
    /// </returns>
    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
    {
        if (keyData == Keys.Delete)
        {
            // Delete is taken only while the list has focus, so the key still works inside the
            // property grid editors.
            if (lstAttribs.Focused)
            {
                if (lstAttribs.SelectedIndices.Count > 0)
                {
                    OnDelete(true);
                    // Returning true consumes the key so it is not processed further.
                    return true;
                }
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
    /// <summary>
    /// Called when [delete].
    /// </summary>
    /// <param name="conf">if set to <c>true</c> [conf].</param>
    private void OnDelete(bool conf)
    {
        // Deletion goes ahead only when confirmation is not requested or the user answers OK.
        if (conf && DialogResult.OK != MessageBox.Show(this,
                            "Do you want to delete the selected attribute definition(s)?",
                            Application.ProductName,
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question))
            return;
        lstAttribs.BeginUpdate();
        int idx = -1;
        // Iterate from the last selected index down, so removing an item never shifts the indices
        // still to be visited.
        for (int i = lstAttribs.SelectedIndices.Count - 1; i >= 0; i--)
        {
            // The first pass captures the highest selected index; it anchors the selection after
            // deletion.
            if (idx == -1)
                idx = lstAttribs.SelectedIndices[i];
            bravelia.DBC.DBCFile.AttribDefType at = (bravelia.DBC.DBCFile.AttribDefType)lstAttribs.Items[lstAttribs.SelectedIndices[i]];
            dbc.AttributeDefinitions.Remove(at.Name);
            lstAttribs.Items.Remove(at);
        }
        // Aim at the item just before the last deleted one. Example: 8 items with 2 and 5 selected
        // gives idx 4, which is still valid among the 6 left. Deleting only index 0 gives -1,
        // which falls back to the first item.
        idx--;
        lstAttribs.ClearSelected();
        lstAttribs.EndUpdate();
        if (idx >= 0 && idx < lstAttribs.Items.Count)
            lstAttribs.SelectedIndex = idx;
        else if (lstAttribs.Items.Count > 0)
            lstAttribs.SelectedIndex = 0;
        changed = true;
    }
    /// <summary>
    /// Called when [new].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
    private void OnNew(object sender, EventArgs e)
    {
        using (AttributeDefinitionDialog dlg = new AttributeDefinitionDialog(dbc))
        {
            if (DialogResult.OK != dlg.ShowDialog(this))
                return;
            changed = true;
            bravelia.DBC.DBCFile.AttribDefType at = new bravelia.DBC.DBCFile.AttribDefType(dlg.GetName());
            at.ObjectType = dlg.GetObjectType();
            at.DataType = dlg.GetValueType();
            // Definitions are keyed by name; the indexer replaces an existing entry with the same
            // name.
            dbc.AttributeDefinitions[at.Name] = at;
            lstAttribs.BeginUpdate();
            // The list allows multiple selection, so clearing first makes the new item the only
            // selection and lets the grid show it.
            lstAttribs.ClearSelected();
            lstAttribs.Items.Add(at);
            lstAttribs.SelectedItem = at;
            lstAttribs.EndUpdate();
        }
    }
    /// <summary>
    /// Called when [delete].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
    private void OnDelete(object sender, EventArgs e)
    {
        OnDelete(true);
    }
    /// <summary>
    /// Called when [selection changed].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
    private void OnSelectedIndexChanged(object sender, EventArgs e)
    {
        if (!controlPropertyGridBase)
        {
            return;
        }

        pgAttribs.SelectedObject = null;
        // The grid shows only a single selected definition; with none or several selected it stays
        // empty.
        if (lstAttribs.SelectedItem == null || lstAttribs.SelectedIndices.Count > 1)
            return;
        pgAttribs.SelectedObject = lstAttribs.SelectedItem;
    }
    /// <summary>
    /// Called when [property value changed].
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="T:System.Windows.Forms.PropertyValueChangedEventArgs"/> instance containing the event data.</param>
    private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
    {
        // The list is sorted by display text, so a rename needs a re-sort to keep the order.
        if (e.ChangedItem.PropertyDescriptor.Name == "Name")
        {// sorting
            this.lstAttribs.reSort();
        }
        // Any accepted edit counts as a change, even one that restores the previous value.
        changed = true;
    }
    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
