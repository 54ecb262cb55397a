using System;
using System.Linq;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// A CAN frame; bit 31 of ID marks an extended (29-bit) identifier.
    /// </summary>
    public sealed class CANFrame : Frame
    {
        /// <summary>
        /// The bus the frame was seen on (the configuration's BusId).
        /// </summary>
        public string BusID;
        public readonly uint ID;
        public readonly FrameType Type;

        /// <summary>
        /// The data is kept as given.
        /// </summary>
        public CANFrame(ref string busID, uint id, byte[] data, bool isTx, FrameType type)
            : base(data, isTx)
        {
            BusID = busID;
            ID = id;
            Type = type;
        }

        /// <summary>
        /// The first length bytes of data are copied, so a driver may reuse its buffer.
        /// </summary>
        public CANFrame(ref string busID, uint id, byte[] data, byte length, bool isTx, FrameType type)
            : this(ref busID, id, data.Take(length).ToArray(), isTx, type)
        {
        }

        public override string ToString()
        {
            return getTimeStr() + " " + BusID + (IsTx ? " Tx " : " Rx ") + CANProvider.toCANIDString(ID) + " "
                + Data.Length + " " + getDataStr();
        }
    }

    /// <summary>
    /// Thrown when a provider cannot apply its configuration to the hardware.
    /// </summary>
    public sealed class CANConfigException : Exception
    {
        /// <summary>
        /// The bus the configuration was meant for.
        /// </summary>
        public readonly string HardwareId;

        public CANConfigException(string hardwareId, string message, Exception innerException = null)
            : base(message, innerException)
        {
            HardwareId = hardwareId;
        }
    }

    /// <summary>
    /// State of a configured provider; the order matters (Unused and Unavailable are not above 0,
    /// Configured is below Activated). Unavailable is the default a stored entry is read with.
    /// </summary>
    public enum ProviderState
    {
        Unused = -1,
        Unavailable = 0,
        Configured = 1,
        Activated = 2,
    }

    /// <summary>
    /// Hardware kinds some providers need to know beside channel and rate.
    /// </summary>
    public enum CANHardware
    {
        None = 0,
        ELM327 = 1,
        CAN200_8Dev = 2,
    }
}
