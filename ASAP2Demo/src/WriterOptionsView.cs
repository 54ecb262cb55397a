/*
 * Shows the A2L writer settings. The sort drop-down holds the descriptions of the WriterSortMode
 * values, and apply turns the chosen description back into its value. Checking Optimize enables
 * the case option. apply writes all four settings, and reset does nothing. The constructor sets
 * the case option's Enabled itself because assigning Checked a value it already has raises no
 * CheckedChanged.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using bravelia.ASAP2;

using ASAP2Demo.Properties;

using AppBase;

/// <summary>
/// Options of writing A2L files: the order of the nodes, optimizing (with or without case) and
/// keeping the file's original ASAP2 version.
/// </summary>
sealed class WriterOptionsView : UserControl, IOptionView
{
    IContainer components;
    ToolTip toolTip;
    ComboBox cboSort;
    CheckBox optOptimize;
    CheckBox optCaseInsensitive;
    CheckBox optOriginalVersion;

    public WriterOptionsView()
    {
        InitializeComponent();

        // Items are descriptions, not enum values; the saved mode is selected by its description.
        cboSort.Items.AddRange(EnumDescConverter.GetDescriptions<WriterSortMode>());
        cboSort.SelectedItem = EnumDescConverter.GetDescription(Settings.Default.WriterSortMode);
        optOptimize.Checked = Settings.Default.WriterOptimize;
        optCaseInsensitive.Checked = Settings.Default.WriterOptimizeCaseInsensitive;
        optCaseInsensitive.Enabled = optOptimize.Checked;
        optOriginalVersion.Checked = Settings.Default.WriterUseOriginalVersion;

        toolTip.SetToolTip(cboSort, Resources.strTTSort);
        toolTip.SetToolTip(optOptimize, Resources.strTTOptimize);
    }

    void optOptimize_CheckedChanged(object sender, System.EventArgs e)
    {
        // Case only matters while optimizing.
        optCaseInsensitive.Enabled = optOptimize.Checked;
    }

    #region Implementation of IOptionView

    bool IOptionView.RequiresRestart
    {
        get { return false; }
    }

    void IOptionView.apply()
    {
        // Reverses the mapping of the constructor through the same descriptions.
        Settings.Default.WriterSortMode = EnumDescConverter.GetValue<WriterSortMode>((string)cboSort.SelectedItem);
        Settings.Default.WriterOptimize = optOptimize.Checked;
        // Stored even while the box is disabled, so the choice is kept for when Optimize is
        // checked again.
        Settings.Default.WriterOptimizeCaseInsensitive = optCaseInsensitive.Checked;
        Settings.Default.WriterUseOriginalVersion = optOriginalVersion.Checked;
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
        cboSort = new ComboBox();
        optOptimize = new CheckBox();
        optCaseInsensitive = new CheckBox();
        optOriginalVersion = new CheckBox();
        toolTip = new ToolTip(components);
        GroupBox grpWriter = new GroupBox();
        TableLayoutPanel tableWriter = new TableLayoutPanel();
        Label lblSort = new Label();
        grpWriter.SuspendLayout();
        tableWriter.SuspendLayout();
        SuspendLayout();
        // grpWriter
        grpWriter.AutoSize = true;
        grpWriter.Controls.Add(tableWriter);
        grpWriter.Dock = DockStyle.Top;
        grpWriter.Name = "grpWriter";
        grpWriter.Padding = new Padding(10, 3, 10, 3);
        grpWriter.Text = "A2L writer";
        // tableWriter
        tableWriter.AutoSize = true;
        tableWriter.ColumnCount = 2;
        tableWriter.ColumnStyles.Add(new ColumnStyle());
        tableWriter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableWriter.Controls.Add(lblSort, 0, 0);
        tableWriter.Controls.Add(cboSort, 1, 0);
        tableWriter.Controls.Add(optOptimize, 0, 1);
        tableWriter.Controls.Add(optCaseInsensitive, 0, 2);
        tableWriter.Controls.Add(optOriginalVersion, 0, 3);
        tableWriter.SetColumnSpan(optOptimize, 2);
        tableWriter.SetColumnSpan(optCaseInsensitive, 2);
        tableWriter.SetColumnSpan(optOriginalVersion, 2);
        tableWriter.Dock = DockStyle.Fill;
        tableWriter.Name = "tableWriter";
        tableWriter.RowCount = 4;
        // lblSort
        lblSort.AutoSize = true;
        lblSort.Margin = new Padding(2, 6, 2, 0);
        lblSort.Name = "lblSort";
        lblSort.Text = "Sort";
        // cboSort
        cboSort.DropDownStyle = ComboBoxStyle.DropDownList;
        cboSort.Name = "cboSort";
        cboSort.Size = new Size(160, 21);
        cboSort.TabIndex = 0;
        // optOptimize
        optOptimize.AutoSize = true;
        optOptimize.Margin = new Padding(4, 2, 2, 2);
        optOptimize.Name = "optOptimize";
        optOptimize.TabIndex = 1;
        optOptimize.Text = "Optimize";
        optOptimize.UseVisualStyleBackColor = true;
        optOptimize.CheckedChanged += optOptimize_CheckedChanged;
        // optCaseInsensitive
        optCaseInsensitive.AutoSize = true;
        optCaseInsensitive.Margin = new Padding(20, 2, 2, 2);
        optCaseInsensitive.Name = "optCaseInsensitive";
        optCaseInsensitive.TabIndex = 2;
        optCaseInsensitive.Text = "Ignore case";
        optCaseInsensitive.UseVisualStyleBackColor = true;
        // optOriginalVersion
        optOriginalVersion.AutoSize = true;
        optOriginalVersion.Margin = new Padding(4, 2, 2, 2);
        optOriginalVersion.Name = "optOriginalVersion";
        optOriginalVersion.TabIndex = 3;
        optOriginalVersion.Text = "Keep the original ASAP2 version";
        optOriginalVersion.UseVisualStyleBackColor = true;
        // WriterOptionsView
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(grpWriter);
        Name = "WriterOptionsView";
        Size = new Size(334, 110);
        grpWriter.ResumeLayout(false);
        grpWriter.PerformLayout();
        tableWriter.ResumeLayout(false);
        tableWriter.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
