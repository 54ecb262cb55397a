/*
 * Edits a COMPU_VTAB node: its name, description, default value and a table that maps integer keys
 * to strings. The constructor builds the controls, then Init copies the node into the text boxes
 * and into a SortedList working copy. The add, delete and list-selection handlers change that copy
 * and set m_bChanged. After each table change, UpdateListBox redraws the list and reruns
 * validation, which flags an empty table and enables OK only when no errors remain. On OK the
 * fields, and the table if it was edited, are written back before SaveNode; Copy swaps in a copy
 * of a chosen node and reloads the fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ASAP2Demo.CreateAndEdit;

internal sealed class CompuVTabEditDialog : CreateAndEditBaseDlg
{
    internal bravelia.ASAP2.A2LCOMPU_VTAB CompuVTab;
    /// <summary>
    /// Working copy of the table, ordered by key. Its positions match the list box rows because
    /// UpdateListBox adds the rows in key order.
    /// </summary>
    SortedList<long, string> m_SortedList;
    /// <summary>
    /// Set by add and delete; OK replaces the node's Verbs only when this is true.
    /// </summary>
    bool m_bChanged;
    IContainer components;
    AppBase.ExTextBox c_tbName;
    AppBase.ExTextBox c_tbDescription;
    TableLayoutPanel tableLayoutPanel;
    ListBox c_lbValues;
    AppBase.ExNumericUpDown c_nudInValue;
    Button c_btnIn;
    AppBase.ExTextBox c_tbStringIn;
    AppBase.ExTextBox c_tbDefaultValue;

    public CompuVTabEditDialog(ASAP2Demo.A2LView view, bravelia.ASAP2.A2LCOMPU_VTAB node, HashSet<string> fileNames = null) : base(view, node, fileNames)
    {
        InitializeComponent();
        contextMenu.Opening += new CancelEventHandler(CancelIfNoSelection);
        deleteMenuItem.Click += new EventHandler(CompVerbDlg_ButtonDeleteClick);
        c_tbName.Enabled = isNewNode;
        // The full long range lets any 64-bit key be typed, and c_btnIn_Click casts the decimal
        // Value back to long.
        c_nudInValue.Minimum = long.MinValue;
        c_nudInValue.Maximum = long.MaxValue;
        toolTip.SetToolTip(c_lbValues, ASAP2Demo.Properties.Resources.strTTDeleteKey);

        CompuVTab = node;
        Icon = System.Drawing.Icon.FromHandle(ASAP2Demo.Properties.Resources.Verbal.GetHicon());

        Init();
        // Runs validation once at start, so OK begins disabled when the table is empty.
        TextBox_Name_TextChanged(c_tbName);
    }

    void Init()
    {
        // Keeps TextBox_Name_TextChanged from validating while the fields are filled; each Text assignment
        // raises TextChanged.
        isModified = false;
        c_tbName.Text = CompuVTab.Name;
        c_tbDescription.Text = CompuVTab.Description;
        c_tbDefaultValue.Text = CompuVTab.DefaultValue;
        // Copying the entries keeps edits away from the node until OK assigns the list back.
        m_SortedList = new SortedList<long,string>(CompuVTab.Verbs);
        isModified = true;
        UpdateListBox();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Delete is handled here only when the list has focus and a selection; any other key goes
        // to the base handling.
        if (keyData == Keys.Delete && c_lbValues.Focused)
        {
            if (c_lbValues.SelectedItems.Count > 0)
            {
                CompVerbDlg_ButtonDeleteClick(this, EventArgs.Empty);
                return true;
            }
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    void CompVerbDlg_ButtonClicked(object sender, EventArgs e)
    {
        bool bChanged = true;
        switch ((ButtonsType)((Button)sender).Tag)
        {
            case ButtonsType.OK:
                {
                    if (!CommitChanges())
                        return;

                    bChanged = CompuVTab.Name != c_tbName.Text;
                    CompuVTab.Name = c_tbName.Text;
                    bChanged |= CompuVTab.Description != c_tbDescription.Text;
                    CompuVTab.Description = c_tbDescription.Text;
                    string strValue = c_tbDefaultValue.Text.Trim();
                    // A blank or whitespace-only default clears the node's value to null, and
                    // counts as a change only if the node had one.
                    if (!string.IsNullOrEmpty(c_tbDefaultValue.Text.Trim()))
                    {
                        if (CompuVTab.DefaultValue != strValue)
                        {
                            bChanged = true;
                            CompuVTab.DefaultValue = strValue;
                        }
                    }
                    else
                    {
                        bChanged |= !string.IsNullOrEmpty(CompuVTab.DefaultValue);
                        CompuVTab.DefaultValue = null;
                    }

                    if (m_bChanged)
                    {
                        bChanged = true;
                        CompuVTab.Verbs = m_SortedList;
                    }

                    // When saving fails, the handler stops before registering the node or marking
                    // it Changed.
                    if (!SaveNode(CompuVTab, isNewNode))
                        return;

                    // New nodes are added to the project dictionary under their name; existing
                    // nodes are only flagged Changed, and only when a value differed.
                    if (isNewNode)
                        GetProject().CompVTabDict[CompuVTab.Name] = CompuVTab;
                    else if (bChanged)
                        CompuVTab.ChangedType = bravelia.ASAP2.A2LChangedType.Changed;
                    break;
                }
            case ButtonsType.Copy:
                {
                    using (var dlg = new SelectReferenceDlg(GetProject(), bravelia.ASAP2.A2LType.COMPU_VTAB, null))
                    {
                        if (DialogResult.OK != dlg.ShowDialog(this))
                            return;
                        var sel_first = (bravelia.ASAP2.A2LCOMPU_VTAB)dlg.GetSelectedNode();
                        // The copy keeps the selected node's parent, and Init then reloads every
                        // field and m_SortedList from it.
                        CompuVTab = new bravelia.ASAP2.A2LCOMPU_VTAB(sel_first, sel_first.Parent);
                        Init();
                    }
                    break;
                }
        }
    }

    void c_tbName_TextChanged(object sender, EventArgs e)
    {
        TextBox_Name_TextChanged(c_tbName);
    }

    private protected override void TextBox_Name_TextChanged(TextBox sender)
    {
        // Skips validation while Init fills the fields, since each Text assignment raises
        // TextChanged.
        if (!isModified)
            return;

        base.TextBox_Name_TextChanged(sender);
        var btn_ok = getButton(ButtonsType.OK);

        // An empty table is an error even when the name is valid, and HasErrors then keeps OK
        // disabled.
        if (m_SortedList == null || m_SortedList.Count == 0)
            SetError(c_lbValues, ASAP2Demo.Properties.Resources.strEditTabNoData);

        btn_ok.Enabled = !HasErrors();
    }

    void c_btnIn_Click(object sender, EventArgs e)
    {
        m_bChanged = true;
        // The indexer overwrites an existing key, so adding key 3 twice keeps only the last text.
        m_SortedList[(long)c_nudInValue.Value] = c_tbStringIn.Text;
        UpdateListBox();

        TextBox_Name_TextChanged(c_tbName);
    }

    void UpdateListBox()
    {
        c_lbValues.BeginUpdate();
        c_lbValues.Items.Clear();
        foreach (var p_kvp in m_SortedList)
            c_lbValues.Items.Add(string.Format("{0}\t{1}", p_kvp.Key, p_kvp.Value));
        c_lbValues.EndUpdate();

        TextBox_Name_TextChanged(c_tbName);
    }

    void CompVerbDlg_ButtonDeleteClick(object sender, EventArgs e)
    {
        foreach (var item in c_lbValues.SelectedItems)
        {
            string[] arrTmp = item.ToString().Split('\t');
            // Splitting "5\tOn" gives "5" as the key, and a tab inside the text does not change
            // arrTmp[0].
            m_SortedList.Remove(long.Parse(arrTmp[0]));
            m_bChanged = true;
        }
        UpdateListBox();
    }

    void c_lbValues_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (c_lbValues.SelectedIndex < 0)
            return;
        // The row index also indexes the sorted list. With several rows selected, SelectedIndex
        // gives the first of them.
        c_nudInValue.Value = Convert.ToInt64(m_SortedList.Keys[c_lbValues.SelectedIndex]);
        c_tbStringIn.Text = m_SortedList.Values[c_lbValues.SelectedIndex];
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Besides layout, this wires name and string-text changes to validation, and list selection
    /// and the add button to their handlers.
    /// </summary>
    void InitializeComponent()
    {
        c_tbDescription = new AppBase.ExTextBox();
        c_tbName = new AppBase.ExTextBox();
        tableLayoutPanel = new TableLayoutPanel();
        c_tbDefaultValue = new AppBase.ExTextBox();
        c_lbValues = new ListBox();
        c_nudInValue = new AppBase.ExNumericUpDown();
        c_btnIn = new Button();
        c_tbStringIn = new AppBase.ExTextBox();
        Label labelName = new Label();
        Label labelDescription = new Label();
        Label labelInValue = new Label();
        Label labelStringIn = new Label();
        Label labelValues = new Label();
        Label labelDefaultValue = new Label();
        ((ISupportInitialize)errorProvider).BeginInit();
        tableLayoutPanel.SuspendLayout();
        ((ISupportInitialize)c_nudInValue).BeginInit();
        SuspendLayout();
        // labelName
        labelName.AutoSize = true;
        labelName.Location = new Point(13, 10);
        labelName.Name = StringTable.aho(-1570957391);
        labelName.Padding = new Padding(0, 6, 0, 0);
        labelName.Size = new Size(39, 19);
        labelName.TabIndex = 0;
        labelName.Text = StringTable.aho(-1570924492);
        // labelDescription
        labelDescription.AutoSize = true;
        labelDescription.Location = new Point(13, 38);
        labelDescription.Name = StringTable.aho(-1570957356);
        labelDescription.Padding = new Padding(0, 6, 0, 0);
        labelDescription.Size = new Size(69, 19);
        labelDescription.TabIndex = 2;
        labelDescription.Text = StringTable.aho(-1570924505);
        // labelInValue
        labelInValue.AutoSize = true;
        labelInValue.Location = new Point(13, 80);
        labelInValue.Name = StringTable.aho(-1570957322);
        labelInValue.Padding = new Padding(0, 6, 0, 0);
        labelInValue.Size = new Size(27, 19);
        labelInValue.TabIndex = 4;
        labelInValue.Text = StringTable.aho(-1570926309);
        // labelStringIn
        labelStringIn.AutoSize = true;
        labelStringIn.Location = new Point(13, 109);
        labelStringIn.Name = StringTable.aho(-1570957330);
        labelStringIn.Padding = new Padding(0, 6, 0, 0);
        labelStringIn.Size = new Size(38, 19);
        labelStringIn.TabIndex = 7;
        labelStringIn.Text = StringTable.aho(-1570926321);
        // labelValues
        labelValues.AutoSize = true;
        labelValues.Location = new Point(13, 137);
        labelValues.Name = StringTable.aho(-1570957568);
        labelValues.Padding = new Padding(0, 6, 0, 0);
        labelValues.Size = new Size(52, 19);
        labelValues.TabIndex = 9;
        labelValues.Text = StringTable.aho(-1570926180);
        // labelDefaultValue
        labelDefaultValue.AutoSize = true;
        labelDefaultValue.Location = new Point(13, 290);
        labelDefaultValue.Name = StringTable.aho(-1570936262);
        labelDefaultValue.Padding = new Padding(0, 6, 0, 0);
        labelDefaultValue.Size = new Size(79, 19);
        labelDefaultValue.TabIndex = 11;
        labelDefaultValue.Text = StringTable.aho(-1570926195);
        // c_tbDescription
        c_tbDescription.AcceptsReturn = true;
        tableLayoutPanel.SetColumnSpan(c_tbDescription, 2);
        c_tbDescription.Dock = DockStyle.Top;
        c_tbDescription.Location = new Point(98, 41);
        c_tbDescription.Multiline = true;
        c_tbDescription.Name = StringTable.aho(-1570961271);
        c_tbDescription.PromptText = StringTable.aho(-1570922727);
        c_tbDescription.Size = new Size(290, 36);
        c_tbDescription.TabIndex = 3;
        // c_tbName
        tableLayoutPanel.SetColumnSpan(c_tbName, 2);
        c_tbName.Dock = DockStyle.Top;
        c_tbName.Location = new Point(98, 13);
        c_tbName.MaxLength = 1024;
        c_tbName.Name = StringTable.aho(-1570920621);
        c_tbName.PromptText = StringTable.aho(-1570922694);
        c_tbName.Size = new Size(290, 22);
        c_tbName.TabIndex = 1;
        c_tbName.TextChanged += new EventHandler(c_tbName_TextChanged);
        // tableLayoutPanel
        tableLayoutPanel.BackColor = SystemColors.Window;
        tableLayoutPanel.ColumnCount = 3;
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel.Controls.Add(c_tbDefaultValue, 1, 5);
        tableLayoutPanel.Controls.Add(c_tbDescription, 1, 1);
        tableLayoutPanel.Controls.Add(labelDescription, 0, 1);
        tableLayoutPanel.Controls.Add(c_tbName, 1, 0);
        tableLayoutPanel.Controls.Add(labelName, 0, 0);
        tableLayoutPanel.Controls.Add(c_lbValues, 1, 4);
        tableLayoutPanel.Controls.Add(labelStringIn, 0, 3);
        tableLayoutPanel.Controls.Add(labelInValue, 0, 2);
        tableLayoutPanel.Controls.Add(c_nudInValue, 1, 2);
        tableLayoutPanel.Controls.Add(c_btnIn, 2, 2);
        tableLayoutPanel.Controls.Add(labelValues, 0, 4);
        tableLayoutPanel.Controls.Add(labelDefaultValue, 0, 5);
        tableLayoutPanel.Controls.Add(c_tbStringIn, 1, 3);
        tableLayoutPanel.Dock = DockStyle.Fill;
        tableLayoutPanel.Location = new Point(0, 0);
        tableLayoutPanel.Name = StringTable.aho(-1570952693);
        tableLayoutPanel.Padding = new Padding(10);
        tableLayoutPanel.RowCount = 6;
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tableLayoutPanel.RowStyles.Add(new RowStyle());
        tableLayoutPanel.Size = new Size(401, 328);
        tableLayoutPanel.TabIndex = 0;
        // c_tbDefaultValue
        tableLayoutPanel.SetColumnSpan(c_tbDefaultValue, 2);
        c_tbDefaultValue.Dock = DockStyle.Top;
        c_tbDefaultValue.Location = new Point(98, 293);
        c_tbDefaultValue.Name = StringTable.aho(-1570926083);
        c_tbDefaultValue.Size = new Size(290, 22);
        c_tbDefaultValue.TabIndex = 12;
        // c_lbValues
        tableLayoutPanel.SetColumnSpan(c_lbValues, 2);
        c_lbValues.ContextMenuStrip = contextMenu;
        c_lbValues.Dock = DockStyle.Fill;
        c_lbValues.Font = new Font(StringTable.aho(-1570950581), 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        c_lbValues.FormattingEnabled = true;
        c_lbValues.IntegralHeight = false;
        c_lbValues.ItemHeight = 17;
        c_lbValues.Location = new Point(98, 140);
        c_lbValues.Name = StringTable.aho(-1570926169);
        c_lbValues.SelectionMode = SelectionMode.MultiExtended;
        c_lbValues.Size = new Size(290, 147);
        c_lbValues.TabIndex = 10;
        c_lbValues.SelectedIndexChanged += new EventHandler(c_lbValues_SelectedIndexChanged);
        // c_nudInValue
        c_nudInValue.Location = new Point(98, 83);
        c_nudInValue.Name = StringTable.aho(-1570926121);
        c_nudInValue.Size = new Size(74, 22);
        c_nudInValue.TabIndex = 5;
        // c_btnIn
        c_btnIn.AutoSize = true;
        c_btnIn.Location = new Point(175, 83);
        c_btnIn.Name = StringTable.aho(-1570924408);
        c_btnIn.Size = new Size(138, 23);
        c_btnIn.TabIndex = 6;
        c_btnIn.Text = StringTable.aho(-1570926118);
        c_btnIn.UseVisualStyleBackColor = true;
        c_btnIn.Click += new EventHandler(c_btnIn_Click);
        // c_tbStringIn
        tableLayoutPanel.SetColumnSpan(c_tbStringIn, 2);
        c_tbStringIn.Dock = DockStyle.Top;
        c_tbStringIn.Location = new Point(98, 112);
        c_tbStringIn.Name = StringTable.aho(-1570957871);
        c_tbStringIn.Size = new Size(290, 22);
        c_tbStringIn.TabIndex = 8;
        c_tbStringIn.TextChanged += new EventHandler(c_tbName_TextChanged);
        // CompuVTabEditDialog
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(401, 371);
        Controls.Add(tableLayoutPanel);
        Name = StringTable.aho(-1570926287);
        ShowIcon = true;
        ButtonClicked += new EventHandler(CompVerbDlg_ButtonClicked);
        Click += new EventHandler(CompVerbDlg_ButtonDeleteClick);
        Controls.SetChildIndex(tableLayoutPanel, 0);
        ((ISupportInitialize)errorProvider).EndInit();
        tableLayoutPanel.ResumeLayout(false);
        tableLayoutPanel.PerformLayout();
        ((ISupportInitialize)c_nudInValue).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
