using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Translation;
using System;
using System.Globalization;

namespace SyreVan.Symbols.MetafileReader
{
    public static class LicenceBanner
    {
        /// <summary>
        /// Calculates the text to show on a licence banner dependent on licence state and current filter settings.
        /// </summary>
        /// <param name="licence"><see cref="Licence"/>.</param>
        /// <param name="licenceBanners">Enumeration of display banner options.</param>
        /// <returns>Text to display on the licence banner.</returns>
        public static string GetText(Licence licence, LicenceBanners licenceBanners)
        {
            LicenceStates licenceState = licence.LicenceState;

            if (licenceState == LicenceStates.Demo && licenceBanners == LicenceBanners.AllButDemo)
                licenceState = LicenceStates.DemoAllButDemo;

            return (licenceBanners != LicenceBanners.None && licenceState != LicenceStates.Licensed && licenceState != LicenceStates.NotRequired && licenceState != LicenceStates.DemoAllButDemo) ? (licenceState == LicenceStates.Demo ? StringTranslator.T("Demo") : StringTranslator.T("Licence\nNeeded")) : null;
        }

        internal static void Draw(PlatformDrawingContext drawingContext, ref Rect bounds, string? text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                var formattedText = PlatformFactory.CreateFormattedText(text, CultureInfo.CurrentUICulture, CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? PlatformFlowDirection.RightToLeft : PlatformFlowDirection.LeftToRight, PlatformFactory.CreateTypeface("Impact", PlatformFontStyle.Normal, PlatformFontWeight.Normal), 10, PlatformFactory.CreateSolidColorBrush(Colors.Red, true));
                formattedText.SetTextAlignment(PlatformTextAlignment.Center);

                //Calculate the square containing the text banner.
                bounds.Inflate(Math.Max((bounds.Height - bounds.Width) / 2, 0), Math.Max((bounds.Width - bounds.Height) / 2, 0));

                //Make text occupy the full width of the square.
                var scale = bounds.Width / formattedText.Width;

                drawingContext.PushTransform(PlatformFactory.CreateScaleTransform(scale, scale));
                drawingContext.DrawText(formattedText, new Point(bounds.Left / scale + 0.5 * formattedText.Width, (bounds.Top + bounds.Bottom) * 0.5 / scale - 0.5 * formattedText.Height));
                drawingContext.Pop();
            }
        }
    }
}
