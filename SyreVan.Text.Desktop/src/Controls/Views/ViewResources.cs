/*
 * Shares one lazily created instance of each value converter the views use, and maps model font
 * style, weight and decoration onto platform drawing types. Each converter property builds its
 * instance on first read through ?? and returns that same object afterwards.
 */
using SyreVan.Drawing;
using SyreVan.Text.Controls.Framework.Converters;
using SyreVan.UI.Converters;
using System;
using System.Windows.Controls;

namespace SyreVan.Text.Controls.Views
{
    static class ViewResources
    {
        private static BooleanToVisibilityConverter _booleanToVisibilityConverter;
        /// <summary>
        /// The ?? assignment runs only while the field is null, so later reads reuse the first
        /// instance; each property below works the same way.
        /// </summary>
        public static BooleanToVisibilityConverter BooleanToVisibilityConverter => _booleanToVisibilityConverter ?? (_booleanToVisibilityConverter = new BooleanToVisibilityConverter());

        private static ColorToBrushConverter _colorToBrushConverter;
        public static ColorToBrushConverter ColorToBrushConverter => _colorToBrushConverter ?? (_colorToBrushConverter = new ColorToBrushConverter());
        
        private static TextAlignmentToHorizontalAlignmentConverter _textAlignmentToHorizontalAlignmentConverter;
        public static TextAlignmentToHorizontalAlignmentConverter TextAlignmentToHorizontalAlignmentConverter => _textAlignmentToHorizontalAlignmentConverter ?? (_textAlignmentToHorizontalAlignmentConverter = new TextAlignmentToHorizontalAlignmentConverter());

        private static TextAlignmentConverter _textAlignmentConverter;
        public static TextAlignmentConverter TextAlignmentConverter => _textAlignmentConverter ?? (_textAlignmentConverter = new TextAlignmentConverter());

        private static ShowLayoutLinesToBrushConverter _showLayoutLinesToBrushConverter;
        public static ShowLayoutLinesToBrushConverter ShowLayoutLinesToBrushConverter => _showLayoutLinesToBrushConverter ?? (_showLayoutLinesToBrushConverter = new ShowLayoutLinesToBrushConverter());

        private static TextWrappingToOrientationConverter _textWrappingToOrientationConverter;
        public static TextWrappingToOrientationConverter TextWrappingToOrientationConverter => _textWrappingToOrientationConverter ?? (_textWrappingToOrientationConverter = new TextWrappingToOrientationConverter());
    }

    /// <summary>
    /// This class, in the Views namespace, is separate from the one of the same name in
    /// Framework.Converters; TextRunView's decoration call resolves here.
    /// </summary>
    static class ConversionExtensions
    {
        /// <summary>
        /// Null or any style besides Normal and Italic maps to Normal.
        /// </summary>
        public static PlatformFontStyle ToPlatformFontStyle(this ObjectModel.FontStyle? fontStyle)
        {
            if (fontStyle != null)
            {
                switch (fontStyle)
                {
                    case SyreVan.Text.ObjectModel.FontStyle.Normal: return PlatformFontStyle.Normal;
                    case SyreVan.Text.ObjectModel.FontStyle.Italic: return PlatformFontStyle.Italic;
                }
            }

            return PlatformFontStyle.Normal;
        }

        /// <summary>
        /// Null or any weight besides Normal and Bold maps to Normal.
        /// </summary>
        public static PlatformFontWeight ToPlatformFontWeight(this ObjectModel.FontWeight? fontWeight)
        {
            if (fontWeight != null)
            {
                switch (fontWeight)
                {
                    case SyreVan.Text.ObjectModel.FontWeight.Normal: return PlatformFontWeight.Normal;
                    case SyreVan.Text.ObjectModel.FontWeight.Bold: return PlatformFontWeight.Bold;
                }
            }

            return PlatformFontWeight.Normal;
        }

        /// <summary>
        /// Only None and Underline map. Any other value throws, and since TextRunView calls this
        /// whenever a style has a decoration, such a value would fail during formatting.
        /// </summary>
        public static PlatformTextDecoration ToPlatformTextDecoration(this ObjectModel.TextDecoration textDecoration)
        {
            switch (textDecoration)
            {
                case ObjectModel.TextDecoration.None:
                    return PlatformTextDecoration.None;

                case ObjectModel.TextDecoration.Underline:
                    return PlatformTextDecoration.Underline;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(textDecoration), textDecoration, null);
            }
        }
    }
}
