using AppBase;
using ASAP2Demo.CreateAndEdit;
using System.ComponentModel;
using System.Windows.Forms;

partial class GroupEditDlg
{
    private System.ComponentModel.IContainer components;

    private ExTextBox textBoxName;
    private ExTextBox textBoxComment;
    private SelectReferenceDlg.ItemListBox listBoxChar;
    private TableLayoutPanel tableLayoutPanel;
    private SelectReferenceDlg.ItemListBox listBoxMeas;
    private SelectReferenceDlg.ItemListBox listBoxSubGroup;
    private CheckBox checkBoxPro;
    private Button buttonRemoveC;
    private Button buttonRemoveM;
    private Button buttonRemoveS;
    private CheckBox checkBoxDesc;

    private void InitializeComponent()
    {
        this.buttonRemoveS = new System.Windows.Forms.Button();
        this.buttonRemoveC = new System.Windows.Forms.Button();
        this.buttonRemoveM = new System.Windows.Forms.Button();
        this.textBoxComment = new AppBase.ExTextBox();
        this.textBoxName = new AppBase.ExTextBox();
        this.listBoxChar = new ASAP2Demo.CreateAndEdit.SelectReferenceDlg.ItemListBox();
        this.listBoxMeas = new ASAP2Demo.CreateAndEdit.SelectReferenceDlg.ItemListBox();
        this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.listBoxSubGroup = new ASAP2Demo.CreateAndEdit.SelectReferenceDlg.ItemListBox();
        this.checkBoxPro = new System.Windows.Forms.CheckBox();
        this.checkBoxDesc = new System.Windows.Forms.CheckBox();
        System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
        System.Windows.Forms.Label commentLabel = new System.Windows.Forms.Label();
        System.Windows.Forms.Label charLabel = new System.Windows.Forms.Label();
        System.Windows.Forms.Label measLabel = new System.Windows.Forms.Label();
        System.Windows.Forms.Label subGroupLabel = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
        this.tableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // nameLabel
        // 
        nameLabel.AutoSize = true;
        nameLabel.Location = new System.Drawing.Point(13, 10);
        nameLabel.Name = "nameLabel";
        nameLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        nameLabel.Size = new System.Drawing.Size(39, 19);
        nameLabel.TabIndex = 0;
        nameLabel.Text = "&Name:";
        // 
        // commentLabel
        // 
        commentLabel.AutoSize = true;
        commentLabel.Location = new System.Drawing.Point(13, 38);
        commentLabel.Name = "commentLabel";
        commentLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        commentLabel.Size = new System.Drawing.Size(69, 19);
        commentLabel.TabIndex = 3;
        commentLabel.Text = "&Comment:";
        // 
        // charLabel
        // 
        charLabel.AutoSize = true;
        charLabel.Location = new System.Drawing.Point(88, 103);
        charLabel.Name = "charLabel";
        charLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        charLabel.Size = new System.Drawing.Size(81, 19);
        charLabel.TabIndex = 6;
        charLabel.Text = "Characteristics";
        // 
        // measLabel
        // 
        measLabel.AutoSize = true;
        measLabel.Location = new System.Drawing.Point(308, 103);
        measLabel.Name = "measLabel";
        measLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        measLabel.Size = new System.Drawing.Size(82, 19);
        measLabel.TabIndex = 7;
        measLabel.Text = "Measurements";
        // 
        // subGroupLabel
        // 
        subGroupLabel.AutoSize = true;
        subGroupLabel.Location = new System.Drawing.Point(528, 103);
        subGroupLabel.Name = "subGroupLabel";
        subGroupLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
        subGroupLabel.Size = new System.Drawing.Size(64, 19);
        subGroupLabel.TabIndex = 8;
        subGroupLabel.Text = "Sub groups";
        // 
        // buttonRemoveS
        // 
        this.buttonRemoveS.AutoSize = true;
        this.buttonRemoveS.Location = new System.Drawing.Point(528, 367);
        this.buttonRemoveS.Name = "buttonRemoveS";
        this.buttonRemoveS.Size = new System.Drawing.Size(48, 23);
        this.buttonRemoveS.TabIndex = 14;
        this.buttonRemoveS.Text = "&Remove";
        this.buttonRemoveS.UseVisualStyleBackColor = true;
        this.buttonRemoveS.Click += new System.EventHandler(this.buttonRemove_Click);
        // 
        // buttonRemoveC
        // 
        this.buttonRemoveC.AutoSize = true;
        this.buttonRemoveC.Location = new System.Drawing.Point(88, 367);
        this.buttonRemoveC.Name = "buttonRemoveC";
        this.buttonRemoveC.Size = new System.Drawing.Size(47, 23);
        this.buttonRemoveC.TabIndex = 12;
        this.buttonRemoveC.Text = "&Remove";
        this.buttonRemoveC.UseVisualStyleBackColor = true;
        this.buttonRemoveC.Click += new System.EventHandler(this.buttonRemove_Click);
        // 
        // buttonRemoveM
        // 
        this.buttonRemoveM.AutoSize = true;
        this.buttonRemoveM.Location = new System.Drawing.Point(308, 367);
        this.buttonRemoveM.Name = "buttonRemoveM";
        this.buttonRemoveM.Size = new System.Drawing.Size(47, 23);
        this.buttonRemoveM.TabIndex = 13;
        this.buttonRemoveM.Text = "&Remove";
        this.buttonRemoveM.UseVisualStyleBackColor = true;
        this.buttonRemoveM.Click += new System.EventHandler(this.buttonRemove_Click);
        // 
        // textBoxComment
        // 
        this.textBoxComment.AcceptsReturn = true;
        this.tableLayoutPanel.SetColumnSpan(this.textBoxComment, 3);
        this.textBoxComment.Dock = System.Windows.Forms.DockStyle.Top;
        this.textBoxComment.Location = new System.Drawing.Point(88, 41);
        this.textBoxComment.Multiline = true;
        this.textBoxComment.Name = "textBoxComment";
        this.textBoxComment.PromptText = "Additional description";
        this.textBoxComment.Size = new System.Drawing.Size(654, 36);
        this.textBoxComment.TabIndex = 4;
        // 
        // textBoxName
        // 
        this.tableLayoutPanel.SetColumnSpan(this.textBoxName, 2);
        this.textBoxName.Dock = System.Windows.Forms.DockStyle.Top;
        this.textBoxName.Location = new System.Drawing.Point(88, 13);
        this.textBoxName.MaxLength = 1024;
        this.textBoxName.Name = "textBoxName";
        this.textBoxName.PromptText = "Valid A2L name string to identify this GROUP";
        this.textBoxName.Size = new System.Drawing.Size(434, 22);
        this.textBoxName.TabIndex = 1;
        this.textBoxName.TextChanged += new System.EventHandler(this.textBox_Validated);
        // 
        // listBoxChar
        // 
        this.listBoxChar.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxChar.FormattingEnabled = true;
        this.listBoxChar.HideSelection = true;
        this.listBoxChar.IntegralHeight = false;
        this.listBoxChar.Location = new System.Drawing.Point(88, 125);
        this.listBoxChar.Name = "listBoxChar";
        this.listBoxChar.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.listBoxChar.Size = new System.Drawing.Size(214, 236);
        this.listBoxChar.Sorted = true;
        this.listBoxChar.TabIndex = 9;
        // 
        // listBoxMeas
        // 
        this.listBoxMeas.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxMeas.FormattingEnabled = true;
        this.listBoxMeas.HideSelection = true;
        this.listBoxMeas.IntegralHeight = false;
        this.listBoxMeas.Location = new System.Drawing.Point(308, 125);
        this.listBoxMeas.Name = "listBoxMeas";
        this.listBoxMeas.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.listBoxMeas.Size = new System.Drawing.Size(214, 236);
        this.listBoxMeas.Sorted = true;
        this.listBoxMeas.TabIndex = 10;
        // 
        // tableLayoutPanel
        // 
        this.tableLayoutPanel.AutoSize = true;
        this.tableLayoutPanel.BackColor = System.Drawing.SystemColors.Window;
        this.tableLayoutPanel.ColumnCount = 4;
        this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
        this.tableLayoutPanel.Controls.Add(this.checkBoxDesc, 3, 0);
        this.tableLayoutPanel.Controls.Add(this.textBoxComment, 1, 1);
        this.tableLayoutPanel.Controls.Add(commentLabel, 0, 1);
        this.tableLayoutPanel.Controls.Add(this.textBoxName, 1, 0);
        this.tableLayoutPanel.Controls.Add(nameLabel, 0, 0);
        this.tableLayoutPanel.Controls.Add(this.buttonRemoveC, 1, 5);
        this.tableLayoutPanel.Controls.Add(this.buttonRemoveM, 2, 5);
        this.tableLayoutPanel.Controls.Add(this.buttonRemoveS, 3, 5);
        this.tableLayoutPanel.Controls.Add(this.listBoxChar, 1, 4);
        this.tableLayoutPanel.Controls.Add(this.listBoxMeas, 2, 4);
        this.tableLayoutPanel.Controls.Add(this.listBoxSubGroup, 3, 4);
        this.tableLayoutPanel.Controls.Add(subGroupLabel, 3, 3);
        this.tableLayoutPanel.Controls.Add(measLabel, 2, 3);
        this.tableLayoutPanel.Controls.Add(charLabel, 1, 3);
        this.tableLayoutPanel.Controls.Add(this.checkBoxPro, 1, 2);
        this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel.Name = "tableLayoutPanel";
        this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
        this.tableLayoutPanel.RowCount = 6;
        this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel.Size = new System.Drawing.Size(755, 403);
        this.tableLayoutPanel.TabIndex = 1;
        // 
        // listBoxSubGroup
        // 
        this.listBoxSubGroup.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listBoxSubGroup.FormattingEnabled = true;
        this.listBoxSubGroup.HideSelection = true;
        this.listBoxSubGroup.IntegralHeight = false;
        this.listBoxSubGroup.Location = new System.Drawing.Point(528, 125);
        this.listBoxSubGroup.Name = "listBoxSubGroup";
        this.listBoxSubGroup.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.listBoxSubGroup.Size = new System.Drawing.Size(214, 236);
        this.listBoxSubGroup.Sorted = true;
        this.listBoxSubGroup.TabIndex = 11;
        // 
        // checkBoxPro
        // 
        this.checkBoxPro.AutoSize = true;
        this.checkBoxPro.Location = new System.Drawing.Point(88, 83);
        this.checkBoxPro.Name = "checkBoxPro";
        this.checkBoxPro.Size = new System.Drawing.Size(98, 17);
        this.checkBoxPro.TabIndex = 5;
        this.checkBoxPro.Text = "Root (PRO_ON)";
        this.checkBoxPro.UseVisualStyleBackColor = true;
        // 
        // checkBoxDesc
        // 
        this.checkBoxDesc.AutoSize = true;
        this.checkBoxDesc.Checked = global::ASAP2Demo.Properties.Settings.Default.UseDescription;
        this.checkBoxDesc.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::ASAP2Demo.Properties.Settings.Default, "UseDescription", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
        this.checkBoxDesc.Dock = System.Windows.Forms.DockStyle.Top;
        this.checkBoxDesc.Location = new System.Drawing.Point(528, 15);
        this.checkBoxDesc.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
        this.checkBoxDesc.Name = "checkBoxDesc";
        this.checkBoxDesc.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.checkBoxDesc.Size = new System.Drawing.Size(214, 17);
        this.checkBoxDesc.TabIndex = 2;
        this.checkBoxDesc.Text = "Use description as tooltip";
        this.checkBoxDesc.UseVisualStyleBackColor = true;
        // 
        // GroupEditDlg
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(755, 446);
        this.Controls.Add(this.tableLayoutPanel);
        this.Name = "GroupDlg";
        this.ShowIcon = true;
        this.ButtonClicked += new System.EventHandler(this.okCancelButton_ButtonClicked);
        this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
        ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
        this.tableLayoutPanel.ResumeLayout(false);
        this.tableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
