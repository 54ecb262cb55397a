using System;

namespace bravelia.Comm.LIN
{
    /// <summary>
    /// Settings an ILINProvider is opened with.
    /// </summary>
    public sealed class LINConfiguration
    {
    }
}
