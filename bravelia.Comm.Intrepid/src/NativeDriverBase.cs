/*
 * Loads a native library through its DLLWrapper base and, at construction, obtains one delegate
 * per native entry point from createDelegate, each looked up by a string from RuntimeGuard.
 * Derived drivers call the private protected delegates with the shared handle and channelConfig,
 * keep per-channel data in channelStates and implement ProcessReceive, while isRunning and
 * workerTask hold the flag and task for asynchronous work. The nested structs are the layouts
 * handed to native code by reference, and Dispose always runs STNeoClose before base.Dispose.
 */
using System.Threading.Tasks;
using bravelia.Helpers;

internal abstract partial class NativeDriverBase : DLLWrapper
{
    /// <summary>
    /// These three delegates are private, so only this class can call them; derived drivers reach
    /// the native library through the private protected ones below.
    /// </summary>
    private readonly ReadFramesCallback readFramesFn;
    private readonly GetCountCallback getCountFn;
    private readonly WriteDataCallback writeDataFn;
    private protected readonly OpenChannelCallback openFn;
    private protected readonly CloseChannelCallback closeFn;
    private protected readonly GetStatusCallback statusFn;
    private protected readonly TransmitCallback transmitFn;
    private protected readonly ReceiveCallback receiveFn;
    private protected readonly ReadMessagesCallback readMessagesFn;
    private protected readonly SetTimeoutCallback timeoutFn;
    /// <summary>
    /// Native handle passed as the first argument to most of the delegates, so every derived-driver
    /// call on this instance shares it.
    /// </summary>
    private protected nint handle;
    private protected NativeConfig channelConfig;
    /// <summary>
    /// Volatile, so a thread that reads this flag sees the latest value written by another thread
    /// rather than a cached one.
    /// </summary>
    private protected volatile bool isRunning;
    private protected Task workerTask;

    /// <summary>
    /// Each derived driver supplies its own receive handling here.
    /// </summary>
    private protected abstract void ProcessReceive();

    /// <summary>
    /// A pool of 20000 entries is allocated for each instance; the elements are structs, so changes
    /// only land in the array when an element is passed by ref, as the native callbacks take it.
    /// </summary>
    private protected ChannelState[] channelStates = new ChannelState[20000];

    /// <summary>
    /// Every delegate field is readonly and is assigned once here, so the bindings stay fixed for
    /// the object's lifetime.
    /// </summary>
    protected internal NativeDriverBase()
        : base(RuntimeGuard.GetString(-1084662784))
    {
        readFramesFn = createDelegate<ReadFramesCallback>(RuntimeGuard.GetString(-1084662753));
        writeDataFn = createDelegate<WriteDataCallback>(RuntimeGuard.GetString(-1084662729));
        openFn = createDelegate<OpenChannelCallback>(RuntimeGuard.GetString(-1084662707));
        closeFn = createDelegate<CloseChannelCallback>(RuntimeGuard.GetString(-1084662684));
        statusFn = createDelegate<GetStatusCallback>(RuntimeGuard.GetString(-1084662659));
        transmitFn = createDelegate<TransmitCallback>(RuntimeGuard.GetString(-1084662379));
        receiveFn = createDelegate<ReceiveCallback>(RuntimeGuard.GetString(-1084662379));
        readMessagesFn = createDelegate<ReadMessagesCallback>(RuntimeGuard.GetString(-1084662356));
        getCountFn = createDelegate<GetCountCallback>(RuntimeGuard.GetString(-1084662331));
        timeoutFn = createDelegate<SetTimeoutCallback>(RuntimeGuard.GetString(-1084662305));
    }

    /// <summary>
    /// Sealed, so subclasses cannot extend disposal; their native cleanup has to live in
    /// STNeoClose, which runs before the base object is disposed.
    /// </summary>
    public sealed override void Dispose()
    {
        STNeoClose();
        base.Dispose();
    }

    /// <summary>
    /// WriteDataCallback takes this layout by ref; C# structs default to sequential layout, so the
    /// field order and types must stay as they are.
    /// </summary>
    private struct TransferBlock
    {
        public BlockHeader Header;
        public int Index;
        public int Length;
        public int Offset;
        public int Status;
    }

