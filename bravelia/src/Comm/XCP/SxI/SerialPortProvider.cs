using System;
using System.IO.Ports;
using System.Threading;
using bravelia.ASAP2.XCP;

namespace bravelia.Comm.XCP.SxI
{
    public sealed class SxIEventArgs : EventArgs
    {
        public readonly byte[] Data;

        public SxIEventArgs(byte[] data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// A serial line carrying XCP on SxI.
    /// </summary>
    public interface ISxIProvider : IDisposable
    {
        string Port { get; }

        /// <summary>
        /// Raised with the bytes as they arrive; getFrameFromData cuts them into packets.
        /// </summary>
        event EventHandler<SxIEventArgs> SxIDataReceived;

        bool open();

        /// <summary>
        /// Sends a complete frame (header included); returns the bytes sent.
        /// </summary>
        int sendMsg(byte[] data);

        bool getFrameFromData(XCPType type, string port, byte[] data, out XCPFrame frame);

        /// <summary>
        /// Drops the bytes of an incomplete packet.
        /// </summary>
        void reset();
    }

    /// <summary>
    /// XCP on SxI over a serial port, framed as the A2L XCP_ON_SxI header says.
    /// </summary>
    public sealed class SerialPortProvider : ISxIProvider
    {
        readonly SerialPort mPort;
        readonly XCPReceiveBuffer mBuffer;
        readonly int mHandshakeDelay;

        public string Port => mPort.PortName;

        public XCP_HEADER_LEN HeaderLen { get; }

        public event EventHandler<SxIEventArgs> SxIDataReceived;

        /// <summary>
        /// handshakeDelay: ms to wait after opening with a hardware handshake before sending.
        /// </summary>
        public SerialPortProvider(string port, A2LXCP_ON_SxI sxi, Handshake handshake, int handshakeDelay)
        {
            HeaderLen = sxi?.HeaderLen ?? XCP_HEADER_LEN.HEADER_LEN_BYTE;
            mBuffer = new XCPReceiveBuffer(HeaderLen, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL);
            mHandshakeDelay = handshakeDelay;
            mPort = new SerialPort(port, (int)(sxi?.Baudrate ?? 115200), Parity.None, 8, StopBits.One) { Handshake = handshake };
            mPort.DataReceived += onDataReceived;
        }

        public bool open()
        {
            try
            {
                if (!mPort.IsOpen)
                {
                    mPort.Open();
                    // Mono's SerialPort never raises DataReceived: a reader polls for it.
                    if (Type.GetType("Mono.Runtime") != null)
                        new Thread(pollReceived) { IsBackground = true, Name = "SxI " + mPort.PortName }.Start();
                    if (mPort.Handshake != Handshake.None && mHandshakeDelay > 0)
                        Thread.Sleep(mHandshakeDelay);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        void pollReceived()
        {
            try
            {
                while (mPort.IsOpen)
                {
                    if (mPort.BytesToRead > 0)
                        onDataReceived(mPort, null);
                    else
                        Thread.Sleep(1);
                }
            }
            catch (Exception)
            {
            }
        }

        void onDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                int n = mPort.BytesToRead;
                if (n <= 0)
                    return;
                var data = new byte[n];
                n = mPort.Read(data, 0, n);
                if (n < data.Length)
                    Array.Resize(ref data, n);
                SxIDataReceived?.Invoke(this, new SxIEventArgs(data));
            }
            catch (Exception)
            {
            }
        }

        public int sendMsg(byte[] data)
        {
            if (!open())
                return 0;
            mPort.Write(data, 0, data.Length);
            return data.Length;
        }

        public bool getFrameFromData(XCPType type, string port, byte[] data, out XCPFrame frame)
        {
            return mBuffer.getFrameFromData(type, port, data, out frame);
        }

        public void reset()
        {
            mBuffer.reset();
        }

        public void Dispose()
        {
            mPort.DataReceived -= onDataReceived;
            mPort.Dispose();
        }
    }
}
