/*
 * Edits the channel, baudrate and hardware type of a LIN provider configuration in a dialog. The
 * constructor fills the combo boxes from the configuration and chooses how to fill the hardware
 * list from the provider's assembly name, compared in lower case. When the OK button is clicked,
 * the selections are written straight back into the same configuration object. IsChanged reports
 * whether the user committed any selection. The parameterless constructor only builds the
 * controls, and the public one chains to it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ASAP2Demo;
using bravelia.Comm;
using bravelia.Comm.LIN;
using bravelia.Comm.Vector;

sealed class ProviderConfigDialog : AppBase.DialogForm {
    LINProviderConfiguration cfg;
    bool changed;
    IContainer components;
    ComboBox cbBR;
    ComboBox cbCH;
    Label lblDesc;
    ComboBox cbHT;
    Label lblHT;
    ToolTip toolTip1;
    Label lblCH;

    ProviderConfigDialog() {
        this.InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProviderConfigDialog" /> class.
    /// </summary>
    /// <param name="cfg">The CFG.</param>
    public ProviderConfigDialog(LINProviderConfiguration cfg)
        : this() {
        // In the designer no configuration is loaded, so the fields stay unset and the controls
        // stay empty.
        if (this.DesignMode)
            return;
        this.cfg = cfg;
        base.Icon = Icon.FromHandle(ASAP2Demo.Properties.Resources.CAN16.GetHicon());
        this.Text = StringTable.aho(-1570917840) + cfg.UserName + StringTable.aho(-1570917841);
        this.lblDesc.Text = string.Format(ASAP2Demo.Properties.Resources.strCANBrDesc, Application.ProductName);
        this.cbCH.BeginUpdate();
        // Channels appear as "CH 1" to "CH 8", while the configuration stores a zero-based index.
        // Channel 2 is shown as "CH 3", and OK parses "CH 3" back to 2.
        for (int i = 0; i < 8; i++)
            this.cbCH.Items.Add(string.Format("CH {0}", i + 1));

        this.cbBR.BeginUpdate();
        try {
            var descs = new System.Collections.Generic.List<string>(AppBase.EnumDescConverter.GetDescriptions<LINBaudrate>());
            this.cbBR.Items.AddRange(descs.ToArray());
        }
        finally {
            this.cbBR.EndUpdate();
        }
        // Baudrate is kept as a ushort, so it is cast to LINBaudrate to find its description.
        this.cbBR.SelectedItem = AppBase.EnumDescConverter.GetDescription<LINBaudrate>((LINBaudrate)cfg.Configuration.Baudrate);
        this.cbHT.BeginUpdate();
        switch (cfg.AssemblyName.ToLower()) {
            case "ifvector":
                // The hardware-type row starts hidden and is only shown when the stored hardware
                // type is above zero.
                if (cfg.Configuration.HardwareType > 0) {
                    this.cbHT.Visible = this.lblHT.Visible = true;
                    var descs = new System.Collections.Generic.List<string>(AppBase.EnumDescConverter.GetDescriptions<HWType>());
                    // Drops the first and the last HWType descriptions from the list.
                    descs.RemoveAt(0);
                    descs.RemoveAt(descs.Count - 1);
                    this.cbHT.Items.AddRange(descs.ToArray());
                    // The stored int is narrowed to byte before the enum cast, and the Peak branch
                    // below narrows through ushort.
                    this.cbHT.SelectedItem = AppBase.EnumDescConverter.GetDescription((HWType)(byte)cfg.Configuration.HardwareType);
                }
                break;
            case "ifpeak":
                if (cfg.Configuration.HardwareType > 0) {
                    this.cbHT.Visible = this.lblHT.Visible = true;
                    var descs = new System.Collections.Generic.List<string>(AppBase.EnumDescConverter.GetDescriptions<bravelia.Comm.LIN.Peak.HardwareType>());
                    descs.RemoveAt(0);
                    this.cbHT.Items.AddRange(descs.ToArray());
                    this.cbHT.SelectedItem = AppBase.EnumDescConverter.GetDescription((bravelia.Comm.LIN.Peak.HardwareType)(ushort)cfg.Configuration.HardwareType);
                }
                break;
            // This provider hides the channel row and always shows the hardware row. That list
            // comes from a live query of ETAS hardware for LIN.
            case "ifeltima":
                this.lblCH.Visible = this.cbCH.Visible = false;
                this.cbHT.Visible = this.lblHT.Visible = true;
                Cursor.Current = Cursors.WaitCursor;
                try {
                    using (bravelia.Comm.CAN.ETAS.ETASCAN etas = new bravelia.Comm.CAN.ETAS.ETASCAN()) {
                        this.cbHT.Items.AddRange(System.Linq.Enumerable.ToArray<object>(etas.GetAvailableHardware(MediaType.LIN)));
                        // Selects the saved Tag if it is in the list, otherwise the first item.
                        // Any exception is swallowed, which leaves the list empty, and the cursor
                        // is restored in finally.
                        this.cbHT.SelectedItem = cfg.Configuration.Tag;
                        if (this.cbHT.SelectedItem == null && this.cbHT.Items.Count > 0)
                            this.cbHT.SelectedIndex = 0;
                    }
                }
                catch {
                }
                finally {
                    Cursor.Current = Cursors.Default;
                }
                break;
        }
        this.cbCH.EndUpdate();
        this.cbCH.SelectedItem = string.Format("CH {0}", cfg.Configuration.Channel + 1);
        this.cbHT.EndUpdate();
        this.toolTip1.SetToolTip(this.cbHT, ASAP2Demo.Properties.Resources.strCANTypeDesc);
    }

    /// <summary>
    /// Gets a value indicating whether a selection has been changed by the user.
    /// </summary>
    /// <returns><c>true</c> if a selection has been changed; otherwise, <c>false</c>.</returns>
    public bool IsChanged() {
        return changed;
    }

    /// <summary>
    /// Called only from SelectionChangeCommitted handlers. That event fires on user selection but
    /// not on the SelectedItem assignments in the constructor, so loading the dialog does not count
    /// as a change.
    /// </summary>
    void setChanged(bool value) {
        changed = value;
    }

    void cfgForm_ButtonClicked(object sender, EventArgs e) {
        if (this.DesignMode)
            return;
        // Each dialog button carries its ButtonsType in Tag. Any button other than OK leaves the
        // configuration untouched.
        if ((ButtonsType)((Button)sender).Tag == ButtonsType.OK) {
            cfg.Configuration.Channel = int.Parse(((string)this.cbCH.SelectedItem).Substring(3)) - 1;
            cfg.Configuration.Baudrate = (ushort)AppBase.EnumDescConverter.GetValue<LINBaudrate>((string)this.cbBR.SelectedItem);
            // The hardware type is written back only when the stored value is above zero. Because
            // of this, the ifeltima Tag is also saved only under that condition.
            if (cfg.Configuration.HardwareType > 0) {
                switch (cfg.AssemblyName.ToLower()) {
                    case "ifvector":
                        cfg.Configuration.HardwareType = (int)AppBase.EnumDescConverter.GetValue<HWType>((string)this.cbHT.SelectedItem);
                        break;
                    case "ifpeak":
                        cfg.Configuration.HardwareType = (int)AppBase.EnumDescConverter.GetValue<bravelia.Comm.LIN.Peak.HardwareType>((string)this.cbHT.SelectedItem);
                        break;
                    case "ifeltima":
                        cfg.Configuration.Tag = this.cbHT.SelectedItem;
                        break;
                }
            }
        }
    }

    void onSelectionChangeCommitted(object sender, EventArgs e) {
        setChanged(true);
    }

    protected override void Dispose(bool disposing) {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    void InitializeComponent() {
        this.components = new Container();
        this.lblCH = new Label();
        this.cbBR = new ComboBox();
        this.cbHT = new ComboBox();
        this.cbCH = new ComboBox();
        this.lblDesc = new Label();
        this.lblHT = new Label();
        this.toolTip1 = new ToolTip(this.components);
        Label lblBR = new Label();
        TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
        tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // lblCH
        this.lblCH.AutoSize = true;
        this.lblCH.Location = new Point(13, 37);
        this.lblCH.Name = StringTable.aho(-1570917809);
        this.lblCH.Padding = new Padding(0, 5, 0, 0);
        this.lblCH.Size = new Size(31, 18);
        this.lblCH.TabIndex = 2;
        this.lblCH.Text = StringTable.aho(-1570917775);
        this.lblCH.TextAlign = ContentAlignment.MiddleLeft;
        // lblBR
        lblBR.AutoSize = true;
        lblBR.Location = new Point(13, 64);
        lblBR.Name = StringTable.aho(-1570957356);
        lblBR.Padding = new Padding(0, 5, 0, 0);
        lblBR.Size = new Size(56, 18);
        lblBR.TabIndex = 4;
        lblBR.Text = StringTable.aho(-1570917788);
        lblBR.TextAlign = ContentAlignment.MiddleLeft;
        // tableLayoutPanel1
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.BackColor = SystemColors.Window;
        tableLayoutPanel1.ColumnCount = 2;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableLayoutPanel1.Controls.Add(this.cbBR, 1, 2);
        tableLayoutPanel1.Controls.Add(this.cbHT, 1, 0);
        tableLayoutPanel1.Controls.Add(this.cbCH, 1, 1);
        tableLayoutPanel1.Controls.Add(this.lblDesc, 0, 3);
        tableLayoutPanel1.Controls.Add(lblBR, 0, 2);
        tableLayoutPanel1.Controls.Add(this.lblCH, 0, 1);
        tableLayoutPanel1.Controls.Add(this.lblHT, 0, 0);
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableLayoutPanel1.Location = new Point(0, 0);
        tableLayoutPanel1.Name = StringTable.aho(-1570952693);
        tableLayoutPanel1.Padding = new Padding(10);
        tableLayoutPanel1.RowCount = 4;
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        tableLayoutPanel1.Size = new Size(312, 160);
        tableLayoutPanel1.TabIndex = 0;
        // cbBR
        this.cbBR.FormattingEnabled = true;
        this.cbBR.Location = new Point(105, 67);
        this.cbBR.Name = StringTable.aho(-1570917997);
        this.cbBR.Size = new Size(121, 21);
        this.cbBR.TabIndex = 5;
        this.cbBR.SelectionChangeCommitted += new EventHandler(this.onSelectionChangeCommitted);
        // cbHT
        this.cbHT.Dock = DockStyle.Top;
        this.cbHT.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbHT.FormattingEnabled = true;
        this.cbHT.Location = new Point(105, 13);
        this.cbHT.Name = StringTable.aho(-1570918015);
        this.cbHT.Size = new Size(194, 21);
        this.cbHT.TabIndex = 1;
        this.cbHT.Visible = false;
        this.cbHT.SelectionChangeCommitted += new EventHandler(this.onSelectionChangeCommitted);
        // cbCH
        this.cbCH.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbCH.FormattingEnabled = true;
        this.cbCH.Location = new Point(105, 40);
        this.cbCH.Name = StringTable.aho(-1570917965);
        this.cbCH.Size = new Size(121, 21);
        this.cbCH.TabIndex = 3;
        this.cbCH.SelectionChangeCommitted += new EventHandler(this.onSelectionChangeCommitted);
        // lblDesc
        this.lblDesc.BackColor = SystemColors.Info;
        this.lblDesc.BorderStyle = BorderStyle.FixedSingle;
        tableLayoutPanel1.SetColumnSpan(this.lblDesc, 2);
        this.lblDesc.Dock = DockStyle.Bottom;
        this.lblDesc.ForeColor = Color.Blue;
        this.lblDesc.Location = new Point(13, 100);
        this.lblDesc.Name = StringTable.aho(-1570917979);
        this.lblDesc.Padding = new Padding(10, 2, 10, 2);
        this.lblDesc.Size = new Size(286, 50);
        this.lblDesc.TabIndex = 1;
        this.lblDesc.TextAlign = ContentAlignment.MiddleCenter;
        // lblHT
        this.lblHT.AutoSize = true;
        this.lblHT.Location = new Point(13, 10);
        this.lblHT.Name = StringTable.aho(-1570917929);
        this.lblHT.Padding = new Padding(0, 5, 0, 0);
        this.lblHT.Size = new Size(86, 18);
        this.lblHT.TabIndex = 0;
        this.lblHT.Text = StringTable.aho(-1570917927);
        this.lblHT.TextAlign = ContentAlignment.MiddleLeft;
        this.lblHT.Visible = false;
        // ProviderConfigDialog
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(312, 203);
        this.Controls.Add(tableLayoutPanel1);
        this.Name = StringTable.aho(-1570917901);
        this.ShowHeader = false;
        this.Text = StringTable.aho(-1570917901);
        this.ButtonClicked += new EventHandler(this.cfgForm_ButtonClicked);
        this.Controls.SetChildIndex(tableLayoutPanel1, 0);
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
