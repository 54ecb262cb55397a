using System;
using System.Linq;

namespace bravelia.Comm.LIN
{
    /// <summary>
    /// A LIN frame.
    /// </summary>
    public sealed class LINFrame : Frame
    {
        /// <summary>
        /// The bus the frame was seen on (the configuration's BusId).
        /// </summary>
        public string BusID;
        public readonly byte ID;
        /// <summary>
        /// True when the checksum covered the protected identifier too.
        /// </summary>
        public readonly bool EnhancedChecksum;

        /// <summary>
        /// The first dlc bytes of data are copied, so a driver may reuse its buffer.
        /// </summary>
        public LINFrame(ref string busID, byte id, byte[] data, byte dlc, bool enhancedChecksum, bool isTx = false)
            : base(data.Take(dlc).ToArray(), isTx)
        {
            BusID = busID;
            ID = id;
            EnhancedChecksum = enhancedChecksum;
        }

        public override string ToString()
        {
            return getTimeStr() + " " + BusID + (IsTx ? " Tx " : " Rx ") + LINProvider.toLINIDString(ID) + " "
                + Data.Length + " " + getDataStr();
        }
    }
}
