/*
 * Defines byte-order values and two property-grid converters that limit the offered choices: one
 * lists big and little endian only, and the other also offers NotSet.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace bravelia.Helpers
{
    /// <summary>
    /// MSB_FIRST shares value 1 with BIG_ENDIAN, and MSB_LAST shares 2 with LITTLE_ENDIAN, so
    /// either name may appear when a value is turned back into text.
    /// </summary>
    public enum BYTEORDER_TYPE
    {
        [Description("Big endian")]
        BIG_ENDIAN = 1,
        [Description("Little endian")]
        LITTLE_ENDIAN = 2,
        [Description("Big endian")]
        MSB_FIRST = 1,
        [Description("Little endian")]
        MSB_LAST = 2,
        [Description("Not set")]
        NotSet = 0
    }

    /// <summary>
    /// Byte order
    /// </summary>
    public sealed class TCByteOrder : EnumConverter
    {
        public TCByteOrder(System.Type type) : base(type) { ; }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Offers the numeric values 1 and 2 as ints and leaves NotSet out.
            return new StandardValuesCollection(new List<int>() { 
                (int)BYTEORDER_TYPE.MSB_FIRST,
                (int)BYTEORDER_TYPE.MSB_LAST });
        }
    }

    /// <summary>
    /// Byte order including Unspecified (Intel and Motorola)
    /// </summary>
    public sealed class TCByteOrderWithNotSet : EnumConverter
    {

        public TCByteOrderWithNotSet(System.Type type) : base(type) { ; }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // NotSet (0) is listed first, ahead of 1 and 2.
            return new StandardValuesCollection(new List<int>() { 
                (int)BYTEORDER_TYPE.NotSet,
                (int)BYTEORDER_TYPE.MSB_FIRST,
                (int)BYTEORDER_TYPE.MSB_LAST });
        }
    }
}
