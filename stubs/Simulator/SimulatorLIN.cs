// Stand-in for LIN bus hardware: a LIN provider on the loopback bus (see LoopbackBus.cs); every
// SimulatorLIN on the same channel, in this or another process on this machine, receives the
// frames the others send.
using System;
using System.Collections.Generic;
using bravelia.Comm.LIN;

namespace Stubs.Bus
{
    public sealed class SimulatorLIN : LINProvider
    {
        /// <summary>
        /// Channels 2n and 2n+1 are wired together, as on a two-channel interface, on port
        /// BasePort + n.
        /// </summary>
        public const int BasePort = 29600;
        private readonly Queue<LINFrame> mRxQueue = new Queue<LINFrame>();
        private LoopbackBus mBus;

        public override bool isAvailable()
        {
            return mBus != null;
        }

        public override bool open(LINConfiguration config)
        {
            close();
            base.open(config);
            mConfig.BusId = "Simulator_LIN" + (config.Channel + 1);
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

        public override int send(byte id, byte[] data)
        {
            var bus = mBus;
            if (bus == null || data.Length > 8)
                return 0;
            byte[] packet = new byte[2 + data.Length];
            packet[0] = id;
            packet[1] = (byte)mConfig.ChecksumType;
            data.CopyTo(packet, 2);
            bus.send(packet);
            return hasSent(new LINFrame(ref mConfig.BusId, id, data, (byte)data.Length, mConfig.ChecksumType == ChecksumType.Enhanced, true));
        }

        private void onPacket(byte[] packet)
        {
            byte[] data = new byte[packet.Length - 2];
            Buffer.BlockCopy(packet, 2, data, 0, data.Length);
            lock (mRxQueue)
                mRxQueue.Enqueue(new LINFrame(ref mConfig.BusId, packet[0], data, (byte)data.Length, (ChecksumType)(sbyte)packet[1] == ChecksumType.Enhanced));
            mRxEvent.Set();
        }

        public override int onReceive(out LINFrame frame)
        {
            lock (mRxQueue)
                frame = mRxQueue.Count > 0 ? mRxQueue.Dequeue() : null;
            return frame != null ? 0 : -1;
        }
    }
}
