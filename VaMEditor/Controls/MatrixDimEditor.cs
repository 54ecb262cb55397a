using System;
using System.Linq;
using System.Windows.Forms;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// Edits the dimensions of an array (MATRIX_DIM): one number field a dimension, in order,
    /// followed by a button that adds a dimension and one that removes the last. The fields are
    /// the control's own children.
    /// </summary>
    public class MatrixDimEditor : FlowLayoutPanel
    {
        public MatrixDimEditor()
        {
            WrapContents = false;
            AddButton = new Button { Text = "+", Width = 24, Height = 23 };
            DeleteButton = new Button { Text = "-", Width = 24, Height = 23, Enabled = false };
            AddButton.Click += (s, e) => addDim(1);
            DeleteButton.Click += (s, e) => removeDim();
            Controls.Add(AddButton);
            Controls.Add(DeleteButton);
        }

        public event EventHandler ValueChanged;

        public Button AddButton { get; }
        public Button DeleteButton { get; }

        NumericUpDown[] fields => Controls.OfType<NumericUpDown>().ToArray();

        void addDim(int value)
        {
            var field = new NumericUpDown { Minimum = 1, Maximum = ushort.MaxValue, Value = value, Width = 60 };
            field.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(field);
            Controls.SetChildIndex(field, fields.Length - 1);
            DeleteButton.Enabled = true;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void removeDim()
        {
            NumericUpDown[] all = fields;
            if (all.Length == 0)
                return;
            Controls.Remove(all[all.Length - 1]);
            all[all.Length - 1].Dispose();
            DeleteButton.Enabled = all.Length > 1;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Shows dims, one field each.</summary>
        public void setMaxtrixDim(int[] dims)
        {
            while (fields.Length > 0)
                removeDim();
            foreach (int dim in dims ?? new int[0])
                addDim(Math.Max(1, Math.Min(ushort.MaxValue, dim)));
        }

        /// <summary>The dimensions, null when there are none.</summary>
        public int[] toArray()
        {
            NumericUpDown[] all = fields;
            return all.Length == 0 ? null : all.Select(f => (int)f.Value).ToArray();
        }
    }
}
