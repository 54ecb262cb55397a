/*
 * Modal OK/Cancel dialog that reads a company name from one text box and turns it into a
 * CompanyData whose long and short names both come from that text.
 */
using AppBase;
using bravelia.Diagnose.ODX;
using System;
using System.ComponentModel;

sealed class CompanyDataForm : DialogForm
{
    IContainer components;

    public CompanyDataForm()
        : base(ButtonsType.OKCancel)
    {
        InitializeComponent();

        Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.Company.GetHicon());
    }

    public CompanyData BuildCompanyData()
    {
        var data = new CompanyData();
        data.LONG_NAME = txtName.Text;
        // Only spaces are replaced: "My Company Ltd" gives SHORT_NAME "My_Company_Ltd", while tabs
        // and other characters pass through unchanged.
        data.SHORT_NAME = data.LONG_NAME.Replace(' ', '_');
        return data;
    }

    void txtName_TextChanged(object sender, EventArgs e)
    {
        // Disables OK whenever the text becomes empty and enables it again as soon as any
        // character is entered.
        getButton(AppBase.DialogForm.ButtonsType.OK).Enabled = txtName.Text.Length > 0;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.txtName = new AppBase.ExTextBox();
        System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
        panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel1
        // 
        panel1.AutoSize = true;
        panel1.BackColor = System.Drawing.SystemColors.Window;
        panel1.Controls.Add(this.txtName);
        panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        panel1.Location = new System.Drawing.Point(0, 0);
        panel1.Name = "panel1";
        panel1.Padding = new System.Windows.Forms.Padding(10);
        panel1.Size = new System.Drawing.Size(255, 44);
        panel1.TabIndex = 259;
        // 
        // txtName
        // 
        this.txtName.Dock = System.Windows.Forms.DockStyle.Top;
        this.txtName.Location = new System.Drawing.Point(10, 10);
        this.txtName.Margin = new System.Windows.Forms.Padding(0);
        this.txtName.Name = "txtName";
        this.txtName.PromptText = "Company Name...";
        this.txtName.Size = new System.Drawing.Size(235, 22);
        this.txtName.TabIndex = 258;
        this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
        // 
        // CompanyDataForm
        // 
        this.ClientSize = new System.Drawing.Size(255, 87);
        this.Controls.Add(panel1);
        this.Name = "InputNameDlg";
        this.ShowHeader = false;
        this.ShowIcon = true;
        this.Text = "Enter Company Name";
        this.Controls.SetChildIndex(panel1, 0);
        panel1.ResumeLayout(false);
        panel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    private ExTextBox txtName;
}
