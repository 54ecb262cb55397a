/*
 * Adds CAN state to the native driver base: a queue of received frames, the active configuration,
 * a connection flag and the receive event handed in by its owner.
 */
using System.Collections.Generic;
using System.Threading;
using bravelia.Comm.CAN;

internal sealed partial class CanDriver : NativeDriverBase
{
    internal bool Connected;
    private readonly AutoResetEvent rxEvent;
    private CANConfiguration config;
    private readonly Queue<CANFrame> rxQueue = new();

    internal CanDriver(AutoResetEvent rxEvent)
    {
        this.rxEvent = rxEvent;
    }
}
