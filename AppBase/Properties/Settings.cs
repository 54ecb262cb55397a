using System.Configuration;

namespace AppBase.Properties
{
    /// <summary>
    /// The user settings of AppBase: options dialog, tool tips, start-up and the FTP/Telnet ports.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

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

        [UserScopedSetting, DefaultSettingValue("")]
        public string OptionsActiveNode
        {
            get => (string)this[nameof(OptionsActiveNode)];
            set => this[nameof(OptionsActiveNode)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("Never")]
        public CheckForUpdatesCycle CheckForUpdatesCycle
        {
            get => (CheckForUpdatesCycle)this[nameof(CheckForUpdatesCycle)];
            set => this[nameof(CheckForUpdatesCycle)] = value;
        }

        /// <summary>
        /// Seconds a tool tip stays open.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("10")]
        public int ToolTipDelay
        {
            get => (int)this[nameof(ToolTipDelay)];
            set => this[nameof(ToolTipDelay)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PreventSystemStandby
        {
            get => (bool)this[nameof(PreventSystemStandby)];
            set => this[nameof(PreventSystemStandby)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UseSingleInstance
        {
            get => (bool)this[nameof(UseSingleInstance)];
            set => this[nameof(UseSingleInstance)] = value;
        }

        /// <summary>
        /// Compatible (GDI+) text rendering; takes effect on the next start.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ApplicationRendering
        {
            get => (bool)this[nameof(ApplicationRendering)];
            set => this[nameof(ApplicationRendering)] = value;
        }

        /// <summary>
        /// Removes entries of files that no longer exist from the recently used list.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool MRUDeleteFiles
        {
            get => (bool)this[nameof(MRUDeleteFiles)];
            set => this[nameof(MRUDeleteFiles)] = value;
        }

        /// <summary>
        /// The recently used files, most recent first.
        /// </summary>
        [UserScopedSetting]
        public System.Collections.Specialized.StringCollection MRUFiles
        {
            get => (System.Collections.Specialized.StringCollection)this[nameof(MRUFiles)];
            set => this[nameof(MRUFiles)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("21")]
        public int FTPPort
        {
            get => (int)this[nameof(FTPPort)];
            set => this[nameof(FTPPort)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("23")]
        public int TelnetPort
        {
            get => (int)this[nameof(TelnetPort)];
            set => this[nameof(TelnetPort)] = value;
        }

        /// <summary>
        /// Milliseconds to wait for a Telnet answer.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1000")]
        public int TelnetTimeout
        {
            get => (int)this[nameof(TelnetTimeout)];
            set => this[nameof(TelnetTimeout)] = value;
        }
    }
}
