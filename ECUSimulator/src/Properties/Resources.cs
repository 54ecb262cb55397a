/*
 * Gives the simulator's log texts by name: each property looks up the resource entry named like
 * itself, in Culture, through one shared ResourceManager.
 */
using System.Globalization;
using System.Resources;

namespace ECUSimulator.Properties
{
    /// <summary>
    /// The simulator's log texts (Resources.resx).
    /// </summary>
    internal static class Resources
    {
        static readonly ResourceManager resourceMan = new ResourceManager("ECUSimulator.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Null looks texts up in the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        static string get(string name) => resourceMan.GetString(name, Culture);

        /// <summary>
        /// The key is the property's own name, so renaming a property changes which entry it reads.
        /// </summary>
        internal static string addrMapping => get(nameof(addrMapping));
        internal static string shutdown => get(nameof(shutdown));
        internal static string statisticShut => get(nameof(statisticShut));
        internal static string errorOnShutdownSim => get(nameof(errorOnShutdownSim));
        internal static string I2014 => get(nameof(I2014));
        internal static string I2015 => get(nameof(I2015));
        internal static string I2042 => get(nameof(I2042));
        internal static string I2129 => get(nameof(I2129));
    }
}
