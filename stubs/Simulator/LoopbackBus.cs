// Stand-in for CAN and LIN bus hardware (the interface cards and the wire between the program and
// an ECU): a bus that links the processes on this machine over loopback TCP. All ends on one port
// see each other's frames; the first end to bind the port also relays for the others, and when
// that process ends the others take over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Stubs.Bus
{
    /// <summary>
    /// One end of a loopback bus: send hands a packet to every other end on the same port, and
    /// onPacket is called (on a reader thread) for each packet from the others.
    /// </summary>
    internal sealed class LoopbackBus : IDisposable
    {
        private readonly int mPort;
        private readonly Action<byte[]> mOnPacket;
        private readonly object mSendLock = new object();
        private volatile bool mClosed;
        private TcpClient mClient;
        private readonly Thread mReader;

        internal LoopbackBus(int port, Action<byte[]> onPacket)
        {
            mPort = port;
            mOnPacket = onPacket;
            connect();
            mReader = new Thread(readLoop) { IsBackground = true, Name = "LoopbackBus " + port };
            mReader.Start();
        }

        private void connect()
        {
            for (int attempt = 0; ; ++attempt)
            {
                Relay.tryStart(mPort);
                try
                {
                    var client = new TcpClient { NoDelay = true };
                    client.Connect(IPAddress.Loopback, mPort);
                    // The relay answers with an empty packet once it hands this end the others' packets.
                    if (Relay.read(client.GetStream()) == null)
                        throw new SocketException();
                    mClient = client;
                    return;
                }
                catch (SocketException) when (attempt < 50 && !mClosed)
                {
                    Thread.Sleep(100);
                }
            }
        }

        internal void send(byte[] packet)
        {
            lock (mSendLock)
            {
                try
                {
                    Relay.write(mClient.GetStream(), packet);
                }
                catch (Exception) when (!mClosed)
                {
                    // The relaying process has gone; the reader reconnects.
                }
            }
        }

        private void readLoop()
        {
            while (!mClosed)
            {
                try
                {
                    byte[] packet;
                    while ((packet = Relay.read(mClient.GetStream())) != null)
                        mOnPacket(packet);
                }
                catch (Exception)
                {
                }
                if (mClosed)
                    break;
                lock (mSendLock)
                {
                    mClient.Close();
                    try
                    {
                        connect();
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                }
            }
        }

        public void Dispose()
        {
            mClosed = true;
            mClient?.Close();
            if (mReader != Thread.CurrentThread)
                mReader.Join(1000);
        }

        /// <summary>
        /// The relay of one port: it hands each packet from one end to all other ends. Only one
        /// process can bind the port; in the others tryStart does nothing.
        /// </summary>
        private sealed class Relay
        {
            private static readonly Dictionary<int, Relay> mRelays = new Dictionary<int, Relay>();
            private readonly List<NetworkStream> mEnds = new List<NetworkStream>();

            [DllImport("libc")]
            private static extern int setsockopt(IntPtr socket, int level, int name, ref int value, int length);

            internal static void tryStart(int port)
            {
                lock (mRelays)
                {
                    if (mRelays.ContainsKey(port))
                        return;
                    var listener = new TcpListener(IPAddress.Loopback, port);
                    // SO_REUSEADDR alone (Mono's ReuseAddress adds SO_REUSEPORT, which lets two
                    // processes listen): the port can be bound again while the connections of a
                    // relay that ended still linger.
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        int one = 1;
                        setsockopt(listener.Server.Handle, 1, 2, ref one, sizeof(int));
                    }
                    try
                    {
                        listener.Start();
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    var relay = new Relay();
                    mRelays[port] = relay;
                    new Thread(() => relay.acceptLoop(listener)) { IsBackground = true, Name = "LoopbackBus relay " + port }.Start();
                }
            }

            private void acceptLoop(TcpListener listener)
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    var stream = client.GetStream();
                    lock (mEnds)
                    {
                        mEnds.Add(stream);
                        write(stream, new byte[0]);
                    }
                    new Thread(() => relayLoop(client, stream)) { IsBackground = true }.Start();
                }
            }

            private void relayLoop(TcpClient client, NetworkStream from)
            {
                try
                {
                    byte[] packet;
                    while ((packet = read(from)) != null)
                        lock (mEnds)
                            foreach (var to in mEnds)
                                if (to != from)
                                {
                                    try
                                    {
                                        write(to, packet);
                                    }
                                    catch (Exception)
                                    {
                                        // That end has gone; its own loop removes it.
                                    }
                                }
                }
                catch (Exception)
                {
                }
                lock (mEnds)
                    mEnds.Remove(from);
                client.Close();
            }

            /// <summary>
            /// A packet is its length (2 bytes, low first) and its bytes.
            /// </summary>
            internal static void write(Stream stream, byte[] packet)
            {
                byte[] buffer = new byte[packet.Length + 2];
                buffer[0] = (byte)packet.Length;
                buffer[1] = (byte)(packet.Length >> 8);
                Buffer.BlockCopy(packet, 0, buffer, 2, packet.Length);
                stream.Write(buffer, 0, buffer.Length);
            }

            /// <summary>
            /// Null at the end of the stream.
            /// </summary>
            internal static byte[] read(Stream stream)
            {
                byte[] head = readExactly(stream, 2);
                return head == null ? null : readExactly(stream, head[0] | (head[1] << 8));
            }

            private static byte[] readExactly(Stream stream, int count)
            {
                byte[] buffer = new byte[count];
                for (int done = 0; done < count;)
                {
                    int n = stream.Read(buffer, done, count - done);
                    if (n <= 0)
                        return null;
                    done += n;
                }
                return buffer;
            }
        }
    }
}
