/*
 * Wraps a native CAN library loaded through DLLWrapper. The constructor binds ten native entry
 * points by names from ResourceStrings.LookupString, then walks the library's linked card list and
 * keeps the id of the first usable card in deviceID. Configure must run next: it opens a handle
 * for that id, may program bit timing, enables the controller and checks its status, throwing
 * CANConfigException on any non-OK code. ReadFrame and ReadStatus then use the shared deviceHandle
 * and channel, and Close or Dispose releases them. When deviceID is 0, Configure returns false,
 * Close returns true and ReadFrame returns 0, all without calling native code.
 */
using System;
using System.Runtime.InteropServices;
using bravelia.Comm;
using bravelia.Helpers;
using bravelia.Comm.CAN;

/// <summary>
/// Attribute with no members; it is applied to itself and to ModuleKeyAttribute.
/// </summary>
[Marker]
sealed class MarkerAttribute : Attribute
{
	public MarkerAttribute() { }
}

/// <summary>
/// Allowed once per module; it only carries the int given to its constructor in the readonly value
/// field.
/// </summary>
[Marker]
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
sealed class ModuleKeyAttribute : Attribute
{
	public readonly int value;
	public ModuleKeyAttribute(int value)
	{
		this.value = value;
	}
}

/// <summary>
/// Pack = 1 with sequential layout places the fields back to back with no padding; when marshalled,
/// Reserved is written inline as exactly 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
sealed class NativeCardInfo
{
	internal UInt32 SerialNumber;
	internal UInt32 HardwareRevision;
	internal byte ChannelCount;
	internal ChannelDescriptor Descriptor;
	internal CanChannel Channel;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
	internal byte[] Reserved;

	public NativeCardInfo() { }
}

sealed partial class CanDriver : DLLWrapper
{
	/// <summary>
	/// These fields are bound once in the constructor, and each delegate's type sets its native
	/// signature. For example, the FreeMemoryDelegate in USB1800PMC_enumerationRead is what the
	/// constructor and ReadStatus call to hand library-owned buffers back.
	/// </summary>
	private EnumerateCardsDelegate USB1800PMC_enumerationStart;
	private FreeMemoryDelegate USB1800PMC_enumerationRead;
	private OpenCardDelegate USB1800PMC_initialise;
	private ReleaseDeviceDelegate USB1800PMC_terminate;
	private ConfigureChannelDelegate USB1800PMC_CAN_enableController;
	private CloseChannelDelegate USB1800PMC_CAN_resetController;
	private ReceiveBufferDelegate USB1800PMC_CAN_sendMessage;
	private QueryStatusDelegate USB1800PMC_CAN_receiveMessageLive;
	private GetInfoDelegate USB1800PMC_CAN_getControllerStatus;
	private SetBitTimingDelegate USB1800PMC_CAN_setBaudrate;

	/// <summary>
	/// deviceID 0 means no card was selected. deviceHandle is IntPtr.Zero until Configure opens the
	/// card, and Close sets it back to zero. channel is set by Configure and used by every later
	/// per-channel call.
	/// </summary>
	private UInt32 deviceID = 0;
	private IntPtr deviceHandle = IntPtr.Zero;
	internal CanChannel channel;

