using System;
using System.Collections.Generic;
using bravelia.ASAP2.XCP;
using bravelia.Helpers;

namespace bravelia.Comm.XCP
{
    /// <summary>
    /// Byte order of the transport header fields (LEN, CTR).
    /// </summary>
    public enum XCP_ALIGNMENT
    {
        XCP_BYTEORDER_INTEL,
        XCP_BYTEORDER_MOTOROLA,
    }

    /// <summary>
    /// One XCP packet sent or received: the transport header is taken off, Ctr holds its counter
    /// (0 when the header has none) and Data the packet from its PID/command code on.
    /// </summary>
    public class XCPFrame : Frame
    {
        public XCPType Type;
        public string Port;
        public ushort Ctr;

        public XCPFrame() : base(null, false) { }

        /// <summary>
        /// data still starts with the transport header given by header (none on CAN).
        /// </summary>
        public XCPFrame(XCPType type, string port, byte[] data, bool isTx, XCP_HEADER_LEN header) : base(data, isTx)
        {
            Type = type;
            Port = port;
            int size = getHeaderSize(header);
            if (size == 0 || data.Length < size)
                return;
            int len = getPacketLength(header, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL, data, 0);
            Ctr = getCounter(header, XCP_ALIGNMENT.XCP_BYTEORDER_INTEL, data, 0);
            Data = new byte[Math.Max(0, Math.Min(len, data.Length - size))];
            Buffer.BlockCopy(data, size, Data, 0, Data.Length);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4}", getTimeStr(), IsTx ? "Tx" : "Rx", Type, Ctr, getDataStr());
        }

        /// <summary>
        /// Bytes the transport header takes: none on CAN, LEN and CTR words on Ethernet, the
        /// configured layout on SxI.
        /// </summary>
        public static int getHeaderSize(XCP_HEADER_LEN header)
        {
            switch (header)
            {
                case XCP_HEADER_LEN.HEADER_LEN_BYTE: return 1;
                case XCP_HEADER_LEN.HEADER_LEN_CTR_BYTE:
                case XCP_HEADER_LEN.HEADER_LEN_FILL_BYTE:
                case XCP_HEADER_LEN.HEADER_LEN_WORD: return 2;
                case XCP_HEADER_LEN.HEADER_LEN_CTR_WORD:
                case XCP_HEADER_LEN.HEADER_LEN_FILL_WORD: return 4;
                default: return 0;
            }
        }

        static bool isWordHeader(XCP_HEADER_LEN header)
        {
            return header == XCP_HEADER_LEN.HEADER_LEN_WORD || header == XCP_HEADER_LEN.HEADER_LEN_CTR_WORD || header == XCP_HEADER_LEN.HEADER_LEN_FILL_WORD;
        }

        static ushort readField(byte[] data, int offset, int size, XCP_ALIGNMENT alignment)
        {
            if (size == 1)
                return data[offset];
            return alignment == XCP_ALIGNMENT.XCP_BYTEORDER_INTEL
                ? (ushort)(data[offset] | data[offset + 1] << 8)
                : (ushort)(data[offset] << 8 | data[offset + 1]);
        }

        static void writeField(byte[] data, int offset, int size, ushort value)
        {
            data[offset] = (byte)value;
            if (size > 1)
                data[offset + 1] = (byte)(value >> 8);
        }

        internal static int getPacketLength(XCP_HEADER_LEN header, XCP_ALIGNMENT alignment, byte[] data, int offset)
        {
            return readField(data, offset, isWordHeader(header) ? 2 : 1, alignment);
        }

        internal static ushort getCounter(XCP_HEADER_LEN header, XCP_ALIGNMENT alignment, byte[] data, int offset)
        {
            switch (header)
            {
                case XCP_HEADER_LEN.HEADER_LEN_CTR_BYTE: return data[offset + 1];
                case XCP_HEADER_LEN.HEADER_LEN_CTR_WORD: return readField(data, offset + 2, 2, alignment);
                default: return 0;
            }
        }

        /// <summary>
        /// Builds a complete frame: the transport header (with ctr where the layout has a
        /// counter), the marshalled packet, then additionalData.
        /// </summary>
        public static byte[] toByteArray<T>(XCP_HEADER_LEN header, ushort ctr, T packet, byte[] additionalData = null) where T : class
        {
            return toByteArray(header, ctr, Extensions.convertToByte(packet, additionalData));
        }

        /// <summary>
        /// Puts the transport header in front of an already built packet.
        /// </summary>
        public static byte[] toByteArray(XCP_HEADER_LEN header, ushort ctr, byte[] packet)
        {
            int size = getHeaderSize(header);
            if (size == 0)
                return packet;
            var res = new byte[size + packet.Length];
            int fieldSize = isWordHeader(header) ? 2 : 1;
            writeField(res, 0, fieldSize, (ushort)packet.Length);
            if (header == XCP_HEADER_LEN.HEADER_LEN_CTR_BYTE || header == XCP_HEADER_LEN.HEADER_LEN_CTR_WORD)
                writeField(res, fieldSize, fieldSize, ctr);
            Buffer.BlockCopy(packet, 0, res, size, packet.Length);
            return res;
        }
    }

    /// <summary>
    /// Reassembles packets from a byte stream (TCP, SxI) or splits a datagram holding several
    /// packets (UDP). Each call takes the new bytes (or null) and returns the next whole packet;
    /// call again with null until it returns false.
    /// </summary>
    public class XCPReceiveBuffer
    {
        readonly XCP_HEADER_LEN mHeader;
        readonly XCP_ALIGNMENT mAlignment;
        readonly List<byte> mBuffer = new List<byte>();

        public XCPReceiveBuffer(XCP_HEADER_LEN header, XCP_ALIGNMENT alignment)
        {
            mHeader = header;
            mAlignment = alignment;
        }

        public void reset()
        {
            lock (mBuffer)
                mBuffer.Clear();
        }

        public bool getFrameFromData(XCPType type, string port, byte[] data, out XCPFrame frame)
        {
            frame = null;
            lock (mBuffer)
            {
                if (data != null)
                    mBuffer.AddRange(data);
                int size = XCPFrame.getHeaderSize(mHeader);
                if (size == 0)
                {
                    if (mBuffer.Count == 0)
                        return false;
                    frame = new XCPFrame(type, port, mBuffer.ToArray(), false, XCP_HEADER_LEN.NONE);
                    mBuffer.Clear();
                    return true;
                }
                if (mBuffer.Count < size)
                    return false;
                var head = mBuffer.GetRange(0, size).ToArray();
                int len = XCPFrame.getPacketLength(mHeader, mAlignment, head, 0);
                if (mBuffer.Count < size + len)
                    return false;
                frame = new XCPFrame(type, port, mBuffer.GetRange(size, len).ToArray(), false, XCP_HEADER_LEN.NONE)
                {
                    Ctr = XCPFrame.getCounter(mHeader, mAlignment, head, 0)
                };
                mBuffer.RemoveRange(0, size + len);
                return true;
            }
        }
    }
}
