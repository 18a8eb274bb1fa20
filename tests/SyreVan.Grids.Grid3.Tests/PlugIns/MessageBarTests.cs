/*
 * Opens a new chat grid set, named uniquely for each test, whose picture search uses a symbol
 * library called ourlib. The tests check what the message bar does with typed letters, inserted
 * text, moving back a word and speech. InstallSymbols must run before the program starts so that
 * the library and its en-GB index are found. OpenAsync then writes the grid set, creates a
 * headless window and makes the set current. Box reaches the symbol text box of the one workspace
 * cell, whose document and view models the tests inspect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>The chat message bar: letters and text written into it, its symbols, and the words lit while it is spoken.</summary>
    public class MessageBarTests
    {
        /// <summary>A symbol library of the tests' own, "ourlib", and its search index for en-GB, installed before the program starts.</summary>
        internal static void InstallSymbols(string dataFolder)
        {
            // Each index line is a word, a tab and its picture file, so kite maps to kite.wmf.
            const string words = "kite\tkite.wmf\nmoon\tmoon.wmf\n";
            Directory.CreateDirectory(Path.Combine(dataFolder, "Symbols"));
            // The zip entries are empty; the tests check only picture references, not picture
            // data.
            using (var zip = ZipFile.Open(Path.Combine(dataFolder, "Symbols", "ourlib.symbols"), ZipArchiveMode.Create))
            {
                foreach (var word in new[] { "kite", "moon" })
                    zip.CreateEntry(word + ".wmf");
            }
            var index = Directory.CreateDirectory(Path.Combine(dataFolder, "Locales", "en-GB", "symbolsearch")).FullName;
            File.WriteAllText(Path.Combine(index, "ourlib.pix"), words);
        }

        private static async Task<HeadlessGridWindow> OpenAsync()
        {
            _ = ProgramFixture.Root;
            // A new GUID for each call keeps each test's grid set apart from the files other tests
            // write.
            var name = "MessageBar" + Guid.NewGuid().ToString("N");
            ProgramFixture.WriteGridSet(name, "<GridSetSettings><StartGrid>Message</StartGrid><PictureSearch><PictureSearchKeys><PictureSearchKey>ourlib</PictureSearchKey></PictureSearchKeys></PictureSearch></GridSetSettings>",
                ("Message", Grid(4, 3,
                    SpecialCell(0, 0, "Workspace", "Chat"),
                    Cell(0, 1, "k", Command("Action.Letter", ("letter", "k"))), Cell(1, 1, "i", Command("Action.Letter", ("letter", "i"))),
                    Cell(2, 1, "t", Command("Action.Letter", ("letter", "t"))), Cell(3, 1, "e", Command("Action.Letter", ("letter", "e"))),
                    Cell(0, 2, "one three", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("one three")))),
                    Cell(1, 2, "two", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("two ")))),
                    Cell(2, 2, "previous word", Command("Action.PreviousWord")), Cell(3, 2, "speak", Command("Action.Speak")),
                    Cell(1, 0, "one two three", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("one two three")))))));
            // The window is created before the grid set is made current, and the assertion checks
            // that switching sets gave it a viewer.
            var window = new HeadlessGridWindow(ServiceContainer.GlobalInstance.GetService<ILogger>());
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem(name + ".gridset"));
            Assert.NotNull(window.Viewer);
            return window;
        }

        /// <summary>
        /// Single throws unless the grid holds exactly one workspace cell.
        /// </summary>
        private static SymbolTextBoxViewModel Box(HeadlessGridWindow window) =>
            window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox;

        [Fact]
        public async Task LettersTypedIntoTheMessageBarGetTheirSymbols()
        {
            using var window = await OpenAsync();

            foreach (var letter in new[] { "k", "i", "t", "e" })
                window.Execute(letter);

            // The four letters form one run, capitalised at the start of the message, and its
            // symbol is found through ourlib's index.
            Assert.Equal(new[] { "Kite=[ourlib]kite.wmf" }, Box(window).Document.GetSymbolRuns().Select(r => r.Text + "=" + (r.Symbol as LibrarySymbol)?.PictureReference));
        }

        [Fact]
        public async Task TheWordSpokenIsTheWordHighlighted()
        {
            using var window = await OpenAsync();
            window.Execute("one two three");

            // The words' view models once the message bar shows the text capitalised (it may catch up after the touch).
            TextRunViewModel[] Runs() => Box(window).DocumentViewModel.Children.SelectMany(p => p.Children).SelectMany(s => s.Children).OfType<TextRunViewModel>().ToArray();
            // The view models may catch up only after the touch, so the test waits up to 5 seconds
            // for the capitalised first word.
            SpinWait.SpinUntil(() => Runs().Any(r => r.Text == "One"), TimeSpan.FromSeconds(5));
            var lit = new List<string>();
            // Handlers are attached before speaking so that each word is recorded in the order it
            // lights; the lock guards the list, as the events may come from another thread.
            foreach (var run in Runs())
                run.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(run.IsHighlighted) && run.IsHighlighted) lock (lit) lit.Add(run.Text); };
            // LogMark records the current log position, so only the speech logged after it is
            // matched.
            var mark = LogMark;
            window.Execute("speak");

            Assert.True(WaitForLogSince(mark, "Speaking 'One two three'"), LogSince(mark));
            // Waits up to 20 seconds for three highlights, and the assertion then requires exactly
            // those words in that order.
            SpinWait.SpinUntil(() => { lock (lit) return lit.Count >= 3; }, TimeSpan.FromSeconds(20));
            lock (lit)
                Assert.Equal(new[] { "One", "two", "three" }, lit);
        }

        [Fact]
        public async Task TextWrittenAfterMovingBackAWordLandsAtTheCaret()
        {
            using var window = await OpenAsync();
            // "one three" is written, the caret moves back before three, and "two " with its space
            // goes in there, giving "One two three".
            window.Execute("one three");
            window.Execute("previous word");
            window.Execute("two");

            Assert.Equal("One two three", Box(window).Document.Text);
        }
    }
}
