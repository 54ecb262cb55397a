namespace ASAP2Demo.CreateAndEdit
{
    partial class SelectMemSegDlg
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.warningsTBox = new System.Windows.Forms.TextBox();
            this.tableAddressLbl = new System.Windows.Forms.Label();
            this.addrNUD = new AppBase.ExNumericUpDown();
            this.segCBox = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel tlPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label lbl = new System.Windows.Forms.Label();
            tlPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.addrNUD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(13, 10);
            label1.Name = "label1";
            label1.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            label1.Size = new System.Drawing.Size(98, 19);
            label1.TabIndex = 0;
            label1.Text = "Ausgew. Segment:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(13, 37);
            label2.Name = "label2";
            label2.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            label2.Size = new System.Drawing.Size(42, 19);
            label2.TabIndex = 2;
            label2.Text = "Offset:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(13, 65);
            label3.Name = "label3";
            label3.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            label3.Size = new System.Drawing.Size(96, 25);
            label3.TabIndex = 4;
            label3.Text = "Speicheradresse:";
            // 
            // tlPanel
            // 
            tlPanel.AutoSize = true;
            tlPanel.BackColor = System.Drawing.SystemColors.Window;
            tlPanel.ColumnCount = 2;
            tlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlPanel.Controls.Add(this.warningsTBox, 1, 3);
            tlPanel.Controls.Add(lbl, 0, 3);
            tlPanel.Controls.Add(label3, 0, 2);
            tlPanel.Controls.Add(this.tableAddressLbl, 0, 2);
            tlPanel.Controls.Add(this.addrNUD, 1, 1);
            tlPanel.Controls.Add(label2, 0, 1);
            tlPanel.Controls.Add(this.segCBox, 1, 0);
            tlPanel.Controls.Add(label1, 0, 0);
            tlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tlPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tlPanel.Location = new System.Drawing.Point(0, 0);
            tlPanel.Name = "tlPanel";
            tlPanel.Padding = new System.Windows.Forms.Padding(10);
            tlPanel.RowCount = 4;
            tlPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlPanel.Size = new System.Drawing.Size(371, 157);
            tlPanel.TabIndex = 0;
            // 
            // warningsTBox
            // 
            this.warningsTBox.BackColor = System.Drawing.SystemColors.Window;
            this.warningsTBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.warningsTBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.warningsTBox.Location = new System.Drawing.Point(117, 96);
            this.warningsTBox.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.warningsTBox.Multiline = true;
            this.warningsTBox.Name = "warningsTBox";
            this.warningsTBox.ReadOnly = true;
            this.warningsTBox.Size = new System.Drawing.Size(241, 51);
            this.warningsTBox.TabIndex = 7;
            // 
            // lbl
            // 
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(13, 90);
            lbl.Name = "lbl";
            lbl.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            lbl.Size = new System.Drawing.Size(51, 19);
            lbl.TabIndex = 6;
            lbl.Text = "Hinweis:";
            // 
            // tableAddressLbl
            // 
            this.tableAddressLbl.AutoEllipsis = true;
            this.tableAddressLbl.AutoSize = true;
            this.tableAddressLbl.Location = new System.Drawing.Point(117, 65);
            this.tableAddressLbl.Name = "tableAddressLbl";
            this.tableAddressLbl.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            this.tableAddressLbl.Size = new System.Drawing.Size(0, 25);
            this.tableAddressLbl.TabIndex = 5;
            // 
            // addrNUD
            // 
            this.addrNUD.Hexadecimal = true;
            this.addrNUD.Location = new System.Drawing.Point(117, 40);
            this.addrNUD.Name = "addrNUD";
            this.addrNUD.Size = new System.Drawing.Size(94, 22);
            this.addrNUD.TabIndex = 3;
            this.addrNUD.TextChanged += new System.EventHandler(this.OnAddressChanged);
            this.addrNUD.ValueChanged += new System.EventHandler(this.OnAddressChanged);
            // 
            // segCBox
            // 
            this.segCBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.segCBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.segCBox.FormattingEnabled = true;
            this.segCBox.Location = new System.Drawing.Point(117, 13);
            this.segCBox.Name = "segCBox";
            this.segCBox.Size = new System.Drawing.Size(241, 21);
            this.segCBox.TabIndex = 1;
            this.segCBox.SelectedIndexChanged += new System.EventHandler(this.OnAddressChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // SelectMemSegDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(371, 200);
            this.Controls.Add(tlPanel);
            this.Name = "SelectMemSegDlg";
            this.ShowHeader = false;
            this.ShowIcon = true;
            this.Text = "SelectMemSegDlg";
            this.Controls.SetChildIndex(tlPanel, 0);
            tlPanel.ResumeLayout(false);
            tlPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.addrNUD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox segCBox;
        private AppBase.ExNumericUpDown addrNUD;
        private System.Windows.Forms.Label tableAddressLbl;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TextBox warningsTBox;
    }
}
