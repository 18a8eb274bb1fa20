/*
 * Creates and configures the text-processing objects behind symbol text boxes and blocks.
 * ConfigureTextProcessor copies user settings and grid-set or locale data onto a TextProcessor.
 * That covers options, predictor, speller, picture search sources, replacers and the small-word
 * list. CreateDocument depends on those options, because it symbolises only when Symbolise is set.
 * AddTrailingSpace appends a space to text that does not already end in whitespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.AutoReplacements;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class TextUtility
    {
        public static Document CreateDocument(string text, TextProcessor textProcessor)
        {
            var document = DocumentController.CreateDocument( text );
            // Symbolise comes from showSymbols in ConfigureTextProcessor, so configure the
            // processor first to get symbolised documents.
            if (textProcessor.TextProcessorOptions.Symbolise)
                document.Symbolise(textProcessor);
            return document;
        }

        public static SymbolTextBoxViewModel CreateBoxViewModel( Document document, TextProcessor textProcessor,
                                                                 bool showSymbols = true, bool spellCheck = false )
        {
            return new SymbolTextBoxViewModel( document, textProcessor )
            {
                ShowSymbols = showSymbols,
                SpellCheck = spellCheck,
            };
        }

        public static SymbolTextBlockViewModel CreateBlockViewModel(Document document, bool showSymbols)
        {
            return new SymbolTextBlockViewModel( document ) { ShowSymbols = showSymbols };
        }

        public static SymbolTextBlockViewModel CreateBlockViewModel(TextBase textBase, bool showSymbols)
        {
            return CreateBlockViewModel(Document.FromTextBase(textBase), showSymbols);
        }

        public static TextProcessor CreateDefaultTextProcessor(Locale locale)
        {
            TextProcessor processor = new TextProcessor();
            // Uses empty auto-replacements, default picture search and the locale's own name as
            // the language, with symbols on and learning off.
            ConfigureTextProcessor(processor, new AutoReplacementSettings(), PictureSearchSettings.CreateDefault(), locale, locale.Name, true, false);
            return processor;
        }

        public static TextProcessor ConfigureTextProcessor(TextProcessor processor, GridSet gridSet, IReadOnlyDictionary<string, Locale> locales, bool enableLearning = false)
        {
            // A grid-set language missing from locales leaves locale null, which turns off
            // prediction, spelling and locale picture sources below.
            locales.TryGetValue(gridSet.Settings.Language, out Locale locale);
            return ConfigureTextProcessor(processor, gridSet.AutoReplacements, gridSet.Settings.PictureSearch, locale, gridSet.Settings.Language, gridSet.Settings.ShowSymbols, enableLearning);
        }

        public static TextProcessor ConfigureTextProcessor(TextProcessor processor, AutoReplacementSettings autoReplacement, PictureSearchSettings pictureSearch, Locale locale, string language, bool showSymbols, bool enableLearning)
        {
            UserSettings settings = GridApp.User.Settings;

            processor.TextProcessorOptions.SpellCheckSuggestions = settings.DictionarySettings.SpellCheck;
            // Learning needs both the caller's flag and the user's dictionary setting.
            processor.TextProcessorOptions.LearnWords = enableLearning && settings.DictionarySettings.LearnWords;
            processor.TextProcessorOptions.Symbolise = showSymbols;
            processor.TextProcessorOptions.SuggestOnlyWithSymbols = settings.SymbolSettings.PredictSymbolsOnly;
            processor.TextProcessorOptions.CensorSymbols = settings.SymbolSettings.Censored;

            processor.Predictor = locale == null ? null : GridApp.GetUserPredictor( locale );
            processor.Speller = locale == null ? null : GridApp.GetUserSpeller( locale );

            // Configure picture search service
            var searchSources = new[] { KnownPictureLibraryIds.MyPictures } //always search in "My Pictures"
                .Concat( pictureSearch.PictureSearchKeys ?? new List<string>() )
                .Concat( new[] { KnownPictureLibraryIds.Grid3 } )
                .Distinct( System.StringComparer.Ordinal )
                .Select( libKey =>
                {
                    // Keys are ordered My Pictures, then the grid set's keys, then the Grid3
                    // library, and ordinal duplicates are dropped keeping the first. Each key must
                    // match one local-index source of the locale, ignoring case. No match, or a
                    // null locale, drops the key. Two matches make SingleOrDefault throw. The
                    // query is lazy, so this happens whenever it is enumerated, not on this line.
                    return locale?.PictureSearch.AvailableSources.SingleOrDefault( s =>
                        s.Name.Equals( libKey, System.StringComparison.OrdinalIgnoreCase )
                        && s.SourceType == PictureSearchSourceType.LocalIndex );
                } ).Where( s => s != null );
            processor.PictureSearchService = new PictureSearchService( searchSources );

            processor.PhraseReplacer = autoReplacement;
            processor.WordReplacer = locale?.Settings.Capitalisations;

            StringComparer comparer = ServiceContainer.GlobalInstance.GetService<Grid3.Framework.Locales.ILocaleService>().GetStringComparer(language, true);
            // Distinct with the same comparer is needed because ToDictionary throws on keys the
            // comparer treats as equal. Without a locale the list is empty but still uses the
            // language's comparer.
            processor.SmallWordList = locale != null
                                          ? locale.Settings.SmallWords.Distinct( comparer ).ToDictionary( s => s, s => s, comparer )
                                          : new Dictionary<string, string>(comparer);

            return processor;
        }

        public static TextBase AddTrailingSpace(this TextBase text)
        {
            // Empty text, or text already ending in whitespace, is returned as the same instance.
            if( text.Text.Length < 1 || char.IsWhiteSpace( text.Text.ToCharArray().Last() ) )
                return text;

            // A Document passed in is appended to in place, so the caller's object changes. Other
            // TextBase values are wrapped first.
            Document doc = text as Document ?? Document.FromTextBase( text );

            doc.Append( DocumentController.CreateTextBase( " " ) );

            return DocumentController.ExtractSignificantChild( doc );
        }
    }
}
