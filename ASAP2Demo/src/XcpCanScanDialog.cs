/*
 * Dialog that scans a CAN bus for XCP slaves and lets the user pick one command/response CAN ID
 * pair. The constructor takes the configured XCP-on-CAN settings and a CAN provider and reads the
 * protocol-layer and DAQ settings from them. When the dialog is first shown it runs a scan that
 * fills a sorted list of ID pairs. The user can then connect to a selected pair and read its ID
 * string, or confirm it with OK. Timeout and ID type are saved to application settings when the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using Properties = ASAP2Demo.Properties;

sealed class XcpCanScanDialog : DialogForm {
	/// <summary>
	/// Configured XCP-on-CAN block; it is never changed here, only copied with new IDs for each
	/// scan or connection.
	/// </summary>
	private readonly A2LXCP_ON_CAN _xcpoc;
	private readonly ICANProvider _icp;
	private readonly A2LXCP_PROTOCOL_LAYER _xcppl;
	private readonly A2LXCP_DAQ _xcpDAQ;
	private System.ComponentModel.IContainer components;
	private ExNumericUpDown _eudTimeout;
	private Button _buttonGetSlaveIDs;
	private ExListBox _lbCANIDPairs;
	private Button _buttonReadID;
	private Label _labelID;
	private ComboBox _cmbGetIDType;
	/// <summary>
	/// Runs InitializeComponent before the public constructor, so every control exists before the
	/// constructor touches it.
	/// </summary>
	private XcpCanScanDialog () : base (ButtonsType.OK | ButtonsType.Cancel, true) {
		InitializeComponent ();
	}
	internal XcpCanScanDialog ( A2LXCP_ON_CAN xcpOC, ICANProvider icp ) : this () {
		_xcpoc = xcpOC;
		_icp = icp;
		_cmbGetIDType.Items.AddRange ( EnumDescConverter.GetDescriptions<GetIDType> () );
		// The saved enum value is used directly as the combo index, so the description order must
		// match the enum's numeric order.
		_cmbGetIDType.SelectedIndex = (int)Properties.Settings.Default.XCPGetIDType;
		_buttonReadID.Enabled = false;
		A2LXCP_CHECKSUM cs;
		A2LXCP_PAG pag;
		A2LXCP_PGM pgm;
		_xcpoc.getSettings ( out _xcppl, out cs, out pag, out _xcpDAQ, out pgm );
		// Maximum is at least 5000 but grows to fit a larger saved value, so Value never exceeds
		// it; with a saved 8000 the maximum becomes 8000.
		_eudTimeout.Maximum = Math.Max ( 5000, (int)Properties.Settings.Default.XCPGetSlaveIDsTimeout );
		// The first protocol-layer timing is the lower bound; with Timings[0] = 25 and a saved 10,
		// Value is raised to 25.
		_eudTimeout.Minimum = _xcppl.Timings[0];
		_eudTimeout.Value = Math.Max ( _xcppl.Timings[0], Properties.Settings.Default.XCPGetSlaveIDsTimeout );
	}
	/// <summary>
	/// Returns null when nothing is selected; otherwise a copy of the configured settings carrying
	/// the selected pair's IDs.
	/// </summary>
	internal A2LXCP_ON_CAN GetSelectedCanSettings () { return getXCpOnCAN ( _lbCANIDPairs.SelectedItem as CanIdPair ); }
	protected override void OnShown ( EventArgs ea ) {
		base.OnShown ( ea );
		// Pumps pending messages so the dialog paints before the scan below blocks the UI thread.
		Application.DoEvents ();
		_xcp_getSlaveIDs ( _buttonGetSlaveIDs, EventArgs.Empty );
	}
	protected override void OnFormClosing ( FormClosingEventArgs e ) {
		base.OnFormClosing ( e );
		// A disabled scan button marks a scan in progress, so closing is refused until it
		// finishes.
		if ( !_buttonGetSlaveIDs.Enabled ) {
			e.Cancel = true;
			return;
		}
		// Runs on both OK and Cancel, so the timeout and ID type are always remembered.
		Properties.Settings.Default.XCPGetSlaveIDsTimeout = (UInt16)_eudTimeout.Value;
		Properties.Settings.Default.XCPGetIDType = (GetIDType)_cmbGetIDType.SelectedIndex;
	}
	/// <summary>
	/// Scans for slaves and refills the list; the scan and OK buttons stay disabled until it ends,
	/// and exceptions are not caught here.
	/// </summary>
	private void _xcp_getSlaveIDs ( object sender, EventArgs e ) {
		try {
			_buttonReadID.Enabled = getButton ( ButtonsType.OK ).Enabled = false;
			_labelID.Text = null;
			_lbCANIDPairs.Items.Clear ();
			_buttonGetSlaveIDs.Enabled = false;
			// Both IDs are set to UInt32.MaxValue on a copy, leaving the configured pair in _xcpoc
			// untouched.
			A2LXCP_ON_CAN xcpoc = new A2LXCP_ON_CAN ( _xcpoc ) { CANIDCmd = UInt32.MaxValue, CANIDResp = UInt32.MaxValue };
			using ( XCPMaster m = new XCPMaster ( ConnectBehaviourType.Active | ConnectBehaviourType.Passive, _icp, xcpoc, _xcppl, _xcpDAQ, null, null, null, null ) ) {
				IList<Tuple<UInt32, UInt32>> l;
				// The spin box value is passed as the scan timeout; each tuple returned is taken
				// as (command ID, response ID).
				m.getSlaveIDs ( _icp, out l, (UInt16)_eudTimeout.Value );
				List<CanIdPair> lc = new List<CanIdPair> ();
				foreach ( Tuple<UInt32, UInt32> p in l ) {
					lc.Add ( new CanIdPair ( p.Item1, p.Item2 ) );
				}
				_lbCANIDPairs.Items.AddRange ( lc.ToArray () );
			}
		} finally {
			// Runs even after a failed scan; selecting the first entry raises
			// SelectedIndexChanged, which enables Read ID and OK again.
			if ( _lbCANIDPairs.Items.Count > 0 ) {
				_lbCANIDPairs.SelectedIndex = 0;
				_lbCANIDPairs.Focus ();
			}
			_buttonGetSlaveIDs.Enabled = true;
		}
	}
	/// <summary>
	/// Keeps Read ID and OK enabled only while an entry is selected, and clears any shown ID
	/// because it belonged to the earlier selection.
	/// </summary>
	private void _lbCANIDPairs_SelectedIndexChanged ( object sender, EventArgs e ) {
		Button b = getButton ( ButtonsType.OK );
		if ( _lbCANIDPairs.SelectedIndex < 0 ) {
			_buttonReadID.Enabled = b.Enabled = false;
			_labelID.Text = null;
			return;
		}
		_buttonReadID.Enabled = b.Enabled = true;
		_labelID.Text = null;
	}
	/// <summary>
	/// Builds a separate A2LXCP_ON_CAN for each call so the configured settings are not changed;
	/// returns null for a null pair.
	/// </summary>
	private A2LXCP_ON_CAN getXCpOnCAN ( CanIdPair c ) {
		if ( c == null ) {
			return null;
		}
		else {
			return new A2LXCP_ON_CAN ( _xcpoc ) { CANIDCmd = c.CommandId, CANIDResp = c.ResponseId };
		}
	}
	/// <summary>
	/// Opens a short-lived master for the selected pair, connects, and shows either the error or
	/// the ID text; the master is disposed when the handler ends.
	/// </summary>
	private void _buttonReadID_Click ( object sender, EventArgs e ) {
		A2LXCP_ON_CAN xcpoc = getXCpOnCAN ( _lbCANIDPairs.SelectedItem as CanIdPair );
		using ( XCPMaster m = new XCPMaster ( ConnectBehaviourType.Active | ConnectBehaviourType.Passive, _icp, xcpoc, _xcppl, _xcpDAQ, null, null, null, null ) ) {
			CmdResult cr;
			RespConnect cn;
			// A failed connect shows the CmdResult value in red and skips the ID request.
			if ( ( cr = m.Connect ( ConnectMode.Normal, out cn ) ) != CmdResult.OK ) {
				_labelID.ForeColor = Color.Red;
				_labelID.Text = string.Format ( "Error! {0}", cr );
				return;
			}
			Byte[] b;
			// The combo index becomes the GetIDType value through a byte, relying on the same
			// index-to-enum order as the constructor.
			if ( !m.getID ( (GetIDType)(Byte)_cmbGetIDType.SelectedIndex, out b ) ) {
				_labelID.ForeColor = Color.Red;
				_labelID.Text = "Error!";
				return;
			}
			_labelID.ForeColor = Color.Blue;
			// The returned bytes are decoded as ASCII.
			_labelID.Text = System.Text.Encoding.ASCII.GetString ( b );
		}
	}
	/// <summary>
	/// Disposes designer components only on an explicit dispose, then lets the base form release
	/// the rest.
	/// </summary>
	protected override void Dispose ( bool disposing ) {
		if ( disposing && components != null ) {
			components.Dispose ();
		}
		base.Dispose ( disposing );
	}
	/// <summary>
	/// Builds the layout: a five-row table with timeout, spin box and scan button on top, the slave
	/// list filling the stretching middle row, then Read ID with the ID type, and the ID label at
	/// the bottom.
	/// </summary>
	private void InitializeComponent () {
		_lbCANIDPairs = new ExListBox ();
		_eudTimeout = new ExNumericUpDown ();
		_buttonGetSlaveIDs = new Button ();
		_buttonReadID = new Button ();
		_labelID = new Label ();
		_cmbGetIDType = new ComboBox ();
		Label labelTimeout = new Label ();
		TableLayoutPanel tableLayoutPanel = new TableLayoutPanel ();
		Label labelGetIDType = new Label ();
		Label labelSlaves = new Label ();
		// Layout and numeric initialisation are suspended while properties are set and resumed at
		// the end, so the table lays out once.
		tableLayoutPanel.SuspendLayout ();
		( (System.ComponentModel.ISupportInitialize)_eudTimeout ).BeginInit ();
		SuspendLayout ();
		labelTimeout.AutoSize = true;
		labelTimeout.Location = new Point ( 13, 15 );
		labelTimeout.Margin = new Padding ( 3, 5, 3, 0 );
		labelTimeout.Name = "labelTimeout";
		labelTimeout.Size = new Size ( 129, 13 );
		labelTimeout.TabIndex = 2;
		labelTimeout.Text = "";
		tableLayoutPanel.AutoSize = true;
		tableLayoutPanel.ColumnCount = 3;
		tableLayoutPanel.ColumnStyles.Add ( new ColumnStyle () );
		tableLayoutPanel.ColumnStyles.Add ( new ColumnStyle () );
		tableLayoutPanel.ColumnStyles.Add ( new ColumnStyle ( SizeType.Percent, 100f ) );
		tableLayoutPanel.Controls.Add ( labelGetIDType, 1, 3 );
		tableLayoutPanel.Controls.Add ( _lbCANIDPairs, 0, 2 );
		tableLayoutPanel.Controls.Add ( labelSlaves, 0, 1 );
		tableLayoutPanel.Controls.Add ( labelTimeout, 0, 0 );
		tableLayoutPanel.Controls.Add ( _eudTimeout, 1, 0 );
		tableLayoutPanel.Controls.Add ( _buttonGetSlaveIDs, 2, 0 );
		tableLayoutPanel.Controls.Add ( _buttonReadID, 0, 3 );
		tableLayoutPanel.Controls.Add ( _labelID, 0, 4 );
		tableLayoutPanel.Controls.Add ( _cmbGetIDType, 2, 3 );
		tableLayoutPanel.Dock = DockStyle.Fill;
		tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel.Location = new Point ( 0, 0 );
		tableLayoutPanel.Name = "tableLayoutPanel";
		tableLayoutPanel.Padding = new Padding ( 10 );
		tableLayoutPanel.RowCount = 5;
		tableLayoutPanel.RowStyles.Add ( new RowStyle () );
		tableLayoutPanel.RowStyles.Add ( new RowStyle () );
		tableLayoutPanel.RowStyles.Add ( new RowStyle ( SizeType.Percent, 100f ) );
		tableLayoutPanel.RowStyles.Add ( new RowStyle () );
		tableLayoutPanel.RowStyles.Add ( new RowStyle () );
		tableLayoutPanel.RowStyles.Add ( new RowStyle ( SizeType.Absolute, 20f ) );
		tableLayoutPanel.Size = new Size ( 462, 285 );
		tableLayoutPanel.TabIndex = 0;
		labelGetIDType.AutoSize = true;
		labelGetIDType.Location = new Point ( 148, 226 );
		labelGetIDType.Margin = new Padding ( 3, 8, 3, 0 );
		labelGetIDType.Name = "labelGetIDType";
		labelGetIDType.Size = new Size ( 81, 13 );
		labelGetIDType.TabIndex = 8;
		labelGetIDType.Text = "";
		tableLayoutPanel.SetColumnSpan ( _lbCANIDPairs, 3 );
		_lbCANIDPairs.Dock = DockStyle.Fill;
		_lbCANIDPairs.FormattingEnabled = true;
		_lbCANIDPairs.IntegralHeight = false;
		_lbCANIDPairs.Location = new Point ( 13, 65 );
		_lbCANIDPairs.Name = "_lbCANIDPairs";
		_lbCANIDPairs.Size = new Size ( 436, 150 );
		// Sorting uses CanIdPair.ToString, so entries are ordered by their displayed pair text
		// rather than by scan order.
		_lbCANIDPairs.Sorted = true;
		_lbCANIDPairs.TabIndex = 6;
		_lbCANIDPairs.SelectedIndexChanged += new EventHandler ( _lbCANIDPairs_SelectedIndexChanged );
		labelSlaves.AutoSize = true;
		tableLayoutPanel.SetColumnSpan ( labelSlaves, 3 );
		labelSlaves.Location = new Point ( 13, 49 );
		labelSlaves.Margin = new Padding ( 3, 10, 3, 0 );
		labelSlaves.Name = "labelSlaves";
		labelSlaves.Size = new Size ( 294, 13 );
		labelSlaves.TabIndex = 5;
		labelSlaves.Text = "";
		// Step of 100 per click; the decimal is built from its raw int parts, which here give 100
		// and 0.
		_eudTimeout.Increment = new decimal ( new int[] { 100, 0, 0, 0 } );
		_eudTimeout.Location = new Point ( 148, 13 );
		_eudTimeout.Name = "_eudTimeout";
		_eudTimeout.Size = new Size ( 62, 22 );
		_eudTimeout.TabIndex = 3;
		_eudTimeout.Value = new decimal ( new int[] { 0, 0, 0, 0 } );
		_buttonGetSlaveIDs.AutoSize = true;
		_buttonGetSlaveIDs.Location = new Point ( 235, 13 );
		_buttonGetSlaveIDs.Name = "_buttonGetSlaveIDs";
		_buttonGetSlaveIDs.Size = new Size ( 93, 23 );
		_buttonGetSlaveIDs.TabIndex = 4;
		_buttonGetSlaveIDs.Text = "";
		_buttonGetSlaveIDs.UseVisualStyleBackColor = true;
		_buttonGetSlaveIDs.Click += new EventHandler ( _xcp_getSlaveIDs );
		_buttonReadID.AutoSize = true;
		_buttonReadID.Location = new Point ( 13, 221 );
		_buttonReadID.Name = "_buttonReadID";
		_buttonReadID.Size = new Size ( 106, 23 );
		_buttonReadID.TabIndex = 7;
		_buttonReadID.Text = "";
		_buttonReadID.UseVisualStyleBackColor = true;
		_buttonReadID.Click += new EventHandler ( _buttonReadID_Click );
		_labelID.BackColor = SystemColors.Info;
		_labelID.BorderStyle = BorderStyle.FixedSingle;
		tableLayoutPanel.SetColumnSpan ( _labelID, 3 );
		_labelID.Dock = DockStyle.Top;
		_labelID.Location = new Point ( 13, 252 );
		_labelID.Margin = new Padding ( 3, 5, 3, 0 );
		_labelID.Name = "_labelID";
		_labelID.Padding = new Padding ( 10, 4, 10, 4 );
		_labelID.Size = new Size ( 436, 23 );
		_labelID.TabIndex = 10;
		_cmbGetIDType.Dock = DockStyle.Top;
		_cmbGetIDType.DropDownStyle = ComboBoxStyle.DropDownList;
		_cmbGetIDType.FormattingEnabled = true;
		_cmbGetIDType.Location = new Point ( 235, 223 );
		_cmbGetIDType.Margin = new Padding ( 3, 5, 3, 3 );
		_cmbGetIDType.Name = "_cmbGetIDType";
		_cmbGetIDType.Size = new Size ( 214, 21 );
		_cmbGetIDType.TabIndex = 9;
		AutoScaleDimensions = new SizeF ( 6f, 13f );
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size ( 462, 328 );
		Controls.Add ( tableLayoutPanel );
		Name = "XcpCanScanDialog";
		ShowHeader = false;
		Text = "";
		Controls.SetChildIndex ( tableLayoutPanel, 0 );
		tableLayoutPanel.ResumeLayout ( false );
		tableLayoutPanel.PerformLayout ();
		( (System.ComponentModel.ISupportInitialize)_eudTimeout ).EndInit ();
		ResumeLayout ( false );
		PerformLayout ();
	}
	/// <summary>
	/// Immutable list entry holding one command/response CAN ID pair; its ToString supplies both
	/// the displayed text and the sort key.
	/// </summary>
	private sealed class CanIdPair {
		public readonly UInt32 CommandId;
		public readonly UInt32 ResponseId;
		public CanIdPair ( UInt32 c, UInt32 r ) {
			CommandId = c;
			ResponseId = r;
		}
		public override string ToString () { return CANProvider.toCANIDPairString ( CommandId, ResponseId ); }
	}
}
