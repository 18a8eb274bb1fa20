/*
 * Converts a phrase link between Grid 2, with separate replacement text and picture, and a Grid 3
 * auto replacement whose replacement is a text node carrying a symbol. The picture passes through
 * the grid image converter and then becomes a symbol. Going back keeps only text and clears the
 * picture.
 */
using SyreVan.Text.ObjectModel.Controller;
using Grid2AutoReplacement = SyreVan.Grids.Storage.Grid2.AutoReplacements.AutoReplacement;
using Grid2PhraseLink = SyreVan.Grids.Storage.Grid2.PhraseLinking.PhraseLink;
using Grid3AutoReplacement = SyreVan.Text.TextProcessing.TextReplacement.AutoReplacement;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using System;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.AutoReplacements
{
    public static class PhraseLinkConverter
    {
        public static Grid3AutoReplacement Convert(Grid2PhraseLink g2PhraseLink, GridConverterContext context)
        {
            // The image must first be converted with the grid context before it can be turned into
            // a symbol.
            var g3Picture = GridImageConverter.Convert(g2PhraseLink.Picture, context);
            var g3Symbol = GridImageSymbolConverter.Convert(g3Picture);

            return new()
            {
                Original = g2PhraseLink.Original,
                Replacement = DocumentController.CreateTextBase(g2PhraseLink.Replacement, g3Symbol),
            };
        }

        /// <summary>
        /// Lossy: the symbol is not turned back into a picture, so Picture is always null after a
        /// round trip.
        /// </summary>
        public static Grid2PhraseLink ConvertBack(Grid3AutoReplacement g3autoReplacement)
        {
            return new()
            {
                Original = g3autoReplacement.Original,
                // replacement is a document, document.Text returns a concatenated string of all child items, clears tokens (just causes confusion).
                Replacement = g3autoReplacement.Replacement.Text,

                Picture = null,
            };
        }
    }
}
