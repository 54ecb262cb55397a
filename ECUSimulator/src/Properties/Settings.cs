using System.Configuration;
using bravelia.Comm.CAN;

namespace ECUSimulator.Properties
{
    /// <summary>
    /// The simulator's settings (read only; ECUSimulator.exe.config may change them).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// XCP events other than STATUS_UPD are sent.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool SendStatusEvents => (bool)this[nameof(SendStatusEvents)];

        /// <summary>
        /// Calibration, DAQ and programming start locked (seed and key unlocks them).
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool LockedMode => (bool)this[nameof(LockedMode)];

        /// <summary>
        /// The DAQ period in microseconds.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("10000")]
        public int DAQFreqInUS => (int)this[nameof(DAQFreqInUS)];

        [ApplicationScopedSetting, DefaultSettingValue("SineCurve")]
        public WaveformType DataAlgorithm => (WaveformType)this[nameof(DataAlgorithm)];

        /// <summary>
        /// Each response waits this many microseconds before it is sent.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("0")]
        public int RspBlockInUS => (int)this[nameof(RspBlockInUS)];

        /// <summary>
        /// Number of XCP EV_CMD_PENDING events sent before each response (0: none).
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("0")]
        public int XcpPendingEventTest => (int)this[nameof(XcpPendingEventTest)];

        [ApplicationScopedSetting, DefaultSettingValue("NotUsed")]
        public CANFDBaudrate UDSCANFDBaudrate => (CANFDBaudrate)this[nameof(UDSCANFDBaudrate)];

        [ApplicationScopedSetting, DefaultSettingValue("0")]
        public byte UDSRspBlocksize => (byte)this[nameof(UDSRspBlocksize)];

        [ApplicationScopedSetting, DefaultSettingValue("0")]
        public byte UDSRspSTMin => (byte)this[nameof(UDSRspSTMin)];

        [ApplicationScopedSetting, DefaultSettingValue("4095")]
        public int UDSMaxBlockLen => (int)this[nameof(UDSMaxBlockLen)];

        /// <summary>
        /// Number of response-pending answers before a routine control result.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("1")]
        public int UDSRoutinControlPendingCount => (int)this[nameof(UDSRoutinControlPendingCount)];

        /// <summary>
        /// Milliseconds between the routine control's pending answers.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("100")]
        public int UDSRoutineControlRspTime => (int)this[nameof(UDSRoutineControlRspTime)];
    }
}
