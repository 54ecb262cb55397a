using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Helpers;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// The values of a value block, curve, map or cuboid (or a measured array) laid out as a
    /// table: x runs along the columns, every other axis along the rows. For a MAP index x * ny + y,
    /// for a cuboid the first axis is the slowest, so flat index = x * Rows + row.
    /// </summary>
    internal sealed class ValueTable
    {
        internal double[] Values;
        internal double[][] Axes;
        internal int Columns;
        internal int Rows;

        internal static ValueTable from(ICharValue value)
        {
            var charValue = value as CharacteristicValue;
            double[] values = charValue != null ? charValue.getValues() : value.Value as double[] ?? new double[0];
            return create(values, charValue?.Axes);
        }

        internal static ValueTable create(double[] values, double[][] axes)
        {
            int columns = axes != null && axes.Length > 0 ? axes[0].Length : values.Length;
            columns = Math.Max(1, columns);
            return new ValueTable { Values = values, Axes = axes, Columns = columns, Rows = Math.Max(1, values.Length / columns) };
        }

        internal int index(int column, int row) => column * Rows + row;
    }

    /// <summary>
    /// The value table of a characteristic (value block, curve, map, cuboid) or a measured array.
    /// Row 0 holds the x axis, column 0 the y axis (map) or the indices of the other axes; the
    /// values fill the rest. A value typed into a cell is checked against the characteristic's
    /// limits, written to the value and to the host's data file (IDataProviderCtrl), and
    /// OnDataChanged is raised. Axis values are edited only when IsAxisEditLicensed.
    /// </summary>
    public class MultiValueCtrl : UserControl
    {
        readonly DataGridView mGrid;
        ICharValue mValue;
        A2LMEASUREMENT mMeasurement;
        ValueTable mTable;
        bool mFilling;

        public MultiValueCtrl()
        {
            mGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ColumnHeadersVisible = false,
                RowHeadersVisible = false,
                BackgroundColor = SystemColors.Window,
                BorderStyle = BorderStyle.None,
                SelectionMode = DataGridViewSelectionMode.CellSelect,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText,
            };
            mGrid.CellValidating += grid_CellValidating;
            mGrid.CellEndEdit += (s, e) => mGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = string.Empty;
            mGrid.SelectionChanged += grid_SelectionChanged;
            Controls.Add(mGrid);
        }

        /// <summary>Raised after a value or axis value was changed in the table.</summary>
        public event EventHandler OnDataChanged;

        /// <summary>True when the licence allows changing axis values.</summary>
        public bool IsAxisEditLicensed { get; set; }

        /// <summary>The chart that shows the same values; it marks the selected cells.</summary>
        public MultiValueGLCtrl GLCtrl { get; set; }

        /// <summary>Shows the values of a characteristic.</summary>
        public void update(ICharValue value)
        {
            mValue = value;
            mMeasurement = null;
            mTable = ValueTable.from(value);
            fill();
        }

        /// <summary>Shows the measured values of an array measurement (read only).</summary>
        public void update(A2LMEASUREMENT q)
        {
            mValue = null;
            mMeasurement = q;
            IDataProviderCtrl provider = this.getParent<IDataProviderCtrl>();
            int size = q.getArraySize();
            var values = new double[size];
            for (int i = 0; i < size; ++i)
                values[i] = provider?.GetMeasurementValue(q, Settings.Default.ValueFormat, -1, i) ?? double.NaN;
            int[] dims = q.MatrixDim;
            double[][] axes = dims != null && dims.Length > 1 ? new[] { Enumerable.Range(0, dims[0]).Select(i => (double)i).ToArray() } : null;
            mTable = ValueTable.create(values, axes);
            fill();
        }

        public void clearSelection() => mGrid.ClearSelection();

        A2LCHARACTERISTIC Characteristic => mValue?.Characteristic;

        ValueObjectFormat Format => mValue?.ValueFormat ?? Settings.Default.ValueFormat;

        bool isReadOnly => mValue == null || Characteristic.isReadOnly();

        List<A2LAXIS_DESCR> axisDescriptions() => Characteristic?.getNodeList<A2LAXIS_DESCR>() ?? new List<A2LAXIS_DESCR>();

        DATA_TYPE valueDataType()
        {
            if (mMeasurement != null)
                return mMeasurement.DataType;
            return Characteristic.RefRecordLayout?.FncValues?.DataType ?? DATA_TYPE.FLOAT64_IEEE;
        }

        DATA_TYPE axisDataType(int axis) => Characteristic?.RefRecordLayout?.getAxisPts(axis)?.DataType ?? valueDataType();

        string format(double value, DATA_TYPE dataType, A2LCOMPU_METHOD method, byte decimals)
            => A2LCONVERSION_REF.toStringValue(value, Format, dataType, method, decimals);

        void fill()
        {
            mFilling = true;
            try
            {
                mGrid.Rows.Clear();
                mGrid.Columns.Clear();
                ValueTable t = mTable;
                A2LCONVERSION_REF node = (A2LCONVERSION_REF)Characteristic ?? mMeasurement;
                List<A2LAXIS_DESCR> descrs = axisDescriptions();
                for (int c = 0; c <= t.Columns; ++c)
                    mGrid.Columns.Add(new DataGridViewTextBoxColumn { SortMode = DataGridViewColumnSortMode.NotSortable });
                mGrid.Rows.Add(t.Rows + 1);
                DataGridViewCellStyle axisStyle = new DataGridViewCellStyle { BackColor = SystemColors.ControlLight, Font = new Font(mGrid.Font, FontStyle.Bold) };
                bool axisReadOnly = isReadOnly || !IsAxisEditLicensed;

                mGrid.Rows[0].Cells[0].ReadOnly = true;
                mGrid.Rows[0].Cells[0].Style = axisStyle;
                for (int c = 0; c < t.Columns; ++c)
                {
                    DataGridViewCell cell = mGrid.Rows[0].Cells[c + 1];
                    cell.Style = axisStyle;
                    bool hasAxis = t.Axes != null && t.Axes.Length > 0 && mValue != null;
                    cell.Value = hasAxis ? format(t.Axes[0][c], axisDataType(0), descrs.Count > 0 ? descrs[0].RefCompuMethod : null, node.DecimalCount) : c.ToString(CultureInfo.InvariantCulture);
                    cell.ReadOnly = !hasAxis || axisReadOnly;
                }
                for (int r = 0; r < t.Rows; ++r)
                {
                    DataGridViewCell cell = mGrid.Rows[r + 1].Cells[0];
                    cell.Style = axisStyle;
                    bool hasAxis = t.Axes != null && t.Axes.Length == 2 && mValue != null;
                    cell.Value = hasAxis ? format(t.Axes[1][r], axisDataType(1), descrs.Count > 1 ? descrs[1].RefCompuMethod : null, node.DecimalCount) : rowLabel(r);
                    cell.ReadOnly = !hasAxis || axisReadOnly;
                    for (int c = 0; c < t.Columns; ++c)
                    {
                        int i = t.index(c, r);
                        DataGridViewCell valueCell = mGrid.Rows[r + 1].Cells[c + 1];
                        valueCell.Value = i < t.Values.Length ? format(t.Values[i], valueDataType(), node.RefCompuMethod, node.DecimalCount) : string.Empty;
                        valueCell.ReadOnly = isReadOnly || i >= t.Values.Length;
                    }
                }
                mGrid.ForeColor = isReadOnly ? SystemColors.GrayText : SystemColors.WindowText;
            }
            finally
            {
                mFilling = false;
            }
        }

        /// <summary>
        /// The label of a row: its index, for a cuboid the indices on the axes after x and y.
        /// </summary>
        string rowLabel(int row)
        {
            double[][] axes = mTable.Axes;
            if (axes == null || axes.Length < 3)
                return row.ToString(CultureInfo.InvariantCulture);
            var parts = new List<string>();
            for (int k = axes.Length - 1; k >= 1; --k)
            {
                parts.Insert(0, (row % axes[k].Length).ToString(CultureInfo.InvariantCulture));
                row /= axes[k].Length;
            }
            return string.Join(";", parts);
        }

        void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (mFilling || !mGrid.IsCurrentCellInEditMode || !mGrid.IsCurrentCellDirty)
                return;
            if (setCellValue(e.RowIndex, e.ColumnIndex, Convert.ToString(e.FormattedValue, CultureInfo.CurrentCulture)))
                return;
            e.Cancel = true;
            mGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = string.Format(CultureInfo.CurrentCulture, "{0} .. {1}", limitsOf(e.RowIndex, e.ColumnIndex).Item1, limitsOf(e.RowIndex, e.ColumnIndex).Item2);
            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// The axis of a cell (0: x axis in row 0, 1: y axis in column 0), -1 for a value cell.
        /// </summary>
        static int axisOf(int row, int column) => row == 0 ? (column > 0 ? 0 : -2) : column == 0 ? 1 : -1;

        Tuple<double, double> limitsOf(int row, int column)
        {
            int axis = axisOf(row, column);
            if (axis >= 0)
            {
                List<A2LAXIS_DESCR> descrs = axisDescriptions();
                if (axis < descrs.Count)
                    return Tuple.Create(descrs[axis].LowerLimit, descrs[axis].UpperLimit);
            }
            return Tuple.Create(Characteristic?.LowerLimit ?? 0d, Characteristic?.UpperLimit ?? 0d);
        }

        /// <summary>
        /// Takes the text typed into a cell: refused (false) when the value is read only, the cell
        /// is an axis and axis editing is not licensed, the text is no number in the shown format,
        /// or its physical value lies outside the limits. Otherwise the value gets it, the host's
        /// data file is written and OnDataChanged raised.
        /// </summary>
        internal bool setCellValue(int row, int column, string text)
        {
            if (isReadOnly || mTable == null || row < 0 || column < 0 || row > mTable.Rows || column > mTable.Columns)
                return false;
            int axis = axisOf(row, column);
            if (axis == -2)
                return false;
            A2LCOMPU_METHOD method;
            if (axis >= 0)
            {
                List<A2LAXIS_DESCR> descrs = axisDescriptions();
                if (!IsAxisEditLicensed || mTable.Axes == null || axis >= mTable.Axes.Length || axis >= descrs.Count || axis == 1 && mTable.Axes.Length != 2)
                    return false;
                method = descrs[axis].RefCompuMethod;
            }
            else
                method = Characteristic.RefCompuMethod;
            if (!ValueInput.parse(text, Format, method, out double value))
                return false;
            Tuple<double, double> limits = limitsOf(row, column);
            if (!ValueInput.isInLimits(value, Format, method, limits.Item1, limits.Item2))
                return false;

            int[] indices = null;
            if (axis >= 0)
                mTable.Axes[axis][axis == 0 ? column - 1 : row - 1] = value;
            else
            {
                int i = mTable.index(column - 1, row - 1);
                if (i >= mTable.Values.Length)
                    return false;
                mTable.Values[i] = value;
                indices = new[] { i };
            }

            IDataFile dataFile = this.getParent<IDataProviderCtrl>()?.GetDataFile();
            if (dataFile != null)
                CharacteristicValue.setValue(dataFile, mValue, indices);
            OnDataChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        void grid_SelectionChanged(object sender, EventArgs e)
        {
            if (mFilling || GLCtrl == null || mTable == null)
                return;
            var selected = new List<int>();
            foreach (DataGridViewCell cell in mGrid.SelectedCells)
            {
                if (cell.RowIndex > 0 && cell.ColumnIndex > 0)
                    selected.Add(mTable.index(cell.ColumnIndex - 1, cell.RowIndex - 1));
            }
            GLCtrl.setSelection(selected);
        }

        /// <summary>Selects the cell of the value at flat index (from a click in the chart).</summary>
        internal void selectValue(int index)
        {
            if (mTable == null || index < 0 || index >= mTable.Values.Length)
                return;
            DataGridViewCell cell = mGrid.Rows[index % mTable.Rows + 1].Cells[index / mTable.Rows + 1];
            mGrid.ClearSelection();
            mGrid.CurrentCell = cell;
            cell.Selected = true;
        }
    }
}
