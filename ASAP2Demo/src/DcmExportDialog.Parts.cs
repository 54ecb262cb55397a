// The rest of DcmExportDialog.CharacteristicGrid (DcmExportDialog.cs): the grid of characteristics
// with a check box each, its filter (all or changed values only), counts and sorting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using Properties = ASAP2Demo.Properties;

internal sealed partial class DcmExportDialog
{
	private sealed partial class CharacteristicGrid
	{
		/// <summary>
		/// In virtual mode the grid reads m_Filtered by row index, so filtering clears and refills
		/// this same list instead of replacing it.
		/// </summary>
		private void InitializeComponent()
		{
			m_Data = new List<CharacteristicRow>();
			m_Filtered = new List<CharacteristicRow>();
			m_dgvCPoint = new VirtualDataGridViewOwnerDraw<CharacteristicRow>(m_Filtered);
			m_dgvCPoint.SuspendLayout();
			colCheckBox.HeaderText = Properties.Resources.strName;
			colType.HeaderText = Properties.Resources.strType;
			colFunction.HeaderText = "Function";
			colPointName.HeaderText = "Description";
			colPointName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			foreach (FilteredTextBoxColumn col in new FilteredTextBoxColumn[] { colCheckBox, colType, colFunction, colPointName })
			{
				col.SortMode = DataGridViewColumnSortMode.Programmatic;
				col.PreferredWidthNeeded += m_dgvCPoint.colPreferredWidthNeeded;
				m_dgvCPoint.Columns.Add(col);
			}
			m_dgvCPoint.VirtualMode = true;
			m_dgvCPoint.AllowUserToDeleteRows = m_dgvCPoint.AllowUserToResizeRows = m_dgvCPoint.AllowUserToAddRows = false;
			m_dgvCPoint.BackgroundColor = System.Drawing.SystemColors.Window;
			m_dgvCPoint.BorderStyle = BorderStyle.None;
			m_dgvCPoint.CellBorderStyle = DataGridViewCellBorderStyle.None;
			m_dgvCPoint.EditMode = DataGridViewEditMode.EditProgrammatically;
			m_dgvCPoint.RowHeadersVisible = false;
			m_dgvCPoint.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			m_dgvCPoint.ReadOnly = true;
			m_dgvCPoint.Dock = DockStyle.Fill;
			m_dgvCPoint.FilterUpdate += DCMParameterList_DataGridView_RegisterChangedValuesEvent;
			m_dgvCPoint.ColumnHeaderMouseClick += OnHeaderClick;
			m_dgvCPoint.CellMouseClick += OnCellClick;
			m_dgvCPoint.ResumeLayout();
			m_pSortComparer = new RowComparer(m_dgvCPoint);
			Controls.Add(m_dgvCPoint);
		}

		internal void SetData(List<CharacteristicRow> rows, ICollection<A2LRECORD_LAYOUT_REF> changedValues)
		{
			// Stores the rows without filtering them again; m_Filtered changes only when the
			// filter handler runs.
			m_Data = rows;
			m_ChangedValues = changedValues;
		}

		internal IEnumerable<A2LCHARACTERISTIC> GetCheckedCharacteristics()
		{
			// Only the shown rows count, returned as a list built at the time of the call.
			return m_Filtered.Where(r => r.IsChecked).Select(r => r.Characteristic).ToList();
		}

		/// <summary>
		/// Checks or unchecks the shown rows.
		/// </summary>
		internal void CheckAll(bool check)
		{
			foreach (var row in m_Filtered)
				row.SetChecked(check);
		}

		internal void GetCounts(out int total, out int shown, out int selected)
		{
			total = m_Data.Count;
			shown = m_Filtered.Count;
			selected = m_Filtered.Count(r => r.IsChecked);
		}

		/// <summary>
		/// Shows the rows that pass the column filters and, with the second filter entry, only the
		/// changed values.
		/// </summary>
		internal void DCMParameterList_DataGridView_RegisterChangedValuesEvent(object sender, EventArgs e)
		{
			// Entry 1 of the global filter means changed values only; any other index shows all
			// rows.
			bool changedOnly = Properties.Settings.Default.DCMExportGlobalFilterIndex == 1;
			m_Filtered.Clear();
			foreach (var row in m_Data)
			{
				// Without a set of changed values, no row passes the changed-only filter.
				if (changedOnly && (m_ChangedValues == null || !m_ChangedValues.Contains(row.Characteristic)))
					continue;
				bool filtered = false;
				// A row drops out as soon as one column's filter rejects its text.
				for (int i = 0; i < m_dgvCPoint.Columns.Count && !filtered; i++)
				{
					string text = string.Empty;
					row.getText(i, ref text);
					filtered = ((FilteredTextBoxColumn)m_dgvCPoint.Columns[i]).isFiltered(text);
				}
				if (!filtered)
					m_Filtered.Add(row);
			}
			m_Filtered.Sort(m_pSortComparer);
			// The grid's row count follows the filtered list, and the parent's count label is
			// refreshed last.
			m_dgvCPoint.RowCount = m_Filtered.Count;
			m_dgvCPoint.Invalidate();
			this.getParent<DcmExportDialog>()?.m_lblInfo_RtB();
		}

		private void OnHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			m_pSortComparer.SetSortColumn(e.ColumnIndex);
			m_Filtered.Sort(m_pSortComparer);
			m_dgvCPoint.Invalidate();
		}

		/// <summary>
		/// A click on the check box square of the first column toggles the row.
		/// </summary>
		private void OnCellClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Only clicks in a strip at the column's left, as wide as a row is high, toggle the
			// row; with rows 22 high, a click at X 30 is ignored.
			if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= m_Filtered.Count || e.X > m_dgvCPoint.RowTemplate.Height)
				return;
			m_Filtered[e.RowIndex].SetChecked(!m_Filtered[e.RowIndex].IsChecked);
			m_dgvCPoint.InvalidateRow(e.RowIndex);
			this.getParent<DcmExportDialog>()?.m_lblInfo_RtB();
		}

		internal sealed partial class RowComparer
		{
			/// <summary>
			/// Sorts by the column; again on the same column reverses the order.
			/// </summary>
			internal void SetSortColumn(int column)
			{
				// A new column always starts ascending; the same column flips on each click:
				// ascending, descending, ascending.
				m_bSortingDescending = column == m_iSortOrderColumn && !m_bSortingDescending;
				m_iSortOrderColumn = column;
			}
		}
	}
}
