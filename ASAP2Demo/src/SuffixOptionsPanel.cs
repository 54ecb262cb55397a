/*
 * Loads the four suffix settings into text boxes and marks a box with the ErrorProvider whenever
 * its text makes an invalid name. The TextChanged handlers are wired in InitializeComponent before
 * the constructor sets the stored texts, so a loaded suffix is checked as it is set. apply copies
 * back only the valid suffixes; an invalid one leaves its previous setting unchanged, and no
 * message is shown. reset does nothing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ASAP2Demo.Properties;

using AppBase;

/// <summary>
/// The suffixes that name the nodes created along with a new A2L object: its conversion method,
/// conversion table, verbal conversion table and record layout get the object's name plus the
/// suffix. A suffix that would make an invalid name is marked and not applied.
/// </summary>
sealed class SuffixOptionsPanel : UserControl, IOptionView
{
    IContainer components;
    ErrorProvider errorProvider;
    TextBox txtCm;
    TextBox txtTab;
    TextBox txtVTab;
    TextBox txtRL;

    public SuffixOptionsPanel()
    {
        InitializeComponent();

        txtCm.Text = Settings.Default.CRUDA2LCmSuffix;
        txtTab.Text = Settings.Default.CRUDA2LTabSuffix;
        txtVTab.Text = Settings.Default.CRUDA2LVTabSuffix;
        txtRL.Text = Settings.Default.CRUDA2LRLSuffix;
    }

    /// <summary>
    /// A suffix is valid if a name ending with it is still an A2L identifier.
    /// </summary>
    static bool isValid(string suffix)
    {
        // The suffix is tested in the position it takes after a name, e.g. "_CM" as "A_CM".
        return bravelia.Helpers.Extensions.isValidDesignator("A" + suffix);
    }

    void txtSuffix_TextChanged(object sender, System.EventArgs e)
    {
        var box = (TextBox)sender;
        // An empty error text clears the mark.
        errorProvider.SetError(box, isValid(box.Text) ? string.Empty : Resources.strEditSuffixInvalid);
    }

    #region Implementation of IOptionView

    bool IOptionView.RequiresRestart
    {
        get { return false; }
    }

    /// <summary>
    /// Only assigns the valid suffixes to the settings; nothing here persists them.
    /// </summary>
    void IOptionView.apply()
    {
        if (isValid(txtCm.Text))
            Settings.Default.CRUDA2LCmSuffix = txtCm.Text;
        if (isValid(txtTab.Text))
            Settings.Default.CRUDA2LTabSuffix = txtTab.Text;
        if (isValid(txtVTab.Text))
            Settings.Default.CRUDA2LVTabSuffix = txtVTab.Text;
        if (isValid(txtRL.Text))
            Settings.Default.CRUDA2LRLSuffix = txtRL.Text;
    }

    void IOptionView.reset()
    {
    }

    #endregion

    /// <summary>
    /// components owns the ErrorProvider, which is disposed with it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        components = new Container();
        errorProvider = new ErrorProvider(components);
        txtCm = new TextBox();
        txtTab = new TextBox();
        txtVTab = new TextBox();
        txtRL = new TextBox();
        GroupBox grpSuffix = new GroupBox();
        TableLayoutPanel tableSuffix = new TableLayoutPanel();
        Label lblCm = new Label();
        Label lblTab = new Label();
        Label lblVTab = new Label();
        Label lblRL = new Label();
        grpSuffix.SuspendLayout();
        tableSuffix.SuspendLayout();
        SuspendLayout();
        // errorProvider
        errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        errorProvider.ContainerControl = this;
        // grpSuffix
        grpSuffix.AutoSize = true;
        grpSuffix.Controls.Add(tableSuffix);
        grpSuffix.Dock = DockStyle.Top;
        grpSuffix.Name = "grpSuffix";
        grpSuffix.Padding = new Padding(10, 3, 10, 3);
        grpSuffix.Text = "Name suffixes of created nodes";
        // tableSuffix
        tableSuffix.AutoSize = true;
        tableSuffix.ColumnCount = 2;
        tableSuffix.ColumnStyles.Add(new ColumnStyle());
        tableSuffix.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140f));
        tableSuffix.Controls.Add(lblCm, 0, 0);
        tableSuffix.Controls.Add(txtCm, 1, 0);
        tableSuffix.Controls.Add(lblTab, 0, 1);
        tableSuffix.Controls.Add(txtTab, 1, 1);
        tableSuffix.Controls.Add(lblVTab, 0, 2);
        tableSuffix.Controls.Add(txtVTab, 1, 2);
        tableSuffix.Controls.Add(lblRL, 0, 3);
        tableSuffix.Controls.Add(txtRL, 1, 3);
        tableSuffix.Dock = DockStyle.Fill;
        tableSuffix.Name = "tableSuffix";
        tableSuffix.RowCount = 4;
        // lblCm
        lblCm.AutoSize = true;
        lblCm.Margin = new Padding(2, 6, 2, 0);
        lblCm.Text = "COMPU_METHOD";
        // txtCm
        txtCm.Dock = DockStyle.Fill;
        txtCm.Name = "txtCm";
        txtCm.TabIndex = 0;
        txtCm.TextChanged += txtSuffix_TextChanged;
        // lblTab
        lblTab.AutoSize = true;
        lblTab.Margin = new Padding(2, 6, 2, 0);
        lblTab.Text = "COMPU_TAB";
        // txtTab
        txtTab.Dock = DockStyle.Fill;
        txtTab.Name = "txtTab";
        txtTab.TabIndex = 1;
        txtTab.TextChanged += txtSuffix_TextChanged;
        // lblVTab
        lblVTab.AutoSize = true;
        lblVTab.Margin = new Padding(2, 6, 2, 0);
        lblVTab.Text = "COMPU_VTAB";
        // txtVTab
        txtVTab.Dock = DockStyle.Fill;
        txtVTab.Name = "txtVTab";
        txtVTab.TabIndex = 2;
        txtVTab.TextChanged += txtSuffix_TextChanged;
        // lblRL
        lblRL.AutoSize = true;
        lblRL.Margin = new Padding(2, 6, 2, 0);
        lblRL.Text = "RECORD_LAYOUT";
        // txtRL
        txtRL.Dock = DockStyle.Fill;
        txtRL.Name = "txtRL";
        txtRL.TabIndex = 3;
        txtRL.TextChanged += txtSuffix_TextChanged;
        // SuffixOptionsPanel
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(grpSuffix);
        Name = "SuffixOptionsPanel";
        Size = new Size(334, 120);
        grpSuffix.ResumeLayout(false);
        grpSuffix.PerformLayout();
        tableSuffix.ResumeLayout(false);
        tableSuffix.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
