/*
 * Tests the word list editor opened from a grid: typed words become the grid's word list on OK, a
 * word added during a search lands after the selected word, and closing with changes asks first.
 * It also checks that an edit made from the grid editor can be undone and redone. Each test writes
 * its own one-grid set under a distinct name, so the tests' files do not mix. The test then opens
 * the editor and waits for its window by the type of its current tab. Text goes in through the
 * editor's symbol text box controller, and Add keeps the word being typed and starts a new one.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class WordListTests
    {
        private static async Task<(GridWindowViewModel Window, GridViewerViewModelBase Viewer)> OpenAsync(string gridSet)
        {
            // A single grid, Start, with one cell at 0,0 labelled Hello, so the grid begins with
            // an empty word list.
            ProgramFixture.WriteGridSet(gridSet, ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "Hello", ""))));
            var window = await ProgramWindows.OpenAsync(gridSet + ".gridset", ActiveViewType.Viewer);
            return (window, (GridViewerViewModelBase)window.ActiveView);
        }

        private static async Task<(SingleTabBrowserWindowViewModel, WordListEditorTabViewModelBase)> EditWordListAsync(GridViewerViewModelBase viewer)
        {
            viewer.Menu.EditWordListCommand.Execute(null);
            // The command opens the editor asynchronously, so the window is found by waiting for
            // one whose current tab is the word list editor.
            var editor = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is WordListEditorTabViewModelBase);
            return (editor, (WordListEditorTabViewModelBase)editor.Tabs.CurrentPage);
        }

        private static void Type(WordListEditorTabViewModelBase words, string text) =>
            words.TextEditing.SymbolTextBoxViewModel.Controller.Insert(TextBase.FromString(text), true);

        /// <summary>
        /// Reads the grid model rather than the editor, so assertions see only what was saved back
        /// to the grid.
        /// </summary>
        private static string[] Words(GridViewerViewModelBase viewer) => viewer.Grid.Model.Grid.WordList.Items.Select(i => i.Text.Text).ToArray();

        [Fact]
        public async Task WordsWrittenInTheWordListEditorBecomeTheGridsWordListOnOk()
        {
            var (window, viewer) = await OpenAsync("Word list");
            // Disposing the grid window at the end of the test closes it.
            using var _ = window;
            var (editor, words) = await EditWordListAsync(viewer);

            Type(words, "cherry");
            await words.Add();
            Type(words, "apple");
            editor.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(editor);

            // Order is kept as typed, and apple is saved even though Add was never called after
            // it.
            Assert.Equal(new[] { "cherry", "apple" }, Words(viewer));
        }

        [Fact]
        public async Task AWordAddedWhileSearchingShowsRightAfterTheSelectedWord()
        {
            var (window, viewer) = await OpenAsync("Word list searched");
            using var _ = window;
            var (editor, words) = await EditWordListAsync(viewer);
            foreach (var word in new[] { "apple", "banana" })
            {
                Type(words, word);
                await words.Add();
            }
            // Cherry stays in the current item; the search below matches neither it nor apple.
            Type(words, "cherry");

            // The search shows banana alone; the word added after it shows after it.
            words.SearchBar.DisplaySearchText = "an";
            // Selecting banana in the filtered view sets where the next added word goes.
            words.TextItemsView.MoveCurrentTo(words.TextItems.Single(i => i.FullText.Text == "banana"));
            await words.Add();
            Type(words, "mango");

            // Mango matches the search too, so the filtered view shows it straight after banana.
            Assert.Equal(new[] { "banana", "mango" }, words.FilteredWordListItemsView.Select(i => i.FullText.Text));
            editor.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(editor);
        }

        [Fact]
        public async Task ClosingWithChangesAsksFirstAndDiscardsThemOnlyWhenTheUserSaysSo()
        {
            var (window, viewer) = await OpenAsync("Word list discarded");
            using var _ = window;
            var (editor, words) = await EditWordListAsync(viewer);
            Type(words, "cherry");

            // The task finishes only after the prompt is answered, with whether the window closed.
            var closing = WindowManager.CloseAsync(editor);
            // Answering No keeps the changes and the window: the close returns false and the
            // editor stays open.
            await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.No);
            Assert.False(await closing);
            Assert.Contains(ProgramWindows.Manager.OpenWindows, w => w.ViewModel == editor);

            closing = WindowManager.CloseAsync(editor);
            // Answering Yes discards the changes: the close returns true and the grid's list stays
            // empty because cherry was never saved.
            await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.Yes);
            Assert.True(await closing);
            await ProgramWindows.WaitForClosedAsync(editor);
            Assert.Empty(Words(viewer));
        }

        [Fact]
        public async Task AWordListEditedFromTheGridEditorIsUndoneAndRedone()
        {
            ProgramFixture.WriteGridSet("Word list redo", ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "Hello", ""))));
            var (window, gridEditor) = await ProgramWindows.OpenEditorAsync("Word list redo.gridset");
            using var _ = window;
            var wordList = gridEditor.Grid.Model.Grid.WordList;
            // Passing the grid editor's editing context records the word list change as an action
            // it can undo; the task completes after the window closes.
            var showing = WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(wordList, window, gridEditor.EditingContext);
            var editor = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is WordListEditorTabViewModelBase);
            Type((WordListEditorTabViewModelBase)editor.Tabs.CurrentPage, "cherry");
            editor.OkCommand.Execute(null);
            await showing;

            // Undo removes the typed word, and redo puts it back, which shows the edit was
            // recorded as one action.
            gridEditor.EditingContext.UndoLastAction();
            Assert.Empty(wordList.Items);
            gridEditor.EditingContext.RedoNextAction();
            Assert.Equal(new[] { "cherry" }, wordList.Items.Select(i => i.Text.Text));
        }
    }
}
