using System;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// Data of the FrameReceived event of an ICANProvider.
    /// </summary>
    public sealed class CANEventArgs : EventArgs
    {
    }
}
