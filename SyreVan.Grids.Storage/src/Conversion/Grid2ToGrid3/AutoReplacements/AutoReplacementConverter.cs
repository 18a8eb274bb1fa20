/*
 * Converts a single auto replacement between Grid 2, where the replacement is plain text, and Grid
 * 3, where it is a symbolised document node. The forward path builds a document from the text,
 * lets the text processor attach symbols, then keeps the significant child. The reverse path keeps
 * only the text.
 */
using SyreVan.Grids.Storage.Grid2.AutoReplacements;
using SyreVan.Grids.Storage.Grid3.AutoReplacements;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Symboliser;
using Grid2AutoReplacement = SyreVan.Grids.Storage.Grid2.AutoReplacements.AutoReplacement;
using Grid3AutoReplacement = SyreVan.Text.TextProcessing.TextReplacement.AutoReplacement;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.AutoReplacements
{
    public static class AutoReplacementConverter
    {
        public static Grid3AutoReplacement Convert(Grid2AutoReplacement g2autoReplacement, TextProcessor textProcessor)
        {
            var replacementDoc = DocumentController.CreateDocument(g2autoReplacement.Replacement);

            // Symbolising must happen before extraction, otherwise the extracted child carries no
            // symbols.
            DocumentSymboliser.Symbolise(replacementDoc, textProcessor);

            return new()
            {
                Original = g2autoReplacement.Original,
                Replacement = DocumentController.ExtractSignificantChild(replacementDoc),
            };
        }
        
        /// <summary>
        /// Lossy: any symbols added by Convert are dropped, so a round trip preserves the Original
        /// and the replacement text only.
        /// </summary>
        public static Grid2AutoReplacement ConvertBack(Grid3AutoReplacement g3autoReplacement)
        {
            return new()
            {
                Original = g3autoReplacement.Original,
                // replacement is a document, document.Text returns a concatenated string of all child items, clears tokens (just causes confusion).
                Replacement = g3autoReplacement.Replacement.Text,
            };
        }
    }
}
