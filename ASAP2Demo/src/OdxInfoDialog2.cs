/// <summary>
/// Collects the target path, revision, team member and text fields for saving an ODX file. The
/// remembered team member is stored as a list position, not as an identity.
/// </summary>
internal sealed class OdxInfoDialog2 : global::AppBase.DialogForm
{
	/// <summary>
	/// Source of the initial path and the layer container; GetOwningCompany and the browse handler
	/// read it again after construction.
	/// </summary>
	private readonly bravelia.Diagnose.ODX.ODXFile mODXFile;

	/// <summary>
	/// Company returned by the company dialog. It stays null until that dialog closes with OK, and
	/// each later OK replaces it.
	/// </summary>
	private bravelia.Diagnose.ODX.CompanyData mCompanyData;

	private global::System.ComponentModel.IContainer components;

	private global::System.Windows.Forms.ToolTip mTP_ODX;

	private global::AppBase.ExTextBox mAUTHOR;

	private global::AppBase.ExTextBox mDOC_LABEL;

	private global::AppBase.ExTextBox mCOMMENT;

	private global::System.Windows.Forms.TextBox mPath;

	private global::System.Windows.Forms.ComboBox mREVISION_LABEL;

	private global::System.Windows.Forms.ComboBox mTeamMember;

	private global::System.Windows.Forms.GroupBox mDocumentGroup;

	private OdxInfoDialog2()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Team members from all companies are listed in one flat sequence, in company order. For
	/// example, company A with 2 members and company B with 1 gives A's at indices 0 and 1 and B's
	/// at index 2.
	/// </summary>
	public OdxInfoDialog2(bravelia.Diagnose.ODX.ODXFile odxFile)
		: this()
	{
		base.Icon = global::System.Drawing.Icon.FromHandle(global::AppBase.Properties.Resources.saveHS.GetHicon());
		mODXFile = odxFile;
		mPath.Text = odxFile.SourceFile;
		// Requires mODXFile.ODX to be non-null; only the layer container is checked.
		bravelia.Diagnose.ODX.DiagLayerContainer layerContainer = mODXFile.ODX.DIAG_LAYER_CONTAINER;
		// With no layer container, the revision and team member lists are left unfilled.
		mDocumentGroup.Enabled = layerContainer != null;
		if (!(layerContainer != null))
		{
			return;
		}
		// Revisions are offered only when both ADMIN_DATA and DOC_REVISIONS exist.
		mREVISION_LABEL.Enabled = layerContainer.ADMIN_DATA != null && layerContainer.ADMIN_DATA.DOC_REVISIONS != null;
		if (mREVISION_LABEL.Enabled)
		{
			mREVISION_LABEL.Items.AddRange(layerContainer.ADMIN_DATA.DOC_REVISIONS.ToArray());
			if (mREVISION_LABEL.Items.Count > 0)
			{
				// Preselects the last entry in DOC_REVISIONS order.
				mREVISION_LABEL.SelectedIndex = mREVISION_LABEL.Items.Count - 1;
			}
		}
		// Companies without TEAM_MEMBERS add nothing, so an enabled list can still be empty.
		mTeamMember.Enabled = layerContainer.COMPANY_DATAS != null;
		if (!mTeamMember.Enabled)
		{
			return;
		}
		foreach (bravelia.Diagnose.ODX.CompanyData companyData in layerContainer.COMPANY_DATAS)
		{
			if (companyData.TEAM_MEMBERS == null)
			{
				continue;
			}
			foreach (bravelia.Diagnose.ODX.TeamMember teamMember in companyData.TEAM_MEMBERS)
			{
				mTeamMember.Items.Add(teamMember);
			}
		}
		// A stored index is used only if it is in range; otherwise the last member is chosen. For
		// example, with 3 members and a stored 5, index 2 is used. With no members, Count - 1 is
		// -1, which clears the selection.
		mTeamMember.SelectedIndex = ((ASAP2Demo.Properties.Settings.Default.ODXTeamMemberIdx >= 0 && ASAP2Demo.Properties.Settings.Default.ODXTeamMemberIdx < mTeamMember.Items.Count) ? ASAP2Demo.Properties.Settings.Default.ODXTeamMemberIdx : (mTeamMember.Items.Count - 1));
	}

	public string GetFilePath()
	{
		return mPath.Text;
	}

	/// <summary>
	/// Returns the combo's text, which can be typed rather than picked, since the revision box
	/// keeps the editable drop-down style.
	/// </summary>
	public string GetRevision()
	{
		return mREVISION_LABEL.Text;
	}

	public bravelia.Diagnose.ODX.TeamMember GetSelectedTeamMember()
	{
		// Null when no member is selected, as with an empty list.
		return mTeamMember.SelectedItem as bravelia.Diagnose.ODX.TeamMember;
	}

