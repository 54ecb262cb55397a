using System;
using System.ComponentModel;
using System.IO;

namespace bravelia.BLF
{
    /// <summary>
    /// Time format of an object's timestamp (flags of the object header).
    /// </summary>
    public enum ObjectFlagsType : uint
    {
        [Description("10 µs")]
        TimeTenMics = 1,
        [Description("1 ns")]
        TimeOneNans = 2,
    }

    /// <summary>
    /// The object types read and written.
    /// </summary>
    public enum ObjectType : uint
    {
        CAN_MESSAGE = 1,
        LOG_CONTAINER = 10,
        APP_TEXT = 65,
        CAN_MESSAGE2 = 86,
        CAN_FD_MESSAGE = 100,
        CAN_FD_MESSAGE_64 = 101,
    }

    /// <summary>
    /// A BLF object: the object header's flags and timestamp, and its type's data.
    /// </summary>
    public abstract class ObjectBase
    {
        /// <summary>
        /// Time format of Timestamp.
        /// </summary>
        public ObjectFlagsType ObjectFlags = ObjectFlagsType.TimeOneNans;
        public ushort ObjectVersion;
        /// <summary>
        /// Time since the start of the measurement in units of ObjectFlags.
        /// </summary>
        public ulong Timestamp;

        public abstract ObjectType Type { get; }

        /// <summary>
        /// Time since the start of the measurement in seconds.
        /// </summary>
        public double getTimestamp()
        {
            return ObjectFlags == ObjectFlagsType.TimeTenMics ? Timestamp * 1e-5 : Timestamp * 1e-9;
        }

        /// <summary>
        /// Reads the data behind the object header; size is the data's size.
        /// </summary>
        internal abstract void read(BinaryReader r, int size);
        internal abstract void write(BinaryWriter w);
    }

    /// <summary>
    /// A CAN frame (CAN_MESSAGE). Id has bit 31 set for an extended ID.
    /// </summary>
    public class CANMessage : ObjectBase
    {
        public const byte TX = 0x01, RTR = 0x80;
        public ushort Channel;
        /// <summary>
        /// Bit 0 transmitted, bit 7 remote frame.
        /// </summary>
        public byte Flags;
        public byte Dlc;
        public uint Id;
        public byte[] Data = new byte[8];

        public override ObjectType Type => ObjectType.CAN_MESSAGE;

        internal override void read(BinaryReader r, int size)
        {
            Channel = r.ReadUInt16();
            Flags = r.ReadByte();
            Dlc = r.ReadByte();
            Id = r.ReadUInt32();
            Data = r.ReadBytes(8);
        }

        internal override void write(BinaryWriter w)
        {
            w.Write(Channel);
            w.Write(Flags);
            w.Write(Dlc);
            w.Write(Id);
            byte[] data = new byte[8];
            Array.Copy(Data, data, Math.Min(Data.Length, 8));
            w.Write(data);
        }
    }

    /// <summary>
    /// A CAN frame with its length on the bus (CAN_MESSAGE2).
    /// </summary>
    public sealed class CANMessage2 : CANMessage
    {
        public uint FrameLength;
        public byte BitCount;

        public override ObjectType Type => ObjectType.CAN_MESSAGE2;

        internal override void read(BinaryReader r, int size)
        {
            base.read(r, size);
            FrameLength = r.ReadUInt32();
            BitCount = r.ReadByte();
            r.ReadBytes(3);
        }

        internal override void write(BinaryWriter w)
        {
            base.write(w);
            w.Write(FrameLength);
            w.Write(BitCount);
            w.Write(new byte[3]);
        }
    }

    /// <summary>
    /// A CAN FD frame of up to 64 bytes (CAN_FD_MESSAGE).
    /// </summary>
    public sealed class CANFDMessage : ObjectBase
    {
        public const byte EDL = 0x01, BRS = 0x02, ESI = 0x04;
        public ushort Channel;
        public byte Flags;
        public byte Dlc;
        public uint Id;
        public uint FrameLength;
        public byte ArbBitCount;
        /// <summary>
        /// EDL (FD frame), BRS (bit rate switch), ESI (error state).
        /// </summary>
        public byte FDFlags;
        public byte ValidDataBytes;
        public byte[] Data = new byte[64];

        public override ObjectType Type => ObjectType.CAN_FD_MESSAGE;

