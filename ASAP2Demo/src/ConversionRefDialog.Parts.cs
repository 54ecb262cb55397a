using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Res = ASAP2Demo.Properties.Resources;

/// <summary>
/// The rest of ConversionRefDialog.ButtonPanel (ConversionRefDialog.cs): the dimension fields
/// (MATRIX_DIM/NUMBER) behind the add and delete buttons.
/// </summary>
internal partial class ConversionRefDialog
{
	internal sealed partial class ButtonPanel
	{
		private readonly List<NumericUpDown> fields = new List<NumericUpDown>();
		private int rowCount;

		/// <summary>
		/// True places the fields after the buttons, false in front of them.
		/// </summary>
		internal void SetFlag(bool inverse) { m_bInverse = inverse; }

		internal void AddValueChangedHandler(EventHandler handler) { m_moveHandler += handler; }

		/// <summary>
		/// One field each dimension; no dimensions leaves no row.
		/// </summary>
		internal void Load(int[] dims)
		{
			loadRows(dims != null && dims.Length > 0 ? 1 : 0);
			foreach (int dim in dims ?? new int[0])
				addField(dim);
			UpdateRows();
		}

		/// <summary>
		/// 0 removes the fields; a row takes columns through LoadColumns.
		/// </summary>
		internal void loadRows(int rows)
		{
			rowCount = rows;
			if (rows == 0)
				while (fields.Count > 0)
					removeField();
		}

		internal int GetRowCount() { return rowCount; }

		/// <summary>
		/// Adds fields of 1 up to count.
		/// </summary>
		internal void LoadColumns(int count)
		{
			while (fields.Count < count)
				addField(1);
			UpdateRows();
		}

		internal void UpdateRows()
		{
			Controls[0].Enabled = rowCount > 0 && fields.Count < addMaxEntries;
			Controls[1].Enabled = fields.Count > 1;
		}

		/// <summary>
		/// The dimensions, null without a row.
		/// </summary>
		internal int[] getValues()
		{
			return fields.Count == 0 ? null : fields.Select(f => (int)f.Value).ToArray();
		}

		private void addField(int value)
		{
			var field = new NumericUpDown { Minimum = 1, Maximum = ushort.MaxValue, Value = Math.Max(1, Math.Min(ushort.MaxValue, value)), Width = 60 };
			field.ValueChanged += (s, e) => m_moveHandler?.Invoke(this, e);
			fields.Add(field);
			Controls.Add(field);
			if (!m_bInverse)
				Controls.SetChildIndex(field, fields.Count - 1);
		}

		private void removeField()
		{
			var field = fields[fields.Count - 1];
			fields.Remove(field);
			Controls.Remove(field);
			field.Dispose();
		}

		private void OnAddEntries(object sender, EventArgs e)
		{
			if (rowCount == 0 || fields.Count >= addMaxEntries)
				return;
			addField(1);
			UpdateRows();
			m_moveHandler?.Invoke(this, e);
		}

		private void OnDeleteEntries(object sender, EventArgs e)
		{
			if (fields.Count <= 1)
				return;
			removeField();
			UpdateRows();
			m_moveHandler?.Invoke(this, e);
		}

		private void CreateMenu()
		{
			ContextMenuStrip = new ContextMenuStrip();
			ContextMenuStrip.Items.Add(new ToolStripMenuItem(AppBase.Properties.Resources.strTDAdd, Res.PlusGreen, OnAddEntries));
			ContextMenuStrip.Items.Add(new ToolStripMenuItem(AppBase.Properties.Resources.strTDDel, Res.MinusBlue, OnDeleteEntries));
		}
	}
}
