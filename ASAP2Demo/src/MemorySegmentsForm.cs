/*
 * Shows the memory segments of a data file in an OK/Cancel dialog. The constructor pairs each
 * segment with its usage percentage against the module's memory ranges, and with the name of a
 * declared memory segment at the same address when one exists, then passes the rows to a grid
 * control. SegmentRow supplies each column's text and icon, and SegmentRowComparer orders rows by
 * its current column with addresses breaking ties. RangeMapControl draws two lists of address
 * ranges as vertical bars scaled to its height: hatched for the first list and translucent cyan
 * for the second.
 */
using AppBase;
using bravelia.ASAP2;
using bravelia.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

#region class MemorySegmentsForm
internal sealed partial class MemorySegmentsForm : DialogForm
{
	#region class SegmentGridControl
	private sealed partial class SegmentGridControl : UserControl
	{
		private List<SegmentRow> items, visibleItems;
		private VirtualDataGridViewOwnerDraw<SegmentRow> segmentDisplayDataGridView;

		private readonly FilteredTextBoxColumn nameDataGridViewTextBoxColumn = new FilteredTextBoxColumn(), addressDataGridViewTextBoxColumn = new FilteredTextBoxColumn(), sizeDataGridViewTextBoxColumn = new FilteredTextBoxColumn();
		private readonly FilteredTextBoxColumn kbDataGridViewTextBoxColumn = new FilteredTextBoxColumn(), usageDataGridViewTextBoxColumn = new FilteredTextBoxColumn();
		private SegmentRowComparer sorter;

		#region Constructor
		public SegmentGridControl()
		{
			InitializeComponent();
		}
		#endregion

		#region OnLoad
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode) return;

			// Column 1 is the address column, so the grid first opens sorted by ascending address.
			sorter.SortColumn = 1;
			visibleItems.Sort(sorter);
			
