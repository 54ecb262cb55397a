/*
 * Lists the channels of an opened MDF file in a virtual grid, plots the checked ones in an
 * oscilloscope control, and moves that control's current time with a scroll bar, all inside a
 * docked document. The constructor builds allEntries once, sorted by name. ApplyFilter refills
 * visibleEntries from allEntries, and every grid row index points into visibleEntries, so the
 * handlers check the selection or bounds before indexing it. Toggling a row's check flag adds or
 * removes its channel block in the oscilloscope, which keeps the flags and the plotted set in
 * step. A settings listener is attached in ExtendView and detached in Dispose.
 */
namespace ASAP2Demo.MDF
{
	internal sealed class DocSignal : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		private bravelia.MDF.MDFReader myFile;
		/// <summary>
		/// Added to the window width to form the scroll bar's maximum, and also used as the
		/// starting position.
		/// </summary>
		private int myMaxSec;
		internal AppBase.VirtualDataGridViewOwnerDraw<LogEntry> SignalGrid;
		/// <summary>
		/// Every eligible channel, sorted by name and never filtered; removeAllOpenChannels walks
		/// this list so that checked rows hidden by the filter are cleared too.
		/// </summary>
		internal System.Collections.Generic.List<LogEntry> allEntries;
		/// <summary>
		/// Handed to the grid's constructor, so ApplyFilter keeps this same instance and only
		/// clears and refills it.
		/// </summary>
		internal System.Collections.Generic.List<LogEntry> visibleEntries;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip osciTooltip;
		private System.Windows.Forms.SplitContainer osciContainer;
		private bravelia.VaMEditor.Controls.OsciCtrl osci;
		private System.Windows.Forms.HScrollBar osciProgress;
		private AppBase.ExToolStrip signalsToolStrip;
		private System.Windows.Forms.ToolStripTextBox filterBox;
		private System.Windows.Forms.ToolStripButton caseSensitive;
		private System.Windows.Forms.ToolStripButton containsOnly;
		private System.Windows.Forms.ContextMenuStrip signalContextMenu;
		private System.Windows.Forms.ToolStripMenuItem filterSignalsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeAllOpenChannelsToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton PresentFilter;
		#region " constructors "
			/// <summary>
			/// Only builds the controls; the public constructor chains here so every control exists
			/// before it is configured.
			/// </summary>
			private DocSignal() {
				InitializeComponent();
			}


			/**
			 *	default constructor
			 * @param file file to open
			 */
			internal DocSignal(bravelia.MDF.MDFReader file, int maxSec)
				: this() {
				this.osci.MDFFile = myFile = file;
				myMaxSec = maxSec;
				// Must follow the assignment of myMaxSec, because updateProgress reads it to set
				// the scroll bar's Maximum.
				this.updateProgress(myMaxSec);
				caseSensitive.Image = AppBase.Properties.Resources.CaseSensitive;
				caseSensitive.Checked = ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive;
				caseSensitive.Text = bravelia.VaMEditor.Properties.Resources.strTTCaseSensitive;
				containsOnly.Image = bravelia.VaMEditor.Properties.Resources.SearchAny;
				containsOnly.Checked = ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly;
				containsOnly.Text = bravelia.VaMEditor.Properties.Resources.strTTContainsOnly;
				PresentFilter.Image = Properties.Resources.SelectFilter;
				filterSignalsToolStripMenuItem.Image = AppBase.Properties.Resources.Refresh;
				removeAllOpenChannelsToolStripMenuItem.Image = AppBase.Properties.Resources.DeleteHS;
				base.Icon = Properties.Resources.doc;
				
				// prepare data / list 
				allEntries = new System.Collections.Generic.List<LogEntry>();
				foreach (var sEntry in myFile.OpenChannels) {
					// Keeps FIXED_LENGTH channels whose signal type is at most REAL and whose
					// channel group holds at least two records.
					if (sEntry.ChannelType == bravelia.MDF.ChannelType.FIXED_LENGTH && sEntry.SignalType <= bravelia.MDF.SignalType.REAL && sEntry.CGBlock.RecordCount >= 2)
						allEntries.Add(new LogEntry(osci, sEntry));
				}
				// string.CompareTo compares by the current culture.
				allEntries.Sort(delegate(LogEntry s1, LogEntry s2) { return s1.GetName().CompareTo(s2.GetName()); });
				// lastFilteredList
				visibleEntries = new System.Collections.Generic.List<LogEntry>();

				// prepare my view
				SignalGrid = new AppBase.VirtualDataGridViewOwnerDraw<LogEntry>(visibleEntries);
				SignalGrid.ContextMenuStrip = signalContextMenu;
				ExtendView();
			}