	/// <summary>
	/// Returns null when the file had no COMPANY_DATAS.
	/// </summary>
	public bravelia.Diagnose.ODX.CompanyData GetOwningCompany()
	{
		if (!mTeamMember.Enabled)
		{
			return null;
		}
		// When the member last added through the company dialog is selected, that company is
		// returned.
		if (mCompanyData != null && mTeamMember.SelectedIndex == mTeamMember.Items.Count - 1)
		{
			return mCompanyData;
		}
		// The list is enabled only when COMPANY_DATAS was non-null at construction, so this loop
		// has a collection to walk.
		foreach (bravelia.Diagnose.ODX.CompanyData companyData in mODXFile.ODX.DIAG_LAYER_CONTAINER.COMPANY_DATAS)
		{
			if (companyData.TEAM_MEMBERS != null)
			{
				foreach (bravelia.Diagnose.ODX.TeamMember teamMember in companyData.TEAM_MEMBERS)
				{
					// Matches by reference, because SelectedItem is typed as object.
					if (mTeamMember.SelectedItem == teamMember)
					{
						return companyData;
					}
				}
			}
		}
		// Reached when nothing is selected, or when an earlier member added through the company
		// dialog is selected, since only the last one is covered above.
		return null;
	}

	public string GetDescription()
	{
		return mAUTHOR.Text;
	}

	public string GetName()
	{
		return mDOC_LABEL.Text;
	}

	public string GetComment()
	{
		return mCOMMENT.Text;
	}

	protected override void OnFormClosing(global::System.Windows.Forms.FormClosingEventArgs e)
	{
		// The index is stored whether the dialog is confirmed or cancelled.
		base.OnFormClosing(e);
		// Stores the position, which can be -1. In a file with a different member list, the same
		// position can select another member.
		ASAP2Demo.Properties.Settings.Default.ODXTeamMemberIdx = mTeamMember.SelectedIndex;
	}

	private void mBtnBrowsePath_Click(object sender, global::System.EventArgs e)
	{
		global::System.Windows.Forms.SaveFileDialog saveFileDlg = global::AppBase.ApplicationPaths.getSaveFileDlg();
		saveFileDlg.InitialDirectory = global::System.IO.Path.GetDirectoryName(mODXFile.SourceFile);
		// Picking an existing file raises no overwrite prompt here.
		saveFileDlg.OverwritePrompt = false;
		saveFileDlg.FileName = mODXFile.SourceFile;
		saveFileDlg.Filter = global::ASAP2Demo.Properties.Resources.strODXFileFilter;
		saveFileDlg.DefaultExt = "odx";
		// The path changes only when the save dialog returns OK.
		if (global::System.Windows.Forms.DialogResult.OK == saveFileDlg.ShowDialog(this))
		{
			mPath.Text = saveFileDlg.FileName;
		}
	}

	private void mBtnCompanyData_Click(object sender, global::System.EventArgs e)
	{
		using (OdxInfoDialog form = new OdxInfoDialog(mODXFile))
		{
			if (global::System.Windows.Forms.DialogResult.OK == form.ShowDialog(this))
			{
				mCompanyData = form.GetSelectedCompany();
				// Every OK appends another member, so repeated use adds several entries.
				mTeamMember.Items.Add(form.GetSelectedTeamMember());
				// Appends the new member after those loaded from the file and selects it.
				mTeamMember.SelectedIndex = mTeamMember.Items.Count - 1;
			}
		}
	}

