using System.Configuration;
using System.Drawing;
using bravelia.Helpers;

namespace bravelia.VaMEditor.Properties
{
    /// <summary>
    /// The user settings of the value editors and charts.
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

        /// <summary>
        /// Shows a node's description as a tool tip.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ViewToolTips
        {
            get => (bool)this[nameof(ViewToolTips)];
            set => this[nameof(ViewToolTips)] = value;
        }

        /// <summary>
        /// Lines a description tool tip shows at most.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("20")]
        public int MaxToolTipLines
        {
            get => (int)this[nameof(MaxToolTipLines)];
            set => this[nameof(MaxToolTipLines)] = value;
        }

        /// <summary>
        /// How the value tables show values: physical, or raw (decimal, hex, binary).
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Physical")]
        public ValueObjectFormat ValueFormat
        {
            get => (ValueObjectFormat)this[nameof(ValueFormat)];
            set => this[nameof(ValueFormat)] = value;
        }

        /// <summary>
        /// Width of the time window of charts and the scope, in hundredths of a second.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("500")]
        public int OsciXSeconds
        {
            get => (int)this[nameof(OsciXSeconds)];
            set => this[nameof(OsciXSeconds)] = value;
        }

        /// <summary>
        /// Font of the value views.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Microsoft Sans Serif, 8.25pt")]
        public Font ViewTemplateFont
        {
            get => (Font)this[nameof(ViewTemplateFont)];
            set => this[nameof(ViewTemplateFont)] = value;
        }

        /// <summary>
        /// An edited value is also written to the ECU's RAM page.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool WriteValuesDirectToRAMPage
        {
            get => (bool)this[nameof(WriteValuesDirectToRAMPage)];
            set => this[nameof(WriteValuesDirectToRAMPage)] = value;
        }

        /// <summary>
        /// Charts draw on black instead of white.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool _3DDarkBackground
        {
            get => (bool)this[nameof(_3DDarkBackground)];
            set => this[nameof(_3DDarkBackground)] = value;
        }

        /// <summary>
        /// The chart of a value block, curve or map is shown.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool _3DShowChart
        {
            get => (bool)this[nameof(_3DShowChart)];
            set => this[nameof(_3DShowChart)] = value;
        }

        /// <summary>
        /// The value table of a value block, curve or map is shown.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool _3DShowDataGrid
        {
            get => (bool)this[nameof(_3DShowDataGrid)];
            set => this[nameof(_3DShowDataGrid)] = value;
        }
    }
}
