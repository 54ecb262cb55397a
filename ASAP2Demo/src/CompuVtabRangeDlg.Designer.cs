using System;
using System.Windows.Forms;
using System.Drawing;

internal sealed partial class CompuVtabRangeDlg
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.xBoxDescription = new AppBase.ExTextBox();
        this.xBoxLongIdentifier = new AppBase.ExTextBox();
        this.xTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.xBoxValueRangeMax = new AppBase.ExTextBox();
        this.xBoxValueRangeMin = new AppBase.ExTextBox();
        this.xBoxDefaultValue = new AppBase.ExTextBox();
        this.xListRanges = new System.Windows.Forms.ListBox();
        this.xButtonCreate = new System.Windows.Forms.Button();
        this.textBoxValueText = new AppBase.ExTextBox();
        var labelValueText = new System.Windows.Forms.Label();
        var labelValueRangeUpper = new System.Windows.Forms.Label();
        var labelExactData = new System.Windows.Forms.Label();
        var labelDefaultValue = new System.Windows.Forms.Label();
        var labelKeyValues = new System.Windows.Forms.Label();
        var labelRanges = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
        xTableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // labelValueText
        // 
        labelValueText.AutoSize = true;
        labelValueText.Location = new System.Drawing.Point(13, 10);
        labelValueText.Name = "labelValueText";
        labelValueText.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        labelValueText.Size = new System.Drawing.Size(39, 19);
        labelValueText.TabIndex = 0;
        labelValueText.Text = "Name";
        // 
        // labelValueRangeUpper
        // 
        labelValueRangeUpper.AutoSize = true;
        labelValueRangeUpper.Location = new System.Drawing.Point(13, 38);
        labelValueRangeUpper.Name = "labelValueRangeUpper";
        labelValueRangeUpper.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        labelValueRangeUpper.Size = new System.Drawing.Size(69, 19);
        labelValueRangeUpper.TabIndex = 2;
        labelValueRangeUpper.Text = "Description";
        // 
        // labelExactData
        // 
        labelExactData.AutoSize = true;
        labelExactData.Location = new System.Drawing.Point(13, 80);
        labelExactData.Name = "ltextBoxValueText";
        labelExactData.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        labelExactData.Size = new System.Drawing.Size(55, 19);
        labelExactData.TabIndex = 4;
        labelExactData.Text = "Range";
        // 
        // labelDefaultValue
        // 
        labelDefaultValue.AutoSize = true;
        labelDefaultValue.Location = new System.Drawing.Point(13, 109);
        labelDefaultValue.Name = "labelDefaultValue";
        labelDefaultValue.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        labelDefaultValue.Size = new System.Drawing.Size(38, 19);
        labelDefaultValue.TabIndex = 8;
        labelDefaultValue.Text = "Value";
        // 
        // labelKeyValues
        // 
        labelKeyValues.AutoSize = true;
        labelKeyValues.Location = new System.Drawing.Point(13, 137);
        labelKeyValues.Name = "labelRanges";
        labelKeyValues.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        labelKeyValues.Size = new System.Drawing.Size(52, 19);
        labelKeyValues.TabIndex = 10;
        labelKeyValues.Text = "Entries";
        // 
        // labelRanges
        // 
        labelRanges.AutoSize = true;
        labelRanges.Location = new System.Drawing.Point(13, 284);
        labelRanges.Name = "ltextBoxValueText";
        labelRanges.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        labelRanges.Size = new System.Drawing.Size(79, 19);
        labelRanges.TabIndex = 12;
        labelRanges.Text = "Default value";
        // 
        // xBoxDescription
        // 
        this.xBoxDescription.AcceptsReturn = true;
        this.xTableLayoutPanel.SetColumnSpan(this.xBoxDescription, 3);
        this.xBoxDescription.Dock = System.Windows.Forms.DockStyle.Top;
        this.xBoxDescription.Location = new System.Drawing.Point(98, 41);
        this.xBoxDescription.Multiline = true;
        this.xBoxDescription.Name = "xBoxDescription";
        this.xBoxDescription.PromptText = "Description";
        this.xBoxDescription.Size = new System.Drawing.Size(290, 36);
        this.xBoxDescription.TabIndex = 3;
        // 
        // xBoxLongIdentifier
        // 
        this.xTableLayoutPanel.SetColumnSpan(this.xBoxLongIdentifier, 3);
        this.xBoxLongIdentifier.Dock = System.Windows.Forms.DockStyle.Top;
        this.xBoxLongIdentifier.Location = new System.Drawing.Point(98, 13);
        this.xBoxLongIdentifier.MaxLength = 1024;
        this.xBoxLongIdentifier.Name = "xBoxLongIdentifier";
        this.xBoxLongIdentifier.PromptText = "Long identifier";
        this.xBoxLongIdentifier.Size = new System.Drawing.Size(290, 22);
        this.xBoxLongIdentifier.TabIndex = 1;
        this.xBoxLongIdentifier.TextChanged += new System.EventHandler(this.check_Changed);
        // 
        // xTableLayoutPanel
        // 
        this.xTableLayoutPanel.BackColor = System.Drawing.SystemColors.Window;
        this.xTableLayoutPanel.ColumnCount = 4;
        this.xTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.xTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.xTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.xTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.xTableLayoutPanel.Controls.Add(this.xBoxValueRangeMax, 2, 2);
        this.xTableLayoutPanel.Controls.Add(this.xBoxValueRangeMin, 1, 2);
        this.xTableLayoutPanel.Controls.Add(this.xBoxDefaultValue, 1, 5);
        this.xTableLayoutPanel.Controls.Add(this.xBoxDescription, 1, 1);
        this.xTableLayoutPanel.Controls.Add(labelValueRangeUpper, 0, 1);
        this.xTableLayoutPanel.Controls.Add(this.xBoxLongIdentifier, 1, 0);
        this.xTableLayoutPanel.Controls.Add(labelValueText, 0, 0);
        this.xTableLayoutPanel.Controls.Add(this.xListRanges, 1, 4);
        this.xTableLayoutPanel.Controls.Add(labelDefaultValue, 0, 3);
        this.xTableLayoutPanel.Controls.Add(labelExactData, 0, 2);
        this.xTableLayoutPanel.Controls.Add(this.xButtonCreate, 3, 2);
        this.xTableLayoutPanel.Controls.Add(labelKeyValues, 0, 4);
        this.xTableLayoutPanel.Controls.Add(labelRanges, 0, 5);
        this.xTableLayoutPanel.Controls.Add(this.textBoxValueText, 1, 3);
        this.xTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.xTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.xTableLayoutPanel.Name = "xTableLayoutPanel";
        this.xTableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
        this.xTableLayoutPanel.RowCount = 6;
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.xTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.xTableLayoutPanel.Size = new System.Drawing.Size(401, 322);
        this.xTableLayoutPanel.TabIndex = 0;
        // 
        // xBoxValueRangeMax
        // 
        this.xBoxValueRangeMax.Dock = System.Windows.Forms.DockStyle.Top;
        this.xBoxValueRangeMax.Location = new System.Drawing.Point(174, 83);
        this.xBoxValueRangeMax.Name = "xBoxValueRangeMax";
        this.xBoxValueRangeMax.Size = new System.Drawing.Size(70, 22);
        this.xBoxValueRangeMax.TabIndex = 6;
        this.xBoxValueRangeMax.TextChanged += new System.EventHandler(this.updateBtnSate);
        // 
        // xBoxValueRangeMin
        // 
        this.xBoxValueRangeMin.Dock = System.Windows.Forms.DockStyle.Top;
        this.xBoxValueRangeMin.Location = new System.Drawing.Point(98, 83);
        this.xBoxValueRangeMin.Name = "xBoxValueRangeMin";
        this.xBoxValueRangeMin.Size = new System.Drawing.Size(70, 22);
        this.xBoxValueRangeMin.TabIndex = 5;
        this.xBoxValueRangeMin.TextChanged += new System.EventHandler(this.updateBtnSate);
        // 
        // xBoxDefaultValue
        // 
        this.xTableLayoutPanel.SetColumnSpan(this.xBoxDefaultValue, 3);
        this.xBoxDefaultValue.Dock = System.Windows.Forms.DockStyle.Top;
        this.xBoxDefaultValue.Location = new System.Drawing.Point(98, 287);
        this.xBoxDefaultValue.Name = "xBoxDefaultValue";
        this.xBoxDefaultValue.Size = new System.Drawing.Size(290, 22);
        this.xBoxDefaultValue.TabIndex = 13;
        // 
        // xListRanges
        // 
        this.xTableLayoutPanel.SetColumnSpan(this.xListRanges, 3);
        this.xListRanges.ContextMenuStrip = this.contextMenu;
        this.xListRanges.Dock = System.Windows.Forms.DockStyle.Fill;
        this.xListRanges.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.xListRanges.FormattingEnabled = true;
        this.xListRanges.IntegralHeight = false;
        this.xListRanges.ItemHeight = 17;
        this.xListRanges.Location = new System.Drawing.Point(98, 140);
        this.xListRanges.Name = "xListRanges";
        this.xListRanges.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.xListRanges.Size = new System.Drawing.Size(290, 141);
        this.xListRanges.TabIndex = 11;
        this.xListRanges.SelectedIndexChanged += new System.EventHandler(this.xBoxesSelIndexChange);
        // 
        // xButtonCreate
        // 
        this.xButtonCreate.AutoSize = true;
        this.xButtonCreate.Location = new System.Drawing.Point(250, 83);
        this.xButtonCreate.Name = "xButtonCreate";
        this.xButtonCreate.Size = new System.Drawing.Size(138, 23);
        this.xButtonCreate.TabIndex = 7;
        this.xButtonCreate.Text = "Add Range";
        this.xButtonCreate.UseVisualStyleBackColor = true;
        this.xButtonCreate.Click += new System.EventHandler(this.xButtonCreate_Click);
        // 
        // textBoxValueText
        // 
        this.xTableLayoutPanel.SetColumnSpan(this.textBoxValueText, 3);
        this.textBoxValueText.Dock = System.Windows.Forms.DockStyle.Top;
        this.textBoxValueText.Location = new System.Drawing.Point(98, 112);
        this.textBoxValueText.Name = "textBoxValueText";
        this.textBoxValueText.Size = new System.Drawing.Size(290, 22);
        this.textBoxValueText.TabIndex = 9;
        this.textBoxValueText.TextChanged += new System.EventHandler(this.check_Changed);
        // 
        // CompuVtabRangeDlg
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(401, 365);
        this.Controls.Add(this.xTableLayoutPanel);
        this.Name = "CompuVTABRangeEditDlg";
        this.ShowIcon = true;
        this.ButtonClicked += new System.EventHandler(this.buttonsClicked);
        this.Click += new System.EventHandler(this.menuItemDelete_Click);
        this.Controls.SetChildIndex(this.xTableLayoutPanel, 0);
        ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
        xTableLayoutPanel.ResumeLayout(false);
        xTableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private AppBase.ExTextBox xBoxDescription;
    private AppBase.ExTextBox xBoxLongIdentifier;
    private TableLayoutPanel xTableLayoutPanel;
    private ListBox xListRanges;
    private Button xButtonCreate;
    private AppBase.ExTextBox textBoxValueText;
    private AppBase.ExTextBox xBoxDefaultValue;
    private AppBase.ExTextBox xBoxValueRangeMax;
    private AppBase.ExTextBox xBoxValueRangeMin;
}
