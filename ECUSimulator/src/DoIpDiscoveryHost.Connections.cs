using bravelia.Diagnose.Comm.DoIp;
using bravelia.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// The simulated DoIP entity's answers to vehicle identification, its TCP connections and the
/// cleanup of replaced connections.
/// </summary>
internal sealed partial class DoIpDiscoveryHost
{
    /// <summary>
    /// The positive acknowledgement of a diagnostic message carries the request (ISO 13400-2
    /// allows it).
    /// </summary>
    public bool ReflectDiagMessageOnAcknowledge;

    /// <summary>
    /// Accepts the next tester connection on the listener.
    /// </summary>
    private void BeginAccept()
    {
        mListener?.BeginAcceptTcpClient(BeginAccept, mListener);
    }

    /// <summary>
    /// A tester connected: its socket gets a communicator, and the listener waits for the next.
    /// </summary>
    private void BeginAccept(IAsyncResult aResult)
    {
        var lListener = (TcpListener)aResult.AsyncState;
        TcpClient lClient;
        try
        {
            lClient = lListener.EndAcceptTcpClient(aResult);
        }
        catch (ObjectDisposedException)
        {
            return;
        }
        catch (SocketException)
        {
            return;
        }
        lock (mComms)
            mComms.Add(new Communicator(lClient.Client, receive, (IPEndPoint)lClient.Client.RemoteEndPoint, false));
        lListener.BeginAcceptTcpClient(BeginAccept, lListener);
    }

    /// <summary>
    /// Vehicle identification responses of the simulated vehicles whose VIN or EID matches
    /// (each null: any), one message after the other.
    /// </summary>
    private List<byte> respond(SocketType aType, IPEndPoint aSender, string aVin, byte[] aEid)
    {
        var lResult = new List<byte>();
        foreach (var lInfo in mData)
        {
            if (aVin != null && aVin.TrimEnd('\0') != lInfo.Vin)
                continue;
            if (aEid != null && !aEid.SequenceEqual(lInfo.Eid))
                continue;
            var lDat = new List<byte>();
            // The VIN field has 17 characters; shorter ones are filled with zeros.
            var lVin = new byte[17];
            Encoding.ASCII.GetBytes(lInfo.Vin, 0, Math.Min(17, lInfo.Vin.Length), lVin, 0);
            lDat.AddRange(lVin);
            lDat.AddRange(((long)lInfo.Port).numToArray(2));
            lDat.AddRange(lInfo.Eid);
            lDat.AddRange(lInfo.Gid);
            lDat.Add((byte)lInfo.Action);
            lDat.Add((byte)lInfo.SyncStatus);
            lResult.AddRange(new BaseFrame(mVersion, DoIPType.VehicleIdentificationResponse, aType, aSender, lDat.ToArray(), true).ToArray());
        }
        return lResult;
    }

    /// <summary>
    /// Closes the connections replaced by a new routing activation of the same tester.
    /// </summary>
    private void timerOut()
    {
        List<ActiveConnection> lClosed;
        lock (ClosedConnections)
        {
            lClosed = ClosedConnections.Values.ToList();
            ClosedConnections.Clear();
        }
        foreach (var lConnection in lClosed)
        {
            lock (mComms)
                mComms.Remove(lConnection.Communicator);
            lConnection.Dispose();
        }
    }
}
