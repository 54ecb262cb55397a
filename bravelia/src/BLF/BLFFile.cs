using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using bravelia.Helpers;

namespace bravelia.BLF
{
    /// <summary>
    /// A binary logging file (BLF): a file header, then objects, mostly packed into zlib
    /// compressed log containers. Opened for reading (open) or created for writing (create).
    /// </summary>
    public sealed class BLFFile : IDisposable
    {
        /// <summary>
        /// The file statistics at the start of the file.
        /// </summary>
        public sealed class FileHeader
        {
            public byte AppID;
            public byte AppMajor;
            public byte AppMinor;
            public byte AppBuild;
            /// <summary>
            /// Major, minor, build and patch number of the logging API that wrote the file.
            /// </summary>
            public byte[] ApiNumber = new byte[4];
            public ulong FileSize;
            public ulong UncompressedSize;
            public uint ObjectCount;
            public uint ObjectsRead;
            public DateTime Started;
            public TimeSpan Duration;
            /// <summary>
            /// Compression method of the log containers: 0 none, 2 zlib.
            /// </summary>
            public int Compression;
        }

        /// <summary>
        /// The object types of CAN and CAN FD frames.
        /// </summary>
        public static readonly ObjectType[] CAN_DATA_FRAMES = { ObjectType.CAN_MESSAGE, ObjectType.CAN_MESSAGE2, ObjectType.CAN_FD_MESSAGE, ObjectType.CAN_FD_MESSAGE_64 };

        const uint LOGG = 0x47474F4C, LOBJ = 0x4A424F4C;
        const int HEADER_SIZE = 144, BASE_HEADER_SIZE = 16, OBJECT_HEADER_SIZE = 32, CONTAINER_HEADER_SIZE = 32;
        const ushort ZLIB = 2;
        /// <summary>
        /// Uncompressed bytes of objects per log container.
        /// </summary>
        const int CONTAINER_SIZE = 0x20000;

        public string SourceFile { get; private set; }
        public FileHeader Header { get; } = new FileHeader();
        int mHeaderSize = HEADER_SIZE;

        // writing
        FileStream mOut;
        MemoryStream mContainer;
        ObjectFlagsType mTimeFormat;
        TimeSpan mLast;

        BLFFile(string path) { SourceFile = path; }

        /// <summary>
        /// Opens a BLF file for reading and reads its header.
        /// </summary>
        /// <exception cref="FormatException">if it is no BLF file</exception>
        public static BLFFile open(string path)
        {
            BLFFile f = new BLFFile(path);
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryReader r = new BinaryReader(fs);
                if (r.ReadUInt32() != LOGG)
                    throw new FormatException(path);
                FileHeader h = f.Header;
                f.mHeaderSize = r.ReadInt32();
                h.AppID = r.ReadByte();
                h.AppMajor = r.ReadByte();
                h.AppMinor = r.ReadByte();
                h.AppBuild = r.ReadByte();
                h.ApiNumber = r.ReadBytes(4);
                h.FileSize = r.ReadUInt64();
                h.UncompressedSize = r.ReadUInt64();
                h.ObjectCount = r.ReadUInt32();
                h.ObjectsRead = r.ReadUInt32();
                h.Started = readSystemTime(r);
                DateTime stop = readSystemTime(r);
                h.Duration = stop > h.Started ? stop - h.Started : TimeSpan.Zero;
                // The compression of the first log container stands for the file.
                fs.Position = f.mHeaderSize;
                if (fs.Length >= fs.Position + CONTAINER_HEADER_SIZE && r.ReadUInt32() == LOBJ)
                {
                    r.ReadBytes(8);
                    if (r.ReadUInt32() == (uint)ObjectType.LOG_CONTAINER)
                        h.Compression = r.ReadUInt16();
                }
            }
            return f;
        }

        /// <summary>
        /// Creates a BLF file for writing, starting the measurement now. A description is
        /// written as the measurement comment.
        /// </summary>
        /// <param name="timeFormat">the time format of the objects' timestamps</param>
        public static BLFFile create(string path, ObjectFlagsType timeFormat, string description)
        {
            BLFFile f = new BLFFile(path);
            f.mTimeFormat = timeFormat;
            f.Header.Started = DateTime.Now;
            Version v = Extensions.AppVersion ?? new Version(0, 0, 0);
            f.Header.AppMajor = (byte)v.Major;
            f.Header.AppMinor = (byte)v.Minor;
            f.Header.AppBuild = (byte)Math.Max(v.Build, 0);
            f.Header.Compression = ZLIB;
            f.mOut = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
            f.mOut.Write(new byte[HEADER_SIZE], 0, HEADER_SIZE);
            f.mContainer = new MemoryStream();
            if (!string.IsNullOrEmpty(description))
                f.add(new AppText { Text = description }, TimeSpan.Zero);
            return f;
        }

