/*
 * A dialog that collects a name, an object type and a value type for a new attribute definition in
 * a DBCFile. The static constructor fills both choice lists once, and every instance shares them.
 * The getters cast the selected index straight to the DBCFile enums, so list order must match enum
 * order. The OK button is enabled only while the name passes DBCFile.checkIdentifier, which runs
 * again on each text change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using bravelia.DBC;

internal sealed class AttributeDefinitionDialog : AppBase.DialogForm
{
    private DBCFile _dBCFile;

    /// <summary>
    /// These lists are built once and shared by all dialogs. Their order is the enum order that
    /// GetObjectType and GetValueType rely on.
    /// </summary>
    private static List<string> objectTypes, valueTypes;

    private IContainer components;
    private TextBox _object_name_textbox;
    private ComboBox _object_type_combobox;
    private ComboBox _value_type_combobox;

    static AttributeDefinitionDialog() 
    {
        objectTypes = new List<string>();
        objectTypes.Add(StringTable.aho(-1570933203));
        objectTypes.Add(StringTable.aho(-1570922410));
        objectTypes.Add(StringTable.aho(-1570922405));
        objectTypes.Add(StringTable.aho(-1570922419));
        objectTypes.Add(StringTable.aho(-1570922384));
        objectTypes.Add(StringTable.aho(-1570922392));
        objectTypes.Add(StringTable.aho(-1570920575));
        objectTypes.Add(StringTable.aho(-1570920539));

        valueTypes = new List<string>();
        valueTypes.Add(StringTable.aho(-1570920508));
        valueTypes.Add(StringTable.aho(-1570920457));
        valueTypes.Add(StringTable.aho(-1570920455));
        valueTypes.Add(StringTable.aho(-1570920467));
        valueTypes.Add(StringTable.aho(-1570920685));
    }

    internal AttributeDefinitionDialog(DBCFile dbcFile)
    {
        _dBCFile = dbcFile;
        InitializeComponent();

        Icon = System.Drawing.Icon.FromHandle(AppBase.Properties.Resources.Props.GetHicon());

        _object_type_combobox.Items.AddRange(objectTypes.ToArray());
        // The first object type is the default, and the value type below starts at the second
        // entry (index 1).
        _object_type_combobox.SelectedIndex = 0;

        _value_type_combobox.Items.AddRange(valueTypes.ToArray());
        _value_type_combobox.SelectedIndex = 1;

        // This runs the name check once before any typing, so the OK button's state matches the
        // initial empty text.
        OnChange(this, EventArgs.Empty);
    }

    internal string GetName() => _object_name_textbox.Text;
    /// <summary>
    /// The index is cast without mapping. For example, selected index 2 becomes enum value 2.
    /// </summary>
    internal DBCFile.AttribDefObjectType GetObjectType() => (DBCFile.AttribDefObjectType)_object_type_combobox.SelectedIndex;
    internal DBCFile.AttribDefValueType GetValueType() => (DBCFile.AttribDefValueType)_value_type_combobox.SelectedIndex;

    private void OnChange(object sender, EventArgs e)
    {
        bool enableOk = false;
        try
        {
            // Null is passed as the second argument. An ApplicationException thrown by the check
            // counts as an invalid name and leaves OK disabled.
            if (DBCFile.checkIdentifier(_dBCFile, null, _object_name_textbox.Text))
            {
                enableOk = true;
            }
        }
        catch (ApplicationException)
        {
        }
        getButton(ButtonsType.OK).Enabled = enableOk;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        _object_name_textbox = new TextBox();
        _value_type_combobox = new ComboBox();
        _object_type_combobox = new ComboBox();
        Label nameLabel = new Label();
        Label objectTypeLabel = new Label();
        Label valueTypeLabel = new Label();
        TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
        tableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // nameLabel
        nameLabel.AutoSize = true;
        nameLabel.Location = new Point(13, 10);
        nameLabel.Name = StringTable.aho(-1570957391);
        nameLabel.Padding = new Padding(0, 5, 0, 0);
        nameLabel.Size = new Size(39, 18);
        nameLabel.TabIndex = 0;
        nameLabel.Text = StringTable.aho(-1570920703);
        // objectTypeLabel
        objectTypeLabel.AutoSize = true;
        objectTypeLabel.Location = new Point(13, 41);
        objectTypeLabel.Name = StringTable.aho(-1570957356);
        objectTypeLabel.Padding = new Padding(0, 5, 0, 0);
        objectTypeLabel.Size = new Size(66, 18);
        objectTypeLabel.TabIndex = 2;
        objectTypeLabel.Text = StringTable.aho(-1570920651);
        // valueTypeLabel
        valueTypeLabel.AutoSize = true;
        valueTypeLabel.Location = new Point(13, 71);
        valueTypeLabel.Name = StringTable.aho(-1570957322);
        valueTypeLabel.Padding = new Padding(0, 5, 0, 0);
        valueTypeLabel.Size = new Size(56, 18);
        valueTypeLabel.TabIndex = 4;
        valueTypeLabel.Text = StringTable.aho(-1570920669);
        // tableLayoutPanel
        tableLayoutPanel.AutoSize = true;
        tableLayoutPanel.BackColor = SystemColors.Window;
        tableLayoutPanel.ColumnCount = 2;
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel.Controls.Add(_object_name_textbox, 1, 0);
        tableLayoutPanel.Controls.Add(valueTypeLabel, 0, 2);
        tableLayoutPanel.Controls.Add(_value_type_combobox, 1, 2);
        tableLayoutPanel.Controls.Add(objectTypeLabel, 0, 1);
        tableLayoutPanel.Controls.Add(_object_type_combobox, 1, 1);
        tableLayoutPanel.Controls.Add(nameLabel, 0, 0);
        tableLayoutPanel.Dock = DockStyle.Fill;
        tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel.Location = new Point(0, 0);
        tableLayoutPanel.Name = StringTable.aho(-1570957909);
        tableLayoutPanel.Padding = new Padding(10);
        tableLayoutPanel.RowCount = 3;
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.Size = new Size(294, 122);
        tableLayoutPanel.TabIndex = 0;
        // _object_name_textbox
        _object_name_textbox.Dock = DockStyle.Top;
        _object_name_textbox.Location = new Point(85, 13);
        _object_name_textbox.Margin = new Padding(3, 3, 3, 6);
        _object_name_textbox.Name = StringTable.aho(-1570920621);
        _object_name_textbox.Size = new Size(196, 22);
        _object_name_textbox.TabIndex = 1;
        _object_name_textbox.TextChanged += OnChange;
        // _value_type_combobox
        _value_type_combobox.Dock = DockStyle.Top;
        _value_type_combobox.DropDownStyle = ComboBoxStyle.DropDownList;
        _value_type_combobox.FormattingEnabled = true;
        _value_type_combobox.Location = new Point(85, 74);
        _value_type_combobox.Margin = new Padding(3, 3, 3, 6);
        _value_type_combobox.Name = StringTable.aho(-1570920634);
        _value_type_combobox.Size = new Size(196, 21);
        _value_type_combobox.TabIndex = 5;
        // _object_type_combobox
        _object_type_combobox.Dock = DockStyle.Top;
        _object_type_combobox.DropDownStyle = ComboBoxStyle.DropDownList;
        _object_type_combobox.FormattingEnabled = true;
        _object_type_combobox.Location = new Point(85, 44);
        _object_type_combobox.Margin = new Padding(3, 3, 3, 6);
        _object_type_combobox.Name = StringTable.aho(-1570920588);
        _object_type_combobox.Size = new Size(196, 21);
        _object_type_combobox.TabIndex = 3;
        // AttributeDefinitionDialog
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(294, 165);
        Controls.Add(tableLayoutPanel);
        Name = StringTable.aho(-1570920608);
        ShowHeader = false;
        ShowIcon = true;
        Text = StringTable.aho(-1570920806);
        Controls.SetChildIndex(tableLayoutPanel, 0);
        tableLayoutPanel.ResumeLayout(false);
        tableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
