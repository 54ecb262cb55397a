using System;

namespace bravelia.Comm.LIN
{
    /// <summary>
    /// Data of the FrameReceived event of an ILINProvider.
    /// </summary>
    public sealed class LINEventArgs : EventArgs
    {
        public readonly LINFrame Frame;

        public LINEventArgs(LINFrame frame)
        {
            Frame = frame;
        }
    }
}
