using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;

using bravelia.Comm.CAN;

namespace bravelia.Comm.CAN.ELM327
{
    /// <summary>
    /// Access to ELM327 OBD2 interface chips (and lookalikes).<br></br>See also http://www.elmelectronics.com.<br></br>
    /// A typical output of the interface looks like this:<br></br>atsp0<br></br>OK<br></br>atecho0<br></br>OK<br></br>
    /// atds0<br></br>OK<br></br>atsh8000f19db016<br></br>OK<br></br>atfff1<br></br>OK<br></br>atma<br></br>
    /// ...<br></br>[ 745 ms]  8000F1 15 63 00 16 00 A2<br></br>[   1 ms]  8000F1 15 61 1A 07 28<br></br>
    /// [ 184 ms]  8000F1 15 61 1A 08 50<br></br>[ 537 ms]  8000F1 15 61 1A 07 28<br></br>[ 173 ms]  8000F1 15 61 1A 08 50
    /// </summary>
    /// <input>CAN configuration is a string like "9600,ISO15765_500k_11Bit,37" or "115200,AUTO,37" <br></br>- where "37" the COM-Port number.</input>
    public sealed class ELM327CAN : CANProvider
    {
        /// <summary>
        /// Represents the ELM327 interface.
        /// </summary>
        private readonly Elm327Link mELM327;
        /// <summary>
        /// Set only by isAvailable and close, and checked by send and onReceive, so a failed
        /// connect or a close makes both return their "not available" result instead of touching
        /// the link.
        /// </summary>
        private volatile bool mAvailable;

        /// <summary>
        /// Creates an CAN-interface to an ELM327 OBD2 interface chip (and lookalikes).
        /// </summary>
        public ELM327CAN()
        {
            // The link shares the provider's receive event, so it can signal the base class when a
            // frame has been queued.
            mELM327 = new Elm327Link(mRxEvent);
        }
        /// <summary>
        /// Returns the voltage of the connected device.
        /// </summary>
        public string Voltage { get { return mELM327.GetVoltage(); } }
        /// <summary>
        /// Returns the version of the connected device.
        /// </summary>
        public string Version { get { return mELM327.GetVersion(); } }
        /// <summary>
        /// Returns the name of the connected device.
        /// </summary>
        public String ELMNname { get { return mELM327.GetName(); } }
        /// <summary>
        /// Returns the used initialization CAN-Protocol.
        /// </summary>
        public String InitProtocol { get { return mELM327.GetInitProtocol().ToString(); } }

