/*
 * Simulates a DoIP entity: the constructor opens a broadcast UDP communicator and a TCP listener
 * on one endpoint, and each incoming frame then reaches OnResponseReceived after base handling,
 * where its type selects the reply. Discovery, status and power-mode requests are answered on the
 * communicator they came in on. Routing activation registers the tester's source address in
 * ActiveConnections, and diagnostic messages get an acknowledgement plus a canned positive
 * response. Both connection dictionaries are shared between callbacks and are locked before use.
 */
using bravelia.Diagnose.Comm.DoIp;
using bravelia.Helpers;
using bravelia.Logging;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

internal sealed partial class DoIpDiscoveryHost : DoIPBase
{
    #region static fields
    private static readonly ILog mLog = LogManager.GetLogger(typeof(DoIpDiscoveryHost));
    #endregion

    #region // // // fields // // //
    public readonly IPEndPoint ListenEndPoint;
    public readonly ushort GatewayAddress;
    /// <summary>
    /// Keyed by the tester's source address from routing activation; at most one entry per address,
    /// and a newer activation replaces the older one.
    /// </summary>
    internal Dictionary<ushort, ActiveConnection> ActiveConnections = new Dictionary<ushort, ActiveConnection>();
    /// <summary>
    /// Receives the connection an address held before it was re-activated; entries are stored here,
    /// not disposed.
    /// </summary>
    internal Dictionary<ushort, ActiveConnection> ClosedConnections = new Dictionary<ushort, ActiveConnection>();
    #endregion
    /// <summary>
    /// Ties a tester address to the communicator it activated routing on; disposing it disposes
    /// that communicator.
    /// </summary>
    internal sealed class ActiveConnection : IDisposable
    {
        public readonly DoIPBase.Communicator Communicator;
        public ActiveConnection(DoIPBase.Communicator aCommunicator)
        {
            Communicator = aCommunicator;
        }
        DateTime mTimeOfLastUdpMessage = DateTime.MinValue;
        public void Dispose()
        {
            Communicator?.Dispose();
        }
    }

    #region static tools
    static readonly VehicleInfo[] mData = new[]
    {
        new VehicleInfo
        {
            Vin = "SOP5406",
            Port = 0x1000,
            Eid = new byte[] { 1, 2, 3, 4, 5, 6 },
            Gid = new byte[] { 1, 2, 3, 4, 5, 6 },
            SyncStatus = SynchStatus.VinGidSynchronized,
            Action = ActionType.CentralSecurity
        }
    };
    private sealed class VehicleInfo
    {
        public string Vin;
        public ushort Port;
        public byte[] Eid;
        public byte[] Gid;
        public SynchStatus SyncStatus;
        public ActionType Action;
    }
    #endregion
    /// <summary>
    /// Defaults follow DoIP conventions: port 13400 and logical gateway address 0x1000. The UDP
    /// communicator is registered before the TCP listener starts, and the listener uses a backlog
    /// of 0.
    /// </summary>
    public DoIpDiscoveryHost(ProtocolVersion aVersion, IPAddress aSrcIP, ushort aPort = 13400, ushort aSrcAdr = 0x1000) : base(aVersion)
    {
        GatewayAddress = aSrcAdr;
        ListenEndPoint = new IPEndPoint(aSrcIP, aPort);
        var lSocket = createBroadcastSocket(aSrcIP.AddressFamily);
        mComms.Add( new Communicator(lSocket, receive, ListenEndPoint, false));

        var srvr = mListener = new TcpListener(ListenEndPoint);
        srvr.Start(0);
        srvr.BeginAcceptTcpClient(BeginAccept, srvr);

        BeginAccept();
    }

