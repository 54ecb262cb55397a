using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppBase;

namespace ASAP2Demo.XCP
{
    partial class DlgCalibDataDownload
    {
        IContainer components;
        ProgressBar pb;
        ComboBox cbDataFile;
        Label lMsg;
        CheckBox chkPersist;
        ToolTip ttpDev;
        ComboBox cbPrgMode;
        ComboBox cbPrgVerifyMode;
        ExNumericUpDown nupPrgVeruficationValue;
        Label lPrgVeruficationValue;
        ExNumericUpDown nupPrgVeruficationType;
        TableLayoutPanel tlpParams;
        TableLayoutPanel tlpPrg;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            components = new Container();
            lMsg = new Label();
            pb = new ProgressBar();
            tlpParams = new TableLayoutPanel();
            cbDataFile = new ComboBox();
            chkPersist = new CheckBox();
            tlpPrg = new TableLayoutPanel();
            nupPrgVeruficationType = new ExNumericUpDown();
            lPrgVeruficationValue = new Label();
            cbPrgMode = new ComboBox();
            cbPrgVerifyMode = new ComboBox();
            nupPrgVeruficationValue = new ExNumericUpDown();
            ttpDev = new ToolTip(components);
            Label lDataFile = new Label();
            Label lPrgMode = new Label();
            Label lPrgVerifyMode = new Label();
            TableLayoutPanel tlpMain = new TableLayoutPanel();
            tlpMain.SuspendLayout();
            tlpParams.SuspendLayout();
            tlpPrg.SuspendLayout();
            ((ISupportInitialize)nupPrgVeruficationType).BeginInit();
            ((ISupportInitialize)nupPrgVeruficationValue).BeginInit();
            SuspendLayout();
            // lDataFile
            lDataFile.AutoSize = true;
            lDataFile.Location = new Point(3, 5);
            lDataFile.Margin = new Padding(3, 5, 3, 0);
            lDataFile.Name = StringTable.aho(-1570959378);
            lDataFile.Size = new Size(117, 13);
            lDataFile.TabIndex = 0;
            lDataFile.Text = StringTable.aho(-1570959588);
            // lPrgMode
            lPrgMode.AutoSize = true;
            lPrgMode.Location = new Point(3, 5);
            lPrgMode.Margin = new Padding(3, 5, 3, 0);
            lPrgMode.Name = StringTable.aho(-1570957391);
            lPrgMode.Size = new Size(111, 13);
            lPrgMode.TabIndex = 0;
            lPrgMode.Text = StringTable.aho(-1570959567);
            // lPrgVerifyMode
            lPrgVerifyMode.AutoSize = true;
            lPrgVerifyMode.Location = new Point(3, 32);
            lPrgVerifyMode.Margin = new Padding(3, 5, 3, 0);
            lPrgVerifyMode.Name = StringTable.aho(-1570957356);
            lPrgVerifyMode.Size = new Size(100, 13);
            lPrgVerifyMode.TabIndex = 2;
            lPrgVerifyMode.Text = StringTable.aho(-1570959576);
            // tlpMain
            tlpMain.AutoSize = true;
            tlpMain.BackColor = SystemColors.Window;
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpMain.Controls.Add(lMsg, 0, 3);
            tlpMain.Controls.Add(pb, 0, 2);
            tlpMain.Controls.Add(tlpParams, 0, 0);
            tlpMain.Controls.Add(tlpPrg, 0, 1);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tlpMain.Location = new Point(0, 29);
            tlpMain.Name = StringTable.aho(-1570952693);
            tlpMain.Padding = new Padding(10);
            tlpMain.RowCount = 4;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            tlpMain.Size = new Size(408, 196);
            tlpMain.TabIndex = 0;
            // lMsg
            lMsg.Dock = DockStyle.Top;
            lMsg.Location = new Point(13, 190);
            lMsg.Name = StringTable.aho(-1570959538);
            lMsg.Size = new Size(382, 29);
            lMsg.TabIndex = 3;
            lMsg.TextAlign = ContentAlignment.TopRight;
            lMsg.Visible = false;
            // pb
            pb.Dock = DockStyle.Top;
            pb.Location = new Point(13, 164);
            pb.Name = StringTable.aho(-1570959493);
            pb.Size = new Size(382, 23);
            pb.TabIndex = 2;
            // tlpParams
            tlpParams.AutoSize = true;
            tlpParams.ColumnCount = 2;
            tlpParams.ColumnStyles.Add(new ColumnStyle());
            tlpParams.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpParams.Controls.Add(cbDataFile, 1, 0);
            tlpParams.Controls.Add(chkPersist, 0, 1);
            tlpParams.Controls.Add(lDataFile, 0, 0);
            tlpParams.Dock = DockStyle.Top;
            tlpParams.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tlpParams.Location = new Point(13, 13);
            tlpParams.Name = StringTable.aho(-1570959507);
            tlpParams.RowCount = 2;
            tlpParams.RowStyles.Add(new RowStyle());
            tlpParams.RowStyles.Add(new RowStyle());
            tlpParams.Size = new Size(382, 57);
            tlpParams.TabIndex = 0;
            // cbDataFile
            cbDataFile.Dock = DockStyle.Top;
            cbDataFile.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDataFile.FormattingEnabled = true;
            cbDataFile.Location = new Point(126, 3);
            cbDataFile.Name = StringTable.aho(-1570959741);
            cbDataFile.Size = new Size(253, 21);
            cbDataFile.TabIndex = 1;
            // chkPersist
            chkPersist.AutoSize = true;
            tlpParams.SetColumnSpan(chkPersist, 2);
            chkPersist.Location = new Point(3, 30);
            chkPersist.Margin = new Padding(3, 3, 3, 10);
            chkPersist.Name = StringTable.aho(-1570959695);
            chkPersist.Size = new Size(195, 17);
            chkPersist.TabIndex = 2;
            chkPersist.Text = StringTable.aho(-1570959711);
            chkPersist.UseVisualStyleBackColor = true;
            chkPersist.CheckedChanged += chkPersist_CheckedChanged;
            // tlpPrg
            tlpPrg.AutoSize = true;
            tlpPrg.ColumnCount = 3;
            tlpPrg.ColumnStyles.Add(new ColumnStyle());
            tlpPrg.ColumnStyles.Add(new ColumnStyle());
            tlpPrg.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpPrg.Controls.Add(nupPrgVeruficationType, 1, 2);
            tlpPrg.Controls.Add(lPrgVeruficationValue, 0, 2);
            tlpPrg.Controls.Add(lPrgMode, 0, 0);
            tlpPrg.Controls.Add(lPrgVerifyMode, 0, 1);
            tlpPrg.Controls.Add(cbPrgMode, 1, 0);
            tlpPrg.Controls.Add(cbPrgVerifyMode, 1, 1);
            tlpPrg.Controls.Add(nupPrgVeruficationValue, 2, 2);
            tlpPrg.Dock = DockStyle.Top;
            tlpPrg.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tlpPrg.Location = new Point(13, 76);
            tlpPrg.Name = StringTable.aho(-1570959625);
            tlpPrg.RowCount = 3;
            tlpPrg.RowStyles.Add(new RowStyle());
            tlpPrg.RowStyles.Add(new RowStyle());
            tlpPrg.RowStyles.Add(new RowStyle());
            tlpPrg.Size = new Size(382, 82);
            tlpPrg.TabIndex = 1;
            // nupPrgVeruficationType
            nupPrgVeruficationType.Hexadecimal = true;
            nupPrgVeruficationType.Location = new Point(120, 57);
            nupPrgVeruficationType.Name = StringTable.aho(-1570959634);
            nupPrgVeruficationType.Size = new Size(52, 22);
            nupPrgVeruficationType.TabIndex = 5;
            // lPrgVeruficationValue
            lPrgVeruficationValue.AutoSize = true;
            lPrgVeruficationValue.Location = new Point(3, 59);
            lPrgVeruficationValue.Margin = new Padding(3, 5, 3, 0);
            lPrgVeruficationValue.Name = StringTable.aho(-1570959846);
            lPrgVeruficationValue.Size = new Size(65, 13);
            lPrgVeruficationValue.TabIndex = 4;
            lPrgVeruficationValue.Text = StringTable.aho(-1570959862);
            // cbPrgMode
            tlpPrg.SetColumnSpan(cbPrgMode, 2);
            cbPrgMode.Dock = DockStyle.Top;
            cbPrgMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPrgMode.FormattingEnabled = true;
            cbPrgMode.Location = new Point(120, 3);
            cbPrgMode.Name = StringTable.aho(-1570959816);
            cbPrgMode.Size = new Size(259, 21);
            cbPrgMode.TabIndex = 1;
            // cbPrgVerifyMode
            tlpPrg.SetColumnSpan(cbPrgVerifyMode, 2);
            cbPrgVerifyMode.Dock = DockStyle.Top;
            cbPrgVerifyMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPrgVerifyMode.FormattingEnabled = true;
            cbPrgVerifyMode.Location = new Point(120, 30);
            cbPrgVerifyMode.Name = StringTable.aho(-1570959786);
            cbPrgVerifyMode.Size = new Size(259, 21);
            cbPrgVerifyMode.TabIndex = 3;
            cbPrgVerifyMode.SelectionChangeCommitted += cbPrgVerifyMode_SelectionChangeCommitted;
            // nupPrgVeruficationValue
            nupPrgVeruficationValue.Hexadecimal = true;
            nupPrgVeruficationValue.Location = new Point(178, 57);
            nupPrgVeruficationValue.Name = StringTable.aho(-1570959806);
            nupPrgVeruficationValue.Size = new Size(82, 22);
            nupPrgVeruficationValue.TabIndex = 6;
            // DlgCalibDataDownload
            ClientSize = new Size(408, 268);
            Controls.Add(tlpMain);
            DescriptionText = string.Empty;
            Name = StringTable.aho(-1570959747);
            ButtonClicked += DlgCalibDataDownload_ButtonClicked;
            Controls.SetChildIndex(tlpMain, 0);
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            tlpParams.ResumeLayout(false);
            tlpParams.PerformLayout();
            tlpPrg.ResumeLayout(false);
            tlpPrg.PerformLayout();
            ((ISupportInitialize)nupPrgVeruficationType).EndInit();
            ((ISupportInitialize)nupPrgVeruficationValue).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
