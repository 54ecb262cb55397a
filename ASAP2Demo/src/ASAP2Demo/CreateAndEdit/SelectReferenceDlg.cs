/*
 * A dialog for picking A2L nodes of one kind from a project. It has two modes, chosen in the
 * constructor. When a references list is passed, a checked list allows several picks. Without one,
 * a plain list allows a single pick, and a double-click accepts it. Typing in the filter box
 * starts a timer that later calls UpdateList, which rebuilds the visible list from the candidate
 * set by matching each node's display text. UpdateState keeps the OK button and the counter label
 * in step with the checked set or the current selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using bravelia.ASAP2;

namespace ASAP2Demo.CreateAndEdit {
	sealed class SelectReferenceDlg : AppBase.DialogForm {
#region types
		/// <summary>
		/// Draws each row from three parts laid out by the row height. For a height of 16, the
		/// checkbox is 14x14 at x+1, the icon is 14x14 at x+17, and the text starts at x+32 with a
		/// width shrunk by 32.
		/// </summary>
		sealed class CheckedItemListBox: CheckedListBox {
			public CheckedItemListBox() {

			}
			protected override void OnDrawItem(DrawItemEventArgs e) {
				A2LNAMEDNODE obj;
				// An index of -1 (for example on an empty list) or an item that is not a named
				// node falls back to default drawing.
				if(e.Index < 0 || e.Index >= Items.Count || (obj = Items[e.Index] as A2LNAMEDNODE) == null) {
					base.OnDrawItem(e);
					return;
				}
				Rectangle rect = e.Bounds;
				e.Graphics.FillRectangle(SystemBrushes.Window, rect);
				rect.Width = rect.Height;
				rect.Inflate(-1, -1);
				// An indeterminate state is drawn as unchecked.
				ButtonState st = GetItemCheckState(e.Index) == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal;
				ControlPaint.DrawCheckBox(e.Graphics, rect, st);
				rect.Offset(e.Bounds.Height, 0);
				e.Graphics.DrawImage(MainView.getSmallImage(obj), rect);
				rect = e.Bounds;
				rect.Offset(2 * e.Bounds.Height, 0);
				rect.Width -= 2 * e.Bounds.Height;
				TextRenderer.DrawText(e.Graphics, GetDisplayText(obj), Font, rect, SystemColors.WindowText, TextFormatFlags.EndEllipsis);
			}
		}
		/// <summary>
		/// Single-select list row: the icon fills a square as wide as the row is high, then the
		/// text follows in selection-aware colours.
		/// </summary>
		internal sealed class ItemListBox: AppBase.ExListBox {
			public ItemListBox() {
				
			}
			protected override void OnDrawItem(DrawItemEventArgs e) {
				A2LNAMEDNODE obj;
				if(e.Index < 0 || e.Index >= Items.Count || (obj = Items[e.Index] as A2LNAMEDNODE) == null) {
					base.OnDrawItem(e);
					return;
				}
				Color clr = (e.State & DrawItemState.Selected) > 0 ? SystemColors.Highlight : SystemColors.Window;
				Rectangle rect = e.Bounds;
				using(SolidBrush brush = new SolidBrush(clr)) {
					e.Graphics.FillRectangle(brush, rect);

					rect.Width = rect.Height;
					e.Graphics.DrawImage(MainView.getSmallImage(obj), rect);

					rect = e.Bounds;
					rect.Offset(e.Bounds.Height, 0);
					rect.Width -= e.Bounds.Height;
					clr = (e.State & DrawItemState.Selected) > 0 ? SystemColors.HighlightText : SystemColors.WindowText;
					TextRenderer.DrawText(e.Graphics, GetDisplayText(obj), Font, rect, clr, TextFormatFlags.EndEllipsis);
				}
			}
		}
#endregion
#region fields
		/// <summary>
		/// Candidate nodes for the chosen type; UpdateList filters and sorts from this set.
		/// </summary>
		readonly HashSet<A2LNAMEDNODE> nodes;
		/// <summary>
		/// Nodes the user has checked. The set outlives list rebuilds, so checks survive a change
		/// of filter.
		/// </summary>
		public readonly HashSet<A2LNODE> checkedNodes = new HashSet<A2LNODE>();
		readonly CheckedItemListBox checkedListBox;
		readonly ListBox listBox;
		/// <summary>
		/// Zero means no filter update is pending; otherwise it holds the tick count of the first
		/// keystroke in the current burst.
		/// </summary>
		int filterTickCount;
		/// <summary>
		/// Stored by ScaleControl and applied in OnShown to whichever list box the constructor
		/// created.
		/// </summary>
		SizeF scaleFactor;
		IContainer components;
		AppBase.ExTextBox textBox1;
		System.Windows.Forms.Timer timer1;
		Label label9;
		PictureBox pictureBox2;
		TableLayoutPanel tableLayoutPanel1;
		LinkLabel linkLabel1;
		CheckBox checkBox1;
#endregion
#region C'tors
		public SelectReferenceDlg(A2LPROJECT project, A2LType type, ListBox references = null) {
			InitializeComponent();
			Text = references != null ? Properties.Resources.strEditReferences : Properties.Resources.strEditCopyFrom;
			pictureBox2.Image = AppBase.Properties.Resources.Filter2HS;
			switch(type) {
				case A2LType.CHARACTERISTIC:
					// For characteristics, nodes already in references are skipped here as well.
					nodes = new HashSet<A2LNAMEDNODE>(project.CharDict.Values.Where(node => references == null || !references.Items.Contains(node)));
					break;
				case A2LType.AXIS_PTS:
					// Axis points are taken from the characteristic dictionary, keeping only
					// A2LAXIS_PTS instances.
					nodes = new HashSet<A2LNAMEDNODE>(project.CharDict.Values.Where(node => node is A2LAXIS_PTS));
					break;
				case A2LType.RECORD_LAYOUT:
					// Only record layouts with function values and exactly one layout entry are
					// offered.
					nodes = new HashSet<A2LNAMEDNODE>(project.RecLayDict.Values.Where(node => node.FncValues != null && node.LayoutEntries.Count == 1));
					break;
				case A2LType.MEASUREMENT:
					nodes = new HashSet<A2LNAMEDNODE>(project.MeasDict.Values);
					break;
				case A2LType.COMPU_TAB:
					nodes = new HashSet<A2LNAMEDNODE>(project.CompTabDict.Values);
					break;
				case A2LType.COMPU_VTAB:
					nodes = new HashSet<A2LNAMEDNODE>(project.CompVTabDict.Values);
					break;
				case A2LType.COMPU_VTAB_RANGE:
					nodes = new HashSet<A2LNAMEDNODE>(project.CompVTabRangeDict.Values);
					break;
				case A2LType.COMPU_METHOD:
					nodes = new HashSet<A2LNAMEDNODE>(project.CompDict.Values);
					break;
				case A2LType.FUNCTION:
					nodes = new HashSet<A2LNAMEDNODE>(project.FuncDict.Values);
					break;
				case A2LType.GROUP:
					nodes = new HashSet<A2LNAMEDNODE>(project.GroupDict.Values);
					break;
				case A2LType.MOD_PAR:
					// Memory segments of the module's MOD_PAR. A missing module or MOD_PAR gives
					// an empty set.
					var memSegs = project.getNode<A2LMODULE>(false)?.RefModPar?.getNodeList<A2LMEMORY_SEGMENT>(false) ?? new List<A2LMEMORY_SEGMENT>();
					nodes = new HashSet<A2LNAMEDNODE>(memSegs);
					break;
			}
			if(references != null) {
				checkedListBox = new CheckedItemListBox {
					BorderStyle = BorderStyle.FixedSingle, CheckOnClick = true, Dock = DockStyle.Fill, IntegralHeight = false, TabIndex = 1, DrawMode = DrawMode.OwnerDrawFixed
				};
				checkedListBox.ItemCheck += OnItemCheck;
				tableLayoutPanel1.Controls.Add(checkedListBox, 0, 1);
				tableLayoutPanel1.SetColumnSpan(checkedListBox, 3);
				// Removes current references from the candidates; each item must cast to
				// A2LNAMEDNODE.
				foreach(object obj in references.Items)
					nodes.Remove((A2LNAMEDNODE)obj);
			} else {
				// The clear link and the counter only apply to multi-select mode.
				linkLabel1.Visible = label9.Visible = false;
				listBox = new ItemListBox {
					BorderStyle = BorderStyle.FixedSingle, Dock = DockStyle.Fill, IntegralHeight = false, TabIndex = 1
				};
				listBox.SelectedIndexChanged += OnListSelectedIndexChanged;
				listBox.DoubleClick += OnListDoubleClick;
				tableLayoutPanel1.Controls.Add(listBox, 0, 1);
				tableLayoutPanel1.SetColumnSpan(listBox, 3);
			}
			// Removed again in Dispose, because the static settings object would otherwise keep
			// this dialog reachable.
			Properties.Settings.Default.PropertyChanged += OnSettingsPropertyChanged;
		}
#endregion
#region Properties
		/// <summary>
		/// Returns null in multi-select mode, where listBox is null, or when nothing is selected.
		/// </summary>
		public A2LNAMEDNODE GetSelectedNode() { return listBox?.SelectedItem as A2LNAMEDNODE; }
#endregion
#region methods
		/// <summary>
		/// Toggling UseDescription changes every display text, so the list is refiltered and
		/// resorted.
		/// </summary>
		void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e) { if(e.PropertyName == "UseDescription") UpdateList(true); }
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified) { base.ScaleControl(factor, specified); scaleFactor = factor; }
		/// <summary>
		/// Uses the description only if the setting is on, the node implements IA2LDescription, and
		/// the description is non-empty; otherwise it uses Name.
		/// </summary>
		static string GetDisplayText(A2LNAMEDNODE node) { return Properties.Settings.Default.UseDescription && node is IA2LDescription obj && !string.IsNullOrEmpty(obj.Description) ? obj.Description : node.Name; }
		protected override void OnShown(EventArgs e) {
			checkedListBox?.Scale(scaleFactor);
			listBox?.Scale(scaleFactor);
			base.OnShown(e);
			UpdateState();
			UpdateList(true);
		}
		static int CompareNodes(A2LNAMEDNODE x, A2LNAMEDNODE y) { return GetDisplayText(x).CompareTo(GetDisplayText(y)); }
		/// <summary>
		/// Rebuilds the visible items from the candidate set. In multi-select mode, check marks are
		/// restored from checkedNodes. In single mode, the previous selection is restored after the
		/// refill.
		/// </summary>
		void UpdateList(bool sort) {
			Cursor.Current = Cursors.WaitCursor;
			var txt = textBox1.Text.Trim();
			var lst = new List<A2LNAMEDNODE>();
			foreach(A2LNAMEDNODE node in nodes) {
				if(IsFilteredOut(node, txt)) continue;
				lst.Add(node);
			}
			if(sort) lst.Sort((x, y) => CompareNodes(x, y));
			if(checkedListBox != null) {
				checkedListBox.BeginUpdate();
				checkedListBox.Items.Clear();
				checkedListBox.Items.AddRange(lst.ToArray());
				// SetItemChecked raises ItemCheck, which re-adds an already present node to
				// checkedNodes with no effect, then calls UpdateState.
				for(int i = 0; i < lst.Count; i++)
					if(checkedNodes.Contains(lst[i]))
						checkedListBox.SetItemChecked(i, true);
				checkedListBox.EndUpdate();
			} else {
				var selectedItem = listBox.SelectedItem;
				listBox.BeginUpdate();
				listBox.Items.Clear();
				listBox.Items.AddRange(lst.ToArray());
				if(selectedItem != null) listBox.SelectedItem = selectedItem;
				listBox.EndUpdate();
			}
			Cursor.Current = Cursors.Default;
		}
#endregion
#region events
		void OnFilterTextChanged(object sender, EventArgs e) {
			// Later keystrokes while an update is pending do not restart the wait.
			if(0 == filterTickCount) {
				filterTickCount = System.Environment.TickCount;
				timer1.Start();
			}
		}
		void OnFilterTimerTick(object sender, EventArgs e) {
			// The timer fires every 25 ms, and the list updates once 200 ms have passed since the
			// first keystroke. A keystroke at tick 1000 returns early on each tick until 1200,
			// then rebuilds.
			if(System.Environment.TickCount - filterTickCount < 200) return;
			timer1.Stop();
			filterTickCount = 0;
			UpdateList(true);
		}
		void UpdateState() {
			if(checkedListBox != null) {
				// The total is the size of the whole candidate set, not the filtered list.
				label9.Text = string.Format("Ausgewählt: {0}/{1}", checkedNodes.Count, nodes?.Count());
				getButton(ButtonsType.OK).Enabled = checkedNodes.Count > 0;
			} else
				getButton(ButtonsType.OK).Enabled = listBox.SelectedItem != null;
		}
		/// <summary>
		/// ItemCheck is raised before the state changes, so e.NewValue decides the update.
		/// </summary>
		void OnItemCheck(object sender, ItemCheckEventArgs e) {
			var node = (A2LNAMEDNODE)checkedListBox.Items[e.Index];
			switch(e.NewValue) {
				case CheckState.Checked:
					checkedNodes.Add(node);
					break;
				case CheckState.Unchecked:
					checkedNodes.Remove(node);
					break;
				case CheckState.Indeterminate:
				default:
					break;
			}
			UpdateState();
		}
		void OnListSelectedIndexChanged(object sender, EventArgs e) { UpdateState(); }
		/// <summary>
		/// Accepts the dialog only if the current selection enables OK.
		/// </summary>
		void OnListDoubleClick(object sender, EventArgs e) {
			UpdateState();
			var btn = getButton(ButtonsType.OK);
			if(btn.Enabled)
				btn.PerformClick();
		}
		void OnClearLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Also clears checks on nodes hidden by the current filter. The list is rebuilt so the
			// visible marks disappear too.
			checkedNodes.Clear();
			UpdateState();
			UpdateList(true);
		}
#endregion
#region Aufräumen
		protected override void Dispose(bool disposing) {
			Properties.Settings.Default.PropertyChanged -= OnSettingsPropertyChanged;
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}
#endregion
#region helpers
		bool IsFilteredOut(A2LNAMEDNODE node, string filter) {
			// An empty filter keeps every node. Otherwise a case-insensitive substring match on
			// the display text decides.
			if(string.IsNullOrEmpty(filter)) return false;
			return GetDisplayText(node).IndexOf(filter, 0, StringComparison.OrdinalIgnoreCase) < 0;
		}
#endregion
#region Windows Form Designer generated code
		void InitializeComponent() {
			components = new Container();
			linkLabel1 = new LinkLabel();
			tableLayoutPanel1 = new TableLayoutPanel();
			label9 = new Label();
			textBox1 = new AppBase.ExTextBox();
			pictureBox2 = new PictureBox();
			checkBox1 = new CheckBox();
			timer1 = new System.Windows.Forms.Timer(components);
			tableLayoutPanel1.SuspendLayout();
			((ISupportInitialize)pictureBox2).BeginInit();
			SuspendLayout();

			linkLabel1.AutoEllipsis = true;
			linkLabel1.AutoSize = true;
			tableLayoutPanel1.SetColumnSpan(linkLabel1, 2);
			linkLabel1.Dock = DockStyle.Top;
			linkLabel1.Location = new Point(9, 292);
			linkLabel1.Name = "linkLabel1";
			linkLabel1.Size = new Size(80, 13);
			linkLabel1.TabIndex = 3;
			linkLabel1.TabStop = true;
			linkLabel1.LinkClicked += OnClearLinkClicked;

			tableLayoutPanel1.AutoSize = true;
			tableLayoutPanel1.BackColor = SystemColors.Window;
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Controls.Add(linkLabel1, 0, 2);
			tableLayoutPanel1.Controls.Add(label9, 2, 2);
			tableLayoutPanel1.Controls.Add(textBox1, 1, 0);
			tableLayoutPanel1.Controls.Add(pictureBox2, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.Padding = new Padding(6);
			tableLayoutPanel1.RowCount = 4;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			tableLayoutPanel1.Size = new Size(368, 311);
			tableLayoutPanel1.TabIndex = 0;

			label9.AutoEllipsis = true;
			label9.Dock = DockStyle.Top;
			label9.Location = new Point(95, 292);
			label9.Name = "label9";
			label9.Size = new Size(264, 13);
			label9.TabIndex = 2;
			label9.TextAlign = ContentAlignment.TopRight;

			tableLayoutPanel1.SetColumnSpan(textBox1, 2);
			textBox1.Dock = DockStyle.Top;
			textBox1.Location = new Point(37, 9);
			textBox1.Name = "textBox1";
			textBox1.Size = new Size(322, 22);
			textBox1.TabIndex = 0;
			textBox1.TextChanged += OnFilterTextChanged;

			pictureBox2.Location = new Point(11, 11);
			pictureBox2.Margin = new Padding(5, 5, 3, 3);
			pictureBox2.Name = "pictureBox2";
			pictureBox2.Size = new Size(20, 20);
			pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
			pictureBox2.TabIndex = 4;
			pictureBox2.TabStop = false;

			checkBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			checkBox1.AutoSize = true;
			checkBox1.Checked = Properties.Settings.Default.UseDescription;
			checkBox1.DataBindings.Add(new Binding("Checked", Properties.Settings.Default, "UseDescription", true, DataSourceUpdateMode.OnPropertyChanged));
			checkBox1.Location = new Point(15, 323);
			checkBox1.Name = "checkBox1";
			checkBox1.Size = new Size(106, 17);
			checkBox1.TabIndex = 5;
			checkBox1.UseVisualStyleBackColor = true;

			timer1.Interval = 25;
			timer1.Tick += OnFilterTimerTick;

			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(368, 354);
			Controls.Add(checkBox1);
			Controls.Add(tableLayoutPanel1);
			Name = "SelectReferenceDlg";
			ShowHeader = false;
			Controls.SetChildIndex(tableLayoutPanel1, 0);
			Controls.SetChildIndex(checkBox1, 0);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			((ISupportInitialize)pictureBox2).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
#endregion
	}

}
