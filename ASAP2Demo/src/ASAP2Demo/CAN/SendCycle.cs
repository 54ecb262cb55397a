using System.ComponentModel;

namespace ASAP2Demo.CAN
{
    /// <summary>
    /// How often the CAN simulator sends a message; each value is the rate in Hz (0 sends once).
    /// Done, the last, marks a once-message as sent and is not offered as a choice.
    /// </summary>
    public enum SendCycle
    {
        [Description("Once")]
        Once = 0,
        [Description("1 Hz")]
        _1Hz = 1,
        [Description("10 Hz")]
        _10Hz = 10,
        [Description("100 Hz")]
        _100Hz = 100,
        [Description("1 kHz")]
        _1kHz = 1000,
        [Description("Done")]
        Done,
    }
}
