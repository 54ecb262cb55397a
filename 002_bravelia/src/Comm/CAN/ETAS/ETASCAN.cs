using System;
using System.IO;

namespace bravelia.Comm.CAN.ETAS
{
    /// <summary>
    /// CAN on ETAS hardware through the vendor's library at BasePath. Its binding to that library
    /// is not here yet: it lists no hardware and does not open.
    /// </summary>
    public sealed class ETASCAN : CANProvider
    {
        public static readonly string BasePath = Path.Combine(Environment.SystemDirectory, "vxlapi.dll");

        public override bool isAvailable()
        {
            return false;
        }

        public override bool open(CANConfiguration config)
        {
            base.open(config);
            return isAvailable();
        }

        public override void close()
        {
            stop();
        }

        public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
        {
            return 0;
        }

        public override int onReceive(out CANFrame frame)
        {
            frame = null;
            return -1;
        }
    }
}
