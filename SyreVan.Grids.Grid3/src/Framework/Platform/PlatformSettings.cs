using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using SyreVan.Grids.Storage;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Framework.Platform
{
    /// <summary>
    /// The desktop program's platform: its user-interface thread, the computer's text encodings and time format,
    /// and the program's own version. Shutting down hands over to the program's start.
    /// </summary>
    public sealed class PlatformSettings : IPlatformSettings
    {
        private readonly IDispatcher _dispatcher;
        private readonly Action _shutdown;

        static PlatformSettings()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public PlatformSettings(IDispatcher dispatcher, Action shutdown)
        {
            _dispatcher = dispatcher;
            _shutdown = shutdown;
        }

        public PlatformType PlatformType => PlatformType.Windows;

        public Assembly EntryAssembly => Assembly.GetEntryAssembly();

        // The computer's installed fonts; the program ships none as resources.
        public IEnumerable<string> FontFamilies => SkiaSharp.SKFontManager.Default.FontFamilies;

        public IEnumerable<string> ResourceFontFamilies => Enumerable.Empty<string>();

        public string FormattedUiVersion => EntryAssembly?.GetName().Version?.ToString(3) ?? string.Empty;

        public bool IsMainThread() => _dispatcher.CurrentlyOnUIThread;

        public Encoding GetLocalEncoding(bool ansi = false)
        {
            var textInfo = CultureInfo.CurrentCulture.TextInfo;
            return Encoding.GetEncoding(ansi ? textInfo.ANSICodePage : textInfo.OEMCodePage);
        }

        public void OpenAudioDeviceSettings()
        {
            Logger.Instance.Warn("The computer's sound settings can't be opened here.");
        }

        public void Shutdown() => _shutdown();

        public string GetShortTimePattern(CultureInfo cultureInfo) => cultureInfo.DateTimeFormat.ShortTimePattern;
    }
}
