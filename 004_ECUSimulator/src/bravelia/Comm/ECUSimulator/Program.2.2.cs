using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using ECUSimulator.Properties;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Logging;
using Extensions = global::bravelia.Helpers.Extensions;

namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        public static partial class XCPSim
        {
            private static readonly ILog log = LogManager.GetLogger(typeof(XCPSim));

            /// <summary>
            /// These sizes follow the marshaled layout of the command structs, so changing a
            /// struct's fields or packing changes them.
            /// </summary>
            private static readonly int shortDownloadHeaderLength = Marshal.SizeOf(typeof(CmdShortDownload));

            private static readonly int downloadHeaderLength = Marshal.SizeOf(typeof(CmdDownload));

            private static readonly int commandBaseSize = Marshal.SizeOf(typeof(CmdBase));

            private static readonly int getIdOverhead = Marshal.SizeOf(typeof(RespGetID));

            /// <summary>
            /// Encoding.ASCII turns any non-ASCII character into '?'.
            /// </summary>
            private static readonly byte[] idBytes = Encoding.ASCII.GetBytes(global::Strings.ct(249447741));

            private static ResourceType resourceType;

            private static IDictionary<CommandCode, CommandEntry> commandTable;

            private static int pendingBytes;

            private static bool isConnected;

            private static bool calPageReadAllowed;

            private static bool calPageWriteAllowed;

            private static bool calPageCopyAllowed;

            /// <summary>
            /// Always holds two entries.
            /// </summary>
            private static uint[] epkAddressBuffer = new uint[2];

            /// <summary>
            /// Keyed by XCP event channel number, so each number maps to at most one event.
            /// </summary>
            internal static Dictionary<ushort, bravelia.ASAP2.XCP.A2LXCP_EVENT> Events = new Dictionary<ushort, bravelia.ASAP2.XCP.A2LXCP_EVENT>();
        }
    }
}