			private void ExtendView() {
				/// - INIT DATAGRIDVIEW -
				SignalGrid.SuspendLayout();
				AppBase.FilteredCheckBoxColumn checkBoxColumn = new AppBase.FilteredCheckBoxColumn();
				checkBoxColumn.HeaderCell.Style.WrapMode = checkBoxColumn.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
				checkBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
				// The column is disabled and the grid is read-only, so a box only toggles through
				// myView_CellMouseClick or Space in ProcessCmdKey.
				checkBoxColumn.Enabled = false;
				checkBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
				SignalGrid.VirtualMode = true;
				SignalGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { checkBoxColumn });
				
				SignalGrid.AllowUserToDeleteRows = SignalGrid.AllowUserToResizeRows = SignalGrid.AllowUserToAddRows = false;
				SignalGrid.AllowUserToOrderColumns = true;
				SignalGrid.BackgroundColor = System.Drawing.SystemColors.Window;
				SignalGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
				SignalGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
				SignalGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
				SignalGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
				SignalGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
				SignalGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
				SignalGrid.EnableHeadersVisualStyles = true;
				SignalGrid.MultiSelect = false;
				SignalGrid.RowHeadersVisible = SignalGrid.ColumnHeadersVisible = false;
				SignalGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
				SignalGrid.ShowEditingIcon = SignalGrid.ShowRowErrors = SignalGrid.ShowCellErrors = false;
				SignalGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
				SignalGrid.StandardEnter = SignalGrid.StandardTab = SignalGrid.ReadOnly = true;

				SignalGrid.Dock = System.Windows.Forms.DockStyle.Fill;
				SignalGrid.AlwaysFillLastColumn = true;
				SignalGrid.EnableOnDemandTooltip = true;
				SignalGrid.ShowCellToolTips = false; //disable standard tooltip
				SignalGrid.TooltipTextNeeded += new System.EventHandler<AppBase.ToolTipTextNeededEventArgs>(this.logToolTip);
				SignalGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(myView_CellMouseClick);
				SignalGrid.SelectionChanged += new System.EventHandler(myView_SelectionChanged);
				SignalGrid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(myView_CellMouseDoubleClick);
				/// - VIEW INIT END -

				SignalGrid.Font = Properties.Settings.Default.ViewFont;
				SignalGrid.ResumeLayout();

				// insert SignalGrid
				osciContainer.Panel1.Controls.Add(SignalGrid);
				// Index 0 makes the grid the last control docked, so its Fill takes the space left
				// beside the tool strip.
				osciContainer.Panel1.Controls.SetChildIndex(SignalGrid, 0);

				ApplyFilter(false);
				
