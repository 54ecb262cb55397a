/*
 * Drives a CAN channel through PrimaryNativeLibrary. isAvailable obtains a handle for the
 * configured channel, applies classic or FD bit timing, and only then publishes the handle in
 * mHandle. open stores the configuration, runs isAvailable and, on success, starts a background
 * task running mRxWorker. That task polls the handle, pushes accepted frames into mRxQueue and
 * signals mRxEvent, and onReceive takes them out one at a time. close sets mHandle to -1 first,
 * which ends the worker loop, waits for the task, then flushes the handle and passes it to Open.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace bravelia.Comm.CAN.Kvaser
{
    public sealed class KvaserCAN : CANProvider
    {
        /// <summary>
        /// Bit 31 of a canID marks an extended identifier in this class; send strips it with
        /// ID_MASK before writing, and mRxWorker sets it again on received frames flagged EXT.
        /// </summary>
        private const uint EXT_BIT = 0x80000000u;
        private const uint ID_MASK = 0x7FFFFFFFu;
        /// <summary>
        /// Passed to Probe on each worker pass; it bounds each wait, so the loop comes back
        /// regularly to recheck mHandle.
        /// </summary>
        private const uint READ_TIMEOUT = 200;
        private readonly PrimaryNativeLibrary mNativeMethods = new PrimaryNativeLibrary();
        /// <summary>
        /// A value of -1 means not open; it is volatile because the worker thread reads it as its
        /// stop signal while close writes it on another thread.
        /// </summary>
        private volatile int mHandle = -1;
        private Task mTask;
        private readonly Queue<CANFrame> mRxQueue = new Queue<CANFrame>();
        /// <summary>
        /// Set by isAvailable; send adds the FDF and BRS flags only while it is true.
        /// </summary>
        private bool mFD;
        
        #region CTor

        public KvaserCAN() : base(){}

        #endregion


        public override bool isAvailable()
        {
            // Once a handle is published, later calls return at once without any native call.
            if (mHandle >= 0)
                return true;
            lock (this)
            {
                CanOpenFlags flags = CanOpenFlags.CAN_OPEN_ACCEPT_VIRTUAL;
                // FD mode is chosen when either an FD baud rate or explicit FD bit timing is
                // configured.
                mFD = mConfig.BaudrateFD != CANFDBaudrate.NotUsed || mConfig.FDBitRateConfig != null;
                // NonISO falls back to false when FDBitRateConfig is null, so a configuration with
                // only an FD baud rate opens with CAN_OPEN_CAN_FD.
                if (mFD)
                    flags |= mConfig.FDBitRateConfig?.NonISO ?? false ? CanOpenFlags.CAN_OPEN_CAN_FD_NONISO : CanOpenFlags.CAN_OPEN_CAN_FD;
                int handle = mNativeMethods.SetMode(mConfig.Channel, flags);
                if (handle < 0)
                    throw new CANConfigException(mConfig.BusId, StringPool.LoadString(-487489801));
                try
                {
                    CanStatus status = CanStatus.OK;
                    // When Baudrate is at or below NotSet, no timing is applied, but the handle is
                    // still passed to Close below.
                    if (mConfig.Baudrate > CANBaudrate.NotSet)
                    {
                        string bitRateStr = mConfig.GetBitRateStr();
                        if (mFD)
                        {
                            // The FD path throws if the Configure delegate is null; the GetStatus
                            // delegate is not checked.
                            if (mNativeMethods.Configure == null)
                                throw new CANConfigException(mConfig.BusId, StringPool.LoadString(-487489835));
                            var fdBitRateConfig = mConfig.FDBitRateConfig;
                            // With explicit timing, the nominal Brp, TSeg1, TSeg2 and Sjw go to
                            // GetStatus and the data-phase values go to Configure. Otherwise both
                            // phases are set from the enum baud rates through setBitrate.
                            if (fdBitRateConfig != null)
                            {
                                var nom = fdBitRateConfig.Nominal;
                                if ((status = mNativeMethods.GetStatus(handle, nom.Brp, nom.TSeg1, nom.TSeg2, nom.Sjw, 1, 0)) != CanStatus.OK)
                                    throw new CANConfigException(mConfig.BusId, string.Format(StringPool.LoadString(-487489846), bitRateStr, status));
                                var dat = fdBitRateConfig.Data;
                                if ((status = mNativeMethods.Configure(handle, dat.Brp, dat.TSeg1, dat.TSeg2, dat.Sjw)) != CanStatus.OK)
                                    throw new CANConfigException(mConfig.BusId, string.Format(StringPool.LoadString(-487490018), bitRateStr, status));
                            }
                            else
                            {
                                if ((status = mNativeMethods.GetStatus(handle, PrimaryNativeLibrary.setBitrate((int)mConfig.Baudrate), 0, 0, 0, 0, 0)) != CanStatus.OK)
                                    throw new CANConfigException(mConfig.BusId, string.Format(StringPool.LoadString(-487489940), bitRateStr, status));
                                if ((status = mNativeMethods.Configure(handle, PrimaryNativeLibrary.setBitrate((int)mConfig.BaudrateFD), 0, 0, 0)) != CanStatus.OK)
                                    throw new CANConfigException(mConfig.BusId, string.Format(StringPool.LoadString(-487490018), bitRateStr, status));
                            }
                        }
                        else if ((status = mNativeMethods.Seek(handle, (int)mConfig.Baudrate)) != CanStatus.OK)
                            throw new CANConfigException(mConfig.BusId, string.Format(StringPool.LoadString(-487490125), bitRateStr, status));
                    }
                    // Every configuration that gets this far reaches Close, and a failure here
                    // also lands in the catch below.
                    if ((status = mNativeMethods.Close(handle)) != CanStatus.OK)
                        throw new CANConfigException(mConfig.BusId, string.Format(StringPool.LoadString(-487490151), status));
                    // mHandle is assigned only after every step succeeded, so the fast path never
                    // sees a half-configured handle.
                    mHandle = handle;
                }
                catch
                {
                    // handle is always non-negative here, because the negative case threw before
                    // the try; it is passed to Open, as in close, before the exception is
                    // rethrown.
                    if (handle >= 0)
                        mNativeMethods.Open(handle);
                    throw;
                }
                return mHandle >= 0;
            }
        }

        public override bool open(CANConfiguration config)
        {
            base.open(config);
            // mConfig is assigned after base.open and before isAvailable reads it.
            mConfig = config;
            bool avail = isAvailable();
            if (avail)
            {
                base.start();
                // The worker starts only after base.start and runs until close sets mHandle to -1.
                mTask = Task.Factory.StartNew(mRxWorker);
            }
            return avail;
        }

        public override void close()
        {
            base.stop();
            if (mHandle < 0)
                return;
            int handle = mHandle;
            // Clearing mHandle before the wait makes the worker's loop condition fail. The worker
            // then exits once its current Probe or read returns.
            mHandle = -1;
            mTask?.Wait();
            mTask?.Dispose();
            mTask = null;
            // Taken under the same lock as isAvailable, so teardown and setup of the handle do not
            // interleave.
            lock (this)
            {
                mNativeMethods.Flush(handle);
                mNativeMethods.Open(handle);
            }
            // Frames still queued from the closed session are dropped.
            lock (mRxQueue)
            {
                mRxQueue.Clear();
            }
        }

        public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
        {
            if (mHandle < 0)
                return 0;
            // For example, canID 0x80000123 gives EXT and writes id 0x123, while 0x123 gives STD.
            BlockInfo flags = (canID & EXT_BIT) > 0 ? BlockInfo.EXT : BlockInfo.STD;
            // The type flags are ignored when not in FD mode or when type is not above CAN20B. So
            // a classic bus sends plain frames even with the FD | BRS default.
            if (mFD && type > FrameType.CAN20B)
            {
                if ((type & FrameType.FD) > 0)
                    flags |= BlockInfo.FDF;
                if ((type & FrameType.BRS) > 0)
                    flags |= BlockInfo.BRS;
            }
            // Any write failure returns 0; on success the count comes from base.hasSent.
            if (mNativeMethods.WriteBlock(mHandle, canID & ID_MASK, data, (uint)data.Length, flags) != CanStatus.OK)
                return 0;
            return base.hasSent(new CANFrame(ref mConfig.BusId, canID, data, true, type));
        }

        private void mRxWorker()
        {
            // 65 bytes holds the 64-byte FD maximum; longer frames are skipped below, and the
            // buffer is reused for every read.
            byte[] data = new byte[65];
            while (mHandle >= 0)
            {
                // Only when Probe returns OK does the inner loop run, reading until no message is
                // left.
                if (mNativeMethods.Probe(mHandle, READ_TIMEOUT) == CanStatus.OK)
                {
                    int received = 0;
                    while (true)
                    {
                        if (mHandle < 0)
                            break;
                        // A non-OK read ends the drain and control goes back to Probe.
                        if (mNativeMethods.ReadBlock(mHandle, out uint id, data, out uint length, out BlockInfo flags, out _) != CanStatus.OK)
                            break;
                        // Frames flagged ERROR_FRAME, TXACK, TXRQ or DELAY_MSG are skipped.
                        if ((flags & (BlockInfo.ERROR_FRAME | BlockInfo.TXACK | BlockInfo.TXRQ | BlockInfo.DELAY_MSG)) == 0)
                        {
                            // An id of uint.MaxValue, or a length of 0 or above 64, is skipped
                            // without being counted.
                            if (id == uint.MaxValue)
                                continue;
                            if (length == 0 || length > 64)
                                continue;
                            if ((flags & BlockInfo.EXT) > 0)
                                id |= EXT_BIT;
                            // type always keeps CAN20B, with FD and BRS added from the flags; for
                            // example, FDF with BRS gives CAN20B | FD | BRS.
                            FrameType type = FrameType.CAN20B;
                            if ((flags & BlockInfo.FDF) > 0)
                                type |= FrameType.FD;
                            if ((flags & BlockInfo.BRS) > 0)
                                type |= FrameType.BRS;
                            received++;
                            lock (mRxQueue)
                            {
                                mRxQueue.Enqueue(new CANFrame(ref mConfig.BusId, id, data, (byte)length, false, type));
                            }
                        }
                    }
                    // mRxEvent is signalled once per drained batch, not once per frame.
                    if (received > 0)
                        mRxEvent.Set();
                }
            }
        }

        /// <summary>
        /// Does not block: it returns 0 with a frame, or -1 with null when the queue is empty.
        /// </summary>
        public override int onReceive(out CANFrame frame)
        {
            frame = null;
            lock (mRxQueue)
            {
                if (mRxQueue.Count > 0)
                {
                    frame = mRxQueue.Dequeue();
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// base.Dispose runs before the native library is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            mNativeMethods.Dispose();
        }
    }
}
