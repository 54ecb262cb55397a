// Stand-in for CAN bus hardware: a CAN provider on the loopback bus (see LoopbackBus.cs); every
// SimulatorCAN on the same channel, in this or another process on this machine, receives the
// frames the others send (standard, extended and FD frames).
using System;
using System.Collections.Generic;
using bravelia.Comm.CAN;

namespace Stubs.Bus
{
    public sealed class SimulatorCAN : CANProvider
    {
        /// <summary>
        /// Channels 2n and 2n+1 are wired together, as on a two-channel interface, on port
        /// BasePort + n: the ECU simulator, started for channel 0, opens channel 1.
        /// </summary>
        public const int BasePort = 29500;
        private readonly Queue<CANFrame> mRxQueue = new Queue<CANFrame>();
        private LoopbackBus mBus;
        private bool mFD;

        public override bool isAvailable()
        {
            return mBus != null;
        }

        public override bool open(CANConfiguration config)
        {
            close();
            base.open(config);
            mConfig.BusId = "Simulator_Ch" + (config.Channel + 1);
            mFD = config.BaudrateFD != CANFDBaudrate.NotUsed || config.FDBitRateConfig != null;
            mBus = new LoopbackBus(BasePort + config.Channel / 2, onPacket);
            start();
            return true;
        }

        public override void close()
        {
            stop();
            mBus?.Dispose();
            mBus = null;
            lock (mRxQueue)
                mRxQueue.Clear();
        }

        /// <summary>
        /// Without an FD rate the frame goes as classic CAN; a classic frame carries 8 bytes at most.
        /// </summary>
        public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
        {
            var bus = mBus;
            if (bus == null)
                return 0;
            if (!mFD)
                type = FrameType.CAN20B;
            if ((type & FrameType.FD) == 0 && data.Length > 8)
                return 0;
            byte[] packet = new byte[5 + data.Length];
            BitConverter.GetBytes(canID).CopyTo(packet, 0);
            packet[4] = (byte)type;
            data.CopyTo(packet, 5);
            bus.send(packet);
            return hasSent(new CANFrame(ref mConfig.BusId, canID, data, true, type));
        }

        private void onPacket(byte[] packet)
        {
            byte[] data = new byte[packet.Length - 5];
            Buffer.BlockCopy(packet, 5, data, 0, data.Length);
            lock (mRxQueue)
                mRxQueue.Enqueue(new CANFrame(ref mConfig.BusId, BitConverter.ToUInt32(packet, 0), data, false, (FrameType)packet[4]));
            mRxEvent.Set();
        }

        public override int onReceive(out CANFrame frame)
        {
            lock (mRxQueue)
                frame = mRxQueue.Count > 0 ? mRxQueue.Dequeue() : null;
            return frame != null ? 0 : -1;
        }
    }
}
