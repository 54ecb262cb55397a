using System;

namespace bravelia.Comm.LIN
{
    /// <summary>
    /// Base of the LIN drivers: keeps the configuration, runs the receive loop (the driver sets
    /// mRxEvent and returns its frames from onReceive), hands frames to the clients registered
    /// for their ID and logs each frame to LINFrameQueue.
    /// </summary>
    public abstract class LINProvider : FrameProvider<LINFrame, LINEventArgs>, ILINProvider
    {
        protected LINConfiguration mConfig;
        protected readonly MediaType mType = MediaType.LIN;

        /// <summary>
        /// Stores the configuration; the drivers then open their hardware with it.
        /// </summary>
        public virtual bool open(LINConfiguration config)
        {
            mConfig = config;
            return true;
        }

        public abstract int send(byte id, byte[] data);

        protected override uint getClientID(LINFrame frame)
        {
            return frame.ID;
        }

        protected override LINEventArgs createEventArgs(LINFrame frame)
        {
            return new LINEventArgs(frame);
        }

        protected override void onFrame(LINFrame frame)
        {
            LINFrameQueue.Instance.add(frame);
        }

        /// <summary>
        /// A LIN ID as hex text, e.g. "0x3C".
        /// </summary>
        public static string toLINIDString(byte id)
        {
            return string.Format("0x{0:X2}", id);
        }
    }
}