    public override void OnResponseReceived(Communicator aCom, EndPoint aPto, BaseFrame aData)
    {
        base.OnResponseReceived(aCom, aPto, aData);

        switch (aData.Type)
        {
            case DoIPType.EntityStatusRequest:
                {
                    // Payload is node type 0x00, a maximum of 10 sockets, the current
                    // active-connection count and a 4-byte maximum data size of 65535. The count
                    // is cast to a byte, so above 255 it wraps.
                    var lDat = new List<byte>() { 0x00, 0x0A, (byte)ActiveConnections.Count };
                    lDat.AddRange((65535L).numToArray(4));
                    var lFr = new BaseFrame(mVersion, DoIPType.EntityStatusResponse, aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, lDat.ToArray(), false);
                    aCom.sendTo(lFr, aPto);
                    break;
                }
            case DoIPType.DiagnosticPowerModeRequest:
                {
                    // A single status byte 0x01 reports the diagnostic power mode as ready.
                    var lFr = new BaseFrame(mVersion, DoIPType.DiagnosticPowerModeResponse, aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, new byte[] { 0x01 }, false);
                    aCom.sendTo(lFr, aPto);
                    break;
                }
            case DoIPType.VehicleIdentificationRequest:
                // Without a VIN or EID filter the identification reply is built unfiltered.
                aCom.Socket.SendTo(respond(aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, null, null).ToArray(), aPto);
                break;
            case DoIPType.VehicleIdentificationRequestVIN:
                {
                    // The request payload is read as an ASCII VIN; when respond yields no bytes
                    // nothing is sent, so a non-matching request gets silence.
                    var lVAN = System.Text.Encoding.ASCII.GetString(((bravelia.Comm.Frame)aData).Data);
                    var lRespond = respond(aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, lVAN, null);
                    if (lRespond.Count <= 0)
                        break;
                    aCom.Socket.SendTo(lRespond.ToArray(), aPto);
                    break;
                }
            case DoIPType.VehicleIdentificationRequestEID:
                {
                    var lEID = ((bravelia.Comm.Frame)aData).Data;
                    var lRespond = respond(aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, null, lEID);
                    if (lRespond.Count <= 0)
                        break;
                    aCom.Socket.SendTo(lRespond.ToArray(), aPto);
                    break;
                }
            case DoIPType.AliveCheckResponse:
                // Alive-check replies are passed to the communicator's event rather than answered.
                aCom.Event.OnReceived(ResponseState.AliveCheck, (SrcFrame)aData);
                break;
            case DoIPType.RoutingActivationRequest:
                {
                    var lSrcFrame = (SrcFrame)aData;
                    ActiveConnection lConnection;
                    // ClosedConnections is always locked inside ActiveConnections; keeping this
                    // order avoids lock-order deadlocks.
                    lock (ActiveConnections)
                    {
                        if (ActiveConnections.TryGetValue(lSrcFrame.SrcAdr, out lConnection))
                        {
                            lock (ClosedConnections)
                                ClosedConnections[lSrcFrame.SrcAdr] = lConnection;
                            ActiveConnections.Remove(lSrcFrame.SrcAdr);
                        }
                        ActiveConnections[lSrcFrame.SrcAdr] = new ActiveConnection(aCom);
                    }

                    var lDat = new List<byte>();
                    // Response code 0x10 means routing activated, followed by 4 reserved and 4
                    // OEM-specific bytes, all zero.
                    lDat.Add(0x10);
                    lDat.AddRange((0L).numToArray(4));
                    lDat.AddRange((0L).numToArray(4));               // set all 0

                    var lFr = new SrcDstFrame(aData.Version, DoIPType.RoutingActivationResponse, lSrcFrame.SrcAdr, GatewayAddress, aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, lDat.ToArray(), false);
                    // Sent with Send, not sendTo, because the activation arrives on a connected
                    // TCP socket.
                    aCom.Socket.Send(lFr.ToArray());

                    timerOut();
                    break;
                }
            case DoIPType.DiagnosticMessage:
                {
                    // The acknowledgement and the diagnostic reply are concatenated here and go
                    // out in one Send, acknowledgement first.
                    List<byte> l = new List<byte>();

                    var lData = new List<byte>();
                    // Acknowledgement code 0x00; when ReflectDiagMessageOnAcknowledge is set, the
                    // original request bytes follow it.
                    lData.Add(0x00);
                    if (ReflectDiagMessageOnAcknowledge)
                        lData.AddRange(((bravelia.Comm.Frame)aData).Data);

                    var frame0 = (SrcDstFrame)aData;
                    var frame = new SrcDstFrame(frame0, DoIPType.DiagnosticMessagePositiveAcknowledgment, aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, lData.ToArray());
                    l.AddRange(frame.ToArray());

                    var lRequest = ((bravelia.Comm.Frame)aData).Data;
                    if (lRequest != null && lRequest.Length >= 2)
                    {
                        // Builds a positive response by setting bit 0x40 on the service ID and
                        // echoing the second byte, e.g. request 10 03 gives 50 03. Requests
                        // shorter than two bytes get only the acknowledgement.
                        frame = new SrcDstFrame(frame0, DoIPType.DiagnosticMessage, aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, new byte[] { (byte)(lRequest[0] | (byte)0x40), lRequest[1] });
                        l.AddRange(frame.ToArray());
                    }

                    aCom.Socket.Send(l.ToArray());
                    break;
                }
            // Any type not listed throws after base handling, so the log line below is skipped;
            // the types listed below are accepted and ignored.
            default: throw new NotImplementedException(aData.Type.ToString());
            case DoIPType.HeaderNACK:
            case DoIPType.VehicleIdentificationResponse:
            case DoIPType.DiagnosticMessagePositiveAcknowledgment:
            case DoIPType.DiagnosticMessageNegativeAcknowledgment:
                break;
        }
        // Each frame that got this far is logged with its sender.
        if (mLog.IsInfoEnabled)
            mLog.Info($"{aData.Sender} {aData}");
    }

    public override void Dispose()
    {
        // Stopping the listener may fail; the exception is swallowed so base.Dispose still runs.
        try
        { mListener?.Stop(); }
        catch { }
        base.Dispose();
    }
}
