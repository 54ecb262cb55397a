/*
 * Shows numeric properties as hex text and parses hex text back, choosing the target type from the
 * property being edited.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace bravelia.Helpers
{
    /// <summary>
    /// Converts byte as hex
    /// </summary>
    public sealed class TCHexType : TypeConverter
    {
        public TCHexType()
            : base()
        {
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// X2 pads to at least two uppercase digits: 10 becomes "0x0A" and 4096 becomes "0x1000".
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return string.Format("0x{0:X2}", value);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Needs a context with a PropertyDescriptor, because the property's type picks the parse;
        /// the "0x" or "0X" prefix is optional.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                foreach (System.Attribute attr in context.PropertyDescriptor.Attributes)
                    if (attr is DefaultValueAttribute)
                    {
                        object orgValue = ((DefaultValueAttribute)attr).Value;
                    }

                string text = (string)value;
                // HexNumber parsing accepts no prefix, so the prefix is stripped first.
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    text = text.Substring(2);

                try
                {
                    // Only UInt64, UInt32, UInt16 and byte properties are parsed here; "0x1F" on a
                    // byte property returns 31, and any other property type falls through to the
                    // base converter.
                    if (context.PropertyDescriptor.PropertyType == typeof(UInt64))
                        return UInt64.Parse(text, NumberStyles.HexNumber);
                    else if (context.PropertyDescriptor.PropertyType == typeof(UInt32))
                        return UInt32.Parse(text, NumberStyles.HexNumber);
                    else if (context.PropertyDescriptor.PropertyType == typeof(UInt16))
                        return UInt16.Parse(text, NumberStyles.HexNumber);
                    else if (context.PropertyDescriptor.PropertyType == typeof(byte))
                        return Byte.Parse(text, NumberStyles.HexNumber);
                }
                catch (Exception e)
                {
                    // Bad digits or a value too large for the type, such as "1FF" for a byte, are
                    // rethrown as ApplicationException. The message names the text and the type,
                    // and the original exception becomes the inner exception.
                    throw new ApplicationException(
                        String.Format("Cannot convert '{0}' to {1}! {2}", value, context.PropertyDescriptor.PropertyType.Name, e.Message),
                        e);
                }

            }
            // Non-string values also go to the base converter.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
