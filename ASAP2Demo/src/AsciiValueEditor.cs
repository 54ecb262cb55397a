/*
 * Edits a text characteristic value in a single-line text box and shows how many characters
 * remain. LoadValue fills the box and sets its read-only state. Pressing Enter stores the text
 * into the value, and CommitValue writes it to the parent calibration view's data file, then
 * selects the characteristic's node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AppBase;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Comm;
using bravelia.VaMEditor.Properties;

sealed partial class AsciiValueEditor : UserControl
{
    private ICharValue value; // Value
    /// <summary>
    /// Keeps the label from updating while LoadValue sets the text, because setting Text raises
    /// TextChanged.
    /// </summary>
    private bool initialized; // Initialized

    public AsciiValueEditor()
    {
        InitializeComponent();
    }

    internal void LoadValue(ICharValue value, int maxLength)
    {
        initialized = false;
        this.value = value;
        textBox.MaxLength = maxLength;
        // Trailing whitespace is trimmed for display.
        textBox.Text = ((string)value.Value).TrimEnd();
        bool readOnly = value.Characteristic.isReadOnly();
        textBox.ReadOnly = readOnly;
        textBox.ForeColor = readOnly ? SystemColors.GrayText : SystemColors.WindowText;
        initialized = true;
        if (!readOnly)
            UpdateCharsAvailable();
    }

    private void textBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar != '\r')
            return;
        value.Value = textBox.Text;
        CommitValue(this, value);
    }

    private void UpdateCharsAvailable()
    {
        if (!initialized)
            return;
        // Example: 20 elements with 7 typed characters shows 13 available.
        int available = ((A2LCHARACTERISTIC)value.Characteristic).getNumberOfElements() - textBox.TextLength;
        availableLabel.Text = string.Format(ASAP2Demo.Properties.Resources.strASCIICharsAvailable, available);
    }

    private void textBox_TextChanged(object sender, EventArgs e)
    {
        UpdateCharsAvailable();
    }

    internal static void CommitValue(UserControl control, ICharValue value)
    {
        var characteristic = (A2LCHARACTERISTIC)value.Characteristic;
        CalibrationView view = control.getParent<CalibrationView>();
        IDataFile dataFile = view.GetDataFile();
        // The master write to the RAM page only follows a successful store into the data file, and
        // only when the setting is on and the master can write.
        if (CharacteristicValue.setValue(dataFile, value, null))
        {
            CommMaster master = view.Project.Master;
            if (Settings.Default.WriteValuesDirectToRAMPage && master != null && master.CanWrite)
                master.writeCharacteristic(dataFile, (A2LRECORD_LAYOUT_REF)characteristic, true, null);
        }
        view.SelectNode(value.Characteristic);
    }
}
