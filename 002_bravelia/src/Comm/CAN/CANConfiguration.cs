using System;

namespace bravelia.Comm.CAN
{
    /// <summary>
    /// Settings an ICANProvider is opened with.
    /// </summary>
    public sealed class CANConfiguration
    {
    }
}
