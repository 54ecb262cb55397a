using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace bravelia.Comm.LIN
{
    /// <summary>
    /// Settings an ILINProvider is opened with.
    /// </summary>
    public sealed class LINConfiguration
    {
        /// <summary>
        /// Names the bus in frames and logs; set by the provider when it opens.
        /// </summary>
        [XmlAttribute]
        public string BusId;
        [XmlAttribute, DefaultValue(0)]
        public int Channel;
        /// <summary>
        /// Baud, e.g. 19200.
        /// </summary>
        [XmlAttribute]
        public ushort Baudrate;
        [XmlAttribute]
        public LinVersion Version;
        /// <summary>
        /// The most data bytes a frame may have.
        /// </summary>
        [XmlAttribute]
        public byte DLC;
        [XmlAttribute]
        public ChecksumType ChecksumType;
        /// <summary>
        /// The master's own LIN ID.
        /// </summary>
        [XmlAttribute, DefaultValue((byte)0)]
        public byte MasterID;
        /// <summary>
        /// A provider specific hardware code (e.g. a vendor's hardware type).
        /// </summary>
        [XmlAttribute, DefaultValue(0)]
        public int HardwareType;
        /// <summary>
        /// The hardware item a provider listed for this bus; not stored.
        /// </summary>
        [XmlIgnore]
        public object Tag;

        public LINConfiguration()
        {
        }

        public LINConfiguration(int channel, ushort baudrate, LinVersion version, byte dlc, ChecksumType checksumType, byte masterID)
        {
            Channel = channel;
            Baudrate = baudrate;
            Version = version;
            DLC = dlc;
            ChecksumType = checksumType;
            MasterID = masterID;
        }
    }
}
