/*
 * Wraps the native LIN driver as a LINProvider. open hands the configuration to the base, opens
 * the driver with mConfig and starts only on success, while close stops, clears bAvailable and
 * then closes the driver.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using bravelia.Comm.LIN;
using bravelia.Helpers;

namespace bravelia.Comm.LIN.Intrepid;

public sealed class IntrepidLIN : LINProvider
{
    private volatile bool bAvailable;
    private LinDriver m_impl = new();

    #region public members

    #region constructors
    public IntrepidLIN()
    {
    }
    #endregion

    #region LINProvider overrides
    public override bool isAvailable()
    {
        bAvailable = m_impl.STNeoOpen(mConfig);
        return bAvailable;
    }
    public override bool open(LINConfiguration config)
    {
        base.open(config);

        bool rc = isAvailable();
        if (rc) start();
        return rc;
    }
    public override void close()
    {
        stop();

        bAvailable = false;
        m_impl.STNeoClose();
    }
    public override int send(byte id, byte[] data)
    {
        if (!bAvailable) return 0;
        // Payloads longer than mConfig.DLC throw, so DLC 8 with 9 bytes fails. Shorter payloads
        // are sent with MasterID alongside id, and the driver's return value becomes the result.
        if (data!.Length > mConfig.DLC)
            throw new Exception("Length of LIN frame " + data.Length + " exceeds configured dlc " + mConfig.DLC);
        return m_impl.STNeoTransmit(mConfig.MasterID, id, data);
    }
    public override int onReceive(out LINFrame? frame)
    {
        frame = null;
        // A result of -1 means the provider is closed or the driver gave no frame, and 0 means the
        // driver filled frame.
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
