using System.Globalization;
using bravelia.ASAP2;
using bravelia.ASAP2.Values;
using bravelia.Comm;
using bravelia.Helpers;
using bravelia.VaMEditor.Properties;

namespace bravelia.VaMEditor.Controls
{
    /// <summary>
    /// The value shown for a characteristic or measurement in one line.
    /// </summary>
    public static class DesignerPanel
    {
        /// <summary>
        /// The value of node as text in the chosen value format: a characteristic's from dataFile
        /// (a VALUE or ASCII as such, an array as its dimensions), a measurement's last measured
        /// one from master (element arrayIndex, sample scalarIndex; empty while none is there).
        /// The flags tell a physical value below or above the limits (underflow, overflow) and
        /// beyond the extended limits (hardUnderflow, hardOverflow).
        /// </summary>
        public static string getSingleValue(A2LCONVERSION_REF node, IDataFile dataFile, CommMaster master,
            ref bool underflow, ref bool overflow, ref bool hardUnderflow, ref bool hardOverflow, int scalarIndex, int arrayIndex)
        {
            ValueObjectFormat format = Settings.Default.ValueFormat;
            double value, phys;
            DATA_TYPE dataType;
            double lowerEx = node.LowerLimit, upperEx = node.UpperLimit;
            switch (node)
            {
                case A2LCHARACTERISTIC ch:
                    if (dataFile == null)
                        return string.Empty;
                    ICharValue charValue = CharacteristicValue.createValue(dataFile, ch, format);
                    if (charValue == null)
                        return string.Empty;
                    switch (ch.CharType)
                    {
                        case CHAR_TYPE.ASCII:
                            return (string)charValue.Value;
                        case CHAR_TYPE.VALUE:
                            break;
                        default:
                            ValueTable table = ValueTable.from(charValue);
                            return table.Axes != null && table.Axes.Length > 1
                                ? string.Join(" x ", System.Array.ConvertAll(table.Axes, a => a.Length.ToString(CultureInfo.InvariantCulture)))
                                : table.Values.Length.ToString(CultureInfo.InvariantCulture);
                    }
                    value = (double)charValue.Value;
                    dataType = ch.RefRecordLayout?.FncValues?.DataType ?? DATA_TYPE.FLOAT64_IEEE;
                    lowerEx = ch.LowerLimitEx;
                    upperEx = ch.UpperLimitEx;
                    break;
                case A2LMEASUREMENT q:
                    if (master == null)
                        return string.Empty;
                    bool measured = format == ValueObjectFormat.Physical
                        ? master.getDAQPhysValue(q, out value, scalarIndex, arrayIndex)
                        : master.getDAQRawValue(q, out value, scalarIndex, arrayIndex);
                    if (!measured || double.IsNaN(value))
                        return string.Empty;
                    dataType = q.DataType;
                    break;
                default:
                    return string.Empty;
            }

            A2LCOMPU_METHOD method = node.RefCompuMethod ?? A2LCOMPU_METHOD.mDefaultCompuMethod;
            // Table conversions hold raw values in the physical format too.
            bool numeric = method.ConversionType != CONVERSION_TYPE.TAB_VERB && method.ConversionType != CONVERSION_TYPE.TAB_NOINTP;
            phys = format == ValueObjectFormat.Physical && numeric ? value : method.toPhysical(value);
            underflow = phys < node.LowerLimit;
            overflow = phys > node.UpperLimit;
            hardUnderflow = phys < lowerEx;
            hardOverflow = phys > upperEx;
            return A2LCONVERSION_REF.toStringValue(value, format, dataType, method, node.DecimalCount);
        }
    }
}
