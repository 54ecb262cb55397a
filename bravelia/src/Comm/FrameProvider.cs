using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using bravelia.Logging;

namespace bravelia.Comm
{
    /// <summary>
    /// What CANProvider and LINProvider share: the clients registered for all frames or by ID,
    /// and the receive loop that reads the driver's frames when its receive event is set and
    /// hands each to the clients registered for it.
    /// </summary>
    public abstract class FrameProvider<TFrame, TArgs> : IFrameProvider<TArgs>
        where TFrame : Frame where TArgs : EventArgs
    {
        private static readonly ILog mLogger = LogManager.GetLogger(typeof(FrameProvider<TFrame, TArgs>));
        private static int mLastBusID;
        /// <summary>
        /// Set by the driver when it has frames for onReceive.
        /// </summary>
        protected readonly AutoResetEvent mRxEvent = new AutoResetEvent(false);
        private readonly ManualResetEvent mStopEvent = new ManualResetEvent(false);
        private readonly List<EventHandler<TArgs>> mAllClients = new List<EventHandler<TArgs>>();
        private readonly Dictionary<uint, List<EventHandler<TArgs>>> mIdClients = new Dictionary<uint, List<EventHandler<TArgs>>>();
        private Thread mRxThread;
        private long mFramesSent, mFramesReceived;
        private readonly int mUniqueBusID = Interlocked.Increment(ref mLastBusID);

        public int UniqueBusID { get { return mUniqueBusID; } }
        public long FramesSent { get { return Interlocked.Read(ref mFramesSent); } }
        public long FramesReceived { get { return Interlocked.Read(ref mFramesReceived); } }

        public abstract bool isAvailable();
        public abstract void close();
        /// <summary>
        /// Reads one frame from the driver: 0 with a frame, else -1.
        /// </summary>
        public abstract int onReceive(out TFrame frame);

        /// <summary>The ID clients register for.</summary>
        protected abstract uint getClientID(TFrame frame);
        protected abstract TArgs createEventArgs(TFrame frame);
        /// <summary>Called for each frame sent or received, before clients see it.</summary>
        protected virtual void onFrame(TFrame frame) { }

        public virtual IEnumerable<object> GetAvailableHardware(MediaType type)
        {
            return Enumerable.Empty<object>();
        }

        #region clients
        public void registerClient(EventHandler<TArgs> handler)
        {
            lock (mAllClients)
                if (!mAllClients.Contains(handler))
                    mAllClients.Add(handler);
        }

        public void registerClient(uint Id, EventHandler<TArgs> handler)
        {
            registerClient(new uint[] { Id }, handler);
        }

        public void registerClient(IEnumerable<uint> Ids, EventHandler<TArgs> handler)
        {
            lock (mAllClients)
                foreach (uint id in Ids)
                {
                    List<EventHandler<TArgs>> handlers;
                    if (!mIdClients.TryGetValue(maskID(id), out handlers))
                        mIdClients[maskID(id)] = handlers = new List<EventHandler<TArgs>>();
                    if (!handlers.Contains(handler))
                        handlers.Add(handler);
                }
        }

        public void unregisterClient(EventHandler<TArgs> handler)
        {
            lock (mAllClients)
            {
                mAllClients.Remove(handler);
                foreach (var id in mIdClients.Keys.ToArray())
                    if (mIdClients[id].Remove(handler) && mIdClients[id].Count == 0)
                        mIdClients.Remove(id);
            }
        }

        public int ClientCount
        {
            get
            {
                lock (mAllClients)
                    return mAllClients.Concat(mIdClients.Values.SelectMany(h => h)).Distinct().Count();
            }
        }

        /// <summary>
        /// Bits 29 and 30 of a CAN ID carry no identifier (bit 31 marks an extended one).
        /// </summary>
        private static uint maskID(uint id)
        {
            return id & 0x9FFFFFFF;
        }
        #endregion

        #region receive loop
        /// <summary>
        /// Starts the receive loop; called by the drivers once their bus is open.
        /// </summary>
        protected void start()
        {
            if (mRxThread != null)
                return;
            mStopEvent.Reset();
            mRxThread = new Thread(rxLoop) { IsBackground = true, Name = GetType().Name + " Rx" };
            mRxThread.Start();
        }

        /// <summary>
        /// Stops the receive loop; called by the drivers before they close their bus.
        /// </summary>
        protected void stop()
        {
            var thread = mRxThread;
            if (thread == null)
                return;
            mStopEvent.Set();
            if (thread != Thread.CurrentThread)
                thread.Join();
            mRxThread = null;
        }

        private void rxLoop()
        {
            var handles = new WaitHandle[] { mStopEvent, mRxEvent };
            // The timeout also reads drivers that queue frames without setting the event.
            while (WaitHandle.WaitAny(handles, 100) != 0)
            {
                try
                {
                    TFrame frame;
                    while (!mStopEvent.WaitOne(0) && onReceive(out frame) == 0 && frame != null)
                        hasReceived(frame);
                }
                catch (Exception ex)
                {
                    mLogger.Error("Receive failed", ex);
                }
            }
        }

        /// <summary>
        /// Counts a received frame and hands it to the clients registered for all frames and to
        /// those registered for its ID.
        /// </summary>
        protected void hasReceived(TFrame frame)
        {
            Interlocked.Increment(ref mFramesReceived);
            onFrame(frame);
            EventHandler<TArgs>[] handlers;
            lock (mAllClients)
            {
                List<EventHandler<TArgs>> idHandlers;
                handlers = mIdClients.TryGetValue(maskID(getClientID(frame)), out idHandlers)
                    ? mAllClients.Concat(idHandlers).Distinct().ToArray()
                    : mAllClients.ToArray();
            }
            if (handlers.Length == 0)
                return;
            TArgs args = createEventArgs(frame);
            foreach (var handler in handlers)
            {
                try
                {
                    handler(this, args);
                }
                catch (Exception ex)
                {
                    mLogger.Error("Frame handler failed", ex);
                }
            }
        }

        /// <summary>
        /// Counts a sent frame; returns its length, the drivers' send result.
        /// </summary>
        protected int hasSent(TFrame frame)
        {
            Interlocked.Increment(ref mFramesSent);
            onFrame(frame);
            return frame.Data.Length;
        }
        #endregion

        /// <summary>
        /// Closes the bus and ends the receive loop.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                close();
            }
            catch (Exception ex)
            {
                mLogger.Error("Close failed", ex);
            }
            stop();
        }
    }
}
