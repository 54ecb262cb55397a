/*
 * Shows the saved LIN provider configurations in a grid, one row per provider, and writes changes
 * back to the settings when the options dialog applies them. The constructor fills in missing
 * defaults, sorts the list by name and fills the rows, keeping each provider object in its row's
 * Tag. Clicking the configure button or double-clicking a row opens the provider's configuration
 * dialog. An accepted edit is recorded by row index in _changed. apply then compares each row's
 * checkbox with the provider's IsActive flag and calls reConfigure where the flag or an active
 * provider's settings changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using AppBase;
using bravelia.Comm.LIN;
using ASAP2Demo;
using ASAP2Demo.Properties;

namespace ASAP2Demo.Options
{
    /// <summary>
    /// Options page listing LIN providers, one row per entry of Settings.Default.LINProviders in
    /// name order; row.Tag holds the provider object itself.
    /// </summary>
    sealed class LINConfView : UserControl, IOptionView
    {
        private IContainer components;
        /// <summary>
        /// The code reads cells by position, which follows the column order in InitializeComponent:
        /// 0 active checkbox, 1 driver state icon, 2 name, 3 baudrate, 4 channel, 5 configure
        /// button.
        /// </summary>
        private ExDataGridView dgv;
        private ExLinkLabel lnkUsage;
        private GroupBox groupBox;
        private DataGridViewCheckBoxColumn colActive;
        private DataGridViewImageColumn colState;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colBaudrate;
        private DataGridViewTextBoxColumn colChannel;
        private DataGridViewButtonColumn colConfigure;
        /// <summary>
        /// Row indices whose settings were edited in the dialog, so apply can reconfigure active
        /// providers even when the active flag itself did not change.
        /// </summary>
        HashSet<int> _changed = new HashSet<int>();

        public LINConfView()
        {
            InitializeComponent();
            lnkUsage.Text = Resources.strLINUsageDesc;
            lnkUsage.Links.Clear();
            // Makes the part of the description from its last "http" onward a link, and passes
            // strLINUsageLink along with it.
            lnkUsage.setLink(Resources.strLINUsageDesc.Substring(Resources.strLINUsageDesc.LastIndexOf("http")), Resources.strLINUsageLink, StringComparison.OrdinalIgnoreCase);
            // The saved list gets the default entries it lacks (none saved yet: all of them).
            Settings.Default.LINProviders = LINProviderConfigurationList.createDefaults(Settings.Default.LINProviders ?? new LINProviderConfigurationList());
            LINProviderConfigurationList providers = Settings.Default.LINProviders;
            // The rows are filled in this sorted order, so a row index matches the sorted list
            // position that _changed refers to.
            providers.Sort((a, b) => a.UserName.CompareTo(b.UserName));
            dgv.SuspendLayout();
            // All rows are created at once, so dgv.Rows[i] below is the row for providers[i].
            dgv.Rows.Add(providers.Count);
            for (int i = 0; i < providers.Count; i++)
            {
                LINProviderConfiguration item = providers[i];
                DataGridViewRow row = dgv.Rows[i];
                row.Tag = item;
                ((DataGridViewCheckBoxCell)row.Cells[0]).Value = item.IsActive;
                // The install check is made once here; the colour, icon and tooltip of the row all
                // use this value.
                bool installed = item.isInstalled();
                // Selection colour matches the normal colour, so a selected row still reads as
                // installed or greyed out.
                row.DefaultCellStyle.SelectionForeColor = row.DefaultCellStyle.ForeColor = installed ? SystemColors.WindowText : SystemColors.GrayText;
                DataGridViewImageCell cell = ((DataGridViewImageCell)row.Cells[1]);
                cell.ImageLayout = DataGridViewImageCellLayout.Normal;
                cell.Value = installed ? AppBase.Properties.Resources.online : AppBase.Properties.Resources.offline;
                row.Cells[1].ToolTipText = installed ? Resources.strDriverAvail : Resources.strDriverUnAvail;
                DataGridViewCell nameCell = row.Cells[2];
                nameCell.Value = item.UserName;
                string txt = string.Empty;
                // Requires an AssemblyName of at least two characters; an unknown prefix leaves
                // the tooltip without a driver description.
                switch (item.AssemblyName.ToLower().Substring(0, 2))
                {
                    case "ix": txt = Resources.strTTLINDescIXXAT; break;
                    case "pe": txt = Resources.strTTLINDescPeak; break;
                    case "ve": txt = Resources.strTTLINDescVector; break;
                    case "ku": txt = Resources.strTTLINDescKvaser; break;
                }
                // The name tooltip is the driver description, which may be empty, followed by the
                // 64-bit support message.
                nameCell.ToolTipText = txt + string.Format(Resources.strLINSimMesg, item.Supports64Bit ? AppBase.Properties.Resources.strYes : AppBase.Properties.Resources.strNo);
                brCell_Format(row, item.Configuration);
            }
            dgv.ResumeLayout();
        }
        /// <summary>
        /// Only a click in column 5, the configure button, opens the dialog.
        /// </summary>
        private void dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 5) return;
            dgv_CellDoubleClick(e.RowIndex);
        }
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is excluded so that double-clicking the checkbox only toggles it.
            if (e.ColumnIndex <= 0) return;
            dgv_CellDoubleClick(e.RowIndex);
        }
        /// <summary>
        /// Shared by the button click and the double-click. The dialog works on the provider from
        /// the row's Tag. Cancel, or OK without changes, leaves _changed and the row as they were.
        /// After an accepted change, the row's baudrate and channel cells are refilled from
        /// provider.Configuration.
        /// </summary>
        private void dgv_CellDoubleClick(int row)
        {
            // Header clicks arrive with row -1.
            if (row < 0 || row >= dgv.Rows.Count) return;
            DataGridViewRow rowObj = dgv.Rows[row];
            LINProviderConfiguration provider = (LINProviderConfiguration)rowObj.Tag;
            using (ProviderConfigDialog f = new ProviderConfigDialog(provider))
            {
                if (DialogResult.OK != f.ShowDialog(this)) return;
                if (f.IsChanged())
                {
                    _changed.Add(row);
                    brCell_Format(rowObj, provider.Configuration);
                }
            }
        }
        /// <summary>
        /// Passes the clicked link's Tag string to executeProcess, with this control as the owner.
        /// </summary>
        private void lnkUsage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Extensions.executeProcess(this, e.Link.Tag as string);
        }
        /// <summary>
        /// Fills columns 3 to 5 from a configuration. The constructor calls it for every row and
        /// the dialog handler calls it again after an edit. For example, Channel 2 is shown as "LIN
        /// 3".
        /// </summary>
        void brCell_Format(DataGridViewRow row, LINConfiguration conf)
        {
            DataGridViewCell brCell = row.Cells[3];
            brCell.ToolTipText = string.Format(Resources.strCANBrDesc, Application.ProductName);
            brCell.Value = conf.Baudrate;
            // Channel is zero-based; 0 is shown as "LIN 1".
            row.Cells[4].Value = string.Format("LIN {0}", conf.Channel + 1);
            row.Cells[5].Value = "...";
        }
        #region IOptionView

        /// <summary>
        /// Changes take effect through reConfigure in apply, so no restart is requested.
        /// </summary>
        Boolean IOptionView.RequiresRestart
        {
            get { return false; }
        }
        /// <summary>
        /// Row index i is also the key used in _changed; users can't add or delete rows, so the
        /// indices stay fixed. Example: a row is checked while its provider is inactive, so
        /// reConfigure(true, form) is called. If it returns false, the row's checkbox is cleared
        /// again.
        /// </summary>
        void IOptionView.apply()
        {
            LINProviderConfigurationList providers = Settings.Default.LINProviders;
            for (int i = dgv.Rows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow row = dgv.Rows[i];
                LINProviderConfiguration provider = (LINProviderConfiguration)row.Tag;
                // The cell was filled from IsActive in the constructor, so it holds a Boolean.
                bool active = (Boolean)((DataGridViewCheckBoxCell)row.Cells[0]).Value;
                // A provider that stays inactive is skipped even if its settings were edited.
                if (active != provider.IsActive || (active && _changed.Contains(i)))
                {
                    // Requires this view to be hosted in a Form.
                    Form f = (Form)TopLevelControl;
                    // Receives the new active state and the hosting form.
                    bool ok = provider.reConfigure(active, f);
                    // Only a failed activation is rolled back: the checkbox is cleared and the
                    // dialog stays open.
                    if (active && !ok)
                    {   // failed re-configure
                        provider.IsActive = false;
                        row.Cells[0].Value = provider.IsActive;
                        f.DialogResult = DialogResult.None;    // dlg will not be closed
                    }
                }
            }
            // Assigning the list back stores the updated IsActive flags.
            Settings.Default.LINProviders = providers;
        }
        void IOptionView.reset()
        {
        }

        #endregion IOptionView

        /// <summary>
        /// Disposes the designer container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// A group box holds a one-column table. The grid sits in row 0 and takes the spare height;
        /// the link label sits in row 1 at its natural height.
        /// </summary>
        private void InitializeComponent()
        {
            TableLayoutPanel tableLayoutPanel;
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            lnkUsage = new ExLinkLabel();
            dgv = new ExDataGridView();
            colActive = new DataGridViewCheckBoxColumn();
            colState = new DataGridViewImageColumn();
            colName = new DataGridViewTextBoxColumn();
            colBaudrate = new DataGridViewTextBoxColumn();
            colChannel = new DataGridViewTextBoxColumn();
            colConfigure = new DataGridViewButtonColumn();
            groupBox = new GroupBox();
            tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)dgv).BeginInit();
            groupBox.SuspendLayout();
            SuspendLayout();
            // tableLayoutPanel
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel.Controls.Add(lnkUsage, 0, 1);
            tableLayoutPanel.Controls.Add(dgv, 0, 0);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanel.Location = new Point(10, 21);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 2;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.Size = new Size(338, 240);
            tableLayoutPanel.TabIndex = 5;
            // lnkUsage
            lnkUsage.AutoSize = true;
            lnkUsage.BackColor = SystemColors.Info;
            lnkUsage.BorderStyle = BorderStyle.FixedSingle;
            lnkUsage.Dock = DockStyle.Bottom;
            lnkUsage.ForeColor = SystemColors.InfoText;
            lnkUsage.Location = new Point(3, 221);
            lnkUsage.Name = "lnkUsage";
            lnkUsage.Padding = new Padding(10, 2, 10, 2);
            lnkUsage.Size = new Size(332, 19);
            lnkUsage.TabIndex = 4;
            lnkUsage.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkUsage_LinkClicked);
            // dgv
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToResizeColumns = false;
            dgv.AllowUserToResizeRows = false;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgv.BackgroundColor = SystemColors.Window;
            dgv.BorderStyle = BorderStyle.None;
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgv.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv.Columns.AddRange(new DataGridViewColumn[] { colActive, colState, colName, colBaudrate, colChannel, colConfigure });
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellStyle.ForeColor = SystemColors.ControlText;
            cellStyle.SelectionBackColor = SystemColors.Window;
            cellStyle.SelectionForeColor = SystemColors.ControlText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            dgv.DefaultCellStyle = cellStyle;
            dgv.Dock = DockStyle.Fill;
            dgv.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dgv.Location = new Point(3, 3);
            dgv.MultiSelect = false;
            dgv.Name = "dgv";
            dgv.RowHeadersVisible = false;
            dgv.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.ShowCellErrors = false;
            dgv.ShowEditingIcon = false;
            dgv.ShowRowErrors = false;
            dgv.Size = new Size(332, 215);
            dgv.StandardTab = true;
            dgv.TabIndex = 0;
            dgv.CellContentClick += new DataGridViewCellEventHandler(dgv_CellContentClick);
            dgv.CellDoubleClick += new DataGridViewCellEventHandler(dgv_CellDoubleClick);
            // colActive
            colActive.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colActive.HeaderText = "<active>";
            colActive.Name = "colActive";
            colActive.ToolTipText = "<active tooltip>";
            colActive.Width = 32;
            // colState
            colState.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colState.HeaderText = string.Empty;
            colState.Name = "colState";
            colState.ToolTipText = "<state tooltip>";
            colState.Width = 24;
            // colName
            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colName.HeaderText = "<provider>";
            colName.Name = "colName";
            colName.ReadOnly = true;
            colName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // colBaudrate
            colBaudrate.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colBaudrate.HeaderText = "<baudrate>";
            colBaudrate.Name = "colBaudrate";
            colBaudrate.ReadOnly = true;
            colBaudrate.SortMode = DataGridViewColumnSortMode.NotSortable;
            colBaudrate.Width = 80;
            // colChannel
            colChannel.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colChannel.HeaderText = "<channel>";
            colChannel.Name = "colChannel";
            colChannel.ReadOnly = true;
            colChannel.SortMode = DataGridViewColumnSortMode.NotSortable;
            colChannel.Width = 56;
            // colConfigure
            colConfigure.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colConfigure.HeaderText = "<configure>";
            colConfigure.Name = "colConfigure";
            colConfigure.Width = 66;
            // groupBox
            groupBox.AutoSize = true;
            groupBox.Controls.Add(tableLayoutPanel);
            groupBox.Dock = DockStyle.Fill;
            groupBox.Location = new Point(0, 0);
            groupBox.Name = "groupBox";
            groupBox.Padding = new Padding(10, 6, 10, 6);
            groupBox.Size = new Size(358, 267);
            groupBox.TabIndex = 1;
            groupBox.TabStop = false;
            groupBox.Text = "<LIN providers>";
            // LINConfView
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BackColor = SystemColors.Window;
            Controls.Add(groupBox);
            Name = "LINConfView";
            Padding = new Padding(0, 0, 0, 6);
            Size = new Size(358, 273);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)dgv).EndInit();
            groupBox.ResumeLayout(false);
            groupBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
