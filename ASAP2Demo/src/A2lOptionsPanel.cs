/*
 * Shows three A2L reading options, loaded from Settings.Default in the constructor and written
 * back only when the options host calls apply. The encoding list is built from
 * Encoding.GetEncodings, with us-ascii always first and listed once. The saved name is selected if
 * it is in the list, otherwise the first entry. The encoding box's tooltip follows its selection.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using ASAP2Demo.Properties;

using AppBase;

/// <summary>
/// Options of reading A2L files: strict parsing, the files' encoding, and asking to save a
/// changed file on close.
/// </summary>
sealed class A2lOptionsPanel : UserControl, IOptionView
{
    IContainer components;
    ToolTip toolTip;
    CheckBox optStrict;
    CheckBox optAskSave;
    ComboBox cboEncoding;

    public A2lOptionsPanel()
    {
        // Must run first: it creates the controls and wires SelectedIndexChanged, so the selection
        // below already sets the encoding tooltip.
        InitializeComponent();

        optStrict.Checked = Settings.Default.StrictParsing;
        optAskSave.Checked = Settings.Default.AskForSavingA2LFiles;
        // The first entry, us-ascii, stands for the system's default code page (A2LView reads it
        // so); the others are the encodings by name.
        cboEncoding.Items.Add(Encoding.ASCII.HeaderName);
        foreach (var info in Encoding.GetEncodings())
            if (info.Name != Encoding.ASCII.HeaderName)
                cboEncoding.Items.Add(info.Name);
        // If the saved name is null or not in the list, the ComboBox leaves SelectedIndex at -1,
        // and the next line falls back to us-ascii.
        cboEncoding.SelectedItem = Settings.Default.A2LEncoding;
        if (cboEncoding.SelectedIndex < 0)
            cboEncoding.SelectedIndex = 0;

        toolTip.SetToolTip(optStrict, Resources.strTTUseStrictParsing);
        toolTip.SetToolTip(optAskSave, Resources.strTTAskForSavingA2LFiles);
    }

    void cboEncoding_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        toolTip.SetToolTip(cboEncoding, cboEncoding.SelectedIndex == 0 ? Resources.strTTSystemDefaultEncoding : Resources.strTTA2LEncoding);
    }

    #region Implementation of IOptionView

    bool IOptionView.RequiresRestart
    {
        get { return false; }
    }

    void IOptionView.apply()
    {
        Settings.Default.StrictParsing = optStrict.Checked;
        Settings.Default.AskForSavingA2LFiles = optAskSave.Checked;
        // The cast is sound because every item is a string, and the drop-down list can't be
        // cleared after the constructor selects an entry.
        Settings.Default.A2LEncoding = (string)cboEncoding.SelectedItem;
    }

    void IOptionView.reset()
    {
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        components = new Container();
        optStrict = new CheckBox();
        optAskSave = new CheckBox();
        cboEncoding = new ComboBox();
        toolTip = new ToolTip(components);
        GroupBox grpParser = new GroupBox();
        TableLayoutPanel tableParser = new TableLayoutPanel();
        Label lblEncoding = new Label();
        grpParser.SuspendLayout();
        tableParser.SuspendLayout();
        SuspendLayout();
        // grpParser
        grpParser.AutoSize = true;
        grpParser.Controls.Add(tableParser);
        grpParser.Dock = DockStyle.Top;
        grpParser.Name = "grpParser";
        grpParser.Padding = new Padding(10, 3, 10, 3);
        grpParser.Text = "A2L files";
        // tableParser
        tableParser.AutoSize = true;
        tableParser.ColumnCount = 2;
        tableParser.ColumnStyles.Add(new ColumnStyle());
        tableParser.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableParser.Controls.Add(optStrict, 0, 0);
        tableParser.Controls.Add(optAskSave, 0, 1);
        tableParser.Controls.Add(lblEncoding, 0, 2);
        tableParser.Controls.Add(cboEncoding, 1, 2);
        tableParser.SetColumnSpan(optStrict, 2);
        tableParser.SetColumnSpan(optAskSave, 2);
        tableParser.Dock = DockStyle.Fill;
        tableParser.Name = "tableParser";
        tableParser.RowCount = 3;
        // optStrict
        optStrict.AutoSize = true;
        optStrict.Margin = new Padding(4, 2, 2, 2);
        optStrict.Name = "optStrict";
        optStrict.TabIndex = 0;
        optStrict.Text = "Strict parsing";
        optStrict.UseVisualStyleBackColor = true;
        // optAskSave
        optAskSave.AutoSize = true;
        optAskSave.Margin = new Padding(4, 2, 2, 2);
        optAskSave.Name = "optAskSave";
        optAskSave.TabIndex = 1;
        optAskSave.Text = "Ask for saving changed files";
        optAskSave.UseVisualStyleBackColor = true;
        // lblEncoding
        lblEncoding.AutoSize = true;
        lblEncoding.Margin = new Padding(2, 6, 2, 0);
        lblEncoding.Name = "lblEncoding";
        lblEncoding.Text = "Encoding";
        // cboEncoding
        cboEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
        cboEncoding.Name = "cboEncoding";
        cboEncoding.Size = new Size(160, 21);
        cboEncoding.TabIndex = 2;
        cboEncoding.SelectedIndexChanged += cboEncoding_SelectedIndexChanged;
        // A2lOptionsPanel
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(grpParser);
        Name = "A2lOptionsPanel";
        Size = new Size(334, 90);
        grpParser.ResumeLayout(false);
        grpParser.PerformLayout();
        tableParser.ResumeLayout(false);
        tableParser.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
