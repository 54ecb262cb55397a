/*
 * Options page for the ELF settings: DWARF use, ignoring size changes and deleting nodes during
 * sync, and a sync multiplier chosen from 1, 2 or 4. The constructor loads each value from
 * Settings.Default into its control. The explicit IOptionView.apply stores the values back. The
 * multiplier travels as a string in the combo box and is parsed back to an int on apply.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using bravelia.ASAP2;

using ASAP2Demo.Properties;

using AppBase;

sealed class ElfOptionView : UserControl, IOptionView
{
    #region Fields

    IContainer components;
    ToolTip toolTip;
    CheckBox optDwarfUse;
    CheckBox optSyncIgnText;
    CheckBox optSyncDelText;
    ComboBox cboSyncMul;

    #endregion

    #region Construction

    /// <summary>
    /// Creates a new instance of the <see cref="ElfOptionView"/> form.
    /// </summary>
    public ElfOptionView()
    {
        InitializeComponent();
        
        optDwarfUse.Checked = Settings.Default.ELFDWARFUse;
        optSyncIgnText.Checked = Settings.Default.ELFSyncIgnoreSizeChanges;
        optSyncDelText.Checked = Settings.Default.ELFSyncDeleteNodes;

        // The items are strings, so the stored int is matched through ToString. A stored number
        // other than 1, 2 or 4 leaves nothing selected.
        cboSyncMul.Items.AddRange(new object[] { "1", "2", "4" });
        cboSyncMul.SelectedItem = Settings.Default.ELFSyncMultiply.ToString();            

        toolTip.SetToolTip(optDwarfUse, Resources.strTTELFDWARFUse);
        toolTip.SetToolTip(optSyncIgnText, Resources.strTTELFSyncIgnoreSC);
        toolTip.SetToolTip(cboSyncMul, Resources.strTTELFSyncMul);
    }
    #endregion

    #region Properties

    #region Implementation of IOptionView

    bool IOptionView.RequiresRestart
    {
        get { return false; }
    }

    void IOptionView.apply()
    {
        Settings.Default.ELFDWARFUse = optDwarfUse.Checked;
        Settings.Default.ELFSyncIgnoreSizeChanges = optSyncIgnText.Checked;
        Settings.Default.ELFSyncDeleteNodes = optSyncDelText.Checked;
        // SelectedItem must be set here, because int.Parse throws ArgumentNullException on null.
        // The DropDownList style keeps the text limited to the three listed numbers.
        Settings.Default.ELFSyncMultiply = int.Parse((string)cboSyncMul.SelectedItem);
    }

    void IOptionView.reset()
    {

    }

    #endregion

    #endregion

    #region Methods

    #region Overridden

    protected override void Dispose(bool disposing)
    {
        // Disposing components also disposes the ToolTip it owns.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #endregion

    #region Designer

    void InitializeComponent()
    {
        components = new Container();
        optDwarfUse = new CheckBox();
        optSyncIgnText = new CheckBox();
        optSyncDelText = new CheckBox();
        cboSyncMul = new ComboBox();
        toolTip = new ToolTip(components);
        GroupBox grpDwarf = new GroupBox();
        TableLayoutPanel tableDwarf = new TableLayoutPanel();
        GroupBox grpSync = new GroupBox();
        TableLayoutPanel tableSync = new TableLayoutPanel();
        Label lblSyncMul = new Label();
        grpDwarf.SuspendLayout();
        tableDwarf.SuspendLayout();
        grpSync.SuspendLayout();
        tableSync.SuspendLayout();
        SuspendLayout();
        // grpDwarf
        grpDwarf.AutoSize = true;
        grpDwarf.Controls.Add(tableDwarf);
        grpDwarf.Dock = DockStyle.Top;
        grpDwarf.Location = new Point(0, 0);
        grpDwarf.Name = StringTable.aho(-1570939962);
        grpDwarf.Padding = new Padding(10, 3, 10, 3);
        grpDwarf.Size = new Size(334, 40);
        grpDwarf.TabIndex = 0;
        grpDwarf.TabStop = false;
        grpDwarf.Text = StringTable.aho(-1570916148);
        // tableDwarf
        tableDwarf.AutoSize = true;
        tableDwarf.ColumnCount = 1;
        tableDwarf.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableDwarf.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
        tableDwarf.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
        tableDwarf.Controls.Add(optDwarfUse, 0, 0);
        tableDwarf.Dock = DockStyle.Fill;
        tableDwarf.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableDwarf.Location = new Point(10, 16);
        tableDwarf.Name = StringTable.aho(-1570961497);
        tableDwarf.RowCount = 1;
        tableDwarf.RowStyles.Add(new RowStyle());
        tableDwarf.RowStyles.Add(new RowStyle(SizeType.Absolute, 23f));
        tableDwarf.Size = new Size(314, 21);
        tableDwarf.TabIndex = 2;
        // optDwarfUse
        optDwarfUse.AutoSize = true;
        optDwarfUse.Location = new Point(4, 2);
        optDwarfUse.Margin = new Padding(4, 2, 2, 2);
        optDwarfUse.Name = StringTable.aho(-1570916104);
        optDwarfUse.Size = new Size(175, 17);
        optDwarfUse.TabIndex = 0;
        optDwarfUse.Text = StringTable.aho(-1570916329);
        optDwarfUse.UseVisualStyleBackColor = true;
        // grpSync
        grpSync.AutoSize = true;
        grpSync.Controls.Add(tableSync);
        grpSync.Dock = DockStyle.Top;
        grpSync.Location = new Point(0, 40);
        grpSync.Name = StringTable.aho(-1570916299);
        grpSync.Padding = new Padding(10, 3, 10, 3);
        grpSync.Size = new Size(334, 86);
        grpSync.TabIndex = 1;
        grpSync.TabStop = false;
        grpSync.Text = StringTable.aho(-1570916307);
        // tableSync
        tableSync.AutoSize = true;
        tableSync.ColumnCount = 2;
        tableSync.ColumnStyles.Add(new ColumnStyle());
        tableSync.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        tableSync.Controls.Add(optSyncDelText, 0, 1);
        tableSync.Controls.Add(optSyncIgnText, 0, 0);
        tableSync.Controls.Add(lblSyncMul, 0, 2);
        tableSync.Controls.Add(cboSyncMul, 1, 2);
        tableSync.Dock = DockStyle.Fill;
        tableSync.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
        tableSync.Location = new Point(10, 16);
        tableSync.Margin = new Padding(2, 2, 2, 2);
        tableSync.Name = StringTable.aho(-1570916285);
        tableSync.RowCount = 3;
        tableSync.RowStyles.Add(new RowStyle());
        tableSync.RowStyles.Add(new RowStyle());
        tableSync.RowStyles.Add(new RowStyle());
        tableSync.Size = new Size(314, 67);
        tableSync.TabIndex = 3;
        // optSyncIgnText
        optSyncIgnText.AutoSize = true;
        tableSync.SetColumnSpan(optSyncIgnText, 2);
        optSyncIgnText.Location = new Point(4, 2);
        optSyncIgnText.Margin = new Padding(4, 2, 2, 2);
        optSyncIgnText.Name = StringTable.aho(-1570916235);
        optSyncIgnText.Size = new Size(121, 17);
        optSyncIgnText.TabIndex = 0;
        optSyncIgnText.Text = StringTable.aho(-1570914409);
        optSyncIgnText.UseVisualStyleBackColor = true;
        // optSyncDelText
        optSyncDelText.AutoSize = true;
        tableSync.SetColumnSpan(optSyncDelText, 2);
        optSyncDelText.Location = new Point(4, 23);
        optSyncDelText.Margin = new Padding(4, 2, 2, 2);
        optSyncDelText.Name = StringTable.aho(-1570914419);
        optSyncDelText.Size = new Size(308, 17);
        optSyncDelText.TabIndex = 1;
        optSyncDelText.Text = StringTable.aho(-1570914395);
        optSyncDelText.UseVisualStyleBackColor = true;
        // lblSyncMul
        lblSyncMul.AutoSize = true;
        lblSyncMul.Location = new Point(2, 46);
        lblSyncMul.Margin = new Padding(2, 4, 2, 0);
        lblSyncMul.Name = StringTable.aho(-1570957391);
        lblSyncMul.Size = new Size(91, 13);
        lblSyncMul.TabIndex = 2;
        lblSyncMul.Text = StringTable.aho(-1570914311);
        // cboSyncMul
        cboSyncMul.DropDownStyle = ComboBoxStyle.DropDownList;
        cboSyncMul.FormattingEnabled = true;
        cboSyncMul.Location = new Point(97, 44);
        cboSyncMul.Margin = new Padding(2, 2, 2, 2);
        cboSyncMul.Name = StringTable.aho(-1570914529);
        cboSyncMul.Size = new Size(76, 21);
        cboSyncMul.TabIndex = 3;
        // ElfOptionView
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        Controls.Add(grpSync);
        Controls.Add(grpDwarf);
        Name = StringTable.aho(-1570914547);
        Size = new Size(334, 126);
        grpDwarf.ResumeLayout(false);
        grpDwarf.PerformLayout();
        tableDwarf.ResumeLayout(false);
        tableDwarf.PerformLayout();
        grpSync.ResumeLayout(false);
        grpSync.PerformLayout();
        tableSync.ResumeLayout(false);
        tableSync.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    #endregion
}
