// Stand-in for the ETAS CAN driver, whose code and vendor library are not here: it lists no hardware
// and does not open, so the program treats the interface as not installed.
using System;
using System.IO;

namespace bravelia.Comm.CAN.ETAS
{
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
