/*
 * Shows every characteristic of the module's parent project in a checkable, sortable grid, lets
 * the user pick an export file and options, and hands the choices back through the Get methods
 * once the dialog closes. The constructor restores saved settings, wraps each A2LCHARACTERISTIC in
 * a CharacteristicRow and passes the rows, with the data file's changed values, to the nested
 * grid. m_lblInfo_RtB is the shared refresh step: browsing, the check links and the Space toggle
 * each call it, so the count label and the OK button stay in step. Option settings are stored on
 * closing; the filter index is stored as soon as it changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.VaMEditor;
using Properties = ASAP2Demo.Properties;


internal sealed partial class DcmExportDialog : DialogForm
{
	/// <summary>
	/// Only its parent folder is used, through Path.GetDirectoryName, as the start folder of the
	/// save dialog.
	/// </summary>
	private readonly string m_InitialDirectory;
	/// <summary>
	/// Supplies ChangedValues to the grid and SourceFilename as the suggested export file name.
	/// </summary>
	private readonly IDataFile m_DataFile;
	private System.ComponentModel.IContainer components;
	private CharacteristicGrid m_Grid;
	private Label m_lblInfo;
	private LinkLabel m_lnkCheckAll;
	private ComboBox m_cbFilter;
	private ExTextBox m_tbPath;
	private ExTextBox m_tbDescription;
	private CheckBox m_chkFunctions;
	private CheckBox m_chkDescription;
	private ToolTip m_toolTip;

	/// <summary>
	/// Only builds the controls; the public constructor chains here so every control exists before
	/// it is filled.
	/// </summary>
	private DcmExportDialog()
	{
		InitializeComponent();
	}

	internal DcmExportDialog(string initialDirectory, A2LMODULE module, IDataFile dataFile)
		: this()
	{
		base.Icon = System.Drawing.Icon.FromHandle(AppBase.Properties.Resources.export.GetHicon());
		m_InitialDirectory = initialDirectory;
		m_DataFile = dataFile;
		m_tbPath.SelectionStart = m_tbPath.Text.Length;
		// Setting SelectedIndex in code does not raise SelectionChangeCommitted, so
		// OnFilterChanged does not run here; with two items, the stored index must be -1, 0 or 1.
		m_cbFilter.SelectedIndex = Properties.Settings.Default.DCMExportGlobalFilterIndex;
		m_chkFunctions.Checked = Properties.Settings.Default.DCMExportFunctions;
		m_chkDescription.Checked = Properties.Settings.Default.ParameterExportDescription;
		m_tbDescription.Text = Properties.Settings.Default.DCMExportDescription;
		SetButtonText(DialogForm.ButtonsType.OK, StringTable.aho(-1570960647));
		// OK starts disabled; only m_lblInfo_RtB enables it.
		SetButtonState(DialogForm.ButtonsType.OK, false);

		List<CharacteristicRow> rows = new List<CharacteristicRow>();
		// Entries of CharDict that are not A2LCHARACTERISTIC are skipped; the cast throws if the
		// module's parent is not an A2LPROJECT.
		foreach (A2LRECORD_LAYOUT_REF layoutRef in ((A2LPROJECT)module.Parent).CharDict.Values)
		{
			A2LCHARACTERISTIC characteristic = layoutRef as A2LCHARACTERISTIC;
			if (characteristic != null)
				rows.Add(new CharacteristicRow(characteristic));
		}
		m_Grid.SetData(rows, dataFile.ChangedValues);
		// The path box is read-only and filled only by OnBrowseClick, so OK stays disabled here
		// until a file is picked.
		m_lblInfo_RtB();
		m_toolTip.SetToolTip(m_chkDescription, Properties.Resources.strTTExportDataAddDesc);
		m_toolTip.SetToolTip(m_chkFunctions, Properties.Resources.strTTExportDataAddFunc);
	}

	/// <summary>
	/// These getters read the controls live and are meant to be called after the dialog returns.
	/// </summary>
	internal string GetExportPath()
	{
		return m_tbPath.Text;
	}

	internal string GetDescription()
	{
		return m_tbDescription.Text;
	}

	internal bool GetExportFunctions()
	{
		return m_chkFunctions.Checked;
	}

	internal bool GetExportParameterDescriptions()
	{
		return m_chkDescription.Checked;
	}

	internal IEnumerable<A2LCHARACTERISTIC> GetSelectedCharacteristics()
	{
		return m_Grid.GetCheckedCharacteristics();
	}

	/// <summary>
	/// The filter index is not saved here because OnFilterChanged already stores it on each change.
	/// </summary>
	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		base.OnFormClosing(e);
		Properties.Settings.Default.DCMExportFunctions = m_chkFunctions.Checked;
		Properties.Settings.Default.DCMExportDescription = m_tbDescription.Text;
		Properties.Settings.Default.ParameterExportDescription = m_chkDescription.Checked;
	}

	private void OnBrowseClick(object sender, EventArgs e)
	{
		SaveFileDialog dlg = ApplicationPaths.getSaveFileDlg();
		dlg.Title = Text;
		dlg.Filter = bravelia.ASAP2.Properties.Resources.strCalExportFileFilter;
		dlg.FilterIndex = Properties.Settings.Default.CalExportFilterIndex;
		dlg.InitialDirectory = Path.GetDirectoryName(m_InitialDirectory);
		dlg.CheckFileExists = false;
		// The extension is dropped so the file type chosen in the dialog's filter supplies it.
		dlg.FileName = Path.GetFileNameWithoutExtension(m_DataFile.SourceFilename);
		// Cancelling leaves the path, the filter index setting and the OK state unchanged.
		if (DialogResult.OK != dlg.ShowDialog(this))
			return;
		Properties.Settings.Default.CalExportFilterIndex = dlg.FilterIndex;
		m_tbPath.Text = dlg.FileName;
		m_tbPath.SelectionStart = m_tbPath.Text.Length;
		m_lblInfo_RtB();
	}

	private void OnCheckLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		// Both links share this handler: the check-all link passes true, lnkUncheckAll passes
		// false.
		m_Grid.CheckAll(sender == m_lnkCheckAll);
		// Check state lives in the row objects, so the grid must repaint to show it.
		m_Grid.Refresh();
		m_lblInfo_RtB();
	}

	/// <summary>
	/// Recomputes the label and OK state; for example total 120, shown 40, selected 0 gives OK
	/// disabled even with a path set.
	/// </summary>
	private void m_lblInfo_RtB()
	{
		int total, shown, selected;
		m_Grid.GetCounts(out total, out shown, out selected);
		m_lblInfo.Text = string.Format(Properties.Resources.strExportParamStateText, total, shown, selected);
		SetButtonState(DialogForm.ButtonsType.OK, selected > 0 && !string.IsNullOrEmpty(m_tbPath.Text));
	}

	private void OnFilterChanged(object sender, EventArgs e)
	{
		Properties.Settings.Default.DCMExportGlobalFilterIndex = m_cbFilter.SelectedIndex;
		// Runs the same grid routine that the grid itself runs on load.
		m_Grid.DCMParameterList_DataGridView_RegisterChangedValuesEvent(this, EventArgs.Empty);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		m_lblInfo = new Label();
		m_Grid = new CharacteristicGrid();
		m_tbPath = new ExTextBox();
		m_lnkCheckAll = new LinkLabel();
		m_cbFilter = new ComboBox();
		m_tbDescription = new ExTextBox();
		m_chkDescription = new CheckBox();
		m_chkFunctions = new CheckBox();
		m_toolTip = new ToolTip(components);
		TabControl tabControl = new TabControl();
		TabPage tabParameters = new TabPage();
		TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
		Label lblPath = new Label();
		Label lblFilter = new Label();
		Button btnBrowse = new Button();
		LinkLabel lnkUncheckAll = new LinkLabel();
		TabPage tabOptions = new TabPage();
		GroupBox grpDescription = new GroupBox();
		GroupBox grpAdditional = new GroupBox();
		tabControl.SuspendLayout();
		tabParameters.SuspendLayout();
		tableLayoutPanel.SuspendLayout();
		tabOptions.SuspendLayout();
		grpDescription.SuspendLayout();
		grpAdditional.SuspendLayout();
		SuspendLayout();
		// 
		// tabControl
		// 
		tabControl.Controls.Add(tabParameters);
		tabControl.Controls.Add(tabOptions);
		tabControl.Dock = DockStyle.Fill;
		tabControl.Location = new Point(0, 0);
		tabControl.Name = StringTable.aho(-1570950493);
		tabControl.SelectedIndex = 0;
		tabControl.Size = new Size(685, 395);
		tabControl.TabIndex = 0;
		// 
		// tabParameters
		// 
		tabParameters.Controls.Add(tableLayoutPanel);
		tabParameters.Location = new Point(4, 22);
		tabParameters.Name = StringTable.aho(-1570960661);
		tabParameters.Padding = new Padding(10, 6, 10, 6);
		tabParameters.Size = new Size(677, 369);
		tabParameters.TabIndex = 0;
		tabParameters.Text = StringTable.aho(-1570960869);
		tabParameters.UseVisualStyleBackColor = true;
		// 
		// tableLayoutPanel
		// 
		tableLayoutPanel.AutoSize = true;
		tableLayoutPanel.ColumnCount = 5;
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
		tableLayoutPanel.Controls.Add(lblPath, 0, 0);
		tableLayoutPanel.Controls.Add(m_lblInfo, 2, 3);
		tableLayoutPanel.Controls.Add(m_Grid, 0, 2);
		tableLayoutPanel.Controls.Add(m_tbPath, 1, 0);
		tableLayoutPanel.Controls.Add(m_lnkCheckAll, 0, 3);
		tableLayoutPanel.Controls.Add(lblFilter, 0, 1);
		tableLayoutPanel.Controls.Add(btnBrowse, 4, 0);
		tableLayoutPanel.Controls.Add(lnkUncheckAll, 1, 3);
		tableLayoutPanel.Controls.Add(m_cbFilter, 1, 1);
		tableLayoutPanel.Dock = DockStyle.Fill;
		tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel.Location = new Point(10, 6);
		tableLayoutPanel.Name = StringTable.aho(-1570952693);
		tableLayoutPanel.RowCount = 4;
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		tableLayoutPanel.RowStyles.Add(new RowStyle());
		tableLayoutPanel.Size = new Size(657, 357);
		tableLayoutPanel.TabIndex = 0;
		// 
		// lblPath
		// 
		lblPath.AutoSize = true;
		lblPath.Location = new Point(3, 5);
		lblPath.Margin = new Padding(3, 5, 3, 0);
		lblPath.Name = StringTable.aho(-1570957391);
		lblPath.Size = new Size(63, 13);
		lblPath.TabIndex = 0;
		lblPath.Text = StringTable.aho(-1570960842);
		// 
		// m_lblInfo
		// 
		m_lblInfo.AutoSize = true;
		tableLayoutPanel.SetColumnSpan(m_lblInfo, 3);
		m_lblInfo.Dock = DockStyle.Top;
		m_lblInfo.ForeColor = SystemColors.ControlDarkDark;
		m_lblInfo.Location = new Point(143, 344);
		m_lblInfo.Name = StringTable.aho(-1570958915);
		m_lblInfo.Size = new Size(511, 13);
		m_lblInfo.TabIndex = 8;
		m_lblInfo.Text = StringTable.aho(-1570957322);
		m_lblInfo.TextAlign = ContentAlignment.TopRight;
		// 
		// m_Grid
		// 
		m_Grid.BorderStyle = BorderStyle.FixedSingle;
		tableLayoutPanel.SetColumnSpan(m_Grid, 5);
		m_Grid.Dock = DockStyle.Fill;
		m_Grid.Location = new Point(3, 59);
		m_Grid.Name = StringTable.aho(-1570960862);
		m_Grid.Size = new Size(651, 282);
		m_Grid.TabIndex = 5;
		// 
		// m_tbPath
		// 
		m_tbPath.BackColor = SystemColors.Window;
		tableLayoutPanel.SetColumnSpan(m_tbPath, 3);
		m_tbPath.Dock = DockStyle.Top;
		m_tbPath.Location = new Point(72, 3);
		m_tbPath.Name = StringTable.aho(-1570960806);
		m_tbPath.PromptText = StringTable.aho(-1570960777);
		m_tbPath.ReadOnly = true;
		m_tbPath.Size = new Size(549, 22);
		m_tbPath.TabIndex = 1;
		m_tbPath.TabStop = false;
		// 
		// m_lnkCheckAll
		// 
		m_lnkCheckAll.AutoSize = true;
		m_lnkCheckAll.Location = new Point(3, 344);
		m_lnkCheckAll.Name = StringTable.aho(-1570961017);
		m_lnkCheckAll.Size = new Size(52, 13);
		m_lnkCheckAll.TabIndex = 6;
		m_lnkCheckAll.TabStop = true;
		m_lnkCheckAll.Text = StringTable.aho(-1570960971);
		m_lnkCheckAll.TextAlign = ContentAlignment.TopCenter;
		m_lnkCheckAll.LinkClicked += new LinkLabelLinkClickedEventHandler(OnCheckLinkClicked);
		// 
		// lblFilter
		// 
		lblFilter.AutoSize = true;
		lblFilter.Location = new Point(3, 34);
		lblFilter.Margin = new Padding(3, 5, 3, 0);
		lblFilter.Name = StringTable.aho(-1570957356);
		lblFilter.Size = new Size(56, 13);
		lblFilter.TabIndex = 3;
		lblFilter.Text = StringTable.aho(-1570960988);
		// 
		// btnBrowse
		// 
		btnBrowse.Location = new Point(627, 3);
		btnBrowse.Name = StringTable.aho(-1570960944);
		btnBrowse.Size = new Size(26, 23);
		btnBrowse.TabIndex = 2;
		btnBrowse.Text = StringTable.aho(-1570948300);
		btnBrowse.UseVisualStyleBackColor = true;
		btnBrowse.Click += new EventHandler(OnBrowseClick);
		// 
		// lnkUncheckAll
		// 
		lnkUncheckAll.AutoSize = true;
		lnkUncheckAll.Location = new Point(72, 344);
		lnkUncheckAll.Name = StringTable.aho(-1570960960);
		lnkUncheckAll.Size = new Size(65, 13);
		lnkUncheckAll.TabIndex = 7;
		lnkUncheckAll.TabStop = true;
		lnkUncheckAll.Text = StringTable.aho(-1570960900);
		lnkUncheckAll.TextAlign = ContentAlignment.TopCenter;
		lnkUncheckAll.LinkClicked += new LinkLabelLinkClickedEventHandler(OnCheckLinkClicked);
		// 
		// m_cbFilter
		// 
		tableLayoutPanel.SetColumnSpan(m_cbFilter, 4);
		m_cbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
		m_cbFilter.FormattingEnabled = true;
		m_cbFilter.Items.AddRange(new object[] { StringTable.aho(-1570960919), StringTable.aho(-1570961121) });
		m_cbFilter.Location = new Point(72, 32);
		m_cbFilter.Name = StringTable.aho(-1570961099);
		m_cbFilter.Size = new Size(161, 21);
		m_cbFilter.TabIndex = 4;
		m_cbFilter.SelectionChangeCommitted += new EventHandler(OnFilterChanged);
		// 
		// tabOptions
		// 
		tabOptions.Controls.Add(grpDescription);
		tabOptions.Controls.Add(grpAdditional);
		tabOptions.Location = new Point(4, 22);
		tabOptions.Name = StringTable.aho(-1570961120);
		tabOptions.Padding = new Padding(6);
		tabOptions.Size = new Size(677, 369);
		tabOptions.TabIndex = 1;
		tabOptions.Text = StringTable.aho(-1570961072);
		tabOptions.UseVisualStyleBackColor = true;
		// 
		// grpDescription
		// 
		grpDescription.AutoSize = true;
		grpDescription.Controls.Add(m_tbDescription);
		grpDescription.Dock = DockStyle.Fill;
		grpDescription.Location = new Point(6, 67);
		grpDescription.Name = StringTable.aho(-1570961086);
		grpDescription.Padding = new Padding(10, 6, 10, 6);
		grpDescription.Size = new Size(665, 296);
		grpDescription.TabIndex = 1;
		grpDescription.TabStop = false;
		grpDescription.Text = StringTable.aho(-1570961026);
		// 
		// m_tbDescription
		// 
		m_tbDescription.AcceptsReturn = true;
		m_tbDescription.BackColor = SystemColors.Info;
		m_tbDescription.BorderStyle = BorderStyle.None;
		m_tbDescription.Dock = DockStyle.Fill;
		m_tbDescription.Location = new Point(10, 21);
		m_tbDescription.Multiline = true;
		m_tbDescription.Name = StringTable.aho(-1570961271);
		m_tbDescription.PromptText = StringTable.aho(-1570961243);
		m_tbDescription.ScrollBars = ScrollBars.Both;
		m_tbDescription.Size = new Size(645, 269);
		m_tbDescription.TabIndex = 0;
		m_tbDescription.WordWrap = false;
		// 
		// grpAdditional
		// 
		grpAdditional.AutoSize = true;
		grpAdditional.Controls.Add(m_chkDescription);
		grpAdditional.Controls.Add(m_chkFunctions);
		grpAdditional.Dock = DockStyle.Top;
		grpAdditional.Location = new Point(6, 6);
		grpAdditional.Name = StringTable.aho(-1570961190);
		grpAdditional.Padding = new Padding(10, 6, 10, 6);
		grpAdditional.Size = new Size(665, 61);
		grpAdditional.TabIndex = 0;
		grpAdditional.TabStop = false;
		grpAdditional.Text = StringTable.aho(-1570961204);
		// 
		// m_chkDescription
		// 
		m_chkDescription.AutoSize = true;
		m_chkDescription.Dock = DockStyle.Top;
		m_chkDescription.Location = new Point(10, 38);
		m_chkDescription.Name = StringTable.aho(-1570961168);
		m_chkDescription.Size = new Size(645, 17);
		m_chkDescription.TabIndex = 1;
		m_chkDescription.Text = StringTable.aho(-1570961385);
		m_chkDescription.UseVisualStyleBackColor = true;
		// 
		// m_chkFunctions
		// 
		m_chkFunctions.AutoSize = true;
		m_chkFunctions.Dock = DockStyle.Top;
		m_chkFunctions.Location = new Point(10, 21);
		m_chkFunctions.Name = StringTable.aho(-1570961354);
		m_chkFunctions.Size = new Size(645, 17);
		m_chkFunctions.TabIndex = 0;
		m_chkFunctions.Text = StringTable.aho(-1570961361);
		m_chkFunctions.UseVisualStyleBackColor = true;
		// 
		// DcmExportDialog
		// 
		ClientSize = new Size(685, 438);
		Controls.Add(tabControl);
		MaximizeBox = true;
		Name = StringTable.aho(-1570961337);
		ShowHeader = false;
		Controls.SetChildIndex(tabControl, 0);
		tabControl.ResumeLayout(false);
		tabParameters.ResumeLayout(false);
		tabParameters.PerformLayout();
		tableLayoutPanel.ResumeLayout(false);
		tableLayoutPanel.PerformLayout();
		tabOptions.ResumeLayout(false);
		tabOptions.PerformLayout();
		grpDescription.ResumeLayout(false);
		grpDescription.PerformLayout();
		grpAdditional.ResumeLayout(false);
		grpAdditional.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}

	internal sealed partial class CharacteristicRow : IDataGridViewRowData, IDataGridViewRowDataChecked
	{
		internal readonly A2LCHARACTERISTIC Characteristic;
		/// <summary>
		/// The check state is held on the row; the grid reads it through IsChecked and changes it
		/// through SetChecked.
		/// </summary>
		private bool m_bChecked;

		internal CharacteristicRow(A2LCHARACTERISTIC characteristic)
		{
			Characteristic = characteristic;
		}

		/// <summary>
		/// Column indexes outside 0 to 3 leave strText as passed in, which is why callers set it to
		/// empty first.
		/// </summary>
		public void getText(int column, ref string strText)
		{
			CHAR_TYPE cfg = Characteristic.CharType;
			switch (column)
			{
				case 0: strText = Characteristic.Name; break;
				case 1: strText = EnumDescConverter.GetDescription<CHAR_TYPE>(cfg); break;
				// Gives an empty string when the characteristic has no default function.
				case 2: strText = Characteristic.getDefCharacteristicFunction()?.Name ?? string.Empty; break;
				case 3: strText = Characteristic.Description; break;
			}
		}
		/// <summary>
		/// Only column 1 gets an icon, chosen by type; a type with no case here, like every other
		/// column, gets none, and Color.Empty leaves the default background.
		/// </summary>
		public void getCellPaintData(int column, out string strText, out Image imgIcon, out Color foreColor, out Color backColor)
		{
			imgIcon = null;
			strText = string.Empty;
			getText(column, ref strText);
			foreColor = SystemColors.WindowText;
			backColor = Color.Empty;

			if (column == 1)
			{
				switch (Characteristic.CharType)
				{
					case CHAR_TYPE.VALUE: imgIcon = bravelia.VaMEditor.Properties.Resources.CharValue; break;
					case CHAR_TYPE.CURVE: imgIcon = bravelia.VaMEditor.Properties.Resources.CharCurve; break;
					case CHAR_TYPE.MAP: imgIcon = bravelia.VaMEditor.Properties.Resources.CharMap; break;
					case CHAR_TYPE.CUBOID: imgIcon = bravelia.VaMEditor.Properties.Resources.CharCuboid; break;
					case CHAR_TYPE.ASCII: imgIcon = bravelia.VaMEditor.Properties.Resources.CharAscii; break;
					case CHAR_TYPE.VAL_BLK: imgIcon = bravelia.VaMEditor.Properties.Resources.CharValueblock; break;
				}
			}
		}

		public bool IsChecked { get { return m_bChecked; } }

		public void SetChecked(bool value) { m_bChecked = value; }
	}

	private sealed partial class CharacteristicGrid : UserControl
	{
		private System.Collections.Generic.ICollection<bravelia.ASAP2.A2LRECORD_LAYOUT_REF> m_ChangedValues;
		private List<CharacteristicRow> m_Data;
		/// <summary>
		/// The rows currently shown; ProcessCmdKey maps the grid selection through this list, not
		/// through m_Data.
		/// </summary>
		private List<CharacteristicRow> m_Filtered;
		private VirtualDataGridViewOwnerDraw<CharacteristicRow> m_dgvCPoint;
		private RowComparer m_pSortComparer;
		private FilteredCheckBoxColumn colCheckBox = new FilteredCheckBoxColumn();
		private FilteredTextBoxColumn colPointName = new FilteredTextBoxColumn();
		private FilteredTextBoxColumn colType = new FilteredTextBoxColumn();
		private FilteredTextBoxColumn colFunction = new FilteredTextBoxColumn();

		public CharacteristicGrid()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// In the designer there is no data, so sorting and loading are skipped.
			if (DesignMode)
				return;

			m_pSortComparer.SetSortColumn(0);
			// trigger changed value event
			DCMParameterList_DataGridView_RegisterChangedValuesEvent(m_dgvCPoint, System.EventArgs.Empty);
		}

		/// <see cref="Control.ProcessCmdKey"/>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Space flips each selected row on its own: two checked and one unchecked become two
			// unchecked and one checked; returning true keeps the key from reaching the grid.
			if (keyData == Keys.Space && m_dgvCPoint.CurrentCell != null)
			{
				int index;
				foreach (CharacteristicRow parameter in m_dgvCPoint.getSelectedEntries(m_Filtered, out index)) // toggle
					parameter.SetChecked(!parameter.IsChecked);
				m_dgvCPoint.Invalidate();
				this.getParent<DcmExportDialog>().m_lblInfo_RtB(); // trigger update info
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		# region class RowComparer
		/// <summary>
		/// Compares rows by the text of the sort column.
		/// </summary>
		internal sealed partial class RowComparer : IComparer<CharacteristicRow>
		{
			DataGridView m_pDataGridView;
			/// <summary>
			/// -1 means no sort column: the switch then matches nothing, the result is 0, and
			/// because -1 is not 0 the rows are ordered by description.
			/// </summary>
			int m_iSortOrderColumn = -1;
			bool m_bSortingDescending = false;

			public RowComparer(DataGridView dgvView)
			{
				m_pDataGridView = dgvView;
			}

			/// <summary>
			/// Compares the sort column's text with culture-aware string.CompareTo, breaks ties on
			/// the description column except when sorting by name, then reverses the result for
			/// descending order.
			/// </summary>
			public int Compare(CharacteristicRow cpointX, CharacteristicRow cpointY)
			{
				int iResult = 0;
				switch (m_iSortOrderColumn)
				{
					case 0: // Name
					case 1: // CharType
					case 2: // Function
					case 3:
						String strA = string.Empty;
						String strB = string.Empty;
						cpointX.getText(m_iSortOrderColumn, ref strA);
						cpointY.getText(m_iSortOrderColumn, ref strB);
						iResult = strA.CompareTo(strB);
						break;
				}

				// If tie, use description column
				if (m_iSortOrderColumn != 0 && 0 == iResult)
				{
					String strA = string.Empty;
					String strB = string.Empty;
					cpointX.getText(3, ref strA);
					cpointY.getText(3, ref strB);
					iResult = strA.CompareTo(strB);
				}

				// if sorting descending, flip resulting value
				if (m_bSortingDescending)
					iResult = (iResult < 0) ? 1 : ((iResult > 0) ? -1 : 0);
				return iResult;
			}
		}
		# endregion
	}
}
