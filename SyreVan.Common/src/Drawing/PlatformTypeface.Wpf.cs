/*
 * Builds a PlatformTypeface from a WPF Typeface. Any style other than Normal (oblique too) becomes
 * Italic, and any weight from SemiBold (OpenType 600) up becomes Bold.
 */
using System.Windows;
using System.Windows.Media;

namespace SyreVan.Drawing
{
    public partial class PlatformTypeface
    {
        public PlatformTypeface(Typeface typeface)
            : this(typeface.FontFamily.Source,
                typeface.Style == FontStyles.Normal ? PlatformFontStyle.Normal : PlatformFontStyle.Italic,
                typeface.Weight.ToOpenTypeWeight() >= FontWeights.SemiBold.ToOpenTypeWeight() ? PlatformFontWeight.Bold : PlatformFontWeight.Normal)
        {
        }
    }
}
