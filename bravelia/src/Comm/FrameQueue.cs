using System;
using System.Collections.Generic;
using System.IO;
using bravelia.Logging;

namespace bravelia.Comm
{
    /// <summary>
    /// The log of the last frames of one kind for the log windows, read either whole or as the
    /// frames not read yet; while logging to file is on, each frame is also written as a text line
    /// to the file named after the queue in the log folder.
    /// </summary>
    public abstract class FrameQueue<T> where T : Frame
    {
        private static readonly ILog mLogger = LogManager.GetLogger(typeof(FrameQueue<T>));
        /// <summary>
        /// The most frames kept; the oldest are dropped first.
        /// </summary>
        public static int MaxCount = 10000;
        private readonly List<T> mFrames = new List<T>();
        private readonly string mFileName;
        private int mRead;
        private StreamWriter mWriter;

        protected FrameQueue(string fileName)
        {
            mFileName = fileName;
        }

        public bool IsWritingToFile { get { return mWriter != null; } }

        public void add(T frame)
        {
            lock (mFrames)
            {
                mFrames.Add(frame);
                int drop = mFrames.Count - MaxCount;
                if (drop > 0)
                {
                    mFrames.RemoveRange(0, drop);
                    mRead = Math.Max(0, mRead - drop);
                }
                mWriter?.WriteLine(frame.ToString());
            }
        }

        public void clear()
        {
            lock (mFrames)
            {
                mFrames.Clear();
                mRead = 0;
            }
        }

        /// <summary>
        /// All frames kept; they count as read then.
        /// </summary>
        public T[] getFrames(out int maxCount)
        {
            maxCount = MaxCount;
            lock (mFrames)
            {
                mRead = mFrames.Count;
                return mFrames.ToArray();
            }
        }

        /// <summary>
        /// The frames added since the last read.
        /// </summary>
        public T[] getUnreadFrames(out int maxCount)
        {
            maxCount = MaxCount;
            lock (mFrames)
            {
                T[] frames = mFrames.GetRange(mRead, mFrames.Count - mRead).ToArray();
                mRead = mFrames.Count;
                return frames;
            }
        }

        /// <summary>
        /// Starts or stops writing frames to the file in folder path.
        /// </summary>
        public void updateFileLogSetting(bool toFile, string path)
        {
            lock (mFrames)
            {
                mWriter?.Dispose();
                mWriter = null;
                if (!toFile || string.IsNullOrEmpty(path))
                    return;
                try
                {
                    Directory.CreateDirectory(path);
                    mWriter = new StreamWriter(Path.Combine(path, mFileName), true) { AutoFlush = true };
                }
                catch (Exception ex)
                {
                    mLogger.Error("Cannot log frames to " + path, ex);
                }
            }
        }
    }
}

namespace bravelia.Comm.CAN
{
    public sealed class CANFrameQueue : Comm.FrameQueue<CANFrame>
    {
        public static readonly CANFrameQueue Instance = new CANFrameQueue();
        private CANFrameQueue() : base("CANFrames.log") { }
    }

    public sealed class J1939FrameQueue : Comm.FrameQueue<CANFrame>
    {
        public static readonly J1939FrameQueue Instance = new J1939FrameQueue();
        private J1939FrameQueue() : base("J1939Frames.log") { }
    }
}

namespace bravelia.Comm.LIN
{
    public sealed class LINFrameQueue : Comm.FrameQueue<LINFrame>
    {
        public static readonly LINFrameQueue Instance = new LINFrameQueue();
        private LINFrameQueue() : base("LINFrames.log") { }
    }
}

namespace bravelia.Comm.XCP
{
    public sealed class XCPFrameQueue : Comm.FrameQueue<Frame>
    {
        public static readonly XCPFrameQueue Instance = new XCPFrameQueue();
        private XCPFrameQueue() : base("XCPFrames.log") { }
    }
}

namespace bravelia.Comm.CCP
{
    public sealed class CCPFrameQueue : Comm.FrameQueue<Frame>
    {
        public static readonly CCPFrameQueue Instance = new CCPFrameQueue();
        private CCPFrameQueue() : base("CCPFrames.log") { }
    }
}

namespace bravelia.Diagnose.Comm.UDS
{
    public sealed class UDSFrameQueue : bravelia.Comm.FrameQueue<bravelia.Comm.Frame>
    {
        public static readonly UDSFrameQueue Instance = new UDSFrameQueue();
        private UDSFrameQueue() : base("UDSFrames.log") { }
    }
}
