using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace bravelia.Diagnose.Comm.DoIp
{
    /// <summary>
    /// DoIP client (ISO 13400-2). Statically it keeps the network interfaces and the entities
    /// found on the chosen one (vehicle announcements and identification responses, with their
    /// entity status and power mode). An instance is the tester's connection to one entity:
    /// routing activation and diagnostic messages over TCP.
    /// </summary>
    public sealed class DoIPClient : DoIPBase
    {
        /// <summary>
        /// The tester address clients of found entities use (external test equipment).
        /// </summary>
        public const ushort DefaultSrcAdr = 0x0E00;

        /// <summary>
        /// Entities found, by VehicleId.Key; lock it while using it.
        /// </summary>
        public static readonly Dictionary<string, EntityData> Entities = new Dictionary<string, EntityData>();
        /// <summary>
        /// Network interfaces by name, with their address (loopback included); lock it while
        /// using it.
        /// </summary>
        public static readonly Dictionary<string, Tuple<IPAddress, NetworkInterface>> Interfaces = new Dictionary<string, Tuple<IPAddress, NetworkInterface>>();
        public static event EventHandler<AnnoncementEventArgs> EntityAnnounced;
        public static event EventHandler NetworkInterfaceChanged;

        private static DoIPClient sListener;

        public readonly IPEndPoint RemoteEp;
        public readonly IPAddress LocalIp;
        public readonly ushort SrcAdr;
        public readonly ushort DstAdr;
        private readonly Activation mActivation;
        private Communicator mConnection;
        private readonly object mLock = new object();

        static DoIPClient()
        {
            updateInterfaces();
            try
            {
                NetworkChange.NetworkAddressChanged += (s, e) =>
                {
                    updateInterfaces();
                    NetworkInterfaceChanged?.Invoke(null, EventArgs.Empty);
                };
            }
            catch (Exception)
            {
                // No change notification on this platform: the list stays as read at start.
            }
        }

        /// <summary>
        /// The listener of announcements.
        /// </summary>
        private DoIPClient(ProtocolVersion version)
            : base(version)
        {
        }

        /// <summary>
        /// A client from the local address to the entity at remote; it connects on the first
        /// request.
        /// </summary>
        public DoIPClient(IPAddress remote, IPAddress local, Activation activation, ushort srcAdr, ushort dstAdr, ProtocolVersion version)
            : base(version)
        {
            RemoteEp = new IPEndPoint(remote, Port);
            LocalIp = local;
            mActivation = activation;
            SrcAdr = srcAdr;
            DstAdr = dstAdr;
        }

        /// <summary>
        /// Reads the interfaces that are up with their unicast addresses, e.g. "lo 127.0.0.1".
        /// </summary>
        private static void updateInterfaces()
        {
            lock (Interfaces)
            {
                Interfaces.Clear();
                try
                {
                    foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (ni.OperationalStatus == OperationalStatus.Down)
                            continue;
                        foreach (var address in ni.GetIPProperties().UnicastAddresses)
                        {
                            if (address.Address.AddressFamily == AddressFamily.InterNetwork || address.Address.AddressFamily == AddressFamily.InterNetworkV6)
                                Interfaces[ni.Name + " " + address.Address] = Tuple.Create(address.Address, ni);
                        }
                    }
                }
                catch (NetworkInformationException) { }
                if (!Interfaces.Values.Any(i => IPAddress.IsLoopback(i.Item1)))
                    Interfaces["lo " + IPAddress.Loopback] = Tuple.Create(IPAddress.Loopback, (NetworkInterface)null);
            }
        }

        #region entity discovery
        /// <summary>
        /// Listens on UDP port of the local address for announcements and identification
        /// responses.
        /// </summary>
        public static void StartListenToEntityAnnouncement(IPAddress local, int port)
        {
            StopListenToEntityAnnouncement();
            var listener = new DoIPClient(ProtocolVersion.Iso_13400_2_2019);
            var socket = createBroadcastSocket(local.AddressFamily);
            lock (listener.mComms)
                listener.mComms.Add(new Communicator(socket, listener.receive, new IPEndPoint(local, port), false));
            sListener = listener;
        }

        public static void StopListenToEntityAnnouncement()
        {
            sListener?.Dispose();
            sListener = null;
        }

        /// <summary>
        /// Sends a vehicle identification request from the listening socket to the broadcast
        /// address of the settings (IPv4) or to all nodes (IPv6); the answers arrive as
        /// EntityAnnounced. Nothing is sent while not listening.
        /// </summary>
        public static void VehicleIdRequest(ProtocolVersion version, int port)
        {
            var listener = sListener;
            if (listener == null)
                return;
            Communicator communicator;
            lock (listener.mComms)
                communicator = listener.mComms.FirstOrDefault();
            if (communicator == null)
                return;
            IPAddress target;
            if (communicator.Socket.AddressFamily == AddressFamily.InterNetworkV6)
                target = IPAddress.Parse("ff02::1");
            else if (!IPAddress.TryParse(bravelia.ASAP2.Properties.Settings.Default.DoIPV4BroadcastMask, out target))
                target = IPAddress.Broadcast;
            var frame = new BaseFrame(version, DoIPType.VehicleIdentificationRequest, SocketType.Dgram, (IPEndPoint)communicator.Socket.LocalEndPoint, new byte[0], true);
            communicator.sendTo(frame, new IPEndPoint(target, port));
        }

        /// <summary>
        /// The listener enters each announced entity with a client (tester address
        /// DefaultSrcAdr) and asks it for entity status and power mode; the client connections
        /// take the answers waited for.
        /// </summary>
        public override void OnResponseReceived(Communicator aCom, EndPoint aPto, BaseFrame aData)
        {
            base.OnResponseReceived(aCom, aPto, aData);
            switch (aData.Type)
            {
                case DoIPType.VehicleIdentificationResponse:
                    {
                        var vehicleId = new VehicleIdResponse(aData);
                        EntityData entity;
                        lock (Entities)
                        {
                            if (!Entities.TryGetValue(vehicleId.Key, out entity))
                            {
                                entity = new EntityData();
                                Entities[vehicleId.Key] = entity;
                            }
                            entity.VehicleId = vehicleId;
                            if (entity.Client == null)
                                entity.Client = new DoIPClient(aData.Sender.Address, ((IPEndPoint)aCom.Socket.LocalEndPoint).Address, Activation.Default, DefaultSrcAdr, vehicleId.LogicalAdr, mVersion);
                        }
                        EntityAnnounced?.Invoke(this, new AnnoncementEventArgs(entity));
                        aCom.sendTo(new BaseFrame(mVersion, DoIPType.EntityStatusRequest, SocketType.Dgram, (IPEndPoint)aCom.Socket.LocalEndPoint, new byte[0], true), aPto);
                        aCom.sendTo(new BaseFrame(mVersion, DoIPType.DiagnosticPowerModeRequest, SocketType.Dgram, (IPEndPoint)aCom.Socket.LocalEndPoint, new byte[0], true), aPto);
                        break;
                    }
                case DoIPType.EntityStatusResponse:
                case DoIPType.DiagnosticPowerModeResponse:
                    {
                        if (aCom.Socket.SocketType == SocketType.Stream)
                        {
                            aCom.Event.OnReceived(ResponseState.Ok, aData);
                            break;
                        }
                        List<EntityData> entities;
                        lock (Entities)
                        {
                            entities = Entities.Values.Where(e => e.VehicleId.Frame.Sender.Address.Equals(aData.Sender.Address)).ToList();
                            foreach (var entity in entities)
                            {
                                if (aData.Type == DoIPType.EntityStatusResponse)
                                    entity.EntityStatus = new EntityStatus(aData);
                                else
                                    entity.PowerMode = new PowerModeResponse(aData);
                            }
                        }
                        foreach (var entity in entities)
                            EntityAnnounced?.Invoke(this, new AnnoncementEventArgs(entity));
                        break;
                    }
                case DoIPType.AliveCheckRequest:
                    aCom.sendTo(new SrcFrame(mVersion, DoIPType.AliveCheckResponse, SrcAdr, aCom.Socket.SocketType, (IPEndPoint)aCom.Socket.LocalEndPoint, new byte[0], true), aPto);
                    break;
                default:
                    aCom.Event.OnReceived(aData.Type == DoIPType.HeaderNACK || aData.Type == DoIPType.DiagnosticMessageNegativeAcknowledgment ? ResponseState.NegativeAcknowledge : ResponseState.Ok, aData);
                    break;
            }
        }
        #endregion

        #region connection
        /// <summary>
        /// The TCP connection to the entity, made on first use; null if it cannot be made.
        /// </summary>
        private Communicator getConnection()
        {
            lock (mLock)
            {
                if (mConnection != null && mConnection.IsConnected)
                    return mConnection;
                mConnection?.Dispose();
                mConnection = null;
                var socket = new Socket(RemoteEp.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                try
                {
                    if (LocalIp != null && !LocalIp.Equals(IPAddress.Any))
                        socket.Bind(new IPEndPoint(LocalIp, 0));
                    var connection = new Communicator(socket, receive, RemoteEp, true);
                    lock (mComms)
                        mComms.Add(connection);
                    mConnection = connection;
                }
                catch (SocketException)
                {
                    socket.Close();
                }
                return mConnection;
            }
        }

        /// <summary>
        /// Sends a routing activation request (activation type of the constructor) and waits for
        /// the response.
        /// </summary>
        public ResponseState RoutingActivation(out RoutingActivationResponse response)
        {
            response = null;
            var connection = getConnection();
            if (connection == null)
                return ResponseState.NotConnected;
            connection.Event.clear();
            var request = new SrcFrame(mVersion, DoIPType.RoutingActivationRequest, SrcAdr, SocketType.Stream, (IPEndPoint)connection.Socket.LocalEndPoint, new byte[] { (byte)mActivation, 0, 0, 0, 0 }, true);
            try
            {
                connection.sendTo(request, RemoteEp);
            }
            catch (SocketException)
            {
                return ResponseState.NotConnected;
            }
            BaseFrame frame;
            var state = connection.Event.wait(Timeout, out frame, DoIPType.RoutingActivationResponse, DoIPType.HeaderNACK);
            if (state == ResponseState.Ok)
                response = new RoutingActivationResponse((SrcDstFrame)frame);
            return state;
        }

        /// <summary>
        /// Sends a diagnostic message to target and waits for its acknowledgment; earlier
        /// unread answers are dropped.
        /// </summary>
        public ResponseState sendDiagnosticMessage(ushort target, byte[] data)
        {
            var connection = getConnection();
            if (connection == null)
                return ResponseState.NotConnected;
            connection.Event.clear();
            var request = new SrcDstFrame(mVersion, DoIPType.DiagnosticMessage, SrcAdr, target, SocketType.Stream, (IPEndPoint)connection.Socket.LocalEndPoint, data, true);
            try
            {
                connection.sendTo(request, RemoteEp);
            }
            catch (SocketException)
            {
                return ResponseState.NotConnected;
            }
            BaseFrame frame;
            return connection.Event.wait(Timeout, out frame, DoIPType.DiagnosticMessagePositiveAcknowledgment, DoIPType.DiagnosticMessageNegativeAcknowledgment, DoIPType.HeaderNACK);
        }

        /// <summary>
        /// Waits up to timeout ms for the next diagnostic message (the entity's UDS answer).
        /// </summary>
        public ResponseState receiveDiagnosticMessage(out byte[] data, int timeout)
        {
            data = null;
            Communicator connection;
            lock (mLock)
                connection = mConnection;
            if (connection == null)
                return ResponseState.NotConnected;
            BaseFrame frame;
            var state = connection.Event.wait(timeout, out frame, DoIPType.DiagnosticMessage);
            if (state == ResponseState.Ok)
                data = frame.Data;
            return state;
        }
        #endregion

        public override string ToString()
        {
            return "DoIP " + RemoteEp + " 0x" + SrcAdr.ToString("X4") + "->0x" + DstAdr.ToString("X4");
        }

        public override void Dispose()
        {
            lock (mLock)
                mConnection = null;
            base.Dispose();
        }
    }
}
