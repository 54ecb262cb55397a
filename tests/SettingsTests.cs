using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using ASAP2Demo.Properties;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// A setting asked for under its hidden key is stored under its property name: it is
        /// reported by that name and kept through Save and Reload.
        /// </summary>
        [Fact]
        public void SettingIsKeptUnderItsPropertyName()
        {
            var settings = Settings.Default;
            int zoom = settings.ViewA2LZoom;
            string changed = null;
            PropertyChangedEventHandler handler = (s, e) => changed = e.PropertyName;
            settings.PropertyChanged += handler;
            try
            {
                settings.ViewA2LZoom = zoom + 10;
                Assert.Equal(nameof(Settings.ViewA2LZoom), changed);
                settings.Save();
                settings.Reload();
                Assert.Equal(zoom + 10, settings.ViewA2LZoom);
            }
            finally
            {
                settings.PropertyChanged -= handler;
                settings.ViewA2LZoom = zoom;
                settings.Save();
            }
        }

        /// <summary>
        /// Fresh settings (no user.config yet) keep their defaults through Save: a new instance
        /// reads back what the first one held, for each settings class the program saves.
        /// </summary>
        [Fact]
        public void FreshSettingsKeepTheirDefaultsThroughSave()
        {
            string dir = Path.Combine(Path.GetTempPath(), "settings" + Guid.NewGuid().ToString("N"));
            string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            try
            {
                foreach (var type in new[] { typeof(Settings), typeof(AppBase.Properties.Settings), typeof(bravelia.VaMEditor.Properties.Settings), typeof(bravelia.ASAP2.Properties.Settings) })
                {
                    var fresh = (ApplicationSettingsBase)Activator.CreateInstance(type, true);
                    var defaults = valuesOf(fresh);
                    fresh.Save();
                    Assert.Equal(defaults, valuesOf((ApplicationSettingsBase)Activator.CreateInstance(type, true)));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        private static List<string> valuesOf(ApplicationSettingsBase settings)
        {
            return settings.GetType().GetProperties().Where(p => p.IsDefined(typeof(SettingAttribute), true))
                .Select(p => p.Name + "=" + TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(p.GetValue(settings, null))).ToList();
        }
    }
}
