// The rest of MemorySegmentsForm (MemorySegmentsForm.cs): its layout and the segment grid.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppBase;

internal sealed partial class MemorySegmentsForm
{
	/// <summary>
	/// Index 0 makes the table the last docked control, so its Fill takes only the space that the
	/// form's other docked controls leave.
	/// </summary>
	private void InitializeComponents()
	{
		components = new System.ComponentModel.Container();
		segmentsDataGrid = new SegmentGridControl { Dock = DockStyle.Fill };
		tableLayoutPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1 };
		tableLayoutPanel.Controls.Add(segmentsDataGrid, 0, 0);
		ClientSize = new System.Drawing.Size(560, 320);
		Controls.Add(tableLayoutPanel);
		Controls.SetChildIndex(tableLayoutPanel, 0);
	}

	private sealed partial class SegmentGridControl
	{
		/// <summary>
		/// The grid runs in virtual mode and reads its rows from visibleItems. A header click sorts
		/// that list in place and repaints it. The sorter is created after the handler, but the
		/// handler only runs on a click.
		/// </summary>
		private void InitializeComponent()
		{
			items = new List<SegmentRow>();
			visibleItems = new List<SegmentRow>();
			segmentDisplayDataGridView = new VirtualDataGridViewOwnerDraw<SegmentRow>(visibleItems);
			nameDataGridViewTextBoxColumn.HeaderText = ASAP2Demo.Properties.Resources.strName;
			addressDataGridViewTextBoxColumn.HeaderText = ASAP2Demo.Properties.Resources.strAddress;
			sizeDataGridViewTextBoxColumn.HeaderText = ASAP2Demo.Properties.Resources.strSize;
			kbDataGridViewTextBoxColumn.HeaderText = ASAP2Demo.Properties.Resources.strSize;
			usageDataGridViewTextBoxColumn.HeaderText = "%";
			foreach (var col in new[] { nameDataGridViewTextBoxColumn, addressDataGridViewTextBoxColumn, sizeDataGridViewTextBoxColumn, kbDataGridViewTextBoxColumn, usageDataGridViewTextBoxColumn })
			{
				col.SortMode = DataGridViewColumnSortMode.Programmatic;
				segmentDisplayDataGridView.Columns.Add(col);
			}
			segmentDisplayDataGridView.VirtualMode = true;
			segmentDisplayDataGridView.AllowUserToAddRows = segmentDisplayDataGridView.AllowUserToDeleteRows = segmentDisplayDataGridView.AllowUserToResizeRows = false;
			segmentDisplayDataGridView.RowHeadersVisible = false;
			segmentDisplayDataGridView.ReadOnly = true;
			segmentDisplayDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			segmentDisplayDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			segmentDisplayDataGridView.Dock = DockStyle.Fill;
			segmentDisplayDataGridView.ColumnHeaderMouseClick += (s, e) =>
			{
				sorter.SortColumn = e.ColumnIndex;
				visibleItems.Sort(sorter);
				segmentDisplayDataGridView.Invalidate();
			};
			sorter = new SegmentRowComparer(segmentDisplayDataGridView);
			Controls.Add(segmentDisplayDataGridView);
		}

		/// <summary>
		/// The grid was given the visibleItems object when it was created, so its contents are
		/// replaced rather than the list itself.
		/// </summary>
		internal void setSegmentList(List<SegmentRow> list)
		{
			items = list;
			visibleItems.Clear();
			visibleItems.AddRange(list);
		}

		/// <summary>
		/// Shows the rows of visibleItems.
		/// </summary>
		private void segmentDisplayDataGridView_RetrieveVirtualRow(object sender, EventArgs e)
		{
			segmentDisplayDataGridView.RowCount = visibleItems.Count;
			segmentDisplayDataGridView.Invalidate();
		}

		internal sealed partial class SegmentRowComparer
		{
			/// <summary>
			/// The sort column; setting the same column again reverses the order.
			/// </summary>
			internal int SortColumn
			{
				get { return sortColumn; }
				set
				{
					// Clicking the same column twice reverses the order; clicking another column
					// sorts it ascending again.
					sortReverse = value == sortColumn && !sortReverse;
					dataGridView.Columns[sortColumn].HeaderCell.SortGlyphDirection = SortOrder.None;
					sortColumn = value;
					dataGridView.Columns[sortColumn].HeaderCell.SortGlyphDirection = sortReverse ? SortOrder.Descending : SortOrder.Ascending;
				}
			}
		}
	}
}
