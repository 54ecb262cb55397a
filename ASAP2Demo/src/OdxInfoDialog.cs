/*
 * Shows the companies from the ODX file's DIAG_LAYER_CONTAINER, lets the user add one through
 * CompanyDataForm, and asks for a member name. updateOk is wired to both the company selection and
 * the member text, and the constructor calls it once for the starting state. After the dialog
 * closes, the caller reads GetSelectedCompany and GetSelectedTeamMember; each call to the latter
 * builds a new member.
 */
using AppBase;
using bravelia.Diagnose.ODX;
using System;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Picks the company of the ODX file (or a new one from CompanyDataForm) and names a new team
/// member of it.
/// </summary>
sealed class OdxInfoDialog : DialogForm
{
    ComboBox cmbCompany;
    ExTextBox txtMember;

    public OdxInfoDialog(ODXFile odxFile)
        : base(ButtonsType.OKCancel)
    {
        InitializeComponent();
        // Without a container the list stays empty, and OK stays disabled until a company is
        // added.
        if (odxFile.ODX.DIAG_LAYER_CONTAINER != null)
            cmbCompany.Items.AddRange(odxFile.ODX.DIAG_LAYER_CONTAINER.COMPANY_DATAS.ToArray());
        if (cmbCompany.Items.Count > 0)
            cmbCompany.SelectedIndex = 0;
        updateOk(this, EventArgs.Empty);
    }

    public CompanyData GetSelectedCompany()
    {
        return cmbCompany.SelectedItem as CompanyData;
    }

    /// <summary>
    /// The new member; as with companies, spaces become underscores in its short name.
    /// </summary>
    public TeamMember GetSelectedTeamMember()
    {
        // E.g. "Test Bench" gets the short name "Test_Bench".
        return new TeamMember { LONG_NAME = txtMember.Text, SHORT_NAME = txtMember.Text.Replace(' ', '_') };
    }

    void btnNewCompany_Click(object sender, EventArgs e)
    {
        using (var dlg = new CompanyDataForm())
        {
            if (DialogResult.OK != dlg.ShowDialog(this))
                return;
            // Add returns the new item's index; selecting it raises SelectedIndexChanged, which
            // runs updateOk.
            cmbCompany.SelectedIndex = cmbCompany.Items.Add(dlg.BuildCompanyData());
        }
    }

    /// <summary>
    /// OK needs a company and a member name.
    /// </summary>
    void updateOk(object sender, EventArgs e)
    {
        getButton(ButtonsType.OK).Enabled = cmbCompany.SelectedItem != null && txtMember.Text.Length > 0;
    }

    void InitializeComponent()
    {
        var panel = new TableLayoutPanel();
        var btnNewCompany = new Button();
        cmbCompany = new ComboBox();
        txtMember = new ExTextBox();
        panel.SuspendLayout();
        SuspendLayout();
        panel.ColumnCount = 2;
        panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        panel.ColumnStyles.Add(new ColumnStyle());
        panel.Controls.Add(cmbCompany, 0, 0);
        panel.Controls.Add(btnNewCompany, 1, 0);
        panel.Controls.Add(txtMember, 0, 1);
        panel.SetColumnSpan(txtMember, 2);
        panel.Dock = DockStyle.Fill;
        panel.Padding = new Padding(10);
        panel.RowCount = 2;
        cmbCompany.Dock = DockStyle.Fill;
        cmbCompany.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbCompany.SelectedIndexChanged += updateOk;
        btnNewCompany.AutoSize = true;
        btnNewCompany.Text = "...";
        btnNewCompany.Click += btnNewCompany_Click;
        txtMember.Dock = DockStyle.Fill;
        txtMember.PromptText = "Team Member...";
        txtMember.TextChanged += updateOk;
        ClientSize = new System.Drawing.Size(300, 120);
        Controls.Add(panel);
        Controls.SetChildIndex(panel, 0);
        Name = "OdxInfoDialog";
        ShowHeader = false;
        Text = "Company and Team Member";
        panel.ResumeLayout(false);
        panel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
