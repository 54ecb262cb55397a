/*
 * Holds one CAN interface entry as an XML-serializable record of names, flags, state and a
 * CANConfiguration, together with the live ICANProvider, which is excluded from serialization.
 * isInstalled checks, by assembly name, whether the interface's driver or port is present. start
 * creates the provider by reflection from AssemblyName and TypeName on first use and opens it with
 * Configuration. stop closes it. reConfigure combines stop and start and moves State between
 * Configured and Activated. start does nothing unless State is at least Configured, so State has
 * to be set before a start can succeed.
 */
using bravelia.Comm.CAN;
using bravelia.Comm.CAN.ETAS;
using bravelia.Comm.CAN.IMEActia;
using bravelia.Helpers;
using bravelia.Logging;
using ASAP2Demo.Properties;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ASAP2Demo
{
	public sealed class CANProviderConfiguration
	{
		/// <summary>
		/// One logger is shared by every instance; it records availability checks and starting and
		/// stopping.
		/// </summary>
		private static ILog mLogger = LogManager.GetLogger(typeof(CANProviderConfiguration));
		/// <summary>
		/// Not serialized; start fills it on first use and keeps it for later starts.
		/// </summary>
		[XmlIgnore]
		public ICANProvider Provider;
		[XmlAttribute]
		public string UserName;
		[XmlAttribute]
		public string TypeName;
		[XmlAttribute]
		public string AssemblyName;
		[DefaultValue(false), XmlAttribute]
		public bool SupportsCANFD;
		[DefaultValue(false), XmlAttribute]
		public bool AllowSimulator;
		[XmlAttribute, DefaultValue(false)]
		public bool IsActive;
		[DefaultValue(ProviderState.Unavailable), XmlAttribute]
		public ProviderState State;
		[XmlAttribute]
		public string NativeDLL;
		[DefaultValue(null)]
		public CANConfiguration Configuration;

		/// <summary>
		/// State alone is not enough: this is true only if State is Activated, a provider exists
		/// and that provider reports itself available.
		/// </summary>
		public bool Activated
		{
			get
			{
				if (State == ProviderState.Activated)
				{
					ICANProvider provider = this.Provider;
					return (provider != null) && provider.isAvailable();
				}
				return false;
			}
		}

		public CANProviderConfiguration()
		{
		}

		/// <summary>
		/// Sets hardware type and baud rate defaults based on the assembly name, then the simulator
		/// flag.
		/// </summary>
		internal CANProviderConfiguration(string userName, string assemblyName, string nativeDLL, string typeName,
			bool allowSimulator, bool supportsCANFD = false)
		{
			this.UserName = userName;
			this.AssemblyName = assemblyName;
			this.NativeDLL = nativeDLL;
			this.TypeName = typeName;
			this.SupportsCANFD = supportsCANFD;
			this.Configuration = new CANConfiguration(default(CANHardware), default(CANBaudrate), default(CANFDBaudrate));
			// The name is lowered before comparing, so a Strings constant matches only if it is
			// itself lowercase.
			string lower = assemblyName.ToLower();
			if (lower == "ema.dll")
			{
				this.Configuration.HardwareType = (int)CANHardware.ELM327;
			}
			else if (lower == Strings.strDllESD_CAN)
			{
				this.Configuration.HardwareType = (int)CANHardware.CAN200_8Dev;
				this.Configuration.Baudrate = CANBaudrate._1MBit;
			}
			else if ((lower == "naneoipidll64.dll") || (lower == Strings.strDllIntrepid))
			{
				this.Configuration.Baudrate = CANBaudrate._1MBit;
			}
			this.AllowSimulator = allowSimulator;
		}

		/// <summary>
		/// AssemblyName is set equal to userName. NativeDLL stays null and the CAN FD flag stays
		/// false. The serial configuration starts on the first protocol the dialog offers.
		/// </summary>
		internal CANProviderConfiguration(string userName, string typeName)
		{
			this.UserName = this.AssemblyName = userName;
			this.TypeName = typeName;
			this.Configuration = new CANConfiguration(null, true, 200, (int)bravelia.Comm.CAN.ELM327.ELM327Protocols.ISO15765_500k_11Bit);
		}

		/// <summary>
		/// The copy keeps the identity fields and makes a new CANConfiguration with the source's
		/// values; FDBitRateConfig is built anew only when the source has one. Provider, State and
		/// IsActive are not copied and keep their field defaults.
		/// </summary>
		internal CANProviderConfiguration(CANProviderConfiguration src)
		{
			this.UserName = src.UserName;
			this.TypeName = src.TypeName;
			this.AssemblyName = src.AssemblyName;
			this.NativeDLL = src.NativeDLL;
			this.SupportsCANFD = src.SupportsCANFD;
			this.AllowSimulator = src.AllowSimulator;
			this.Configuration = new CANConfiguration()
			{
				Baudrate = src.Configuration.Baudrate,
				HardwareType = src.Configuration.HardwareType,
				COMPort = src.Configuration.COMPort,
				COMPortConfig = src.Configuration.COMPortConfig,
				ELM327Monitor = src.Configuration.ELM327Monitor,
				ELM327CmdTimeout = src.Configuration.ELM327CmdTimeout,
				ELM327Protocol = src.Configuration.ELM327Protocol,
				FDBitRateConfig = (src.Configuration.FDBitRateConfig == null) ? null :
					new CANConfiguration.BitRateConfig(src.Configuration.FDBitRateConfig)
			};
		}

		/// <summary>
		/// A name with no specific check falls through to a search of the system directory for the
		/// native DLL.
		/// </summary>
		public bool isInstalled()
		{
			bool installed = false;
			string lower = this.AssemblyName.ToLower();
			if (lower == "peakcan.dll" || lower == "simulator")
			{
				installed = true;
			}
			else if (lower == "vxlapi_net.dll")
			{
				installed = File.Exists(ETASCAN.BasePath);
			}
			else if (lower == Strings.strDllIMEActia)
			{
				installed = File.Exists(IMEActiaCAN.BasePath);
			}
			else if (lower == "bravelia.comm.can.elm327")
			{
				// A serial adapter counts as installed as soon as at least one COM port is listed.
				installed = Extensions.getAvailableCOMPorts(false).Count > 0;
			}
			else if (Environment.SystemDirectory.Length > 0)
			{
				string[] files = Directory.GetFiles(Environment.SystemDirectory, 
					this.NativeDLL + ".dll", SearchOption.TopDirectoryOnly);
				installed |= files.Length > 0;
			}
			mLogger.Info(this.UserName + " (" + this.TypeName + ") " + (installed ? string.Empty : " not") + " available");
			return installed;
		}

		public bool start(IWin32Window wnd = null)
		{
			// Relies on the enum order: any state ranked below Configured returns false without
			// trying to open.
			if (this.State < ProviderState.Configured)
			{
				return false;
			}
			try
			{
				mLogger.Info("Starting " + this.UserName);
				// The provider instance is created only once and is reused after stop, so a later
				// start only calls open again.
				if (this.Provider == null)
				{
					ObjectHandle handle = Activator.CreateInstance(this.AssemblyName, this.TypeName);
					this.Provider = (ICANProvider)handle.Unwrap();
				}
				// The result of open becomes the result of start.
				return this.Provider.open(this.Configuration);
			}
			catch (CANConfigException exception)
			{
				// Configuration errors report the failing hardware id, plus the inner exception's
				// message if there is one. With no window, the error is dropped silently and start
				// returns false.
				if (wnd != null)
				{
					MessageBox.Show(wnd, string.Format(Resources.strHwAccFail, exception.HardwareId,
						(exception.InnerException != null) ? exception.InnerException.Message : exception.Message),
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			}
			catch (Exception exception2)
			{
				// Any other error is reported under the generic id "CAN".
				if (wnd != null) {
					MessageBox.Show(wnd, string.Format(Resources.strHwAccFail, "CAN",
						(exception2.InnerException != null) ? exception2.InnerException.Message : exception2.Message),
						Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			}
			return false;
		}

		public void stop()
		{
			// A failing close is logged, not rethrown. Provider is kept for the next start.
			try
			{
				if (this.Provider != null)
				{
					mLogger.Info("Stopping " + this.UserName);
					this.Provider.close();
				}
			}
			catch (Exception exception)
			{
				mLogger.Fatal("Error stopping CAN", exception);
			}
		}

		public bool reConfigure(bool newIsActive, IWin32Window wnd)
		{
			// Deactivating always succeeds: the provider is closed and State drops to Configured.
			if (!newIsActive)
			{
				this.stop();
				this.State = ProviderState.Configured;
				return true;
			}
			// A provider that is already running is closed before it is reopened, so the new
			// Configuration takes effect.
			if (this.Activated)
			{
				this.stop();
			}
			// A failed start leaves State at Configured. Because start refuses lower states, a
			// call from such a state returns false but still raises State to Configured.
			bool started = this.start(wnd);
			this.State = started ? ProviderState.Activated : ProviderState.Configured;
			return started;
		}

		/// <summary>
		/// Starts the ECU simulator on this interface's paired channel (the channel after this
		/// one); null if it could not be started.
		/// </summary>
		public System.Diagnostics.Process getSimulator()
		{
			// For AssemblyName "PeakCAN" and Channel 1, the argument passed is "UDS:PeakCAN:2".
			return AppBase.Extensions.executeProcess(null, AppState.ConfigFilePath,
				"UDS:" + this.AssemblyName + ":" + (this.Configuration.Channel + 1), Settings.Default.ECUSimProcessMode);
		}

		public override string ToString()
		{
			// The bus id is used as the display text; an empty string is shown when it is null.
			return (this.Configuration.BusId ?? string.Empty);
		}
	}
}