				// The settings object outlives this form; Dispose removes this handler so it stops
				// firing for a closed document.
				bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(VaMEditorSettings_PropertyChanged);
			}

			private void VaMEditorSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
				// A dark-background change alters the text colour chosen in getCellPaintData, so
				// the grid repaints. A window-width change recomputes the scroll range and keeps
				// the current position.
				switch(e.PropertyName) {
					case "_3DDarkBackground":
						SignalGrid.Invalidate();
						break;
					case "OsciXSeconds":
						this.updateProgress( osci.CurrentMSec );
						break;
					default:
						break;
				}
			}

			protected override void OnShown(System.EventArgs e) {
				base.OnShown (e);
				SignalGrid.AutoResizeColumns(System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells);
			}

			private void updateProgress(int value) {
				osciProgress.SuspendLayout();
				// fact is the window width in scroll units. Example: OsciXSeconds 2 gives fact
				// 200, and myMaxSec 5000 gives a range of 200..5200. A value of 50 moves to 200,
				// and a value of 9000 is clamped to 5200.
				int fact = bravelia.VaMEditor.Properties.Settings.Default.OsciXSeconds * 100;

				osciProgress.Minimum = fact;
				osciProgress.Maximum = myMaxSec + fact;

				value = System.Math.Min(value, osciProgress.Maximum);
				int pos = 0;
				try {
					// LargeChange equals one window, so a page click moves by the visible span.
					osciProgress.SmallChange = 10; osciProgress.LargeChange = fact;
						if((value - fact) < 0)
							pos = fact;
						else
							pos = value;
					osciProgress.Value = pos;
				} catch { }
					finally {
						osciProgress.ResumeLayout();
					}
					osci.CurrentMSec = pos;
			}

			void myView_CellMouseClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e) {
				// Only a click on a real row in column 0 counts, and only within the first
				// row-height pixels from the left edge, where the check box is drawn.
				if (e.ColumnIndex != 0 ||
					e.RowIndex < 0 || e.RowIndex >= visibleEntries.Count ||
					e.X > SignalGrid.RowTemplate.Height)
					return;
				toggleCheckBox(e.RowIndex);
			}

			void myView_CellMouseDoubleClick(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e) {
				// A double-click does the same as Return and the context-menu entry.
				filterSignalsToolStripMenuItem_Click(filterSignalsToolStripMenuItem, System.EventArgs.Empty);
			}

			private void toggleCheckBox( int inRow) {
				if (inRow < 0 || inRow >= visibleEntries.Count)
					return;
				LogEntry x = visibleEntries[inRow];
				x.SetChecked(!x.IsChecked);
				bravelia.MDF.ICNBLOCK tmpKey = x.GetBlock();

				// The oscilloscope starts hidden and becomes visible when the first channel is
				// added. The grid is invalidated because a row's background comes from the
				// channel's oscilloscope index.
				if (x.IsChecked) {
					osci.Visible = true;
					osci.@add(tmpKey);
				}
				else
					osci.@remove(tmpKey);
				SignalGrid.Invalidate();
			}

			void myView_SelectionChanged(object sender, System.EventArgs e) {
				int rIndx = this.SignalGrid.Rows.GetFirstRow(System.Windows.Forms.DataGridViewElementStates.Selected);
				// Selecting an unchecked row leaves the oscilloscope's selection unchanged.
				if(rIndx >= 0 && visibleEntries[rIndx].IsChecked)
					this.osci.select(visibleEntries[rIndx].GetBlock());
			}

			/**
			 * get selected row
			 */
			internal bravelia.MDF.ICNBLOCK GetSelectedBlock() {
				int row = this.SignalGrid.Rows.GetFirstRow(System.Windows.Forms.DataGridViewElementStates.Selected);
				// Null when no row is selected.
				if (row < 0)
					return null;
				else
					return visibleEntries[row].GetBlock();
			}

		#endregion

		// filters the entries into the visible list
		internal void ApplyFilter(bool searching) {
			visibleEntries.Clear();
			if(searching) {
				SignalGrid.SearchPattern = filterBox.Text;
				SignalGrid.SearchModeContainsOnly = ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly;
				System.Text.RegularExpressions.Regex regex = null;
				if(ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly)
					regex = new System.Text.RegularExpressions.Regex(AppBase.Extensions.escapeRegExSearchString(filterBox.Text),
					                                            ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive ?
					                                            	System.Text.RegularExpressions.RegexOptions.None :
					                                            	System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				System.Collections.Generic.List<LogEntry> tmpFiltered = new System.Collections.Generic.List<LogEntry>();
				bool ignoreCase = !ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive;
				foreach (LogEntry o in allEntries) {
					if((PresentFilter.Checked && !o.IsChecked)) continue;
					if(!string.IsNullOrEmpty(filterBox.Text)) {
						string txt = null;
						o.getText(0, ref txt);
						if((regex != null && !regex.Match(txt).Success) ||
							(regex == null && 
							 !txt.StartsWith(filterBox.Text, ignoreCase, System.Globalization.CultureInfo.InvariantCulture)))
							continue;
					}
					tmpFiltered.Add(o);
				}
				visibleEntries.AddRange(tmpFiltered);
			} else {
				SignalGrid.SearchPattern = null;
				visibleEntries.AddRange(allEntries);
			}
			// Clearing the rows and resetting RowCount makes the virtual grid request its cells
			// again for the new list.
			SignalGrid.Rows.Clear();
			SignalGrid.RowCount = visibleEntries.Count;
			SignalGrid.Refresh();
		}

		private void logToolTip(object sender, AppBase.ToolTipTextNeededEventArgs e) {
			if (bravelia.VaMEditor.Properties.Settings.Default.ViewToolTips) {
				bravelia.MDF.ICNBLOCK sig = visibleEntries[e.RowIndex].GetBlock();
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				string descr = sig.Description;
				// The description is skipped when it only repeats the name.
				if (!string.IsNullOrEmpty(descr) && descr != sig.Name)
					sb.Append(descr);
				double rate = sig.Rate;
				if (rate > 0)
					sb.Append(string.Format(" - {0:F3} ms", rate * 1000.0));
				e.TooltipText = sb.ToString();
				// The title is set only when there is text, so an empty tooltip stays empty.
				e.TooltipTitle = (sb.Length > 0 ? sig.Name : string.Empty);
			}
			else
				e.TooltipTitle = e.TooltipText = string.Empty;
		}

		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
			//allow context menu only if something is selected
			int row = this.SignalGrid.Rows.GetFirstRow(System.Windows.Forms.DataGridViewElementStates.Selected);
			// Cancelling with no selection keeps the menu entries from indexing a missing row.
			e.Cancel = row < 0;
		}


		// returns checked signals
		internal bravelia.MDF.ICNBLOCK[] GetCheckedBlocks() {
			// Only visible entries are scanned, so checked channels hidden by the current filter
			// are not returned.
			System.Collections.Generic.List<bravelia.MDF.ICNBLOCK> set = new System.Collections.Generic.List<bravelia.MDF.ICNBLOCK>();
			foreach (LogEntry o in visibleEntries) {
				if (o.IsChecked)
					set.Add(o.GetBlock());
			}
			return set.ToArray();
		}


		internal void SelectBlock(bravelia.MDF.ICNBLOCK signal) {
			int range = visibleEntries.Count - 1;
			// Scans from the end and stops at the first match. If the block is filtered out, the
			// selection is left unchanged.
			for (int sec = range; sec >= 0; sec--) {
				bravelia.MDF.ICNBLOCK key = visibleEntries[sec].GetBlock();
				if (signal == key) {
					this.SignalGrid.ClearSelection();
					this.SignalGrid.selectSingleRow(sec);
					return;
				}
			}
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message message, System.Windows.Forms.Keys keys) {
			switch( keys ) {
				case System.Windows.Forms.Keys.Return:
					filterSignalsToolStripMenuItem_Click(filterSignalsToolStripMenuItem, System.EventArgs.Empty);
					return true;
				case System.Windows.Forms.Keys.Space:
					int row = this.SignalGrid.Rows.GetFirstRow(System.Windows.Forms.DataGridViewElementStates.Selected);
					// Space toggles only while the grid has focus, so typing a space in filterBox
					// still reaches the box.
					if(row >= 0 && this.SignalGrid.Focused) {
						toggleCheckBox(row);
						return true;			// key swallowed
					}
					break;
			}
			return base.ProcessCmdKey(ref message, keys);
		}

		/**
		 *	Scroll event handler which moves the oscilloscope's current time
		 * @param sender	scroll bar
		 * @param e		event arguments
		 */
		private void myHScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e) {
			// Ignores scroll events that do not change the position.
			if(e.NewValue == e.OldValue) return;
			this.osci.CurrentMSec = e.NewValue;
		}

		private void CaseSensitiveCheckedChanged(object sender, System.EventArgs e) {
			// The mode is stored in application settings, which the constructor and ApplyFilter
			// read back.
			ASAP2Demo.Properties.Settings.Default.SearchModeCaseSensitive = caseSensitive.Checked;
			this.ApplyFilter(true);
		}

		private void containsOnlyCheckedChanged(object sender, System.EventArgs e) {
			ASAP2Demo.Properties.Settings.Default.SearchModeContainsOnly = containsOnly.Checked;
			this.ApplyFilter(true);
		}

		private void PresentFilterCheckedShow(object sender, System.EventArgs e) {
			this.ApplyFilter(true);
		}

		private void searchPatternChanged(object sender, System.EventArgs e) {
			// Typing turns off the checked-only filter, so the text search runs over all entries.
			this.PresentFilter.Checked = false;
			this.ApplyFilter(true);
			filterBox.Focus();
		}


		private void filterSignalsToolStripMenuItem_Click(object sender, System.EventArgs e) {
			// Asks the first MdfTreeForm among the dock panel's contents to show the selected
			// block. Does nothing without a selection or a tree form.
			int rIndx = this.SignalGrid.Rows.GetFirstRow(System.Windows.Forms.DataGridViewElementStates.Selected);
			if (rIndx < 0)
				return;
			foreach (WeifenLuo.WinFormsUI.Docking.IDockContent doc in this.DockPanel.Contents) {
				if (doc is MdfTreeForm) {
					((MdfTreeForm)doc).ShowBlock(visibleEntries[rIndx].GetBlock());
					break;
				}
			}
		}

		// unchecks all signals and removes them from the oscilloscope
		private void removeAllOpenChannels(object sender, System.EventArgs e) {
			var blocks = new System.Collections.Generic.List<bravelia.MDF.ICNBLOCK>();
			foreach (var o in allEntries) {
				if (o.IsChecked) {
					blocks.Add(o.GetBlock());
					o.SetChecked(false);
				}
			}
			// All blocks are removed in one call after the flags are cleared.
			this.osci.@remove(blocks.ToArray());
			this.SignalGrid.Invalidate();
		}

		internal void SetCursorSeconds(double time) {
			// Scales seconds by 10000: 1.5 gives 15000, which updateProgress then clamps into the
			// scroll range.
			this.updateProgress((int)(time * 10000.0));
		}

		protected override void Dispose(bool disposing) {
			// Removing a new delegate for the same method and target detaches the handler added in
			// ExtendView.
			bravelia.VaMEditor.Properties.Settings.Default.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(VaMEditorSettings_PropertyChanged);
			myFile = null;
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region " GUI "
		/**
		 *	init component
		 */
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.osciTooltip = new System.Windows.Forms.ToolTip(this.components);
			this.osciContainer = new System.Windows.Forms.SplitContainer();
			this.signalsToolStrip = new AppBase.ExToolStrip();
			this.filterBox = new System.Windows.Forms.ToolStripTextBox();
			this.caseSensitive = new System.Windows.Forms.ToolStripButton();
			this.containsOnly = new System.Windows.Forms.ToolStripButton();
			this.PresentFilter = new System.Windows.Forms.ToolStripButton();

			this.osci = new bravelia.VaMEditor.Controls.OsciCtrl();
			this.osciProgress = new System.Windows.Forms.HScrollBar();
			this.signalContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.filterSignalsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeAllOpenChannelsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			System.Windows.Forms.ToolStripSeparator toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			#region " UI construction "
			((System.ComponentModel.ISupportInitialize)(this.osciContainer)).BeginInit();
			this.osciContainer.Panel1.SuspendLayout();
			this.osciContainer.Panel2.SuspendLayout();
			this.osciContainer.SuspendLayout();
			this.signalsToolStrip.SuspendLayout();
			this.signalContextMenu.SuspendLayout();
			this.SuspendLayout();
			#region " menuStrip || toolStrip || contextMenu "
			// contextMenu 
				toolStripMenuItem1.Name = "toolStripMenuItem1";
				toolStripMenuItem1.Size = new System.Drawing.Size(192, 6);
			#endregion
			#region " tooltips "
				this.osciTooltip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
				this.osciTooltip.ToolTipTitle = bravelia.VaMEditor.Properties.Resources.strHex;
			#endregion
			#region " panel containing controls "
				/// splitter containing tools & graphics
				// 
				// osciContainer
				// 
				this.osciContainer.Dock = System.Windows.Forms.DockStyle.Fill;
				this.osciContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
				this.osciContainer.Location = new System.Drawing.Point(0, 0);
				this.osciContainer.Name = "osciContainer";
				this.osciContainer.Panel1.Controls.Add(this.signalsToolStrip);
				this.osciContainer.Panel2.Controls.Add(this.osci);
				this.osciContainer.Panel2.Controls.Add(this.osciProgress);
				this.osciContainer.Size = new System.Drawing.Size(575, 262);
				this.osciContainer.SplitterDistance = 200;
				this.osciContainer.TabIndex = 1;
			#endregion
			#region " toolStrip "
				/// tools for selecting signals
				// 
				// toolStrip1
				// 
				this.signalsToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
				this.signalsToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				                                     this.filterBox,
				                                     this.caseSensitive,
				                                     this.containsOnly,
				                                     this.PresentFilter});
				this.signalsToolStrip.Location = new System.Drawing.Point(0, 0);
				this.signalsToolStrip.Name = "signalsToolStrip";
				this.signalsToolStrip.Size = new System.Drawing.Size(200, 25);
				this.signalsToolStrip.TabIndex = 1;
				this.signalsToolStrip.TabStop = true;
				this.signalsToolStrip.Text = "toolStrip1";
			#endregion
			#region " filter tools "
				// 
				// filterBox
				// 
				this.filterBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
				this.filterBox.Name = "filterBox";
				this.filterBox.Size = new System.Drawing.Size(120, 25);
				this.filterBox.ToolTipText = bravelia.VaMEditor.Properties.Resources.strTTSearchAddress;
				this.filterBox.TextChanged += new System.EventHandler(this.searchPatternChanged);
				// 
				// caseSensitive
				// 
				this.caseSensitive.CheckOnClick = true;
				this.caseSensitive.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.caseSensitive.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.caseSensitive.Name = "caseSensitive";
				this.caseSensitive.Size = new System.Drawing.Size(23, 22);
				this.caseSensitive.Click += new System.EventHandler(this.CaseSensitiveCheckedChanged);
				// 
				// containsOnly
				// 
				this.containsOnly.CheckOnClick = true;
				this.containsOnly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.containsOnly.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.containsOnly.Name = "containsOnly";
				this.containsOnly.Size = new System.Drawing.Size(23, 22);
				this.containsOnly.Click += new System.EventHandler(this.containsOnlyCheckedChanged);
				// 
				// filterOnPresentation
				// 
				this.PresentFilter.AutoToolTip = false;
				this.PresentFilter.CheckOnClick = true;
				this.PresentFilter.ToolTipText = bravelia.VaMEditor.Properties.Resources.strTTFilterOnPresent;
				this.PresentFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				this.PresentFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
				this.PresentFilter.Name = "filterOnPresentation";
				this.PresentFilter.Size = new System.Drawing.Size(23, 22);
				this.PresentFilter.Click += new System.EventHandler(this.PresentFilterCheckedShow);
			#endregion
			#region " graphics tool "
				// 
				// osci
				// 
				this.osci.BackColor = System.Drawing.Color.White;
				this.osci.CurrentMSec = 0;
				this.osci.Dock = System.Windows.Forms.DockStyle.Fill;
				this.osci.Location = new System.Drawing.Point(0, 0);
				this.osci.MinimumSize = new System.Drawing.Size(90, 60);
				this.osci.Name = "osci";
				this.osci.Padding = new System.Windows.Forms.Padding(78, 30, 30, 30);
				this.osci.Size = new System.Drawing.Size(371, 242);
				this.osci.TabIndex = 0;
				this.osci.Visible = false;
			#endregion
			#region " progress bar "
				/// progress's tool/element showing current view time
				// 
				// osciProgress
				// 
				this.osciProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
				this.osciProgress.Location = new System.Drawing.Point(0, 242);
				this.osciProgress.Name = "osciProgress";
				this.osciProgress.Size = new System.Drawing.Size(371, 20);
				this.osciProgress.TabIndex = 1;
				this.osciProgress.Scroll += new System.Windows.Forms.ScrollEventHandler(this.myHScrollBar_Scroll);
			#endregion
			#region " context menu tools "
				/// context menu enabling to interact 100% with signals
				// 
				// signalContextMenu
				// 
				this.signalContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				                                      this.filterSignalsToolStripMenuItem,
				                                      toolStripMenuItem1,
				                                      this.removeAllOpenChannelsToolStripMenuItem});
				this.signalContextMenu.Name = "signalContextMenu";
				this.signalContextMenu.Size = new System.Drawing.Size(196, 54);
				this.signalContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
				// 
				// filterSignalsToolStripMenuItem
				// 
				this.filterSignalsToolStripMenuItem.Name = "filterSignalsToolStripMenuItem";
				this.filterSignalsToolStripMenuItem.ShortcutKeyDisplayString = "ddd";
				this.filterSignalsToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
				this.filterSignalsToolStripMenuItem.Text = bravelia.VaMEditor.Properties.Resources.strPresentInSource;
				this.filterSignalsToolStripMenuItem.Click += new System.EventHandler(this.filterSignalsToolStripMenuItem_Click);
				// 
				// removeAllOpenChannelsToolStripMenuItem
				// 
				this.removeAllOpenChannelsToolStripMenuItem.Name = "removeAllOpenChannelsToolStripMenuItem";
				this.removeAllOpenChannelsToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
				this.removeAllOpenChannelsToolStripMenuItem.Text = bravelia.VaMEditor.Properties.Resources.strOpenChannels;
				this.removeAllOpenChannelsToolStripMenuItem.Click += new System.EventHandler(this.removeAllOpenChannels);
			#endregion
			#endregion
			#region " form properties "
				// DockContent
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.ClientSize = new System.Drawing.Size(575, 262);
				this.CloseButtonVisible = false;
				this.Controls.Add(this.osciContainer);
				this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
				this.Name = "osci";
				this.ShowIcon = false;
				this.Text = bravelia.VaMEditor.Properties.Resources.strDocOsci;
				this.osciContainer.Panel1.ResumeLayout(false);
				this.osciContainer.Panel1.PerformLayout();
				this.osciContainer.Panel2.ResumeLayout(false);
				((System.ComponentModel.ISupportInitialize)(this.osciContainer)).EndInit();
				this.osciContainer.ResumeLayout(false);
				this.signalsToolStrip.ResumeLayout(false);
				this.signalsToolStrip.PerformLayout();
				this.signalContextMenu.ResumeLayout(false);
				this.ResumeLayout(false);
			#endregion
		}
		#endregion

		/// <summary>
		/// Row data linking one grid row to a channel block and its check flag; the oscilloscope
		/// reference is used only to look up the channel's colour.
		/// </summary>
		internal sealed class LogEntry : AppBase.IDataGridViewRowData, AppBase.IDataGridViewRowDataChecked {
			private bravelia.VaMEditor.Controls.OsciCtrl view;
			private bravelia.MDF.ICNBLOCK chan;
			private bool isChecked;

			public LogEntry(bravelia.VaMEditor.Controls.OsciCtrl view, bravelia.MDF.ICNBLOCK cgblock) {
				this.view = view;
				this.chan = cgblock;
			}

			public bravelia.MDF.ICNBLOCK GetBlock() {
				return chan;
			}

			public string GetUnit() {
				return chan.Unit;
			}

			public string GetName() {
				return chan.Name;
			}

			#region IDataGridViewRowData Members

			public void getText(int column, ref string text) {
				// Columns 0 and 1 set text; any other column leaves text as passed in.
				if (column < 0 || column > 2)
					return;
				switch (column) {
					case 0:
						text = GetName() + (string.IsNullOrEmpty(GetUnit()) ? string.Empty : " [" + GetUnit() + "]");
						break;
					case 1:
						text = string.Empty; // don't remove -> binding issue with virtual content
						break;
				}
			}

			void AppBase.IDataGridViewRowData.getCellPaintData(int column, out string text, out System.Drawing.Image _img, out System.Drawing.Color _color, out System.Drawing.Color _backColor) {
				// Text is white for checked rows unless the dark-background setting is on.
				_color = !bravelia.VaMEditor.Properties.Settings.Default._3DDarkBackground && this.IsChecked ?
					System.Drawing.Color.White :
					System.Drawing.SystemColors.WindowText;						// window color
				_backColor = System.Drawing.SystemColors.Window;
				if (column == 0) {
					int index = view.getIndex(chan);
					// Column 0 takes the oscilloscope's curve colour for the channel's index;
					// channels not plotted (index -1) keep the window colour.
					_backColor = index > -1 ? bravelia.VaMEditor.Controls.ChartSubControlGL.getColor(index) : System.Drawing.SystemColors.Window;
				}
				_img = null;
				// Reset first, because getText leaves text untouched for other columns.
				text = string.Empty;
				this.getText(column, ref text);
			}

			#endregion

			#region IDataGridViewRowDataChecked Members

			public bool IsChecked {
				get { return isChecked; }
			}

			public void SetChecked(bool value) {
				isChecked = value;
			}

			#endregion
		}

	}
}
