/*
 * Wraps a native CAN adapter library, choosing which library to load by process pointer size and
 * binding its open, close, read, write, status, filter and callback entry points as delegates. The
 * handle, the receive queue and the event supplied by the caller are the state shared by the
 * channel operations. NativeFrame is the packed form a frame takes when it is passed to the bound
 * functions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using bravelia.Comm.CAN;
using bravelia.Helpers;

internal sealed partial class LawicelDriver : DLLWrapper
{
	// Fields
	private CANConfiguration config;
	private readonly OpenDelegate openFunc;
	private readonly StatusDelegate closeFunc;
	private readonly FrameDelegate readFunc;
	private readonly FrameDelegate writeFunc;
	private readonly StatusDelegate statusFunc;

	private readonly FilterDelegate filterFunc;

	private readonly CallbackDelegate callbackFunc;

	private readonly Queue<CANFrame> rxQueue;

	private readonly ReceiveHandler receiveHandler;
	private readonly AutoResetEvent rxEvent;
	private volatile uint handle;

	// Methods
	internal LawicelDriver(AutoResetEvent receiveEvent)
		: base((IntPtr.Size == 8) ? StringResolver.az(-383027559) : StringResolver.az(-383027579))
	{
		this.rxQueue = new Queue<CANFrame>();
		// uint.MaxValue marks that no channel is open; open, close and send test and reset it.
		this.handle = uint.MaxValue;
		this.rxEvent = receiveEvent;
		// Each entry point is bound once, by name, here; the readonly fields keep these delegates
		// fixed for the driver's lifetime.
		this.openFunc = base.createDelegate<OpenDelegate>(StringResolver.az(-383027537));
		this.closeFunc = base.createDelegate<StatusDelegate>(StringResolver.az(-383027519));
		this.readFunc = base.createDelegate<FrameDelegate>(StringResolver.az(-383027502));
		this.writeFunc = base.createDelegate<FrameDelegate>(StringResolver.az(-383027484));
		this.statusFunc = base.createDelegate<StatusDelegate>(StringResolver.az(-383027463));
		this.filterFunc = base.createDelegate<FilterDelegate>(StringResolver.az(-383027699));
		this.callbackFunc = base.createDelegate<CallbackDelegate>(StringResolver.az(-383027676));
		// Keeping the handler in a readonly field means one delegate instance lives as long as the
		// driver does.
		this.receiveHandler = new ReceiveHandler(this.onReceive);
	}

	public override void Dispose()
	{
		// The channel is closed before the base class is disposed.
		this.close();
		base.Dispose();
	}

	/// <summary>
	/// Pack = 1 leaves no padding, so the fields lie back to back in declaration order when
	/// marshalled.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	private struct NativeFrame
	{
		internal uint id;
		internal uint timestamp;
		internal FrameFlags flags;
		internal byte length;
		internal ulong data;

		internal NativeFrame(uint ClassPara, byte[] Data)
		{
			this.timestamp = 0u;
			// Keeps the low 29 bits, the width of an extended CAN identifier; for example,
			// 0x80000123 gives id 0x123.
			this.id = ClassPara & 0x1fffffff;
			this.data = CANProvider.getDataFromArray(Data);
			// The cast keeps only the low byte of Data.Length, so the value is exact only for
			// lengths up to 255.
			this.length = (byte)Data.Length;

			this.flags = 0;
			// The top bit of ClassPara marks an extended identifier: 0x80000123 sets Extended,
			// while 0x123 leaves flags at zero.
			if ((ClassPara & 0x80000000) > 0u)
			{
				this.flags |= FrameFlags.Extended;
			}
		}
	}
	private delegate uint OpenDelegate(IntPtr adapter, string bitrate, BitTiming timing0, BitTiming timing1, NativeOpenOptions flags);
	private delegate NativeStatus StatusDelegate(uint wHandle);
	private delegate NativeStatus FrameDelegate(uint wHandle, ref NativeFrame msg);
	private delegate NativeStatus FilterDelegate(uint wHandle, uint acceptanceCode, uint acceptanceMask);
	private delegate void ReceiveHandler(ref NativeFrame msg);
	private delegate NativeStatus CallbackDelegate(uint wHandle, ReceiveHandler Callback);
}
