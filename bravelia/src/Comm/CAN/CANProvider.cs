using System;
using System.Threading;
using bravelia.Helpers;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// Base of the CAN drivers: keeps the configuration, runs the receive loop (the driver sets
    /// mRxEvent and returns its frames from onReceive), hands frames to the clients registered
    /// for their ID, counts sent and received frames with the bus load, and logs each frame to
    /// CANFrameQueue.
    /// </summary>
    public abstract class CANProvider : FrameProvider<CANFrame, CANEventArgs>, ICANProvider
    {
        /// <summary>
        /// Bit 31 of a CAN ID marks an extended (29-bit) identifier.
        /// </summary>
        public const uint EXT_ID = 0x80000000;
        /// <summary>
        /// The lengths a CAN FD frame can have above 8 bytes.
        /// </summary>
        private static readonly int[] FDLengths = { 12, 16, 20, 24, 32, 48, 64 };

        protected CANConfiguration mConfig;
        protected readonly MediaType mType = MediaType.CAN;
        private readonly object mLoadLock = new object();
        private long mBits, mMsgs;
        private double mLoadTime, mBitsPerSec;
        private int mMsgPerSec;

        /// <summary>
        /// Stores the configuration; the drivers then open their hardware with it.
        /// </summary>
        public virtual bool open(CANConfiguration config)
        {
            mConfig = config;
            lock (mLoadLock)
            {
                mBits = mMsgs = 0;
                mLoadTime = TimeBase.Elapsed.TotalSeconds;
            }
            return true;
        }

        public abstract int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS);

        public int send(uint canID, byte[] data, bool sendAsCAN20)
        {
            return send(canID, data, sendAsCAN20 ? FrameType.CAN20B : FrameType.FD | FrameType.BRS);
        }

        /// <summary>
        /// Pads data with fillbyte to maxDLC, or else to the next length a CAN FD frame can have,
        /// and sends it.
        /// </summary>
        public int sendMsg(uint canID, byte[] data, bool sendAsCAN20 = false, int maxDLC = 0, byte fillbyte = 0)
        {
            int len = getSendMsgLen(data.Length, maxDLC);
            if (len != data.Length)
            {
                byte[] padded = new byte[len];
                for (int i = data.Length; i < len; ++i)
                    padded[i] = fillbyte;
                Buffer.BlockCopy(data, 0, padded, 0, data.Length);
                data = padded;
            }
            return send(canID, data, sendAsCAN20);
        }

        /// <summary>
        /// Bits and frames per second since the last call.
        /// </summary>
        public void getBusload(out double bitsPerSec, out int msgPerSec)
        {
            lock (mLoadLock)
            {
                double now = TimeBase.Elapsed.TotalSeconds;
                double span = now - mLoadTime;
                if (span >= 0.5)
                {
                    mBitsPerSec = mBits / span;
                    mMsgPerSec = (int)Math.Round(mMsgs / span);
                    mBits = mMsgs = 0;
                    mLoadTime = now;
                }
            }
            bitsPerSec = mBitsPerSec;
            msgPerSec = mMsgPerSec;
        }

        protected override uint getClientID(CANFrame frame)
        {
            return frame.ID;
        }

        protected override CANEventArgs createEventArgs(CANFrame frame)
        {
            return new CANEventArgs(frame);
        }

        protected override void onFrame(CANFrame frame)
        {
            // Frame bits without stuff bits: 47 for an 11-bit ID, 67 for a 29-bit one.
            long bits = ((frame.ID & EXT_ID) != 0 ? 67 : 47) + 8 * frame.Data.Length;
            lock (mLoadLock)
            {
                mBits += bits;
                ++mMsgs;
            }
            CANFrameQueue.Instance.add(frame);
        }

        #region static helpers
        /// <summary>
        /// The length to send len bytes in: at least maxDLC, above 8 the next CAN FD length.
        /// </summary>
        public static int getSendMsgLen(int len, int maxDLC)
        {
            len = Math.Max(len, maxDLC);
            if (len <= 8)
                return len;
            foreach (int fdLen in FDLengths)
                if (len <= fdLen)
                    return fdLen;
            return len;
        }

        /// <summary>
        /// Up to 8 data bytes as one number, the first byte lowest.
        /// </summary>
        public static ulong getDataFromArray(byte[] data)
        {
            ulong value = 0;
            for (int i = Math.Min(data.Length, 8) - 1; i >= 0; --i)
                value = (value << 8) | data[i];
            return value;
        }

        /// <summary>
        /// A CAN ID as hex text; an extended ID ends with 'x', e.g. "0x7E0" or "0x18DA00F1x".
        /// </summary>
        public static string toCANIDString(uint id)
        {
            return (id & EXT_ID) != 0 ? string.Format("0x{0:X8}x", id & 0x1FFFFFFF) : string.Format("0x{0:X3}", id);
        }

        /// <summary>
        /// A command and response ID pair, e.g. "0x7E0/0x7E8".
        /// </summary>
        public static string toCANIDPairString(uint cmdID, uint rspID)
        {
            return toCANIDString(cmdID) + "/" + toCANIDString(rspID);
        }
        #endregion
    }
}
