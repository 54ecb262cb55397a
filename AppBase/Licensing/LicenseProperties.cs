using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace AppBase.Licensing
{
    /// <summary>
    /// What a licence holds besides its features: owner, the machine it is bound to, creation
    /// time. An application derives its licence from this class and adds
    /// one bool property per feature, marked with <see cref="LicenseItemAttribute"/>.
    /// </summary>
    public class LicenseProperties
    {
        public LicenseProperties()
        {
        }

        public LicenseProperties(LicenseProperties license)
        {
            Owner = license.Owner;
            HwID = license.HwID;
            Machine = license.Machine;
            CreationTime = license.CreationTime;
            CheckHardwareID = license.CheckHardwareID;
        }

        /// <summary>
        /// The licensee's e-mail address.
        /// </summary>
        [ReadOnly(true)]
        public string Owner { get; set; }

        /// <summary>
        /// The hardware id of the licensed machine.
        /// </summary>
        [ReadOnly(true)]
        public string HwID { get; set; }

        [ReadOnly(true)]
        public string Machine { get; set; }

        [ReadOnly(true)]
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// True binds the licence to the machine of <see cref="HwID"/>.
        /// </summary>
        [ReadOnly(true)]
        public bool CheckHardwareID { get; set; }

        /// <summary>
        /// The licence as XML text.
        /// </summary>
        public string getSerializedLicense<T>() where T : LicenseProperties
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Writes the licence as XML file.
        /// </summary>
        public void serialize<T>(string path) where T : LicenseProperties
        {
            File.WriteAllText(path, getSerializedLicense<T>());
        }

        /// <summary>
        /// Reads a licence from XML text; null if the text is none.
        /// </summary>
        internal static T deserialize<T>(string text) where T : LicenseProperties
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            try
            {
                using (var reader = new StringReader(text))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Marks a bool property of a licence as a licensed feature.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LicenseItemAttribute : Attribute
    {
    }

    /// <summary>
    /// A display name read from a resource class by the resource's property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizableDisplayNameAttribute(string resourceName, Type resourceType) : base(LocalizableDescriptionAttribute.lookup(resourceName, resourceType))
        {
        }
    }

    /// <summary>
    /// A description read from a resource class by the resource's property name.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string resourceName, Type resourceType) : base(lookup(resourceName, resourceType))
        {
        }

        /// <summary>
        /// The text of the resource class's static property resourceName; the name itself if the
        /// class has no such property.
        /// </summary>
        internal static string lookup(string resourceName, Type resourceType)
        {
            var prop = resourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return prop?.GetValue(null, null) as string ?? resourceName;
        }
    }
}
