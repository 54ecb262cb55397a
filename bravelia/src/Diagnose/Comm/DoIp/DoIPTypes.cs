using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using bravelia.Helpers;

namespace bravelia.Diagnose.Comm.DoIp
{
    /// <summary>
    /// DoIP protocol version of the generic header (ISO 13400-2).
    /// </summary>
    public enum ProtocolVersion : byte
    {
        [Description("ISO 13400-2:2010")]
        Iso_13400_2_2010 = 1,
        [Description("ISO 13400-2:2012")]
        Iso_13400_2_2012 = 2,
        [Description("ISO 13400-2:2019")]
        Iso_13400_2_2019 = 3,
        /// <summary>
        /// Only for vehicle identification requests.
        /// </summary>
        [Description("Default")]
        Default = 0xFF,
    }

    /// <summary>
    /// Activation type of a routing activation request.
    /// </summary>
    public enum Activation : byte
    {
        [Description("Default")]
        Default = 0x00,
        [Description("WWH-OBD")]
        WWH_OBD = 0x01,
        [Description("Central security")]
        CentralSecurity = 0xE0,
    }

    /// <summary>
    /// Routing activation response code.
    /// </summary>
    public enum ActivationCode : byte
    {
        UnknownSourceAddress = 0x00,
        NoSocketAvailable = 0x01,
        SourceAddressDiffers = 0x02,
        SourceAddressAlreadyActive = 0x03,
        MissingAuthentication = 0x04,
        RejectedConfirmation = 0x05,
        UnsupportedActivationType = 0x06,
        RequiresTLS = 0x07,
        Success = 0x10,
        ConfirmationRequired = 0x11,
    }

    public enum NodeType : byte
    {
        Gateway = 0x00,
        Node = 0x01,
    }

    /// <summary>
    /// VIN/GID synchronization status of a vehicle announcement.
    /// </summary>
    public enum SynchStatus : byte
    {
        VinGidSynchronized = 0x00,
        VinGidNotSynchronized = 0x10,
    }

    /// <summary>
    /// Further action required of a vehicle announcement.
    /// </summary>
    public enum ActionType : byte
    {
        NoFurtherAction = 0x00,
        CentralSecurity = 0x10,
    }

    public enum DiagnosticPowerMode : byte
    {
        NotReady = 0x00,
        Ready = 0x01,
        NotSupported = 0x02,
    }

    /// <summary>
    /// Outcome of a DoIP exchange.
    /// </summary>
    public enum ResponseState
    {
        Ok,
        AliveCheck,
        Timeout,
        NotConnected,
        /// <summary>
        /// A diagnostic message negative acknowledgment or a header NACK came back.
        /// </summary>
        NegativeAcknowledge,
    }

    /// <summary>
    /// Payload types of the generic DoIP header.
    /// </summary>
    public enum DoIPType : ushort
    {
        HeaderNACK = 0x0000,
        VehicleIdentificationRequest = 0x0001,
        VehicleIdentificationRequestEID = 0x0002,
        VehicleIdentificationRequestVIN = 0x0003,
        VehicleIdentificationResponse = 0x0004,
        RoutingActivationRequest = 0x0005,
        RoutingActivationResponse = 0x0006,
        AliveCheckRequest = 0x0007,
        AliveCheckResponse = 0x0008,
        EntityStatusRequest = 0x4001,
        EntityStatusResponse = 0x4002,
        DiagnosticPowerModeRequest = 0x4003,
        DiagnosticPowerModeResponse = 0x4004,
        DiagnosticMessage = 0x8001,
        DiagnosticMessagePositiveAcknowledgment = 0x8002,
        DiagnosticMessageNegativeAcknowledgment = 0x8003,
    }

    /// <summary>
    /// A DoIP message: the generic header (version, inverse version, payload type, payload
    /// length) and, as Data, its payload. Sender is the end point it came from (or goes out on).
    /// </summary>
    public class BaseFrame : bravelia.Comm.Frame
    {
        public const int HeaderLength = 8;
        public readonly ProtocolVersion Version;
        public readonly DoIPType Type;
        public readonly SocketType SocketType;
        public readonly IPEndPoint Sender;

