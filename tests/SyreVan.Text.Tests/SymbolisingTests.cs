/*
 * Checks symbolising and picture search against a tiny symbol library built in memory. An index is
 * written to an in-memory folder and wrapped in a PictureSearchService whose references carry the
 * library name. Text typed into a box and text symbolised as a document must end up with the same
 * symbols.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SwiftKey;
using SyreVan.IO.Memory;
using SyreVan.Symbols.Indexing;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Text.Tests
{
    /// <summary>Job 4: text is symbolised and symbols are searched, over a small symbol library of our own.</summary>
    public class SymbolisingTests
    {
        /// <summary>
        /// Each line holds a caption and a picture file separated by a tab. "ice cream" sits beside
        /// "ice", and "catalogue" begins with "cat".
        /// </summary>
        private const string Index = "cat\tcat.wmf\ndog\tdog.wmf\nice cream\ticecream.wmf\nice\tice.wmf\nlike\tlike.wmf\ncatalogue\tcatalogue.wmf\nthe\tthe.wmf\n";

        internal static PictureSearchService NewSearchService(IPredictor predictor)
        {
            var folder = new MemoryArchiveFolder("mylib");
            folder.WriteEntry(new MemoryStream(Encoding.UTF8.GetBytes(Index)), "symbols.pix");
            var index = new CombinedValueIndex(folder.GetEntry("symbols.pix"), "en-GB");
            // The folder and the source are both named mylib, and every reference these tests
            // expect begins [mylib].
            return new PictureSearchService(new[] { new SymbolLibraryPictureSearchSource("mylib", index, PictureSearchSourceType.Search, () => predictor) });
        }

        private static TextProcessor NewTextProcessor()
        {
            var predictor = new WordFrequencyPredictor();
            var textProcessor = new TextProcessor
            {
                Predictor = predictor,
                PictureSearchService = NewSearchService(predictor),
                SmallWordList = new Dictionary<string, string> { { "the", "the" } },
            };
            // "the" is in the small word list and ends up without a symbol, although the library
            // has the.wmf.
            textProcessor.TextProcessorOptions.Symbolise = true;
            return textProcessor;
        }

        private static string Symbols(TextBase text)
        {
            return string.Join(", ", text.GetChildren<SymbolRun>().Where(r => r.Symbol != null).Select(r => r.Text + "=" + r.Symbol.PictureReference));
        }

        [Fact]
        public void TypedAndWrittenTextGetsASymbolForEachWordOrPhraseTheLibraryKnows()
        {
            var textProcessor = NewTextProcessor();
            EditingTests.Type(EditingTests.NewBox(out var box, null, textProcessor), "I like ice cream and the cat");

            // Only words and phrases in the index get symbols, and "ice cream" takes the phrase's
            // symbol rather than the one for "ice".
            const string expected = "like=[mylib]like.wmf, ice cream=[mylib]icecream.wmf, cat=[mylib]cat.wmf";
            Assert.Equal(expected, Symbols(box.Document));

            var document = DocumentController.CreateDocument("I like ice cream and the cat");
            Assert.True(document.Symbolise(textProcessor));
            Assert.Equal(expected, Symbols(document));
        }

        [Fact]
        public void SearchFindsExactWordsPhrasesAndWordsThatBeginWithTheTerm()
        {
            var service = NewSearchService(null);

            // ExactMatch ignores case but leaves out "catalogue", which the default search adds
            // because it begins with "cat". The phrase search ranks "ice cream" before "ice".
            Assert.Equal(new[] { "cat" }, service.Search("Cat", PredictiveSearch.ExactMatch).Select(r => r.Caption));
            Assert.Equal(new[] { "cat", "catalogue" }, service.Search("cat").Select(r => r.Caption));
            Assert.Equal(new[] { "ice cream", "ice" }, service.Search("ice cream").Select(r => r.Caption));
            // SearchOne ignores the trailing "!" and returns null when nothing matches.
            Assert.Equal("[mylib]dog.wmf", service.SearchOne("dog!", false).PictureReference);
            Assert.Null(service.SearchOne("horse", false));
            Assert.Equal("dog", service.GetCaptionForSymbolReference(new SymbolReference("[mylib]dog.wmf")));
        }

        [Fact]
        public void DeletingLettersOfASymbolisedWordTakesItsSymbolAway()
        {
            var controller = EditingTests.NewBox(out var box, "cat", NewTextProcessor());
            Assert.Equal("cat=[mylib]cat.wmf", Symbols(box.Document));

            // Backspace turns "cat" into "ca", which loses its symbol, and typing the t again
            // brings the symbol back.
            controller.DeleteUnit(MoveInsertionPointUnit.Character, 1, Direction.Backwards);
            Assert.Equal("", Symbols(box.Document));

            EditingTests.Type(controller, "t");
            Assert.Equal("cat=[mylib]cat.wmf", Symbols(box.Document));
        }

        [Fact]
        public void TheBestSymbolOfAPhraseIsThatOfItsLeastLikelyWord()
        {
            var predictor = new WordFrequencyPredictor();
            // This text makes "like" frequent and "cat" rare, so cat's symbol is the best one for
            // "like cat". With no predictor, like's symbol is expected.
            predictor.Learn("I like it. I like that. I like the cat.");
            var textProcessor = NewTextProcessor();
            var document = DocumentController.CreateDocument("like cat");
            document.Symbolise(textProcessor);

            Assert.Equal("[mylib]cat.wmf", document.GetBestSymbol(predictor).PictureReference);
            Assert.Equal("[mylib]like.wmf", document.GetBestSymbol(null).PictureReference);
        }
    }
}
