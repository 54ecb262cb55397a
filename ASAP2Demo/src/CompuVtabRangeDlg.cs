/*
 * Edits one COMPU_VTAB_RANGE element. It flattens the element's Verbs dictionary (text to list of
 * sRange) into the ranges list, and xListRanges mirrors that list by index. Add Range and delete
 * change the list and set modified. OK writes the name, description and default value back,
 * rebuilds Verbs from ranges only when modified is set, then saves through SaveNode. isModified
 * gates validation, so initControls can fill the boxes without triggering checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ASAP2Demo;
using ASAP2Demo.CreateAndEdit;
using bravelia.ASAP2;
using bravelia.Helpers;

internal sealed partial class CompuVtabRangeDlg : CreateAndEditBaseDlg
{
    /// <summary>
    /// The element being edited; Copy replaces it with a fresh object built from the chosen
    /// reference node.
    /// </summary>
    internal A2LCOMPU_VTAB_RANGE VtabRange;
    /// <summary>
    /// Set only by adding or deleting ranges; OK rebuilds Verbs only when it is true.
    /// </summary>
    bool modified = false;

    /// <summary>
    /// One entry per range, in text order; a text may hold several ranges.
    /// </summary>
    private readonly List<KeyValuePair<string, sRange>> ranges = new List<KeyValuePair<string, sRange>>();

    public CompuVtabRangeDlg(A2LView a2lView, A2LCOMPU_VTAB_RANGE element, HashSet<string> invalidNames = null)
        : base(a2lView, element, invalidNames)
    {
        InitializeComponent();
        contextMenu.Opening += CancelIfNoSelection;
        deleteMenuItem.Click += menuItemDelete_Click;
        ((Control)xBoxLongIdentifier).Enabled = isNewNode;
        toolTip.SetToolTip(xListRanges, ASAP2Demo.Properties.Resources.strTTDeleteKey);
        VtabRange = element;
        Icon = Icon.FromHandle(ASAP2Demo.Properties.Resources.CompuVTAB.GetHicon());
        initControls();
        // Min and max start empty, so adding stays off until updateBtnSate sees two numbers.
        xButtonCreate.Enabled = false;
        // Validates the loaded state so the OK button starts enabled or disabled correctly.
        TextBox_Name_TextChanged((TextBox)xBoxLongIdentifier);
    }

    private void initControls()
    {
        // While isModified is false, TextBox_Name_TextChanged returns early, so filling the boxes triggers no
        // validation.
        isModified = false;
        ((Control)xBoxLongIdentifier).Text = VtabRange.Name;
        ((Control)xBoxDescription).Text = VtabRange.Description;
        ((Control)xBoxDefaultValue).Text = VtabRange.DefaultValue;
        ranges.Clear();
        // Ordering by key sorts the list by text, which the sorted insert in xButtonCreate_Click
        // relies on; keys "High" and "Low" give all High ranges first.
        foreach (var valueRanges in VtabRange.Verbs.OrderBy(v => v.Key))
        {
            foreach (var r in valueRanges.Value)
            {
                ranges.Add(new KeyValuePair<string, sRange>(valueRanges.Key, r));
            }
        }
        isModified = true;
        crRanges();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Delete acts only when the list has focus and a selection; other keys keep their normal
        // handling.
        if (keyData == Keys.Delete && xListRanges.Focused && xListRanges.SelectedItems.Count > 0)
        {
            menuItemDelete_Click(this, EventArgs.Empty);
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void buttonsClicked(object sender, EventArgs e)
    {
        var changed = true;
        switch ((ButtonsType)((Button)sender).Tag)
        {
            case ButtonsType.OK:
                // If CommitChanges fails, nothing is written and the dialog stays open.
                if (!CommitChanges())
                    return;
                var elementChanged = VtabRange.Name != ((Control)xBoxLongIdentifier).Text;
                VtabRange.Name = ((Control)xBoxLongIdentifier).Text;
                elementChanged |= VtabRange.Description != ((Control)xBoxDescription).Text;
                VtabRange.Description = ((Control)xBoxDescription).Text;
                var dv = ((Control)xBoxDefaultValue).Text.Trim();
                // A blank default value clears the element's value; that counts as a change only
                // if a value was there before.
                if (!string.IsNullOrEmpty(((Control)xBoxDefaultValue).Text.Trim()))
                {
                    if (VtabRange.DefaultValue != dv)
                    {
                        elementChanged |= changed;
                        VtabRange.DefaultValue = dv;
                    }
                }
                else
                {
                    elementChanged |= !string.IsNullOrEmpty(VtabRange.DefaultValue);
                    VtabRange.DefaultValue = null;
                }
                // Verbs is rebuilt only after ranges were added or deleted. Each text gets the
                // list of its ranges.
                if (modified)
                {
                    elementChanged |= changed;
                    VtabRange.Verbs = ranges.GroupBy(s => s.Key).ToDictionary(g => g.Key, g => g.Select(s => s.Value).ToList());
                }
                // A failed save leaves the element unregistered; a new node is added to
                // CompVTabRangeDict under its name and gets no ChangedType.
                if (!SaveNode(VtabRange, isNewNode))
                    return;
                if (isNewNode)
                {
                    GetProject().CompVTabRangeDict[VtabRange.Name] = VtabRange;
                    return;
                }
                if (elementChanged)
                    VtabRange.ChangedType = A2LChangedType.Changed;
                return;

            case ButtonsType.Copy:
                using (var referenceDlg = new SelectReferenceDlg(GetProject(), A2LType.COMPU_VTAB_RANGE, null))
                {
                    if (System.Windows.Forms.DialogResult.OK != referenceDlg.ShowDialog(this))
                        return;
                    var copy = referenceDlg.GetSelectedNode() as A2LCOMPU_VTAB_RANGE;
                    // The selected node is duplicated with its parent, and initControls reloads
                    // the boxes and the list from the duplicate.
                    VtabRange = new A2LCOMPU_VTAB_RANGE(copy, copy.Parent);
                    initControls();
                }
                break;
        }
    }

    void check_Changed(object sender, EventArgs e)
    {
        TextBox_Name_TextChanged((TextBox)xBoxLongIdentifier);
    }

    private protected override void TextBox_Name_TextChanged(TextBox sender)
    {
        // This runs while initControls fills the boxes, so it must return before any error is set.
        if (!isModified)
            return;
        base.TextBox_Name_TextChanged(sender);
        var SubmitButton = getButton(ButtonsType.OK);
        // An empty range list sets an error, which keeps OK disabled.
        if (ranges == null || ranges.Count == 0)
            SetError(xListRanges, ASAP2Demo.Properties.Resources.strEditTabNoData);
        SubmitButton.Enabled = !HasErrors();
    }

    private void xButtonCreate_Click(object sender, EventArgs e)
    {
        // If either bound fails to parse, the click does nothing.
        if (xBoxValueRangeMin.parseToNumeric(out double rangeMinimum) && xBoxValueRangeMax.parseToNumeric(out double rangeMaximum))
        {
            modified = true;
            // Any range already stored under the same text is replaced, so re-adding "Low"
            // overwrites its old bounds; the new entry keeps the text order.
            var text = ((Control)textBoxValueText).Text;
            ranges.RemoveAll(r => r.Key == text);
            // Finds the first text that sorts after the new one; with keys [A, C], text B goes to
            // index 1, while text D gets -1 and is appended.
            var index = ranges.FindIndex(r => string.Compare(r.Key, text) > 0);
            ranges.Insert(index < 0 ? ranges.Count : index, new KeyValuePair<string, sRange>(text, new sRange() { Min = rangeMinimum, Max = rangeMaximum }));
            crRanges();
            TextBox_Name_TextChanged((TextBox)xBoxLongIdentifier);
        }
    }

    /// <summary>
    /// List items follow the order of ranges, so list index i is ranges index i. Delete and
    /// selection rely on this.
    /// </summary>
    void crRanges()
    {
        xListRanges.BeginUpdate();
        xListRanges.Items.Clear();
        foreach (var kvRange in ranges)
        {
            // A line reads like "0 - 10  =>  Low"; the order of lines must match the order of
            // ranges.
            xListRanges.Items.Add($"{kvRange.Value.Min} - {kvRange.Value.Max}  =>  {kvRange.Key}");
        }
        xListRanges.EndUpdate();
        // Runs validation again so that the empty-list error follows the new count.
        TextBox_Name_TextChanged((TextBox)xBoxLongIdentifier);
    }

    private void menuItemDelete_Click(object sender, EventArgs e)
    {
        // Removing from the highest index down keeps the lower indices valid; with 1 and 3
        // selected, index 3 goes first, then index 1.
        var selIndices = xListRanges.SelectedIndices.Cast<int>().ToList();
        selIndices.Sort();
        for (var i = selIndices.Count - 1; i >= 0; i--)
        {
            ranges.RemoveAt(selIndices[i]);
            modified = true;
        }
        crRanges();
    }

    void xBoxesSelIndexChange(object sender, EventArgs e)
    {
        if (xListRanges.SelectedIndex < 0)
            return;
        // Copies the selected entry into the edit boxes, so Add Range with the same text then
        // replaces that entry.
        var states = ranges[xListRanges.SelectedIndex].Value;
        ((Control)xBoxValueRangeMin).Text = states.Min.ToString();
        ((Control)xBoxValueRangeMax).Text = states.Max.ToString();
        ((Control)textBoxValueText).Text = ranges[xListRanges.SelectedIndex].Key;
    }

    void updateBtnSate(object sender, EventArgs e)
    {
        double vMin, vMax;
        // Enabled only when both boxes are non-blank, both parse, and max is at least min; min 5
        // with max 3 keeps it disabled.
        xButtonCreate.Enabled = !string.IsNullOrEmpty(((Control)xBoxValueRangeMin).Text.Trim()) &&
            xBoxValueRangeMin.parseToNumeric(out vMin) &&
            !string.IsNullOrEmpty(((Control)xBoxValueRangeMax).Text.Trim()) &&
            xBoxValueRangeMax.parseToNumeric(out vMax) &&
            vMax >= vMin;
    }
}
