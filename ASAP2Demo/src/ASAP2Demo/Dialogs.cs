/*
 * Three modal dialogs for editing a DBC file. EnvironmentListForm puts the file's environment
 * objects in a sorted list and hands the single selected one to a property grid, so every edit
 * lands in the file at once. ValueEntryForm collects a long value with its text, and NameEntryForm
 * collects an identifier that must pass the file's identifier check before OK is enabled. The
 * caller shows a dialog and then reads its getters or HasChanges.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ASAP2Demo.Properties;

namespace ASAP2Demo
{
    #region EnvironmentListForm

    /// <summary>
    /// Lists the environment variables of one DBC file; new, deleted and edited entries go straight
    /// into that file, and HasChanges reports whether any happened.
    /// </summary>
    sealed class EnvironmentListForm : AppBase.DialogForm
    {
        /// <summary>
        /// The list holds the same objects as this file's Environments, so grid edits change them
        /// in place and adds or deletes update both the list and the file.
        /// </summary>
        bravelia.DBC.DBCFile m_dbc = null;
        /// <summary>
        /// Set by every add, delete or grid edit and never cleared, so adding and then deleting an
        /// entry still counts as a change.
        /// </summary>
        bool m_changed = false;
        /// <summary>
        /// Selection events are ignored while this is false.
        /// </summary>
        bool m_loaded = false;

        internal EnvironmentListForm(bravelia.DBC.DBCFile dbc)
            : base(ButtonsType.OK, false, ButtonsType.Cancel)
        {
            m_dbc = dbc;

            InitializeComponent();

            Icon = Icon.FromHandle(AppBase.Properties.Resources.OptionsHS.GetHicon());
            HeaderImage = (Image)AppBase.Properties.Resources.OptionsHS;

            New.Image = AppBase.Properties.Resources.New; 
            Delete.Image = AppBase.Properties.Resources.DeleteHS;

            // Redraw is suspended while the list fills; because the list is sorted, items appear
            // in name order whatever order Values gives.
            ListBox.BeginUpdate();

            foreach (bravelia.DBC.DBCFile.EnvironmentType eT in dbc.Environments.Values)
            {
                ListBox.Items.Add(eT);
            }
            ListBox.EndUpdate();

        }

        /// <summary>
        /// Callers read this after the dialog closes to learn whether the file was touched.
        /// </summary>
        internal bool HasChanges() { return m_changed; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The flag is set before the first item is selected, so that this selection already
            // fills the property grid.
            m_loaded = true;
            if (ListBox.Items.Count > 0)
                ListBox.SelectedIndex = 0;

            PropertyGrid.PropertySort = PropertySort.Alphabetical;
            PropertyGrid.HelpVisible = true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete is taken over only while the list has focus, so the key still edits text
            // inside the property grid; returning true keeps it from going further.
            if ((keyData == Keys.Delete) && ListBox.Focused && (ListBox.SelectedIndices.Count > 0))
            {
                Delete_Item(true);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        void Delete_Item(bool confirm)
        {
            // Both calls here pass true, so a delete always asks first; any answer but OK leaves
            // everything unchanged.
            if (confirm && (DialogResult.OK != MessageBox.Show(this,
                        Strings.QuestionDeleteEnvVar,
                        Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)))
                return;

            ListBox.BeginUpdate();

            int ind = -1;

            // Walks the selected indices from highest to lowest, so removing an item never shifts
            // the index of one still to be visited.
            for (int k = ListBox.SelectedIndices.Count - 1; k >= 0; k--)
            {
                // The first index visited is the highest selected one.
                if (ind == -1)
                    ind = ListBox.SelectedIndices[k];

                bravelia.DBC.DBCFile.EnvironmentType eT = (bravelia.DBC.DBCFile.EnvironmentType)ListBox.Items[ListBox.SelectedIndices[k]];
                // The entry is taken out of the file by its current Name, then out of the list by
                // reference.
                m_dbc.Environments.Remove(eT.Name);
                ListBox.Items.Remove(eT);
            }
            // Selection moves to one below that highest index in the shortened list; e.g. items A
            // to F with C and E deleted gives ind 3, which selects F.
            ind--;

            // Clearing first leaves at most one item selected afterwards, even though the list
            // allows multiple selection.
            ListBox.ClearSelected();
            ListBox.EndUpdate();

            // When that index falls outside the list, as after deleting only the first item, the
            // first remaining item is selected instead.
            if (ind >= 0 && ind < ListBox.Items.Count)
                ListBox.SelectedIndex = ind;
            else if (ListBox.Items.Count > 0)
                ListBox.SelectedIndex = 0;

            // The flag is set even when nothing was selected, as when the menu's Delete is clicked
            // on an empty selection: then ind ends at -2 and the first item, if any, is selected.
            m_changed = true;
        }

        void New_Click(object sender, EventArgs e)
        {
            // The editor is disposed when the block ends, whether or not the user confirmed.
            using (NameCommentDialog editor = new NameCommentDialog(m_dbc))
            {
                if (DialogResult.OK != editor.ShowDialog(this))
                    return;

                m_changed = true;

                bravelia.DBC.DBCFile.EnvironmentType eT = new bravelia.DBC.DBCFile.EnvironmentType(editor.GetName(), editor.GetComment());
                // The new entry goes into the file first, keyed by the name typed in the editor.
                m_dbc.Environments[eT.Name] = eT;

                ListBox.BeginUpdate();

                // Clearing and then selecting the new item leaves it as the only selection, and
                // that change shows it in the grid.
                ListBox.ClearSelected();
                ListBox.Items.Add(eT);
                ListBox.SelectedItem = eT;

                ListBox.EndUpdate();
            }
        }

        void Delete_Click(object sender, EventArgs e)
        {
            Delete_Item(true);
        }

        void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_loaded)
                return;

            PropertyGrid.SelectedObject = null; // lest annoying flicker appears
            // The grid shows an object only when exactly one item is selected.
            if (ListBox.SelectedItem == null || ListBox.SelectedIndices.Count > 1)
                return;

            // The grid edits the list item itself, so changes reach the file without being copied
            // back.
            PropertyGrid.SelectedObject = ListBox.SelectedItem;
        }

        void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // The list is sorted, so a renamed item has to be re-sorted to move to its new place.
            if (e.ChangedItem.PropertyDescriptor.Name == "Name")
                ListBox.reSort();
            m_changed = true;
        }

        #region Windows Form Designer controlled

        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        private AppBase.ExListBox ListBox;
        private AppBase.ExPropertyGrid PropertyGrid;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem New;
        private ToolStripMenuItem Delete;

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ListBox = new AppBase.ExListBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.New = new System.Windows.Forms.ToolStripMenuItem();
            this.Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.PropertyGrid = new AppBase.ExPropertyGrid();
            System.Windows.Forms.TableLayoutPanel MasterPanel = new System.Windows.Forms.TableLayoutPanel();
            this.contextMenuStrip1.SuspendLayout();
            MasterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListBox
            // 
            this.ListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ListBox.ContextMenuStrip = this.contextMenuStrip1;
            this.ListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListBox.FormattingEnabled = true;
            this.ListBox.IntegralHeight = false;
            this.ListBox.Location = new System.Drawing.Point(13, 13);
            this.ListBox.Name = "ListBox";
            this.ListBox.RightMouseButtonSelection = false;
            this.ListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ListBox.Size = new System.Drawing.Size(256, 240);
            this.ListBox.Sorted = true;
            this.ListBox.TabIndex = 0;
            this.ListBox.SelectedIndexChanged += new System.EventHandler(this.ListBox_SelectedIndexChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.New,
            this.Delete});
            this.contextMenuStrip1.Name = "AddDeleteMenu";
            this.contextMenuStrip1.Size = new System.Drawing.Size(135, 48);
            // 
            // New
            // 
            this.New.Name = "New";
            this.New.Size = new System.Drawing.Size(134, 22);
            this.New.Text = "New ...";
            this.New.Click += new System.EventHandler(this.New_Click);
            // 
            // Delete
            // 
            this.Delete.Name = "Delete";
            this.Delete.ShortcutKeyDisplayString = "DEL";
            this.Delete.Size = new System.Drawing.Size(134, 22);
            this.Delete.Text = "Delete ...";
            this.Delete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // PropertyGrid
            // 
            this.PropertyGrid.BackColor = System.Drawing.SystemColors.Info;
            this.PropertyGrid.CommandsBackColor = System.Drawing.SystemColors.Info;
            this.PropertyGrid.CommandsVisibleIfAvailable = false;
            this.PropertyGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.PropertyGrid.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PropertyGrid.HelpBackColor = System.Drawing.SystemColors.Info;
            this.PropertyGrid.LineColor = System.Drawing.SystemColors.Window;
            this.PropertyGrid.Location = new System.Drawing.Point(275, 13);
            this.PropertyGrid.Name = "PropertyGrid";
            this.PropertyGrid.Size = new System.Drawing.Size(257, 240);
            this.PropertyGrid.TabIndex = 1;
            this.PropertyGrid.ToolbarVisible = false;
            this.PropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
            // 
            // MasterPanel
            // 
            MasterPanel.AutoSize = true;
            MasterPanel.BackColor = System.Drawing.SystemColors.Window;
            MasterPanel.ColumnCount = 2;
            MasterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            MasterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            MasterPanel.Controls.Add(this.ListBox, 0, 0);
            MasterPanel.Controls.Add(this.PropertyGrid, 1, 0);
            MasterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            MasterPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            MasterPanel.Location = new System.Drawing.Point(0, 29);
            MasterPanel.Name = "MasterPanel";
            MasterPanel.Padding = new System.Windows.Forms.Padding(10);
            MasterPanel.RowCount = 1;
            MasterPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            MasterPanel.Size = new System.Drawing.Size(545, 266);
            MasterPanel.TabIndex = 0;
            // 
            // EnvironmentListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 338);
            this.Controls.Add(MasterPanel);
            this.DescriptionText = string.Empty;
            this.HeaderText = "Environment Variable List";
            this.Name = "EnvironmentEditor";
            this.ShowIcon = true;
            this.Text = "dbc-Editor";
            this.Controls.SetChildIndex(MasterPanel, 0);
            this.contextMenuStrip1.ResumeLayout(false);
            MasterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

    }
    #endregion // EnvironmentListForm

    #region ValueEntryForm

    /// <summary>
    /// Asks for one value-table entry, a long value with its text; callers read the result through
    /// GetValue and GetName.
    /// </summary>
    sealed class ValueEntryForm : AppBase.DialogForm
    {
        /// <summary>
        /// Fixed at construction; long.MinValue marks a new entry, so that one value cannot be
        /// opened for editing.
        /// </summary>
        readonly long ValueUnderEdit;

        /// <summary>
        /// A valueUnderEdit of long.MinValue means a new entry; any other value edits an existing
        /// one, whose value is then locked so only its text can change.
        /// </summary>
        internal ValueEntryForm(bravelia.DBC.DBCFile.ValueTable envVar, long valueUnderEdit)
        {
            ValueUnderEdit = valueUnderEdit;

            InitializeComponent();
            
            Icon = Icon.FromHandle(ASAP2Demo.Properties.Resources.CompuVTAB.GetHicon());
            // The range is widened before Value is set, because NumericUpDown rejects a value
            // outside Minimum..Maximum; this also replaces the Maximum set in the designer.
            numericUpDown1.Minimum = long.MinValue;
            numericUpDown1.Maximum = long.MaxValue;

            if (ValueUnderEdit != long.MinValue)
            {
                numericUpDown1.Value = valueUnderEdit;
                // The text shown is the one the value table already holds for that value.
                textBox2.Text = envVar.Enum[valueUnderEdit];
                numericUpDown1.Enabled = false;
                // Focus and selection mean that typing replaces the existing text at once.
                textBox2.Focus();
                textBox2.SelectAll();
            }
        }

        internal long GetValue()
        {
            // The cast cannot overflow, since the control's range is exactly that of long.
            return (long)numericUpDown1.Value;
        }

        internal string GetName()
        {
            // Returned as typed; nothing here checks for empty or duplicate text.
            return textBox2.Text;
        }

        #region Windows Designer

        private System.ComponentModel.IContainer components = null;
        private TextBox textBox2;
        private AppBase.ExNumericUpDown numericUpDown1;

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
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.numericUpDown1 = new AppBase.ExNumericUpDown();
            System.Windows.Forms.Label EnvVarValue = new System.Windows.Forms.Label();
            System.Windows.Forms.Label EnvVarText = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel MasterPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            MasterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // EnvVarValue
            // 
            EnvVarValue.AutoSize = true;
            EnvVarValue.Location = new System.Drawing.Point(13, 16);
            EnvVarValue.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            EnvVarValue.Name = "EnvVarValue";
            EnvVarValue.Size = new System.Drawing.Size(38, 13);
            EnvVarValue.TabIndex = 0;
            EnvVarValue.Text = "Value:";
            // 
            // EnvVarText
            // 
            EnvVarText.AutoSize = true;
            EnvVarText.Location = new System.Drawing.Point(13, 48);
            EnvVarText.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            EnvVarText.Name = "EnvVarText";
            EnvVarText.Size = new System.Drawing.Size(30, 13);
            EnvVarText.TabIndex = 2;
            EnvVarText.Text = "Text:";
            // 
            // textBox2
            // 
            this.textBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBox2.Location = new System.Drawing.Point(57, 45);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(202, 22);
            this.textBox2.TabIndex = 3;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Dock = System.Windows.Forms.DockStyle.Top;
            this.numericUpDown1.Location = new System.Drawing.Point(57, 13);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(202, 22);
            this.numericUpDown1.TabIndex = 1;
            // 
            // MasterPanel
            // 
            MasterPanel.AutoSize = true;
            MasterPanel.BackColor = System.Drawing.SystemColors.Window;
            MasterPanel.ColumnCount = 2;
            MasterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            MasterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            MasterPanel.Controls.Add(EnvVarValue, 0, 0);
            MasterPanel.Controls.Add(this.numericUpDown1, 1, 0);
            MasterPanel.Controls.Add(EnvVarText, 0, 1);
            MasterPanel.Controls.Add(this.textBox2, 1, 1);
            MasterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            MasterPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            MasterPanel.Location = new System.Drawing.Point(0, 0);
            MasterPanel.Name = "MasterPanel";
            MasterPanel.Padding = new System.Windows.Forms.Padding(10);
            MasterPanel.RowCount = 2;
            MasterPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            MasterPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            MasterPanel.Size = new System.Drawing.Size(272, 84);
            MasterPanel.TabIndex = 0;
            // 
            // ValueEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(272, 127);
            this.Controls.Add(MasterPanel);
            this.Name = "EnvVarValueDialog";
            this.ShowHeader = false;
            this.ShowIcon = true;
            this.Text = "dbc-Editor";
            this.Controls.SetChildIndex(MasterPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            MasterPanel.ResumeLayout(false);
            MasterPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    #endregion // ValueEntryForm

    #region NameEntryForm
    /// <summary>
    /// Asks for a new name and accepts it only while it passes the identifier check against the
    /// given file.
    /// </summary>
    sealed class NameEntryForm : AppBase.DialogForm
    {
        /// <summary>
        /// The file that the typed name is checked against.
        /// </summary>
        readonly bravelia.DBC.DBCFile Source;

        internal NameEntryForm(bravelia.DBC.DBCFile source)
        {
            Source = source;
            InitializeComponent();
            Icon = Icon.FromHandle(ASAP2Demo.Properties.Resources.CompuVTAB.GetHicon());
            // OK stays disabled until the text has passed the identifier check.
            getButton(ButtonsType.OK).Enabled = false;
        }

        internal string GetIdentifier()
        {
            // Only meaningful after OK, which can be pressed only while the last check passed.
            return textBox1.Text;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            bool isValid = false;
            // An ApplicationException from the check counts as an invalid name and keeps OK
            // disabled.
            try
            {
                // The check runs on every keystroke, so OK follows the text as it changes.
                if (bravelia.DBC.DBCFile.checkIdentifier(Source, null, textBox1.Text))
                    isValid = true;
            }
            catch (ApplicationException)
            { }

            // A false result and an exception both end here with OK disabled.
            getButton(ButtonsType.OK).Enabled = isValid;
        }

        #region Windows Designer

        private System.ComponentModel.IContainer components = null;
        private TextBox textBox1;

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
            this.textBox1 = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel masterPanel = new System.Windows.Forms.TableLayoutPanel();
            masterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(13, 16);
            label1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(39, 13);
            label1.TabIndex = 0;
            label1.Text = "Name:";
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.textBox1.Location = new System.Drawing.Point(58, 13);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(170, 22);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // masterPanel
            // 
            masterPanel.AutoSize = true;
            masterPanel.BackColor = System.Drawing.SystemColors.Window;
            masterPanel.ColumnCount = 2;
            masterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            masterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            masterPanel.Controls.Add(label1, 0, 0);
            masterPanel.Controls.Add(this.textBox1, 1, 0);
            masterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            masterPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            masterPanel.Location = new System.Drawing.Point(0, 0);
            masterPanel.Name = "masterPanel";
            masterPanel.Padding = new System.Windows.Forms.Padding(10);
            masterPanel.RowCount = 1;
            masterPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            masterPanel.Size = new System.Drawing.Size(241, 68);
            masterPanel.TabIndex = 0x101;
            // 
            // NameEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(241, 111);
            this.Controls.Add(masterPanel);
            this.Name = "NewEnvVarValueNameDialog";
            this.ShowHeader = false;
            this.ShowIcon = true;
            this.Text = "dbc-Editor";
            this.Controls.SetChildIndex(masterPanel, 0);
            masterPanel.ResumeLayout(false);
            masterPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }

    #endregion // NameEntryForm
}