	internal CanDriver()
		: base(ResourceStrings.LookupString(680518015))
	{
		// All entry points are bound before enumeration because the card walk below already calls
		// two of them.
		USB1800PMC_enumerationStart	= createDelegate<EnumerateCardsDelegate>(	ResourceStrings.LookupString(680517998));
		USB1800PMC_enumerationRead	= createDelegate<FreeMemoryDelegate>(	ResourceStrings.LookupString(680517962));
		USB1800PMC_initialise		= createDelegate<OpenCardDelegate>(	ResourceStrings.LookupString(680517951));
		USB1800PMC_terminate		= createDelegate<ReleaseDeviceDelegate>(	ResourceStrings.LookupString(680517929));
		USB1800PMC_CAN_enableController = createDelegate<ConfigureChannelDelegate>(ResourceStrings.LookupString(680517914));
		USB1800PMC_CAN_resetController = createDelegate<CloseChannelDelegate>(ResourceStrings.LookupString(680517894));
		USB1800PMC_CAN_receiveMessageLive = createDelegate<QueryStatusDelegate>(ResourceStrings.LookupString(680518102));
		USB1800PMC_CAN_sendMessage = createDelegate<ReceiveBufferDelegate>(ResourceStrings.LookupString(680518115));
		USB1800PMC_CAN_getControllerStatus = createDelegate<GetInfoDelegate>(ResourceStrings.LookupString(680518085));
		USB1800PMC_CAN_setBaudrate = createDelegate<SetBitTimingDelegate>(ResourceStrings.LookupString(680518062));

		// The library allocates the card list and writes its address here. The finally block
		// returns that memory as MemoryKind.CardList even if marshalling throws or a card is found
		// early.
		IntPtr pDeviceArray = IntPtr.Zero;
		try
		{
			// The list is only walked when the call reports OK and yields a non-null head. The
			// second argument, 1, is passed as CAN_flag.
			if (USB1800PMC_enumerationStart(ref pDeviceArray, 1) == CanStatus.OK && pDeviceArray != IntPtr.Zero)
			{
				// One managed entry is reused; PtrToStructure overwrites its fields in place for
				// each node, which works because CardListEntry is a formatted class.
				CardListEntry pDeviceInfo = new CardListEntry();
				IntPtr ptr = pDeviceArray;
				do
				{
					Marshal.PtrToStructure(ptr, pDeviceInfo);
					// A card is chosen when its id is non-zero, its connection kind is not None
					// and its first FIFO has a non-zero count. The first match wins: for nodes
					// with ids 0, 5 and 7 that all qualify, deviceID becomes 5. If no node
					// qualifies, deviceID stays 0.
					if (pDeviceInfo.CardId != 0 && (pDeviceInfo.channelInfo.kind != ConnectionKind.None && pDeviceInfo.channelInfo.fifo0.count > 0))
					{
						deviceID = pDeviceInfo.CardId;
						break;
					}
					// Nodes are chained through nextEntry, and a null pointer ends the walk.
					ptr = pDeviceInfo.nextEntry;
				} while (ptr != IntPtr.Zero);
			}
		}
		finally
		{
			if (pDeviceArray != IntPtr.Zero)
				USB1800PMC_enumerationRead(MemoryKind.CardList, pDeviceArray);
		}
	}

	/// <summary>
	/// Result codes of every native call. The code only compares them with OK, and the failing
	/// value is formatted into exception messages.
	/// </summary>
	[Flags()]
	private enum CanStatus : int
	{
		OK		= 0,

		INTERNAL_ERROR		= 99,
		RESERVED		= 100,
		NULL_PARAMETER		= 101,
		INVALID_PARAMETER		= 102,
		MEMORY_ALLOCATION_FAILED		= 103,
		INVALID_OBJECT_HANDLE		= 104,
		ACTION_NOT_SUPPORTED		= 105,
		PARAMETER_NOT_SUPPORTED		= 106,
		ACTION_FAILED		= 107,
		ACTION_NOT_ALLOWED_DURING_MONITORING		= 108,
		TEXT_NOT_DEFINIED		= 109,
		CONNECTION_ALREADY_OPEN		= 110,
		UNKOWN_FLEXCARD_ID		= 111,
		MONITORING_IS_ALREADY_ACTIVE		= 112,
		REGISTER_NOT_READABLE		= 113,
		REGISTER_NOT_WRITEABLE		= 114,
		PARSING_ERROR		= 115,
		INCOMPATIBLE_VERSION		= 116,
		CONFIGURATION_FAILED		= 117,
		RX_BUFFER_CANNOT_USED		= 118,
		INVALID_MSGBUF_SETTINGS		= 119,
		MINIMUM_FIFO_LIMIT		= 120,
		NOT_ENOUGH_MESSAGE_RAM		= 121,
		PAYLOAD_EXCEEDS_MAXIMUM		= 122,
		MSG_BUF_BUSY		= 123,
		MSG_BUF_LOCKED_FOR_TRANSMISSION		= 124,
		INCORRECT_POC_STATE		= 125,
		FIRMWARE_UPDATE_REQUIRED		= 126,
		FUNCTION_NOT_IMPLEMENTED		= 127,
		CONNECTION_RELEASED_AFTER_SURPRISE_REMOVAL		= 128,
		CC_INDEX_NOT_VALID		= 129,
		PMC_CARD_FUNCTION		= 130,
		TRIGGER_FUNCTION_VERSION_CONFLICT		= 131,
		XENOMAI_TASK_UNBLOCKED		= 132,
		XENOMAI_EVENT_DESTROYED		= 133,
		XENOMAI_TIMEDOUT		= 134,
		XENOMAI_ILLEGAL_INVOCATION		= 135,
		XENOMAI_NO_REALTIME_CONTEXT		= 136,
		CARDBUS_CARD_FUNCTION		= 137,
		DRIVER_UPDATE_REQUIRED		= 138,
		CC_CAN_NOT_AVAILABLE		= 139,
		VERSION_NOT_MATCH		= 140,
		INVALID_CCCONFIG_SETTINGS		= 141,
		BUS_TYPE_NOT_VALID		= 142,
		SELFSYNC_NOT_AVAILABLE		= 143,
		CAN_BUFFER_NOT_SET_YET		= 144,
		INVALID_HARDWARE_LICENSE		= 145,
		PMCII_CARD_FUNCTION		= 146,
		PCI_BASED_CARD_FUNCTION		= 147,
		USB_FULL_SPEED_UNSUPPORTED		= 148,
		TX_FIFO_NOT_CONFIGURED		= 149,
		TX_FIFO_FULL		= 150,
		TX_FIFO_MSGBUF_NR = 151,
	}


