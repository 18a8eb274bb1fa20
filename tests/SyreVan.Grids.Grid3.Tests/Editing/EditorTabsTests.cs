/*
 * Tests the grid editor's ribbon tabs, its editing context and PropertyWatchTrigger by working on
 * a grid set opened through PictureTests.EditHelloAsync. That helper returns a window, its editor
 * and a cell captioned "Hello", and each test disposes the window with using. Commands run through
 * the tabs' command objects, and the cells they change are read back with CellAt. Effects that are
 * applied later are polled for with ProgramWindows.WaitUntilAsync.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    /// <summary>The editor's ribbon tabs as the user works them: Home, Style, Layout, and the grid thumbnails of the File tab.</summary>
    public class EditorTabsTests
    {
        /// <summary>
        /// Single throws when no cell, or more than one, sits at the column and row, and Cast
        /// throws if any cell is not an EditableCellViewModel.
        /// </summary>
        private static EditableCellViewModel CellAt(GridEditorViewModelBase editor, int column, int row) =>
            editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == column && c.Row == row);

        [Fact]
        public async Task ACellCopiedIsPastedOntoAnotherCell()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Cells copied");
            using var _ = window;

            // Copy runs while hello is still the selected cell. At the end the source at (0,0) is
            // checked to still hold "Hello", which shows the paste copied the cell rather than
            // moving it.
            editor.HomeTab.CopyCommand.Execute(null);
            Assert.True(editor.HomeTab.PasteCommand.CanExecute(null));
            // The test expects the paste to land on the cell given Focus, so hello is deselected
            // and (2,1) becomes the only selected cell.
            hello.IsSelected = CellSelectionType.None;
            CellAt(editor, 2, 1).IsSelected = CellSelectionType.Focus;
            editor.HomeTab.PasteCommand.Execute(null);

            // The paste is applied later, so the caption is polled for. The ?. guards against the
            // caption-and-image content being null until the pasted cell arrives.
            await ProgramWindows.WaitUntilAsync(() => CellAt(editor, 2, 1).Content.CaptionAndImageContent?.Caption == "Hello", "the cell was not pasted");
            Assert.Equal("Hello", CellAt(editor, 0, 0).Content.CaptionAndImageContent.Caption);
        }

        [Fact]
        public async Task AColourChosenFromTheStyleTabsBackgroundMenuGoesOnTheCell()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Style background");
            using var _ = window;

            var menu = editor.StyleTab.BackgroundColors;
            // The "None" entry must carry an image. Colour entries are the ones with no Header.
            Assert.NotNull(menu.Single(i => i.Header == "None").HeaderImage);
            // A colour different from the current background is chosen, so that the assertion can
            // only pass if the command changed the cell.
            var colour = menu.First(i => i.Value != hello.Content.StyleContent.BackgroundColor && i.Header == null);
            colour.Command.Execute(null);

            Assert.Equal(colour.Value, hello.Content.StyleContent.BackgroundColor);
        }

        [Fact]
        public async Task ARowBelowTheLastAndAColumnLeftOfTheFirstAreInsertedAndEditingGoesOn()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Layout edges");
            using var _ = window;
            hello.IsSelected = CellSelectionType.None;

            editor.LayoutTab.InsertRowBelowCommand.Execute(null);
            editor.LayoutTab.InsertColumnLeftCommand.Execute(null);

            // Each command adds one line, so (4,3) means the grid started as 3 columns by 2 rows.
            // Hello moves from column 0 to column 1 because the new column went in on its left.
            Assert.Equal((4, 3), (editor.Grid.Cells.ColumnCount, editor.Grid.Cells.RowCount));
            Assert.Equal("Hello", CellAt(editor, 1, 0).Content.CaptionAndImageContent.Caption);
            // Cell (0,2) lies in both the new column and the new row. Editing it shows the
            // inserted cells take edits like any other.
            var style = CellAt(editor, 0, 2).Content.StyleContent;
            editor.EditingContext.DoAction(new ChangeCellBackgroundColorAction(style, Colors.Red));
            Assert.Equal(Colors.Red, style.BackgroundColor);
        }

        [Fact]
        public async Task AnEditThatFailsLeavesTheEditorEditing()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Failed edit");
            using var _ = window;

            // DoAction lets the exception from FailingAction reach the caller. The edit that
            // follows must still apply, so a failed action may not leave the editing context
            // stuck.
            Assert.Throws<InvalidOperationException>(() => editor.EditingContext.DoAction(new FailingAction()));
            editor.EditingContext.DoAction(new ChangeCellBackgroundColorAction(hello.Content.StyleContent, Colors.Blue));
            Assert.Equal(Colors.Blue, hello.Content.StyleContent.BackgroundColor);
        }

        [Fact]
        public async Task AGridsThumbnailIsKeptInTheDataFolder()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Thumbnail kept");
            using var __ = window;

            editor.FileTab.IsOpen = true;
            // Thumbnails go under the data folder by user folder, grid set file name and grid
            // name, here "Start".
            var folder = Path.Combine(ProgramFixture.Root.DataFolder, "Thumbnails", GridApp.User.FolderName, "Thumbnail kept.gridset", "Start");
            // Thumbnails are written some time after the File tab opens, so the folder is polled
            // until it holds at least one .jpg.
            await ProgramWindows.WaitUntilAsync(() => Directory.Exists(folder) && Directory.GetFiles(folder, "*.jpg").Length > 0, "no thumbnail in " + folder);
        }

        [Fact]
        public async Task AWatchOnTheEditorsUndoLetsGoOfTheEditorWhenItsSourceIsCleared()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Undo watch cleared");
            using var _ = window;
            var changes = 0;
            // The chain follows EditingContext.HasActionsToUndo from the editor given as source,
            // and each reported change bumps changes.
            var watch = new PropertyWatchTrigger(PropertyWatchChain.FromLambda<GridEditorViewModelBase>(e => e.EditingContext.HasActionsToUndo), () => changes++, editor);

            watch.Source = null;
            editor.EditingContext.DoAction(new ChangeCellBackgroundColorAction(hello.Content.StyleContent, Colors.Red));

            // Exactly 2 callbacks are expected in all. A further callback from the edit would mean
            // the watch still followed the editor after its Source was cleared.
            Assert.Equal(2, changes);
        }

        [Fact]
        public async Task AWatchOnACellListedTwiceFollowsTheCopyLeftWhenOneIsRemoved()
        {
            var (window, _, hello) = await PictureTests.EditHelloAsync("Cell watched twice");
            using var __ = window;
            // The same cell is listed twice, so the collection watch sees hello's IsSelected
            // through two entries.
            var cells = new ObservableCollection<EditableCellViewModel> { hello, hello };
            var changes = 0;
            _ = new PropertyWatchTrigger(PropertyWatchChain.FromLambda<ObservableCollection<EditableCellViewModel>>(c => c.CollectionWatch(cell => cell.IsSelected)), () => changes++, cells);

            // Removing one entry still leaves hello in the list. changes is reset afterwards so
            // that only the selection change below is counted.
            cells.RemoveAt(1);
            changes = 0;
            hello.IsSelected = CellSelectionType.None;

            // One callback means the watch still follows the remaining copy, and follows it once.
            // Zero would mean the removal dropped both copies, and two would mean the removed
            // entry was still watched.
            Assert.Equal(1, changes);
        }

        /// <summary>
        /// OnExecute always throws and OnUndo does nothing, so DoAction fails before anything
        /// changes.
        /// </summary>
        private sealed class FailingAction : GridEditAction
        {
            protected override void OnExecute() => throw new InvalidOperationException("The edit failed.");

            protected override void OnUndo()
            {
            }
        }
    }
}
