/*
 * Adapts the Lawicel driver to the CANProvider contract, with the isOpen flag gating sends and
 * receives.
 */
namespace bravelia.Comm.CAN.Lawicel
{
	using System.Runtime.CompilerServices;

	public sealed class LawicelCAN : CANProvider
	{
		// Fields
		private readonly LawicelDriver driver;
		private bool isOpen;

		// Methods
		public LawicelCAN()
		{
			driver = new LawicelDriver(base.mRxEvent);
		}

		public override bool isAvailable()
		{
			// Opening the driver with the stored configuration is the availability test, so a
			// successful call leaves the channel open.
			this.isOpen = this.driver.open(base.mConfig);
			return this.isOpen;
		}

		public override bool open(CANConfiguration config)
		{
			// base.open runs first, before isAvailable opens the driver with base.mConfig; start
			// is called only if that open succeeds.
			base.open(config);
			bool available = this.isAvailable();
			if (available)
			{
				base.start();
			}
			return available;
		}

		public override void close()
		{
			// Stopping first and clearing isOpen before the driver closes makes send and onReceive
			// refuse work during shutdown.
			base.stop();
			this.isOpen = false;
			this.driver.close();
		}

		public override int send(uint canID, byte[] data, FrameType type = FrameType.CAN20B)
		{
			// Returns 0 when the channel is closed or when the driver reports a count other than
			// the payload length, such as 5 for an 8-byte payload.
			if (!this.isOpen || (data.Length != this.driver.send(canID, data)))
			{
				return 0;
			}
			return base.hasSent(new CANFrame(ref this.mConfig.BusId, canID, data, true, FrameType.CAN20B));
		}

		public override int onReceive(out CANFrame frame)
		{
			frame = null;
			if (!this.isOpen)
			{
				return -1;
			}
			frame = null;
			// Returns -1 when the channel is closed or no frame was read, and 0 with frame set
			// otherwise.
			if (!this.isOpen || !this.driver.receive(out frame))
			{
				return -1;
			}
			return 0;
		}

		public override void Dispose()
		{
			base.Dispose();
			this.driver.Dispose();
		}
	}
}
