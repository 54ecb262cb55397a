using System;

namespace bravelia.Helpers
{
    /// <summary>
    /// Used for Progess events
    /// </summary>
    public sealed class ProgressArgs : EventArgs
    {
        public readonly int Percent;
        /// <summary>
        /// The handler may set this to ask the sender to stop; Percent is fixed at construction.
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// The bytes done so far, for transfers.
        /// </summary>
        public readonly long BytesTransferred;

        /// <summary>
        /// Programming: the section being written (Name, Data), bytes written and read back of
        /// TotalCount.
        /// </summary>
        public int ReadCount, WriteCount, TotalCount;
        public string Name;
        public byte[] Data;

        public ProgressArgs(int percent)
        {
            Percent = percent;
        }

        public ProgressArgs(int percent, long bytesTransferred)
            : this(percent)
        {
            BytesTransferred = bytesTransferred;
        }
    }
}