			// The row handler is called directly so the rows are loaded before the columns are
			// sized to fit their content.
			segmentDisplayDataGridView_RetrieveVirtualRow(segmentDisplayDataGridView, EventArgs.Empty);
			segmentDisplayDataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

		}
		#endregion

		#region SegmentRowComparer
		internal sealed partial class SegmentRowComparer : IComparer<SegmentRow>
		{
			private DataGridView dataGridView;
			private int sortColumn;
			private bool sortReverse;

			public SegmentRowComparer(DataGridView dataGridView)
			{
				this.dataGridView = dataGridView;
				// sortColumn is still 0 at this point, so the descending glyph is placed on the
				// first column.
				this.dataGridView.Columns[sortColumn].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
			}

			public int Compare(SegmentRow a, SegmentRow b)
			{
				int result = 0;

				// Columns 2 and 3 both compare raw size because column 3 shows the same size in a
				// scaled unit. A column outside 0 to 4 leaves result at 0 and falls through to the
				// address tie-break.
				switch (sortColumn)
				{
					case 0:
						string sa = String.Empty, sb = String.Empty;
						a.getText(sortColumn, ref sa);
						b.getText(sortColumn, ref sb);
						result = sa.CompareTo(sb);
						break;
					case 1: result = a.Segment.Address.CompareTo(b.Segment.Address); break;
					case 2: case 3: result = a.Segment.Size.CompareTo(b.Segment.Size); break;
					case 4: result = a.UsagePercent.CompareTo(b.UsagePercent); break;
				}
				// Rows with equal names, sizes or usage are ordered by address. Column 1 already
				// compares addresses, so it needs no second key.
				if (!(sortColumn == 1) && result == 0) result = a.Segment.Address.CompareTo(b.Segment.Address);
				// Reversal flips the sign and reduces the magnitude to 1. For example, -5 becomes
				// 1 and 3 becomes -1.
				if (sortReverse) result = result < 0 ? 1 : result > 0 ? -1 : 0;
				return result;
			}
		}
		#endregion
	}
	#endregion

	#region SegmentRow
	private sealed class SegmentRow : IDataGridViewRowData
	{
		public readonly MemorySegment Segment;
		public readonly double UsagePercent;
		public readonly string OwnerName;

		internal SegmentRow(MemorySegment segment, double usage, string name)
		{
			this.Segment = segment;
			this.UsagePercent = usage;
			this.OwnerName = name;
		}

		public void getText(int columnOrdinal, ref string val)
		{
			switch (columnOrdinal)
			{
				case 0:
					string desc = EnumDescConverter.GetDescription(Segment.PrgType);
					// Without an owner name the cell shows only the program-type description. With
					// one, the name comes first, and the description is wrapped between two fixed
					// strings.
					val = String.IsNullOrEmpty(OwnerName) ? desc : String.Concat(OwnerName, StringTable.aho(-1570952437), desc, StringTable.aho(-1570948816));
					break;
				case 1:
					val = Segment.Address.ToString(StringTable.aho(-1570952398));
					break;
				case 2:
					val = Segment.Size.ToString(StringTable.aho(-1570952398));
					break;
				case 3:
					// The divisor and unit string are chosen by size: below 1024 the raw size is
					// used, above 1024*1024 it is divided by 1024*1024, and otherwise by 1024. For
					// example, 2048 gives 2, while exactly 1048576 is not above the upper bound
					// and gives 1024.
					val = String.Format(StringTable.aho(-1570952390), Segment.Size < 1024 ? Segment.Size : Segment.Size > 1024 * 1024 ? Segment.Size / (1024 * 1024) : Segment.Size / 1024, Segment.Size < 1024 ? StringTable.aho(-1570952358) : Segment.Size > 1024 * 1024 ? StringTable.aho(-1570952365) : StringTable.aho(-1570952404));
					break;
				case 4:
					val = String.Format(StringTable.aho(-1570952382), UsagePercent);
					break;
			}
		}

		public void getCellPaintData(int columnOrdinal, out string text, out Image image, out Color foreColor, out Color backColor)
		{
			text = String.Empty;
			image = null;
			if (columnOrdinal == 0)
			{
				// Only the first column carries an image, chosen by whether the segment is
				// initialized; other columns get text alone.
				image = Segment.IsInitialized ? AppBase.Properties.Resources.online : AppBase.Properties.Resources.offline;
			}
			getText(columnOrdinal, ref text);
			foreColor = SystemColors.WindowText;
			backColor = Color.Empty;
		}
	}
	#endregion SegmentRow

	#region struct AddressRange
	/// <summary>
	/// In both places this struct is filled here, End is one past the last address: the range's
	/// Next, or the segment's address plus its size.
	/// </summary>
	private struct AddressRange
	{
		public long Start;
		public long End;
		public AddressRange(long _start, long _end)
		{
			Start = _start;
			End = _end;
		}
	}
	#endregion

	#region class RangeMapControl
	private sealed class RangeMapControl : Control
	{
		private readonly IList<AddressRange> list;
		private readonly IList<AddressRange> listSelection;
		private readonly int first, last;

		#region Constructor
		public RangeMapControl(IList<AddressRange> list, IList<AddressRange> listSelection)
		{
			this.BackColor = SystemColors.Info;
			this.list = list;
			this.listSelection = listSelection;

			// Only the first and last elements are read, so both lists are expected in ascending
			// address order. list must hold at least one range or indexing throws. An empty
			// selection is left out of the bounds through the MaxValue and MinValue sentinels.
			first = (int)Math.Min(list[0].Start, listSelection.Count == 0 ? long.MaxValue : listSelection[0].Start);
			last = (int)Math.Max(list[list.Count - 1].End, listSelection.Count == 0 ? long.MinValue : listSelection[listSelection.Count - 1].End);

			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

			Dock = DockStyle.Fill;
		}
		#endregion

		#region OnPaint
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle r = this.ClientRectangle;
			r.Inflate(-1, -1);
			float scale = ((float)r.Height - 1.0f) / ((float)last - first);
			e.Graphics.ScaleTransform(1.0f, scale);

			// TranslateTransform prepends by default, so an address y is shifted by -first before
			// scaling and lands at (y - first) * scale. For example, with first 0x1000, last
			// 0x2000 and a 200-pixel-high inner rectangle, scale is 199/4096 and address 0x1800
			// lands near 99.5.
			e.Graphics.TranslateTransform(0.0f, (float)-first);

			using (HatchBrush hatch = new HatchBrush(HatchStyle.BackwardDiagonal, Color.LightGray, Color.Transparent))
			using (Pen pen = new Pen(Color.Gray))
			{
				foreach (AddressRange rg in list)
				{
					Rectangle r2 = new Rectangle(new Point(r.Left, (int)rg.Start), new Size(r.Width, (int)(rg.End - rg.Start)));
					e.Graphics.FillRectangle(hatch, r2);
					e.Graphics.DrawRectangle(pen, r2);
				}
			}

			using (SolidBrush brush = new SolidBrush(Color.FromArgb(100, Color.Cyan)))
			using (Pen pen = new Pen(Color.Cyan))
			{
				foreach (AddressRange rg in listSelection)
				{
					Rectangle r2 = new Rectangle(new Point(r.Left, (int)rg.Start), new Size(r.Width, (int)(rg.End - rg.Start)));
					e.Graphics.FillRectangle(brush, r2);
					e.Graphics.DrawRectangle(pen, r2);
				}
			}

			using (Font font = new Font(StringTable.aho(-1570952463), Font.SizeInPoints))
			{
				// The transform is reset before drawing text so the font is not stretched by the
				// vertical scale. As a result, the label rectangles below multiply by scale
				// themselves.
				e.Graphics.ResetTransform();
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
				{
					sf.Alignment = StringAlignment.Far;
					sf.LineAlignment = StringAlignment.Far;
					using (SolidBrush brush = new SolidBrush(Color.Black))
					{
						foreach (AddressRange rg in list)
						{
							Rectangle r2 = new Rectangle(new Point(r.Left, (int)(rg.Start * scale)), new Size(r.Width, (int)((rg.End - rg.Start) * scale)));
							e.Graphics.DrawString(rg.ToString(), font, brush, r2, sf);
						}
					}
				}
				using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap)
				{
					Alignment = StringAlignment.Near,
					LineAlignment = StringAlignment.Near,
					Trimming = StringTrimming.EllipsisCharacter,
				})
				using (SolidBrush brush = new SolidBrush(Color.Black))
				{
					// Selection labels sit at the top-left of their rectangles and are trimmed
					// with an ellipsis, while the memory-range labels above sit at the
					// bottom-right.
					foreach (AddressRange rg in listSelection)
					{
						Rectangle r2 = new Rectangle(new Point(r.Left, (int)(rg.Start * scale)), new Size(r.Width, (int)((rg.End - rg.Start) * scale)));
						e.Graphics.DrawString(rg.ToString(), font, brush, r2, sf);
					}
				}
			}
		}
		#endregion
	}
	#endregion

	#region members

	private IContainer components;
	private SegmentGridControl segmentsDataGrid;
	private TableLayoutPanel tableLayoutPanel;
	#endregion

	#region Constructor
	
	/// <summary>
	/// Every public construction chains through here, so the dialog always has OK and Cancel
	/// buttons and its components built before any data is loaded.
	/// </summary>
	private MemorySegmentsForm()
		: base(ButtonsType.OKCancel, false, ButtonsType.None)
	{
		InitializeComponents();
	}
	#endregion

	#region MemorySegmentsForm
	internal MemorySegmentsForm(A2LPROJECT project, IDataFile dataFile)
		: this()
	{
		this.Icon = SystemIcons.Information;
		this.Text = project.Name + StringTable.aho(-1570952465);
		
		List<AddressRange> memoryList = new List<AddressRange>();
		// These module ranges are the basis for each segment's usage percentage below.
		MemoryRangeList ranges = project.getNode<A2LMODULE>(false).getMemoryRanges();
		foreach (MemoryRange mr in ranges)
		{
			memoryList.Add(new AddressRange(mr.Start, mr.Next));
		}

		
		List<SegmentRow> list = new List<SegmentRow>();

		List<AddressRange> rlist = new List<AddressRange>();
		// The null-conditional chain yields null when the module or its RefModPar is missing, and
		// every owner name is then null.
		var segments = project.getNode<A2LMODULE>(false)?.RefModPar?.getNodeList<A2LMEMORY_SEGMENT>(false); 
		foreach (MemorySegment seg in dataFile.SegmentList)
		{
			var cl = seg;
			// The end address is the segment's address plus its size, converted to uint before it
			// is widened back to long.
			rlist.Add(new AddressRange(cl.Address, (uint)(cl.Address + cl.Size)));
			// The owner name comes from the first declared memory segment whose RelativeAddress
			// equals this segment's address. With no match the name is null, and column 0 shows
			// only the description.
			list.Add(new SegmentRow(cl, cl.getUsageInPercent(ranges), segments?.FirstOrDefault(x => x.RelativeAddress == cl.Address)?.Name));
		}
		segmentsDataGrid.setSegmentList(list);
	}
	
	#endregion

	#region Dispose
	protected override void Dispose(bool a)
	{
		// The designer components are released only on an explicit Dispose call, not when running
		// from a finalizer.
		if (a)
		{
			if (this.components != null) this.components.Dispose();
		}
		base.Dispose(a);
	}

	#endregion
}
#endregion
