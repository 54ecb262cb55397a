using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// What a screen capture takes.
    /// </summary>
    public enum CaptureType
    {
        [Description("Primary screen")]
        PrimarysScreen,
        [Description("All screens")]
        AllScreens,
        [Description("Application window")]
        ApplicationWindow,
    }

    /// <summary>
    /// How often to look for a newer version.
    /// </summary>
    public enum CheckForUpdatesCycle
    {
        [Description("Never")]
        Never,
        [Description("Daily")]
        Daily,
        [Description("Weekly")]
        Weekly,
        [Description("Monthly")]
        Monthly,
    }

    /// <summary>
    /// The layout of one grid column as the settings keep it: width, position and visibility.
    /// </summary>
    [Serializable]
    public sealed class DataGridViewColConf
    {
        public int Width;
        public int DisplayIndex;
        public bool Visible = true;

        public DataGridViewColConf()
        {
        }

        public DataGridViewColConf(DataGridViewColumn col)
        {
            Width = col.Width;
            DisplayIndex = col.DisplayIndex;
            Visible = col.Visible;
        }
    }
}
