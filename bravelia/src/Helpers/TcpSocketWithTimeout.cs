using System;
using System.Net;
using System.Net.Sockets;

namespace bravelia.Helpers
{
    /// <summary>
    /// Wrapper to Socket which provides a non-blocking connect and forces no-delay
    /// </summary>
    public sealed class TcpSocketWithTimeout : Socket
    {
        /// <summary>
        /// Contruct a TcpSocket with a forced no-delay and a non-blocking connect
        /// </summary>
        /// <param name="endPoint">end point (address and port) to connect to</param>
        public TcpSocketWithTimeout(EndPoint endPoint, int timeout = 200, short ttl = 32, bool reuseAddress = true)
            : base(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp)
        {
            // Disables Nagle so small frames are sent at once instead of being batched.
            NoDelay = true;
            Ttl = ttl;
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);

            if (reuseAddress)
                SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            // The constructor throws TimeoutException when the connect does not finish within the
            // timeout (default 200 ms).
            if (!TryConnect(endPoint, timeout))
                throw new TimeoutException();
        }

        /// <summary>
        /// Try to connect with timeout
        /// </summary>
        /// <param name="endPoint">End point</param>
        /// <param name="timeout">Timeout</param>
        /// <returns>True if connected successfully, else false</returns>
        public bool TryConnect(EndPoint endPoint, int timeout)
        {
            try
            {
                IAsyncResult connectResult = BeginConnect(endPoint, null, null);
                // Any exception from BeginConnect is swallowed and reported as false; a pending
                // connect is not cancelled after a timeout.
                if (!connectResult.AsyncWaitHandle.WaitOne(timeout) || !connectResult.IsCompleted)
                    return false;
                EndConnect(connectResult);
                return true;
            }
            catch
            {}
            return false;
        }
    }
}
