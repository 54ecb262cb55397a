namespace ASAP2Demo.Options
{
	using bravelia.ASAP2;
	using bravelia.Comm.XCP;
	using System.IO.Ports;
	using System.Collections.Generic;
	using System.Linq;

	sealed class XCPConfView : System.Windows.Forms.UserControl, AppBase.IOptionView
	{
		// Dictionary mappes handshake strings to Handshake names.
		IDictionary<string, Handshake> handshakes = new Dictionary<string, Handshake>(){ { Handshake.None.ToString(),      Handshake.None },
                                                                                          { "DtrDsr", Handshake.RequestToSend } };

		public XCPConfView()
		{
			InitializeComponent();

			cbXcpIdMode.Items.AddRange(AppBase.EnumDescConverter.GetDescriptions<GetIDType>());
			cbXcpIdMode.SelectedIndex = (int)Properties.Settings.Default.XCPGetIDType;
			cbUseBroadcast.Checked = Properties.Settings.Default.XCPUseBroadcastID;

			cbHandshake.Items.AddRange(handshakes.Keys.ToArray());
			cbHandshake.SelectedItem = handshakes.FirstOrDefault(h => h.Value == Properties.Settings.Default.COMPortHandshake).Key;
			udTimeoff.Value = Properties.Settings.Default.COMPortTimeout;
			cbPreventBlockMode.Checked = bravelia.ASAP2.Properties.Settings.Default.XCPPreventBlockMode;

			toolTip.SetToolTip(cbXcpIdMode, Properties.Resources.strTTXCPIdMode);
			toolTip.SetToolTip(cbUseBroadcast, Properties.Resources.strTTXCPUseBroadcast);
			toolTip.SetToolTip(cbPreventBlockMode, string.Format(Properties.Resources.strTTPreventBlockModes, System.Windows.Forms.Application.ProductName));
		}

		// IOptionView
		bool AppBase.IOptionView.RequiresRestart 
        { 
            get 
            { 
                return false; 
            } 
        }
		void AppBase.IOptionView.apply()
        {
            Properties.Settings.Default.XCPGetIDType = (GetIDType)(byte)cbXcpIdMode.SelectedIndex;
            Properties.Settings.Default.XCPUseBroadcastID = cbUseBroadcast.Checked;
            bravelia.ASAP2.Properties.Settings.Default.XCPPreventBlockMode = cbPreventBlockMode.Checked;
            Properties.Settings.Default.COMPortHandshake = handshakes[cbHandshake.SelectedItem.ToString()];
            Properties.Settings.Default.COMPortTimeout = (int)udTimeoff.Value;
        }
		void AppBase.IOptionView.reset()
        {
        }

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.cbHandshake = new System.Windows.Forms.ComboBox();
            this.udTimeoff = new AppBase.ExNumericUpDown();
            this.cbUseBroadcast = new System.Windows.Forms.CheckBox();
            this.lbInfo = new System.Windows.Forms.Label();
            this.cbXcpIdMode = new System.Windows.Forms.ComboBox();
            this.cbPreventBlockMode = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            System.Windows.Forms.GroupBox gb_Comm = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label lbTimeoff = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lbHandshake = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox gbFeatures = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.GroupBox gbIdMode = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label lbXcpIdMode = new System.Windows.Forms.Label();
            gb_Comm.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTimeoff)).BeginInit();
            gbFeatures.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            gbIdMode.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb_Comm
            // 
            gb_Comm.AutoSize = true;
            gb_Comm.Controls.Add(tableLayoutPanel1);
            gb_Comm.Dock = System.Windows.Forms.DockStyle.Top;
            gb_Comm.Location = new System.Drawing.Point(3, 126);
            gb_Comm.Name = "gb_Comm";
            gb_Comm.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            gb_Comm.Size = new System.Drawing.Size(348, 68);
            gb_Comm.TabIndex = 2;
            gb_Comm.TabStop = false;
            gb_Comm.Text = "COM-Port";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lbTimeoff, 0, 1);
            tableLayoutPanel1.Controls.Add(this.cbHandshake, 1, 0);
            tableLayoutPanel1.Controls.Add(lbHandshake, 0, 0);
            tableLayoutPanel1.Controls.Add(this.udTimeoff, 1, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanel1.Location = new System.Drawing.Point(10, 16);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(328, 49);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lbTimeoff
            // 
            lbTimeoff.AutoSize = true;
            lbTimeoff.Location = new System.Drawing.Point(3, 33);
            lbTimeoff.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            lbTimeoff.Name = "lbTimeoff";
            lbTimeoff.Size = new System.Drawing.Size(127, 13);
            lbTimeoff.TabIndex = 2;
            lbTimeoff.Text = "Max. response timeout [ms]";
            // 
            // cbHandshake
            // 
            this.cbHandshake.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHandshake.FormattingEnabled = true;
            this.cbHandshake.Location = new System.Drawing.Point(136, 3);
            this.cbHandshake.Name = "cbHandshake";
            this.cbHandshake.Size = new System.Drawing.Size(184, 21);
            this.cbHandshake.TabIndex = 1;
            // 
            // lbHandshake
            // 
            lbHandshake.AutoSize = true;
            lbHandshake.Location = new System.Drawing.Point(3, 6);
            lbHandshake.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            lbHandshake.Name = "lbHandshake";
            lbHandshake.Size = new System.Drawing.Size(111, 13);
            lbHandshake.TabIndex = 0;
            lbHandshake.Text = "Serial data handshake";
            // 
            // udTimeoff
            // 
            this.udTimeoff.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.udTimeoff.Location = new System.Drawing.Point(136, 27);
            this.udTimeoff.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.udTimeoff.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.udTimeoff.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.udTimeoff.Name = "udTimeoff";
            this.udTimeoff.Size = new System.Drawing.Size(67, 20);
            this.udTimeoff.TabIndex = 3;
            this.udTimeoff.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // gbFeatures
            // 
            gbFeatures.AutoSize = true;
            gbFeatures.Controls.Add(this.cbUseBroadcast);
            gbFeatures.Dock = System.Windows.Forms.DockStyle.Top;
            gbFeatures.Location = new System.Drawing.Point(3, 84);
            gbFeatures.Name = "gbFeatures";
            gbFeatures.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            gbFeatures.Size = new System.Drawing.Size(348, 36);
            gbFeatures.TabIndex = 1;
            gbFeatures.TabStop = false;
            gbFeatures.Text = "XCP-Features";
            // 
            // cbUseBroadcast
            // 
            this.cbUseBroadcast.AutoSize = true;
            this.cbUseBroadcast.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbUseBroadcast.Location = new System.Drawing.Point(10, 16);
            this.cbUseBroadcast.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.cbUseBroadcast.Name = "cbUseBroadcast";
            this.cbUseBroadcast.Size = new System.Drawing.Size(328, 17);
            this.cbUseBroadcast.TabIndex = 0;
            this.cbUseBroadcast.Text = "Allow using broadcast-ID";
            this.cbUseBroadcast.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(this.lbInfo, 0, 3);
            tableLayoutPanel.Controls.Add(gb_Comm, 0, 2);
            tableLayoutPanel.Controls.Add(gbFeatures, 0, 1);
            tableLayoutPanel.Controls.Add(gbIdMode, 0, 0);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 4;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel.Size = new System.Drawing.Size(354, 244);
            tableLayoutPanel.TabIndex = 0;
            // 
            // lbInfo
            // 
            this.lbInfo.AutoSize = true;
            this.lbInfo.BackColor = System.Drawing.SystemColors.Info;
            this.lbInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lbInfo.ForeColor = System.Drawing.Color.Blue;
            this.lbInfo.Location = new System.Drawing.Point(3, 221);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Padding = new System.Windows.Forms.Padding(10, 4, 10, 4);
            this.lbInfo.Size = new System.Drawing.Size(348, 23);
            this.lbInfo.TabIndex = 3;
            this.lbInfo.Text = "All changes will take effect restart!";
            this.lbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gbIdMode
            // 
            gbIdMode.Controls.Add(tableLayoutPanel2);
            gbIdMode.Dock = System.Windows.Forms.DockStyle.Top;
            gbIdMode.Location = new System.Drawing.Point(3, 3);
            gbIdMode.Name = "gbIdMode";
            gbIdMode.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            gbIdMode.Size = new System.Drawing.Size(348, 75);
            gbIdMode.TabIndex = 0;
            gbIdMode.TabStop = false;
            gbIdMode.Text = "XCP-Settings";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(this.cbXcpIdMode, 1, 0);
            tableLayoutPanel2.Controls.Add(lbXcpIdMode, 0, 0);
            tableLayoutPanel2.Controls.Add(this.cbPreventBlockMode, 0, 1);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            tableLayoutPanel2.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanel2.Location = new System.Drawing.Point(10, 16);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel2.Size = new System.Drawing.Size(328, 50);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // cbXcpIdMode
            // 
            this.cbXcpIdMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbXcpIdMode.FormattingEnabled = true;
            this.cbXcpIdMode.Location = new System.Drawing.Point(79, 3);
            this.cbXcpIdMode.Name = "cbXcpIdMode";
            this.cbXcpIdMode.Size = new System.Drawing.Size(184, 21);
            this.cbXcpIdMode.TabIndex = 1;
            // 
            // lbXcpIdMode
            // 
            lbXcpIdMode.AutoSize = true;
            lbXcpIdMode.Location = new System.Drawing.Point(3, 6);
            lbXcpIdMode.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            lbXcpIdMode.Name = "lbXcpIdMode";
            lbXcpIdMode.Size = new System.Drawing.Size(70, 13);
            lbXcpIdMode.TabIndex = 0;
            lbXcpIdMode.Text = "XCP-ID mode";
            // 
            // cbPreventBlockMode
            // 
            this.cbPreventBlockMode.AutoSize = true;
            tableLayoutPanel2.SetColumnSpan(this.cbPreventBlockMode, 2);
            this.cbPreventBlockMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbPreventBlockMode.Location = new System.Drawing.Point(3, 30);
            this.cbPreventBlockMode.Name = "cbPreventBlockMode";
            this.cbPreventBlockMode.Size = new System.Drawing.Size(322, 17);
            this.cbPreventBlockMode.TabIndex = 2;
            this.cbPreventBlockMode.Text = "Prevent XCP-Block Mode";
            this.cbPreventBlockMode.UseVisualStyleBackColor = true;
            // 
            // XCPConfView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(tableLayoutPanel);
            this.Name = "XCPConfView";
            this.Size = new System.Drawing.Size(354, 244);
            gb_Comm.ResumeLayout(false);
            gb_Comm.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udTimeoff)).EndInit();
            gbFeatures.ResumeLayout(false);
            gbFeatures.PerformLayout();
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            gbIdMode.ResumeLayout(false);
            gbIdMode.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label lbInfo;
		private System.Windows.Forms.CheckBox cbUseBroadcast;
        private System.Windows.Forms.ComboBox cbHandshake;
        private AppBase.ExNumericUpDown udTimeoff;
		private System.Windows.Forms.CheckBox cbPreventBlockMode;
        private System.Windows.Forms.ComboBox cbXcpIdMode;
    }
}
