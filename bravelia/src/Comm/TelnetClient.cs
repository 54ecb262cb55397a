using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace bravelia.Comm
{
    /// <summary>
    /// A telnet connection to an ECU that sends lines of text, such as a reset command.
    /// </summary>
    public sealed class TelnetClient : IDisposable
    {
        readonly IPEndPoint endPoint;
        readonly int timeout;
        readonly short ttl;
        TcpClient client;

        /// <param name="timeout">send timeout in ms, 0 for none</param>
        /// <param name="ttl">the IP time to live of the packets sent</param>
        public TelnetClient(IPAddress address, int port, int timeout, short ttl)
        {
            endPoint = new IPEndPoint(address, port);
            this.timeout = timeout;
            this.ttl = ttl;
        }

        public bool Connect()
        {
            try
            {
                client = new TcpClient(endPoint.AddressFamily) { SendTimeout = timeout };
                client.Client.Ttl = ttl;
                client.Connect(endPoint);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends text (ASCII) and returns once it is written.
        /// </summary>
        public bool sendSync(string text)
        {
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(text);
                client.GetStream().Write(data, 0, data.Length);
                return true;
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            client?.Close();
        }
    }
}
