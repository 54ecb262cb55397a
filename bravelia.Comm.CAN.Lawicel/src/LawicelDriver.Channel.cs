using System;
using System.Linq;
using bravelia.Comm.CAN;

/// <summary>
/// Flags of a native frame (CANMSG_* of the CANUSB library).
/// </summary>
[Flags]
internal enum FrameFlags : byte
{
	Remote = 0x40,
	Extended = 0x80,
}

/// <summary>
/// Open flags (CANUSB_FLAG_*).
/// </summary>
[Flags]
internal enum NativeOpenOptions : uint
{
	None = 0,
	Timestamp = 0x01,
	QueueReplace = 0x02,
	Block = 0x04,
	Slow = 0x08,
	NoLocalSend = 0x10,
}

/// <summary>
/// Results of the library calls (ERROR_CANUSB_*): 1 is success, errors are negative.
/// </summary>
internal enum NativeStatus
{
	OK = 1,
	General = -1,
	OpenSubsystem = -2,
	CommandSubsystem = -3,
	NotOpen = -4,
	TxFifoFull = -5,
	InvalidParam = -6,
	NoMessage = -7,
	MemoryError = -8,
	NoDevice = -9,
	Timeout = -10,
	InvalidHardware = -11,
}

/// <summary>
/// Acceptance code and mask passed on open; AcceptAll and MaskAll let every frame through.
/// </summary>
internal enum BitTiming : uint
{
	AcceptAll = 0,
	MaskAll = 0xFFFFFFFF,
}

internal sealed partial class LawicelDriver
{
	/// <summary>
	/// Opens the first adapter at the configured bit rate (kbit/s, e.g. "500"), letting every
	/// frame through, and has received frames queued by the receive callback.
	/// </summary>
	internal bool open(CANConfiguration cfg)
	{
		this.close();
		this.config = cfg;
		uint h = this.openFunc(IntPtr.Zero, ((int)cfg.Baudrate / 1000).ToString(), BitTiming.AcceptAll, BitTiming.MaskAll, NativeOpenOptions.Timestamp);
		if ((int)h <= 0)
			return false;
		this.handle = h;
		this.callbackFunc(h, this.receiveHandler);
		return true;
	}

	/// <summary>
	/// Closes the adapter if open and drops the frames not read.
	/// </summary>
	internal void close()
	{
		if (this.handle == uint.MaxValue)
			return;
		this.closeFunc(this.handle);
		this.handle = uint.MaxValue;
		lock (this.rxQueue)
			this.rxQueue.Clear();
	}

	/// <summary>
	/// Sends a frame; returns the data length sent, 0 on failure.
	/// </summary>
	internal int send(uint id, byte[] data)
	{
		if (this.handle == uint.MaxValue)
			return 0;
		NativeFrame frame = new NativeFrame(id, data);
		return this.writeFunc(this.handle, ref frame) == NativeStatus.OK ? data.Length : 0;
	}

	/// <summary>
	/// Takes the oldest received frame.
	/// </summary>
	internal bool receive(out CANFrame frame)
	{
		lock (this.rxQueue)
			frame = this.rxQueue.Count > 0 ? this.rxQueue.Dequeue() : null;
		return frame != null;
	}

	/// <summary>
	/// The library's receive callback: queues the frame (an extended ID gets bit 31) and signals
	/// the provider.
	/// </summary>
	private void onReceive(ref NativeFrame msg)
	{
		byte[] data = BitConverter.GetBytes(msg.data).Take(Math.Min((int)msg.length, 8)).ToArray();
		uint id = (msg.flags & FrameFlags.Extended) != 0 ? msg.id | 0x80000000u : msg.id;
		lock (this.rxQueue)
			this.rxQueue.Enqueue(new CANFrame(ref this.config.BusId, id, data, false, FrameType.CAN20B));
		this.rxEvent.Set();
	}
}
