/*
 * Checks the word processor workspace through one shared grid. OpenAsync lays out cells for
 * writing, editing, symbols, undo, speaking and the document list, and returns the window together
 * with the current workspace plug-in. Tests run cells by caption and read back the workspace
 * cell's text or its symbol runs. Documents outlive the window: they are kept when the grid is
 * closed and the last one is shown again on reopening. For this reason each test starts with the
 * new cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>The word processor's writing area and the workspace commands that write and edit in it.</summary>
    public class WordProcessorTests
    {
        /// <summary>
        /// The caller owns the returned window and disposes it. The assertion fails unless the
        /// grid's workspace opened as the word processor.
        /// </summary>
        private static async Task<(HeadlessGridWindow, WordProcessorPlugIn)> OpenAsync()
        {
            var cells = new[]
            {
                SpecialCell(0, 0, "Workspace", "TextEditor"),
                Cell(0, 1, "hello", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("hello world")))),
                Cell(1, 1, "x", Command("Action.Letter", ("letter", "x"))),
                Cell(2, 1, "stop", Command("Action.Punctuation", ("letter", "."))),
                Cell(3, 1, "space", Command("Action.Space")),
                Cell(0, 2, "delete word", Command("Action.DeleteWord")),
                Cell(1, 2, "delete letter", Command("Action.DeleteLetter")),
                Cell(2, 2, "previous word", Command("Action.PreviousWord")),
                Cell(0, 3, "clear", Command("Action.Clear")),
                Cell(1, 3, "speak", Command("Action.Speak")),
                Cell(2, 3, "new", Command("TextEditor.New")),
                Cell(3, 3, "end", Command("Action.DocumentEnd")),
                Cell(3, 2, "cat", Command("Action.InsertText", ("text", SymbolText("cat", "[GRID3X]cat.wmf")))),
                Cell(0, 4, "remove symbol", Command("Action.RemoveSymbol")),
                Cell(1, 4, "undo", Command("Action.UndoWorkspaceEdit")),
                SpecialCell(1, 0, "LiveCell", "TextEditor"),
                Cell(2, 0, "previous", Command("TextEditor.Previous")),
                Cell(3, 0, "next", Command("TextEditor.Next")),
                Cell(2, 4, "delete", Command("TextEditor.Delete")),
            };
            var window = await PlugInGrids.OpenAsync(("Writing", Grid(4, 5, cells)));
            return (window, Assert.IsType<WordProcessorPlugIn>(window.Viewer.CurrentWorkspacePlugIn));
        }

        /// <summary>
        /// The word and its library picture are serialized into the text form that the insert
        /// command's text parameter takes.
        /// </summary>
        private static string SymbolText(string text, string symbol) =>
            TextBaseSerializer.Serialize(DocumentController.CreateTextBase(text, new LibrarySymbol(symbol)), new SerializationContext()).ToString();

        /// <summary>
        /// Each symbol run is listed as text=picture reference, with nothing after = when the run
        /// has no library symbol.
        /// </summary>
        private static string[] Symbols(HeadlessGridWindow window) =>
            window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document
                .GetSymbolRuns().Select(r => r.Text + "=" + (r.Symbol as LibrarySymbol)?.PictureReference).ToArray();

        private static string Text(HeadlessGridWindow window) =>
            window.Viewer.Grid.Cells.Select(c => c.Content).OfType<SymbolWorkspaceCellViewModel>().Single().Core.SymbolTextBox.Document.Text;

        [Fact]
        public async Task CellsWriteEditAndSpeakInTheDocument()
        {
            var (window, _) = await OpenAsync();
            using var _w = window;
            var mark = LogMark;

            window.Execute("new");
            window.Execute("hello");
            window.Execute("space");
            window.Execute("x");
            window.Execute("stop");
            // The first letter is capitalized, and the full stop brings a space with it: "Hello
            // world x. ".
            Assert.Equal("Hello world x. ", Text(window));
            window.Execute("x");
            // A letter after a sentence end is capitalized: "X".
            Assert.Equal("Hello world x. X", Text(window));
            window.Execute("delete letter");
            window.Execute("delete word");
            // Delete letter removes "X", then delete word removes "x. ", which leaves "Hello world
            // ".
            Assert.Equal("Hello world ", Text(window));

            // Moving back by words only moves the caret (nothing is selected): a letter goes in at the start.
            window.Execute("previous word");
            window.Execute("previous word");
            window.Execute("x");
            // Two moves back leave the caret at the start, where x is capitalized as the first
            // letter.
            Assert.Equal("XHello world ", Text(window));
            window.Execute("end");
            window.Execute("x");
            Assert.Equal("XHello world x", Text(window));

            window.Execute("speak");
            Assert.True(WaitForLogSince(mark, "Speaking 'XHello world x'"), LogSince(mark));
            window.Execute("clear");
            Assert.Equal(string.Empty, Text(window));
        }

        [Fact]
        public async Task DocumentsAreKeptWhenTheGridIsLeftAndTheLastIsShownAgain()
        {
            var (window, _) = await OpenAsync();
            using (window)
            {
                window.Execute("new");
                window.Execute("hello");
                window.Execute("new");
                // The second document starts empty; the first keeps "Hello world".
                Assert.Equal(string.Empty, Text(window));
                window.Execute("x");
            }

            // Opened again: the last document is shown, the one before it is kept.
            (window, var plugIn) = await OpenAsync();
            using (window)
            {
                Assert.Equal("X", Text(window));
                // Documents is not public, so it is read by reflection; it lists the newest first.
                var documents = (IEnumerable<WordProcessorDocumentViewModel>)typeof(WordProcessorPlugIn).GetProperty("Documents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugIn);
                Assert.Equal(new[] { "X", "Hello world" }, documents.Take(2).Select(d => d.Model.First().PlainText));
            }
        }

        [Fact]
        public async Task AWordWrittenWithItsSymbolLosesTheSymbolAndEditsAreUndoneOneByOne()
        {
            var (window, _) = await OpenAsync();
            using var _w = window;

            window.Execute("new");
            window.Execute("cat");
            // The word is capitalized at the start of the document and keeps its picture.
            Assert.Equal(new[] { "Cat=[GRID3X]cat.wmf" }, Symbols(window));
            window.Execute("remove symbol");
            Assert.Equal(new[] { "Cat=" }, Symbols(window));
            window.Execute("undo");
            Assert.Equal(new[] { "Cat=[GRID3X]cat.wmf" }, Symbols(window));

            window.Execute("space");
            window.Execute("x");
            window.Execute("undo");
            // Undo works one edit at a time: the first undo removes the x and the second removes
            // the space.
            Assert.Equal("Cat ", Text(window));
            window.Execute("undo");
            Assert.Equal("Cat", Text(window));
            // Documents are kept between openings, so the test clears its own text.
            window.Execute("clear");
        }

        [Fact]
        public async Task NextAndPreviousMoveBetweenDocumentsAndDeletingTheOpenOneOpensTheNext()
        {
            var (window, _) = await OpenAsync();
            using var _w = window;
            window.Execute("new");
            window.Execute("x");
            window.Execute("new");
            window.Execute("hello");

            // Next moves to the older document and Previous back to the newest.
            window.Execute("next");
            Assert.Equal("X", Text(window));
            window.Execute("previous");
            Assert.Equal("Hello world", Text(window));
            // The open document is the first listed (the newest).
            window.Execute("delete");
            // Deleting the newest document opens the next one, the older "X".
            Assert.Equal("X", Text(window));
        }
    }
}
