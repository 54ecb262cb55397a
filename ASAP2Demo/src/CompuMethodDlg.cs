/*
 * Edits a COMPU_METHOD through a field table in which every change reruns one validation handler.
 * That handler enables the coefficient or table field by conversion type, flags coefficients that
 * don't parse and enables OK only without errors. Init copies the node into the fields. OK copies
 * them back, saves the node, and then either registers a new node in the project's dictionary or
 * marks an edited one as changed. Copy replaces the edited node with a copy of another
 * COMPU_METHOD and keeps the name typed so far.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using ASAP2Demo.CreateAndEdit;
using bravelia.ASAP2;

/// <summary>
/// Creates or edits a COMPU_METHOD: name, description, conversion type, format, unit, the
/// coefficients of LINEAR and RAT_FUNC and the table of the TAB_* types.
/// </summary>
internal sealed class CompuMethodDlg : CreateAndEditBaseDlg
{
    /// <summary>
    /// The node being edited; Copy replaces it with a new object, so callers must read this field
    /// rather than keep the node they passed in.
    /// </summary>
    internal A2LCOMPU_METHOD CompuMethod;
    private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
    private readonly ExTextBox tbName = new ExTextBox { Dock = DockStyle.Fill };
    private readonly ExTextBox tbDescription = new ExTextBox { Dock = DockStyle.Fill };
    private readonly ComboBox cbType = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly ComboBox cbFormat = new ComboBox { Dock = DockStyle.Fill };
    private readonly ComboBox cbUnit = new ComboBox { Dock = DockStyle.Fill };
    private readonly ExTextBox tbCoeffs = new ExTextBox { Dock = DockStyle.Fill };
    private readonly ComboBox cbCompuTab = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

    public CompuMethodDlg(ASAP2Demo.A2LView view, A2LCOMPU_METHOD node, HashSet<string> names = null) : base(view, node, names)
    {
        CompuMethod = node;
        Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.CompuMethod.GetHicon());
        ShowIcon = true;
        ClientSize = new System.Drawing.Size(420, 300);
        AddFieldTable(table, ("Name", tbName), ("Description", tbDescription), ("Conversion", cbType),
            ("Format", cbFormat), ("Unit", cbUnit), ("Coefficients", tbCoeffs), ("Table", cbCompuTab));
        cbType.Items.AddRange(Enum.GetNames(typeof(CONVERSION_TYPE)));
        FillFormatCombo(cbFormat);
        FillUnitCombo(cbUnit);
        var project = GetProject();
        // Every table name from the three conversion-table dictionaries, merged and sorted.
        cbCompuTab.Items.AddRange(project.CompTabDict.Keys.Concat(project.CompVTabDict.Keys).Concat(project.CompVTabRangeDict.Keys).OrderBy(k => k).ToArray<object>());
        // An existing node keeps its name.
        tbName.Enabled = isNewNode;
        tbName.TextChanged += (s, e) => TextBox_Name_TextChanged(tbName);
        tbCoeffs.TextChanged += (s, e) => TextBox_Name_TextChanged(tbName);
        cbType.SelectedIndexChanged += (s, e) => TextBox_Name_TextChanged(tbName);
        ButtonClicked += onButtonClicked;
        Init();
    }

    private void Init()
    {
        // The type first: the name's change handler reads it.
        cbType.SelectedItem = CompuMethod.ConversionType.ToString();
        tbName.Text = CompuMethod.Name;
        tbDescription.Text = CompuMethod.Description;
        cbFormat.Text = CompuMethod.Format;
        cbUnit.Text = CompuMethod.Unit;
        // LINEAR keeps its two coefficients in CoeffsLinear, the other types keep theirs in
        // Coeffs.
        double[] coeffs = CompuMethod.ConversionType == CONVERSION_TYPE.LINEAR ? CompuMethod.CoeffsLinear : CompuMethod.Coeffs;
        // Written space-separated in invariant culture so that parseCoeffs reads them back; { 2.5,
        // 0 } becomes "2.5 0".
        tbCoeffs.Text = coeffs == null ? string.Empty : string.Join(" ", coeffs.Select(c => c.ToString(CultureInfo.InvariantCulture)));
        cbCompuTab.SelectedItem = CompuMethod.CompuTabRef;
        TextBox_Name_TextChanged(tbName);
    }

    /// <summary>
    /// Throws while no type is selected; Init selects one before the first validation.
    /// </summary>
    private CONVERSION_TYPE SelectedType => (CONVERSION_TYPE)Enum.Parse(typeof(CONVERSION_TYPE), (string)cbType.SelectedItem);

    /// <summary>
    /// The coefficients as the type needs them (LINEAR 2, RAT_FUNC 6), null if they don't parse.
    /// </summary>
    private double[] parseCoeffs()
    {
        // Any type other than LINEAR expects six numbers, which matters only for RAT_FUNC, since
        // only it and LINEAR enable the field.
        int count = SelectedType == CONVERSION_TYPE.LINEAR ? 2 : 6;
        // Spaces and semicolons both separate, so "1;0" and "1 0" both give {1, 0}; a decimal
        // comma such as "1,5" fails to parse.
        var parts = tbCoeffs.Text.Split(new[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
        var values = new double[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                return null;
        // A wrong count also yields null, as do empty text and three numbers under LINEAR.
        return values.Length == count ? values : null;
    }

    private protected override void TextBox_Name_TextChanged(TextBox tb)
    {
        base.TextBox_Name_TextChanged(tb);
        var type = SelectedType;
        tbCoeffs.Enabled = type == CONVERSION_TYPE.LINEAR || type == CONVERSION_TYPE.RAT_FUNC;
        // Relies on declaration order in CONVERSION_TYPE: every type from TAB_INTP onward enables
        // the table choice.
        cbCompuTab.Enabled = type >= CONVERSION_TYPE.TAB_INTP;
        if (tbCoeffs.Enabled && parseCoeffs() == null)
            SetError(tbCoeffs, tbCoeffs.Text);
        getButton(ButtonsType.OK).Enabled = !HasErrors();
    }

    private void onButtonClicked(object sender, EventArgs e)
    {
        switch ((ButtonsType)((Button)sender).Tag)
        {
            case ButtonsType.OK:
                if (!CommitChanges())
                    return;
                var type = SelectedType;
                // Compared before the assignments below overwrite the old values.
                bool changed = CompuMethod.Name != tbName.Text || CompuMethod.Description != tbDescription.Text || CompuMethod.ConversionType != type
                    || CompuMethod.Format != cbFormat.Text || CompuMethod.Unit != cbUnit.Text;
                CompuMethod.Name = tbName.Text;
                CompuMethod.Description = tbDescription.Text;
                CompuMethod.ConversionType = type;
                CompuMethod.Format = cbFormat.Text;
                CompuMethod.Unit = cbUnit.Text;
                double[] coeffs = tbCoeffs.Enabled ? parseCoeffs() : null;
                double[] old = type == CONVERSION_TYPE.LINEAR ? CompuMethod.CoeffsLinear : CompuMethod.Coeffs;
                // Compares with the old coefficients of the new type, treating null as empty; a
                // switch from LINEAR to RAT_FUNC is therefore compared against the old Coeffs.
                changed |= !(coeffs ?? new double[0]).SequenceEqual(old ?? new double[0]);
                // Only the property of the chosen type keeps coefficients; the other one is
                // cleared.
                CompuMethod.CoeffsLinear = type == CONVERSION_TYPE.LINEAR ? coeffs : null;
                CompuMethod.Coeffs = type == CONVERSION_TYPE.RAT_FUNC ? coeffs : null;
                string tab = cbCompuTab.Enabled ? (string)cbCompuTab.SelectedItem : null;
                changed |= CompuMethod.CompuTabRef != tab;
                CompuMethod.CompuTabRef = tab;
                if (!SaveNode(CompuMethod, isNewNode))
                    return;
                // A new node goes into CompDict under its name; an existing node is marked Changed
                // only if some field differed.
                if (isNewNode)
                    GetProject().CompDict[CompuMethod.Name] = CompuMethod;
                else if (changed)
                    CompuMethod.ChangedType = A2LChangedType.Changed;
                break;
            case ButtonsType.Copy:
                using (var dlg = new SelectReferenceDlg(GetProject(), A2LType.COMPU_METHOD, null))
                {
                    if (DialogResult.OK != dlg.ShowDialog(this))
                        return;
                    var src = (A2LCOMPU_METHOD)dlg.GetSelectedNode();
                    string name = tbName.Text;
                    // A fresh copy under the source's parent becomes the edited node; Init loads
                    // it, and then the name typed before is restored.
                    CompuMethod = new A2LCOMPU_METHOD(src, src.Parent);
                    Init();
                    tbName.Text = name;
                }
                break;
        }
    }
}
