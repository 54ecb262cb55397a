/*
 * Lets the user pick one entry of a characteristic's conversion table and writes the matching raw
 * value back. The constructor fills a list from whichever table kind the conversion references.
 * ShowDialog finds the data provider, reads the current value and preselects its entry through
 * tabText. OK turns the selected text back into a raw number with toRaw and stores it. mProvider
 * is set only in this ShowDialog, so until it has run, OK has no data file and keeps the dialog
 * open.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Helpers;

namespace bravelia.VaMEditor
{
    /// <summary>
    /// Sets a characteristic whose conversion is a table to one of the table's entries. The value
    /// is written, on OK, to the data file of the view the dialog is shown for (its
    /// IDataProviderCtrl).
    /// </summary>
    public sealed class AdjustDictionaryDlg : DialogForm
    {
        readonly A2LCHARACTERISTIC mChar;
        readonly A2LCOMPU_TAB_BASE mTab;
        readonly ListBox lstEntries;
        IDataProviderCtrl mProvider;

        public AdjustDictionaryDlg(A2LCHARACTERISTIC charNode)
            : base(ButtonsType.OKCancel)
        {
            mChar = charNode;
            // Null when the characteristic has no conversion or its conversion has no table; the
            // list then stays empty and OK is refused.
            mTab = charNode.RefCompuMethod?.RefCompuTab;
            Text = HeaderText = charNode.Name;
            lstEntries = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            switch (mTab)
            {
                case A2LCOMPU_VTAB vtab:
                    lstEntries.Items.AddRange(vtab.Verbs.Values.Cast<object>().ToArray());
                    break;
                case A2LCOMPU_VTAB_RANGE vtabRange:
                    lstEntries.Items.AddRange(vtabRange.Verbs.Keys.Cast<object>().ToArray());
                    break;
                case A2LCOMPU_TAB ctab:
                    // Numeric table values are listed as invariant-culture text, the same form
                    // tabText produces, so the current value can be preselected by text equality.
                    lstEntries.Items.AddRange(ctab.Values.Values.Select(v => (object)v.ToString(CultureInfo.InvariantCulture)).ToArray());
                    break;
            }
            lstEntries.DoubleClick += (s, e) => getButton(ButtonsType.OK).PerformClick();
            Controls.Add(lstEntries);
            // Docked controls are laid out in reverse z-order, so bringing the list to the front
            // lets it fill whatever space the other docked controls leave.
            lstEntries.BringToFront();
            ClientSize = new Size(300, 320);
            getButton(ButtonsType.OK).Click += ok_Click;
        }

        /// <summary>Shows the dialog for owner, the view whose data file gets the value.</summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            mProvider = owner as IDataProviderCtrl ?? (owner as Control)?.getParent<IDataProviderCtrl>();
            IDataFile dataFile = mProvider?.GetDataFile();
            ICharValue value = dataFile != null ? CharacteristicValue.createValue(dataFile, mChar, ValueObjectFormat.Physical) : null;
            if (value != null)
                lstEntries.SelectedItem = tabText((double)value.Value);
            return base.ShowDialog(owner);
        }

        string tabText(double raw)
        {
            switch (mTab)
            {
                case A2LCOMPU_VTAB vtab: return vtab.toPhysical(raw);
                case A2LCOMPU_VTAB_RANGE vtabRange: return vtabRange.toPhysical(raw);
                case A2LCOMPU_TAB ctab: return ctab.toPhysical(raw).ToString(CultureInfo.InvariantCulture);
            }
            return null;
        }

        double toRaw(string text)
        {
            switch (mTab)
            {
                case A2LCOMPU_VTAB vtab: return vtab.toRaw(text);
                case A2LCOMPU_VTAB_RANGE vtabRange: return vtabRange.toRaw(text);
                case A2LCOMPU_TAB ctab: return ctab.toRaw(text);
            }
            // NaN marks that there is no table conversion, and ok_Click refuses it.
            return double.NaN;
        }

        void ok_Click(object sender, EventArgs e)
        {
            IDataFile dataFile = mProvider?.GetDataFile();
            ICharValue value = dataFile != null ? CharacteristicValue.createValue(dataFile, mChar, ValueObjectFormat.Physical) : null;
            double raw = lstEntries.SelectedItem is string text ? toRaw(text) : double.NaN;
            // Table conversions keep the raw value in the physical format.
            if (value == null || double.IsNaN(raw))
            {
                // Setting None keeps the modal dialog open instead of closing it with OK, both
                // here and when setValue fails.
                DialogResult = DialogResult.None;
                return;
            }
            value.Value = raw;
            if (!CharacteristicValue.setValue(dataFile, value, null))
                DialogResult = DialogResult.None;
        }
    }
}