        /// <summary>
        /// Checks for available connected device.
        /// </summary>
        /// <returns>True, if a connected device is available, otherwise false.</returns>
        public override bool isAvailable()
        {
            // Each call runs a full connect with the current configuration, not just a cached
            // state check, so calling it again reconnects and resets the available flag.
            mAvailable = (mELM327.Connect(mConfig));
            return mAvailable;
        }
        /// <summary>
        /// Opens the CAN-Bus.
        /// </summary>
        /// <param name="config">The desired CAN configuration.</param>
        /// <returns>True, is CAN-Bus is open, otherwise false.</returns>
        public override bool open(CANConfiguration config)
        {
            base.open(config);
            // The bus id combines the assembly name, the COM port and the provider type, so two
            // adapters on different ports get different ids.
            mConfig.BusId = String.Format($"{GetType().Assembly.GetName()?.Name}_{config.COMPort}_{mType}");
            // The base reader is started only after a successful connect; on failure the bus stays
            // stopped and false is returned.
            bool result = isAvailable();
            if (result)
                base.start();
            return result;
        }
        /// <summary>
        /// Closes the CAN-Bus.
        /// </summary>
        public override void close()
        {
            // Stopping the base loop and clearing the flag before closing the link stops send and
            // onReceive from using a port that is being torn down.
            base.stop();
            mAvailable = false;
            mELM327.Close();
        }
        /// <summary>
        /// Sends a CAN frame.
        /// </summary>
        /// <param name="canID">The CAN identifier</param>
        /// <param name="data">Up to 8 data bytes</param>
        /// <param name="type">The frame type</param>
        /// <returns>Returns the result of the interface, 0 if the device is not available.</returns>
        public override int send(uint canID, byte[] data, FrameType type = FrameType.CAN20B)
        {
            // A closed or failed adapter reports 0 rather than throwing, matching the documented
            // return value.
            if (!mAvailable)
                return 0;
            // The frame is recorded as sent before the adapter is asked to transmit, so it is
            // logged even if the transmission then fails.
            base.hasSent(new CANFrame(ref mConfig.BusId, canID, data, true, default(FrameType)));
            return mELM327.SendMessage(canID, data);
        }
        /// <summary>
        /// Receives an CAN-frame from the frame queue.
        /// </summary>
        /// <param name="frame"></param>
        /// <returns>Returns 0 if a frame is received, otherwise -1.</returns>
        public override int onReceive(out CANFrame frame)
        {
            // Frame is null whenever -1 is returned, including when the adapter is not available.
            frame = null;
            // The availability check comes first, so the link queue is not read after close.
            if (!mAvailable || !mELM327.ReadMessage(out frame))
                return -1;
            return 0;
        }
        /// <summary>
        /// Sends an AT-command to the ELM interface.<br></br>AT-commands are dependent on the currently installed ELM-chip.
        /// </summary>
        /// <param name="cmd">The command string.</param>
        /// <returns>Returns the response.</returns>
        public string sendCmd(String cmd)
        {
            // Stale bytes are discarded first so the returned response belongs to this command and
            // not to earlier traffic.
            mELM327.FlushInputStream();
            return mELM327.SendElmCommand(cmd, true);
        }
        /// <summary>
        /// Releases all managed and unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Base resources are released first, then the link, which also closes the serial port.
            base.Dispose();
            mELM327.Dispose();
        }
    }

    /// <summary>
    /// Represents a ELM327 configuration
    /// </summary>
    public enum ELM327Protocols
    {
        /// <summary>
        /// NONE lies outside the adapter's protocol numbers 0 to 12 and marks that no protocol is
        /// known.
        /// </summary>
        NONE = -1,
        /// <summary>
        /// The OBD2 controller tries to detect the right speed and protocol
        /// </summary>
        AUTO = 0,
        /// <summary>
        /// PWM, 41.6 kBaud
        /// </summary>
        SAEJ1850_41_6 = 1,
        /// <summary>
        /// VPW, 10.4 kBaud
        /// </summary>
        SAEJ1850_10_4 = 2,
        /// <summary>
        /// 5 Baud init
        /// </summary>
        ISO9141_2 = 3,
        /// <summary>
        /// 5 Baud init, comp. KWP2000
        /// </summary>
        ISO14230 = 4,
        /// <summary>
        /// Fast init, 10.4 kBaud
        /// </summary>
        ISO14230_fast = 5,
        /// <summary>
        /// CAN, ISO 15765-4
        /// </summary>
        [Description("500 kBit/s, 11 Bit")]
        ISO15765_500k_11Bit = 6,
        /// <summary>
        /// CAN, ISO 15765-4
        /// </summary>
        [Description("500 kBit/s, 29 Bit")]
        ISO15765_500k_29Bit = 7,
        /// <summary>
        /// CAN, ISO 15765-4
        /// </summary>
        [Description("250 kBit/s, 11 Bit")]
        ISO15765_250k_11Bit = 8,
        /// <summary>
        /// CAN, ISO 15765-4
        /// </summary>
        [Description("250 kBit/s, 29 Bit")]
        ISO15765_250k_29Bit = 9,
        /// <summary>
        /// 29 Bit ID, 250 kBit/s
        /// </summary>
        SAEJ1939 = 10,
        /// <summary>
        /// User CAN
        /// </summary>
        USER_CAN_11Bit_125kBaud = 11,
        /// <summary>
        /// User CAN
        /// </summary>
        USER_CAN_11Bit_50kBaud = 12
    }
}
