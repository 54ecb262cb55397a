using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// Settings an ICANProvider is opened with.
    /// </summary>
    public sealed class CANConfiguration
    {
        /// <summary>
        /// One phase of a CAN FD bit timing: the bit rate (Hz), time segments and jump width.
        /// </summary>
        public sealed class BitRatePar
        {
            [XmlAttribute]
            public int Brp;
            [XmlAttribute]
            public int TSeg1;
            [XmlAttribute]
            public int TSeg2;
            [XmlAttribute]
            public int Sjw;

            public BitRatePar()
            {
            }

            public BitRatePar(BitRatePar src)
            {
                Brp = src.Brp;
                TSeg1 = src.TSeg1;
                TSeg2 = src.TSeg2;
                Sjw = src.Sjw;
            }
        }

        /// <summary>
        /// CAN FD bit timing of the nominal and the data phase; when set it replaces both
        /// baudrates.
        /// </summary>
        public sealed class BitRateConfig
        {
            public BitRatePar Nominal;
            public BitRatePar Data;
            /// <summary>
            /// Controller clock in MHz.
            /// </summary>
            [XmlAttribute]
            public int Clock;
            [XmlAttribute, DefaultValue(false)]
            public bool NonISO;

            public BitRateConfig()
            {
            }

            public BitRateConfig(BitRateConfig src)
            {
                Nominal = src.Nominal == null ? null : new BitRatePar(src.Nominal);
                Data = src.Data == null ? null : new BitRatePar(src.Data);
                Clock = src.Clock;
                NonISO = src.NonISO;
            }
        }

        /// <summary>
        /// Names the bus in frames and logs; set by the provider when it opens.
        /// </summary>
        [XmlAttribute]
        public string BusId;
        [XmlAttribute, DefaultValue(0)]
        public int Channel;
        [XmlAttribute, DefaultValue(CANBaudrate.NotSet)]
        public CANBaudrate Baudrate;
        [XmlAttribute, DefaultValue(CANFDBaudrate.NotUsed)]
        public CANFDBaudrate BaudrateFD;
        [DefaultValue(null)]
        public BitRateConfig FDBitRateConfig;
        /// <summary>
        /// A provider specific hardware code (e.g. a vendor's hardware type).
        /// </summary>
        [XmlAttribute, DefaultValue(0)]
        public int HardwareType;
        [XmlAttribute]
        public string COMPort;
        [XmlAttribute]
        public string COMPortConfig;
        [XmlAttribute, DefaultValue(false)]
        public bool ELM327Monitor;
        [XmlAttribute, DefaultValue(0)]
        public int ELM327CmdTimeout;
        [XmlAttribute, DefaultValue(0)]
        public int ELM327Protocol;
        /// <summary>
        /// Arguments handed on to programs run on this bus.
        /// </summary>
        [XmlAttribute]
        public string Args;

        public CANConfiguration()
        {
        }

        public CANConfiguration(CANHardware hardwareType, CANBaudrate baudrate, CANFDBaudrate baudrateFD)
        {
            HardwareType = (int)hardwareType;
            Baudrate = baudrate;
            BaudrateFD = baudrateFD;
        }

        /// <summary>
        /// An ELM327 (serial) configuration.
        /// </summary>
        public CANConfiguration(string comPort, bool elm327Monitor, int elm327CmdTimeout, int elm327Protocol)
        {
            HardwareType = (int)CANHardware.ELM327;
            COMPort = comPort;
            ELM327Monitor = elm327Monitor;
            ELM327CmdTimeout = elm327CmdTimeout;
            ELM327Protocol = elm327Protocol;
        }

        /// <summary>
        /// The bit rate(s) as text for messages, e.g. "500000/2000000".
        /// </summary>
        public string GetBitRateStr()
        {
            if (FDBitRateConfig != null)
                return (FDBitRateConfig.Nominal?.Brp ?? 0) + "/" + (FDBitRateConfig.Data?.Brp ?? 0);
            return BaudrateFD != CANFDBaudrate.NotUsed ? (int)Baudrate + "/" + (int)BaudrateFD : ((int)Baudrate).ToString();
        }
    }
}
