/*
 * Contract exposing platform facts such as type, entry assembly, font families and UI version,
 * plus a main-thread check, text encodings, audio settings, shutdown and culture time patterns.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace SyreVan.Grids.Storage
{
    public interface IPlatformSettings
    {
        PlatformType PlatformType { get; }
        Assembly EntryAssembly { get; }
        IEnumerable<string> FontFamilies { get; }
        IEnumerable<string> ResourceFontFamilies { get; }
        bool IsMainThread();

        Encoding GetLocalEncoding(bool ansi = false);
        void OpenAudioDeviceSettings();
        void Shutdown();
        string FormattedUiVersion { get; }
        string GetShortTimePattern(CultureInfo cultureInfo);
    }
}
