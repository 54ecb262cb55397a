/*
 * Adapts a CANRxReader to the CANProvider interface: open initializes the reader and starts the
 * base provider only when that succeeds. A volatile connected flag, set by isAvailable and cleared
 * by close, gates send and onReceive.
 */
using System;

namespace bravelia.Comm.CAN.NIXNET {
    public sealed class NIXNET : CANProvider {

        private readonly CANRxReader mReader;

        private volatile bool mConnected;

        public NIXNET() {
            mReader = new CANRxReader(mRxEvent);
        }

        public override bool isAvailable() {
            // Each call re-initializes the reader with mConfig.
            mConnected = mReader.Initialize(mConfig);
            return mConnected;
        }

        public override bool open(CANConfiguration config) {
            // base.open runs before isAvailable, which reads mConfig.
            base.open(config);
            Boolean available = isAvailable();
            if(available) {
                base.start();
            }
            return available;
        }

        public override void close() {
            base.stop();
            mConnected = false;
            mReader.Shutdown();
        }

        public override int send(UInt32 canID, Byte[] data, FrameType type = FrameType.CAN20B) {
            // A transmit count different from data.Length is treated as failure and returns 0.
            if(!mConnected || data.Length != mReader.Transmit(canID, data, type))
                return 0;
            return base.hasSent(new CANFrame(ref mConfig.BusId, canID, data, true, type));
        }

        public override int onReceive(out CANFrame frame) {
            frame = null;
            // -1 means not connected or no frame read; 0 means a frame was read.
            if(!mConnected || !mReader.TryRead(out frame))
                return -1;
            return 0;
        }

        public override void Dispose() {
            base.Dispose();
            mReader.Dispose();
        }
    }
}
