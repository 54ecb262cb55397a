/*
 * Collects CAN interface configurations in a list type and supplies a fixed catalog, Defaults,
 * with one entry per supported interface family plus a simulator. How an entry's assembly name is
 * written decides how isInstalled checks it. For example, "PeakCAN" does not equal "peakcan.dll",
 * so that entry falls through to a search for PCANBasic.dll. "Simulator" always counts as
 * installed.
 */
using ASAP2Demo.Properties;
using System.Collections.Generic;

namespace ASAP2Demo
{
	/// <summary>
	/// A plain List of configurations. The ELM327 entry in Defaults sets AssemblyName after
	/// construction, because the two-argument constructor copies the user name into AssemblyName.
	/// The new value lowercases to the name that isInstalled checks for serial ports.
	/// </summary>
	public sealed class CANProviderConfigurationList : List<CANProviderConfiguration>
	{
		/// <summary>
		/// Prefix that every provider type name in Defaults starts with, except the simulator's.
		/// </summary>
		internal const string baseNS = "bravelia.Comm.CAN.";
		/// <summary>
		/// The arguments are user name, assembly name, native DLL, type name, simulator allowed and
		/// CAN FD support. The entries are shared instances, so changing one changes it for every
		/// user of Defaults. The two-argument entry (ELM327) sets up a serial-port configuration
		/// instead.
		/// </summary>
		public static readonly IList<CANProviderConfiguration> Defaults = new List<CANProviderConfiguration>() {
			new CANProviderConfiguration(Resources.strCANDesc8Devices, "CAN200_8Dev", Strings.strDllESD_CAN, "bravelia.Comm.CAN.ESD_821.ESD_821NET", false),
			new CANProviderConfiguration(Resources.strCANDescAdvantech, "ACISNPort", "AdxPcm", "bravelia.Comm.CAN.ACI_SN1000.ACISNPort", false),
			new CANProviderConfiguration(Resources.strCANDescEbEl, "EBELCAN", "emacan", "bravelia.Comm.CAN.EBELCAN.EBELCAN", false),
			new CANProviderConfiguration(Resources.strCANDescESD, "c101_64", Strings.strDllESD_CAN, "bravelia.Comm.CAN.ESD_CAN.ESD_CAN", true, true),
			new CANProviderConfiguration(Resources.strCANDescELM327, "bravelia.Comm.CAN.ELM327.ELM327CAN") { AssemblyName = "bravelia.Comm.CAN.ELM327" },
			new CANProviderConfiguration(Resources.strCANDescETAS, "vxlapi64", "vxlapi", "bravelia.Comm.CAN.ETAS.ETASCAN", false, true),
			new CANProviderConfiguration(Resources.strCANDescIMEActia, Strings.strDllIMEActia, string.Empty, "bravelia.Comm.CAN.IMEActia.IMEActiaCAN", false),
			new CANProviderConfiguration(Resources.strCANDescIntrepid, "bravelia.Comm.Intrepid", "icsneo40", "bravelia.Comm.CAN.Intrepid.IntrepidCAN", false, true),
			new CANProviderConfiguration(Resources.strCANDescIXXAT, "VCIXXAT", "vcinpl", "bravelia.Comm.CAN.IXXAT.IXXAT_VCI", false, true),
			new CANProviderConfiguration(Resources.strCANDescKvaser, "bravelia.Comm.Kvaser", "canlib32", "bravelia.Comm.CAN.Kvaser.KvaserCAN", true, true),
			new CANProviderConfiguration(Resources.strCANDescMHS, "MHSCAN", "mhscan", "bravelia.Comm.CAN.MHS.MHSCAN", false, true),
			new CANProviderConfiguration(Resources.strCANDescLawicel, "bravelia.Comm.CAN.Lawicel", "cancus", "bravelia.Comm.CAN.Lawicel.LawicelCAN", false),
			new CANProviderConfiguration(Resources.strCANDescNI, "ECAN", "nican", "bravelia.Comm.CAN.NI.NICAN", false),
			new CANProviderConfiguration(Resources.strCANDescNIXNET, "bravelia.Comm.CAN.NIXNET", "nixnet", "bravelia.Comm.CAN.NIXNET.NIXNET", false, true),
			new CANProviderConfiguration(Resources.strCANDescPeak, "PeakCAN", "PCANBasic", "bravelia.Comm.CAN.PeakSystem.PeakCAN", false, true),
			new CANProviderConfiguration(Resources.strCANDescSofting, Strings.strDllSofting, Strings.strDllSofting, "bravelia.Comm.CAN.Softing.SoftingCAN", false),
			new CANProviderConfiguration(Resources.strCANDescVector, "bravelia.Comm.Vector", Strings.strDllVector, "bravelia.Comm.CAN.Vector.VectorCAN", true, true),
			new CANProviderConfiguration("Simulator", "Simulator", string.Empty, "Stubs.Bus.SimulatorCAN", true, true)
			};
	}
}
