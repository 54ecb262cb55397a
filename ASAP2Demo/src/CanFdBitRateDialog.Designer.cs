using System;
using System.Windows.Forms;
using AppBase;

sealed partial class CanFdBitRateDialog
{
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.m_iCntNominalTSeg2 = new AppBase.ExNumericUpDown();
        this.m_iCntNominalTSeg1 = new AppBase.ExNumericUpDown();
        this.m_iCntNominalBrp = new AppBase.ExNumericUpDown();
        this.m_iCntNominalSjw = new AppBase.ExNumericUpDown();
        this.m_iCntDataTSeg2 = new AppBase.ExNumericUpDown();
        this.m_iCntDataTSeg1 = new AppBase.ExNumericUpDown();
        this.m_iCntDataBrp = new AppBase.ExNumericUpDown();
        this.m_iCntDataSjw = new AppBase.ExNumericUpDown();
        this.m_chNonISO = new System.Windows.Forms.CheckBox();
        this.m_lbCANFDClock_l = new System.Windows.Forms.Label();
        this.m_lbCANFDClock = new System.Windows.Forms.ComboBox();
        this.label7 = new System.Windows.Forms.Label();
        this.m_tpTips = new System.Windows.Forms.ToolTip(this.components);
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        System.Windows.Forms.GroupBox groupBox2;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        System.Windows.Forms.Label label5;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.Label label8;
        System.Windows.Forms.GroupBox groupBox1;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        System.Windows.Forms.Label label10;
        System.Windows.Forms.Label label9;
        System.Windows.Forms.Label label6;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        groupBox2 = new System.Windows.Forms.GroupBox();
        tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
        label5 = new System.Windows.Forms.Label();
        label4 = new System.Windows.Forms.Label();
        label3 = new System.Windows.Forms.Label();
        label8 = new System.Windows.Forms.Label();
        groupBox1 = new System.Windows.Forms.GroupBox();
        tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
        label10 = new System.Windows.Forms.Label();
        label9 = new System.Windows.Forms.Label();
        label6 = new System.Windows.Forms.Label();
        label2 = new System.Windows.Forms.Label();
        flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        tableLayoutPanel1.SuspendLayout();
        groupBox2.SuspendLayout();
        tableLayoutPanel3.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalTSeg2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalTSeg1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalBrp)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalSjw)).BeginInit();
        groupBox1.SuspendLayout();
        tableLayoutPanel2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataTSeg2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataTSeg1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataBrp)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataSjw)).BeginInit();
        flowLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.00001F));
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.99999F));
        tableLayoutPanel1.Controls.Add(groupBox2, 0, 0);
        tableLayoutPanel1.Controls.Add(groupBox1, 1, 0);
        tableLayoutPanel1.Controls.Add(this.m_chNonISO, 1, 1);
        tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 1);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
        tableLayoutPanel1.RowCount = 2;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel1.Size = new System.Drawing.Size(365, 187);
        tableLayoutPanel1.TabIndex = 0;
        // 
        // groupBox2
        // 
        groupBox2.AutoSize = true;
        groupBox2.Controls.Add(tableLayoutPanel3);
        groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
        groupBox2.Location = new System.Drawing.Point(13, 13);
        groupBox2.Name = "groupBox2";
        groupBox2.Size = new System.Drawing.Size(166, 134);
        groupBox2.TabIndex = 2;
        groupBox2.TabStop = false;
        groupBox2.Text = "Nominal";
        // 
        // tableLayoutPanel3
        // 
        tableLayoutPanel3.AutoSize = true;
        tableLayoutPanel3.ColumnCount = 3;
        tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel3.Controls.Add(this.m_iCntNominalTSeg2, 1, 2);
        tableLayoutPanel3.Controls.Add(this.m_iCntNominalTSeg1, 1, 1);
        tableLayoutPanel3.Controls.Add(label5, 0, 3);
        tableLayoutPanel3.Controls.Add(label4, 0, 2);
        tableLayoutPanel3.Controls.Add(label3, 0, 1);
        tableLayoutPanel3.Controls.Add(label8, 0, 0);
        tableLayoutPanel3.Controls.Add(this.m_iCntNominalBrp, 1, 0);
        tableLayoutPanel3.Controls.Add(this.m_iCntNominalSjw, 1, 3);
        tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel3.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel3.Location = new System.Drawing.Point(3, 18);
        tableLayoutPanel3.Name = "tableLayoutPanel3";
        tableLayoutPanel3.RowCount = 4;
        tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel3.Size = new System.Drawing.Size(160, 113);
        tableLayoutPanel3.TabIndex = 0;
        // 
        // m_iCntNominalTSeg2
        // 
        this.m_iCntNominalTSeg2.Location = new System.Drawing.Point(52, 59);
        this.m_iCntNominalTSeg2.Name = "m_iCntNominalTSeg2";
        this.m_iCntNominalTSeg2.Size = new System.Drawing.Size(90, 22);
        this.m_iCntNominalTSeg2.TabIndex = 5;
        // 
        // m_iCntNominalTSeg1
        // 
        this.m_iCntNominalTSeg1.Location = new System.Drawing.Point(52, 31);
        this.m_iCntNominalTSeg1.Name = "m_iCntNominalTSeg1";
        this.m_iCntNominalTSeg1.Size = new System.Drawing.Size(90, 22);
        this.m_iCntNominalTSeg1.TabIndex = 3;
        // 
        // label5
        // 
        label5.AutoSize = true;
        label5.Location = new System.Drawing.Point(3, 89);
        label5.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(31, 13);
        label5.TabIndex = 6;
        label5.Text = "SJW:";
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(3, 61);
        label4.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(41, 13);
        label4.TabIndex = 4;
        label4.Text = "TSeg2:";
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.Location = new System.Drawing.Point(3, 33);
        label3.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(41, 13);
        label3.TabIndex = 2;
        label3.Text = "TSeg1:";
        // 
        // label8
        // 
        label8.AutoSize = true;
        label8.Location = new System.Drawing.Point(3, 5);
        label8.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label8.Name = "label8";
        label8.Size = new System.Drawing.Size(43, 13);
        label8.TabIndex = 0;
        label8.Text = "Brp (Hz)";
        // 
        // m_iCntNominalBrp
        // 
        this.m_iCntNominalBrp.Location = new System.Drawing.Point(52, 3);
        this.m_iCntNominalBrp.Name = "m_iCntNominalBrp";
        this.m_iCntNominalBrp.Size = new System.Drawing.Size(90, 22);
        this.m_iCntNominalBrp.TabIndex = 1;
        // 
        // m_iCntNominalSjw
        // 
        this.m_iCntNominalSjw.Location = new System.Drawing.Point(52, 87);
        this.m_iCntNominalSjw.Name = "m_iCntNominalSjw";
        this.m_iCntNominalSjw.Size = new System.Drawing.Size(90, 22);
        this.m_iCntNominalSjw.TabIndex = 7;
        // 
        // groupBox1
        // 
        groupBox1.AutoSize = true;
        groupBox1.Controls.Add(tableLayoutPanel2);
        groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        groupBox1.Location = new System.Drawing.Point(185, 13);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new System.Drawing.Size(167, 134);
        groupBox1.TabIndex = 3;
        groupBox1.TabStop = false;
        groupBox1.Text = "Data";
        // 
        // tableLayoutPanel2
        // 
        tableLayoutPanel2.AutoSize = true;
        tableLayoutPanel2.ColumnCount = 3;
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableLayoutPanel2.Controls.Add(this.m_iCntDataTSeg2, 1, 2);
        tableLayoutPanel2.Controls.Add(this.m_iCntDataTSeg1, 1, 1);
        tableLayoutPanel2.Controls.Add(label10, 0, 3);
        tableLayoutPanel2.Controls.Add(label9, 0, 2);
        tableLayoutPanel2.Controls.Add(label6, 0, 1);
        tableLayoutPanel2.Controls.Add(label2, 0, 0);
        tableLayoutPanel2.Controls.Add(this.m_iCntDataBrp, 1, 0);
        tableLayoutPanel2.Controls.Add(this.m_iCntDataSjw, 1, 3);
        tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel2.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel2.Location = new System.Drawing.Point(3, 18);
        tableLayoutPanel2.Name = "tableLayoutPanel2";
        tableLayoutPanel2.RowCount = 4;
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableLayoutPanel2.Size = new System.Drawing.Size(161, 113);
        tableLayoutPanel2.TabIndex = 0;
        // 
        // m_iCntDataTSeg2
        // 
        this.m_iCntDataTSeg2.Location = new System.Drawing.Point(52, 59);
        this.m_iCntDataTSeg2.Name = "m_iCntDataTSeg2";
        this.m_iCntDataTSeg2.Size = new System.Drawing.Size(90, 22);
        this.m_iCntDataTSeg2.TabIndex = 5;
        // 
        // m_iCntDataTSeg1
        // 
        this.m_iCntDataTSeg1.Location = new System.Drawing.Point(52, 31);
        this.m_iCntDataTSeg1.Name = "m_iCntDataTSeg1";
        this.m_iCntDataTSeg1.Size = new System.Drawing.Size(90, 22);
        this.m_iCntDataTSeg1.TabIndex = 3;
        // 
        // label10
        // 
        label10.AutoSize = true;
        label10.Location = new System.Drawing.Point(3, 89);
        label10.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label10.Name = "label10";
        label10.Size = new System.Drawing.Size(31, 13);
        label10.TabIndex = 6;
        label10.Text = "SJW:";
        // 
        // label9
        // 
        label9.AutoSize = true;
        label9.Location = new System.Drawing.Point(3, 61);
        label9.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label9.Name = "label9";
        label9.Size = new System.Drawing.Size(41, 13);
        label9.TabIndex = 4;
        label9.Text = "TSeg2:";
        // 
        // label6
        // 
        label6.AutoSize = true;
        label6.Location = new System.Drawing.Point(3, 33);
        label6.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label6.Name = "label6";
        label6.Size = new System.Drawing.Size(41, 13);
        label6.TabIndex = 2;
        label6.Text = "TSeg1:";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(3, 5);
        label2.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(43, 13);
        label2.TabIndex = 0;
        label2.Text = "Brp (Hz)";
        // 
        // m_iCntDataBrp
        // 
        this.m_iCntDataBrp.Location = new System.Drawing.Point(52, 3);
        this.m_iCntDataBrp.Name = "m_iCntDataBrp";
        this.m_iCntDataBrp.Size = new System.Drawing.Size(90, 22);
        this.m_iCntDataBrp.TabIndex = 1;
        // 
        // m_iCntDataSjw
        // 
        this.m_iCntDataSjw.Location = new System.Drawing.Point(52, 87);
        this.m_iCntDataSjw.Name = "m_iCntDataSjw";
        this.m_iCntDataSjw.Size = new System.Drawing.Size(90, 22);
        this.m_iCntDataSjw.TabIndex = 7;
        // 
        // m_chNonISO
        // 
        this.m_chNonISO.AutoSize = true;
        this.m_chNonISO.Dock = System.Windows.Forms.DockStyle.Right;
        this.m_chNonISO.Location = new System.Drawing.Point(283, 153);
        this.m_chNonISO.Name = "m_chNonISO";
        this.m_chNonISO.Size = new System.Drawing.Size(69, 21);
        this.m_chNonISO.TabIndex = 1;
        this.m_chNonISO.Text = "Non ISO";
        this.m_chNonISO.UseVisualStyleBackColor = true;
        // 
        // flowLayoutPanel1
        // 
        flowLayoutPanel1.AutoSize = true;
        flowLayoutPanel1.Controls.Add(this.m_lbCANFDClock_l);
        flowLayoutPanel1.Controls.Add(this.m_lbCANFDClock);
        flowLayoutPanel1.Controls.Add(this.label7);
        flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
        flowLayoutPanel1.Location = new System.Drawing.Point(13, 153);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        flowLayoutPanel1.Size = new System.Drawing.Size(166, 21);
        flowLayoutPanel1.TabIndex = 0;
        // 
        // m_lbCANFDClock_l
        // 
        this.m_lbCANFDClock_l.AutoSize = true;
        this.m_lbCANFDClock_l.Location = new System.Drawing.Point(3, 3);
        this.m_lbCANFDClock_l.Margin = new System.Windows.Forms.Padding(3);
        this.m_lbCANFDClock_l.Name = "m_lbCANFDClock_l";
        this.m_lbCANFDClock_l.Size = new System.Drawing.Size(38, 13);
        this.m_lbCANFDClock_l.TabIndex = 0;
        this.m_lbCANFDClock_l.Text = "Clock:";
        // 
        // m_lbCANFDClock
        // 
        this.m_lbCANFDClock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.m_lbCANFDClock.FormattingEnabled = true;
        this.m_lbCANFDClock.Location = new System.Drawing.Point(47, 0);
        this.m_lbCANFDClock.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this.m_lbCANFDClock.Name = "m_lbCANFDClock";
        this.m_lbCANFDClock.Size = new System.Drawing.Size(61, 21);
        this.m_lbCANFDClock.TabIndex = 1;
        // 
        // label7
        // 
        this.label7.AutoSize = true;
        this.label7.Location = new System.Drawing.Point(114, 3);
        this.label7.Margin = new System.Windows.Forms.Padding(3);
        this.label7.Name = "label7";
        this.label7.Size = new System.Drawing.Size(30, 13);
        this.label7.TabIndex = 2;
        this.label7.Text = "MHz";
        // 
        // CanFdBitRateDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(365, 230);
        this.Controls.Add(tableLayoutPanel1);
        this.Name = "SetupBitRateRateDlg";
        this.ShowHeader = false;
        this.Text = "Setup CAN / CAN FD Bit Timing";
        this.ButtonClicked += new System.EventHandler(this.OnButtonClicked);
        this.Controls.SetChildIndex(tableLayoutPanel1, 0);
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        groupBox2.ResumeLayout(false);
        groupBox2.PerformLayout();
        tableLayoutPanel3.ResumeLayout(false);
        tableLayoutPanel3.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalTSeg2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalTSeg1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalBrp)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntNominalSjw)).EndInit();
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        tableLayoutPanel2.ResumeLayout(false);
        tableLayoutPanel2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataTSeg2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataTSeg1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataBrp)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.m_iCntDataSjw)).EndInit();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private ExNumericUpDown m_iCntNominalTSeg1;
	private ExNumericUpDown m_iCntNominalTSeg2;
	private ExNumericUpDown m_iCntNominalBrp;
	private ExNumericUpDown m_iCntNominalSjw;
	private System.Windows.Forms.CheckBox m_chNonISO;
	private ExNumericUpDown m_iCntDataTSeg2;
	private ExNumericUpDown m_iCntDataTSeg1;
	private ExNumericUpDown m_iCntDataBrp;
	private ExNumericUpDown m_iCntDataSjw;
	private System.Windows.Forms.Label m_lbCANFDClock_l;
	private System.Windows.Forms.ComboBox m_lbCANFDClock;
	private System.Windows.Forms.Label label7;
	private System.Windows.Forms.ToolTip m_tpTips;
}
