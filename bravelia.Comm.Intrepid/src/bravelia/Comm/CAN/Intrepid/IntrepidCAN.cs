/*
 * Wraps the native CAN driver as a CANProvider. open hands the configuration to the base, opens
 * the driver with mConfig and starts the provider only when that succeeds, while close stops first
 * and then closes the driver. bAvailable is set by each open attempt and cleared on close, and it
 * gates send and onReceive.
 */
using System.Diagnostics.CodeAnalysis;
using bravelia.Comm.CAN;
using bravelia.Helpers;

namespace bravelia.Comm.CAN.Intrepid;

public sealed class IntrepidCAN : CANProvider
{
    private CanDriver m_impl;
    private volatile bool bAvailable;

    #region public members

    #region constructors
    public IntrepidCAN()
    {
        m_impl = new(mRxEvent);
    }
    #endregion

    #region CANProvider overrides
    public override bool isAvailable()
    {
        bAvailable = m_impl.STNeoOpen(mConfig);
        return bAvailable;
    }
    public override bool open(CANConfiguration config)
    {
        base.open(config);

        bool rc = isAvailable();
        if (rc)
        {
            start();
        }

        return rc;
    }
    public override void close()
    {
        stop();

        bAvailable = false;
        m_impl.STNeoClose();
    }
    public override int send(uint canID, byte[] data, FrameType type = FrameType.FD | FrameType.BRS)
    {
        // A send succeeds only when the driver reports a count equal to data.Length, for example 8
        // for an 8-byte payload; any other count returns 0 without calling hasSent.
        if (!bAvailable || data!.Length != m_impl.STNeoTransmit(canID, data, type))
        {
            return 0;
        }

        return hasSent(new(ref mConfig.BusId, canID, data, true, type));
    }
    public override int onReceive(out CANFrame? frame)
    {
        frame = null;
        if (!bAvailable || !m_impl.STNeoReceive(out frame))
            return -1;
        return 0;
    }
    public override void Dispose()
    {
        base.Dispose();
        m_impl.Dispose();
    }
    #endregion

    #endregion
}
