using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace SyreVan.Grids.Storage.Tests.PlugIns
{
    /// <summary>
    /// The desktop program's platform settings, which the application (SyreVan.Grids.Grid3, which this part does not reference) hands to
    /// PlatformUtility at its start; the catalogue reads only the platform type.
    /// </summary>
    internal sealed class TestPlatform : IPlatformSettings
    {
        public static void Start() => PlatformUtility.OneTimeInitializePlatformSettings(new TestPlatform());

        public PlatformType PlatformType => PlatformType.Windows;
        public Assembly EntryAssembly => typeof(TestPlatform).Assembly;
        public IEnumerable<string> FontFamilies => new string[0];
        public IEnumerable<string> ResourceFontFamilies => new string[0];
        public bool IsMainThread() => true;
        public Encoding GetLocalEncoding(bool ansi) => Encoding.UTF8;
        public void OpenAudioDeviceSettings() { }
        public void Shutdown() { }
        public string FormattedUiVersion => "3";
        public string GetShortTimePattern(CultureInfo cultureInfo) => cultureInfo.DateTimeFormat.ShortTimePattern;
    }
}