	/// <summary>
	/// Must mirror the native node layout field for field. The constructor reads only CardId,
	/// channelInfo and nextEntry.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	sealed class CardListEntry
	{ 
		internal UInt32 CardId;
		internal UInt32 Flags;
		internal FilterConfig filterConfig;
		internal ChannelInfo	channelInfo;
		internal UInt32 entryCount;
		internal IntPtr nextEntry;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst =2)]
		uint[] reserved;
	}

	/// <summary>
	/// Four packed 32-bit values, 16 bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	struct Bounds
	{ 
		internal UInt32 Part1;
		internal UInt32 Part2;
		internal UInt32 Part3;
		internal UInt32 Part4;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	struct FilterConfig
	{ 
		internal Bounds lower;
		internal Bounds upper;
		internal UInt32 mask;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=4)]
		uint[] reserved;
	}

	/// <summary>
	/// Five one-byte settings plus three reserved bytes, 8 bytes in all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	struct FifoConfig
	{ 
		internal byte mode;
		internal byte count;
		internal byte threshold;
		internal byte level;
		internal byte enable;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst=3)]
		byte[] reserved;
	}
	
	/// <summary>
	/// The constructor reads only kind and fifo0.count from this record; the next pointer is not
	/// followed here.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	struct ChannelInfo
	{ 
		internal UInt64 timestamp;
		internal ConnectionKind kind;
		internal Bounds rangeA;
		internal Bounds rangeB;
		internal FifoConfig fifo0;
		internal FifoConfig fifo1;
		internal FifoConfig fifo2;
		internal IntPtr next;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		uint[] reserved;
	}

	/// <summary>
	/// Passed by value to the set-baudrate call. Its six trailing uints are marshalled inline.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	struct BitTimingSettings
	{ 
		internal UInt16 prescaler;
		internal UInt16 propSeg;
		internal UInt16 phaseSeg1;
		internal UInt16 phaseSeg2;
		internal UInt32 sampling;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst=6)]
		internal uint[] extra;
	}

	/// <summary>
	/// Boolean-like native arguments, such as CAN_flag, enable and extended, are passed as bytes.
	/// </summary>
	delegate CanStatus EnumerateCardsDelegate(ref IntPtr pDeviceArray, byte CAN_flag);
	delegate CanStatus FreeMemoryDelegate(MemoryKind kind, IntPtr pPointer);
	delegate CanStatus OpenCardDelegate(ref IntPtr hDevice, uint enumerationId);
	delegate CanStatus ReleaseDeviceDelegate(IntPtr hDevice);
	delegate CanStatus ConfigureChannelDelegate(IntPtr hDevice, CanChannel channel, byte enable, ResetMode action);
	delegate CanStatus CloseChannelDelegate(IntPtr hDevice, CanChannel channel);
	delegate CanStatus QueryStatusDelegate(IntPtr hDevice, ref IntPtr pMessage);
	delegate CanStatus ReceiveBufferDelegate(IntPtr hDevice, CanChannel channel, uint identifier, byte[] pBuffer, byte length, byte extended);
	delegate CanStatus GetInfoDelegate(IntPtr hDevice, CanChannel channel, out ControllerState pState);
	delegate CanStatus SetBitTimingDelegate(IntPtr hDevice, CanChannel channel, BitTimingSettings bitTimingConfiguration);

	/// <summary>
	/// Initialises and enables the CAN device. Sets the bit timing according to the provided configuration.
	/// </summary>
	internal bool Configure(CANConfiguration config)
	{
		// With no selected card, the method returns false before any native call.
		if (deviceID == 0)
			return false;

		CanStatus error = CanStatus.OK;
		// The handle is written into deviceHandle even if a later step throws, so Close can still
		// release it.
		if ((error = USB1800PMC_initialise(ref deviceHandle, deviceID)) != CanStatus.OK)
			throw new CANConfigException(String.Empty, string.Format(ResourceStrings.LookupString(680518031), error));

		channel = (CanChannel)config.Channel;
		ControllerState pState;
		// A baudrate equal to the enum default skips bit timing entirely.
		if (config.Baudrate != default(CANBaudrate))
		{
			BitTimingSettings  bitTimingConfiguration;
			SetBitTimingConfiguration(config.Baudrate, out bitTimingConfiguration);
			if ((error = USB1800PMC_CAN_setBaudrate(deviceHandle, channel, bitTimingConfiguration)) != CanStatus.OK)
				throw new CANConfigException(String.Empty, String.Format(ResourceStrings.LookupString(680517737), error));
		}

		// The arguments 1 and ResetMode.None are passed as the enable flag and reset action.
		if ((error = USB1800PMC_CAN_enableController(deviceHandle, channel, 1, ResetMode.None)) != CanStatus.OK)
			throw new CANConfigException(String.Empty, String.Format(ResourceStrings.LookupString(680517690), error));

		// Only the return code of this status query decides success.
		if ((error = USB1800PMC_CAN_getControllerStatus(deviceHandle, channel, out pState)) != CanStatus.OK)
			throw new CANConfigException(String.Empty, String.Format(ResourceStrings.LookupString(680517654), error));

		return true;
	}

	/// <summary>
	/// Every rate starts from segments 1/4/1 and sets only the prescaler. For every listed rate
	/// except 800 kBit, (prescaler + 1) × rate is 2,000,000: for 125 kBit, (15 + 1) × 125,000 =
	/// 2,000,000. A baudrate without a case leaves the prescaler at 0.
	/// </summary>
	private void SetBitTimingConfiguration(CANBaudrate baudrate, out BitTimingSettings bitTimingConfiguration)
	{
		bitTimingConfiguration = new BitTimingSettings();
		bitTimingConfiguration.propSeg = 1;
		bitTimingConfiguration.phaseSeg1 = 4;
		bitTimingConfiguration.phaseSeg2 = 1;

		switch (baudrate)
		{
			case CANBaudrate._250kBit: bitTimingConfiguration.prescaler = 7; break;
			case CANBaudrate._10kBit: bitTimingConfiguration.prescaler = 199; break;
			case CANBaudrate._20kBit: bitTimingConfiguration.prescaler = 99; break;
			case CANBaudrate._50kBit: bitTimingConfiguration.prescaler = 39; break;
			// 800 kBit alone also changes the segments, to 0/1/0, with prescaler 4.
			case CANBaudrate._800kBit:
				bitTimingConfiguration.prescaler = 4;
				bitTimingConfiguration.propSeg = 0;
				bitTimingConfiguration.phaseSeg1 = 1;
				bitTimingConfiguration.phaseSeg2 = 0;
				break;
			case CANBaudrate._1MBit: bitTimingConfiguration.prescaler = 1; break;
			case CANBaudrate._100kBit: bitTimingConfiguration.prescaler = 19; break;
			case CANBaudrate._500kBit: bitTimingConfiguration.prescaler = 3; break;
			case CANBaudrate._125kBit: bitTimingConfiguration.prescaler = 15; break;
		}
	}

	/// <summary>
	/// Every path returns true, and the native return codes are ignored. Clearing deviceHandle
	/// makes a second call return early.
	/// </summary>
	internal bool Close()
	{
		if (deviceID == 0 || deviceHandle == IntPtr.Zero)
			return true;

		USB1800PMC_CAN_resetController(deviceHandle, channel);
		USB1800PMC_terminate(deviceHandle);
		deviceHandle = IntPtr.Zero;
		return true;
	}

	/// <summary>
	/// Passes id, the datagram, its length cast to byte and 0 as the extended flag to the delegate
	/// in USB1800PMC_CAN_sendMessage. It returns the full length on OK and 0 otherwise; an 8-byte
	/// array yields 8. The byte cast wraps lengths above 255.
	/// </summary>
	internal int ReadFrame(uint id, byte[] datagram)
	{
		if (deviceID == 0 || deviceHandle == IntPtr.Zero)
			return 0;

		if (USB1800PMC_CAN_sendMessage(deviceHandle, channel, id, datagram, (byte)datagram.Length, (byte)0) == CanStatus.OK)
			return datagram.Length;
		return 0;
	}

	/// <summary>
	/// Does not check deviceID or deviceHandle. The library allocates the message and returns its
	/// address in pBuffer; PtrToStructure copies it into the existing msg object, which must be a
	/// formatted class. The finally block returns the buffer as MemoryKind.Message whenever one was
	/// set, including after a non-OK status.
	/// </summary>
	internal bool ReadStatus(ref CanMessage msg)
	{
		IntPtr pBuffer = IntPtr.Zero;
		try
		{
			if (USB1800PMC_CAN_receiveMessageLive(deviceHandle, ref pBuffer) == CanStatus.OK && pBuffer != IntPtr.Zero)
			{
				Marshal.PtrToStructure(pBuffer, msg);
				return true;
			}
		}
		finally
		{
			if (pBuffer != IntPtr.Zero)
				USB1800PMC_enumerationRead(MemoryKind.Message, pBuffer);
		}
		return false;
	}

	/// <summary>
	/// Close runs before base.Dispose, so the controller is reset and the handle released before
	/// the wrapper's own cleanup.
	/// </summary>
	public override void Dispose()
	{
		Close();
		base.Dispose();
	}
}
