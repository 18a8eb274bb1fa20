using System;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Symbols
{
    /// <summary>
    /// Recolours the skin of symbols. Each skin tone has a primary colour; a colour of a symbol is
    /// skin when its hue, saturation and lightness lie in the range of skin colours, and it becomes
    /// the chosen tone's colour, shaded as much lighter or darker as it was against its library's
    /// own skin colour. Default and None leave colours as drawn.
    /// </summary>
    public static class SkinToneConverter
    {
        private static readonly Dictionary<SkinTone, Color> PrimaryColors = new Dictionary<SkinTone, Color>
        {
            { SkinTone.Lighter, Color.FromRgb(0xFB, 0xE3, 0xD0) },
            { SkinTone.Light, Color.FromRgb(0xF6, 0xD2, 0xB4) },
            { SkinTone.MediumLight, Color.FromRgb(0xEA, 0xBF, 0x97) },
            { SkinTone.Tan, Color.FromRgb(0xE0, 0xAC, 0x7E) },
            { SkinTone.MediumTan, Color.FromRgb(0xD0, 0x9A, 0x6A) },
            { SkinTone.Medium, Color.FromRgb(0xC2, 0x8B, 0x5E) },
            { SkinTone.TanBrown, Color.FromRgb(0xB0, 0x7A, 0x4E) },
            { SkinTone.MediumBrown, Color.FromRgb(0x9C, 0x69, 0x42) },
            { SkinTone.MediumDark, Color.FromRgb(0x8A, 0x5A, 0x38) },
            { SkinTone.Dark, Color.FromRgb(0x6E, 0x46, 0x2B) },
            { SkinTone.Black, Color.FromRgb(0x55, 0x36, 0x22) },
            { SkinTone.Black2, Color.FromRgb(0x3F, 0x28, 0x1A) },
        };

        /// <summary>The skin colour each library draws its people with.</summary>
        private static readonly Dictionary<KnownPictureLibraries, Color> LibrarySkinColors = new Dictionary<KnownPictureLibraries, Color>
        {
            { KnownPictureLibraries.SaTechnology, Color.FromRgb(0xFF, 0xCC, 0x99) },
            { KnownPictureLibraries.WidgitOnline, Color.FromRgb(0xFF, 0xD5, 0xAA) },
            { KnownPictureLibraries.Other, Color.FromRgb(0xF6, 0xD2, 0xB4) },
        };

        public static Color GetPrimarySkinColor(SkinTone skinTone)
        {
            return PrimaryColors.TryGetValue(skinTone, out Color color) ? color : LibrarySkinColors[KnownPictureLibraries.Other];
        }

        public static Color ConvertSkinColor(Color color, SkinTone skinTone, KnownPictureLibraries pictureLibrary)
        {
            if (!PrimaryColors.TryGetValue(skinTone, out Color target) || !IsSkinColor(color))
                return color;

            Color librarySkin = LibrarySkinColors.TryGetValue(pictureLibrary, out Color known) ? known : LibrarySkinColors[KnownPictureLibraries.Other];
            Color.RGBtoHSL(color.R, color.G, color.B, out _, out _, out double lightness);
            Color.RGBtoHSL(librarySkin.R, librarySkin.G, librarySkin.B, out _, out _, out double libraryLightness);
            Color.RGBtoHSL(target.R, target.G, target.B, out double targetHue, out double targetSaturation, out double targetLightness);

            Color result = Color.FromHSL(targetHue, targetSaturation, Math.Clamp(targetLightness * lightness / libraryLightness, 0, 1));
            result.A = color.A;
            return result;
        }

        private static bool IsSkinColor(Color color)
        {
            Color.RGBtoHSL(color.R, color.G, color.B, out double hue, out double saturation, out double lightness);
            double degrees = hue * 360;
            return degrees >= 10 && degrees <= 45 && saturation >= 0.25 && lightness >= 0.45 && lightness <= 0.92;
        }
    }
}