        /// <summary>
        /// Adds an object to a file made by create.
        /// </summary>
        /// <param name="time">time since the start of the measurement</param>
        public void add(ObjectBase obj, TimeSpan time)
        {
            obj.ObjectFlags = mTimeFormat;
            // a tick is 100 ns
            obj.Timestamp = (ulong)Math.Max(0, mTimeFormat == ObjectFlagsType.TimeTenMics ? time.Ticks / 100 : time.Ticks * 100);
            if (time > mLast) mLast = time;
            MemoryStream body = new MemoryStream();
            obj.write(new BinaryWriter(body));
            int size = OBJECT_HEADER_SIZE + (int)body.Length;
            BinaryWriter w = new BinaryWriter(mContainer);
            w.Write(LOBJ);
            w.Write((ushort)OBJECT_HEADER_SIZE);
            w.Write((ushort)1);
            w.Write(size);
            w.Write((uint)obj.Type);
            w.Write((uint)obj.ObjectFlags);
            w.Write((ushort)0);
            w.Write(obj.ObjectVersion);
            w.Write(obj.Timestamp);
            body.WriteTo(mContainer);
            w.Write(new byte[size % 4]);
            Header.ObjectCount++;
            if (mContainer.Length >= CONTAINER_SIZE)
                flush(false);
        }

