/*
 * Edits one measurement node in a dialog: it copies the node into the controls, checks the input
 * on every change, and writes the values back on OK. The constructor fills the choosers and
 * adjusts defaults for a new node. FillInfos then loads the controls while isModified is false and
 * runs a single validation pass at the end. Each later edit goes through control_Changed into
 * TextBox_Name_TextChanged, which sets field errors and enables OK and the raw-value preview, and
 * then into mCmChooser_TextUpdate, which computes that preview. On OK every field is parsed,
 * compared, written into mMeasurement and saved, and Copy swaps in a node built from another
 * measurement.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using bravelia.ASAP2;
using bravelia.Helpers;
using bravelia.VaMEditor.Controls;

namespace ASAP2Demo.CreateAndEdit
{
    /// <summary>
    /// Members such as isNewNode, isModified, SetError, HasErrors, getButton and SaveNode are used
    /// without qualification and are not declared here, so they belong to the base dialog.
    /// </summary>
    internal sealed class MeasurementDlg : ConversionRefDialog
    {
        /// <summary>
        /// Read once in the constructor. It is null when the project has no module or the module
        /// has no RefModPar, and then the memory-segment button stays disabled.
        /// </summary>
        private readonly A2LMOD_PAR mModPar;
        /// <summary>
        /// Not readonly because Copy replaces it with a new node. For an existing node, OK writes
        /// straight into the object passed to the constructor.
        /// </summary>
        private A2LMEASUREMENT mMeasurement;
        /// <summary>
        /// Re-entry guard for mCmChooser_TextUpdate. BindNumericValue updates mRawValue, whose
        /// ValueChanged event calls that handler again.
        /// </summary>
        private bool mRefresh;
        private IContainer components;
        private AppBase.ExTextBox mName;
        private AppBase.ExTextBox mDescription;
        private ComboBox mDataTypeChooser;
        private AppBase.ExTextBox mVarAddr;
        /// <summary>
        /// Holds the address extension in hex. No change handler is attached to it, so its value is
        /// only read when OK is pressed.
        /// </summary>
        private AppBase.ExNumericUpDown mVarAddrMask;
        private AppBase.ExTextBox mBitMask;
        private AppBase.ExTextBox mLowerLimit;
        private AppBase.ExTextBox mUpperLimit;
        private AppBase.ExTextBox mErrorMask;
        private ComboBox mFormatChooser;
        private ComboBox mUnitChooser;
        /// <summary>
        /// Its NumericUpDown children give the dimensions that TextBox_Name_TextChanged multiplies
        /// into the size, and toArray supplies MatrixDim on OK.
        /// </summary>
        private MatrixDimEditor mMatrixDlg;
        private Button mEditCMButton;
        private Button mNewCMButton;
        private ComboBox mCmChooser;
        /// <summary>
        /// Its Enabled flag doubles as the validity flag that mCmChooser_TextUpdate checks before
        /// it computes a preview.
        /// </summary>
        private AppBase.ExNumericUpDown mRawValue;
        /// <summary>
        /// Receives the converted preview text from BindNumericValue and is hidden while any error
        /// remains.
        /// </summary>
        private Label labelVarAddr;
        /// <summary>
        /// Its item order is fixed by the constructor: index 0 is MSB_LAST and index 1 is
        /// MSB_FIRST. No change handler is attached to it.
        /// </summary>
        private ComboBox mByteOrderChooser;
        private Button mSelectBaseButton;

        /// <summary>
        /// The steps run in order: InitializeComponent creates the controls, the chooser items are
        /// added so FillInfos can select them, and the raw-value handler is attached last, after
        /// the first fill and preview.
        /// </summary>
        public MeasurementDlg(A2LView a2lView, A2LMEASUREMENT meas) :
            base(a2lView, meas, null)
        {
            this.InitializeComponent();
            // MemorySegment
            mSelectBaseButton.Image = Properties.Resources.Memory;
            toolTip.SetToolTip(mSelectBaseButton, Properties.Resources.strEditSelectBase);
            // getNode may return null, and the null-conditional then leaves mModPar null.
            mModPar = this.GetProject().getNode<A2LMODULE>(false)?.RefModPar;
            mSelectBaseButton.Enabled = mModPar != null;
            // CompuMethod
            mEditCMButton.Image = AppBase.Properties.Resources.Edit;
            toolTip.SetToolTip(mEditCMButton, Properties.Resources.strEdit);
            mNewCMButton.Image = AppBase.Properties.Resources.New;
            toolTip.SetToolTip(mNewCMButton, Properties.Resources.strCreate);
            // Matrix Describe
            toolTip.SetToolTip(mMatrixDlg.AddButton, AppBase.Properties.Resources.strTDAdd);
            toolTip.SetToolTip(mMatrixDlg.DeleteButton, AppBase.Properties.Resources.strTDDel);
            // Only a new node has an editable name. OK still writes mName.Text back, which is
            // unchanged for an existing node.
            mName.Enabled = isNewNode;
            mMeasurement = meas;
            this.Icon = System.Drawing.Icon.FromHandle(bravelia.VaMEditor.Properties.Resources.Measurement.GetHicon());
            // The chooser holds description strings, not enum values. GetValue maps the selected
            // string back to a DATA_TYPE during validation, preview and OK.
            var types = AppBase.EnumDescConverter.GetDescriptions<DATA_TYPE>().ToList();
            // The last two DATA_TYPE descriptions are never offered in the chooser.
            types.RemoveRange(types.Count - 2, 2);
            mDataTypeChooser.Items.AddRange(types.ToArray());
            // FillInfos and OK convert between index and enum, so this order must not change.
            var bos = new string[] {
                AppBase.EnumDescConverter.GetDescription(BYTEORDER_TYPE.MSB_LAST),
                AppBase.EnumDescConverter.GetDescription(BYTEORDER_TYPE.MSB_FIRST)
            };
            mByteOrderChooser.Items.AddRange(bos);
            // Matches the Math.Min clamp in FillInfos. NumericUpDown.Value throws when assigned a
            // value above Maximum.
            mVarAddrMask.Maximum = 255;
            var cmList = this.GetProject().CompDict.Values.ToList();
            // CompareTo orders the methods by name using culture-sensitive string comparison.
            cmList.Sort((a, b) => a.Name.CompareTo(b.Name));
            mCmChooser.Items.AddRange(cmList.Cast<object>().ToArray());
            // Inserted after sorting so the default method always stays at index 0, which
            // FillInfos selects when no method is referenced.
            mCmChooser.Items.Insert(0, A2LCOMPU_METHOD.mDefaultCompuMethod);
            if (isNewNode)
            {
                // uint.MaxValue counts as "no address" and becomes 0. Otherwise the memory-range
                // check in TextBox_Name_TextChanged would reject it at once.
                mMeasurement.Address = mMeasurement.Address == uint.MaxValue ? 0 : mMeasurement.Address;
                // New nodes start with roughly the full float range, so the lower < upper check
                // passes without editing.
                mMeasurement.LowerLimit = -3.4E+38;
                mMeasurement.UpperLimit = 3.4E+38;
            }
            this.FillInfos();
            // The preview also refreshes when the raw value is stepped, not only when the
            // conversion changes.
            mRawValue.ValueChanged += mCmChooser_TextUpdate;
        }

        /// <summary>
        /// Copies mMeasurement into the controls. Both the constructor and Copy call it. The format
        /// and unit lists are filled before their Text is set.
        /// </summary>
        private void FillInfos()
        {
            // Keeps TextBox_Name_TextChanged and the format copy in control_Changed inactive while controls
            // are filled one by one. Validation runs once, at the end.
            isModified = false;
            mName.Text = mMeasurement.Name;
            mDescription.Text = mMeasurement.Description;
            this.FillFormatCombo(mFormatChooser);
            this.FillUnitCombo(mUnitChooser);
            // Hex without a prefix, e.g. 0x1A2B shows as "1A2B". parseToHexValue reads it back.
            mVarAddr.Text = mMeasurement.Address.ToString("X");
            mVarAddrMask.Value = Math.Min(mMeasurement.AddressExtension, byte.MaxValue);
            mBitMask.Text = mMeasurement.BitMask.ToString("X");
            mErrorMask.Text = mMeasurement.ErrorMask.ToString("X");
            mDataTypeChooser.SelectedItem = AppBase.EnumDescConverter.GetDescription(mMeasurement.DataType);
            // Any byte order other than MSB_FIRST maps to index 0.
            mByteOrderChooser.SelectedIndex = mMeasurement.ByteOrder == BYTEORDER_TYPE.MSB_FIRST ? 1 : 0;
            mFormatChooser.Text = mMeasurement.Format;
            mUnitChooser.Text = mMeasurement.Unit;
            // Invariant "E9" keeps a dot decimal separator on every locale, e.g. -3.4E+38 becomes
            // "-3.400000000E+038".
            mLowerLimit.Text = mMeasurement.LowerLimit.ToString("E9", System.Globalization.CultureInfo.InvariantCulture);
            mUpperLimit.Text = mMeasurement.UpperLimit.ToString("E9", System.Globalization.CultureInfo.InvariantCulture);
            // A null MatrixDim leaves the matrix editor's current content unchanged.
            if (mMeasurement.MatrixDim != null)
                mMatrixDlg.setMaxtrixDim(mMeasurement.MatrixDim);
            if (mMeasurement.RefCompuMethod != null)
            {
                mCmChooser.SelectedItem = mMeasurement.RefCompuMethod;
            }
            else if (mCmChooser.Items.Count > 0)
            {
                mCmChooser.SelectedIndex = 0;
            }
            isModified = true;
            // Runs the single validation pass that the assignments above skipped.
            TextBox_Name_TextChanged(mName);
        }

        /// <summary>
        /// The clicked button's Tag holds its ButtonsType. Any type other than OK and Copy matches
        /// no case and does nothing.
        /// </summary>
        private void dlg_ButtonClicked(object sender, EventArgs e)
        {
            var type = (ButtonsType)((Button)sender).Tag;
            switch (type)
            {
                case ButtonsType.OK:
                    // Nothing is written to mMeasurement unless the base commit succeeds.
                    if (!this.CommitChanges())
                        return;
                    // valueChanged collects whether any field differed. Each field is compared
                    // before it is overwritten.
                    var valueChanged = mMeasurement.Name != mName.Text;
                    mMeasurement.Name = mName.Text;
                    valueChanged |= mMeasurement.Description != mDescription.Text;
                    mMeasurement.Description = mDescription.Text;
                    ulong addrValue;
                    // The parse result is not checked here, because TextBox_Name_TextChanged keeps
                    // OK disabled while the address is not valid hex.
                    mVarAddr.parseToHexValue(out addrValue);
                    // Keeps only the low 32 bits, the same reduction the address check in
                    // TextBox_Name_TextChanged applies.
                    var addr = (uint)addrValue;
                    valueChanged |= !(mMeasurement.Address == addr);
                    mMeasurement.Address = addr;
                    // Compared as int and stored as byte. The Maximum of 255 keeps the byte cast
                    // lossless.
                    valueChanged |= !(mMeasurement.AddressExtension == (int)mVarAddrMask.Value);
                    mMeasurement.AddressExtension = (byte)mVarAddrMask.Value;
                    {
                        ulong mask;
                        // An unparsable bit mask is stored as all ones, 0xFFFFFFFFFFFFFFFF, while
                        // an unparsable error mask below becomes 0.
                        if (!mBitMask.parseToHexValue(out mask))
                            mask = ulong.MaxValue;
                        if (!(mMeasurement.BitMask == mask))
                        {
                            valueChanged |= true;
                            mMeasurement.BitMask = mask;
                        }
                        ulong maskError;
                        if (!mErrorMask.parseToHexValue(out maskError))
                            maskError = 0;
                        if (!(mMeasurement.ErrorMask == maskError))
                        {
                            valueChanged |= true;
                            mMeasurement.ErrorMask = maskError;
                        }
                        var paramType = AppBase.EnumDescConverter.GetValue<DATA_TYPE>((string)mDataTypeChooser.SelectedItem);
                        valueChanged |= !(mMeasurement.DataType == paramType);
                        mMeasurement.DataType = paramType;
                        var byteOrder = mByteOrderChooser.SelectedIndex == 1 ? BYTEORDER_TYPE.MSB_FIRST : BYTEORDER_TYPE.MSB_LAST;
                        valueChanged |= !(mMeasurement.ByteOrder == byteOrder);
                        mMeasurement.ByteOrder = byteOrder;
                        // Format and unit are trimmed before comparison and storage. Name and
                        // description are not.
                        var format = mFormatChooser.Text.Trim();
                        valueChanged |= !(mMeasurement.Format == format);
                        mMeasurement.Format = format;
                        var unit = mUnitChooser.Text.Trim();
                        valueChanged |= !(mMeasurement.Unit == unit);
                        mMeasurement.Unit = unit;
                        double limit;
                        // One variable serves both limits. Validation has already required both to
                        // parse with lower < upper before OK could be enabled.
                        mLowerLimit.parseToNumeric(out limit);
                        valueChanged |= !(mMeasurement.LowerLimit == limit);
                        mMeasurement.LowerLimit = limit;
                        mUpperLimit.parseToNumeric(out limit);
                        valueChanged |= !(mMeasurement.UpperLimit == limit);
                        mMeasurement.UpperLimit = limit;
                        valueChanged |= mMeasurement.Conversion != mCmChooser.Text;
                        mMeasurement.Conversion = (AppBase.Properties.Resources.strNo == mCmChooser.Text) ? AppBase.Properties.Resources.strNo : mCmChooser.Text;
                        // The old dimensions are kept for comparison. A switch between null and
                        // non-null counts as a change, as does any element difference.
                        var dim = mMeasurement.MatrixDim;
                        mMeasurement.MatrixDim = mMatrixDlg.toArray();
                        valueChanged |= (dim == null && mMeasurement.MatrixDim != null ||
                            dim != null && mMeasurement.MatrixDim == null ||
                            dim != null && mMeasurement.MatrixDim != null && !dim.SequenceEqual(mMeasurement.MatrixDim));
                        // Applied before SaveNode. If SaveNode fails, the node is neither
                        // registered nor marked.
                        valueChanged |= this.ApplyChanges();
                        // When SaveNode fails, the values already assigned above remain on
                        // mMeasurement.
                        if (!SaveNode(mMeasurement, isNewNode))
                            return;
                        // New nodes are keyed by name, so an entry with the same name is replaced.
                        // Existing nodes are flagged only when some value differed.
                        if (isNewNode)
                            this.GetProject().MeasDict[mMeasurement.Name] = mMeasurement;
                        else if (valueChanged)
                            mMeasurement.ChangedType = A2LChangedType.Changed;
                    }
                    break;
                // Copies from an existing measurement. A new node built from the selection
                // replaces mMeasurement, and every control is refilled.
                case ButtonsType.Copy:
                    // Lists only measurement nodes. Cancelling returns and leaves mMeasurement and
                    // the controls untouched.
                    using (var dlg = new SelectReferenceDlg(this.GetProject(), A2LType.MEASUREMENT, null))
                    {
                        if (DialogResult.OK != dlg.ShowDialog(this))
                            return;
                        // From here the dialog edits the copy, and the node passed to the
                        // constructor is no longer referenced.
                        mMeasurement = CreateNodeFrom<A2LMEASUREMENT>(dlg.GetSelectedNode());
                        this.FillInfos();
                    }
                    break;
            }
        }

        /// <summary>
        /// Shared handler for the text and selection events of name, address, masks, data type,
        /// format, unit, limits, method chooser and matrix editor. Each of them ends in a full
        /// revalidation.
        /// </summary>
        private void control_Changed(object sender, EventArgs e)
        {
            // Only a user choice after loading copies the method's format. A null format leaves
            // the current text.
            if (isModified && sender == mCmChooser)
            {
                // The as-cast yields null when SelectedItem is not a compute method, for example
                // when nothing is selected.
                var format = (mCmChooser.SelectedItem as A2LCOMPU_METHOD)?.Format;
                if (format != null)
                    mFormatChooser.Text = format;
            }
            TextBox_Name_TextChanged(mName);
        }

        /// <summary>
        /// Sets per-field errors, then enables OK and the preview only when no error remains.
        /// </summary>
        private protected override void TextBox_Name_TextChanged(TextBox textBox)
        {
            // False only while FillInfos loads the controls.
            if (!isModified)
                return;
            base.TextBox_Name_TextChanged(textBox);
            var okButton = getButton(ButtonsType.OK);
            double lower;
            if (!mLowerLimit.parseToNumeric(out lower))
            {
                SetError(mLowerLimit, Properties.Resources.strEditNaN);
            }
            else
            {
                double upper;
                if (!mUpperLimit.parseToNumeric(out upper))
                {
                    SetError(mUpperLimit, Properties.Resources.strEditNaN);
                }
                else if (lower >= upper)
                {
                    SetError(mLowerLimit, Properties.Resources.strEditLimitFault);
                    SetError(mUpperLimit, Properties.Resources.strEditLimitFault);
                }
            }
            // Total bytes are the type size times every dimension in the matrix editor. A 4-byte
            // type with dimensions 3 and 2 gives 24.
            int size = AppBase.EnumDescConverter.GetValue<DATA_TYPE>((string)mDataTypeChooser.SelectedItem).getSizeInByte();
            foreach (object control in mMatrixDlg.Controls)
            {
                var upDown = control as NumericUpDown;
                if (upDown != null)
                    size *= (int)upDown.Value;
            }
            // The long cast keeps the sum from overflowing, and the uint cast drops bits above 32.
            // Example: 0xFFFFFFF0 is 4294967280, plus 24 gives 4294967304, which is ≥ 4294967295,
            // so the address is flagged. Because the test is >=, a block ending exactly at
            // uint.MaxValue is rejected as well.
            ulong addr;
            if (!mVarAddr.parseToHexValue(out addr))
                SetError(mVarAddr, Properties.Resources.strEditNotHex);
            else if ((long)(uint)addr + size >= uint.MaxValue)
                SetError(mVarAddr, Properties.Resources.strEditMemoryExceeded);
            ulong mask;
            if (!mBitMask.parseToHexValue(out mask))
                SetError(mBitMask, Properties.Resources.strEditBitMaskFailed);
            // mask is reused for the error mask. Only whether the parse succeeds matters here.
            if (!mErrorMask.parseToHexValue(out mask))
                SetError(mErrorMask, Properties.Resources.strEditErrorMaskFailed);
            byte format;
            // getAttribute parses the format text into a byte. On failure the error message embeds
            // the current format text.
            if (!getAttribute(mFormatChooser.Text, out format))
                SetError(mFormatChooser, string.Format(bravelia.ASAP2.Properties.Resources.strErrFmtStr, mFormatChooser.Text));
            var cmName = mCmChooser.Text.Trim();
            // An empty entry and the "no method" text are both accepted. Any other name must exist
            // in CompDict.
            if (!string.IsNullOrEmpty(cmName) && cmName != AppBase.Properties.Resources.strNo && !this.GetProject().CompDict.ContainsKey(cmName))
                SetError(mCmChooser, Properties.Resources.strEditMissingCM);
            // Uses the same condition as the check above, so Edit is enabled only for a name found
            // in CompDict. An empty name or the "no method" text leaves it disabled.
            mEditCMButton.Enabled = !string.IsNullOrEmpty(cmName) && cmName != AppBase.Properties.Resources.strNo && this.GetProject().CompDict.ContainsKey(cmName);
            bool valid;
            // A disabled mRawValue makes mCmChooser_TextUpdate return early, so no preview is
            // computed from invalid input.
            mRawValue.Enabled = valid = okButton.Enabled = !HasErrors();
            labelVarAddr.Visible = valid;
            // The preview is recomputed on every validation pass and returns at once while
            // invalid.
            mCmChooser_TextUpdate(mRawValue, EventArgs.Empty);
        }

        /// <summary>
        /// Cancel leaves the chooser unchanged. On OK the returned method is appended at the end,
        /// not sorted into place, then selected and revalidated.
        /// </summary>
        private void mNewCMButton_Click(object sender, EventArgs e)
        {
            // The new method's name is the measurement name plus the configured suffix.
            string name = WithSuffix(mName.Text, Properties.Settings.Default.CRUDA2LCmSuffix);
            var view = projectView;
            var newCM = new A2LCOMPU_METHOD { Name = name };
            using (var dlg = new CompuMethodDlg(view, newCM, existingNames))
            {
                if (DialogResult.OK != dlg.ShowDialog(this))
                    return;
                mCmChooser.Items.Add(dlg.CompuMethod);
                mCmChooser.SelectedItem = dlg.CompuMethod;
                TextBox_Name_TextChanged(mName);
            }
        }

        /// <summary>
        /// Passes the selected chooser item to the editor. Only a confirmed edit refreshes the
        /// preview.
        /// </summary>
        private void mEditCMButton_Click(object sender, EventArgs e)
        {
            using (var dlg = new CompuMethodDlg(projectView, (A2LCOMPU_METHOD)mCmChooser.SelectedItem, null))
            {
                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    // Redraws the preview, since the edited method may now convert differently.
                    this.mCmChooser_TextUpdate(mRawValue, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The button is disabled when mModPar is null, so this runs only with a module parameter
        /// present.
        /// </summary>
        private void mSelectBaseButton_Click(object sender, EventArgs e)
        {
            this.SelectMemSegment(mVarAddr, mModPar, mMeasurement);
        }

        /// <summary>
        /// Converts the raw value with the current method, format, bit mask and data type. An
        /// unknown method name falls back to the default method.
        /// </summary>
        private void mCmChooser_TextUpdate(object sender, EventArgs e)
        {
            if (!mRawValue.Enabled || mRefresh)
                return;
            mRefresh = true;
            A2LCOMPU_METHOD cm;
            // Looks the method up by trimmed chooser text, so surrounding spaces still find it.
            if (!this.GetProject().CompDict.TryGetValue(mCmChooser.Text.Trim(), out cm))
                cm = A2LCOMPU_METHOD.mDefaultCompuMethod;
            byte format;
            // The parse results are ignored. The Enabled check above admits this code only after
            // validation has found the format, mask and limits valid.
            getAttribute(mFormatChooser.Text, out format);
            ulong mask;
            mBitMask.parseToHexValue(out mask);
            var dt = AppBase.EnumDescConverter.GetValue<DATA_TYPE>((string)mDataTypeChooser.SelectedItem);
            // The raw value, method, mask, format, data type and unit text combine into the text
            // of labelVarAddr.
            BindNumericValue(dt, cm, mask, format, mRawValue, labelVarAddr, mUnitChooser.Text);
            mRefresh = false;
        }

        /// <summary>
        /// Disposes components only when disposing and only when it is not null, then lets the base
        /// dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a ten-row, seven-column table whose last row, the raw-value preview, is a fixed
        /// 40 pixels high. Names and texts come from LocalizedStrings ids. control_Changed is wired
        /// here to every editable control except mVarAddrMask, mByteOrderChooser and mRawValue, and
        /// mRawValue gets its handler in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mSelectBaseButton = new Button();
            this.mDescription = new AppBase.ExTextBox();
            this.mName = new AppBase.ExTextBox();
            this.mVarAddr = new AppBase.ExTextBox();
            this.mDataTypeChooser = new ComboBox();
            this.mBitMask = new AppBase.ExTextBox();
            this.mFormatChooser = new ComboBox();
            this.mLowerLimit = new AppBase.ExTextBox();
            this.mMatrixDlg = new MatrixDimEditor();
            this.mCmChooser = new ComboBox();
            this.mVarAddrMask = new AppBase.ExNumericUpDown();
            this.mErrorMask = new AppBase.ExTextBox();
            this.mUnitChooser = new ComboBox();
            this.mUpperLimit = new AppBase.ExTextBox();
            this.mEditCMButton = new Button();
            this.mNewCMButton = new Button();
            this.mRawValue = new AppBase.ExNumericUpDown();
            this.labelVarAddr = new Label();
            this.mByteOrderChooser = new ComboBox();
            Label labelName = new Label();
            Label labelDescription = new Label();
            Label labelAddress = new Label();
            Label labelDataType = new Label();
            Label labelAddrExt = new Label();
            Label labelBitMask = new Label();
            Label labelLowerLimit = new Label();
            Label labelUpperLimit = new Label();
            Label labelErrorMask = new Label();
            Label labelFormat = new Label();
            Label labelUnit = new Label();
            Label labelMatrixDim = new Label();
            Label labelConversion = new Label();
            TableLayoutPanel tableLayout = new TableLayoutPanel();
            Label labelRawValue = new Label();
            Label labelArrow = new Label();
            Label labelByteOrder = new Label();
            this.Tabs.SuspendLayout();
            this.MainTabPage.SuspendLayout();
            ((ISupportInitialize)this.errorProvider).BeginInit();
            tableLayout.SuspendLayout();
            ((ISupportInitialize)this.mVarAddrMask).BeginInit();
            ((ISupportInitialize)this.mRawValue).BeginInit();
            this.SuspendLayout();
            // 
            // Tabs
            // 
            this.Tabs.Size = new System.Drawing.Size(484, 335);
            this.Tabs.TabIndex = 0;
            // 
            // MainTabPage
            // 
            this.MainTabPage.Controls.Add(tableLayout);
            this.MainTabPage.Size = new System.Drawing.Size(476, 309);
            // 
            // EditorTabPage
            // 
            this.EditorTabPage.Size = new System.Drawing.Size(471, 251);
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new System.Drawing.Point(13, 10);
            labelName.Name = LocalizedStrings.GetString(-1570957391);
            labelName.Padding = new Padding(0, 6, 0, 0);
            labelName.Size = new System.Drawing.Size(39, 19);
            labelName.TabIndex = 0;
            labelName.Text = LocalizedStrings.GetString(-1570924492);
            // 
            // labelDescription
            // 
            labelDescription.AutoSize = true;
            labelDescription.Location = new System.Drawing.Point(13, 38);
            labelDescription.Name = LocalizedStrings.GetString(-1570957356);
            labelDescription.Padding = new Padding(0, 6, 0, 0);
            labelDescription.Size = new System.Drawing.Size(69, 19);
            labelDescription.TabIndex = 2;
            labelDescription.Text = LocalizedStrings.GetString(-1570924505);
            // 
            // labelAddress
            // 
            labelAddress.AutoSize = true;
            labelAddress.Location = new System.Drawing.Point(13, 80);
            labelAddress.Name = LocalizedStrings.GetString(-1570957322);
            labelAddress.Padding = new Padding(0, 6, 0, 0);
            labelAddress.Size = new System.Drawing.Size(51, 19);
            labelAddress.TabIndex = 4;
            labelAddress.Text = LocalizedStrings.GetString(-1570924461);
            // 
            // labelDataType
            // 
            labelDataType.AutoSize = true;
            labelDataType.Location = new System.Drawing.Point(13, 136);
            labelDataType.Name = LocalizedStrings.GetString(-1570957330);
            labelDataType.Padding = new Padding(0, 6, 0, 0);
            labelDataType.Size = new System.Drawing.Size(59, 19);
            labelDataType.TabIndex = 13;
            labelDataType.Text = LocalizedStrings.GetString(-1570925312);
            // 
            // labelAddrExt
            // 
            labelAddrExt.AutoSize = true;
            labelAddrExt.Location = new System.Drawing.Point(265, 80);
            labelAddrExt.Name = LocalizedStrings.GetString(-1570935831);
            labelAddrExt.Padding = new Padding(0, 6, 0, 0);
            labelAddrExt.Size = new System.Drawing.Size(60, 19);
            labelAddrExt.TabIndex = 7;
            labelAddrExt.Text = LocalizedStrings.GetString(-1570924425);
            // 
            // labelBitMask
            // 
            labelBitMask.AutoSize = true;
            labelBitMask.Location = new System.Drawing.Point(13, 108);
            labelBitMask.Name = LocalizedStrings.GetString(-1570936262);
            labelBitMask.Padding = new Padding(0, 6, 0, 0);
            labelBitMask.Size = new System.Drawing.Size(49, 19);
            labelBitMask.TabIndex = 9;
            labelBitMask.Text = LocalizedStrings.GetString(-1570924443);
            // 
            // labelLowerLimit
            // 
            labelLowerLimit.AutoSize = true;
            labelLowerLimit.Location = new System.Drawing.Point(13, 190);
            labelLowerLimit.Name = LocalizedStrings.GetString(-1570935818);
            labelLowerLimit.Padding = new Padding(0, 6, 0, 0);
            labelLowerLimit.Size = new System.Drawing.Size(68, 19);
            labelLowerLimit.TabIndex = 21;
            labelLowerLimit.Text = LocalizedStrings.GetString(-1570922603);
            // 
            // labelUpperLimit
            // 
            labelUpperLimit.AutoSize = true;
            labelUpperLimit.Location = new System.Drawing.Point(265, 190);
            labelUpperLimit.Margin = new Padding(3, 0, 16, 0);
            labelUpperLimit.Name = LocalizedStrings.GetString(-1570936352);
            labelUpperLimit.Padding = new Padding(0, 6, 0, 0);
            labelUpperLimit.Size = new System.Drawing.Size(69, 19);
            labelUpperLimit.TabIndex = 23;
            labelUpperLimit.Text = LocalizedStrings.GetString(-1570922623);
            // 
            // labelErrorMask
            // 
            labelErrorMask.AutoSize = true;
            labelErrorMask.Location = new System.Drawing.Point(265, 108);
            labelErrorMask.Name = LocalizedStrings.GetString(-1570936573);
            labelErrorMask.Padding = new Padding(0, 6, 0, 0);
            labelErrorMask.Size = new System.Drawing.Size(61, 19);
            labelErrorMask.TabIndex = 11;
            labelErrorMask.Text = LocalizedStrings.GetString(-1570925250);
            // 
            // labelFormat
            // 
            labelFormat.AutoSize = true;
            labelFormat.Location = new System.Drawing.Point(13, 163);
            labelFormat.Name = LocalizedStrings.GetString(-1570935160);
            labelFormat.Padding = new Padding(0, 6, 0, 0);
            labelFormat.Size = new System.Drawing.Size(46, 19);
            labelFormat.TabIndex = 17;
            labelFormat.Text = LocalizedStrings.GetString(-1570918303);
            // 
            // labelUnit
            // 
            labelUnit.AutoSize = true;
            labelUnit.Location = new System.Drawing.Point(265, 163);
            labelUnit.Name = LocalizedStrings.GetString(-1570935137);
            labelUnit.Padding = new Padding(0, 6, 0, 0);
            labelUnit.Size = new System.Drawing.Size(32, 19);
            labelUnit.TabIndex = 19;
            labelUnit.Text = LocalizedStrings.GetString(-1570922563);
            // 
            // labelMatrixDim
            // 
            labelMatrixDim.AutoSize = true;
            labelMatrixDim.Location = new System.Drawing.Point(13, 243);
            labelMatrixDim.Margin = new Padding(3, 0, 16, 0);
            labelMatrixDim.Name = LocalizedStrings.GetString(-1570922592);
            labelMatrixDim.Padding = new Padding(0, 8, 0, 0);
            labelMatrixDim.Size = new System.Drawing.Size(70, 21);
            labelMatrixDim.TabIndex = 29;
            labelMatrixDim.Text = LocalizedStrings.GetString(-1570922542);
            // 
            // labelConversion
            // 
            labelConversion.AutoSize = true;
            labelConversion.Location = new System.Drawing.Point(13, 218);
            labelConversion.Name = LocalizedStrings.GetString(-1570957568);
            labelConversion.Padding = new Padding(0, 6, 0, 0);
            labelConversion.Size = new System.Drawing.Size(68, 19);
            labelConversion.TabIndex = 25;
            labelConversion.Text = LocalizedStrings.GetString(-1570922545);
            // 
            // tableLayout
            // 
            tableLayout.AutoSize = true;
            tableLayout.ColumnCount = 7;
            tableLayout.ColumnStyles.Add(new ColumnStyle());
            tableLayout.ColumnStyles.Add(new ColumnStyle());
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayout.ColumnStyles.Add(new ColumnStyle());
            tableLayout.ColumnStyles.Add(new ColumnStyle());
            tableLayout.ColumnStyles.Add(new ColumnStyle());
            tableLayout.ColumnStyles.Add(new ColumnStyle());
            tableLayout.Controls.Add(this.mSelectBaseButton, 2, 2);
            tableLayout.Controls.Add(labelAddress, 0, 2);
            tableLayout.Controls.Add(this.mDescription, 1, 1);
            tableLayout.Controls.Add(labelDescription, 0, 1);
            tableLayout.Controls.Add(this.mName, 1, 0);
            tableLayout.Controls.Add(labelName, 0, 0);
            tableLayout.Controls.Add(this.mVarAddr, 1, 2);
            tableLayout.Controls.Add(this.mDataTypeChooser, 1, 4);
            tableLayout.Controls.Add(labelDataType, 0, 4);
            tableLayout.Controls.Add(labelBitMask, 0, 3);
            tableLayout.Controls.Add(this.mBitMask, 1, 3);
            tableLayout.Controls.Add(labelFormat, 0, 5);
            tableLayout.Controls.Add(this.mFormatChooser, 1, 5);
            tableLayout.Controls.Add(labelLowerLimit, 0, 6);
            tableLayout.Controls.Add(this.mLowerLimit, 1, 6);
            tableLayout.Controls.Add(labelConversion, 0, 7);
            tableLayout.Controls.Add(labelMatrixDim, 0, 8);
            tableLayout.Controls.Add(this.mMatrixDlg, 1, 8);
            tableLayout.Controls.Add(this.mCmChooser, 1, 7);
            tableLayout.Controls.Add(labelAddrExt, 3, 2);
            tableLayout.Controls.Add(labelErrorMask, 3, 3);
            tableLayout.Controls.Add(labelUnit, 3, 5);
            tableLayout.Controls.Add(labelUpperLimit, 3, 6);
            tableLayout.Controls.Add(this.mVarAddrMask, 4, 2);
            tableLayout.Controls.Add(this.mErrorMask, 4, 3);
            tableLayout.Controls.Add(this.mUnitChooser, 4, 5);
            tableLayout.Controls.Add(this.mUpperLimit, 4, 6);
            tableLayout.Controls.Add(this.mEditCMButton, 6, 7);
            tableLayout.Controls.Add(this.mNewCMButton, 5, 7);
            tableLayout.Controls.Add(labelRawValue, 0, 9);
            tableLayout.Controls.Add(this.mRawValue, 1, 9);
            tableLayout.Controls.Add(labelArrow, 2, 9);
            tableLayout.Controls.Add(this.labelVarAddr, 3, 9);
            tableLayout.Controls.Add(this.mByteOrderChooser, 4, 4);
            tableLayout.Controls.Add(labelByteOrder, 3, 4);
            tableLayout.Dock = DockStyle.Fill;
            tableLayout.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayout.Location = new System.Drawing.Point(0, 0);
            tableLayout.Name = LocalizedStrings.GetString(-1570952693);
            tableLayout.Padding = new Padding(10);
            tableLayout.RowCount = 10;
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayout.Size = new System.Drawing.Size(476, 309);
            tableLayout.TabIndex = 0;
            // 
            // mSelectBaseButton
            // 
            this.mSelectBaseButton.Location = new System.Drawing.Point(218, 83);
            this.mSelectBaseButton.Name = LocalizedStrings.GetString(-1570923070);
            this.mSelectBaseButton.Size = new System.Drawing.Size(22, 22);
            this.mSelectBaseButton.TabIndex = 6;
            this.mSelectBaseButton.UseVisualStyleBackColor = true;
            this.mSelectBaseButton.Click += new EventHandler(this.mSelectBaseButton_Click);
            // 
            // mDescription
            // 
            this.mDescription.AcceptsReturn = true;
            tableLayout.SetColumnSpan(this.mDescription, 6);
            this.mDescription.Dock = DockStyle.Top;
            this.mDescription.Location = new System.Drawing.Point(102, 41);
            this.mDescription.Multiline = true;
            this.mDescription.Name = LocalizedStrings.GetString(-1570961271);
            this.mDescription.PromptText = LocalizedStrings.GetString(-1570922727);
            this.mDescription.Size = new System.Drawing.Size(361, 36);
            this.mDescription.TabIndex = 3;
            // 
            // mName
            // 
            tableLayout.SetColumnSpan(this.mName, 6);
            this.mName.Dock = DockStyle.Top;
            this.mName.Location = new System.Drawing.Point(102, 13);
            this.mName.MaxLength = 1024;
            this.mName.Name = LocalizedStrings.GetString(-1570920621);
            this.mName.PromptText = LocalizedStrings.GetString(-1570922694);
            this.mName.Size = new System.Drawing.Size(361, 22);
            this.mName.TabIndex = 1;
            this.mName.TextChanged += new EventHandler(this.control_Changed);
            // 
            // mVarAddr
            // 
            this.mVarAddr.Location = new System.Drawing.Point(102, 83);
            this.mVarAddr.Name = LocalizedStrings.GetString(-1570922661);
            this.mVarAddr.Size = new System.Drawing.Size(110, 22);
            this.mVarAddr.TabIndex = 5;
            this.mVarAddr.TextChanged += new EventHandler(this.control_Changed);
            // 
            // mDataTypeChooser
            // 
            this.mDataTypeChooser.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mDataTypeChooser.FormattingEnabled = true;
            this.mDataTypeChooser.Location = new System.Drawing.Point(102, 139);
            this.mDataTypeChooser.Name = LocalizedStrings.GetString(-1570920634);
            this.mDataTypeChooser.Size = new System.Drawing.Size(110, 21);
            this.mDataTypeChooser.TabIndex = 14;
            this.mDataTypeChooser.SelectionChangeCommitted += new EventHandler(this.control_Changed);
            // 
            // mBitMask
            // 
            this.mBitMask.AllowOnlyHexFormat = true;
            this.mBitMask.Location = new System.Drawing.Point(102, 111);
            this.mBitMask.MaxLength = 16;
            this.mBitMask.Name = LocalizedStrings.GetString(-1570923054);
            this.mBitMask.Size = new System.Drawing.Size(110, 22);
            this.mBitMask.TabIndex = 10;
            this.mBitMask.TextChanged += new EventHandler(this.control_Changed);
            // 
            // mFormatChooser
            // 
            this.mFormatChooser.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.mFormatChooser.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.mFormatChooser.FormattingEnabled = true;
            this.mFormatChooser.Location = new System.Drawing.Point(102, 166);
            this.mFormatChooser.Name = LocalizedStrings.GetString(-1570916462);
            this.mFormatChooser.Size = new System.Drawing.Size(110, 21);
            this.mFormatChooser.Sorted = true;
            this.mFormatChooser.TabIndex = 18;
            this.mFormatChooser.SelectedIndexChanged += new EventHandler(this.control_Changed);
            this.mFormatChooser.TextUpdate += new EventHandler(this.control_Changed);
            // 
            // mLowerLimit
            // 
            this.mLowerLimit.Location = new System.Drawing.Point(102, 193);
            this.mLowerLimit.Name = LocalizedStrings.GetString(-1570922677);
            this.mLowerLimit.Size = new System.Drawing.Size(110, 22);
            this.mLowerLimit.TabIndex = 22;
            this.mLowerLimit.TextChanged += new EventHandler(this.control_Changed);
            // 
            // mMatrixDlg
            // 
            this.mMatrixDlg.AutoSize = true;
            tableLayout.SetColumnSpan(this.mMatrixDlg, 6);
            this.mMatrixDlg.Location = new System.Drawing.Point(99, 243);
            this.mMatrixDlg.Margin = new Padding(0);
            this.mMatrixDlg.Name = LocalizedStrings.GetString(-1570922640);
            this.mMatrixDlg.Size = new System.Drawing.Size(58, 29);
            this.mMatrixDlg.TabIndex = 30;
            this.mMatrixDlg.ValueChanged += new EventHandler(this.control_Changed);
            // 
            // mCmChooser
            // 
            this.mCmChooser.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.mCmChooser.AutoCompleteSource = AutoCompleteSource.ListItems;
            tableLayout.SetColumnSpan(this.mCmChooser, 4);
            this.mCmChooser.Dock = DockStyle.Top;
            this.mCmChooser.FormattingEnabled = true;
            this.mCmChooser.Location = new System.Drawing.Point(102, 220);
            this.mCmChooser.Margin = new Padding(3, 2, 2, 0);
            this.mCmChooser.Name = LocalizedStrings.GetString(-1570922643);
            this.mCmChooser.Size = new System.Drawing.Size(312, 21);
            this.mCmChooser.TabIndex = 26;
            this.mCmChooser.SelectedIndexChanged += new EventHandler(this.control_Changed);
            this.mCmChooser.TextUpdate += new EventHandler(this.control_Changed);
            // 
            // mVarAddrMask
            // 
            tableLayout.SetColumnSpan(this.mVarAddrMask, 3);
            this.mVarAddrMask.Hexadecimal = true;
            this.mVarAddrMask.Location = new System.Drawing.Point(353, 83);
            this.mVarAddrMask.Name = LocalizedStrings.GetString(-1570922856);
            this.mVarAddrMask.Size = new System.Drawing.Size(50, 22);
            this.mVarAddrMask.TabIndex = 8;
            // 
            // mErrorMask
            // 
            this.mErrorMask.AllowOnlyHexFormat = true;
            tableLayout.SetColumnSpan(this.mErrorMask, 3);
            this.mErrorMask.Location = new System.Drawing.Point(353, 111);
            this.mErrorMask.MaxLength = 16;
            this.mErrorMask.Name = LocalizedStrings.GetString(-1570925268);
            this.mErrorMask.Size = new System.Drawing.Size(110, 22);
            this.mErrorMask.TabIndex = 12;
            this.mErrorMask.TextChanged += new EventHandler(this.control_Changed);
            // 
            // mUnitChooser
            // 
            this.mUnitChooser.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.mUnitChooser.AutoCompleteSource = AutoCompleteSource.ListItems;
            tableLayout.SetColumnSpan(this.mUnitChooser, 3);
            this.mUnitChooser.FormattingEnabled = true;
            this.mUnitChooser.Location = new System.Drawing.Point(353, 166);
            this.mUnitChooser.Name = LocalizedStrings.GetString(-1570922828);
            this.mUnitChooser.Size = new System.Drawing.Size(110, 21);
            this.mUnitChooser.Sorted = true;
            this.mUnitChooser.TabIndex = 20;
            this.mUnitChooser.SelectedIndexChanged += new EventHandler(this.control_Changed);
            this.mUnitChooser.TextUpdate += new EventHandler(this.control_Changed);
            // 
            // mUpperLimit
            // 
            tableLayout.SetColumnSpan(this.mUpperLimit, 3);
            this.mUpperLimit.Location = new System.Drawing.Point(353, 193);
            this.mUpperLimit.Name = LocalizedStrings.GetString(-1570922842);
            this.mUpperLimit.Size = new System.Drawing.Size(110, 22);
            this.mUpperLimit.TabIndex = 24;
            this.mUpperLimit.TextChanged += new EventHandler(this.control_Changed);
            // 
            // mEditCMButton
            // 
            this.mEditCMButton.Location = new System.Drawing.Point(442, 219);
            this.mEditCMButton.Margin = new Padding(1);
            this.mEditCMButton.Name = LocalizedStrings.GetString(-1570957765);
            this.mEditCMButton.Size = new System.Drawing.Size(23, 23);
            this.mEditCMButton.TabIndex = 28;
            this.mEditCMButton.UseVisualStyleBackColor = true;
            this.mEditCMButton.Click += new EventHandler(this.mEditCMButton_Click);
            // 
            // mNewCMButton
            // 
            this.mNewCMButton.Location = new System.Drawing.Point(417, 219);
            this.mNewCMButton.Margin = new Padding(1);
            this.mNewCMButton.Name = LocalizedStrings.GetString(-1570924408);
            this.mNewCMButton.Size = new System.Drawing.Size(23, 23);
            this.mNewCMButton.TabIndex = 27;
            this.mNewCMButton.UseVisualStyleBackColor = true;
            this.mNewCMButton.Click += new EventHandler(this.mNewCMButton_Click);
            // 
            // labelRawValue
            // 
            labelRawValue.AutoSize = true;
            labelRawValue.Location = new System.Drawing.Point(13, 272);
            labelRawValue.Name = LocalizedStrings.GetString(-1570922837);
            labelRawValue.Padding = new Padding(0, 6, 0, 0);
            labelRawValue.Size = new System.Drawing.Size(49, 19);
            labelRawValue.TabIndex = 31;
            labelRawValue.Text = LocalizedStrings.GetString(-1570922787);
            // 
            // mRawValue
            // 
            this.mRawValue.Location = new System.Drawing.Point(102, 275);
            this.mRawValue.Name = LocalizedStrings.GetString(-1570922803);
            this.mRawValue.Size = new System.Drawing.Size(110, 22);
            this.mRawValue.TabIndex = 32;
            // 
            // labelArrow
            // 
            labelArrow.AutoSize = true;
            labelArrow.Location = new System.Drawing.Point(218, 272);
            labelArrow.Name = LocalizedStrings.GetString(-1570961457);
            labelArrow.Padding = new Padding(0, 6, 0, 0);
            labelArrow.Size = new System.Drawing.Size(15, 19);
            labelArrow.TabIndex = 33;
            labelArrow.Text = LocalizedStrings.GetString(-1570922768);
            // 
            // labelVarAddr
            // 
            this.labelVarAddr.AutoSize = true;
            tableLayout.SetColumnSpan(this.labelVarAddr, 4);
            this.labelVarAddr.Location = new System.Drawing.Point(265, 272);
            this.labelVarAddr.Name = LocalizedStrings.GetString(-1570922760);
            this.labelVarAddr.Padding = new Padding(0, 6, 0, 0);
            this.labelVarAddr.Size = new System.Drawing.Size(31, 19);
            this.labelVarAddr.TabIndex = 34;
            this.labelVarAddr.Text = LocalizedStrings.GetString(-1570922774);
            // 
            // mByteOrderChooser
            // 
            tableLayout.SetColumnSpan(this.mByteOrderChooser, 3);
            this.mByteOrderChooser.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mByteOrderChooser.FormattingEnabled = true;
            this.mByteOrderChooser.Location = new System.Drawing.Point(353, 139);
            this.mByteOrderChooser.Name = LocalizedStrings.GetString(-1570957952);
            this.mByteOrderChooser.Size = new System.Drawing.Size(110, 21);
            this.mByteOrderChooser.TabIndex = 16;
            // 
            // labelByteOrder
            // 
            labelByteOrder.AutoSize = true;
            labelByteOrder.Location = new System.Drawing.Point(265, 136);
            labelByteOrder.Name = LocalizedStrings.GetString(-1570922977);
            labelByteOrder.Padding = new Padding(0, 6, 0, 0);
            labelByteOrder.Size = new System.Drawing.Size(62, 19);
            labelByteOrder.TabIndex = 15;
            labelByteOrder.Text = LocalizedStrings.GetString(-1570923007);
            // 
            // MeasurementDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 378);
            this.Name = LocalizedStrings.GetString(-1570925222);
            this.ShowIcon = true;
            this.ButtonClicked += new EventHandler(this.dlg_ButtonClicked);
            this.Controls.SetChildIndex(this.Tabs, 0);
            this.Tabs.ResumeLayout(false);
            this.MainTabPage.ResumeLayout(false);
            this.MainTabPage.PerformLayout();
            ((ISupportInitialize)this.errorProvider).EndInit();
            tableLayout.ResumeLayout(false);
            tableLayout.PerformLayout();
            ((ISupportInitialize)this.mVarAddrMask).EndInit();
            ((ISupportInitialize)this.mRawValue).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
