using System.Drawing;
using System.Windows.Forms;
using AppBase;

partial class AsciiValueEditor
{
    private System.ComponentModel.IContainer components;
    private ExTextBox textBox;
    private Label availableLabel;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.textBox = new ExTextBox();
        this.availableLabel = new Label();
        TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
        tableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel
        // 
        tableLayoutPanel.AutoSize = true;
        tableLayoutPanel.ColumnCount = 1;
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel.Controls.Add(this.textBox, 0, 1);
        tableLayoutPanel.Controls.Add(this.availableLabel, 0, 0);
        tableLayoutPanel.Dock = DockStyle.Fill;
        tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel.Location = new Point(0, 0);
        tableLayoutPanel.Name = StringTable.aho(-1570957909);
        tableLayoutPanel.RowCount = 2;
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel.Size = new Size(412, 323);
        tableLayoutPanel.TabIndex = 3;
        // 
        // textBox
        // 
        this.textBox.BackColor = SystemColors.Info;
        this.textBox.Dock = DockStyle.Top;
        this.textBox.Font = new Font(StringTable.aho(-1570950581), 27.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
        this.textBox.Location = new Point(3, 16);
        this.textBox.Name = StringTable.aho(-1570957871);
        this.textBox.Size = new Size(406, 57);
        this.textBox.TabIndex = 0;
        this.textBox.WordWrap = false;
        this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
        this.textBox.KeyPress += new KeyPressEventHandler(this.textBox_KeyPress);
        // 
        // availableLabel
        // 
        this.availableLabel.AutoEllipsis = true;
        this.availableLabel.AutoSize = true;
        this.availableLabel.BackColor = SystemColors.Window;
        this.availableLabel.Dock = DockStyle.Fill;
        this.availableLabel.Font = new Font(StringTable.aho(-1570950581), 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
        this.availableLabel.Location = new Point(3, 0);
        this.availableLabel.Name = StringTable.aho(-1570957885);
        this.availableLabel.Size = new Size(406, 13);
        this.availableLabel.TabIndex = 1;
        this.availableLabel.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // AsciiValueEditor
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = SystemColors.Window;
        this.Controls.Add(tableLayoutPanel);
        this.Font = new Font(StringTable.aho(-1570950581), 8.25F);
        this.Name = StringTable.aho(-1570957835);
        this.Size = new Size(412, 323);
        tableLayoutPanel.ResumeLayout(false);
        tableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
