using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Helpers;
using bravelia.VaMEditor.Controls;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor
{
    /// <summary>
    /// Changes the numeric values of a characteristic, in the format the tables show: sets them
    /// to the typed number, adds it or multiplies by it. Without cells every value changes, else
    /// those of the value table's cells. OK is refused while a result lies outside the limits;
    /// afterwards CharValue holds the changed values (nothing is written here).
    /// </summary>
    public sealed class AdjustNumericValuesDlg : DialogForm
    {
        enum Operation { Set, Add, Multiply }

        readonly A2LCHARACTERISTIC mChar;
        readonly int[] mIndices;
        readonly ComboBox cboOperation;
        readonly TextBox txtValue;

        public AdjustNumericValuesDlg(IDataFile dataFile, A2LCHARACTERISTIC charNode, string initialText, DataGridViewSelectedCellCollection cells, int cellIndex)
            : base(ButtonsType.OKCancel)
        {
            mChar = charNode;
            CharValue = CharacteristicValue.createValue(dataFile, charNode, Settings.Default.ValueFormat);
            if (CharValue == null)
                throw new InvalidOperationException(charNode.Name);
            ValueTable table = ValueTable.from(CharValue);
            // The cells are those of the value table: row 0 and column 0 hold the axes.
            mIndices = cells == null
                ? Enumerable.Range(0, table.Values.Length).ToArray()
                : cells.Cast<DataGridViewCell>().Where(c => c.RowIndex > 0 && c.ColumnIndex > 0).Select(c => table.index(c.ColumnIndex - 1, c.RowIndex - 1)).Where(i => i < table.Values.Length).ToArray();

            Text = HeaderText = charNode.Name;
            DescriptionText = string.Format(CultureInfo.CurrentCulture, "{0} .. {1} {2}", charNode.LowerLimit, charNode.UpperLimit, charNode.Unit);
            cboOperation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 90 };
            cboOperation.Items.AddRange(Enum.GetNames(typeof(Operation)));
            cboOperation.SelectedIndex = 0;
            // Without typed text the field starts with the value of the current cell.
            int start = cells != null && cellIndex >= 0 && cellIndex < mIndices.Length ? mIndices[cellIndex] : mIndices.FirstOrDefault();
            txtValue = new TextBox { Width = 160, Text = string.IsNullOrEmpty(initialText) && start < table.Values.Length ? format(table.Values[start]) : initialText };
            var row = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8), WrapContents = false };
            row.Controls.Add(cboOperation);
            row.Controls.Add(txtValue);
            Controls.Add(row);
            row.BringToFront();
            ClientSize = new Size(320, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            getButton(ButtonsType.OK).Click += ok_Click;
            Shown += (s, e) =>
            {
                txtValue.Focus();
                txtValue.SelectionStart = txtValue.TextLength;
            };
        }

        /// <summary>The characteristic's value with the changes made.</summary>
        public ICharValue CharValue { get; }

        string format(double value)
            => A2LCONVERSION_REF.toStringValue(value, CharValue.ValueFormat, mChar.RefRecordLayout?.FncValues?.DataType ?? DATA_TYPE.FLOAT64_IEEE, mChar.RefCompuMethod, mChar.DecimalCount);

        void ok_Click(object sender, EventArgs e)
        {
            errorProvider.SetError(txtValue, null);
            A2LCOMPU_METHOD method = mChar.RefCompuMethod;
            ValueObjectFormat valueFormat = CharValue.ValueFormat;
            if (!ValueInput.parse(txtValue.Text, valueFormat, method, out double input))
            {
                refuse(txtValue.Text);
                return;
            }
            double[] values = ValueTable.from(CharValue).Values;
            var results = new Dictionary<int, double>();
            foreach (int i in mIndices)
            {
                double result;
                switch ((Operation)cboOperation.SelectedIndex)
                {
                    case Operation.Add: result = values[i] + input; break;
                    case Operation.Multiply: result = values[i] * input; break;
                    default: result = input; break;
                }
                if (!ValueInput.isInLimits(result, valueFormat, method, mChar.LowerLimit, mChar.UpperLimit))
                {
                    refuse(format(result));
                    return;
                }
                results[i] = result;
            }
            // The table's values are the value's own.
            foreach (KeyValuePair<int, double> r in results)
                values[r.Key] = r.Value;
        }

        void refuse(string text)
        {
            errorProvider.SetError(txtValue, string.Format(CultureInfo.CurrentCulture, "{0}: {1} .. {2}", text, mChar.LowerLimit, mChar.UpperLimit));
            DialogResult = DialogResult.None;
        }
    }
}