        public BaseFrame(ProtocolVersion version, DoIPType type, SocketType socketType, IPEndPoint sender, byte[] data, bool isTx)
            : base(data, isTx)
        {
            Version = version;
            Type = type;
            SocketType = socketType;
            Sender = sender;
        }

        /// <summary>
        /// The payload after the header; derived frames put their addresses first.
        /// </summary>
        protected virtual IEnumerable<byte> getPayload()
        {
            return Data;
        }

        /// <summary>
        /// The message as sent: header and payload.
        /// </summary>
        public byte[] ToArray()
        {
            byte[] payload = getPayload().ToArray();
            var message = new List<byte>(HeaderLength + payload.Length) { (byte)Version, (byte)~(byte)Version };
            message.AddRange(((long)Type).numToArray(2));
            message.AddRange(((long)payload.Length).numToArray(4));
            message.AddRange(payload);
            return message.ToArray();
        }

        /// <summary>
        /// Reads the message at offset: null while fewer than length bytes hold the whole of it.
        /// A header whose inverse version does not fit throws a FormatException.
        /// </summary>
        public static BaseFrame parse(IList<byte> buffer, int offset, int length, SocketType socketType, IPEndPoint sender, out int consumed)
        {
            consumed = 0;
            if (length < HeaderLength)
                return null;
            if ((byte)~buffer[offset] != buffer[offset + 1])
                throw new FormatException("DoIP header");
            var version = (ProtocolVersion)buffer[offset];
            int pos = offset + 2;
            var type = (DoIPType)buffer.arrayToNum(ref pos, 2);
            long payloadLength = buffer.arrayToNum(ref pos, 4);
            if (length - HeaderLength < payloadLength)
                return null;
            consumed = HeaderLength + (int)payloadLength;
            byte[] payload = buffer.Skip(pos).Take((int)payloadLength).ToArray();
            switch (type)
            {
                case DoIPType.RoutingActivationRequest:
                case DoIPType.AliveCheckResponse:
                    if (payload.Length >= 2)
                        return new SrcFrame(version, type, (ushort)((payload[0] << 8) | payload[1]), socketType, sender, payload.Skip(2).ToArray(), false);
                    break;
                case DoIPType.RoutingActivationResponse:
                case DoIPType.DiagnosticMessage:
                case DoIPType.DiagnosticMessagePositiveAcknowledgment:
                case DoIPType.DiagnosticMessageNegativeAcknowledgment:
                    if (payload.Length >= 4)
                        return new SrcDstFrame(version, type, (ushort)((payload[0] << 8) | payload[1]), (ushort)((payload[2] << 8) | payload[3]), socketType, sender, payload.Skip(4).ToArray(), false);
                    break;
            }
            return new BaseFrame(version, type, socketType, sender, payload, false);
        }

        public override string ToString()
        {
            return getTimeStr() + " " + Sender + " " + SocketType + (IsTx ? " Tx " : " Rx ") + Type + " " + getDataStr();
        }
    }

    /// <summary>
    /// A message whose payload starts with a source address.
    /// </summary>
    public class SrcFrame : BaseFrame
    {
        public readonly ushort SrcAdr;

        public SrcFrame(ProtocolVersion version, DoIPType type, ushort srcAdr, SocketType socketType, IPEndPoint sender, byte[] data, bool isTx)
            : base(version, type, socketType, sender, data, isTx)
        {
            SrcAdr = srcAdr;
        }

        protected override IEnumerable<byte> getPayload()
        {
            return ((long)SrcAdr).numToArray(2).Concat(base.getPayload());
        }
    }

    /// <summary>
    /// A message whose payload starts with a source and a target address.
    /// </summary>
    public class SrcDstFrame : SrcFrame
    {
        public readonly ushort DstAdr;

        public SrcDstFrame(ProtocolVersion version, DoIPType type, ushort srcAdr, ushort dstAdr, SocketType socketType, IPEndPoint sender, byte[] data, bool isTx)
            : base(version, type, srcAdr, socketType, sender, data, isTx)
        {
            DstAdr = dstAdr;
        }

