using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Logging;

namespace bravelia.Diagnose.Comm.DoIp
{
    /// <summary>
    /// Common part of DoIP clients and hosts: the protocol version, the sockets (each in a
    /// Communicator that reads DoIP messages on its own thread) and the handling of what comes in.
    /// </summary>
    public abstract class DoIPBase : IDisposable
    {
        /// <summary>
        /// Wait for an answer (ms).
        /// </summary>
        public static int Timeout = 2000;
        public const int Port = 13400;

        private static readonly ILog log = LogManager.GetLogger(typeof(DoIPBase));
        protected readonly ProtocolVersion mVersion;
        protected readonly List<Communicator> mComms = new List<Communicator>();
        protected TcpListener mListener;

        public delegate void ReceiveHandler(Communicator communicator, EndPoint from, BaseFrame frame);

        protected DoIPBase(ProtocolVersion version)
        {
            mVersion = version;
        }

        /// <summary>
        /// A UDP socket that may send broadcasts and share its port with other sockets.
        /// </summary>
        protected static Socket createBroadcastSocket(AddressFamily family)
        {
            var socket = new Socket(family, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            if (family == AddressFamily.InterNetwork)
                socket.EnableBroadcast = true;
            return socket;
        }

        /// <summary>
        /// The communicators' receive handler: hands each message to OnResponseReceived; what
        /// that throws is logged.
        /// </summary>
        protected void receive(Communicator communicator, EndPoint from, BaseFrame frame)
        {
            try
            {
                OnResponseReceived(communicator, from, frame);
            }
            catch (Exception ex)
            {
                if (log.IsWarnEnabled)
                    log.Warn(frame.Type.ToString(), ex);
            }
        }

        /// <summary>
        /// Logs each message received to the UDS frame log.
        /// </summary>
        public virtual void OnResponseReceived(Communicator aCom, EndPoint aPto, BaseFrame aData)
        {
            UDSFrameQueue.Instance.add(aData);
        }

        public virtual void Dispose()
        {
            lock (mComms)
            {
                foreach (var communicator in mComms)
                    communicator.Dispose();
                mComms.Clear();
            }
        }

        /// <summary>
        /// Answers waited for: the receive thread puts them in, a request takes out the first of
        /// the types it waits for.
        /// </summary>
        public sealed class ResponseEvent
        {
            private readonly List<KeyValuePair<ResponseState, BaseFrame>> mFrames = new List<KeyValuePair<ResponseState, BaseFrame>>();

            public void OnReceived(ResponseState state, BaseFrame frame)
            {
                lock (mFrames)
                {
                    mFrames.Add(new KeyValuePair<ResponseState, BaseFrame>(state, frame));
                    Monitor.PulseAll(mFrames);
                }
            }

            public void clear()
            {
                lock (mFrames)
                    mFrames.Clear();
            }

            /// <summary>
            /// Waits up to timeout ms for a message of one of the types; Timeout if none came.
            /// </summary>
            public ResponseState wait(int timeout, out BaseFrame frame, params DoIPType[] types)
            {
                int end = Environment.TickCount + timeout;
                lock (mFrames)
                {
                    while (true)
                    {
                        int index = mFrames.FindIndex(f => types.Contains(f.Value.Type));
                        if (index >= 0)
                        {
                            var found = mFrames[index];
                            mFrames.RemoveAt(index);
                            frame = found.Value;
                            return found.Key;
                        }
                        int wait = end - Environment.TickCount;
                        if (wait <= 0 || !Monitor.Wait(mFrames, wait))
                        {
                            if (mFrames.Any(f => types.Contains(f.Value.Type)))
                                continue;
                            frame = null;
                            return ResponseState.Timeout;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One socket (UDP, or a TCP connection) with the thread that reads its messages. With
        /// connect the socket connects to the end point, else an unbound, unconnected socket is
        /// bound to it (an accepted connection stays as it is).
        /// </summary>
        public sealed class Communicator : IDisposable
        {
            public readonly Socket Socket;
            public readonly ResponseEvent Event = new ResponseEvent();
            private readonly ReceiveHandler mHandler;
            private readonly Thread mThread;
            private volatile bool mDisposed;

            public Communicator(Socket socket, ReceiveHandler handler, IPEndPoint endPoint, bool connect)
            {
                Socket = socket;
                mHandler = handler;
                if (connect)
                    socket.Connect(endPoint);
                else if (!socket.IsBound && !socket.Connected)
                    socket.Bind(endPoint);
                mThread = new Thread(socket.SocketType == SocketType.Stream ? (ThreadStart)readStream : readDatagrams) { IsBackground = true, Name = "DoIP " + endPoint };
                mThread.Start();
            }

            public bool IsConnected
            {
                get { return !mDisposed && (Socket.SocketType != SocketType.Stream || Socket.Connected); }
            }

            /// <summary>
            /// Sends on the connection (TCP) or to the end point (UDP).
            /// </summary>
            public void sendTo(BaseFrame frame, EndPoint to)
            {
                if (Socket.SocketType == SocketType.Stream)
                    Socket.Send(frame.ToArray());
                else
                    Socket.SendTo(frame.ToArray(), to);
                UDSFrameQueue.Instance.add(frame);
            }

            private void readDatagrams()
            {
                var buffer = new byte[0x10000];
                while (!mDisposed)
                {
                    EndPoint from = new IPEndPoint(Socket.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = Socket.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException)
                    {
                        // A UDP socket reports an unreachable port of an earlier send here.
                        continue;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    dispatch(buffer, length, (IPEndPoint)from);
                }
            }

            private void readStream()
            {
                var buffer = new List<byte>();
                var chunk = new byte[0x10000];
                while (!mDisposed)
                {
                    int length;
                    try
                    {
                        length = Socket.Receive(chunk);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    if (length <= 0)
                        return;
                    buffer.AddRange(chunk.Take(length));
                    int used = dispatch(buffer, buffer.Count, (IPEndPoint)Socket.RemoteEndPoint);
                    buffer.RemoveRange(0, used);
                }
            }

            /// <summary>
            /// Hands every whole message in buffer to the handler and returns the bytes used; a
            /// broken header drops the rest.
            /// </summary>
            private int dispatch(IList<byte> buffer, int length, IPEndPoint from)
            {
                int offset = 0;
                while (offset < length)
                {
                    BaseFrame frame;
                    int consumed;
                    try
                    {
                        frame = BaseFrame.parse(buffer, offset, length - offset, Socket.SocketType, from, out consumed);
                    }
                    catch (FormatException)
                    {
                        return length;
                    }
                    if (frame == null)
                        break;
                    offset += consumed;
                    mHandler(this, from, frame);
                }
                return offset;
            }

            public void Dispose()
            {
                mDisposed = true;
                try
                {
                    if (Socket.SocketType == SocketType.Stream && Socket.Connected)
                        Socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException) { }
                Socket.Close();
            }
        }
    }
}
