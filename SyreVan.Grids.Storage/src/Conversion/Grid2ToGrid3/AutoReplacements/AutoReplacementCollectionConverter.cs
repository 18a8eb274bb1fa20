/*
 * Converts between one Grid 2 list of auto replacements plus a separate list of phrase links and
 * one combined Grid 3 auto replacement list. Going forward, both lists are converted item by item
 * and concatenated. Going back, the combined list is split again by looking at each entry's
 * Original text.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using Grid2AutoReplacement = SyreVan.Grids.Storage.Grid2.AutoReplacements.AutoReplacement;
using Grid2PhraseLink = SyreVan.Grids.Storage.Grid2.PhraseLinking.PhraseLink;
using Grid3AutoReplacement = SyreVan.Text.TextProcessing.TextReplacement.AutoReplacement;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.AutoReplacements
{
    public static class AutoReplacementCollectionConverter
    {
        public static List<Grid3AutoReplacement> Convert(List<Grid2AutoReplacement> g2autoReplacements, List<Grid2PhraseLink> g2PhraseLinks, Text.TextProcessing.TextProcessor textProcessor, GridConverterContext context)
        {
            // Plain replacements come first and phrase links after them, keeping each list's own
            // order.
            return new(g2autoReplacements.Select(r => AutoReplacementConverter.Convert(r, textProcessor)).Concat(g2PhraseLinks.Select(p => PhraseLinkConverter.Convert(p, context))));
        }

        /// <summary>
        /// Any entry whose Original contains whitespace becomes a phrase link and the rest become
        /// auto replacements, so a Grid 2 auto replacement with a space in its Original returns as
        /// a phrase link. Except also drops repeated equal entries from the auto replacement
        /// result.
        /// </summary>
        public static List<Grid2AutoReplacement> ConvertBack(List<Grid3AutoReplacement> g3autoReplacements, out List<Grid2PhraseLink> g2PhraseLinks)
        {
            // differentiate between regular auto replacements and phrase links (definitely hacky!)
            var links = g3autoReplacements.Where(r => r.Original.ToCharArray().Any(c => char.IsWhiteSpace(c)));

            g2PhraseLinks = new(links.Select(PhraseLinkConverter.ConvertBack));
            return new(g3autoReplacements.Except(links).Select(AutoReplacementConverter.ConvertBack));
        }
    }
}
