/*
 * Lets the user create or edit a memory segment. The constructor builds the field table and fills
 * the drop-downs, and Init copies Segment's values into the controls. Edits of the name, address
 * or size rerun the validation, which enables OK only while no field has an error. On OK the
 * parsed values are written into Segment, a new segment is attached under the module's MOD_PAR,
 * and the node is saved; an existing segment whose values differ is then marked Changed. Copy
 * replaces Segment with a segment built from a chosen one but keeps the typed name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.CreateAndEdit;
using bravelia.ASAP2;

/// <summary>
/// Creates or edits a MEMORY_SEGMENT of the module's MOD_PAR: name, description, program type,
/// memory type, attribute, address and size.
/// </summary>
internal sealed class MemorySegmentDialog : CreateAndEditBaseDlg
{
    /// <summary>
    /// The node being edited. Copy replaces it, so OK writes into whichever object was set last.
    /// </summary>
    internal A2LMEMORY_SEGMENT Segment;
    private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
    private readonly ExTextBox tbName = new ExTextBox { Dock = DockStyle.Fill };
    private readonly ExTextBox tbDescription = new ExTextBox { Dock = DockStyle.Fill };
    private readonly ComboBox cbPrgType = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly ComboBox cbMemoryType = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly ComboBox cbAttribute = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly ExTextBox tbAddress = new ExTextBox { Dock = DockStyle.Fill };
    private readonly ExTextBox tbSize = new ExTextBox { Dock = DockStyle.Fill };

    public MemorySegmentDialog(ASAP2Demo.A2LView view, A2LMEMORY_SEGMENT node, HashSet<string> names = null) : base(view, node, names)
    {
        Segment = node;
        Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.Memory.GetHicon());
        ShowIcon = true;
        ClientSize = new System.Drawing.Size(380, 280);
        AddFieldTable(table, ("Name", tbName), ("Description", tbDescription), ("Program type", cbPrgType),
            ("Memory type", cbMemoryType), ("Attribute", cbAttribute), ("Address", tbAddress), ("Size", tbSize));
        // The items are the enum's names, so Init selects by PrgType.ToString() and OK turns the
        // selection back with Enum.Parse.
        cbPrgType.Items.AddRange(Enum.GetNames(typeof(MEMORYPRG_TYPE)));
        cbMemoryType.Items.AddRange(new object[] { "EEPROM", "EPROM", "FLASH", "RAM", "ROM", "REGISTER", "NOT_IN_ECU" });
        cbAttribute.Items.AddRange(new object[] { "INTERN", "EXTERN" });
        // The name can only be typed for a new segment.
        tbName.Enabled = isNewNode;
        tbName.TextChanged += (s, e) => TextBox_Name_TextChanged(tbName);
        // Address and size changes go through the name handler because its override checks all
        // three boxes; the description and the drop-downs do not trigger validation.
        tbAddress.TextChanged += (s, e) => TextBox_Name_TextChanged(tbName);
        tbSize.TextChanged += (s, e) => TextBox_Name_TextChanged(tbName);
        ButtonClicked += onButtonClicked;
        Init();
    }

    private void Init()
    {
        tbName.Text = Segment.Name;
        tbDescription.Text = Segment.Description;
        cbPrgType.SelectedItem = Segment.PrgType.ToString();
        cbMemoryType.SelectedItem = Segment.MemoryType;
        cbAttribute.SelectedItem = Segment.Attribute;
        // Shown as hex without a prefix, e.g. 4096 becomes "1000".
        tbAddress.Text = Segment.Address.ToString("X");
        tbSize.Text = Segment.Size.ToString("X");
        // Setting a box to the text it already has raises no TextChanged, so this call makes sure
        // the errors and the OK button match the loaded values.
        TextBox_Name_TextChanged(tbName);
    }

    /// <summary>
    /// Address and size are hex numbers of at most 32 bits.
    /// </summary>
    private protected override void TextBox_Name_TextChanged(TextBox tb)
    {
        // The base name check runs first, and the hex checks add their errors after it.
        base.TextBox_Name_TextChanged(tb);
        // Text that does not parse is marked, and so is a value above 32 bits, e.g. "100000000"
        // (4294967296); "FFFFFFFF" passes.
        foreach (var box in new[] { tbAddress, tbSize })
            if (!box.parseToHexValue(out ulong value) || value > uint.MaxValue)
                SetError(box, box.Text);
        // Evaluated only after every check above, so OK reflects all fields.
        getButton(ButtonsType.OK).Enabled = !HasErrors();
    }

    private void onButtonClicked(object sender, EventArgs e)
    {
        switch ((ButtonsType)((Button)sender).Tag)
        {
            case ButtonsType.OK:
                // If this fails, nothing has been written into Segment yet.
                if (!CommitChanges())
                    return;
                // OK is only enabled while both boxes parse and fit 32 bits, so the results are
                // not checked again and the uint casts below keep every bit.
                tbAddress.parseToHexValue(out ulong address);
                tbSize.parseToHexValue(out ulong size);
                var prgType = (MEMORYPRG_TYPE)Enum.Parse(typeof(MEMORYPRG_TYPE), (string)cbPrgType.SelectedItem);
                // Compared before the assignments below, which would erase any difference.
                bool changed = Segment.Name != tbName.Text || Segment.Description != tbDescription.Text || Segment.PrgType != prgType
                    || Segment.MemoryType != (string)cbMemoryType.SelectedItem || Segment.Attribute != (string)cbAttribute.SelectedItem
                    || Segment.Address != address || Segment.Size != size;
                Segment.Name = tbName.Text;
                Segment.Description = tbDescription.Text;
                Segment.PrgType = prgType;
                Segment.MemoryType = (string)cbMemoryType.SelectedItem;
                Segment.Attribute = (string)cbAttribute.SelectedItem;
                Segment.Address = (uint)address;
                Segment.Size = (uint)size;
                // A new segment belongs to the module's MOD_PAR.
                if (isNewNode)
                    GetProject().getNode<A2LMODULE>(false).RefModPar.addChild(Segment, true);
                if (!SaveNode(Segment, false))
                    return;
                // A new segment is not marked Changed.
                if (!isNewNode && changed)
                    Segment.ChangedType = A2LChangedType.Changed;
                break;
            case ButtonsType.Copy:
                using (var dlg = new SelectReferenceDlg(GetProject(), A2LType.MOD_PAR, null))
                {
                    if (DialogResult.OK != dlg.ShowDialog(this))
                        return;
                    var src = (A2LMEMORY_SEGMENT)dlg.GetSelectedNode();
                    // Kept because Init overwrites the name box with the source segment's name.
                    string name = tbName.Text;
                    Segment = new A2LMEMORY_SEGMENT(src, null);
                    Init();
                    tbName.Text = name;
                }
                break;
        }
    }
}
