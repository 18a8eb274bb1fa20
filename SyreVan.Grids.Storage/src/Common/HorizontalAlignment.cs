/*
 * Horizontal alignment choices; the first four carry translated display text with a context, and
 * Stretch has none.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Common
{
    public enum HorizontalAlignment
    {
        [Translate("No change", "Word Processor")]
        NoChange,
        [Translate("Left", "Word Processor")]
        Left,
        [Translate("Centre", "Word Processor")]
        Centre,
        [Translate("Right", "Word Processor")]
        Right,
        Stretch,
        /// <summary>
        /// None and Unknown both equal NoChange (0), and Center equals Centre.
        /// </summary>
        Center = Centre, None = NoChange,
        Unknown = NoChange
    }
}
