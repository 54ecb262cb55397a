using System.Configuration;

namespace bravelia.ASAP2.Properties
{
    /// <summary>
    /// User settings of the A2L library and its connections.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Mono's settings provider writes a setting that still holds its default (or was never
        /// read) as empty: each value is set to itself first, so that it is written as it stands.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
                value.PropertyValue = value.PropertyValue;
            base.Save();
        }

        /// <summary>
        /// CCP: translate data file addresses to the page addresses of the TP_BLOB.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool CCPAddressTranslation
        {
            get { return (bool)this[nameof(CCPAddressTranslation)]; }
            set { this[nameof(CCPAddressTranslation)] = value; }
        }

        /// <summary>
        /// CCP: the command timeout in steps of 25 ms.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("40")]
        public int CCPTimeoutFact
        {
            get { return (int)this[nameof(CCPTimeoutFact)]; }
            set { this[nameof(CCPTimeoutFact)] = value; }
        }

        /// <summary>
        /// CCP: the cycle in ms to test a connected slave.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1000")]
        public int CCPConnectionTestCycle
        {
            get { return (int)this[nameof(CCPConnectionTestCycle)]; }
            set { this[nameof(CCPConnectionTestCycle)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("255.255.255.255")]
        public string DoIPV4BroadcastMask
        {
            get { return (string)this[nameof(DoIPV4BroadcastMask)]; }
            set { this[nameof(DoIPV4BroadcastMask)] = value; }
        }

        /// <summary>
        /// Decimals of the frame log times (seconds).
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("4")]
        public int LogTimeDecimalCount
        {
            get { return (int)this[nameof(LogTimeDecimalCount)]; }
            set { this[nameof(LogTimeDecimalCount)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool RefreshCharacteristics
        {
            get { return (bool)this[nameof(RefreshCharacteristics)]; }
            set { this[nameof(RefreshCharacteristics)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool RespectOptionalCmds
        {
            get { return (bool)this[nameof(RespectOptionalCmds)]; }
            set { this[nameof(RespectOptionalCmds)] = value; }
        }

        /// <summary>
        /// Time to live of the IP packets.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("64")]
        public short TTL
        {
            get { return (short)this[nameof(TTL)]; }
            set { this[nameof(TTL)] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool XCPPreventBlockMode
        {
            get { return (bool)this[nameof(XCPPreventBlockMode)]; }
            set { this[nameof(XCPPreventBlockMode)] = value; }
        }
    }
}
