/*
 * Lists the CAN provider configurations from Settings.Default.CANProviders in an owner-drawn list
 * box and lets the user add, edit, delete and activate or deactivate them. Each row shows an
 * activation checkbox, the bus id, a bit-rate text and a bus-load text. Bus-load strings live in
 * m_busLoads, keyed by row position. updateBusLoadTexts fills them when the handle is created and
 * on every one-second timer tick. It walks the settings list with the same State filter the
 * constructor uses, so each key lines up with the row it describes. After a change, the settings
 * list is assigned back to its own property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using AppBase;

using bravelia.Comm;
using bravelia.Comm.CAN;

namespace ASAP2Demo.CAN
{
    using Properties;

    /// <summary>Represents CAN provider UI control.</summary>
    internal sealed class CANProviderView : UserControl
    {
        private IContainer components;
        private Button btnEdit;
        private Button btnNew;
        private TableLayoutPanel tableLayoutPanel1;
        private ExLinkLabel llblText;
        /// <summary>
        /// Keys count only providers whose State is above Unavailable, so they are row positions,
        /// not indexes into the settings list.
        /// </summary>
        private readonly IDictionary<int, string> m_busLoads = new Dictionary<int, string>();
        private Button btnDelete;
        private Timer timer1;
        private ToolTip toolTip1;
        private ExListBox lstBoxProviders;

        /// <summary>Initializes a new instance of the <see cref="CANProviderView"/> class.</summary>
        public CANProviderView()
        {
            InitializeComponent();
            btnNew.Image = AppBase.Properties.Resources.New;
            btnEdit.Image = AppBase.Properties.Resources.Edit;
            btnDelete.Image = AppBase.Properties.Resources.DeleteHS;
            llblText.Text = Resources.strCANUsageDesc;
            llblText.Links.Clear();
            // The link covers the label text from its last newline to the end, and its target is
            // built from two resource strings.
            llblText.setLink(
                llblText.Text.Substring(llblText.Text.LastIndexOf("\n")),
                Resources.strGetStartLink + Resources.strCANUsageLink,
                StringComparison.OrdinalIgnoreCase
            );
            // Only providers with State above Unavailable are listed, in the same order
            // updateBusLoadTexts uses.
            lstBoxProviders.Items.AddRange(
                Settings.Default.CANProviders.Where(m => m.State > ProviderState.Unavailable).ToArray()
            );
            // Selecting the first row raises SelectedIndexChanged, which enables Edit and Delete.
            if (lstBoxProviders.Items.Count > 0)
                lstBoxProviders.SelectedIndex = 0;
        }

        private void linkLabel1_LinkClicked(
            object sender, LinkLabelLinkClickedEventArgs e
        ) => this.executeProcess(e.Link.Tag as String);
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Fills the load texts once the handle exists, so rows have them before the first
            // timer tick.
            updateBusLoadTexts(false);
        }
        private void lbxBusses_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The background is cleared before the index check, so an invalid index such as -1
            // still erases stale pixels.
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            if (e.Index < 0 || e.Index >= lstBoxProviders.Items.Count)
                return;
            // Selected rows get a translucent highlight (alpha 40 of 255) over the window
            // background.
            if (0 < (e.State & DrawItemState.Selected))
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(40, SystemColors.Highlight)))
                    e.Graphics.FillRectangle(brush, e.Bounds);
            CANProviderConfiguration item = (CANProviderConfiguration)lstBoxProviders.Items[e.Index];
            // The checkbox is half the row height, inset by a quarter: with ItemHeight 32 it is
            // 16x16, starting 8 pixels in from the row corner.
            Rectangle r = new Rectangle(e.Bounds.Location, new Size(e.Bounds.Height / 2, e.Bounds.Height / 2));
            r.Offset(e.Bounds.Height / 4, e.Bounds.Height / 4);
            ControlPaint.DrawCheckBox(e.Graphics, r, item.State == ProviderState.Activated ?
                ButtonState.Checked : ButtonState.Normal
            );
            // The text area begins one row-height to the right, past the square that holds the
            // checkbox.
            r = e.Bounds;
            r.Width -= r.Height;
            r.Offset(r.Height, 0);
            Color color = SystemColors.WindowText;
            String bitRateText;
            // Bit-rate text precedence: an ELM327 protocol description if the protocol is nonzero,
            // then the FD bit-rate config, then a nonzero BaudrateFD, else the Baudrate
            // description.
            if (item.Configuration.ELM327Protocol > 0)
            {
                bitRateText = ((bravelia.Comm.CAN.ELM327.ELM327Protocols)item.Configuration.ELM327Protocol).GetDescription();
            }
            else
            {
                var bitrateFd = item.Configuration.FDBitRateConfig;
                if (bitrateFd != null)
                {
                    // Formats with the current culture, so values such as 500000 and 2000000
                    // appear as "0.5Mbit/s / 2Mbit/s", or with a comma as decimal separator in
                    // some locales.
                    bitRateText = String.Format(
                        "{0}Mbit/s / {1}Mbit/s",
                        bitrateFd.Nominal.Brp / 1e6,
                        bitrateFd.Data.Brp / 1e6
                    );
                }
                else if (item.Configuration.BaudrateFD != 0)
                {
                    // The enum values are cast to uint before dividing, so their numeric values
                    // are shown in Mbit/s.
                    bitRateText = String.Format(
                        "{0}Mbit/s / {1}Mbit/s",
                        (uint)item.Configuration.Baudrate / 1e6,
                        (uint)item.Configuration.BaudrateFD / 1e6
                    );
                }
                else
                    bitRateText = item.Configuration.Baudrate.GetDescription();
            }
            String busLoadText;
            // With no entry, busLoadText stays null and adds nothing to the drawn string.
            m_busLoads.TryGetValue(e.Index, out busLoadText);
            TextRenderer.DrawText(e.Graphics, item.Configuration.BusId + " " +
                bitRateText + " " + busLoadText,
                lstBoxProviders.Font,
                r, color, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter
            );
        }
        private void lbxBusses_SelectedIndexChanged(object sender, EventArgs e) =>
            btnEdit.Enabled = btnDelete.Enabled = lstBoxProviders.SelectedItem != null;
        private void lbxBusses_MouseDoubleClick(
            object sender, MouseEventArgs e
        ) => btnEdit_Click(sender, e);
        private void lstBoxBusses_MouseUp(object sender, MouseEventArgs e)
        {
            // Toggling reacts only to clicks in the checkbox column (X up to ItemHeight) and above
            // the last row's bottom edge; with three 32-pixel rows, that means Y up to 96.
            if (e.Location.X > lstBoxProviders.ItemHeight ||
                e.Location.Y > lstBoxProviders.Items.Count * lstBoxProviders.ItemHeight)
                return;
            CANProviderConfiguration cp = lstBoxProviders.SelectedItem as CANProviderConfiguration;
            if (cp == null)
                return;
            Cursor.Current = Cursors.WaitCursor;
            // Flips the activation: an activated provider is deactivated, any other is activated.
            bool activate = cp.State != ProviderState.Activated;
            cp.reConfigure(activate, this);
            lstBoxProviders.Invalidate();
            // The self-assignment runs the settings setter, so the in-place change to the list is
            // treated as a property change.
            Settings.Default.CANProviders = Settings.Default.CANProviders;
            Cursor.Current = Cursors.Default;
        }
        private void btnUpload_Click(object sender, EventArgs e)
        {
            using (CANConfDlg dlg = new CANConfDlg(null))
            {
                if (DialogResult.OK != dlg.ShowDialog(this))
                    return;
                CANProviderConfiguration cp = dlg.GetSelectedProvider();
                Cursor.Current = Cursors.WaitCursor;
                // A new provider is marked Configured and then activated before it is stored and
                // listed.
                cp.State = ProviderState.Configured;
                cp.reConfigure(true, this);
                Cursor.Current = Cursors.Default;
                Settings.Default.CANProviders.Add(cp);
                // BeginUpdate keeps the list from redrawing between adding the item and selecting
                // it.
                lstBoxProviders.BeginUpdate();
                lstBoxProviders.Items.Add(dlg.GetSelectedProvider());
                lstBoxProviders.SelectedItem = cp;
                lstBoxProviders.EndUpdate();
            }
        }
        private void btnDelete_Click(object sender, EventArgs e)
        {
            CANProviderConfiguration cp = lstBoxProviders.SelectedItem as CANProviderConfiguration;
            if (cp == null)
                return;
            // Deletion is refused while clients use the provider; a missing provider counts as
            // zero clients.
            int count = cp.Provider?.ClientCount ?? 0;
            if (count > 0)
            {
                MessageBox.Show(this, String.Format(Resources.strCANClient, count), Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            cp.Provider?.Dispose();
            cp.State = ProviderState.Unused;
            // Clearing drops all position keys, so old load texts cannot stay attached to rows
            // that move up after the removal.
            updateBusLoadTexts(true);
            // The index is captured before removal, so the row that moves into that slot is
            // selected. Deleting the last of three rows (index 2) selects the new last row (index
            // 1).
            int index = lstBoxProviders.SelectedIndex;
            Settings.Default.CANProviders.Remove(cp);
            lstBoxProviders.Items.Remove(cp);
            if (index < lstBoxProviders.Items.Count)
                lstBoxProviders.SelectedIndex = index;
            else if (lstBoxProviders.Items.Count > 0)
                lstBoxProviders.SelectedIndex = lstBoxProviders.Items.Count - 1;
        }
        private void btnEdit_Click(
            object sender, EventArgs e)
        {
            CANProviderConfiguration cp = lstBoxProviders.SelectedItem as CANProviderConfiguration;
            if (cp == null)
                return;
            // The activation state is read before the dialog opens, and only a provider that was
            // activated gets reconfigured. Cancelling the dialog, or closing it without changes,
            // leaves everything untouched.
            bool activated = cp.Activated;
            using (CANConfDlg dlg = new CANConfDlg(cp))
            {
                if (DialogResult.OK != dlg.ShowDialog(this) || !dlg.HasChanges())
                    return;
                if (activated)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    cp.reConfigure(true, this);
                    Cursor.Current = Cursors.Default;
                }
                lstBoxProviders.Invalidate();
                Settings.Default.CANProviders = Settings.Default.CANProviders;
            }
        }

        /// <summary>
        /// Without clear, entries are overwritten position by position, and keys beyond the current
        /// row count keep their old text.
        /// </summary>
        private void updateBusLoadTexts(bool clear)
        {
            if (clear)
                m_busLoads.Clear();
            int i = 0;
            foreach (CANProviderConfiguration item in Settings.Default.CANProviders)
                if (item.State > ProviderState.Unavailable)
                {
                    // Rows that are not activated, or have no provider, get an empty load text.
                    string text = String.Empty;
                    if (item.State == ProviderState.Activated && item.Provider != null)
                    {
                        double load;
                        int percent;
                        item.Provider.getBusload(out load, out percent);
                        // Load is divided by 1024 and formatted with the invariant culture, so a
                        // load of 51200 is passed to strBusLoad as 50. A load of zero shows the
                        // placeholder instead.
                        text = load > 0 ?
                            String.Format(CultureInfo.InvariantCulture, Resources.strBusLoad, load / 1024.0, percent)
                            : "-.-- kbit/s";
                    }
                    m_busLoads[i++] = text;
                }
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // An empty list needs neither a refresh nor a repaint.
            if (lstBoxProviders.Items.Count == 0)
                return;
            updateBusLoadTexts(false);
            lstBoxProviders.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the timer and the tooltip, so disposing it stops the one-second
            // tick.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary>
        /// The list spans four rows of column 0 and the three buttons stack in column 1. The tip
        /// label docks at the bottom, and the timer starts enabled at 1000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tableLayoutPanel1 = new TableLayoutPanel();
            btnEdit = new Button();
            llblText = new ExLinkLabel();
            btnNew = new Button();
            btnDelete = new Button();
            lstBoxProviders = new ExListBox();
            timer1 = new Timer(components);
            toolTip1 = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.BackColor = SystemColors.Window;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(btnEdit, 1, 1);
            tableLayoutPanel1.Controls.Add(llblText, 0, 4);
            tableLayoutPanel1.Controls.Add(btnNew, 1, 0);
            tableLayoutPanel1.Controls.Add(btnDelete, 1, 2);
            tableLayoutPanel1.Controls.Add(lstBoxProviders, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanel1.Location = new Point(10, 10);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(402, 253);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // btnEdit
            // 
            btnEdit.AutoSize = true;
            btnEdit.Enabled = false;
            btnEdit.Location = new Point(376, 32);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(23, 23);
            btnEdit.TabIndex = 2;
            toolTip1.SetToolTip(btnEdit, "Edit");
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += btnEdit_Click;
            // 
            // llblText
            // 
            llblText.AutoSize = true;
            llblText.BackColor = SystemColors.Info;
            llblText.BorderStyle = BorderStyle.FixedSingle;
            llblText.Dock = DockStyle.Bottom;
            llblText.ForeColor = SystemColors.InfoText;
            llblText.LinkArea = new LinkArea(0, 0);
            llblText.Location = new Point(3, 236);
            llblText.Name = "llblText";
            llblText.Padding = new Padding(10, 1, 10, 1);
            llblText.Size = new Size(367, 17);
            llblText.TabIndex = 4;
            llblText.Text = "Tipps";
            llblText.LinkClicked += linkLabel1_LinkClicked;
            // 
            // btnNew
            // 
            btnNew.AutoSize = true;
            btnNew.Location = new Point(376, 3);
            btnNew.Name = "btnNew";
            btnNew.Size = new Size(23, 23);
            btnNew.TabIndex = 1;
            toolTip1.SetToolTip(btnNew, "New");
            btnNew.UseVisualStyleBackColor = true;
            btnNew.Click += btnUpload_Click;
            // 
            // btnDelete
            // 
            btnDelete.AutoSize = true;
            btnDelete.Enabled = false;
            btnDelete.Location = new Point(376, 61);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(23, 23);
            btnDelete.TabIndex = 3;
            toolTip1.SetToolTip(btnDelete, "Delete");
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += btnDelete_Click;
            // 
            // lstBoxProviders
            // 
            lstBoxProviders.BorderStyle = BorderStyle.FixedSingle;
            lstBoxProviders.Dock = DockStyle.Fill;
            lstBoxProviders.HasExternalDrawMethod = true;
            lstBoxProviders.IntegralHeight = false;
            lstBoxProviders.ItemHeight = 32;
            lstBoxProviders.Location = new Point(3, 3);
            lstBoxProviders.Name = "lstBoxProviders";
            lstBoxProviders.RightMouseButtonSelection = false;
            tableLayoutPanel1.SetRowSpan(lstBoxProviders, 4);
            lstBoxProviders.Size = new Size(367, 230);
            lstBoxProviders.TabIndex = 0;
            lstBoxProviders.DrawItem += lbxBusses_DrawItem;
            lstBoxProviders.SelectedIndexChanged += lbxBusses_SelectedIndexChanged;
            lstBoxProviders.MouseDoubleClick += lbxBusses_MouseDoubleClick;
            lstBoxProviders.MouseUp += lstBoxBusses_MouseUp;
            // 
            // timer1
            // 
            timer1.Enabled = true;
            timer1.Interval = 1000;
            timer1.Tick += timer1_Tick;
            // 
            // CANProviderView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel1);
            this.Name = "CANProviderView";
            this.Padding = new Padding(10);
            this.Size = new Size(422, 273);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
