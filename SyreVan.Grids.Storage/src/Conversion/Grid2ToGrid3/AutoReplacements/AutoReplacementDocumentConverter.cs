/*
 * Wraps the collection converter with the file-level settings objects. Forward, the Grid 2 auto
 * replacement and phrase link documents merge into one Grid 3 settings object at a fixed relative
 * path, marked dirty. Back, the Grid 3 settings split into two Grid 2 documents, each with its own
 * fixed file name. Paths are relative and use backslash separators.
 */
using System.Linq;
using SyreVan.Text.TextProcessing;
using Grid2AutoReplacementDocument = SyreVan.Grids.Storage.Grid2.AutoReplacements.AutoReplacementDocument;
using Grid3AutoReplacementSettings = SyreVan.Grids.Storage.Grid3.AutoReplacements.AutoReplacementSettings;
using SyreVan.Grids.Storage.Grid2.AutoReplacements;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using SyreVan.Grids.Storage.Grid2.PhraseLinking;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.AutoReplacements
{
    public static class AutoReplacementDocumentConverter
    {
        public static Grid3AutoReplacementSettings Convert(Grid2AutoReplacementDocument g2AutoReplacements, PhraseLinkDocument g2PhraseLinks, TextProcessor textProcessor, GridConverterContext context)
        {
            // IsDirty is set so the freshly converted settings are flagged as changed; both paths
            // live under the Settings0 folder.
            return new()
            {
                AutoReplacements = AutoReplacementCollectionConverter.Convert(g2AutoReplacements.AutoReplacements, g2PhraseLinks.PhraseLinks, textProcessor, context),
                FileName = @"Settings0\AutoReplacements\autoreplacements.xml",
                RootFolder = @"Settings0\AutoReplacements",
                IsDirty = true,
            };
        }

        public static Grid2AutoReplacementDocument ConvertBack(Grid3AutoReplacementSettings g3autoReplacements, out Grid2.PhraseLinking.PhraseLinkDocument g2PhraseLinks)
        {
            // have to be careful here to only remove completely empty replacements, not ones which are genuinely there.
            var replacementsWithContent = g3autoReplacements.AutoReplacements.Where(p => p.Replacement != null).ToList();
            var replacements = AutoReplacementCollectionConverter.ConvertBack(replacementsWithContent, out var phraseLinks);

            // Phrase links go to a separate file under Dictionary, while the replacements use the
            // text file below.
            g2PhraseLinks = new() { PhraseLinks = phraseLinks, FileName = @"Settings0\Dictionary\Phrase Linking.xml" };
            return new()
            {
                AutoReplacements = replacements,
                FileName = @"Settings0\Dictionary\Auto Replace.txt",
            };
        }
    }
}
