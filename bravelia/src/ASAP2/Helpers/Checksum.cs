using System.ComponentModel;

namespace bravelia.ASAP2.Helpers
{
    /// <summary>
    /// Checksum calculation types. The values 1..9 and 0xFF are the XCP BUILD_CHECKSUM type codes
    /// (IF_DATA XCP CHECKSUM); CCP_ADD_12 is the checksum of the CCP BUILD_CHKSUM command.
    /// </summary>
    public enum ChecksumType
    {
        [Description("Add byte into byte")]
        ADD_11 = 0x01,
        [Description("Add byte into word")]
        ADD_12 = 0x02,
        [Description("Add byte into dword")]
        ADD_14 = 0x03,
        [Description("Add word into word")]
        ADD_22 = 0x04,
        [Description("Add word into dword")]
        ADD_24 = 0x05,
        [Description("Add dword into dword")]
        ADD_44 = 0x06,
        [Description("CRC-16")]
        CRC_16 = 0x07,
        [Description("CRC-16 CCITT")]
        CRC_16_CITT = 0x08,
        [Description("CRC-32")]
        CRC_32 = 0x09,
        [Description("User defined")]
        USER_DEFINED = 0xFF,
        /// <summary>CCP: the bytes added into a word (the CCP reference checksum).</summary>
        [Description("CCP (add byte into word)")]
        CCP_ADD_12 = 0x100,
    }

    /// <summary>
    /// Builds the checksums an ECU answers to BUILD_CHECKSUM (XCP) and BUILD_CHKSUM (CCP).
    /// </summary>
    public static class Checksum
    {
        static readonly ushort[] mCRC16Table = buildTable16(0xA001);     // CRC-16 (ARC), reflected 0x8005
        static readonly ushort[] mCRC16CITTTable = buildTable16CITT(0x1021);
        static readonly uint[] mCRC32Table = buildTable32(0xEDB88320);

        /// <summary>
        /// Builds the checksum of type over len bytes of data starting at offset. Multi-byte
        /// elements (ADD_22, ADD_24, ADD_44) are read in host (Intel) order, and a remainder
        /// shorter than one element is ignored. size receives the checksum's width in bytes, or 0
        /// for a type that cannot be built here (USER_DEFINED), which returns 0.
        /// </summary>
        public static uint buildChecksum(ChecksumType type, byte[] data, int offset, int len, ref byte size)
        {
            uint sum = 0;
            int end = offset + len;
            switch (type)
            {
                case ChecksumType.ADD_11:
                    for (int i = offset; i < end; ++i)
                        sum += data[i];
                    size = 1;
                    return sum & 0xFF;
                case ChecksumType.ADD_12:
                case ChecksumType.CCP_ADD_12:
                    for (int i = offset; i < end; ++i)
                        sum += data[i];
                    size = 2;
                    return sum & 0xFFFF;
                case ChecksumType.ADD_14:
                    for (int i = offset; i < end; ++i)
                        sum += data[i];
                    size = 4;
                    return sum;
                case ChecksumType.ADD_22:
                    for (int i = offset; i + 1 < end; i += 2)
                        sum += (uint)(data[i] | data[i + 1] << 8);
                    size = 2;
                    return sum & 0xFFFF;
                case ChecksumType.ADD_24:
                    for (int i = offset; i + 1 < end; i += 2)
                        sum += (uint)(data[i] | data[i + 1] << 8);
                    size = 4;
                    return sum;
                case ChecksumType.ADD_44:
                    for (int i = offset; i + 3 < end; i += 4)
                        sum += (uint)(data[i] | data[i + 1] << 8 | data[i + 2] << 16 | data[i + 3] << 24);
                    size = 4;
                    return sum;
                case ChecksumType.CRC_16:
                    {
                        ushort crc = 0;
                        for (int i = offset; i < end; ++i)
                            crc = (ushort)((crc >> 8) ^ mCRC16Table[(crc ^ data[i]) & 0xFF]);
                        size = 2;
                        return crc;
                    }
                case ChecksumType.CRC_16_CITT:
                    {
                        ushort crc = 0xFFFF;
                        for (int i = offset; i < end; ++i)
                            crc = (ushort)((crc << 8) ^ mCRC16CITTTable[((crc >> 8) ^ data[i]) & 0xFF]);
                        size = 2;
                        return crc;
                    }
                case ChecksumType.CRC_32:
                    {
                        uint crc = 0xFFFFFFFF;
                        for (int i = offset; i < end; ++i)
                            crc = (crc >> 8) ^ mCRC32Table[(crc ^ data[i]) & 0xFF];
                        size = 4;
                        return ~crc;
                    }
                default:
                    size = 0;
                    return 0;
            }
        }

        static ushort[] buildTable16(ushort poly)
        {
            var table = new ushort[256];
            for (int i = 0; i < 256; ++i)
            {
                ushort crc = (ushort)i;
                for (int j = 0; j < 8; ++j)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ poly : crc >> 1);
                table[i] = crc;
            }
            return table;
        }

        static ushort[] buildTable16CITT(ushort poly)
        {
            var table = new ushort[256];
            for (int i = 0; i < 256; ++i)
            {
                ushort crc = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                    crc = (ushort)((crc & 0x8000) != 0 ? (crc << 1) ^ poly : crc << 1);
                table[i] = crc;
            }
            return table;
        }

        static uint[] buildTable32(uint poly)
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; ++i)
            {
                uint crc = i;
                for (int j = 0; j < 8; ++j)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ poly : crc >> 1;
                table[i] = crc;
            }
            return table;
        }
    }
}
