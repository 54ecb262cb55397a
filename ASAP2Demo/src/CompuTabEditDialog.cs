/*
 * Runs a modal editor for one compu tab: its name, description, optional numeric default value and
 * a sorted table that maps float inputs to double outputs. The fields are loaded into the text
 * boxes and into a private working copy of the table. The add, delete, Delete-key and
 * list-selection handlers change only that copy. Each change re-runs validation, which enables OK
 * only when there are no errors. When OK is clicked, the edits are written back to the compu tab,
 * and only then is the node saved and either registered as new or flagged as changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using AppBase;
using bravelia.ASAP2;
using ASAP2Demo;
using ASAP2Demo.CreateAndEdit;
using Properties = ASAP2Demo.Properties;

internal sealed class CompuTabEditDialog : CreateAndEditBaseDlg
{
  #region Fields
  internal A2LCOMPU_TAB CompuTab;
  #endregion

  #region Fields (private)
  /// <summary>
  /// Working copy of the table, sorted by input key. The list box is rebuilt from this list in
  /// enumeration order, so list row i and list index i always refer to the same pair.
  /// </summary>
  private SortedList<float, double> tabValues;
  /// <summary>
  /// Set by the add and delete handlers. OK replaces CompuTab.Values with the working copy only
  /// when this is true.
  /// </summary>
  private bool changed;
  #endregion

  public CompuTabEditDialog( A2LView doc, A2LCOMPU_TAB item, HashSet<string> names = null )
    : base( doc, item, names )
  {
    InitializeComponent ();
    contextMenu.Opening += CancelIfNoSelection;
    deleteMenuItem.Click += btnDelEntry_Click;
    // The name can be edited only while creating a node. An existing node keeps its name.
    TBName.Enabled = isNewNode;
    base.toolTip.SetToolTip( lbTabValues, Properties.Resources.strTTDeleteKey );

    this.CompuTab = item;
    this.Icon = Icon.FromHandle( Properties.Resources.CompuVTAB.GetHicon () );

    // Initialize TextBoxes with Properties.
    setProperties ();
    // Add stays disabled until both the input and output boxes hold parseable numbers (see
    // tb_AddValue_KeyUp).
    btnAdd.Enabled = false;
    // Runs validation once so the OK button starts in the correct enabled state.
    TextBox_Name_TextChanged( TBName );
  }

  #region Methods (private)
  // Initialize TextBoxes with Properties.
  private void setProperties ()
  {
    // Filling the text boxes fires their TextChanged handlers. Clearing the flag first makes
    // TextBox_Name_TextChanged return early, so validation does not run on half-loaded fields.
    isModified = false;
    TBName.Text = CompuTab.Name;
    TBDesc.Text = CompuTab.Description;
    // NaN means there is no default value, so it is shown as an empty box. Other values are
    // formatted with the invariant culture using the format string that StringTable returns.
    TBDefVal.Text = !double.IsNaN ( CompuTab.DefaultValueNumeric )
      ? CompuTab.DefaultValueNumeric.ToString ( StringTable.aho ( -1570924526 ), CultureInfo.InvariantCulture )
      : string.Empty;
    // Copies the source values into a new sorted list. Adds and removes act on this copy until OK
    // is clicked.
    tabValues = new SortedList<float, double> ( CompuTab.Values );
    isModified = true;
    // Rebuilding the list also re-runs validation, now that the flag is set again.
    setupLBTabValues ();
  }

  // This member overrides Control's ProcessCmdKey.
  // Parameters
  //    msg - Windows Message to process.
  //    keyData - One of the Keys values that represents the key to process.
  // Return Value
  //    true if the keystroke was processed and consumed by the control; otherwise, false to allow further processing.
  protected override bool ProcessCmdKey ( ref Message msg, Keys keyData )
  {
    // Delete removes the selected table rows only when the list box has focus and has a selection.
    // Returning true consumes the key. Any other key goes to the base handling.
    if ( keyData == Keys.Delete && lbTabValues.Focused && lbTabValues.SelectedItems.Count > 0 )
    {
      btnDelEntry_Click ( lbTabValues, EventArgs.Empty );
      return true;
    }
    return base.ProcessCmdKey ( ref msg, keyData );
  }
  //
  // button clicked.
  //
  // Parameters:
  //   sender: object that rases the event.
  //   e: argument with none specific information.
  //
  private void btn_OK_Cancel_Click ( object sender, EventArgs e )
  {
    bool modified = false;
    // Each dialog button stores its ButtonsType in Tag. All of them are routed here through the
    // ButtonClicked event.
    ButtonsType bt = (ButtonsType) ( (Button) sender ).Tag;
    switch ( bt )
    {
      case ButtonsType.Cancel:
        break;
      case ButtonsType.OK:
        // If CommitChanges fails, the handler stops before anything is written to the compu tab.
        if ( !CommitChanges () )
          return;
        // The modified flag collects every real difference so that an unchanged OK does not mark
        // the node as changed.
        modified = ( CompuTab.Name != TBName.Text );
        CompuTab.Name = TBName.Text;
        // Check description.
        modified |= ( CompuTab.Description != TBDesc.Text );
        CompuTab.Description = TBDesc.Text;

        // Check default value.
        if ( !string.IsNullOrEmpty ( TBDefVal.Text.Trim () ) )
        {
          double val;
          // Text that does not parse leaves the stored default unchanged. A parsed value is
          // written only when it differs, for example 1.5 replacing 2.0.
          if ( TBDefVal.parseToNumeric ( out val ) && CompuTab.DefaultValueNumeric != val )
          {
            modified = true;
            CompuTab.DefaultValueNumeric = val;
          }
        }
        else
        {
          // An empty box clears the default to NaN. This counts as a modification only if a
          // default was set before.
          modified |= !double.IsNaN ( CompuTab.DefaultValueNumeric );
          CompuTab.DefaultValueNumeric = double.NaN;
        }
        // Check values (if they have changed)
        if ( changed )
        {
          modified = true;
          CompuTab.Values = tabValues;
        }
        // If the save fails, the handler returns before a new node is registered or an existing
        // one is flagged.
        if ( !SaveNode ( CompuTab, isNewNode ) )
          return;

        // A new node is stored in the project's CompTabDict under its name. The indexer replaces
        // any entry that has the same key.
        if ( isNewNode )
          GetProject ().CompTabDict[CompuTab.Name] = CompuTab;
        else if ( modified )
        {
          CompuTab.ChangedType = A2LChangedType.Changed;
        }
        break;

      case ButtonsType.Copy:
        // Copy asks for an existing COMPU_TAB and builds a new node from it and its parent. The
        // fields are then reloaded, and the node is saved only if OK is clicked later.
        using ( var dlg = new SelectReferenceDlg ( GetProject (), A2LType.COMPU_TAB, null ) )
        {
          if ( DialogResult.OK != dlg.ShowDialog ( this ) )
            return;
          var tabref = (A2LCOMPU_TAB) dlg.GetSelectedNode ();
          CompuTab = new A2LCOMPU_TAB ( tabref, tabref.Parent );
          setProperties ();
        }
        break;
    } // switch (...)
  } // private void btn_OK_Cancel_Click (...)

  // Event that raises when any entry changes.
  private new void checkData ( object sender, EventArgs e )
  {
    // Hides the base checkData and sends both name and default-value edits through the same
    // validation, always passing TBName.
    TextBox_Name_TextChanged ( TBName );
  }

  private protected override void TextBox_Name_TextChanged ( TextBox sender )
  {
    // Skipped while setProperties is loading fields.
    if ( !isModified )
      return;
    // The base class validates the name first. This override then adds its own errors.
    base.TextBox_Name_TextChanged ( sender );

    var btn = getButton ( ButtonsType.OK );

    // Numeric value
    if ( !string.IsNullOrEmpty ( TBDefVal.Text.Trim () ) )
    {
      double value;
      // A non-empty default that does not parse is an error. An empty default is allowed.
      if ( !TBDefVal.parseToNumeric ( out value ) )
        SetError ( TBDefVal, Properties.Resources.strEditValueNotNumeric );
    }
    // A table with no entries is an error, so OK stays disabled until at least one pair exists.
    if ( tabValues == null || tabValues.Count == 0 )
      SetError ( lbTabValues, Properties.Resources.strEditTabNoData );

    btn.Enabled = !HasErrors ();
  } // private void check Data (...)

  private void btnAddEntry_Click ( object sender, EventArgs e )
  {
    changed = true;
    double outValue, inValue;
    // The parse results are ignored here because the Add button is enabled only after both values
    // have parsed.
    tbOutput.parseToNumeric ( out outValue );
    tbInput.parseToNumeric ( out inValue );
    // The input is narrowed to float to form the key. The indexer replaces an existing key, so
    // adding input 2 with output 5 when 2 already maps to 3 changes the value to 5. Inputs that
    // round to the same float share one entry.
    tabValues [Convert.ToSingle ( inValue )] = outValue;
    setupLBTabValues ();
    TextBox_Name_TextChanged ( TBName );
  }

  private void setupLBTabValues ()
  {
    lbTabValues.BeginUpdate ();
    lbTabValues.Items.Clear ();
    foreach ( var value in tabValues )
      lbTabValues.Items.Add ( string.Format ( "{0}\t{1}", value.Key, value.Value ) );
    lbTabValues.EndUpdate ();
    // Every rebuild re-validates, which keeps the empty-table error and the OK state up to date.
    TextBox_Name_TextChanged ( TBName );
  }

  private void btnDelEntry_Click ( object sender, EventArgs e )
  {
    // The loop removes keys from tabValues, not from the list box, so enumerating SelectedItems
    // stays valid. The list box is rebuilt once afterwards.
    foreach ( var item in lbTabValues.SelectedItems )
    {
      string[] str = item.ToString ().Split ( new string[] { "\t" }, StringSplitOptions.None );
      // The key text before the tab is parsed back to a float with the current culture, the same
      // culture used in setupLBTabValues.
      tabValues.Remove ( float.Parse ( str [0] ) );
      changed = true;
    }
    setupLBTabValues ();
  }

  private void lbTabValues_SelectedIndexChanged ( object sender, EventArgs e )
  {
    // Ignores the "no selection" index (-1) and any index outside the working list.
    if ( lbTabValues.SelectedIndex < 0 || lbTabValues.SelectedIndex >= tabValues.Count )
      return;
    // Because the list order equals the SortedList order, the selected row index can address Keys
    // and Values directly. Putting the pair into the input boxes lets the user edit it and re-add
    // it over the same key.
    tbInput.Text = tabValues.Keys [lbTabValues.SelectedIndex].ToString ( CultureInfo.InvariantCulture );
    tbOutput.Text = tabValues.Values [lbTabValues.SelectedIndex].ToString ( CultureInfo.InvariantCulture );
  }

  private void tb_AddValue_KeyUp ( object sender, EventArgs e )
  {
    double value;
    // Wired to TextChanged on both value boxes. Add is enabled only when both boxes are non-blank
    // and parse as numbers.
    btnAdd.Enabled = !string.IsNullOrEmpty ( tbInput.Text.Trim ()) && tbInput.parseToNumeric ( out value )
      && !string.IsNullOrEmpty ( tbOutput.Text.Trim () ) && tbOutput.parseToNumeric ( out value );
  }
  #endregion

  #region Methods (protected)

  protected override void Dispose ( bool disposing )
  {
    // Disposes the designer container only on an explicit dispose, then lets the base class
    // release its own resources.
    if ( disposing && ( components != null ) )
      components.Dispose ();
    base.Dispose ( disposing );
  }
  #endregion

  #region Designer stuff
  /// <summary>
  /// Designer container disposed in Dispose.
  /// </summary>
  private IContainer components;

  private ExTextBox TBName;
  private ExTextBox TBDesc;
  private System.Windows.Forms.TableLayoutPanel tabValuesTLP;
  private System.Windows.Forms.ListBox lbTabValues;
  private ExTextBox tbInput;
  private System.Windows.Forms.Button btnAdd;
  private ExTextBox tbOutput;
  private ExTextBox TBDefVal;

  /// <summary>
  /// Builds the dialog as a single TableLayoutPanel with four columns and five rows that fills the
  /// client area. Layout is suspended during setup and performed once at the end.
  /// </summary>
  private void InitializeComponent ()
  {
    this.TBDesc = new AppBase.ExTextBox();
    this.TBName = new AppBase.ExTextBox();
    this.tabValuesTLP = new System.Windows.Forms.TableLayoutPanel();
    this.lbTabValues = new System.Windows.Forms.ListBox();
    this.tbInput = new AppBase.ExTextBox();
    this.btnAdd = new System.Windows.Forms.Button();
    this.TBDefVal = new AppBase.ExTextBox();
    this.tbOutput = new AppBase.ExTextBox();
    System.Windows.Forms.Label label_name = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label_descr = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label_tabvalues = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label_desfVal = new System.Windows.Forms.Label();
    System.Windows.Forms.Label label_definedTabValues = new System.Windows.Forms.Label();
    ( (System.ComponentModel.ISupportInitialize) ( this.errorProvider ) ).BeginInit();
    this.tabValuesTLP.SuspendLayout ();
    this.SuspendLayout ();
    // 
    // label_name
    // 
    label_name.AutoSize = true;
    label_name.Location = new System.Drawing.Point ( 13, 10 );
    label_name.Name = "label_name";
    label_name.Padding = new System.Windows.Forms.Padding ( 0, 6, 0, 0 );
    label_name.Size = new System.Drawing.Size ( 39, 19 );
    label_name.TabIndex = 0;
    label_name.Text = "Name";
    // 
    // label_descr
    // 
    label_descr.AutoSize = true;
    label_descr.Location = new System.Drawing.Point ( 13, 38 );
    label_descr.Name = "label_descr";
    label_descr.Padding = new System.Windows.Forms.Padding ( 0, 6, 0, 0 );
    label_descr.Size = new System.Drawing.Size ( 69, 19 );
    label_descr.TabIndex = 2;
    label_descr.Text = "Description";
    // 
    // label_tabvalues
    // 
    label_tabvalues.AutoSize = true;
    label_tabvalues.Location = new System.Drawing.Point ( 13, 80 );
    label_tabvalues.Name = "label_tabvalues";
    label_tabvalues.Padding = new System.Windows.Forms.Padding ( 0, 6, 0, 0 );
    label_tabvalues.Size = new System.Drawing.Size ( 59, 19 );
    label_tabvalues.TabIndex = 4;
    label_tabvalues.Text = "IN - OUT";
    // 
    // lbldefaultValue
    // 
    label_desfVal.AutoSize = true;
    label_desfVal.Location = new System.Drawing.Point ( 13, 109 );
    label_desfVal.Name = "lbldefaultValue";
    label_desfVal.Padding = new System.Windows.Forms.Padding ( 0, 6, 0, 0 );
    label_desfVal.Size = new System.Drawing.Size ( 52, 19 );
    label_desfVal.TabIndex = 8;
    label_desfVal.Text = "Def. Val.";
    // 
    // label_definedTabValues
    // 
    label_definedTabValues.AutoSize = true;
    label_definedTabValues.Location = new System.Drawing.Point ( 13, 246 );
    label_definedTabValues.Margin = new System.Windows.Forms.Padding ( 3, 0, 16, 0 );
    label_definedTabValues.Name = "label_definedTabValues";
    label_definedTabValues.Padding = new System.Windows.Forms.Padding ( 0, 6, 0, 0 );
    label_definedTabValues.Size = new System.Drawing.Size ( 79, 19 );
    label_definedTabValues.TabIndex = 10;
    label_definedTabValues.Text = "Defined Values";
    // 
    // TBDesc
    // 
    this.TBDesc.AcceptsReturn = true;
    // The description spans the three columns to the right of the labels.
    this.tabValuesTLP.SetColumnSpan(this.TBDesc, 3);
    this.TBDesc.Dock = System.Windows.Forms.DockStyle.Top;
    this.TBDesc.Location = new System.Drawing.Point (111, 41);
    this.TBDesc.Multiline = true;
    this.TBDesc.Name = "TBDesc";
    this.TBDesc.PromptText = "Enter a description here (optional)";
    this.TBDesc.Size = new System.Drawing.Size (326, 36);
    this.TBDesc.TabIndex = 3;
    // 
    // TBName
    // 
    this.tabValuesTLP.SetColumnSpan(this.TBName, 3);
    this.TBName.Dock = System.Windows.Forms.DockStyle.Top;
    this.TBName.Location = new System.Drawing.Point (111, 13);
    this.TBName.MaxLength = 1024;
    this.TBName.Name = "TBName";
    this.TBName.PromptText = "Enter a name here";
    this.TBName.Size = new System.Drawing.Size (326, 22);
    this.TBName.TabIndex = 1;
    // Name edits go through checkData for validation.
    this.TBName.TextChanged += new System.EventHandler(this.checkData);
    // 
    // tabValuesTLP
    // 
    this.tabValuesTLP.BackColor = System.Drawing.SystemColors.Window;
    // The columns are, in order: an auto-sized label column, two 50% columns holding the input and
    // output boxes, and an auto-sized column for the Add button.
    this.tabValuesTLP.ColumnCount = 4;
    this.tabValuesTLP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tabValuesTLP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
    this.tabValuesTLP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
    this.tabValuesTLP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    this.tabValuesTLP.Controls.Add(this.TBDesc, 1, 1);
    this.tabValuesTLP.Controls.Add(label_descr, 0, 1);
    this.tabValuesTLP.Controls.Add(this.TBName, 1, 0);
    this.tabValuesTLP.Controls.Add(label_name, 0, 0);
    this.tabValuesTLP.Controls.Add(this.lbTabValues, 1, 3);
    this.tabValuesTLP.Controls.Add(label_tabvalues, 0, 2);
    this.tabValuesTLP.Controls.Add(this.tbInput, 1, 2);
    this.tabValuesTLP.Controls.Add(this.btnAdd, 3, 2);
    this.tabValuesTLP.Controls.Add(label_desfVal, 0, 3);
    this.tabValuesTLP.Controls.Add(this.TBDefVal, 1, 4);
    this.tabValuesTLP.Controls.Add(label_definedTabValues, 0, 4);
    this.tabValuesTLP.Controls.Add(this.tbOutput, 2, 2);
    this.tabValuesTLP.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tabValuesTLP.Location = new System.Drawing.Point (0, 0);
    this.tabValuesTLP.Name = "tabValuesTLP";
    this.tabValuesTLP.Padding = new System.Windows.Forms.Padding (10);
    this.tabValuesTLP.RowCount = 5;
    this.tabValuesTLP.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tabValuesTLP.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tabValuesTLP.RowStyles.Add(new System.Windows.Forms.RowStyle());
    // The fourth row takes all remaining height, so the table list grows when the dialog is
    // resized.
    this.tabValuesTLP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    this.tabValuesTLP.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.tabValuesTLP.Size = new System.Drawing.Size (450, 284);
    this.tabValuesTLP.TabIndex = 0;
    // 
    // lbTabValues
    // 
    this.lbTabValues.ContextMenuStrip = this.contextMenu;
    this.tabValuesTLP.SetColumnSpan(this.lbTabValues, 3);
    this.lbTabValues.Dock = System.Windows.Forms.DockStyle.Fill;
    // A fixed-width font keeps the tab-separated key and value columns aligned.
    this.lbTabValues.Font = new System.Drawing.Font ( "Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
    this.lbTabValues.FormattingEnabled = true;
    this.lbTabValues.IntegralHeight = false;
    this.lbTabValues.ItemHeight = 17;
    this.lbTabValues.Location = new System.Drawing.Point (111, 112);
    this.lbTabValues.Name = "lbTabValues";
    // Allows several rows to be selected, so a single delete can remove multiple pairs.
    this.lbTabValues.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
    this.lbTabValues.Size = new System.Drawing.Size (326, 131);
    this.lbTabValues.TabIndex = 9;
    this.lbTabValues.SelectedIndexChanged += new System.EventHandler(this.lbTabValues_SelectedIndexChanged);
    // 
    // tbInput
    // 
    this.tbInput.AllowOnlyNumericFormat = true;
    this.tbInput.Dock = System.Windows.Forms.DockStyle.Top;
    this.tbInput.Location = new System.Drawing.Point (111, 83);
    this.tbInput.Name = "tbInput";
    this.tbInput.Size = new System.Drawing.Size (88, 22);
    this.tbInput.TabIndex = 5;
    // Re-evaluates whether Add should be enabled on every text change.
    this.tbInput.TextChanged += new System.EventHandler(this.tb_AddValue_KeyUp);
    // 
    // btnAdd
    // 
    this.btnAdd.AutoSize = true;
    this.btnAdd.Location = new System.Drawing.Point (299, 83);
    this.btnAdd.Name = "btnAdd";
    this.btnAdd.Size = new System.Drawing.Size (138, 23);
    this.btnAdd.TabIndex = 7;
    this.btnAdd.Text = "Add input/output";
    this.btnAdd.UseVisualStyleBackColor = true;
    this.btnAdd.Click += new System.EventHandler(this.btnAddEntry_Click);
    // 
    // TBDefVal
    // 
    this.TBDefVal.AllowOnlyNumericFormat = true;
    this.TBDefVal.Dock = System.Windows.Forms.DockStyle.Top;
    this.TBDefVal.Location = new System.Drawing.Point (111, 249);
    // The default-value text is limited to 16 characters.
    this.TBDefVal.MaxLength = 16;
    this.TBDefVal.Name = "TBDefVal";
    this.TBDefVal.Size = new System.Drawing.Size (88, 22);
    this.TBDefVal.TabIndex = 11;
    this.TBDefVal.TextChanged += new System.EventHandler(this.checkData);
    // 
    // tbOutput
    // 
    this.tbOutput.Dock = System.Windows.Forms.DockStyle.Top;
    this.tbOutput.Location = new System.Drawing.Point (205, 83);
    this.tbOutput.Name = "tbOutput";
    this.tbOutput.Size = new System.Drawing.Size (88, 22);
    this.tbOutput.TabIndex = 6;
    this.tbOutput.TextChanged += new System.EventHandler(this.tb_AddValue_KeyUp);
    // 
    // CompuVTABDlg
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size (450, 327);
    this.Controls.Add(this.tabValuesTLP);
    this.Name = "CompuVTABDlg";
    this.ShowIcon = true;
    // Routes the base dialog's button clicks to btn_OK_Cancel_Click.
    this.ButtonClicked += new EventHandler ( this.btn_OK_Cancel_Click );
    // Moves the table panel to the front of the z-order, so docking among the form's other
    // controls is resolved with this panel first.
    this.Controls.SetChildIndex(this.tabValuesTLP, 0);
    ( (System.ComponentModel.ISupportInitialize) ( this.errorProvider ) ).EndInit();
    this.tabValuesTLP.ResumeLayout(false);
    this.tabValuesTLP.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
  }
  #endregion
}
