using System.ComponentModel;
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
    }
}
