/*
 * Shows a license options page where the user ticks features that are not yet licensed, sees their
 * total price, enters an owner mail address and creates a license request. initGrid builds m_data
 * and m_dictTooltips from every License property that carries LicenseItemAttribute, and the
 * virtual grid draws its rows from m_data through LogEntry. A click on a checkbox toggles an
 * entry, and updateControls then recomputes m_decPrice and enables the three request buttons. Each
 * request path (send through Extensions, save to a file, or open a mailto link) builds its License
 * in getLicensePropFromOptionsView and then calls initGrid, which resets the ticks. Once the
 * control has been visible it listens for clipboard updates and re-evaluates the install button in
 * WndProc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;
using AppBase;
using AppBase.Licensing;
using Resources = AppBase.Properties.Resources;

namespace ASAP2Demo.Options {

	// =========================================================================

	internal sealed class LicenseView : UserControl, IOptionView {
		// ---------------------------------------------------------------------
		internal LicenseView() {
			// The designer-created controls must exist before anything below touches them; this
			// SuspendLayout is paired with the ResumeLayout and PerformLayout after the grid is
			// added.
			this.InitializeComponent();
			this.SuspendLayout();

			// ...................................................
			// Setup content that is independent of a license file
			m_gbLicense.Text = string.Format(Resources.strLicAvailableFeatures, string.Empty);
			m_lnkRequest.Text = Resources.strLicenseRequestMsg;
			// Link clicks are handled by onLinkClicked, which opens the clicked link's Tag string.
			m_lnkRequest.setLink(ExLinkLabel.PayPalLink,
			    Properties.Resources.strPayPalLicenseLink, StringComparison.OrdinalIgnoreCase);
			m_lnkRequest.setLink(Resources.strLicReadMoreLink,
			    Path.Combine(Resources.strHomeURI, Application.ProductName, Properties.Resources.strAppLicensing),
			    StringComparison.OrdinalIgnoreCase);

			m_wndToolTips.SetToolTip(m_btnSendRequestMail, string.Format(
			    Resources.strTTLicSendRequest, Resources.strSmtpAddress));
			m_wndToolTips.SetToolTip(m_btnSendRequestOwn, Resources.strTTLicSendRequestToOwnAccount);
			m_wndToolTips.SetToolTip(m_btnSaveRequest, string.Format(
			    Resources.strTTLicSaveReqToFile, Resources.strSmtpAddress));

			m_wndToolTips.SetToolTip(m_txtOwner, Resources.strTTLicLicenseOwner);
			m_wndToolTips.SetToolTip(m_btnInstallFile, Resources.strTTLicInstall);
			// initGrid repeats this owner prefill on every rebuild.
			var curL = LV.getL<License>();
			if (! string.IsNullOrEmpty(curL.Owner)) { m_txtOwner.Text = curL.Owner; }

			// ...................................................
			// Setup datagridview, show available features depending on license
			m_dgvLog = new(m_data);
			// The grid object must exist before this call, because initGrid ends by invalidating
			// it; the columns and RowCount are set afterwards from the list it fills.
			this.initGrid();

			var colFeature = new FilteredCheckBoxColumn {
				Enabled          = false,
				Name             = "Feature",
				AutoSizeMode     = DataGridViewAutoSizeColumnMode.Fill,
				ReadOnly         = true,
				SortMode         = DataGridViewColumnSortMode.Programmatic,
				HeaderText       = Resources.strLicFeature,
				Width            = 120,
			};
			// Both columns get their width from onPreferredWidthNeeded, which measures the header
			// and every row's text.
			colFeature.PreferredWidthNeeded += onPreferredWidthNeeded;

			var colPrice = new FilteredTextBoxColumn {
				Enabled          = false,
				Name             = "Price",
				DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight, },
				AutoSizeMode     = DataGridViewAutoSizeColumnMode.AllCells,
				ReadOnly         = true,
				SortMode         = DataGridViewColumnSortMode.Programmatic,
				HeaderText       = Resources.strLicCost,
				Width            = 50,
				MinimumWidth     = 50,
			};
			colPrice.PreferredWidthNeeded += onPreferredWidthNeeded;

			// Setup virtual DataGridView
			m_dgvLog.AllowUserToResizeRows      = false;
			m_dgvLog.AllowUserToDeleteRows      = false;
			m_dgvLog.AllowUserToAddRows         = false;
			m_dgvLog.AllowUserToOrderColumns    = true;
			m_dgvLog.AutoSizeModeOnDividerClick = DataGridViewAutoSizeColumnMode.DisplayedCells;
			m_dgvLog.BackgroundColor            = SystemColors.Window;
			m_dgvLog.BorderStyle                = BorderStyle.None;
			m_dgvLog.CellBorderStyle            = DataGridViewCellBorderStyle.None;
			m_dgvLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			m_dgvLog.Columns.AddRange(colFeature, colPrice);
			m_dgvLog.EditMode                   = DataGridViewEditMode.EditProgrammatically;
			m_dgvLog.EnableHeadersVisualStyles  = true;
			m_dgvLog.MultiSelect                = false;
			m_dgvLog.Name                       = "PopUpList";
			m_dgvLog.ReadOnly                   = true;
			m_dgvLog.RowHeadersVisible          = false;
			m_dgvLog.SelectionMode              = DataGridViewSelectionMode.FullRowSelect;
			m_dgvLog.ShowRowErrors              = false;
			m_dgvLog.ShowEditingIcon            = false;
			m_dgvLog.ShowCellErrors             = false;
			// In virtual mode the grid stores no cell values; each visible row is painted from the
			// m_data entry at the same index.
			m_dgvLog.VirtualMode                = true;
			m_dgvLog.StandardTab                = true;
			m_dgvLog.StandardEnter              = true;
			m_dgvLog.Dock                       = DockStyle.Fill;
			m_dgvLog.AlwaysFillLastColumn       = false;
			m_dgvLog.CellMouseClick          += onCellMouseClick;
			m_dgvLog.CellToolTipTextNeeded   += onCellToolTipTextNeeded;
			// RowCount is set once here. Later initGrid calls rebuild from the same License
			// properties, so the count matches m_data again.
			m_dgvLog.RowCount                   = m_data.Count;
			m_tableMain.Controls.Add(m_dgvLog);
			m_tableMain.SetRow(m_dgvLog, 0);

			this.ResumeLayout(performLayout: false);
			this.PerformLayout();

			// Show different content depending on license information
			m_dgvLog.Enabled = ! Extensions.IsProcessInVM; // disable for VMs
			// WndProc re-evaluates this same condition on every clipboard update.
			m_btnInstallFile.Enabled = LV.tL() != null;
		}

		// ---------------------------------------------------------------------
		private sealed class LogEntry : IDataGridViewRowData, IDataGridViewRowDataChecked {
			internal string  Name;
			internal decimal Cost;
			/// <summary>
			/// A feature that starts checked is locked: isToggleable is the negation of the initial
			/// tick, so SetChecked ignores it, its price cell is blank and it is painted dark
			/// green.
			/// </summary>
			private bool     m_fIsChecked;
			internal bool    isToggleable;
			public LogEntry(string feat, decimal price, bool fIsChecked) {
				this.Name = feat;
				this.Cost = price;
				this.m_fIsChecked = fIsChecked;
				this.isToggleable = ! fIsChecked;
			}

			public bool IsChecked => this.m_fIsChecked;
			public void SetChecked(bool f) {
				if (! this.isToggleable) { return; }
				this.m_fIsChecked = f;
			}
			/// <summary>
			/// Column 0 yields the name and column 1 yields the cost as currency in the current
			/// culture, e.g. 25m gives "$25.00" under en-US. Any other index leaves strText
			/// unchanged.
			/// </summary>
			public void getText(int index, ref string strText) {
				if (index < 0 || index > 1) { return; }
				if (index == 0) {
					strText = this.Name;
				} else {
					strText = this.isToggleable ? this.Cost.ToString("c") : string.Empty;
				}
			}
			/// <summary>
			/// Paint callback for the owner-drawn grid: no image, default background, and the text
			/// comes from getText.
			/// </summary>
			void IDataGridViewRowData.getCellPaintData(int index,
			    out string strText, out Image img, out Color clrText, out Color clrBack) {
				clrText = this.isToggleable ? SystemColors.WindowText : Color.DarkGreen;
				clrBack = Color.Empty;
				img = null;
				strText = string.Empty;

				this.getText(index, ref strText);
			}
		}

		// ---------------------------------------------------------------------
		protected override void OnCreateControl() {
			base.OnCreateControl();
			// Columns are sized to their content once the control has been created.
			m_dgvLog.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
		}

		// ---------------------------------------------------------------------
		static bool isValidEmailAddress(string strEMail) {
			// The MailAddress constructor throws on text it cannot parse, and the catch maps that
			// to false. It also accepts a display-name form such as "Name <a@b>".
			if (string.IsNullOrEmpty(strEMail)) { return false; }
			try {
				_ = new MailAddress(strEMail);
				return true;
			} catch { }

			return false;
		}

		// ---------------------------------------------------------------------
		void updateControls() {
			if (null == m_data) { return; }

			// Only ticked, toggleable rows count, so locked features never add to the price. With
			// ticks on items costing 10 and 15 the total is 25.
			m_decPrice = 0m;
			foreach (var item in m_data) {
				if (! item.isToggleable || ! item.IsChecked) { continue; }
				m_decPrice += item.Cost;
			}

			// All three request buttons share one rule: a positive total and an owner text that
			// parses as a mail address after trimming.
			var fEnabled = m_decPrice > 0
			    && isValidEmailAddress(m_txtOwner.Text.Trim());
			m_btnSendRequestOwn.Enabled =
			m_btnSendRequestMail.Enabled =
			m_btnSaveRequest.Enabled = fEnabled;
		}

		// ---------------------------------------------------------------------
		void onCellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
			if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= m_data.Count) { return; }

			var item = m_data[e.RowIndex];
			// Tooltips are keyed by display name, as in initGrid, so two features with the same
			// display name would share the tooltip added last.
			e.ToolTipText = m_dictTooltips[item.Name];
		}

		// ---------------------------------------------------------------------
		void onPreferredWidthNeeded(object sender, FilteredTextBoxColumn.DataGridViewPreferredWidthArgs e) {
			var size = TextRenderer.MeasureText(m_dgvLog.Columns[e.ColumnIndex].HeaderText, m_dgvLog.Font);
			foreach (var item in m_data) {
				var strText = string.Empty;
				item.getText(e.ColumnIndex, ref strText);
				var sizeText = TextRenderer.MeasureText(strText, m_dgvLog.Font);
				if (sizeText.Width > size.Width) { size.Width = sizeText.Width; }
			}

			// The width is the widest of the header and all row texts. Column 0 adds one row
			// height for the checkbox square, e.g. a 90 px name and 22 px rows give 112.
			e.Width = e.ColumnIndex == 0 ? size.Width + m_dgvLog.RowTemplate.Height : size.Width;
		}

		// ---------------------------------------------------------------------
		private void onCellMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
			// Only a click within the leftmost row-height pixels of the feature cell counts. That
			// is the checkbox square that the column-0 width reserves.
			if (e.ColumnIndex != 0 || e.RowIndex < 0 || e.RowIndex >= m_data.Count
			    || e.X > m_dgvLog.RowTemplate.Height) { return; }

			var item = m_data[e.RowIndex];
			if (item.isToggleable) {
				item.SetChecked(! item.IsChecked);
				m_dgvLog.InvalidateRow(e.RowIndex);
				this.updateControls();
				// The group caption shows the running total only while it is positive.
				m_gbLicense.Text = string.Format(Resources.strLicAvailableFeatures,
				    m_decPrice > 0 ? string.Format(Resources.strLicFeatureCosts, m_decPrice) : string.Empty);
			}
		}

		// ---------------------------------------------------------------------
		protected override void OnVisibleChanged(EventArgs e) {
			base.OnVisibleChanged(e);
			// The listener is registered once, on first visibility, and the flag tells Dispose
			// whether to remove it.
			if (this.Visible && ! m_fClipboardMentored) {
				m_fClipboardMentored = true;
				this.Handle.AddClipboardFormatListener();
			}
		}

		// ---------------------------------------------------------------------
		readonly Dictionary<string, string> m_dictTooltips = new();
		readonly List<LogEntry>             m_data         = new();
		VirtualDataGridViewOwnerDraw<LogEntry> m_dgvLog;
		decimal                             m_decPrice;
		bool                                m_fClipboardMentored;

		IContainer       components;
		Button           m_btnSendRequestMail;
		ExLinkLabel      m_lnkRequest;
		Button           m_btnSaveRequest;
		ToolTip          m_wndToolTips;
		ExTextBox        m_txtOwner;
		Button           m_btnSendRequestOwn;
		Button           m_btnInstallFile;
		GroupBox         m_gbLicense;
		TableLayoutPanel m_tableMain;

		// ---------------------------------------------------------------------
		void initGrid() {
			// Clearing here discards the user's ticks, so every rebuild shows the license state
			// again.
			m_data.Clear();

			var lic = LV.getL<License>();
			if (!string.IsNullOrEmpty(lic.Owner)) { m_txtOwner.Text = lic.Owner; }

			// For each license item add a line to the grid
			foreach (var propLic in typeof(License).GetProperties()) {
				var licenseItemAttr = propLic
				    .getAttribute<LicenseItemAttribute>();
				if (null == licenseItemAttr) { continue; }

				var displayName = propLic.getDisplayName();
				// Attributed properties are read as bool; a property of another type would make
				// this cast throw.
				var fIsChecked = ((bool)propLic.GetValue(lic, null));

				// The cost is looked up by property name, while the row and its tooltip are keyed
				// by display name. The table names its features by hidden strings, so a property
				// name may find no cost there; that feature is listed at 0.
				CostTable.jf().TryGetValue(propLic.Name, out var cost);
				m_data.Add(new(displayName, cost, fIsChecked));

				var tooltip = propLic.getDescription();
				m_dictTooltips[displayName] = tooltip;
			}

			// The order is set once, by display name and culture-sensitive CompareTo, and row
			// indexes then refer to this sorted list.
			m_data.Sort((left, right) => left.Name.CompareTo(right.Name));

			m_dgvLog.Invalidate();
		}

		// -------------------------------------------------------------------------
		T getLicensePropFromOptionsView<T>() where T : LicenseProperties {
			// T is built through a constructor that takes the value of LV.getL<T>(); Activator
			// throws if T has no such constructor. Checked rows, including locked ones, then set
			// their matching attributed property (found by display name) to true, and unchecked
			// rows leave the constructed value as it is.
			var lic = (T)Activator.CreateInstance(typeof(T),
			    LV.getL<T>());
			foreach (var item in m_data) {
				if (! item.IsChecked) { continue; }
				foreach (var licProp in typeof(T).GetProperties()) {
					var licenseItemAttr = licProp.getAttribute<LicenseItemAttribute>();
					if (licenseItemAttr == null) { continue; }
					if (licProp.getDisplayName() == item.Name) {
						licProp.SetValue(lic, item.IsChecked, null);
					}
				}
			}

			lic.Owner        = m_txtOwner.Text.Trim();
			lic.HwID         = Extensions.getHardwareID();
			lic.Machine      = Environment.MachineName;
			// Extensions.date() is parsed with the invariant culture, so its format must not
			// depend on the user's locale.
			lic.CreationTime = DateTime.Parse(
			    Extensions.date(), CultureInfo.InvariantCulture);
			lic.CheckHardwareID = true;

			return lic;
		}

		// ---------------------------------------------------------------------
		private void onSendRequestMail(object sender, EventArgs e) {
			// A false result shows no message but still resets the grid. An exception skips
			// initGrid, so the ticks remain for a retry.
			try {
				Cursor.Current = Cursors.WaitCursor;
				var lic = (License)this.getLicensePropFromOptionsView<License>();
				var fSuccess = Extensions.sendLicenseRequest(string.Format(Resources.strLicCosts,
				    m_decPrice, lic.getSerializedLicense<License>()));
				if (fSuccess) {
					MessageBox.Show(this, Resources.strLicRequestSent, Application.ProductName,
					    MessageBoxButtons.OK, MessageBoxIcon.Information);
				}

				this.initGrid();
			} catch (Exception ex) {
				MessageBox.Show(this, string.Format(Resources.strLicRequestSendFailed, ex.Message),
				    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		// -------------------------------------------------------------------------
		private void onSaveRequest(object sender, EventArgs e) {
			var saveFileDlg = ApplicationPaths.getSaveFileDlg();
			// The dialog title is the button caption with any "..." removed.
			saveFileDlg.Title = ((Button)sender).Text.Replace("...", string.Empty);
			saveFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			saveFileDlg.FileName = "LicenseRequest.txt";

			// Cancelling returns before the request is built and leaves the ticks as they are.
			if (DialogResult.OK != saveFileDlg.ShowDialog(this)) { return; }

			try {
				this.getLicensePropFromOptionsView<License>().serialize<License>(saveFileDlg.FileName);
				this.initGrid();
			} catch (Exception ex) {
				MessageBox.Show(this, string.Format(Resources.strFailedToSaveFile,
				    saveFileDlg.Title, ex.Message), saveFileDlg.Title,
				    MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		// -------------------------------------------------------------------------
		private void onMailToButtonClick(object sender, EventArgs e) {
			var licenseStr = this.getLicensePropFromOptionsView<License>().getSerializedLicense<License>()
			    .Replace('/', '/').Replace('"', '\'');

			var subject = string.Format(Resources.strLicRequest,
			    Application.ProductName, Application.ProductVersion);
			// The mailto body encodes CRLF as %0d%0a, and double quotes in the license text were
			// already turned into apostrophes; the subject is HTML-encoded.
			var body = string.Format(Resources.strLicCosts, m_decPrice, licenseStr)
			    .Replace("\r\n", "%0d%0a");
			Extensions.executeProcess(this,
			    string.Format(Resources.strLicenseMailto,
			    WebUtility.HtmlEncode(subject),
			    body));

			this.initGrid();
		}

		// -------------------------------------------------------------------------
		private void onInstallFileButtonClick(object sender, EventArgs e) {
			var name = ((Button)sender).Text.Replace("...", string.Empty);

			// The main view and the grid are refreshed only when this call does not return false.
			var ret = LV.iL<License>(this, name);
			if (ret == false) { return; }

			AppState.GetMainView().dcu();
			this.initGrid();
		}

		// -------------------------------------------------------------------------
		private void onOwnerTextChanged(object sender, EventArgs ev) {
			this.updateControls();
		}

		// -------------------------------------------------------------------------
		private void onLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// A link whose Tag is not a string passes null here.
			Extensions.executeProcess(this, e.Link.Tag as string);
		}

		// -------------------------------------------------------------------------
		protected override void WndProc(ref Message m) {
			// WM_CLIPBOARDUPDATE arrives because of the listener added in OnVisibleChanged. Any
			// exception is swallowed, and the finally block always passes the message on to
			// base.WndProc.
			try {
				switch (m.Msg) {
				case NativeConstants.WM_CLIPBOARDUPDATE:
					m_btnInstallFile.Enabled = LV.tL() != null;
					break;
				}
			} catch {
			} finally {
				base.WndProc(ref m);
			}
		}

		// ---------------------------------------------------------------------
		#region IOptionsView Members
		bool IOptionView.RequiresRestart => false;
		/// <summary>
		/// Both are empty because every request action runs directly from its button.
		/// </summary>
		void IOptionView.apply() { }
		void IOptionView.reset() { }
		#endregion

		protected override void Dispose(bool disposing) {
			// The listener is removed only if OnVisibleChanged registered it, and the flag is
			// cleared so a second Dispose skips this step.
			if (m_fClipboardMentored) {
				this.Handle.RemoveClipboardFormatListener();
				m_fClipboardMentored = false;
			}

			if (disposing && this.components != null) { this.components.Dispose(); }

			base.Dispose(disposing);
		}

		/// <summary>
		/// Table row 0 (100 percent) stays empty for the grid that the constructor adds. Rows 1 to
		/// 6 hold the owner box, the link, the three request buttons (initially disabled) and the
		/// install button.
		/// </summary>
		private void InitializeComponent() {
			this.components = new Container();
			m_gbLicense = new GroupBox();
			m_tableMain = new TableLayoutPanel();
			m_btnInstallFile = new Button();
			m_btnSaveRequest = new Button();
			m_btnSendRequestOwn = new Button();
			m_btnSendRequestMail = new Button();
			m_lnkRequest = new ExLinkLabel();
			m_txtOwner = new ExTextBox();
			m_wndToolTips = new ToolTip(this.components);
			m_gbLicense.SuspendLayout();
			m_tableMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_gbLicense
			// 
			m_gbLicense.AutoSize = true;
			m_gbLicense.Controls.Add(m_tableMain);
			m_gbLicense.Dock = DockStyle.Fill;
			m_gbLicense.Location = new Point(0, 0);
			m_gbLicense.Margin = new Padding(0);
			m_gbLicense.Name = "m_gbLicense";
			m_gbLicense.Padding = new Padding(6, 3, 6, 3);
			m_gbLicense.Size = new Size(402, 192);
			m_gbLicense.TabIndex = 0;
			m_gbLicense.TabStop = false;
			// 
			// m_tableMain
			// 
			m_tableMain.AutoSize = true;
			m_tableMain.ColumnCount = 1;
			m_tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			m_tableMain.Controls.Add(m_btnInstallFile, 0, 6);
			m_tableMain.Controls.Add(m_btnSaveRequest, 0, 5);
			m_tableMain.Controls.Add(m_btnSendRequestOwn, 0, 4);
			m_tableMain.Controls.Add(m_btnSendRequestMail, 0, 3);
			m_tableMain.Controls.Add(m_lnkRequest, 0, 2);
			m_tableMain.Controls.Add(m_txtOwner, 0, 1);
			m_tableMain.Dock = DockStyle.Fill;
			m_tableMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			m_tableMain.Location = new Point(6, 18);
			m_tableMain.Name = "m_tableMain";
			m_tableMain.RowCount = 7;
			m_tableMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			m_tableMain.RowStyles.Add(new RowStyle());
			m_tableMain.RowStyles.Add(new RowStyle());
			m_tableMain.RowStyles.Add(new RowStyle());
			m_tableMain.RowStyles.Add(new RowStyle());
			m_tableMain.RowStyles.Add(new RowStyle());
			m_tableMain.RowStyles.Add(new RowStyle());
			m_tableMain.Size = new Size(390, 171);
			m_tableMain.TabIndex = 0;
			// 
			// m_btnInstallFile
			// 
			m_btnInstallFile.AutoSize = true;
			m_btnInstallFile.Dock = DockStyle.Bottom;
			m_btnInstallFile.Location = new Point(3, 148);
			m_btnInstallFile.Margin = new Padding(3, 0, 3, 0);
			m_btnInstallFile.Name = "m_btnInstallFile";
			m_btnInstallFile.Size = new Size(384, 23);
			m_btnInstallFile.TabIndex = 7;
			m_btnInstallFile.Text = "Install...";
			m_btnInstallFile.TextAlign = ContentAlignment.MiddleRight;
			m_btnInstallFile.UseVisualStyleBackColor = true;
			m_btnInstallFile.Click += onInstallFileButtonClick;
			// 
			// m_btnSaveRequest
			// 
			m_btnSaveRequest.AutoSize = true;
			m_btnSaveRequest.Dock = DockStyle.Bottom;
			m_btnSaveRequest.Enabled = false;
			m_btnSaveRequest.Location = new Point(3, 125);
			m_btnSaveRequest.Margin = new Padding(3, 0, 3, 0);
			m_btnSaveRequest.Name = "m_btnSaveRequest";
			m_btnSaveRequest.Size = new Size(384, 23);
			m_btnSaveRequest.TabIndex = 6;
			m_btnSaveRequest.Text = "Create &Request File";
			m_btnSaveRequest.TextAlign = ContentAlignment.MiddleLeft;
			m_btnSaveRequest.UseVisualStyleBackColor = true;
			m_btnSaveRequest.Click += onSaveRequest;
			// 
			// m_btnSendRequestOwn
			// 
			m_btnSendRequestOwn.AutoSize = true;
			m_btnSendRequestOwn.Dock = DockStyle.Bottom;
			m_btnSendRequestOwn.Enabled = false;
			m_btnSendRequestOwn.Location = new Point(3, 102);
			m_btnSendRequestOwn.Margin = new Padding(3, 0, 3, 0);
			m_btnSendRequestOwn.Name = "m_btnSendRequestOwn";
			m_btnSendRequestOwn.Size = new Size(384, 23);
			m_btnSendRequestOwn.TabIndex = 5;
			m_btnSendRequestOwn.Text = "Send Request using your &Program";
			m_btnSendRequestOwn.TextAlign = ContentAlignment.MiddleLeft;
			m_btnSendRequestOwn.UseVisualStyleBackColor = true;
			m_btnSendRequestOwn.Click += onMailToButtonClick;
			// 
			// m_btnSendRequestMail
			// 
			m_btnSendRequestMail.AutoSize = true;
			m_btnSendRequestMail.Dock = DockStyle.Bottom;
			m_btnSendRequestMail.Enabled = false;
			m_btnSendRequestMail.Location = new Point(3, 79);
			m_btnSendRequestMail.Margin = new Padding(3, 0, 3, 0);
			m_btnSendRequestMail.Name = "m_btnSendRequestMail";
			m_btnSendRequestMail.Size = new Size(384, 23);
			m_btnSendRequestMail.TabIndex = 4;
			m_btnSendRequestMail.Text = "Send &License Request";
			m_btnSendRequestMail.TextAlign = ContentAlignment.MiddleLeft;
			m_btnSendRequestMail.UseVisualStyleBackColor = true;
			m_btnSendRequestMail.Click += onSendRequestMail;
			// 
			// m_lnkRequest
			// 
			m_lnkRequest.AutoSize = true;
			m_lnkRequest.Dock = DockStyle.Top;
			m_lnkRequest.Location = new Point(3, 66);
			m_lnkRequest.Margin = new Padding(3, 3, 3, 0);
			m_lnkRequest.Name = "m_lnkRequest";
			m_lnkRequest.Size = new Size(384, 13);
			m_lnkRequest.TabIndex = 3;
			m_lnkRequest.LinkClicked += onLinkClicked;
			// 
			// m_txtOwner
			// 
			m_txtOwner.Dock = DockStyle.Top;
			m_txtOwner.Location = new Point(3, 38);
			m_txtOwner.MaxLength = 255;
			m_txtOwner.Name = "m_txtOwner";
			m_txtOwner.PromptText = "email address";
			m_txtOwner.Size = new Size(384, 22);
			m_txtOwner.TabIndex = 2;
			m_txtOwner.TextChanged += onOwnerTextChanged;
			// 
			// LicenseView
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			Controls.Add(m_gbLicense);
			Font = new Font("Trebuchet MS", 8.25F);
			Name = "LicenseView";
			Size = new Size(402, 192);
			m_gbLicense.ResumeLayout(false);
			m_gbLicense.PerformLayout();
			m_tableMain.ResumeLayout(false);
			m_tableMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
