/*
 * Creates or edits one A2L characteristic in a form dialog. The constructor fills the compu
 * method, record layout, type and byte order lists from the project, and gives a new node its
 * defaults. LoadChar then copies the node into the controls while isModified is false. After that,
 * almost every control change runs TextBox_Name_TextChanged. That method checks all fields,
 * enables OK and the value preview only when there are no errors, and then calls OnAPChanged to
 * refresh the preview. OK writes each field back, saves the node, and either adds a new node to
 * CharDict or marks an existing one as Changed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using bravelia.ASAP2;
using bravelia.Helpers;
using ASAP2Demo.Properties;
using AppBase;
using System.Globalization;

namespace ASAP2Demo.CreateAndEdit
{
  /// <summary>
  /// Holds the edited node in mChar, which the Copy button can replace with another node. It relies
  /// on the base dialog for the isModified flag, error marking and the numeric preview binding.
  /// </summary>
  internal sealed class CharacteristicDlg : ConversionRefDialog
  {
    /// <summary>
    /// Module parameters of the project's module, or null when there is no module. When null, the
    /// segment picker button is disabled and GetFlashStart returns 0.
    /// </summary>
    private readonly A2LMOD_PAR mModPar;
    private A2LCHARACTERISTIC mChar;
    /// <summary>
    /// Set only while OnAPChanged runs, so calls that come back into it return at once.
    /// </summary>
    private bool mnudAPChanging;
    private System.ComponentModel.IContainer components;
    private ExTextBox mtxtName;
    private ExTextBox mtxtDesc;
    private ExTextBox mtxtAddress;
    private ExNumericUpDown mtxtAddressExt;
    private ExTextBox mtxtBitmask;
    private ExTextBox mtxtMin;
    private ExTextBox mtxtMax;
    private ComboBox mcbFormat;
    private ComboBox mcbUnit;
    /// <summary>
    /// Holds one numeric up-down per dimension. Their values give the memory size during validation
    /// and become MatrixDim on OK.
    /// </summary>
    private ConversionRefDialog.ButtonPanel mnudAxisPts;
    private Button mbtnEditCM;
    private Button mbtnCreateCM;
    private ComboBox mcbRefCompuMethod;
    /// <summary>
    /// Value preview control bound by BindNumericValue. Validation enables it only while there are
    /// no errors.
    /// </summary>
    private ExNumericUpDown mnudAddExt;
    private Label lbMemorySize;
    private ComboBox mcbByteOrder;
    private ComboBox mcbCharType;
    private ExTextBox mtxtPhyLowerLimit;
    private ExTextBox mtxtPhyUpperLimit;
    private ComboBox mcbRefRecordLayout;
    private Button mbtnCreateRL;
    private Button mbtnEditRL;
    private Button mbtnSelMP;

    /// <summary>
    /// InitializeComponent must run first because everything below uses its controls. The lists are
    /// filled before LoadChar so its SelectedItem assignments can find matching items. mnudAddExt's
    /// handler is attached last, so loading does not trigger the preview through it.
    /// </summary>
    public CharacteristicDlg(A2LView aView, A2LCHARACTERISTIC aChar, DATA_TYPE aDataType = DATA_TYPE.UBYTE)
                            : base(aView, aChar, null)
    {
      InitializeComponent();
      //
      mbtnSelMP.Image = Resources.Memory;
      toolTip.SetToolTip(mbtnSelMP, Resources.strEditSelectBase);
      // The false argument and the null-conditional yield null when the project has no module.
      mModPar = GetProject().getNode<A2LMODULE>(false)?.RefModPar;
      mbtnSelMP.Enabled = mModPar != null;
      //
      mbtnEditCM.Image = mbtnEditRL.Image = AppBase.Properties.Resources.Edit;
      toolTip.SetToolTip(mbtnEditCM, Resources.strEdit);
      toolTip.SetToolTip(mbtnEditRL, Resources.strEdit);
      //
      mbtnCreateCM.Image = mbtnCreateRL.Image = AppBase.Properties.Resources.New;
      toolTip.SetToolTip(mbtnCreateCM, Resources.strCreate);
      toolTip.SetToolTip(mbtnCreateRL, Resources.strCreate);
      //
      mtxtName.Enabled = isNewNode;
      mChar = aChar;
      Icon = System.Drawing.Icon.FromHandle(bravelia.VaMEditor.Properties.Resources.CharValue.GetHicon());
      // Char Type
      List<String> lStrLst = new List<String>(EnumDescConverter.GetDescriptions<CHAR_TYPE>());
      // The first description is dropped and only the next three are kept, in enum order.
      lStrLst.RemoveAt(0);
      // With five descriptions, for example, dropping the first leaves four and this call removes
      // one more, keeping three. Fewer than four descriptions would make the count negative and
      // the call would throw.
      lStrLst.RemoveRange(3, lStrLst.Count - 3);
      mcbCharType.Items.AddRange(lStrLst.ToArray());
      //
      String[] lBitOrder = { StringTable.Get(-1570924297), StringTable.Get(-1570924314) };
      mcbByteOrder.Items.AddRange(lBitOrder);
      //
      mtxtAddressExt.Maximum = 0xff;
      //
      var lSortedComps = new List<A2LCOMPU_METHOD>(GetProject().CompDict.Values);
      // mcbRefCompuMethod is not set to Sorted, so this name order and the insertion at index 0
      // stay as built.
      lSortedComps.Sort((x, y) => x.Name.CompareTo(y.Name));
      mcbRefCompuMethod.Items.AddRange(lSortedComps.Cast<Object>().ToArray());
      // The default method sits at index 0 ahead of the sorted names. LoadChar selects it when the
      // characteristic has no method.
      mcbRefCompuMethod.Items.Insert(0, A2LCOMPU_METHOD.mDefaultCompuMethod);
      //
      var lSortedRLs = GetProject().RecLayDict.Values.Where(rl => rl.FncValues != null && rl.LayoutEntries.Count == 1);
      // Only layouts with function values and exactly one entry are offered. The combo has Sorted
      // set, so the dictionary order does not matter.
      mcbRefRecordLayout.Items.AddRange(lSortedRLs.Cast<Object>().ToArray());
      //
      if (isNewNode)
      {
        // uint.MaxValue marks an unset address. It is replaced by the start of the first CODE
        // memory segment.
        mChar.Address = mChar.Address == uint.MaxValue ? GetFlashStart() : mChar.Address;
        // A node that already has dimensions starts as CURVE, and any other as VALUE.
        mChar.CharType = mChar.MatrixDim != null ? CHAR_TYPE.CURVE : CHAR_TYPE.VALUE;
        // New characteristics start with both limit pairs at ±3.4e38.
        mChar.LowerLimitEx = mChar.LowerLimit = -3.4e38;
        mChar.UpperLimitEx = mChar.UpperLimit = 3.4e38;
      }
      LoadChar();
      //
      mnudAddExt.ValueChanged += new EventHandler(OnAPChanged);
    }

    /// <summary>
    /// Takes the first CODE segment, else the first segment of any type. Returns 0 with no segments
    /// or no module parameters.
    /// </summary>
    private UInt32 GetFlashStart()
    {
      // The segment list is fetched a second time for the fallback only when no CODE segment is
      // found. Null module parameters leave both branches null.
      var lMSeg = mModPar?.getNodeList<A2LMEMORY_SEGMENT>(true)?.FirstOrDefault(ms => ms.PrgType == MEMORYPRG_TYPE.CODE)
                  ?? mModPar?.getNodeList<A2LMEMORY_SEGMENT>(true)?.FirstOrDefault();
      return lMSeg?.Address ?? 0;
    }

    /// <summary>
    /// Copies every field of mChar into the controls. It is called from the constructor and again
    /// after Copy.
    /// </summary>
    private void LoadChar()
    {
      // isModified stays false while loading, so the change handlers skip validation and format
      // copying. It is set true at the end and validation runs once.
      isModified = false;
      mtxtName.Text = mChar.Name;
      mtxtDesc.Text = mChar.Description;
      FillFormatCombo(mcbFormat);
      FillUnitCombo(mcbUnit);
      mtxtAddress.Text = mChar.Address.ToString(StringTable.Get(-1570952398));
      // The value is clamped to match the Maximum of 0xff set in the constructor.
      mtxtAddressExt.Value = Math.Min(mChar.AddressExtension, byte.MaxValue);
      mtxtBitmask.Text = mChar.Bitmask.ToString(StringTable.Get(-1570952398));
      mcbCharType.SelectedItem = EnumDescConverter.GetDescription(mChar.CharType);
      // Index 1 means MOTOROLA and anything else INTEL. The OK handler relies on the same mapping.
      mcbByteOrder.SelectedIndex = mChar.ByteOrder == BYTEORDER_TYPE.MSB_FIRST ? 1 : 0;
      // The format and unit lists are filled just above, so this text can match one of their
      // items.
      mcbFormat.Text = mChar.Format;
      mcbUnit.Text = mChar.Unit;
      mtxtMin.Text = mChar.LowerLimit.ToString(StringTable.Get(-1570924526), CultureInfo.InvariantCulture);
      mtxtMax.Text = mChar.UpperLimit.ToString(StringTable.Get(-1570924526), CultureInfo.InvariantCulture);
      mtxtPhyLowerLimit.Text = mChar.LowerLimitEx.ToString(StringTable.Get(-1570924526), CultureInfo.InvariantCulture);
      mtxtPhyUpperLimit.Text = mChar.UpperLimitEx.ToString(StringTable.Get(-1570924526), CultureInfo.InvariantCulture);
      //
      SetupCharType(mChar.CharType);

      // MatrixDim takes precedence over Number for the dimension fields.
      if (mChar.MatrixDim != null)
        mnudAxisPts.Load(mChar.MatrixDim);
      else if (mChar.Number > 0)
        mnudAxisPts.Load(new int[] { mChar.Number });
      //
      if (mChar.RefCompuMethod != null)
        mcbRefCompuMethod.SelectedItem = mChar.RefCompuMethod;
      else if (mcbRefCompuMethod.Items.Count > 0)
        mcbRefCompuMethod.SelectedIndex = 0;
      //
      if(!String.IsNullOrEmpty(mChar.RecordLayout) && mChar.RefRecordLayout != null)
        mcbRefRecordLayout.SelectedItem = mChar.RefRecordLayout;
      //
      isModified = true;
      // isModified is true again here, so this call does run the full check.
      TextBox_Name_TextChanged(mtxtName);
    }

    private void OnSelectPointer(object sender, EventArgs e)
    {
      // Lets the user pick a memory segment for the address text box, using the module parameters
      // and the node.
      SelectMemSegment(mtxtAddress, mModPar, mChar);
    }

    /// <summary>
    /// Shared change handler for most inputs, so each edit triggers a full check.
    /// </summary>
    private void OnCtrlChanged(object sender, EventArgs e)
    {
      // The compu method's format is copied only after loading, so a loaded format is not
      // overwritten.
      if (isModified && sender == mcbRefCompuMethod)
      {
        String lFormat = (mcbRefCompuMethod.SelectedItem as A2LCOMPU_METHOD)?.Format;
        if (lFormat != null)
          mcbFormat.Text = lFormat;
      }
      TextBox_Name_TextChanged(mtxtName);
    }

    /// <summary>
    /// The selected item may be the default method at index 0. The edit button is enabled only when
    /// the text names a method in CompDict.
    /// </summary>
    private void OnSelectCompuMethodEdit(object sender, EventArgs e)
    {
      // After the edit dialog closes with OK, the memory size preview is refreshed.
      using (var lDlg = new CompuMethodDlg(projectView, (A2LCOMPU_METHOD)mcbRefCompuMethod.SelectedItem, null))
        if (DialogResult.OK == lDlg.ShowDialog(this))
          OnAPChanged(mnudAddExt, EventArgs.Empty);
    }

    private void OnCreateCompu_Method(object sender, EventArgs e)
    {
      // Names the new method after the characteristic name plus the configured suffix.
      String lName = WithSuffix(mtxtName.Text, Settings.Default.CRUDA2LCmSuffix);
      A2LView lAvailView = projectView;
      A2LCOMPU_METHOD lCM = new A2LCOMPU_METHOD();
      lCM.Name = lName;
      using (var lDlg = new CompuMethodDlg(lAvailView, lCM, existingNames))
        if (DialogResult.OK == lDlg.ShowDialog(this))
        {
          // Appended at the end of the list, since this combo does not sort its items.
          mcbRefCompuMethod.Items.Add(lDlg.CompuMethod);
          mcbRefCompuMethod.SelectedItem = lDlg.CompuMethod;
          TextBox_Name_TextChanged(mtxtName);
        }
    }

    private void OnSelectRecordLayout(object sender, EventArgs e)
    {
      // Same naming scheme as for compu methods, with the record layout suffix.
      String lName = WithSuffix(mtxtName.Text, Settings.Default.CRUDA2LRLSuffix);
      A2LView lAvailView = projectView;
      var lRec = new A2LRECORD_LAYOUT();
      lRec.Name = lName;
      using (var lDlg = new RecordLayoutEditDialog(lAvailView, lRec, existingNames))
        if (DialogResult.OK == lDlg.ShowDialog(this))
        {
          // The combo is sorted, so the new layout is placed in name order.
          mcbRefRecordLayout.Items.Add(lDlg.EditedLayout);
          mcbRefRecordLayout.SelectedItem = lDlg.EditedLayout;
          TextBox_Name_TextChanged(mtxtName);
        }
    }

    private void OnEditRecordLayout(object sender, EventArgs e)
    {
      using (var lDlg = new RecordLayoutEditDialog(projectView, (A2LRECORD_LAYOUT)mcbRefRecordLayout.SelectedItem, null))
        if (DialogResult.OK == lDlg.ShowDialog(this))
          OnAPChanged(mnudAddExt, EventArgs.Empty);
    }

    /// <summary>
    /// LoadChar calls SetupCharType itself, so changes are ignored during loading.
    /// </summary>
    private void OnCharTypeChanged(object sender, EventArgs e)
    {
      if (!isModified)
        return;
      // Turns the shown description back into its enum value, the reverse of the lookup in
      // LoadChar.
      CHAR_TYPE lCT = EnumDescConverter.GetValue<CHAR_TYPE>((String)mcbCharType.SelectedItem);
      SetupCharType(lCT);
    }

    /// <summary>
    /// Resets the dimension panel for the chosen type and enables or disables the controls that
    /// depend on the type.
    /// </summary>
    private void SetupCharType(CHAR_TYPE aCharType)
    {
      // VALUE has no dimension row. Every other type gets one row with one column.
      mnudAxisPts.loadRows(aCharType != CHAR_TYPE.VALUE ? 1 : 0);
      // Row count first, then UpdateRows, then columns: LoadColumns is reached only when a row
      // exists.
      mnudAxisPts.UpdateRows();
      if (mnudAxisPts.GetRowCount() > 0)
        mnudAxisPts.LoadColumns(1);
      mnudAxisPts.Enabled = aCharType != CHAR_TYPE.VALUE;
      // For ASCII, byte order and bitmask are disabled.
      mcbByteOrder.Enabled = mtxtBitmask.Enabled = aCharType != CHAR_TYPE.ASCII;
    }

    /// <summary>
    /// Finds the compu method, display format, bitmask and record layout from the current control
    /// texts and binds the value preview to them.
    /// </summary>
    private void OnAPChanged(object sender, EventArgs e)
    {
      // mnudAPChanging blocks re-entry, since BindNumericValue may change mnudAddExt, whose
      // ValueChanged leads back here. The preview is also skipped while mnudAddExt is disabled,
      // which happens whenever errors exist.
      if (!mnudAddExt.Enabled || mnudAPChanging)
        return;
      mnudAPChanging = true;
      A2LCOMPU_METHOD lCM;
      // An unknown or empty name falls back to the default compu method.
      if (!GetProject().CompDict.TryGetValue(mcbRefCompuMethod.Text.Trim(), out lCM))
        lCM = A2LCOMPU_METHOD.mDefaultCompuMethod;
      Byte lDispFormat;
      // The parse result is ignored here, because validation reports a bad format separately.
      getAttribute(mcbFormat.Text, out lDispFormat);

      UInt64 lBitMask;
      mtxtBitmask.parseToHexValue(out lBitMask);
      A2LRECORD_LAYOUT lRL;
      GetProject().RecLayDict.TryGetValue(mcbRefRecordLayout.Text.Trim(), out lRL);
      // Without a layout that has function values, the preview is not rebound.
      if (lRL?.FncValues != null)
        BindNumericValue(lRL.FncValues.DataType, lCM, lBitMask, lDispFormat, mnudAddExt, lbMemorySize, mcbUnit.Text);
      mnudAPChanging = false;
    }

    /// <summary>
    /// Checks every input, marks errors, and enables OK, the preview and the edit buttons. It ends
    /// by refreshing the preview.
    /// </summary>
    private protected override void TextBox_Name_TextChanged(TextBox a)
    {
      if (!isModified)
        return;
      base.TextBox_Name_TextChanged(a);

      var lOKButton = getButton(ButtonsType.OK);
      Double lMin, lMax;
      // The checks form a chain: if the minimum is not a number, the maximum is not checked in
      // this pass.
      if (!mtxtMin.parseToNumeric(out lMin))
        SetError(mtxtMin, Resources.strEditNaN);
      else if (!mtxtMax.parseToNumeric(out lMax))
        SetError(mtxtMax, Resources.strEditNaN);
      else if (lMin >= lMax)
      {
        SetError(mtxtMin, Resources.strEditLimitFault);
        SetError(mtxtMax, Resources.strEditLimitFault);
      }
      if (!mtxtPhyLowerLimit.parseToNumeric(out lMin))
        SetError(mtxtPhyLowerLimit, Resources.strEditNaN);
      else if (!mtxtPhyUpperLimit.parseToNumeric(out lMax))
        SetError(mtxtPhyUpperLimit, Resources.strEditNaN);
      else if (lMin != lMax && lMin >= lMax)
      {
        SetError(mtxtPhyLowerLimit, Resources.strEditLimitFault);
        SetError(mtxtPhyUpperLimit, Resources.strEditLimitFault);
      }
      UInt64 lBitMask;
      if (!mtxtBitmask.parseToHexValue(out lBitMask))
        SetError(mtxtBitmask, Resources.strEditBitMaskFailed);
      Byte lOutVal;
      if (!getAttribute(mcbFormat.Text, out lOutVal))
        SetError(mcbFormat, String.Format(bravelia.ASAP2.Properties.Resources.strErrFmtStr, mcbFormat.Text));

      String lCM = mcbRefCompuMethod.Text.Trim();
      // An empty name or this reserved name is accepted. Any other name must exist in the project.
      if (!String.IsNullOrEmpty(lCM) && lCM != StringTable.Get(-1570924518) && !GetProject().CompDict.ContainsKey(lCM))
        SetError(mcbRefCompuMethod, Resources.strEditMissingCM);
      // Uses the same rule as the check above, so only an existing, non-reserved method can be
      // edited.
      mbtnEditCM.Enabled = !String.IsNullOrEmpty(lCM) && lCM != StringTable.Get(-1570924518) && GetProject().CompDict.ContainsKey(lCM);

      String lRL = mcbRefRecordLayout.Text.Trim();
      A2LRECORD_LAYOUT lRLObj = null;
      // Unlike the compu method, an empty record layout is always an error.
      if (String.IsNullOrEmpty(lRL) || !GetProject().RecLayDict.TryGetValue(lRL, out lRLObj))
      {
        SetError(mcbRefRecordLayout, Resources.strEditMissingRL);
        mbtnEditRL.Enabled = false;
      }
      else
        mbtnEditRL.Enabled = true;

      lbMemorySize.Visible = mnudAddExt.Enabled = lOKButton.Enabled = !HasErrors();

      // The memory size is the element size of the layout's function values times every dimension
      // up-down. A 2-byte type with dimension 8 gives 16 bytes. With no layout it stays 0.
      Int32 dataSize = lRLObj?.FncValues != null ? lRLObj.FncValues.DataType.getSizeInByte() : 0;
      //
      foreach (Control ctrl in mnudAxisPts.Controls)
      {
        // Only up-down children count. A VALUE type with no row keeps the plain element size. For
        // example, a 4-byte type with dimensions 3 and 5 gives 60 bytes.
        var lUpDown = ctrl as NumericUpDown;
        if (lUpDown != null)
          dataSize *= (Int32)lUpDown.Value;
      }

      UInt64 lAddr;
      if (!mtxtAddress.parseToHexValue(out lAddr))
        SetError(mtxtAddress, Resources.strEditNotHex);
      else if (((Int64)(UInt32)lAddr + dataSize) >= UInt32.MaxValue)
        SetError(mtxtAddress, Resources.strEditMemoryExceeded);
      OnAPChanged(mnudAddExt, EventArgs.Empty);
    }

    private void OnButtonClicked(object sender, EventArgs e)
    {
      // Each base dialog button stores its ButtonsType in Tag.
      switch ((ButtonsType)((Button)sender).Tag)
      {
        case ButtonsType.OK:
          {
            Boolean lNewChange = true;
            // When CommitChanges fails, the dialog returns before any field of the characteristic
            // is written.
            if (!CommitChanges())
              return;
            // Each field is compared before it is assigned, and any difference sets lModified.
            Boolean lModified = mChar.Name != mtxtName.Text;
            mChar.Name = mtxtName.Text;
            lModified |= mChar.Description != mtxtDesc.Text;
            mChar.Description = mtxtDesc.Text;
            UInt64 lNum;
            mtxtAddress.parseToHexValue(out lNum);
            // Validation has already flagged addresses whose end would pass 32 bits, so this cast
            // keeps the parsed value.
            UInt32 lAddr = (UInt32)lNum;
            lModified |= mChar.Address != lAddr;
            mChar.Address = lAddr;
            lModified |= mChar.AddressExtension != (Int32)mtxtAddressExt.Value;
            mChar.AddressExtension = (byte)mtxtAddressExt.Value;
            //
            CHAR_TYPE lCT = EnumDescConverter.GetValue<CHAR_TYPE>((String)mcbCharType.SelectedItem);
            lModified |= mChar.CharType != lCT;
            mChar.CharType = lCT;
            UInt64 lBitMask;
            // A bitmask that cannot be parsed is stored as all ones.
            if (!mtxtBitmask.parseToHexValue(out lBitMask))
              lBitMask = UInt64.MaxValue;
            if (mChar.Bitmask != lBitMask)
            {
              lModified |= lNewChange;
              mChar.Bitmask = lBitMask;
            }
            // Same index mapping as in LoadChar: index 1 gives MSB_FIRST and anything else
            // MSB_LAST.
            BYTEORDER_TYPE lBO = mcbByteOrder.SelectedIndex == 1 ? BYTEORDER_TYPE.MSB_FIRST : BYTEORDER_TYPE.MSB_LAST;
            lModified |= mChar.ByteOrder != lBO;
            mChar.ByteOrder = lBO;
            //
            String lFormat = mcbFormat.Text.Trim();
            lModified |= mChar.Format != lFormat;
            mChar.Format = lFormat;
            //
            String lUnit = mcbUnit.Text.Trim();
            lModified |= mChar.Unit != lUnit;
            mChar.Unit = lUnit;
            //
            Double lLimit;
            mtxtMin.parseToNumeric(out lLimit);
            lModified |= mChar.LowerLimit != lLimit;
            mChar.LowerLimit = lLimit;
            mtxtMax.parseToNumeric(out lLimit);
            lModified |= mChar.UpperLimit != lLimit;
            mChar.UpperLimit = lLimit;
            mtxtPhyLowerLimit.parseToNumeric(out lLimit);
            //
            if (lLimit != mChar.LowerLimitEx)
            {
              lModified |= mChar.LowerLimitEx != lLimit;
              mChar.LowerLimitEx = lLimit;
            }
            mtxtPhyUpperLimit.parseToNumeric(out lLimit);
            if (lLimit != mChar.UpperLimitEx)
            {
              lModified |= mChar.UpperLimitEx != lLimit;
              mChar.UpperLimitEx = lLimit;
            }
            // The compare uses the untrimmed combo text.
            lModified |= mChar.Conversion != mcbRefCompuMethod.Text;
            mChar.Conversion = mcbRefCompuMethod.Text == StringTable.Get(-1570924518) ? StringTable.Get(-1570924518) : mcbRefCompuMethod.Text;
            lModified |= mChar.RecordLayout != mcbRefRecordLayout.Text;
            mChar.RecordLayout = mcbRefRecordLayout.Text;
            //
            Int32[] lMatDim = mChar.MatrixDim;
            // Keeps the previous dimensions in lMatDim so the comparison below can use them.
            mChar.MatrixDim = this.mnudAxisPts.getValues();
            // A change from null to non-null, or the reverse, counts as modified. Otherwise the
            // dimensions are compared element by element.
            lModified |= ((mChar.MatrixDim != null && lMatDim == null || mChar.MatrixDim == null && lMatDim != null) || (lMatDim != null && !lMatDim.SequenceEqual(mChar.MatrixDim)));
            // The result of ApplyChanges also counts as a modification. If SaveNode then fails,
            // the method returns and the node is neither registered nor marked.
            lModified |= ApplyChanges();
            //
            if (!SaveNode(mChar, isNewNode))
              return;
            //
            if (isNewNode)
              GetProject().CharDict[mChar.Name] = mChar;
            else if (lModified)
              mChar.ChangedType = A2LChangedType.Changed;
          }
          break;
        case ButtonsType.Copy:
          // Passing a null argument to the selection dialog, it lists characteristics of the
          // project.
          using (var lDlg = new SelectReferenceDlg(GetProject(), A2LType.CHARACTERISTIC, null))
          {
            if (DialogResult.OK != lDlg.ShowDialog(this))
              return;
            // Copy replaces the edited node with one created from the selection and reloads every
            // field from it.
            mChar = CreateNodeFrom<A2LCHARACTERISTIC>(lDlg.GetSelectedNode());
            // Reloads every field from the new node and runs validation again.
            LoadChar();
          }
          break;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container only on an explicit dispose. Base cleanup always follows.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a table of 12 rows and 7 columns and wires the handlers. Most inputs go to
    /// OnCtrlChanged, the type list goes to OnCharTypeChanged, and the dialog buttons go to
    /// OnButtonClicked.
    /// </summary>
    private void InitializeComponent()
    {
      mcbRefRecordLayout = new ComboBox();
      mtxtPhyUpperLimit = new ExTextBox();
      mtxtDesc = new ExTextBox();
      mtxtName = new ExTextBox();
      mtxtAddress = new ExTextBox();
      mcbFormat = new ComboBox();
      mtxtMin = new ExTextBox();
      mnudAxisPts = new ConversionRefDialog.ButtonPanel();
      mcbRefCompuMethod = new ComboBox();
      mtxtAddressExt = new ExNumericUpDown();
      mcbUnit = new ComboBox();
      mtxtMax = new ExTextBox();
      mbtnEditCM = new Button();
      mbtnCreateCM = new Button();
      mnudAddExt = new ExNumericUpDown();
      lbMemorySize = new Label();
      mcbByteOrder = new ComboBox();
      mtxtPhyLowerLimit = new ExTextBox();
      mbtnCreateRL = new Button();
      mbtnEditRL = new Button();
      mcbCharType = new ComboBox();
      mtxtBitmask = new ExTextBox();
      mbtnSelMP = new Button();
      Label lblName = new Label();
      Label lblDesc = new Label();
      Label lblAddress = new Label();
      Label lblCharType = new Label();
      Label lblAddrExt = new Label();
      Label lblBitmask = new Label();
      Label lblMin = new Label();
      Label lblMax = new Label();
      Label lblFormat = new Label();
      Label lblUnit = new Label();
      Label lblMatrixDim = new Label();
      Label lblCompuMethod = new Label();
      TableLayoutPanel tlpMain = new TableLayoutPanel();
      Label lblValue = new Label();
      Label lblSeparator = new Label();
      Label lblByteOrder = new Label();
      Label lblPhyMin = new Label();
      Label lblPhyMax = new Label();
      Label lblRecordLayout = new Label();
      Tabs.SuspendLayout();
      MainTabPage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
      tlpMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)mtxtAddressExt).BeginInit();
      ((System.ComponentModel.ISupportInitialize)mnudAddExt).BeginInit();
      SuspendLayout();
      // 
      // Tabs
      // 
      Tabs.Size = new System.Drawing.Size(523, 404);
      Tabs.TabIndex = 0;
      // 
      // MainTabPage
      // 
      MainTabPage.Controls.Add(tlpMain);
      MainTabPage.Size = new System.Drawing.Size(515, 378);
      // 
      // EditorTabPage
      // 
      EditorTabPage.Size = new System.Drawing.Size(471, 251);
      // 
      // lblName
      // 
      lblName.AutoSize = true;
      lblName.Location = new System.Drawing.Point(13, 10);
      lblName.Name = StringTable.Get(-1570957391);
      lblName.Padding = new Padding(0, 6, 0, 0);
      lblName.Size = new System.Drawing.Size(39, 19);
      lblName.TabIndex = 0;
      lblName.Text = StringTable.Get(-1570924492);
      // 
      // lblDesc
      // 
      lblDesc.AutoSize = true;
      lblDesc.Location = new System.Drawing.Point(13, 38);
      lblDesc.Name = StringTable.Get(-1570957356);
      lblDesc.Padding = new Padding(0, 6, 0, 0);
      lblDesc.Size = new System.Drawing.Size(69, 19);
      lblDesc.TabIndex = 2;
      lblDesc.Text = StringTable.Get(-1570924505);
      // 
      // lblAddress
      // 
      lblAddress.AutoSize = true;
      lblAddress.Location = new System.Drawing.Point(13, 80);
      lblAddress.Name = StringTable.Get(-1570957322);
      lblAddress.Padding = new Padding(0, 6, 0, 0);
      lblAddress.Size = new System.Drawing.Size(51, 19);
      lblAddress.TabIndex = 4;
      lblAddress.Text = StringTable.Get(-1570924461);
      // 
      // lblCharType
      // 
      lblCharType.AutoSize = true;
      lblCharType.Location = new System.Drawing.Point(13, 108);
      lblCharType.Name = StringTable.Get(-1570957330);
      lblCharType.Padding = new Padding(0, 6, 0, 0);
      lblCharType.Size = new System.Drawing.Size(33, 19);
      lblCharType.TabIndex = 9;
      lblCharType.Text = StringTable.Get(-1570924477);
      // 
      // lblAddrExt
      // 
      lblAddrExt.AutoSize = true;
      lblAddrExt.Location = new System.Drawing.Point(284, 80);
      lblAddrExt.Name = StringTable.Get(-1570935831);
      lblAddrExt.Padding = new Padding(0, 6, 0, 0);
      lblAddrExt.Size = new System.Drawing.Size(60, 19);
      lblAddrExt.TabIndex = 7;
      lblAddrExt.Text = StringTable.Get(-1570924425);
      // 
      // lblBitmask
      // 
      lblBitmask.AutoSize = true;
      lblBitmask.Location = new System.Drawing.Point(13, 135);
      lblBitmask.Name = StringTable.Get(-1570936262);
      lblBitmask.Padding = new Padding(0, 6, 0, 0);
      lblBitmask.Size = new System.Drawing.Size(49, 19);
      lblBitmask.TabIndex = 11;
      lblBitmask.Text = StringTable.Get(-1570924443);
      // 
      // lblMin
      // 
      lblMin.AutoSize = true;
      lblMin.Location = new System.Drawing.Point(13, 190);
      lblMin.Name = StringTable.Get(-1570935818);
      lblMin.Padding = new Padding(0, 6, 0, 0);
      lblMin.Size = new System.Drawing.Size(68, 19);
      lblMin.TabIndex = 19;
      lblMin.Text = StringTable.Get(-1570922603);
      // 
      // lblMax
      // 
      lblMax.AutoSize = true;
      lblMax.Location = new System.Drawing.Point(284, 190);
      lblMax.Name = StringTable.Get(-1570936352);
      lblMax.Padding = new Padding(0, 6, 0, 0);
      lblMax.Size = new System.Drawing.Size(69, 19);
      lblMax.TabIndex = 21;
      lblMax.Text = StringTable.Get(-1570922623);
      // 
      // lblFormat
      // 
      lblFormat.AutoSize = true;
      lblFormat.Location = new System.Drawing.Point(13, 163);
      lblFormat.Name = StringTable.Get(-1570935160);
      lblFormat.Padding = new Padding(0, 6, 0, 0);
      lblFormat.Size = new System.Drawing.Size(46, 19);
      lblFormat.TabIndex = 15;
      lblFormat.Text = StringTable.Get(-1570918303);
      // 
      // lblUnit
      // 
      lblUnit.AutoSize = true;
      lblUnit.Location = new System.Drawing.Point(284, 163);
      lblUnit.Name = StringTable.Get(-1570935137);
      lblUnit.Padding = new Padding(0, 6, 0, 0);
      lblUnit.Size = new System.Drawing.Size(32, 19);
      lblUnit.TabIndex = 17;
      lblUnit.Text = StringTable.Get(-1570922563);
      // 
      // lblMatrixDim
      // 
      lblMatrixDim.AutoSize = true;
      lblMatrixDim.Location = new System.Drawing.Point(13, 296);
      lblMatrixDim.Name = StringTable.Get(-1570922592);
      lblMatrixDim.Padding = new Padding(0, 8, 0, 0);
      lblMatrixDim.Size = new System.Drawing.Size(70, 21);
      lblMatrixDim.TabIndex = 35;
      lblMatrixDim.Text = StringTable.Get(-1570922542);
      // 
      // lblCompuMethod
      // 
      lblCompuMethod.AutoSize = true;
      lblCompuMethod.Location = new System.Drawing.Point(13, 246);
      lblCompuMethod.Name = StringTable.Get(-1570957568);
      lblCompuMethod.Padding = new Padding(0, 6, 0, 0);
      lblCompuMethod.Size = new System.Drawing.Size(68, 19);
      lblCompuMethod.TabIndex = 27;
      lblCompuMethod.Text = StringTable.Get(-1570922545);
      // 
      // tlpMain
      // 
      tlpMain.AutoSize = true;
      tlpMain.ColumnCount = 7;
      tlpMain.ColumnStyles.Add(new ColumnStyle());
      tlpMain.ColumnStyles.Add(new ColumnStyle());
      tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tlpMain.ColumnStyles.Add(new ColumnStyle());
      tlpMain.ColumnStyles.Add(new ColumnStyle());
      tlpMain.ColumnStyles.Add(new ColumnStyle());
      tlpMain.ColumnStyles.Add(new ColumnStyle());
      tlpMain.Controls.Add(mcbRefRecordLayout, 1, 9);
      tlpMain.Controls.Add(mtxtPhyUpperLimit, 4, 7);
      tlpMain.Controls.Add(lblAddress, 0, 2);
      tlpMain.Controls.Add(mtxtDesc, 1, 1);
      tlpMain.Controls.Add(lblDesc, 0, 1);
      tlpMain.Controls.Add(mtxtName, 1, 0);
      tlpMain.Controls.Add(lblName, 0, 0);
      tlpMain.Controls.Add(mtxtAddress, 1, 2);
      tlpMain.Controls.Add(lblFormat, 0, 5);
      tlpMain.Controls.Add(mcbFormat, 1, 5);
      tlpMain.Controls.Add(lblMin, 0, 6);
      tlpMain.Controls.Add(mtxtMin, 1, 6);
      tlpMain.Controls.Add(lblCompuMethod, 0, 8);
      tlpMain.Controls.Add(lblMatrixDim, 0, 10);
      tlpMain.Controls.Add(mnudAxisPts, 1, 10);
      tlpMain.Controls.Add(mcbRefCompuMethod, 1, 8);
      tlpMain.Controls.Add(lblAddrExt, 3, 2);
      tlpMain.Controls.Add(lblUnit, 3, 5);
      tlpMain.Controls.Add(lblMax, 3, 6);
      tlpMain.Controls.Add(mtxtAddressExt, 4, 2);
      tlpMain.Controls.Add(mcbUnit, 4, 5);
      tlpMain.Controls.Add(mtxtMax, 4, 6);
      tlpMain.Controls.Add(mbtnEditCM, 6, 8);
      tlpMain.Controls.Add(mbtnCreateCM, 5, 8);
      tlpMain.Controls.Add(lblValue, 0, 11);
      tlpMain.Controls.Add(mnudAddExt, 1, 11);
      tlpMain.Controls.Add(lblSeparator, 2, 11);
      tlpMain.Controls.Add(lbMemorySize, 3, 11);
      tlpMain.Controls.Add(mcbByteOrder, 4, 4);
      tlpMain.Controls.Add(lblByteOrder, 3, 4);
      tlpMain.Controls.Add(lblPhyMin, 0, 7);
      tlpMain.Controls.Add(mtxtPhyLowerLimit, 1, 7);
      tlpMain.Controls.Add(lblPhyMax, 3, 7);
      tlpMain.Controls.Add(lblRecordLayout, 0, 9);
      tlpMain.Controls.Add(mbtnCreateRL, 5, 9);
      tlpMain.Controls.Add(mbtnEditRL, 6, 9);
      tlpMain.Controls.Add(lblCharType, 0, 3);
      tlpMain.Controls.Add(lblBitmask, 0, 4);
      tlpMain.Controls.Add(mcbCharType, 1, 3);
      tlpMain.Controls.Add(mtxtBitmask, 1, 4);
      tlpMain.Controls.Add(mbtnSelMP, 2, 2);
      tlpMain.Dock = DockStyle.Fill;
      tlpMain.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
      tlpMain.Location = new System.Drawing.Point(0, 0);
      tlpMain.Name = StringTable.Get(-1570952693);
      tlpMain.Padding = new Padding(10);
      tlpMain.RowCount = 12;
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle());
      tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
      tlpMain.Size = new System.Drawing.Size(515, 378);
      tlpMain.TabIndex = 0;
      // 
      // mcbRefRecordLayout
      // 
      mcbRefRecordLayout.AutoCompleteMode = AutoCompleteMode.Suggest;
      mcbRefRecordLayout.AutoCompleteSource = AutoCompleteSource.ListItems;
      tlpMain.SetColumnSpan(mcbRefRecordLayout, 4);
      mcbRefRecordLayout.Dock = DockStyle.Top;
      mcbRefRecordLayout.FormattingEnabled = true;
      mcbRefRecordLayout.Location = new System.Drawing.Point(120, 273);
      mcbRefRecordLayout.Margin = new Padding(3, 2, 2, 0);
      mcbRefRecordLayout.Name = StringTable.Get(-1570922500);
      mcbRefRecordLayout.Size = new System.Drawing.Size(333, 21);
      mcbRefRecordLayout.Sorted = true;
      mcbRefRecordLayout.TabIndex = 32;
      mcbRefRecordLayout.SelectedIndexChanged += new EventHandler(OnCtrlChanged);
      mcbRefRecordLayout.TextUpdate += new EventHandler(OnCtrlChanged);
      // 
      // mtxtPhyUpperLimit
      // 
      tlpMain.SetColumnSpan(mtxtPhyUpperLimit, 3);
      mtxtPhyUpperLimit.Location = new System.Drawing.Point(392, 221);
      mtxtPhyUpperLimit.Name = StringTable.Get(-1570922730);
      mtxtPhyUpperLimit.Size = new System.Drawing.Size(110, 22);
      mtxtPhyUpperLimit.TabIndex = 26;
      // 
      // mtxtDesc
      // 
      mtxtDesc.AcceptsReturn = true;
      tlpMain.SetColumnSpan(mtxtDesc, 6);
      mtxtDesc.Dock = DockStyle.Top;
      mtxtDesc.Location = new System.Drawing.Point(120, 41);
      mtxtDesc.Multiline = true;
      mtxtDesc.Name = StringTable.Get(-1570961271);
      mtxtDesc.PromptText = StringTable.Get(-1570922727);
      mtxtDesc.Size = new System.Drawing.Size(382, 36);
      mtxtDesc.TabIndex = 3;
      // 
      // mtxtName
      // 
      tlpMain.SetColumnSpan(mtxtName, 6);
      mtxtName.Dock = DockStyle.Top;
      mtxtName.Location = new System.Drawing.Point(120, 13);
      mtxtName.MaxLength = 1024;
      mtxtName.Name = StringTable.Get(-1570920621);
      mtxtName.PromptText = StringTable.Get(-1570922694);
      mtxtName.Size = new System.Drawing.Size(382, 22);
      mtxtName.TabIndex = 1;
      mtxtName.TextChanged += new EventHandler(OnCtrlChanged);
      // 
      // mtxtAddress
      // 
      mtxtAddress.Location = new System.Drawing.Point(120, 83);
      mtxtAddress.Name = StringTable.Get(-1570922661);
      mtxtAddress.Size = new System.Drawing.Size(110, 22);
      mtxtAddress.TabIndex = 5;
      mtxtAddress.TextChanged += new EventHandler(OnCtrlChanged);
      // 
      // mcbFormat
      // 
      mcbFormat.AutoCompleteMode = AutoCompleteMode.Suggest;
      mcbFormat.AutoCompleteSource = AutoCompleteSource.ListItems;
      mcbFormat.FormattingEnabled = true;
      mcbFormat.Location = new System.Drawing.Point(120, 166);
      mcbFormat.Name = StringTable.Get(-1570916462);
      mcbFormat.Size = new System.Drawing.Size(110, 21);
      mcbFormat.Sorted = true;
      mcbFormat.TabIndex = 16;
      mcbFormat.SelectedIndexChanged += new EventHandler(OnCtrlChanged);
      mcbFormat.TextUpdate += new EventHandler(OnCtrlChanged);
      // 
      // mtxtMin
      // 
      mtxtMin.Location = new System.Drawing.Point(120, 193);
      mtxtMin.Name = StringTable.Get(-1570922677);
      mtxtMin.Size = new System.Drawing.Size(110, 22);
      mtxtMin.TabIndex = 20;
      mtxtMin.TextChanged += new EventHandler(OnCtrlChanged);
      // 
      // mnudAxisPts
      // 
      mnudAxisPts.AutoSize = true;
      tlpMain.SetColumnSpan(mnudAxisPts, 6);
      mnudAxisPts.SetFlag(true);
      mnudAxisPts.Location = new System.Drawing.Point(117, 296);
      mnudAxisPts.Margin = new Padding(0);
      mnudAxisPts.Name = StringTable.Get(-1570922640);
      mnudAxisPts.Size = new System.Drawing.Size(58, 29);
      mnudAxisPts.TabIndex = 36;
      mnudAxisPts.AddValueChangedHandler(new EventHandler(OnCtrlChanged));
      // 
      // mcbRefCompuMethod
      // 
      mcbRefCompuMethod.AutoCompleteMode = AutoCompleteMode.Suggest;
      mcbRefCompuMethod.AutoCompleteSource = AutoCompleteSource.ListItems;
      tlpMain.SetColumnSpan(mcbRefCompuMethod, 4);
      mcbRefCompuMethod.Dock = DockStyle.Top;
      mcbRefCompuMethod.FormattingEnabled = true;
      mcbRefCompuMethod.Location = new System.Drawing.Point(120, 248);
      mcbRefCompuMethod.Margin = new Padding(3, 2, 2, 0);
      mcbRefCompuMethod.Name = StringTable.Get(-1570922643);
      mcbRefCompuMethod.Size = new System.Drawing.Size(333, 21);
      mcbRefCompuMethod.TabIndex = 28;
      mcbRefCompuMethod.SelectedIndexChanged += new EventHandler(OnCtrlChanged);
      mcbRefCompuMethod.TextUpdate += new EventHandler(OnCtrlChanged);
      // 
      // mtxtAddressExt
      // 
      tlpMain.SetColumnSpan(mtxtAddressExt, 3);
      mtxtAddressExt.Hexadecimal = true;
      mtxtAddressExt.Location = new System.Drawing.Point(392, 83);
      mtxtAddressExt.Name = StringTable.Get(-1570922856);
      mtxtAddressExt.Size = new System.Drawing.Size(50, 22);
      mtxtAddressExt.TabIndex = 8;
      // 
      // mcbUnit
      // 
      mcbUnit.AutoCompleteMode = AutoCompleteMode.Suggest;
      mcbUnit.AutoCompleteSource = AutoCompleteSource.ListItems;
      tlpMain.SetColumnSpan(mcbUnit, 3);
      mcbUnit.FormattingEnabled = true;
      mcbUnit.Location = new System.Drawing.Point(392, 166);
      mcbUnit.Name = StringTable.Get(-1570922828);
      mcbUnit.Size = new System.Drawing.Size(110, 21);
      mcbUnit.Sorted = true;
      mcbUnit.TabIndex = 18;
      mcbUnit.SelectedIndexChanged += new EventHandler(OnCtrlChanged);
      mcbUnit.TextUpdate += new EventHandler(OnCtrlChanged);
      // 
      // mtxtMax
      // 
      tlpMain.SetColumnSpan(mtxtMax, 3);
      mtxtMax.Location = new System.Drawing.Point(392, 193);
      mtxtMax.Name = StringTable.Get(-1570922842);
      mtxtMax.Size = new System.Drawing.Size(110, 22);
      mtxtMax.TabIndex = 22;
      mtxtMax.TextChanged += new EventHandler(OnCtrlChanged);
      // 
      // mbtnEditCM
      // 
      mbtnEditCM.Location = new System.Drawing.Point(481, 247);
      mbtnEditCM.Margin = new Padding(1);
      mbtnEditCM.Name = StringTable.Get(-1570957765);
      mbtnEditCM.Size = new System.Drawing.Size(23, 23);
      mbtnEditCM.TabIndex = 30;
      mbtnEditCM.UseVisualStyleBackColor = true;
      mbtnEditCM.Click += new EventHandler(OnSelectCompuMethodEdit);
      // 
      // mbtnCreateCM
      // 
      mbtnCreateCM.Location = new System.Drawing.Point(456, 247);
      mbtnCreateCM.Margin = new Padding(1);
      mbtnCreateCM.Name = StringTable.Get(-1570924408);
      mbtnCreateCM.Size = new System.Drawing.Size(23, 23);
      mbtnCreateCM.TabIndex = 29;
      mbtnCreateCM.UseVisualStyleBackColor = true;
      mbtnCreateCM.Click += new EventHandler(OnCreateCompu_Method);
      // 
      // lblValue
      // 
      lblValue.AutoSize = true;
      lblValue.Location = new System.Drawing.Point(13, 325);
      lblValue.Name = StringTable.Get(-1570922837);
      lblValue.Padding = new Padding(0, 6, 0, 0);
      lblValue.Size = new System.Drawing.Size(49, 19);
      lblValue.TabIndex = 37;
      lblValue.Text = StringTable.Get(-1570922787);
      // 
      // mnudAddExt
      // 
      mnudAddExt.Location = new System.Drawing.Point(120, 328);
      mnudAddExt.Name = StringTable.Get(-1570922803);
      mnudAddExt.Size = new System.Drawing.Size(110, 22);
      mnudAddExt.TabIndex = 38;
      // 
      // lblSeparator
      // 
      lblSeparator.AutoSize = true;
      lblSeparator.Location = new System.Drawing.Point(236, 325);
      lblSeparator.Name = StringTable.Get(-1570961457);
      lblSeparator.Padding = new Padding(0, 6, 0, 0);
      lblSeparator.Size = new System.Drawing.Size(15, 19);
      lblSeparator.TabIndex = 39;
      lblSeparator.Text = StringTable.Get(-1570922768);
      // 
      // lbMemorySize
      // 
      lbMemorySize.AutoSize = true;
      tlpMain.SetColumnSpan(lbMemorySize, 4);
      lbMemorySize.Location = new System.Drawing.Point(284, 325);
      lbMemorySize.Name = StringTable.Get(-1570922760);
      lbMemorySize.Padding = new Padding(0, 6, 0, 0);
      lbMemorySize.Size = new System.Drawing.Size(31, 19);
      lbMemorySize.TabIndex = 40;
      lbMemorySize.Text = StringTable.Get(-1570922774);
      // 
      // mcbByteOrder
      // 
      tlpMain.SetColumnSpan(mcbByteOrder, 3);
      mcbByteOrder.DropDownStyle = ComboBoxStyle.DropDownList;
      mcbByteOrder.FormattingEnabled = true;
      mcbByteOrder.Location = new System.Drawing.Point(392, 138);
      mcbByteOrder.Name = StringTable.Get(-1570957952);
      mcbByteOrder.Size = new System.Drawing.Size(110, 21);
      mcbByteOrder.TabIndex = 14;
      // 
      // lblByteOrder
      // 
      lblByteOrder.AutoSize = true;
      lblByteOrder.Location = new System.Drawing.Point(284, 135);
      lblByteOrder.Name = StringTable.Get(-1570922977);
      lblByteOrder.Padding = new Padding(0, 6, 0, 0);
      lblByteOrder.Size = new System.Drawing.Size(62, 19);
      lblByteOrder.TabIndex = 13;
      lblByteOrder.Text = StringTable.Get(-1570923007);
      // 
      // lblPhyMin
      // 
      lblPhyMin.AutoSize = true;
      lblPhyMin.Location = new System.Drawing.Point(13, 218);
      lblPhyMin.Margin = new Padding(3, 0, 16, 0);
      lblPhyMin.Name = StringTable.Get(-1570922946);
      lblPhyMin.Padding = new Padding(0, 6, 0, 0);
      lblPhyMin.Size = new System.Drawing.Size(88, 19);
      lblPhyMin.TabIndex = 23;
      lblPhyMin.Text = StringTable.Get(-1570922976);
      // 
      // mtxtPhyLowerLimit
      // 
      mtxtPhyLowerLimit.Location = new System.Drawing.Point(120, 221);
      mtxtPhyLowerLimit.Name = StringTable.Get(-1570922920);
      mtxtPhyLowerLimit.Size = new System.Drawing.Size(110, 22);
      mtxtPhyLowerLimit.TabIndex = 24;
      mtxtPhyLowerLimit.TextChanged += new EventHandler(OnCtrlChanged);
      // 
      // lblPhyMax
      // 
      lblPhyMax.AutoSize = true;
      lblPhyMax.Location = new System.Drawing.Point(284, 218);
      lblPhyMax.Margin = new Padding(3, 0, 16, 0);
      lblPhyMax.Name = StringTable.Get(-1570922933);
      lblPhyMax.Padding = new Padding(0, 6, 0, 0);
      lblPhyMax.Size = new System.Drawing.Size(89, 19);
      lblPhyMax.TabIndex = 25;
      lblPhyMax.Text = StringTable.Get(-1570922883);
      // 
      // lblRecordLayout
      // 
      lblRecordLayout.AutoSize = true;
      lblRecordLayout.Location = new System.Drawing.Point(13, 271);
      lblRecordLayout.Name = StringTable.Get(-1570923115);
      lblRecordLayout.Padding = new Padding(0, 6, 0, 0);
      lblRecordLayout.Size = new System.Drawing.Size(83, 19);
      lblRecordLayout.TabIndex = 31;
      lblRecordLayout.Text = StringTable.Get(-1570923129);
      // 
      // mbtnCreateRL
      // 
      mbtnCreateRL.Location = new System.Drawing.Point(456, 272);
      mbtnCreateRL.Margin = new Padding(1);
      mbtnCreateRL.Name = StringTable.Get(-1570923087);
      mbtnCreateRL.Size = new System.Drawing.Size(23, 23);
      mbtnCreateRL.TabIndex = 33;
      mbtnCreateRL.UseVisualStyleBackColor = true;
      mbtnCreateRL.Click += new EventHandler(OnSelectRecordLayout);
      // 
      // mbtnEditRL
      // 
      mbtnEditRL.Location = new System.Drawing.Point(481, 272);
      mbtnEditRL.Margin = new Padding(1);
      mbtnEditRL.Name = StringTable.Get(-1570923102);
      mbtnEditRL.Size = new System.Drawing.Size(23, 23);
      mbtnEditRL.TabIndex = 34;
      mbtnEditRL.UseVisualStyleBackColor = true;
      mbtnEditRL.Click += new EventHandler(OnEditRecordLayout);
      // 
      // mcbCharType
      // 
      mcbCharType.DropDownStyle = ComboBoxStyle.DropDownList;
      mcbCharType.FormattingEnabled = true;
      mcbCharType.Location = new System.Drawing.Point(120, 111);
      mcbCharType.Name = StringTable.Get(-1570918015);
      mcbCharType.Size = new System.Drawing.Size(110, 21);
      mcbCharType.TabIndex = 10;
      mcbCharType.SelectedIndexChanged += new EventHandler(OnCharTypeChanged);
      // 
      // mtxtBitmask
      // 
      mtxtBitmask.AllowOnlyHexFormat = true;
      mtxtBitmask.Location = new System.Drawing.Point(120, 138);
      mtxtBitmask.MaxLength = 16;
      mtxtBitmask.Name = StringTable.Get(-1570923054);
      mtxtBitmask.Size = new System.Drawing.Size(110, 22);
      mtxtBitmask.TabIndex = 12;
      mtxtBitmask.TextChanged += new EventHandler(OnCtrlChanged);
      // 
      // mbtnSelMP
      // 
      mbtnSelMP.Location = new System.Drawing.Point(236, 83);
      mbtnSelMP.Name = StringTable.Get(-1570923070);
      mbtnSelMP.Size = new System.Drawing.Size(22, 22);
      mbtnSelMP.TabIndex = 6;
      mbtnSelMP.UseVisualStyleBackColor = true;
      mbtnSelMP.Click += new EventHandler(OnSelectPointer);
      // 
      // CharacteristicDlg
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(523, 447);
      Name = StringTable.Get(-1570923022);
      ShowIcon = true;
      ButtonClicked += new EventHandler(OnButtonClicked);
      Controls.SetChildIndex(Tabs, 0);
      Tabs.ResumeLayout(false);
      MainTabPage.ResumeLayout(false);
      MainTabPage.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
      tlpMain.ResumeLayout(false);
      tlpMain.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)mtxtAddressExt).EndInit();
      ((System.ComponentModel.ISupportInitialize)mnudAddExt).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
