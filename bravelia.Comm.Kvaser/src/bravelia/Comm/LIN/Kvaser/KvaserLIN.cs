/*
 * Drives a LIN channel as master through SecondaryNativeLibrary. isAvailable opens the channel
 * with LIN_OPEN_MASTER, applies the baud rate through Reset, then calls Stop. On any failure it
 * hands over to ReleaseHandle, which clears mAvailable and resets mHandle to -1. send and
 * onReceive use the handle directly and do nothing while mAvailable is false; close clears that
 * flag before releasing the handle.
 */
namespace bravelia.Comm.LIN.Kvaser
{
    public sealed class KvaserLIN : LINProvider
    {
        private readonly SecondaryNativeLibrary mNativeMethods = new SecondaryNativeLibrary();
        /// <summary>
        /// Together with mAvailable, this gates the fast path in isAvailable.
        /// </summary>
        private volatile int mHandle = -1;
        /// <summary>
        /// Passed by ref to every ReadData call and reused across reads.
        /// </summary>
        private PackedHeader mTime = new PackedHeader();
        private volatile bool mAvailable = false;
        private string mFWVersion;
        
        #region CTor

        public KvaserLIN() { }
        #endregion


        public override bool isAvailable()
        {
            if (mAvailable && mHandle >= 0)
                return true;
            lock (this)
            {
                // The handle is stored before it is checked; a negative result leaves mHandle
                // negative and mAvailable false.
                mHandle = mNativeMethods.SetOption(mConfig.Channel, Config.LIN_OPEN_MASTER);
                mAvailable = mHandle >= 0;
                if (!mAvailable)
                    return false;
                LinStatus status = mNativeMethods.Reset(mHandle, mConfig.Baudrate);
                if (status != LinStatus.LIN_OK)
                    return ReleaseHandle();

                status = mNativeMethods.Stop(mHandle);
                // Formatted with the one-based channel number before Stop's status is checked, so
                // it is set even when Stop failed.
                mFWVersion = string.Format(StringPool.LoadString(-487490052), mConfig.Channel + 1);
                if (status != LinStatus.LIN_OK)
                    return ReleaseHandle();
                // status is LIN_OK here, so this line always stores and returns true.
                return mAvailable = status == LinStatus.LIN_OK;
            }
        }

        /// <summary>
        /// Clears mAvailable and releases the handle; returns false for a failed isAvailable to pass on.
        /// </summary>
        private bool ReleaseHandle()
        {
            mAvailable = false;
            mNativeMethods.Pause(mHandle);
            mNativeMethods.Start(mHandle);
            mHandle = -1;
            return false;
        }

        public override bool open(LINConfiguration config)
        {
            base.open(config);
            // Called through the ILINProvider interface.
            bool avail = ((ILINProvider)this).isAvailable();
            if (avail)
                base.start();
            return avail;
        }

        public override void close()
        {
            base.stop();
            // Cleared first, so send and onReceive refuse new work before the handle is released.
            mAvailable = false;
            if (mHandle < 0)
                return;
            lock (this)
                ReleaseHandle();
        }

        public override int send(byte id, byte[] data)
        {
            if (!mAvailable)
                return 0;
            // Returns the full data length on success and 0 otherwise, never a partial count.
            LinStatus status = mNativeMethods.WriteData(mHandle, id, data, (uint)data.Length);
            if (status != LinStatus.LIN_OK)
                return 0;
            return data.Length;
        }

        public override int onReceive(out LINFrame frame)
        {
            frame = null;
            if (!mAvailable)
                return -1;
            lock (this)
            {
                // A new 8-byte buffer, the LIN maximum, is made on each call, so each LINFrame
                // gets its own array.
                byte[] data = new byte[8];
                LinStatus status = mNativeMethods.ReadData(mHandle, out uint id, data, out uint DLC, out LinFrameFlags flags, ref mTime);
                // Any flags value at or above BAD_CHECKSUM is treated as a bad frame, which relies
                // on the enum's numeric order.
                if (status != LinStatus.LIN_OK || flags >= LinFrameFlags.BAD_CHECKSUM)
                    return -1;
                // The enhanced checksum is chosen only when ChecksumType is Enhanced.
                frame = new LINFrame(ref mConfig.BusId, (byte)id, data, (byte)DLC, mConfig.ChecksumType == ChecksumType.Enhanced);
                return 0;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            mNativeMethods.Dispose();
        }
    }
}
