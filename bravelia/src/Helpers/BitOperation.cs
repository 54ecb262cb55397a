using System;

namespace bravelia.Helpers
{
    /// <summary>
    /// A bit mask applied to a raw value and the shift that moves the masked bits afterwards:
    /// a positive count shifts right, a negative one left.
    /// </summary>
    public sealed class BitOperation
    {
        public ulong BitMask;
        public int ShiftCount;

        public BitOperation(ulong bitMask)
        {
            BitMask = bitMask;
        }
    }
}
