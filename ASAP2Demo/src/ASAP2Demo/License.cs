/*
 * Holds the application's license flags and its list of LIN bus hardware providers, both shaped
 * for XML serialization. License adds six read-only boolean license items to LicenseProperties,
 * and its copy constructor carries them over after the base copy. Each LINProviderConfiguration
 * stores a provider's assembly name, type name, native DLL name and LIN setup. start creates the
 * provider by reflection on first use and opens it, stop closes it, and reConfigure sets IsActive
 * and then stops or restarts the provider. createDefaults appends a default entry for each of five
 * known providers whose assembly name is not already in the list.
 */
using AppBase;
using AppBase.Licensing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ASAP2Demo
{
    /// <summary>
    /// Serialized under the XML root element "license"; every item property is marked ReadOnly, so
    /// a property grid shows it but does not allow edits.
    /// </summary>
    [XmlRoot("license")]
    public sealed class License : LicenseProperties
    {
        /// <summary>
        /// Shared Category name that groups all six license item properties together.
        /// </summary>
        private const string mLicenseCategory = "License Items";

        public License()
            : base()
        {
        }

        /// <summary>
        /// The base constructor copies the inherited properties first, then each license item is
        /// copied here; a new item property must also be added here or copies will lose it.
        /// </summary>
        public License(License license)
            : base(license)
        {
            this.SyncFromELFFile = license.SyncFromELFFile;
            this.MDFRecording = license.MDFRecording;
            this.ModifyAxisValues = license.ModifyAxisValues;
            this.CreateAndEditA2L = license.CreateAndEditA2L;
            this.BLFFileSupport = license.BLFFileSupport;
            this.ECUProgramming = license.ECUProgramming;
        }

        /// <summary>
        /// DefaultValue(false) lets XmlSerializer omit the element when the flag is off, so an
        /// absent element reads back as false.
        /// </summary>
        [DefaultValue(false)]
        [Category(mLicenseCategory)]
        [LocalizableDisplayName("strLicSyncFromELFFile", typeof(Properties.Resources))]
        [LicenseItem]
        [LocalizableDescription("strLicSyncFromELFFileDesc", typeof(Properties.Resources))]
        [ReadOnly(true)]
        public bool SyncFromELFFile { get; set; }

        [ReadOnly(true)]
        [Category(mLicenseCategory)]
        [LocalizableDescription("strLicMDFRecordingDesc", typeof(Properties.Resources))]
        [LicenseItem]
        [LocalizableDisplayName("strLicMDFRecording", typeof(Properties.Resources))]
        [DefaultValue(false)]
        public bool MDFRecording { get; set; }

        [LocalizableDescription("strLicModifyAxisValuesDesc", typeof(Properties.Resources))]
        [ReadOnly(true)]
        [DefaultValue(false)]
        [LicenseItem]
        [Category(mLicenseCategory)]
        [LocalizableDisplayName("strLicModifyAxisValues", typeof(Properties.Resources))]
        public bool ModifyAxisValues { get; set; }

        [LicenseItem]
        [DefaultValue(false)]
        [Category(mLicenseCategory)]
        [LocalizableDisplayName("strLicCreateAndEditA2L", typeof(Properties.Resources))]
        [LocalizableDescription("strLicCreateAndEditA2LDesc", typeof(Properties.Resources))]
        [ReadOnly(true)]
        public bool CreateAndEditA2L { get; set; }

        [DefaultValue(false)]
        [ReadOnly(true)]
        [Category(mLicenseCategory)]
        [LocalizableDisplayName("strLicBLFFileSupport", typeof(Properties.Resources))]
        [LocalizableDescription("strLicBLFFileSupportDesc", typeof(Properties.Resources))]
        [LicenseItem]
        public bool BLFFileSupport { get; set; }

        [LocalizableDescription("strLicECUProgrammingDesc", typeof(Properties.Resources))]
        [LicenseItem]
        [ReadOnly(true)]
        [Category(mLicenseCategory)]
        [DefaultValue(false)]
        [LocalizableDisplayName("strLicECUProgramming", typeof(Properties.Resources))]
        public bool ECUProgramming { get; set; }
    }
    /// <summary>
    /// Public fields are written as XML attributes, except Configuration, which becomes a child
    /// element, and Provider, which is a live object that start rebuilds.
    /// </summary>
    public sealed class LINProviderConfiguration
    {
        [XmlIgnore]
        public bravelia.Comm.LIN.ILINProvider Provider;

        [XmlAttribute]
        public string UserName;

        [XmlAttribute]
        public string TypeName;

        [XmlAttribute]
        public string AssemblyName;

        [XmlAttribute]
        [DefaultValue(true)]
        public bool Supports64Bit;

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsActive;

        [XmlAttribute]
        public string NativeDLL;

        [DefaultValue(null)]
        public bravelia.Comm.LIN.LINConfiguration Configuration;

        public LINProviderConfiguration() : base()
        {
            // Must match DefaultValue(true): XmlSerializer skips attributes equal to the default,
            // so without this assignment an omitted attribute would deserialize as false.
            Supports64Bit = true;
        }
        /// <summary>
        /// Builds a default entry whose LIN setup starts at 19200 baud, LIN version 2.2 and
        /// checksum type Unknown, with the other numeric arguments passed as they stand.
        /// </summary>
        internal LINProviderConfiguration(string userName, string assemblyName, string nativeDLL, string typeName, bool supports64Bit = true)
        {
            UserName = userName;
            AssemblyName = assemblyName;
            NativeDLL = nativeDLL;
            TypeName = typeName;
            Configuration = new bravelia.Comm.LIN.LINConfiguration(0, (ushort)19200, bravelia.Comm.LIN.LinVersion._2_2, 8, bravelia.Comm.LIN.ChecksumType.Unknown, 0);
            // The type name "PEAK" gets HardwareType 1 here; createDefaults later sets 3 for its
            // own PEAK entry.
            if (typeName == "PEAK")
            {
                Configuration.HardwareType = 1;
            }
            else if (typeName == "PEAK")
            {
                Configuration.HardwareType = 3;
            }
            Supports64Bit = supports64Bit;
        }
        private static readonly bravelia.Logging.ILog mLogger = bravelia.Logging.LogManager.GetLogger(typeof(LINProviderConfiguration));
        /// <summary>
        /// Reports installed when AssemblyName is "simulator" in any letter case, or when a file
        /// named NativeDLL plus ".dll" exists directly in the system directory, without searching
        /// subfolders. For example, the default Simulator entry has an empty NativeDLL but still
        /// returns true through the name check. The result is logged either way.
        /// </summary>
        public bool isInstalled()
        {
            var result = AssemblyName.ToLower() == "simulator" || Environment.SystemDirectory.Length > 0 && System.IO.Directory.GetFiles(Environment.SystemDirectory, NativeDLL + ".dll", System.IO.SearchOption.TopDirectoryOnly).Length > 0;
            mLogger.Info(UserName + ": Provider with Type: " + TypeName + " is" + (result ? string.Empty : " NOT") + " installed.");
            return result;
        }
        /// <summary>
        /// Returns false without touching hardware when the entry is inactive. Otherwise it creates
        /// the provider once through Activator.CreateInstance from AssemblyName and TypeName,
        /// reuses it on later calls, and returns the result of opening it with Configuration.
        /// </summary>
        public bool start(System.Windows.Forms.IWin32Window wnd)
        {
            if (!IsActive)
                return false;
            try
            {
                mLogger.Info("Starting LIN Bus connection for Provider with UserName: " + UserName);
                if (Provider == null)
                {
                    var h = Activator.CreateInstance(AssemblyName, TypeName);
                    Provider = (bravelia.Comm.LIN.ILINProvider)h.Unwrap();
                }
                return Provider.open(Configuration);
            }
            catch (Exception ex)
            {
                // Any failure while creating or opening the provider lands here and the method
                // returns false. A warning box appears only when an owner window is given, and it
                // prefers the inner exception's message because reflection wraps constructor
                // errors.
                if (wnd != null)
                {
                    System.Windows.Forms.MessageBox.Show(wnd, string.Format(Properties.Resources.strHwAccFail, "LIN",
                        (ex.InnerException != null ? ex.InnerException.Message : ex.Message)),
                        System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            return false;
        }
        /// <summary>
        /// Does nothing if no provider was ever created. Close errors are logged rather than
        /// thrown, and Provider is kept, so a later start reopens the same instance.
        /// </summary>
        public void stop()
        {
            try
            {
                if (Provider == null)
                    return;
                mLogger.Info("LIN STOP for Provider with UserName: " + UserName);
                Provider.close();
            }
            catch (Exception ex)
            {
                mLogger.Fatal("LIN Bus connection Stop Exception:", ex);
            }
        }
        /// <summary>
        /// Called when the user requested to change the current configuration.
        /// </summary>
        /// <returns>True if changing the state has been successfull.</returns>
        public bool reConfigure(bool newIsActive, System.Windows.Forms.IWin32Window wnd)
        {
            // IsActive is set first because start checks it. Deactivating stops the provider and
            // always reports success.
            IsActive = newIsActive;
            if (!newIsActive)
            {
                stop();
                return true;
            }

            if (IsActive)
            {
                // An open provider is closed before start reopens it with the current
                // Configuration.
                stop();
            }

            return start(wnd);
        }
    }
    public sealed class LINProviderConfigurationList : List<LINProviderConfiguration>
    {
        internal const string baseNS = "bravelia.Comm.LIN.";
        public LINProviderConfigurationList() : base()
        {
        }
        private static bravelia.Logging.ILog mLogger = bravelia.Logging.LogManager.GetLogger(typeof(LINProviderConfigurationList));
        /// <summary>
        /// Indexes the existing entries by AssemblyName, where a later duplicate replaces an
        /// earlier one in the index. A default is appended only for assembly names not found, so
        /// entries loaded from saved settings keep their values. The same list that was passed in
        /// is changed and returned.
        /// </summary>
        internal static LINProviderConfigurationList createDefaults(LINProviderConfigurationList list)
        {
            mLogger.Info("Creating Default LIN Provider Infos..");
            Dictionary<string, LINProviderConfiguration> knownPrv = new Dictionary<string, LINProviderConfiguration>();
            foreach (var item in list)
            {
                knownPrv[item.AssemblyName] = item;
            }
            // Each added default is given 19200 baud, the same value the constructor already sets.
            LINProviderConfiguration lc; ushort baudrate = 19200;

            if (!knownPrv.TryGetValue("LINETASBasic", out lc))
            {
                lc = new LINProviderConfiguration(Properties.Resources.strLINDescETAS, "LINETASBasic", "jnLINETASBasic", "ETAS", false);
                lc.Configuration.Baudrate = baudrate;
                list.Add(lc);
            }
            if (!knownPrv.TryGetValue("bravelia.Comm.LIN.IXXAT", out lc))
            {
                lc = new LINProviderConfiguration(Properties.Resources.strLINDescIXXAT, "bravelia.Comm.LIN.IXXAT", "jnLINIXXATBasic", "bravelia.Comm.LIN.IXXAT.IXXATLIN", false);
                lc.Configuration.Baudrate = baudrate;
                list.Add(lc);
            }
            if (!knownPrv.TryGetValue("bravelia.Comm.Kvaser", out lc))
            {
                // Kvaser is the only hardware default marked as supporting 64-bit; the simulator
                // relies on the parameter default of true.
                lc = new LINProviderConfiguration(Properties.Resources.strLINDescKvaser, "bravelia.Comm.Kvaser", "jnLINKvaserBasic", "bravelia.Comm.LIN.Kvaser.KvaserLIN", true);
                lc.Configuration.Baudrate = baudrate;
                list.Add(lc);
            }
            if (!knownPrv.TryGetValue("LINPEAKBasic", out lc))
            {
                lc = new LINProviderConfiguration(Properties.Resources.strLINDescPeak, "LINPEAKBasic", "jnLINPEAKBasic", "PEAK", false);
                lc.Configuration.Baudrate = baudrate;
                // Overrides the HardwareType that the constructor assigned for the type name
                // "PEAK".
                lc.Configuration.HardwareType = 3;
                list.Add(lc);
            }
            if (!knownPrv.TryGetValue("Simulator", out lc))
            {
                // The simulator has no native DLL, so isInstalled recognises it by its assembly
                // name instead.
                lc = new LINProviderConfiguration("Simulator", "Simulator", string.Empty, "Stubs.Bus.SimulatorLIN");
                lc.Configuration.Baudrate = baudrate;
                list.Add(lc);
            }
            return list;
        }
    }
}
