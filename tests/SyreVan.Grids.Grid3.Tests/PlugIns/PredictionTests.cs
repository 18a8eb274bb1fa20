/*
 * Builds one writing grid of five columns and six rows around a Chat workspace, with three
 * prediction cells in row 1 and cells for letters, text and prediction commands. Each test types
 * by touching captions, then reads what the prediction cells show and what the workspace holds. A
 * prediction is chosen by its "column,row" position, since those cells' captions change as writing
 * goes on. Settings a test changes are put back in finally blocks, and each test clears the
 * workspace after its checks.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Text.ObjectModel;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Prediction cells beside a writing area: what they offer for the word being written, and writing it.</summary>
    public class PredictionTests
    {
        /// <summary>
        /// gridSettings is inserted right after the opening &lt;Grid&gt; tag, so it can hold
        /// grid-level elements such as a prediction source and word list; more adds further cells.
        /// </summary>
        private static async Task<HeadlessGridWindow> OpenAsync(string gridSettings = "", params string[] more)
        {
            var cells = new[]
            {
                SpecialCell(0, 0, "Workspace", "Chat"),
                SpecialCell(0, 1, "AutoContent", "Prediction"),
                SpecialCell(1, 1, "AutoContent", "Prediction"),
                SpecialCell(2, 1, "AutoContent", "Prediction"),
                Cell(0, 2, "h", Command("Action.Letter", ("letter", "h"))),
                Cell(1, 2, "o", Command("Action.Letter", ("letter", "o"))),
                Cell(2, 2, "u", Command("Action.Letter", ("letter", "u"))),
                Cell(3, 2, "s", Command("Action.Letter", ("letter", "s"))),
                Cell(0, 3, "e", Command("Action.Letter", ("letter", "e"))),
                Cell(1, 3, "a", Command("Action.Letter", ("letter", "a"))),
                Cell(2, 3, "p", Command("Action.Letter", ("letter", "p"))),
                Cell(3, 3, "space", Command("Action.Space")),
                Cell(0, 4, "clear", Command("Action.Clear")),
                Cell(1, 4, "learn", Command("Action.AddToDictionary")),
                Cell(2, 4, "my", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("my")))),
                Cell(3, 4, "spelled like", Command("Prediction.PredictSpelledLike")),
                Cell(3, 5, "sounds like", Command("Prediction.PredictSoundsLike")),
                Cell(3, 0, "r", Command("Action.Letter", ("letter", "r"))),
                Cell(2, 0, "eat", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("eat")))),
                Cell(1, 0, "conjugations", Command("Prediction.PredictConjugations")),
                Cell(3, 1, "symbols", Command("Prediction.PredictSymbols")),
            };
            // Extra cells are appended after the standard ones, so they must use free positions,
            // such as column 4 or the first three cells of row 5.
            var xml = Grid(5, 6, cells.Concat(more).ToArray());
            return await PlugInGrids.OpenAsync(("Writing", xml.Replace("<Grid>", "<Grid>" + gridSettings)));
        }

        /// <summary>
        /// Each key is either a caption or a "column,row" position, as window.Execute accepts them,
        /// and the keys are touched in order.
        /// </summary>
        private static void Press(HeadlessGridWindow window, params string[] keys)
        {
            foreach (var key in keys)
                window.Execute(key);
        }

        /// <summary>
        /// The grid holds exactly one symbol workspace cell, so Single finds it; its document text
        /// is everything written so far.
        /// </summary>
        private static string Text(HeadlessGridWindow window) =>
            window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document.Text;

        /// <summary>
        /// Captions of every cell of the subtype, in the grid's cell order, with empty ones
        /// dropped; the tests take a word's index here as its prediction cell's column in row 1, so
        /// index 1 is touched as "1,1".
        /// </summary>
        private static string[] Shown(HeadlessGridWindow window, string subType) =>
            window.Viewer.Grid.Cells.Where(c => c.Content.CellSubType == subType)
                .Select(c => c.Content.CaptionAndImageContent?.Caption).Where(c => !string.IsNullOrEmpty(c)).ToArray();

        [Fact]
        public async Task AWordAddedToTheDictionaryIsOfferedForItsFirstLettersAndWrittenWhenChosen()
        {
            using var window = await OpenAsync();

            // "house" is typed, added to the dictionary and cleared, so afterwards it can only be
            // offered from the dictionary.
            Press(window, "h", "o", "u", "s", "e", "learn", "clear");
            Press(window, "my", "space", "h", "o");
            Assert.Contains("house", Shown(window, "Prediction"));

            window.Execute($"{Shown(window, "Prediction").ToList().IndexOf("house")},1");
            // The first word is capitalised and a chosen prediction is followed by a space: "my",
            // space, then the chosen "house" give "My house ".
            Assert.Equal("My house ", Text(window));
            Press(window, "clear");
        }

        [Fact]
        public async Task AGridsWordListIsOfferedWordByWordAsItsLettersAreWritten()
        {
            string Item(string text) => $"<WordListItem><Text>{PlugInGridSet.TextParameter(text)}</Text></WordListItem>";
            using var window = await OpenAsync(
                "<PredictionSource>WordList</PredictionSource><WordList><Items>" + Item("apple") + Item("apricot") + Item("banana") + "</Items></WordList>",
                SpecialCell(0, 5, "AutoContent", "WordList"), SpecialCell(1, 5, "AutoContent", "WordList"), SpecialCell(2, 5, "AutoContent", "WordList"),
                Cell(4, 0, "fruit", Command("Prediction.ChangeWordList", ("wordlist", new WordListParameterDefinition("wordlist").SerializeValue(
                    new WordList(new[] { "cherry", "plum" }.Select(w => new WordListItem(TextBase.FromString(w)))), new SerializationContext()).ToString()))),
                Cell(4, 1, "grid's words", Command("Prediction.RevertToGridWordList")));

            // Before any letter is typed, the word list cells show the grid's whole list in its
            // own order.
            Assert.Equal(new[] { "apple", "apricot", "banana" }, Shown(window, "WordList"));

            // Another word list shown in the word list cells, and the grid's own list again.
            window.Execute("fruit");
            // Only two of the three word list cells get captions here, and Shown drops the empty
            // one.
            Assert.Equal(new[] { "cherry", "plum" }, Shown(window, "WordList"));
            window.Execute("grid's words");
            Assert.Equal(new[] { "apple", "apricot", "banana" }, Shown(window, "WordList"));

            Press(window, "my", "space", "a", "p");
            // After "a" and "p", banana no longer matches, so two words remain; "1,1" is the
            // second prediction cell, which holds apricot.
            Assert.Equal(new[] { "apple", "apricot" }, Shown(window, "Prediction"));
            window.Execute("1,1");
            Assert.Equal("My apricot ", Text(window));
            Press(window, "clear");
        }

        [Fact]
        public async Task TheLastSuggestedThenWordListSourceOffersTheGridsWordList()
        {
            string Item(string text) => $"<WordListItem><Text>{PlugInGridSet.TextParameter(text)}</Text></WordListItem>";
            using var window = await OpenAsync(
                "<PredictionSource>LastSuggestedAndWordList</PredictionSource><WordList><Items>" + Item("apple") + Item("apricot") + Item("banana") + "</Items></WordList>");

            // With this source the same prefix gives the same two words from the grid's list as
            // the WordList source.
            Press(window, "my", "space", "a", "p");
            Assert.Equal(new[] { "apple", "apricot" }, Shown(window, "Prediction"));
            Press(window, "clear");
        }

        [Fact]
        public async Task AWordWrittenThreeTimesIsLearntThreeTimes()
        {
            _ = Editing.ProgramFixture.Root;
            // LearnWords is turned on for this test, and the user's own value is restored in
            // finally even if an assertion fails.
            var learnWords = GridApp.User.Settings.DictionarySettings.LearnWords;
            GridApp.User.Settings.DictionarySettings.LearnWords = true;
            try
            {
                using var window = await OpenAsync();
                int Learnt()
                {
                    // The predictor is saved first so that words.txt on disk is current. Lines are
                    // tab-separated, and the line with "w" and "my" as its first two fields holds
                    // the count in its third field; the result is 0 if there is no such line.
                    window.Viewer.GridSet.TextProcessor.Predictor.Save();
                    using var folder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.Prediction, GridApp.User, window.Viewer.GridSet.Settings.Language);
                    var words = Path.Combine(folder.FullName, "words.txt");
                    return File.ReadLines(words).Select(l => l.Split('\t')).Where(w => w[0] == "w" && w[1] == "my").Select(w => int.Parse(w[2])).SingleOrDefault();
                }
                var before = Learnt();

                // Each "my" followed by a space counts once, so three give before + 3; for
                // example, a count of 5 becomes 8.
                Press(window, "my", "space", "my", "space", "my", "space");
                Assert.Equal(before + 3, Learnt());
                Press(window, "clear");
            }
            finally
            {
                GridApp.User.Settings.DictionarySettings.LearnWords = learnWords;
            }
        }

        [Fact]
        public async Task AWordMisspeltIsOfferedAsItIsSpeltOrSoundsFromTheLanguagesDictionary()
        {
            using var window = await OpenAsync();

            // "hors" matches no word, so both the spelled-like and the sounds-like command must
            // offer "horse" from the language's dictionary.
            Press(window, "my", "space", "h", "o", "r", "s", "spelled like");
            Assert.Contains("horse", Shown(window, "Prediction"));
            Press(window, "sounds like");
            Assert.Contains("horse", Shown(window, "Prediction"));
            window.Execute($"{Shown(window, "Prediction").ToList().IndexOf("horse")},1");
            Assert.Equal("My horse ", Text(window));
            Press(window, "clear");
        }

        [Fact]
        public async Task AVerbWrittenIsOfferedInItsFormsFromTheLanguagesVerbs()
        {
            using var window = await OpenAsync();

            Press(window, "my", "space", "eat", "conjugations");
            // The forms are shown in this order with the verb itself first, so "1,1" writes the
            // second form, "ate".
            Assert.Equal(new[] { "eat", "ate", "eats" }, Shown(window, "Prediction"));
            window.Execute("1,1");
            Assert.Equal("My ate ", Text(window));
            Press(window, "clear");
        }

        [Fact]
        public async Task TheUsersPicturesForAWordAreOfferedAsItsSymbolsAndOneChosenIsWrittenWithIt()
        {
            _ = Editing.ProgramFixture.Root;
            // A picture for "housework" is added to the en-GB language's MyPictures list and
            // removed in finally, so the user's settings are left as they were.
            var pictures = GridApp.User.Settings.Languages.First(l => l.Language == "en-GB").MyPictures;
            var picture = new Storage.Grid3.UserLanguageSettings.TextReplacement { Text = "housework", Replacement = "[GRID3X]broom.wmf" };
            pictures.Add(picture);
            try
            {
                using var window = await OpenAsync();
                Press(window, "my", "space", "h", "o", "u", "s", "symbols");
                // After the symbols command, the only prediction is the typed fragment "hous";
                // choosing "0,1" writes it with the picture as its symbol, which the document's
                // symbol runs show.
                Assert.Equal(new[] { "hous" }, Shown(window, "Prediction"));

                window.Execute("0,1");
                var document = window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document;
                Assert.Contains(document.GetSymbolRuns(), r => r.Text.Trim() == "hous" && (r.Symbol as SyreVan.Symbols.LibrarySymbol)?.PictureReference == "[GRID3X]broom.wmf");
                Press(window, "clear");
            }
            finally
            {
                pictures.Remove(picture);
            }
        }
    }
}