	/// <summary>
	/// The tooltip was created with components, so it is disposed here with them.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Puts the path row in the "ODX File" group and the document fields in mDocumentGroup, which
	/// the constructor disables when there is no layer container.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		mPath = new System.Windows.Forms.TextBox();
		mCOMMENT = new global::AppBase.ExTextBox();
		mDOC_LABEL = new global::AppBase.ExTextBox();
		mAUTHOR = new global::AppBase.ExTextBox();
		mREVISION_LABEL = new System.Windows.Forms.ComboBox();
		mTeamMember = new System.Windows.Forms.ComboBox();
		mDocumentGroup = new System.Windows.Forms.GroupBox();
		mTP_ODX = new System.Windows.Forms.ToolTip(components);
		System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
		System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
		System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
		System.Windows.Forms.Button mBtnBrowsePath = new System.Windows.Forms.Button();
		System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
		System.Windows.Forms.Button button1 = new System.Windows.Forms.Button();
		System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
		System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		System.Windows.Forms.TableLayoutPanel tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
		System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
		System.Windows.Forms.Panel mDockPanel_Window = new System.Windows.Forms.Panel();
		tableLayoutPanel1.SuspendLayout();
		tableLayoutPanel2.SuspendLayout();
		groupBox1.SuspendLayout();
		mDockPanel_Window.SuspendLayout();
		mDocumentGroup.SuspendLayout();
		SuspendLayout();
		label1.AutoSize = true;
		label1.Location = new System.Drawing.Point(3, 5);
		label1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(53, 13);
		label1.TabIndex = 0;
		label1.Text = "Document";
		label2.AutoSize = true;
		label2.Location = new System.Drawing.Point(231, 5);
		label2.Margin = new System.Windows.Forms.Padding(16, 5, 3, 0);
		label2.Name = "label2";
		label2.Size = new System.Drawing.Size(78, 13);
		label2.TabIndex = 2;
		label2.Text = "Last Revision";
		label3.AutoSize = true;
		label3.Location = new System.Drawing.Point(3, 34);
		label3.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
		label3.Name = "label3";
		label3.Size = new System.Drawing.Size(68, 26);
		label3.TabIndex = 5;
		label3.Text = "Doc. Label/Title";
		mBtnBrowsePath.AutoSize = true;
		mBtnBrowsePath.Location = new System.Drawing.Point(456, 3);
		mBtnBrowsePath.Name = "mBtnCompanyData";
		mBtnBrowsePath.Size = new System.Drawing.Size(25, 23);
		mBtnBrowsePath.TabIndex = 4;
		mBtnBrowsePath.Text = "...";
		mTP_ODX.SetToolTip(mBtnBrowsePath, "Browse Path");
		mBtnBrowsePath.UseVisualStyleBackColor = true;
		mBtnBrowsePath.Click += new System.EventHandler(mBtnCompanyData_Click);
		label4.AutoSize = true;
		label4.Location = new System.Drawing.Point(3, 139);
		label4.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
		label4.Name = "label4";
		label4.Size = new System.Drawing.Size(48, 13);
		label4.TabIndex = 7;
		label4.Text = "Comment";
		button1.Location = new System.Drawing.Point(458, 3);
		button1.Name = "mBtnCompanyData";
		button1.Size = new System.Drawing.Size(24, 23);
		button1.TabIndex = 1;
		button1.Text = "i";
		mTP_ODX.SetToolTip(button1, "Edit Team Member");
		button1.UseVisualStyleBackColor = true;
		button1.Click += new System.EventHandler(mBtnBrowsePath_Click);
		label5.AutoSize = true;
		label5.Location = new System.Drawing.Point(3, 167);
		label5.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
		label5.Name = "label5";
		label5.Size = new System.Drawing.Size(36, 13);
		label5.TabIndex = 9;
		label5.Text = "Author";
		tableLayoutPanel1.AutoSize = true;
		tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
		tableLayoutPanel1.ColumnCount = 2;
		tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		tableLayoutPanel1.Controls.Add(button1, 1, 0);
		tableLayoutPanel1.Controls.Add(mPath, 0, 0);
		tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel1.Location = new System.Drawing.Point(3, 18);
		tableLayoutPanel1.Name = "tableLayoutPanel1";
		tableLayoutPanel1.RowCount = 1;
		tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
		tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
		tableLayoutPanel1.Size = new System.Drawing.Size(485, 40);
		tableLayoutPanel1.TabIndex = 257;
		mPath.Dock = System.Windows.Forms.DockStyle.Top;
		mPath.Location = new System.Drawing.Point(3, 3);
		mPath.Name = "mPath";
		mPath.Size = new System.Drawing.Size(449, 22);
		mPath.TabIndex = 0;
		tableLayoutPanel2.AutoSize = true;
		tableLayoutPanel2.ColumnCount = 5;
		tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
		tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
		tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
		tableLayoutPanel2.Controls.Add(mCOMMENT, 1, 3);
		tableLayoutPanel2.Controls.Add(mDOC_LABEL, 1, 2);
		tableLayoutPanel2.Controls.Add(mAUTHOR, 1, 1);
		tableLayoutPanel2.Controls.Add(label1, 0, 0);
		tableLayoutPanel2.Controls.Add(mREVISION_LABEL, 1, 0);
		tableLayoutPanel2.Controls.Add(label2, 2, 0);
		tableLayoutPanel2.Controls.Add(mTeamMember, 3, 0);
		tableLayoutPanel2.Controls.Add(label5, 0, 3);
		tableLayoutPanel2.Controls.Add(mBtnBrowsePath, 4, 0);
		tableLayoutPanel2.Controls.Add(label3, 0, 1);
		tableLayoutPanel2.Controls.Add(label4, 0, 2);
		tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
		tableLayoutPanel2.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
		tableLayoutPanel2.Location = new System.Drawing.Point(3, 18);
		tableLayoutPanel2.Name = "tableLayoutPanel2";
		tableLayoutPanel2.RowCount = 4;
		tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
		tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
		tableLayoutPanel2.Size = new System.Drawing.Size(485, 190);
		tableLayoutPanel2.TabIndex = 0;
		tableLayoutPanel2.SetColumnSpan(mCOMMENT, 4);
		mCOMMENT.Dock = System.Windows.Forms.DockStyle.Top;
		mCOMMENT.Location = new System.Drawing.Point(77, 165);
		mCOMMENT.Name = "mCOMMENT";
		mCOMMENT.PromptText = "optional";
		mCOMMENT.Size = new System.Drawing.Size(405, 22);
		mCOMMENT.TabIndex = 10;
		tableLayoutPanel2.SetColumnSpan(mDOC_LABEL, 4);
		mDOC_LABEL.Dock = System.Windows.Forms.DockStyle.Top;
		mDOC_LABEL.Location = new System.Drawing.Point(77, 137);
		mDOC_LABEL.Name = "mDOC_LABEL";
		mDOC_LABEL.PromptText = "optional";
		mDOC_LABEL.Size = new System.Drawing.Size(405, 22);
		mDOC_LABEL.TabIndex = 8;
		tableLayoutPanel2.SetColumnSpan(mAUTHOR, 4);
		mAUTHOR.Dock = System.Windows.Forms.DockStyle.Fill;
		mAUTHOR.Location = new System.Drawing.Point(77, 32);
		mAUTHOR.Multiline = true;
		mAUTHOR.Name = "mAUTHOR";
		mAUTHOR.PromptText = "optional";
		mAUTHOR.Size = new System.Drawing.Size(405, 99);
		mAUTHOR.TabIndex = 6;
		mREVISION_LABEL.Dock = System.Windows.Forms.DockStyle.Top;
		mREVISION_LABEL.FormattingEnabled = true;
		mREVISION_LABEL.Location = new System.Drawing.Point(77, 3);
		mREVISION_LABEL.Name = "mREVISION_LABEL";
		mREVISION_LABEL.Size = new System.Drawing.Size(135, 21);
		mREVISION_LABEL.TabIndex = 1;
		mTP_ODX.SetToolTip(mREVISION_LABEL, "optional");
		mTeamMember.Dock = System.Windows.Forms.DockStyle.Top;
		mTeamMember.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		mTeamMember.FormattingEnabled = true;
		mTeamMember.Location = new System.Drawing.Point(315, 3);
		mTeamMember.Name = "mTeamMember";
		mTeamMember.Size = new System.Drawing.Size(135, 21);
		mTeamMember.TabIndex = 3;
		mTP_ODX.SetToolTip(mTeamMember, "Team Member");
		groupBox1.Controls.Add(tableLayoutPanel1);
		groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
		groupBox1.Location = new System.Drawing.Point(6, 0);
		groupBox1.Name = "groupBox1";
		groupBox1.Size = new System.Drawing.Size(491, 61);
		groupBox1.TabIndex = 259;
		groupBox1.TabStop = false;
		groupBox1.Text = "ODX File";
		mDockPanel_Window.BackColor = System.Drawing.SystemColors.Window;
		mDockPanel_Window.Controls.Add(mDocumentGroup);
		mDockPanel_Window.Controls.Add(groupBox1);
		mDockPanel_Window.Dock = System.Windows.Forms.DockStyle.Fill;
		mDockPanel_Window.Location = new System.Drawing.Point(0, 29);
		mDockPanel_Window.Name = "mDockPanel";
		mDockPanel_Window.Padding = new System.Windows.Forms.Padding(6, 0, 6, 6);
		mDockPanel_Window.Size = new System.Drawing.Size(503, 278);
		mDockPanel_Window.TabIndex = 260;
		mDocumentGroup.Controls.Add(tableLayoutPanel2);
		mDocumentGroup.Dock = System.Windows.Forms.DockStyle.Fill;
		mDocumentGroup.Location = new System.Drawing.Point(6, 61);
		mDocumentGroup.Name = "mDocumentGroup";
		mDocumentGroup.Size = new System.Drawing.Size(491, 211);
		mDocumentGroup.TabIndex = 258;
		mDocumentGroup.TabStop = false;
		mDocumentGroup.Text = "ODX Document";
		base.ClientSize = new System.Drawing.Size(503, 350);
		base.Controls.Add(mDockPanel_Window);
		base.DescriptionText = "";
		base.HeaderText = "Edit ODX Fields";
		base.Name = "ODXForm";
		base.ShowIcon = true;
		base.Text = "ODX File Information";
		base.Controls.SetChildIndex(mDockPanel_Window, 0);
		tableLayoutPanel1.ResumeLayout(false);
		tableLayoutPanel1.PerformLayout();
		tableLayoutPanel2.ResumeLayout(false);
		tableLayoutPanel2.PerformLayout();
		groupBox1.ResumeLayout(false);
		groupBox1.PerformLayout();
		mDockPanel_Window.ResumeLayout(false);
		mDocumentGroup.ResumeLayout(false);
		mDocumentGroup.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
}
