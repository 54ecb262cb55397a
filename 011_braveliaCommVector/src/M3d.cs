using System;

namespace bravelia.Comm.Vector
{
    /// <summary>
    /// Values are the hardware type codes reported by the interface driver; the adapters cast the
    /// configured hardware type to a byte and then to this enum to name the bus.
    /// </summary>
    public enum HWType : byte
    {
        NONE = 0,
        Virtual = 1,

        CANcardX = 2,

        /// <summary>
        /// Description attributes hold display names with characters that cannot appear in an
        /// identifier; formatting the enum itself still yields the member name.
        /// </summary>
        [System.ComponentModel.Description("CAN-AC2-PCI")]
        CANAC2PCI = 6,

        CANcardY = 12,
        CANcardXL = 15,
        CANcaseXL = 21,

        [System.ComponentModel.Description("CANboardXL, CANboardXL PCIe")]
        CANBOARDXL = 25,

        [System.ComponentModel.Description("CANboardXL pxi")]
        CANBOARDXL_PXI = 27,

        VN2600 = 29,
        /// <summary>
        /// Shares the code 29 with VN2600, so a device reporting 29 formats under whichever of the
        /// two names enum formatting picks, not necessarily VN2610.
        /// </summary>
        VN2610 = 29,
        VN3300 = 37,
        VN3600 = 39,
        VN7600 = 41,
        CANcardXLe = 43,
        VN8900 = 45,
        VN8950 = 47,
        VN2640 = 53,
        VN1610 = 55,
        VN1630 = 57,
        VN1640 = 59,
        VN8970 = 61,
        VN1611 = 63,
        VN5240 = 64,
        VN5610 = 65,
        VN5620 = 66,
        VN7570 = 67,
        VN5650 = 68,
        IPCLIENT = 69,
        VX1121 = 73,
        VX1131 = 75,
        VT6204 = 77,
        VN1630_LOG = 79,
        VN7610 = 81,
        VN7572 = 83,
        VN8972 = 85,
        VN0601 = 87,
        VN5640 = 89,
        VX0312 = 91,
        VN8800 = 95,
        IPCL8800 = 96,
        IPSRV8800 = 97,
        CSMCAN = 98,
        VN5610A = 101,
        VN7640 = 102,
        VX1135 = 104,
        VN4610 = 105,
        VT6306 = 107,
        VT6104A = 108,
        VN5430 = 109,
        VTSSERVICE = 110,
        VN1530 = 112,
        VN1531 = 113,
        VX1161A = 114,
        VX1161B = 115,
    }
}

namespace bravelia.Comm.CAN.Vector
{
    /// <summary>
    /// CAN adapter over the driver; the available flag gates send and receive so calls made after
    /// close or a failed open do nothing instead of reaching the driver.
    /// </summary>
    public sealed class VectorCAN : CANProvider
    {
        private global::CanDriver driver;
        private volatile bool available;

        public VectorCAN()
        {
            // The driver is handed the base receive event at construction, so it exists before any
            // configuration is known.
            this.driver = new global::CanDriver(mRxEvent);
        }

        public override bool isAvailable()
        {
            // Each call reopens the driver with the current configuration and caches the outcome
            // for the send and receive paths.
            this.available = this.driver.Open(this.mConfig);
            return this.available;
        }

        public override bool open(CANConfiguration config)
        {
            base.open(config);
            this.mConfig = config;
            // A hardware type above 255 is truncated by the byte cast, and an unlisted code
            // formats as its plain number.
            global::bravelia.Comm.Vector.HWType hwType = (global::bravelia.Comm.Vector.HWType)(byte)this.mConfig.HardwareType;
            // The bus name is built before opening so that frames and logs carry it; the channel
            // is shown one-based, so channel 0 appears as 1.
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
                // The base receive loop starts only after a successful open; on failure the
                // adapter stays stopped and open returns false.
                base.start();
            }

            return result;
        }

        public override void close()
        {
            // Stopping the base loop and clearing the flag before closing the driver keeps the
            // loop from reading a closed driver.
            base.stop();
            this.available = false;
            this.driver.Close();
        }

        public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
        {
            // A partial write, where the driver reports fewer bytes than given, counts as a
            // failure and is not recorded as sent.
            if (!this.available || data.Length != this.driver.Send(canID, data, type))
            {
                return 0;
            }

            // Only fully sent frames are reported back to the base with the bus name, marked as
            // transmitted.
            return base.hasSent(new CANFrame(ref this.mConfig.BusId, canID, data, true, type));
        }

        public override int onReceive(out CANFrame frame)
        {
            frame = null;
            if (!this.available || !this.driver.Receive(out frame))
            {
                // Returns -1 with a null frame when closed or when nothing was read; 0 means frame
                // holds a received frame.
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
                    // Checksum kinds other than Classic and Enhanced have no driver mode and fail
                    // at send time.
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

            // Payloads longer than the configured DLC are rejected with an exception, while a
            // closed adapter silently returns 0.
            if (data.Length > this.mConfig.DLC)
            {
                throw new Exception(string.Format(global::StringTable.Get(1953588998), data.Length, this.mConfig.DLC));
            }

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