        /// <summary>
        /// Writes the objects added so far as log containers of CONTAINER_SIZE bytes; an object
        /// may run on into the next container. With all false, a rest shorter than that is kept.
        /// </summary>
        void flush(bool all)
        {
            byte[] buf = mContainer.GetBuffer();
            int len = (int)mContainer.Length, pos = 0;
            for (; len - pos >= CONTAINER_SIZE || all && pos < len; pos += CONTAINER_SIZE)
            {
                int n = Math.Min(CONTAINER_SIZE, len - pos);
                MemoryStream z = new MemoryStream();
                // zlib: header, deflate data, Adler-32 of the plain data
                z.WriteByte(0x78);
                z.WriteByte(0x9C);
                using (DeflateStream ds = new DeflateStream(z, CompressionMode.Compress, true))
                    ds.Write(buf, pos, n);
                uint adler = adler32(buf, pos, n);
                z.Write(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
                int size = CONTAINER_HEADER_SIZE + (int)z.Length;
                BinaryWriter w = new BinaryWriter(mOut);
                w.Write(LOBJ);
                w.Write((ushort)BASE_HEADER_SIZE);
                w.Write((ushort)1);
                w.Write(size);
                w.Write((uint)ObjectType.LOG_CONTAINER);
                w.Write(ZLIB);
                w.Write(new byte[6]);
                w.Write(n);
                w.Write(0U);
                z.WriteTo(mOut);
                w.Write(new byte[size % 4]);
                Header.UncompressedSize += (ulong)(CONTAINER_HEADER_SIZE + n);
            }
            pos = Math.Min(pos, len);
            MemoryStream rest = new MemoryStream();
            rest.Write(buf, pos, len - pos);
            mContainer = rest;
        }

        static uint adler32(byte[] data, int offset, int len)
        {
            uint a = 1, b = 0;
            for (int i = offset; i < offset + len; i++)
            {
                a = (a + data[i]) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }

        /// <summary>
        /// Reads the objects of the given types from the file, in order.
        /// </summary>
        public IEnumerable<ObjectBase> enumObjects(params ObjectType[] types)
        {
            using (FileStream fs = new FileStream(SourceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                BinaryReader r = new BinaryReader(fs);
                // Objects may run on from one log container into the next, so the plain data
                // not yet read is kept.
                byte[] buf = new byte[0];
                fs.Position = mHeaderSize;
                while (fs.Position + BASE_HEADER_SIZE <= fs.Length)
                {
                    long start = fs.Position;
                    if (r.ReadUInt32() != LOBJ)
                        throw new FormatException(string.Format("{0}: no object at {1}", SourceFile, start));
                    r.ReadUInt32();
                    int size = r.ReadInt32();
                    ObjectType type = (ObjectType)r.ReadUInt32();
                    fs.Position = start;
                    byte[] data = r.ReadBytes(size);
                    fs.Position = start + size + size % 4;
                    if (type == ObjectType.LOG_CONTAINER)
                    {
                        ushort method = BitConverter.ToUInt16(data, BASE_HEADER_SIZE);
                        int plainSize = BitConverter.ToInt32(data, BASE_HEADER_SIZE + 8);
                        byte[] plain = method == 0 ? data : inflate(data, CONTAINER_HEADER_SIZE, plainSize);
                        int offset = method == 0 ? CONTAINER_HEADER_SIZE : 0;
                        byte[] all = new byte[buf.Length + plain.Length - offset];
                        Buffer.BlockCopy(buf, 0, all, 0, buf.Length);
                        Buffer.BlockCopy(plain, offset, all, buf.Length, plain.Length - offset);
                        int pos = 0;
                        ObjectBase obj;
                        while (parse(all, ref pos, types, out obj))
                            if (obj != null)
                                yield return obj;
                        buf = copyFrom(all, pos);
                    }
                    else
                    {
                        int pos = 0;
                        if (parse(data, ref pos, types, out ObjectBase obj) && obj != null)
                            yield return obj;
                    }
                }
            }
        }

        static byte[] copyFrom(byte[] buf, int pos)
        {
            byte[] rest = new byte[Math.Max(0, buf.Length - pos)];
            Buffer.BlockCopy(buf, Math.Min(pos, buf.Length), rest, 0, rest.Length);
            return rest;
        }

        static byte[] inflate(byte[] data, int offset, int plainSize)
        {
            byte[] plain = new byte[plainSize];
            // the 2 bytes of zlib header are skipped
            using (DeflateStream ds = new DeflateStream(new MemoryStream(data, offset + 2, data.Length - offset - 2), CompressionMode.Decompress))
            {
                int n = 0, read;
                while (n < plainSize && (read = ds.Read(plain, n, plainSize - n)) > 0)
                    n += read;
            }
            return plain;
        }

        /// <summary>
        /// Reads the object at pos if it is whole in buf; obj is null for other types.
        /// </summary>
        /// <returns>false if no whole object is left</returns>
        static bool parse(byte[] buf, ref int pos, ObjectType[] types, out ObjectBase obj)
        {
            obj = null;
            if (pos + BASE_HEADER_SIZE > buf.Length)
                return false;
            if (BitConverter.ToUInt32(buf, pos) != LOBJ)
                throw new FormatException("BLF: no object at " + pos);
            int headerSize = BitConverter.ToUInt16(buf, pos + 4);
            int headerVersion = BitConverter.ToUInt16(buf, pos + 6);
            int size = BitConverter.ToInt32(buf, pos + 8);
            ObjectType type = (ObjectType)BitConverter.ToUInt32(buf, pos + 12);
            if (pos + size > buf.Length)
                return false;
            if (Array.IndexOf(types, type) >= 0)
            {
                switch (type)
                {
                    case ObjectType.CAN_MESSAGE: obj = new CANMessage(); break;
                    case ObjectType.CAN_MESSAGE2: obj = new CANMessage2(); break;
                    case ObjectType.CAN_FD_MESSAGE: obj = new CANFDMessage(); break;
                    case ObjectType.CAN_FD_MESSAGE_64: obj = new CANFDManaged(); break;
                    case ObjectType.APP_TEXT: obj = new AppText(); break;
                }
            }
            if (obj != null)
            {
                BinaryReader r = new BinaryReader(new MemoryStream(buf, pos + BASE_HEADER_SIZE, size - BASE_HEADER_SIZE));
                obj.ObjectFlags = (ObjectFlagsType)r.ReadUInt32();
                // header version 1: client index; version 2: timestamp status and a reserved byte
                r.ReadUInt16();
                obj.ObjectVersion = r.ReadUInt16();
                obj.Timestamp = r.ReadUInt64();
                r.BaseStream.Position = headerSize - BASE_HEADER_SIZE;
                obj.read(r, size - headerSize);
            }
            pos += size + size % 4;
            return true;
        }

        static DateTime readSystemTime(BinaryReader r)
        {
            ushort[] t = new ushort[8];
            for (int i = 0; i < t.Length; i++)
                t[i] = r.ReadUInt16();
            try { return new DateTime(t[0], t[1], t[3], t[4], t[5], t[6], t[7]); }
            catch (ArgumentOutOfRangeException) { return DateTime.MinValue; }
        }

        static void writeSystemTime(BinaryWriter w, DateTime t)
        {
            foreach (int v in new[] { t.Year, t.Month, (int)t.DayOfWeek, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond })
                w.Write((ushort)v);
        }

        /// <summary>
        /// For a file made by create: writes the last log container and the header and closes
        /// the file.
        /// </summary>
        public void Dispose()
        {
            if (mOut == null)
                return;
            flush(true);
            FileHeader h = Header;
            h.Duration = mLast;
            h.FileSize = (ulong)mOut.Length;
            h.UncompressedSize += HEADER_SIZE;
            mOut.Position = 0;
            BinaryWriter w = new BinaryWriter(mOut);
            w.Write(LOGG);
            w.Write(HEADER_SIZE);
            w.Write(h.AppID);
            w.Write(h.AppMajor);
            w.Write(h.AppMinor);
            w.Write(h.AppBuild);
            w.Write(h.ApiNumber);
            w.Write(h.FileSize);
            w.Write(h.UncompressedSize);
            w.Write(h.ObjectCount);
            w.Write(h.ObjectCount);
            writeSystemTime(w, h.Started);
            writeSystemTime(w, h.Started + h.Duration);
            mOut.Dispose();
            mOut = null;
        }
    }
}
