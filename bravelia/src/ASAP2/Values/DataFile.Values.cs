using System.Collections.Generic;

namespace bravelia.ASAP2.Values
{
    public abstract partial class DataFile
    {
        HashSet<A2LRECORD_LAYOUT_REF> mChangedValues = new HashSet<A2LRECORD_LAYOUT_REF>();

        public ICollection<A2LRECORD_LAYOUT_REF> ChangedValues => mChangedValues;

        /// <summary>
        /// Writes each value into the file (values the file holds no data for are left out).
        /// </summary>
        public void import(IEnumerable<ICharValue> values)
        {
            foreach (ICharValue value in values)
                CharacteristicValue.setValue(this, value, null);
        }

        partial void clearChanges()
        {
            mChangedValues.Clear();
        }

        partial void cloneChanges()
        {
            mChangedValues = new HashSet<A2LRECORD_LAYOUT_REF>(mChangedValues);
        }
    }
}
