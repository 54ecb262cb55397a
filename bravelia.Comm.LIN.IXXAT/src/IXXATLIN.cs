/*
 * Adapts a Gateway to the LIN provider interface, creating the gateway on first use. open hands
 * the config to the base, runs the gateway init and starts the base only if init succeeded.
 * mStatus holds the latest init result and blocks send while false.
 */
namespace bravelia.Comm.LIN.IXXAT
{
    public sealed class IXXATLIN : LINProvider
    {
        #region members

        /// <summary>
        /// Gateway klasse
        /// </summary>
        Gateway gateway = null;

        /// <summary>
        /// Set by isAvailable and cleared by close; send returns 0 while it is false.
        /// </summary>
        volatile bool mStatus;
        #endregion

        #region constructors

        /// <summary>
        /// class IXXATLIN constructor
        /// </summary>
        public IXXATLIN()
        {
        }

        #endregion

        #region LINProvider

        /// <see cref="IProvider" />
        public override bool isAvailable()
        {
            if (gateway == null)
                gateway = new Gateway();
            // Each call runs init again with mConfig and stores the result.
            return (mStatus = gateway.init(mConfig));

        }

        /// <see cref="IProvider" />
        public override bool open(LINConfiguration config)
        {
            // Runs before isAvailable, whose init call reads mConfig.
            base.open(config);
            var open = isAvailable();
            if (open)
                start();
            return open;
        }

        /// <see cref="IProvider" />
        public override void close()
        {
            base.stop();
            mStatus = false;
            gateway.close();
        }

        /// <see cref="IProvider" />
        public override int send(byte id, byte[] data)
        {
            if (!mStatus)
                return 0;
            return gateway.send(id, data);
        }

        /// <see cref="IProvider" />
        public override int onReceive(out LINFrame frame)
        {
            // Returns -1 when the gateway read fails, otherwise 0.
            if (!gateway.read(out frame))
                return -1;
            return 0;
        }

        public override void Dispose()
        {
            base.Dispose();
            gateway?.Dispose();
            // Cleared so a later isAvailable builds a new Gateway.
            gateway = null;
        }

        #endregion
    }
}
