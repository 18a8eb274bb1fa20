/*
 * Tests the editor's undo history and saving: how DoAction, UndoLastAction, RedoNextAction and
 * Saved move HasUnsavedChanges, HasActionsToUndo and HasActionsToRedo, and that a saved edit
 * reaches storage. The first two tests make Sample.gridset current and switch a
 * GridWindowViewModel to its editor view. The third writes its own grid set with
 * ProgramFixture.WriteGridSet and opens it through ProgramWindows.OpenEditorAsync.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Grid3;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class GridEditorTests
    {
        [Fact]
        public async Task AnEditChangesACellUndoAndRedoRestoreItAndTheSavedGridSetReopensChanged()
        {
            // The value is thrown away; the read is there for what ProgramFixture.Root sets up
            // before the grid set is opened.
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            using var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Editor);
            var editor = Assert.IsAssignableFrom<GridEditorViewModelBase>(window.ActiveView);

            var yes = editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == 1 && c.Row == 0);
            var style = yes.Content.StyleContent;
            var before = style.BackgroundColor;
            editor.EditingContext.DoAction(new ChangeCellBackgroundColorAction(style, Colors.Red));
            Assert.Equal(Colors.Red, style.BackgroundColor);
            Assert.True(editor.EditingContext.HasUnsavedChanges);

            editor.EditingContext.UndoLastAction();
            Assert.Equal(before, style.BackgroundColor);
            editor.EditingContext.RedoNextAction();
            Assert.Equal(Colors.Red, style.BackgroundColor);

            // Saving clears HasUnsavedChanges. The editor view is then closed by switching to
            // ActiveViewType.None before the file is opened again from storage.
            await editor.FileTab.SaveCommand.ExecuteAsync(null);
            Assert.False(editor.EditingContext.HasUnsavedChanges);
            await window.SetActiveViewTypeAsync(ActiveViewType.None);

            using var reopened = GridApp.UserGridSets.OpenGridSet(new GridSetItem("Sample.gridset"));
            // The storage model addresses cells by X and Y and keeps the colour in
            // Style.BackColour, unlike the view model's Column, Row and BackgroundColor.
            var saved = reopened.Grids["Start"].Grid.Cells.Single(c => c.X == 1 && c.Y == 0);
            Assert.Equal(Colors.Red, saved.Content.Style.BackColour);
        }

        [Fact]
        public async Task UndoingPastTheSavePointAndEditingAgainLeavesTheGridSetUnsaved()
        {
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            using var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Editor);
            var editor = (GridEditorViewModelBase)window.ActiveView;
            var style = editor.Grid.Cells.Cast<EditableCellViewModel>().First().Content.StyleContent;
            var history = editor.EditingContext;

            history.DoAction(new ChangeCellBackgroundColorAction(style, Colors.Blue));
            // Saved marks the current history position. Undo moves away from it, so the set is
            // unsaved, and redo returns to it, so it is saved again.
            history.Saved();
            history.UndoLastAction();
            Assert.True(history.HasUnsavedChanges);
            history.RedoNextAction();
            Assert.False(history.HasUnsavedChanges);

            // Undoing past the save point and doing a new action drops the redo entry. The saved
            // position can then no longer be reached, so the set stays unsaved.
            history.UndoLastAction();
            history.DoAction(new ChangeCellBackgroundColorAction(style, Colors.Black));
            Assert.True(history.HasUnsavedChanges);
            Assert.False(history.HasActionsToRedo);
        }

        [Fact]
        public async Task AnEditThatChangesNothingIsNotKeptAndUndoTakesBackTheLatestEditFirst()
        {
            // The grid has two cells: "A" at (0,0) and "B" at (1,0).
            ProgramFixture.WriteGridSet("Undo order", ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "A", ""), (1, 0, "B", ""))));
            var (window, editor) = await ProgramWindows.OpenEditorAsync("Undo order.gridset");
            using var open = window;
            var history = editor.EditingContext;
            var cells = editor.Grid.Cells.Cast<EditableCellViewModel>().ToList();
            var a = cells.Single(c => c.Column == 0 && c.Row == 0).Content.StyleContent;
            var b = cells.Single(c => c.Column == 1 && c.Row == 0).Content.StyleContent;
            var (aBefore, bBefore) = (a.BackgroundColor, b.BackgroundColor);

            // Setting a cell to the colour it already has is not recorded: nothing can be undone
            // and nothing is unsaved.
            history.DoAction(new ChangeCellBackgroundColorAction(a, a.BackgroundColor));
            Assert.False(history.HasActionsToUndo);
            Assert.False(history.HasUnsavedChanges);

            history.DoAction(new ChangeCellBackgroundColorAction(a, Colors.Red));
            history.DoAction(new ChangeCellBackgroundColorAction(b, Colors.Blue));
            // Undo works last-in first-out. The first undo restores b while a keeps Red, and the
            // second restores a.
            history.UndoLastAction();
            Assert.Equal((Colors.Red, bBefore), (a.BackgroundColor, b.BackgroundColor));
            history.UndoLastAction();
            Assert.Equal(aBefore, a.BackgroundColor);
            // With every recorded edit undone, the history is back at the state in which the set
            // was opened, so nothing is unsaved.
            Assert.False(history.HasUnsavedChanges);
        }
    }
}
