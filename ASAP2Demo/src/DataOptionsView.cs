/*
 * Presents the data-file and generic data options as an option page. The constructor copies
 * current values from two settings stores (the demo's own settings and the VaMEditor settings)
 * into check boxes, a numeric field and a combo box, and attaches tooltip texts from resources.
 * Apply writes each control back to the same setting it was read from, so the constructor and
 * apply must stay in step whenever a control is added. Reset does nothing, and the page never asks
 * for a restart.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2.Values;
using bravelia.VaMEditor;

internal sealed class DataOptionsView : UserControl, IOptionView
{
    private IContainer components;
    private CheckBox checkBoxDataFileTryLoad;
    private CheckBox checkBoxUserFormat;
    private CheckBox checkBoxAskForSave;
    private CheckBox checkBoxCreateDefaultData;
    private ToolTip toolTip1;
    private CheckBox checkBoxLettingValuesDirectly;
    private ExNumericUpDown numericBytesPerLine;
    private ComboBox comboBoxMotorolaType;
    private CheckBox checkBoxSaveAllSource;
    private TableLayoutPanel tableDataFile;
    public DataOptionsView()
    {
        // InitializeComponent must run first, because every control used below is created there.
        // The designer's default bytes-per-line value of 248 is then overwritten by the stored
        // setting.
        this.InitializeComponent();
        this.checkBoxDataFileTryLoad.Checked = ASAP2Demo.Properties.Settings.Default.DataFileTryLoad;
        this.checkBoxUserFormat.Checked = ASAP2Demo.Properties.Settings.Default.DataFileCheckEPK;
        this.checkBoxAskForSave.Checked = ASAP2Demo.Properties.Settings.Default.AskForSavingFiles;
        this.checkBoxLettingValuesDirectly.Checked = bravelia.VaMEditor.Properties.Settings.Default.WriteValuesDirectToRAMPage;
        this.checkBoxCreateDefaultData.Checked = ASAP2Demo.Properties.Settings.Default.DataCreateDefaultData;
        this.numericBytesPerLine.Value = ASAP2Demo.Properties.Settings.Default.DataFileBytesPerLine;
        this.checkBoxSaveAllSource.Checked = ASAP2Demo.Properties.Settings.Default.DataFileSaveAll;
        // The combo box holds the descriptive texts of MotorolaFileType, not the enum values. The
        // items have to be added before SelectedItem is set, or the selection would find no
        // matching entry.
        this.comboBoxMotorolaType.Items.AddRange(EnumDescConverter.GetDescriptions<MotorolaFileType>());
        this.comboBoxMotorolaType.SelectedItem = EnumDescConverter.GetDescription<MotorolaFileType>(ASAP2Demo.Properties.Settings.Default.MotorolaFileFormat);
        this.toolTip1.SetToolTip(this.checkBoxDataFileTryLoad, ASAP2Demo.Properties.Resources.strTTDataFileTryLoad);
        this.toolTip1.SetToolTip(this.checkBoxUserFormat, ASAP2Demo.Properties.Resources.strTTDataFileCheckEPK);
        this.toolTip1.SetToolTip(this.checkBoxLettingValuesDirectly, ASAP2Demo.Properties.Resources.strTTWriteValuesDirectToRAMPage);
        this.toolTip1.SetToolTip(this.checkBoxCreateDefaultData, string.Format(ASAP2Demo.Properties.Resources.strTTDataCreateDefaultData, Application.ProductName));
        this.toolTip1.SetToolTip(this.checkBoxSaveAllSource, ASAP2Demo.Properties.Resources.strTTDataFileSaveAll);
        this.toolTip1.SetToolTip(this.numericBytesPerLine, ASAP2Demo.Properties.Resources.strTTDataBytesPerLine);
        this.toolTip1.SetToolTip(this.comboBoxMotorolaType, ASAP2Demo.Properties.Resources.strTTMotorolaFileType);
    }
    bool IOptionView.RequiresRestart { get { return false; } }
    void IOptionView.apply()
    {
        // Apply only assigns properties of the Settings.Default objects; nothing here calls Save.
        ASAP2Demo.Properties.Settings.Default.DataFileTryLoad = this.checkBoxDataFileTryLoad.Checked;
        ASAP2Demo.Properties.Settings.Default.DataFileCheckEPK = this.checkBoxUserFormat.Checked;
        ASAP2Demo.Properties.Settings.Default.AskForSavingFiles = this.checkBoxAskForSave.Checked;
        bravelia.VaMEditor.Properties.Settings.Default.WriteValuesDirectToRAMPage = this.checkBoxLettingValuesDirectly.Checked;
        ASAP2Demo.Properties.Settings.Default.DataCreateDefaultData = this.checkBoxCreateDefaultData.Checked;
        // The control holds a decimal, which is truncated to int for the setting; the designer
        // gives it a maximum of 248 and a step of 8.
        ASAP2Demo.Properties.Settings.Default.DataFileBytesPerLine = (int)this.numericBytesPerLine.Value;
        ASAP2Demo.Properties.Settings.Default.DataFileSaveAll = this.checkBoxSaveAllSource.Checked;
        // Reverses the constructor's mapping: the selected description text is turned back into
        // its MotorolaFileType value.
        ASAP2Demo.Properties.Settings.Default.MotorolaFileFormat = EnumDescConverter.GetValue<MotorolaFileType>((string)this.comboBoxMotorolaType.SelectedItem);
    }

    void IOptionView.reset()
    {
    }

    protected override void Dispose(bool disposing)
    {
        // components owns toolTip1, which was created with it as container, so disposing it also
        // releases the tooltip.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.checkBoxUserFormat = new System.Windows.Forms.CheckBox();
        this.checkBoxDataFileTryLoad = new System.Windows.Forms.CheckBox();
        this.checkBoxAskForSave = new System.Windows.Forms.CheckBox();
        this.checkBoxLettingValuesDirectly = new System.Windows.Forms.CheckBox();
        this.checkBoxCreateDefaultData = new System.Windows.Forms.CheckBox();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.comboBoxMotorolaType = new System.Windows.Forms.ComboBox();
        this.checkBoxSaveAllSource = new System.Windows.Forms.CheckBox();
        this.numericBytesPerLine = new AppBase.ExNumericUpDown();
        this.tableDataFile = new System.Windows.Forms.TableLayoutPanel();
        System.Windows.Forms.GroupBox groupBoxDataGen = new System.Windows.Forms.GroupBox();
        System.Windows.Forms.TableLayoutPanel tableDataGen = new System.Windows.Forms.TableLayoutPanel();
        System.Windows.Forms.Label labelMotorolaType = new System.Windows.Forms.Label();
        System.Windows.Forms.Label labelBytesPerLine = new System.Windows.Forms.Label();
        System.Windows.Forms.GroupBox groupBoxDataFile = new System.Windows.Forms.GroupBox();
        groupBoxDataGen.SuspendLayout();
        tableDataGen.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericBytesPerLine)).BeginInit();
        groupBoxDataFile.SuspendLayout();
        this.tableDataFile.SuspendLayout();
        this.SuspendLayout();
        // 
        // groupBoxDataGen
        // 
        groupBoxDataGen.AutoSize = true;
        groupBoxDataGen.Controls.Add(tableDataGen);
        groupBoxDataGen.Dock = System.Windows.Forms.DockStyle.Top;
        groupBoxDataGen.Location = new System.Drawing.Point(0, 146);
        groupBoxDataGen.Name = "groupBoxDataGen";
        groupBoxDataGen.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
        groupBoxDataGen.Size = new System.Drawing.Size(386, 103);
        groupBoxDataGen.TabIndex = 1;
        groupBoxDataGen.TabStop = false;
        groupBoxDataGen.Text = "Generic data";
        // 
        // tableDataGen
        // 
        tableDataGen.AutoSize = true;
        tableDataGen.ColumnCount = 2;
        tableDataGen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableDataGen.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tableDataGen.Controls.Add(labelMotorolaType, 0, 2);
        tableDataGen.Controls.Add(this.comboBoxMotorolaType, 1, 2);
        tableDataGen.Controls.Add(this.checkBoxSaveAllSource, 1, 0);
        tableDataGen.Controls.Add(labelBytesPerLine, 0, 1);
        tableDataGen.Controls.Add(this.numericBytesPerLine, 1, 1);
        tableDataGen.Dock = System.Windows.Forms.DockStyle.Fill;
        tableDataGen.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        tableDataGen.Location = new System.Drawing.Point(10, 18);
        tableDataGen.Name = "tableDataGen";
        tableDataGen.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
        tableDataGen.RowCount = 3;
        tableDataGen.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableDataGen.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableDataGen.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tableDataGen.Size = new System.Drawing.Size(366, 82);
        tableDataGen.TabIndex = 8;
        // 
        // labelMotorolaType
        // 
        labelMotorolaType.AutoSize = true;
        labelMotorolaType.Location = new System.Drawing.Point(3, 51);
        labelMotorolaType.Name = "labelMotorolaType";
        labelMotorolaType.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        labelMotorolaType.Size = new System.Drawing.Size(102, 18);
        labelMotorolaType.TabIndex = 3;
        labelMotorolaType.Text = "Motorola file type";
        // 
        // comboBoxMotorolaType
        // 
        this.comboBoxMotorolaType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxMotorolaType.FormattingEnabled = true;
        this.comboBoxMotorolaType.Location = new System.Drawing.Point(115, 54);
        this.comboBoxMotorolaType.Name = "comboBoxMotorolaType";
        this.comboBoxMotorolaType.Size = new System.Drawing.Size(240, 21);
        this.comboBoxMotorolaType.TabIndex = 4;
        // 
        // checkBoxSaveAllSource
        // 
        this.checkBoxSaveAllSource.AutoSize = true;
        this.checkBoxSaveAllSource.Location = new System.Drawing.Point(115, 3);
        this.checkBoxSaveAllSource.Name = "checkBoxSaveAllSource";
        this.checkBoxSaveAllSource.Size = new System.Drawing.Size(159, 17);
        this.checkBoxSaveAllSource.TabIndex = 0;
        this.checkBoxSaveAllSource.Text = "Save all sources, not used";
        this.checkBoxSaveAllSource.UseVisualStyleBackColor = true;
        // 
        // labelBytesPerLine
        // 
        labelBytesPerLine.AutoSize = true;
        labelBytesPerLine.Location = new System.Drawing.Point(3, 23);
        labelBytesPerLine.Name = "labelBytesPerLine";
        labelBytesPerLine.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
        labelBytesPerLine.Size = new System.Drawing.Size(106, 18);
        labelBytesPerLine.TabIndex = 1;
        labelBytesPerLine.Text = "Bytes per line";
        // 
        // numericBytesPerLine
        // 
        this.numericBytesPerLine.Increment = new decimal(new int[] { 8, 0, 0, 0 });
        this.numericBytesPerLine.Location = new System.Drawing.Point(115, 26);
        this.numericBytesPerLine.Maximum = new decimal(new int[] { 248, 0, 0, 0 });
        this.numericBytesPerLine.Name = "numericBytesPerLine";
        this.numericBytesPerLine.Size = new System.Drawing.Size(67, 22);
        this.numericBytesPerLine.TabIndex = 2;
        this.numericBytesPerLine.Value = new decimal(new int[] { 248, 0, 0, 0 });
        // 
        // groupBoxDataFile
        // 
        groupBoxDataFile.AutoSize = true;
        groupBoxDataFile.Controls.Add(this.tableDataFile);
        groupBoxDataFile.Dock = System.Windows.Forms.DockStyle.Top;
        groupBoxDataFile.Location = new System.Drawing.Point(0, 0);
        groupBoxDataFile.Name = "groupBoxDataFile";
        groupBoxDataFile.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
        groupBoxDataFile.Size = new System.Drawing.Size(386, 146);
        groupBoxDataFile.TabIndex = 0;
        groupBoxDataFile.TabStop = false;
        groupBoxDataFile.Text = "Data files";
        // 
        // tableDataFile
        // 
        this.tableDataFile.AutoSize = true;
        this.tableDataFile.ColumnCount = 1;
        this.tableDataFile.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableDataFile.Controls.Add(this.checkBoxCreateDefaultData, 0, 6);
        this.tableDataFile.Controls.Add(this.checkBoxDataFileTryLoad, 0, 1);
        this.tableDataFile.Controls.Add(this.checkBoxLettingValuesDirectly, 0, 4);
        this.tableDataFile.Controls.Add(this.checkBoxUserFormat, 0, 3);
        this.tableDataFile.Controls.Add(this.checkBoxAskForSave, 0, 2);
        this.tableDataFile.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableDataFile.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
        this.tableDataFile.Location = new System.Drawing.Point(10, 18);
        this.tableDataFile.Name = "tableDataFile";
        this.tableDataFile.RowCount = 7;
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableDataFile.Size = new System.Drawing.Size(366, 125);
        this.tableDataFile.TabIndex = 8;
        // 
        // checkBoxCreateDefaultData
        // 
        this.checkBoxCreateDefaultData.AutoSize = true;
        this.checkBoxCreateDefaultData.Location = new System.Drawing.Point(3, 95);
        this.checkBoxCreateDefaultData.Name = "checkBoxCreateDefaultData";
        this.checkBoxCreateDefaultData.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
        this.checkBoxCreateDefaultData.Size = new System.Drawing.Size(183, 27);
        this.checkBoxCreateDefaultData.TabIndex = 5;
        this.checkBoxCreateDefaultData.Text = "Create default data if load failed";
        this.checkBoxCreateDefaultData.UseVisualStyleBackColor = true;
        // 
        // checkBoxDataFileTryLoad
        // 
        this.checkBoxDataFileTryLoad.AutoSize = true;
        this.checkBoxDataFileTryLoad.Location = new System.Drawing.Point(3, 3);
        this.checkBoxDataFileTryLoad.Name = "checkBoxDataFileTryLoad";
        this.checkBoxDataFileTryLoad.Size = new System.Drawing.Size(187, 17);
        this.checkBoxDataFileTryLoad.TabIndex = 0;
        this.checkBoxDataFileTryLoad.Text = "Try to load data file if A2L defined";
        this.checkBoxDataFileTryLoad.UseVisualStyleBackColor = true;
        //
        // checkBoxLettingValuesDirectly
        this.checkBoxLettingValuesDirectly.AutoSize = true;
        this.checkBoxLettingValuesDirectly.Location = new System.Drawing.Point(3, 72);
        this.checkBoxLettingValuesDirectly.Name = "checkBoxLettingValuesDirectly";
        this.checkBoxLettingValuesDirectly.Size = new System.Drawing.Size(170, 17);
        this.checkBoxLettingValuesDirectly.TabIndex = 3;
        this.checkBoxLettingValuesDirectly.Text = "Directly writing of Values";
        this.checkBoxLettingValuesDirectly.UseVisualStyleBackColor = true;
        // 
        // checkBoxUserFormat
        // 
        this.checkBoxUserFormat.AutoSize = true;
        this.checkBoxUserFormat.Location = new System.Drawing.Point(3, 49);
        this.checkBoxUserFormat.Name = "checkBoxUserFormat";
        this.checkBoxUserFormat.Size = new System.Drawing.Size(188, 17);
        this.checkBoxUserFormat.TabIndex = 2;
        this.checkBoxUserFormat.Text = "Check EPK for loading data file";
        this.checkBoxUserFormat.UseVisualStyleBackColor = true;
        //
        // checkBoxAskForSave
        // 
        this.checkBoxAskForSave.AutoSize = true;
        this.checkBoxAskForSave.Location = new System.Drawing.Point(3, 26);
        this.checkBoxAskForSave.Name = "checkBoxAskForSave";
        this.checkBoxAskForSave.Size = new System.Drawing.Size(185, 17);
        this.checkBoxAskForSave.TabIndex = 1;
        this.checkBoxAskForSave.Text = "Ask for unsaved files at closing";
        this.checkBoxAskForSave.UseVisualStyleBackColor = true;
        // 
        // DataOptionsView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.Controls.Add(groupBoxDataGen);
        this.Controls.Add(groupBoxDataFile);
        this.Name = "DataOptionsView";
        this.Size = new System.Drawing.Size(386, 337);
        groupBoxDataGen.ResumeLayout(false);
        groupBoxDataGen.PerformLayout();
        tableDataGen.ResumeLayout(false);
        tableDataGen.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericBytesPerLine)).EndInit();
        groupBoxDataFile.ResumeLayout(false);
        groupBoxDataFile.PerformLayout();
        this.tableDataFile.ResumeLayout(false);
        this.tableDataFile.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
}
