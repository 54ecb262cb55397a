using System;
using System.Collections.Generic;

namespace bravelia.Comm
{
    /// <summary>
    /// Passed to GetAvailableHardware to pick the bus type.
    /// </summary>
    public enum MediaType
    {
        CAN,
        LIN
    }

    /// <summary>
    /// Interface for common functions of CAN and LIN
    /// </summary>
    /// <remarks>
    /// <typeparamref name="T"/> is an EventArg which provides data for related FrameReceived event
    /// </remarks>
    public interface IFrameProvider<T>: IDisposable where T: EventArgs
    {
        /// <summary>
        /// The overloads register for all frames, for a single ID, or for a set of IDs.
        /// </summary>
        void registerClient(EventHandler<T> handler);
        void registerClient(uint Id, EventHandler<T> handler);
        void registerClient(IEnumerable<uint> Ids, EventHandler<T> handler);
        void unregisterClient(EventHandler<T> handler);

        /// <summary>
        /// The number of currently registered handlers.
        /// </summary>
        int ClientCount { get; }

        void close();

        IEnumerable<Object> GetAvailableHardware(MediaType type);
    }
}
