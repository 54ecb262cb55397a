using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace AppBase.Licensing
{
    /// <summary>
    /// Licence validation: finds the installed licence, checks offered ones and tells the user
    /// when a feature is not licensed.
    /// A licence counts only with the maker's signature, verified with the maker's public key.
    /// That key is not part of this code, so no licence verifies: every licence found or offered
    /// is refused and all features stay locked.
    /// </summary>
    public static class LV
    {
        private const string LicenseFileName = "license.xml";

        /// <summary>
        /// The root element of a licence's XML text.
        /// </summary>
        private const string LicenseRoot = "license";

        private static readonly Dictionary<Type, LicenseProperties> current = new Dictionary<Type, LicenseProperties>();

        private static string licenseFile => Path.Combine(ApplicationPaths.getUnversionedCommonAppDataPath(), LicenseFileName);

        /// <summary>
        /// The valid installed licence, or an empty one (no feature) when there is none.
        /// </summary>
        public static T getL<T>() where T : LicenseProperties
        {
            lock (current)
            {
                if (!current.TryGetValue(typeof(T), out var lic))
                {
                    var found = File.Exists(licenseFile) ? LicenseProperties.deserialize<T>(File.ReadAllText(licenseFile)) : null;
                    lic = found != null && isValid(found) ? found : Activator.CreateInstance<T>();
                    current[typeof(T)] = lic;
                }
                return (T)lic;
            }
        }

        /// <summary>
        /// The clipboard's text if it holds a licence, else null.
        /// </summary>
        public static string tL()
        {
            var text = SafeClipboard.GetText();
            if (string.IsNullOrWhiteSpace(text))
                return null;
            try
            {
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml(text);
                return doc.DocumentElement?.Name == LicenseRoot ? text : null;
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// Installs the licence on the clipboard, or from a file the user picks. True when a valid
        /// licence was installed; a refused one is told to the user.
        /// </summary>
        public static bool iL<T>(IWin32Window owner, string title) where T : LicenseProperties
        {
            var text = tL();
            if (text == null)
            {
                using (var dlg = ApplicationPaths.getOpenFileDlg())
                {
                    dlg.Title = title;
                    if (dlg.ShowDialog(owner) != DialogResult.OK)
                        return false;
                    text = File.ReadAllText(dlg.FileName);
                }
            }
            var lic = LicenseProperties.deserialize<T>(text);
            if (lic == null || !isValid(lic))
            {
                MessageBox.Show(owner, Properties.Resources.strLicInvalid, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            File.WriteAllText(licenseFile, text);
            lock (current)
                current.Remove(typeof(T));
            return true;
        }

        /// <summary>
        /// True if the feature (the name of a licence property) is licensed; else tells the user.
        /// rm may hold a text "strLic&lt;feature&gt;Needed" that says what the feature needs.
        /// </summary>
        public static bool isL<T>(IWin32Window owner, ResourceManager rm, string feature) where T : LicenseProperties
        {
            var prop = typeof(T).GetProperty(feature);
            if (prop == null)
                throw new ArgumentException(feature, nameof(feature));
            if ((bool)prop.GetValue(getL<T>(), null))
                return true;
            var text = string.Format(Properties.Resources.strLicFeatureNotLicensed, prop.getDisplayName());
            var needed = rm?.GetString("strLic" + feature + "Needed");
            if (!string.IsNullOrEmpty(needed))
                text += Environment.NewLine + needed;
            MessageBox.Show(owner, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// A licence is valid only with the maker's signature for this machine, verified with the
        /// maker's public key. That key is not part of this code, so no licence is valid.
        /// </summary>
        private static bool isValid(LicenseProperties lic) => false;
    }
}