    /// <summary>
    /// Seventeen int fields make 68 bytes of storage, which ReadFramesCallback receives by ref;
    /// this class never reads the fields, so only their size and position matter here.
    /// </summary>
    private struct ReadBuffer
    {
        private int padding0;
        private int padding1;
        private int padding2;
        private int padding3;
        private int padding4;
        private int padding5;
        private int padding6;
        private int padding7;
        private int padding8;
        private int padding9;
        private int padding10;
        private int padding11;
        private int padding12;
        private int padding13;
        private int padding14;
        private int padding15;
        private int padding16;
    }

    /// <summary>
    /// Passed by ref to ReadFramesCallback; it embeds a whole TransferBlock first, so changing
    /// TransferBlock shifts every later field here as well.
    /// </summary>
    private struct PollInfo
    {
        public TransferBlock Block;
        public uint Identifier;
        public uint Size;
        public uint Sequence;
        public uint Capacity;
        public nint Handle;
        public nint Pointer;
        public int Count;
        public byte Mode;
        public byte Priority;
        public byte Format;
        public byte Reserved18;
        public byte Reserved19;
        public byte Reserved20;
        public ushort Protocol;
        public ushort Version;
        /// <summary>
        /// Six trailing uint fields add 24 bytes to the end of the layout.
        /// </summary>
        private uint padding0;
        private uint padding1;
        private uint padding2;
        private uint padding3;
        private uint padding4;
        private uint padding5;
    }

    /// <summary>
    /// Record used by the transmit, status and read-message callbacks; its field types match
    /// ChannelStatus up to Speed and differ after it.
    /// </summary>
    private protected struct ChannelState
    {
        public ChannelHeader Header;
        public ChannelDescriptor Descriptor;
        public int Id;
        public int Length;
        public int Limit;
        public int Used;
        public byte Enabled;
        public byte Active;
        public byte Priority;
        public byte Mode;
        public ChannelSettings Settings;
        public byte Flags;
        public byte Status;
        public byte ErrorCode;
        public byte Reserved;
        public short Speed;
        public uint Timestamp;
        public ulong Counter;
        public ChannelFilter Filter;
        public int Offset;
        public nint Buffer;
        public byte Tag;
    }

    /// <summary>
    /// The count comes back through the ref parameter, and the int return is the native call's own
    /// result.
    /// </summary>
    private delegate int GetCountCallback(nint handle, ref int count);

    /// <summary>
    /// ReceiveCallback takes this layout; after Speed it carries four extra byte fields and a
    /// 64-bit Timestamp where ChannelState has a 32-bit one.
    /// </summary>
    private protected struct ChannelStatus
    {
        public ChannelHeader Header;
        public ChannelDescriptor Descriptor;
        public int Id;
        public int Length;
        public int Capacity;
        public int Count;
        public byte Enabled;
        public byte Active;
        public byte Priority;
        public byte Mode;
        public ChannelSettings Settings;
        public byte Flags;
        public byte Status;
        public byte ErrorCode;
        public byte Reserved;
        public short Speed;
        public byte Channel;
        public byte Direction;
        public byte Format;
        public byte Extra;
        public ulong Timestamp;
        public ulong Counter;
        public nint Buffer;
        public byte Tag;
    }

    /// <summary>
    /// The ref parameters let the native function write values back into the caller's info, count
    /// and buffer.
    /// </summary>
    private delegate int ReadFramesCallback(ref PollInfo info, ref int count, uint first, uint second, ref ReadBuffer buffer, uint timeout);
    private delegate int WriteDataCallback(ref TransferBlock block, ref nint target, byte[] data, int offset, int length);
    private protected delegate int OpenChannelCallback(nint handle, int channel, NativeConfig config);
    private protected delegate int CloseChannelCallback(nint handle, int channel, NativeConfig config);
    private protected delegate int TransmitCallback(nint handle, ref ChannelState state, NativeConfig config, int count);
    /// <summary>
    /// Besides the state record, the native side reports two values back through count and errors.
    /// </summary>
    private protected delegate int GetStatusCallback(nint handle, ref ChannelState state, ref int count, ref int errors);
    private protected delegate int ReadMessagesCallback(nint handle, ref ChannelState state, NativeConfig config, int index, ref uint result, uint timeout);
    private protected delegate int ReceiveCallback(nint handle, ref ChannelStatus status, NativeConfig config, int count);
    private protected delegate int SetTimeoutCallback(nint handle, uint timeout);
}
