/*
 * Adapts two external driver classes to the CAN and LIN provider base classes. In each provider,
 * open builds a bus identifier, opens the driver through isAvailable, and starts the base class
 * only if that succeeds. A volatile flag records whether the driver is open. send and onReceive
 * check that flag before touching the driver, and close clears it before closing the driver.
 */
using System;

namespace bravelia.Comm.CAN.Vector
{
    public sealed class VectorCAN : CANProvider
    {
        private global::CanDriver driver;
        private volatile bool available;

        public VectorCAN()
        {
            // The driver gets mRxEvent when it is built, before any configuration is known.
            this.driver = new global::CanDriver(mRxEvent);
        }

        public override bool isAvailable()
        {
            // This calls driver.Open again on every call and overwrites the flag, so a failed open
            // makes later send and onReceive calls refuse work.
            this.available = this.driver.Open(this.mConfig);
            return this.available;
        }

        public override bool open(CANConfiguration config)
        {
            base.open(config);
            // mConfig must be assigned before isAvailable runs, because that method opens the
            // driver with mConfig.
            this.mConfig = config;
            global::bravelia.Comm.Vector.HWType hwType = (global::bravelia.Comm.Vector.HWType)(byte)this.mConfig.HardwareType;
            // The channel is shown one-based in the identifier, so Channel 0 appears as 1.
            this.mConfig.BusId = string.Format(global::StringTable.Get(1953589019), new object[]
            {
                base.GetType().Assembly.GetName()?.Name,
                hwType,
                mType,
                this.mConfig.Channel + 1
            });

            bool result = this.isAvailable();
            if (result)
            {
                // start runs only after the driver opened successfully.
                base.start();
            }

            return result;
        }

        public override void close()
        {
            base.stop();
            // The flag is cleared before Close so that concurrent send or receive calls stop using
            // the driver.
            this.available = false;
            this.driver.Close();
        }

        public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
        {
            // A partial send counts as failure: if an 8-byte payload reports 5 bytes sent, the
            // method returns 0 and hasSent is never called.
            if (!this.available || data.Length != this.driver.Send(canID, data, type))
            {
                return 0;
            }

            return base.hasSent(new CANFrame(ref this.mConfig.BusId, canID, data, true, type));
        }

        public override int onReceive(out CANFrame frame)
        {
            frame = null;
            // A return of -1 means the provider is closed or nothing was received, and frame is
            // left null.
            if (!this.available || !this.driver.Receive(out frame))
            {
                return -1;
            }

            return 0;
        }

        public override void Dispose()
        {
            base.Dispose();
            this.driver.Dispose();
        }
    }
}

namespace bravelia.Comm.LIN.Vector
{
    public sealed class VectorLIN : LINProvider
    {
        private volatile bool available;

        private global::LinDriver driver = new global::LinDriver();

        public VectorLIN()
        {
        }

        private static global::LinDriver.ChecksumMode ToChecksumMode(ChecksumType checksumType)
        {
            switch (checksumType)
            {
                case ChecksumType.Classic:
                    return global::LinDriver.ChecksumMode.Classic;
                case ChecksumType.Enhanced:
                    return global::LinDriver.ChecksumMode.Enhanced;
                default:
                    // Any checksum type other than Classic or Enhanced throws, which also makes
                    // send throw.
                    throw new NotSupportedException(checksumType.ToString());
            }
        }

        public override bool isAvailable()
        {
            this.available = this.driver.Open(this.mConfig);
            return this.available;
        }

        public override bool open(LINConfiguration config)
        {
            base.open(config);
            this.mConfig.BusId = string.Format(global::StringTable.Get(1953589019), new object[]
            {
                base.GetType().Assembly.GetName()?.Name,
                (global::bravelia.Comm.Vector.HWType)(byte)config.HardwareType,
                mType,
                config.Channel + 1
            });

            bool result = this.isAvailable();
            if (result)
            {
                base.start();
            }

            return result;
        }

        public override void close()
        {
            base.stop();
            this.available = false;
            this.driver.Close();
        }

        public override int send(byte id, byte[] data)
        {
            if (!this.available)
            {
                return 0;
            }

            // A payload longer than the configured DLC throws rather than being cut short; for
            // example, 9 bytes with DLC 8 throws.
            if (data.Length > this.mConfig.DLC)
            {
                throw new Exception(string.Format(global::StringTable.Get(1953588998), data.Length, this.mConfig.DLC));
            }

            // The driver's return value is passed straight back as the send result.
            return this.driver.Send(this.mConfig.MasterID, id, data, ToChecksumMode(this.mConfig.ChecksumType));
        }

        public override int onReceive(out LINFrame frame)
        {
            frame = null;
            if (!this.available || !this.driver.Receive(out frame))
            {
                return -1;
            }

            return 0;
        }

        public override void Dispose()
        {
            base.Dispose();
            this.driver.Dispose();
        }
    }
}
