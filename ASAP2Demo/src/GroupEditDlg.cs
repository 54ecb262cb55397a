/*
 * Edits an A2L GROUP node: its name, description, root flag and three reference lists for
 * characteristics, measurements and sub groups. The constructor loads the group into the controls
 * through updateControls. The base dialog's ButtonClicked event sends OK to applyChanges and Copy
 * to selectExisting, which swaps the edited group for a node built from another group chosen in
 * the project. applyChanges writes the control values back onto the group, notes whether anything
 * differed, then saves it. The constructor subscribes to the shared settings' PropertyChanged and
 * Dispose unsubscribes.
 */
using bravelia.ASAP2;
using AppBase;
using ASAP2Demo;
using ASAP2Demo.CreateAndEdit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ASAP2Demo.Properties;

sealed partial class GroupEditDlg : CreateAndEditBaseDlg
{
    A2LGROUP group;

    #region Constructor
    public GroupEditDlg(A2LView a2lDoc, A2LGROUP a2lGroup)
        : base(a2lDoc, a2lGroup, null)
    {
        #region InitializeComponent
        InitializeComponent();
        contextMenu.Opening += CancelIfNoSelection;
        deleteMenuItem.Click += cmRemove_Click;
        #endregion
        // Only a new node's name can be typed; for an existing group the name box stays disabled.
        textBoxName.Enabled = isNewNode;
        group = a2lGroup;
        Icon = Icon.FromHandle(Resources.group.GetHicon());
        updateControls();
        Settings.Default.PropertyChanged += Default_PropertyChanged;
    }

    // Update ListBoxes if UseDescription settings changed
    private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the UseDescription setting matters; every list box in the panel is repainted so its
        // items redraw under the new value.
        if (e.PropertyName == "UseDescription")
            foreach (Control control in tableLayoutPanel.Controls)
            {
                ListBox listBox = control as ListBox;
                if (listBox == null)
                    continue;
                listBox.Refresh();
            }
    }
    #endregion

    #region Methods

    private void updateControls()
    {
        textBoxName.Text = group.Name;
        textBoxComment.Text = group.Description;
        checkBoxPro.Checked = group.Root;
        FillReferenceList<A2LREF_CHARACTERISTIC>(listBoxChar, group);
        FillReferenceList<A2LREF_MEASUREMENT>(listBoxMeas, group);
        FillReferenceList<A2LSUB_GROUP>(listBoxSubGroup, group);
        // Runs the name check after loading, so the error state matches the loaded name rather
        // than the previous one.
        TextBox_Name_TextChanged(textBoxName);
    }

    private void selectExisting()
    {
        using ( SelectReferenceDlg dlg = new SelectReferenceDlg(GetProject(), A2LType.GROUP, null) )
        {
            if ( DialogResult.OK != dlg.ShowDialog(this) )
                return;
            // The edited group is replaced wholesale, and every control is refilled from the new
            // node.
            group = CreateNodeFrom<A2LGROUP>(dlg.GetSelectedNode());
            updateControls();
        }
    }

    private void applyChanges()
    {
        // If CommitChanges returns false, nothing is written to the group and nothing is saved.
        if ( !CommitChanges() )
            return;
        // Each comparison runs before its assignment and is ORed in; if only the comment was
        // edited, Root and Name compare equal and Description differs, so changed ends up true.
        bool changed = group.Root != checkBoxPro.Checked;
        group.Root = checkBoxPro.Checked;
        changed |= group.Name != textBoxName.Text;
        group.Name = textBoxName.Text;
        changed |= group.Description != textBoxComment.Text;
        group.Description = textBoxComment.Text;
        changed |= UpdateReferences<A2LREF_CHARACTERISTIC>(group, listBoxChar, group.getNode<A2LREF_CHARACTERISTIC>(false));
        changed |= UpdateReferences<A2LREF_MEASUREMENT>(group, listBoxMeas, group.getNode<A2LREF_MEASUREMENT>(false));
        changed |= UpdateReferences<A2LSUB_GROUP>(group, listBoxSubGroup, group.getNode<A2LSUB_GROUP>(false));

        if ( !SaveNode(group, isNewNode) )
            return;
        // A new group is stored in GroupDict under its name, replacing any entry with that key; an
        // existing group is marked Changed only when some field or list differed.
        if ( isNewNode )
            GetProject().GroupDict[group.Name] = group;
        else if ( changed )
            group.ChangedType = A2LChangedType.Changed;
    }

    private void textBox_Validated(object sender, EventArgs e)
    {
        TextBox_Name_TextChanged(textBoxName);
    }

    private void buttonRemove_Click(object sender, EventArgs e)
    {
        ListBox listBox;
        A2LType type;
        // The sender chooses both the list and the A2LType; sub groups use GROUP, and any other
        // sender throws ArgumentException.
        if ( sender == buttonRemoveC )
        {
            listBox = listBoxChar;
            type = A2LType.CHARACTERISTIC;
        }
        else if ( sender == buttonRemoveM )
        {
            listBox = listBoxMeas;
            type = A2LType.MEASUREMENT;
        }
        else if ( sender == buttonRemoveS )
        {
            listBox = listBoxSubGroup;
            type = A2LType.GROUP;
        }
        else
            throw new ArgumentException();
        SelectReferences(type, listBox);
    }

    private void cmRemove_Click(object sender, EventArgs e)
    {
        ListBox listBox = (ListBox)((ContextMenuStrip)((ToolStripItem)sender).Owner).SourceControl;
        // The selection is copied first because removing items changes SelectedItems while the
        // loop runs.
        object[] selectedItems = new object[listBox.SelectedItems.Count];
        listBox.SelectedItems.CopyTo(selectedItems, 0);
        listBox.BeginUpdate();
        listBox.SelectedItem = null;
        foreach ( object item in selectedItems )
            listBox.Items.Remove(item);
        listBox.EndUpdate();
    }

    private void okCancelButton_ButtonClicked(object sender, EventArgs e)
    {
        DialogForm.ButtonsType buttonType = (DialogForm.ButtonsType)((Button)sender).Tag;
        if ( buttonType == DialogForm.ButtonsType.OK )
            applyChanges();
        else if ( buttonType == DialogForm.ButtonsType.Copy )
            selectExisting();
    }

    protected override void Dispose(bool disposing)
    {
        // Settings.Default outlives this dialog, so the handler is removed before disposal.
        Settings.Default.PropertyChanged -= Default_PropertyChanged;
        if ( disposing && (components != null) )
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
}