        internal override void read(BinaryReader r, int size)
        {
            Channel = r.ReadUInt16();
            Flags = r.ReadByte();
            Dlc = r.ReadByte();
            Id = r.ReadUInt32();
            FrameLength = r.ReadUInt32();
            ArbBitCount = r.ReadByte();
            FDFlags = r.ReadByte();
            ValidDataBytes = r.ReadByte();
            r.ReadBytes(5);
            Data = r.ReadBytes(64);
        }

        internal override void write(BinaryWriter w)
        {
            w.Write(Channel);
            w.Write(Flags);
            w.Write(Dlc);
            w.Write(Id);
            w.Write(FrameLength);
            w.Write(ArbBitCount);
            w.Write(FDFlags);
            w.Write(ValidDataBytes);
            w.Write(new byte[5]);
            byte[] data = new byte[64];
            Array.Copy(Data, data, Math.Min(Data.Length, 64));
            w.Write(data);
        }
    }

    /// <summary>
    /// The fixed part of a CAN FD frame of variable length (CAN_FD_MESSAGE_64).
    /// </summary>
    public abstract class CANFDMessage64 : ObjectBase
    {
        public byte Channel;
        public byte Dlc;
        public byte ValidDataBytes;
        public byte TxCount;
        public uint Id;
        public uint FrameLength;
        /// <summary>
        /// Bit 12 EDL, bit 13 BRS, bit 14 ESI among others.
        /// </summary>
        public uint Flags;
        public uint BtrCfgArb;
        public uint BtrCfgData;
        public uint TimeOffsetBrsNs;
        public uint TimeOffsetCrcDelNs;
        public ushort BitCount;
        /// <summary>
        /// 0 received, 1 transmitted.
        /// </summary>
        public byte Dir;
        public byte ExtDataOffset;
        public uint Crc;

        public override ObjectType Type => ObjectType.CAN_FD_MESSAGE_64;
        internal const int FIXED_SIZE = 40;

        internal override void read(BinaryReader r, int size)
        {
            Channel = r.ReadByte();
            Dlc = r.ReadByte();
            ValidDataBytes = r.ReadByte();
            TxCount = r.ReadByte();
            Id = r.ReadUInt32();
            FrameLength = r.ReadUInt32();
            Flags = r.ReadUInt32();
            BtrCfgArb = r.ReadUInt32();
            BtrCfgData = r.ReadUInt32();
            TimeOffsetBrsNs = r.ReadUInt32();
            TimeOffsetCrcDelNs = r.ReadUInt32();
            BitCount = r.ReadUInt16();
            Dir = r.ReadByte();
            ExtDataOffset = r.ReadByte();
            Crc = r.ReadUInt32();
        }

        internal override void write(BinaryWriter w)
        {
            w.Write(Channel);
            w.Write(Dlc);
            w.Write(ValidDataBytes);
            w.Write(TxCount);
            w.Write(Id);
            w.Write(FrameLength);
            w.Write(Flags);
            w.Write(BtrCfgArb);
            w.Write(BtrCfgData);
            w.Write(TimeOffsetBrsNs);
            w.Write(TimeOffsetCrcDelNs);
            w.Write(BitCount);
            w.Write(Dir);
            w.Write((byte)0);
            w.Write(Crc);
        }
    }

    /// <summary>
    /// A CAN_FD_MESSAGE_64 with its data of ValidDataBytes bytes.
    /// </summary>
    public sealed class CANFDManaged : CANFDMessage64
    {
        public byte[] Data = new byte[0];

        internal override void read(BinaryReader r, int size)
        {
            base.read(r, size);
            Data = r.ReadBytes(Math.Max(0, Math.Min(ValidDataBytes, size - FIXED_SIZE)));
        }

        internal override void write(BinaryWriter w)
        {
            ValidDataBytes = (byte)Data.Length;
            base.write(w);
            w.Write(Data);
        }
    }

    /// <summary>
    /// A text of the application (APP_TEXT), e.g. the measurement comment (Source 0).
    /// </summary>
    public sealed class AppText : ObjectBase
    {
        public uint Source;
        public string Text = string.Empty;

        public override ObjectType Type => ObjectType.APP_TEXT;

        internal override void read(BinaryReader r, int size)
        {
            Source = r.ReadUInt32();
            r.ReadUInt32();
            int len = r.ReadInt32();
            r.ReadUInt32();
            Text = System.Text.Encoding.Default.GetString(r.ReadBytes(Math.Min(len, size - 16)));
        }

        internal override void write(BinaryWriter w)
        {
            byte[] text = System.Text.Encoding.Default.GetBytes(Text);
            w.Write(Source);
            w.Write(0U);
            w.Write(text.Length);
            w.Write(0U);
            w.Write(text);
        }
    }
}