        /// <summary>
        /// The answer to request: same version, addresses swapped.
        /// </summary>
        public SrcDstFrame(SrcDstFrame request, DoIPType type, SocketType socketType, IPEndPoint sender, byte[] data)
            : this(request.Version, type, request.DstAdr, request.SrcAdr, socketType, sender, data, true)
        {
        }

        protected override IEnumerable<byte> getPayload()
        {
            return ((long)SrcAdr).numToArray(2).Concat(((long)DstAdr).numToArray(2)).Concat(Data);
        }
    }

    /// <summary>
    /// A vehicle announcement or identification response.
    /// </summary>
    public sealed class VehicleIdResponse
    {
        public readonly BaseFrame Frame;
        public readonly string VIN;
        public readonly ushort LogicalAdr;
        public readonly byte[] EID;
        public readonly byte[] GID;
        public readonly ActionType FurtherAction;
        public readonly SynchStatus SynchronizationStatus;

        public VehicleIdResponse(BaseFrame frame)
        {
            Frame = frame;
            byte[] data = frame.Data;
            if (data.Length < 32)
                throw new FormatException(frame.Type.ToString());
            VIN = Encoding.ASCII.GetString(data, 0, 17).TrimEnd('\0', ' ', (char)0xFF);
            LogicalAdr = (ushort)((data[17] << 8) | data[18]);
            EID = data.Skip(19).Take(6).ToArray();
            GID = data.Skip(25).Take(6).ToArray();
            FurtherAction = (ActionType)data[31];
            SynchronizationStatus = data.Length > 32 ? (SynchStatus)data[32] : SynchStatus.VinGidSynchronized;
        }

        /// <summary>
        /// Identifies the entity: VIN and logical address.
        /// </summary>
        public string Key
        {
            get { return VIN + "/" + LogicalAdr.ToString("X4"); }
        }
    }

    public sealed class EntityStatus
    {
        public readonly NodeType NodeType;
        public readonly byte MaxSockets;
        public readonly byte OpenSockets;
        /// <summary>
        /// 0 when the entity did not send it.
        /// </summary>
        public readonly uint MaxDataSize;

        public EntityStatus(BaseFrame frame)
        {
            byte[] data = frame.Data;
            if (data.Length < 3)
                throw new FormatException(frame.Type.ToString());
            NodeType = (NodeType)data[0];
            MaxSockets = data[1];
            OpenSockets = data[2];
            int offset = 3;
            if (data.Length >= 7)
                MaxDataSize = (uint)((IList<byte>)data).arrayToNum(ref offset, 4);
        }
    }

    public sealed class PowerModeResponse
    {
        public readonly DiagnosticPowerMode PowerMode;

        public PowerModeResponse(BaseFrame frame)
        {
            if (frame.Data.Length < 1)
                throw new FormatException(frame.Type.ToString());
            PowerMode = (DiagnosticPowerMode)frame.Data[0];
        }
    }

    public sealed class RoutingActivationResponse
    {
        public readonly ushort TesterAdr;
        public readonly ushort EntityAdr;
        public readonly ActivationCode ActivationResult;

        public RoutingActivationResponse(SrcDstFrame frame)
        {
            if (frame.Data.Length < 1)
                throw new FormatException(frame.Type.ToString());
            TesterAdr = frame.SrcAdr;
            EntityAdr = frame.DstAdr;
            ActivationResult = (ActivationCode)frame.Data[0];
        }
    }

    /// <summary>
    /// A DoIP entity found on the network: its announcement, status and power mode as far as
    /// received, and a client to reach it.
    /// </summary>
    public sealed class EntityData : IDisposable
    {
        public VehicleIdResponse VehicleId;
        public EntityStatus EntityStatus;
        public PowerModeResponse PowerMode;
        public DoIPClient Client;

        /// <summary>
        /// VIN and logical address, e.g. "WVW12345678901234 0x1000".
        /// </summary>
        public override string ToString() => VehicleId == null ? base.ToString() : VehicleId.VIN + " 0x" + VehicleId.LogicalAdr.ToString("X4");

        public void Dispose()
        {
            Client?.Dispose();
            Client = null;
        }
    }

    public sealed class AnnoncementEventArgs : EventArgs
    {
        public readonly EntityData Entity;

        public AnnoncementEventArgs(EntityData entity)
        {
            Entity = entity;
        }
    }
}
