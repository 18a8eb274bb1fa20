/*
 * Maps WPF text wrapping and alignment values onto the platform-neutral enums, one case per
 * member, matched by name.
 */
using SyreVan.Drawing;
using System;

namespace SyreVan.Text.Controls.Framework.Converters
{
    static class ConversionExtensions
    {
        public static PlatformTextWrapping ToPlatformTextWrapping (this System.Windows.TextWrapping textWrapping)
        {
            switch (textWrapping)
            {
                case System.Windows.TextWrapping.WrapWithOverflow:
                    return PlatformTextWrapping.WrapWithOverflow;

                case System.Windows.TextWrapping.NoWrap:
                    return PlatformTextWrapping.NoWrap;

                case System.Windows.TextWrapping.Wrap:
                    return PlatformTextWrapping.Wrap;

                default:
                    // Any value not listed, such as an out-of-range integer cast to the enum,
                    // throws instead of falling back to a default.
                    throw new ArgumentOutOfRangeException(nameof(textWrapping), textWrapping, null);
            }
        }

        /// <summary>
        /// All four WPF alignments have a same-named platform member; unlisted values throw like
        /// the wrapping case above.
        /// </summary>
        public static PlatformTextAlignment ToPlatformTextAlignment(this System.Windows.TextAlignment alignment)
        {
            switch (alignment)
            {
                case System.Windows.TextAlignment.Left:
                    return PlatformTextAlignment.Left;

                case System.Windows.TextAlignment.Center:
                    return PlatformTextAlignment.Center;

                case System.Windows.TextAlignment.Right:
                    return PlatformTextAlignment.Right;

                case System.Windows.TextAlignment.Justify:
                    return PlatformTextAlignment.Justify;

                default:
                    throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null);
            }
        }
    }
}
