using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace bravelia.Comm
{
    /// <summary>
    /// A plain Telnet (TCP) connection to an ECU that sends text commands.
    /// </summary>
    public sealed class TelnetClient : IDisposable
    {
        readonly IPEndPoint mRemote;
        readonly TcpClient mClient;

        /// <param name="localPort">0 for any local port</param>
        /// <param name="ttl">time to live of the sent packets</param>
        public TelnetClient(IPAddress address, int port, int localPort, short ttl)
        {
            mRemote = new IPEndPoint(address, port);
            mClient = new TcpClient(address.AddressFamily);
            if (localPort != 0)
                mClient.Client.Bind(new IPEndPoint(address.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, localPort));
            mClient.Client.Ttl = ttl;
        }

        public bool Connect()
        {
            try
            {
                mClient.Connect(mRemote);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends text (ASCII) and returns when it is written.
        /// </summary>
        public bool sendSync(string text)
        {
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(text);
                mClient.GetStream().Write(data, 0, data.Length);
                return true;
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            mClient.Close();
        }
    }
}
