namespace ASAP2Demo.CreateAndEdit
{
    internal sealed partial class SelectMemSegDlg
    {
        private sealed partial class MemorySegmentItem
        {
            /// <summary>
            /// The segment's start; 0 for the placeholder, whose offset is the address itself.
            /// </summary>
            public uint Address() { return a2l?.Address ?? 0; }

            /// <summary>
            /// The segment's size; the whole address range for the placeholder.
            /// </summary>
            public uint Size() { return a2l?.Size ?? uint.MaxValue; }
        }
    }
}
