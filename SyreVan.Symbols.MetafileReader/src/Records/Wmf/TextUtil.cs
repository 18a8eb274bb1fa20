using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Helpers that turn stored WMF text-alignment flags into a horizontal alignment on formatted
    /// text and a vertically adjusted drawing origin. Each helper checks masked parts of the flags
    /// and logs any value it does not recognise.
    /// </summary>
    internal static class TextUtil
    {
        /// <summary>
        /// Masks the flags to the alignment part. TA_NOUPDATECP gives left, the full mask gives
        /// centre and TA_RIGHT gives right; any other value is logged and the text is left
        /// unchanged. The same object is returned.
        /// </summary>
        public static PlatformFormattedText GetTextAlignment(PlatformFormattedText text, TextAlignmentModes textAlignment)
        {
            switch (textAlignment & TextAlignmentModes.TA_ALIGNMENTMASK){
                case TextAlignmentModes.TA_NOUPDATECP:
                    text.SetTextAlignment(PlatformTextAlignment.Left);
                    break;
                case TextAlignmentModes.TA_ALIGNMENTMASK:
                    text.SetTextAlignment(PlatformTextAlignment.Center);
                    break;
                case TextAlignmentModes.TA_RIGHT:
                    text.SetTextAlignment(PlatformTextAlignment.Right);
                    break;
                default:
                    Logger.Instance.Warn("Unknown text alignment.");
                    break;
            }

            return text;
        }
        
        public static Point GetTextVAlignment(Point origin, PlatformFormattedText text, TextAlignmentModes textAlignment){
            Point newOrigin = origin;
            
            // This first check only logs; neither accepted value changes the origin.
            switch (textAlignment & TextAlignmentModes.TA_UPDATECP_MASK){
                case TextAlignmentModes.TA_NOUPDATECP:
                case TextAlignmentModes.TA_UPDATECP_MASK:
                    break;
                default:
                    Logger.Instance.Warn("Unknown text alignment.");
                    break;
            }
            
            switch (textAlignment & TextAlignmentModes.TA_VERT_ALIGNMENT_MASK){
                case TextAlignmentModes.TA_NOUPDATECP:
                    break;
                case TextAlignmentModes.TA_VERT_ALIGNMENT_MASK:
                    // Moves the origin up by the text height.
                    newOrigin = new Point(origin.X, origin.Y - text.Height);
                    break;
                default:
                    Logger.Instance.Warn("Unknown text alignment.");
                    break;
            }
            
            // This case starts from the original origin, so it replaces any shift made by the
            // vertical switch. Every other value is logged and keeps that earlier result.
            switch (textAlignment & TextAlignmentModes.TA_BASELINE_MASK) {
                case TextAlignmentModes.TA_BASELINE_MASK:
                    newOrigin = new Point(origin.X, origin.Y - text.Baseline);
                    break;
                default:
                    Logger.Instance.Warn("Unknown text alignment.");
                    break;
            }
            return newOrigin;
        }
    }
}
