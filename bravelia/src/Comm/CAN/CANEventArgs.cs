using System;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// Data of the FrameReceived event of an ICANProvider.
    /// </summary>
    public sealed class CANEventArgs : EventArgs
    {
        public readonly CANFrame Frame;

        public CANEventArgs(CANFrame frame)
        {
            Frame = frame;
        }
    }
}
