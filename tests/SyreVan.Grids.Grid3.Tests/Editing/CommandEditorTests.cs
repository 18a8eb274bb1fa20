/*
 * Tests the grid editor's command editing against the program state set up by ProgramFixture.
 * Every change goes through the editor's EditingContext, which keeps an undo and redo history. A
 * CommandSidebarViewModel built on a cell's command list keeps its items in step with that list as
 * commands are added, edited and reordered. Its parameter editors write straight into the
 * command's parameters, and that change is undone through the same history.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Speech;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class CommandEditorTests
    {
        [Fact]
        public async Task ACommandWithParametersIsAddedEditedAndReordered()
        {
            // Read only so the shared program state is set up before the grid set is chosen.
            _ = ProgramFixture.Root;
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            using var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Editor);
            var editor = (GridEditorViewModelBase)window.ActiveView;

            static CommandCollection Commands(EditableCellViewModel c) => ((IEditableCellCommandsContentViewModel)c.Content.CommandsContent).CommandsForEdit;
            // Picks the first cell whose only command is SpeakNow.
            var cell = editor.Grid.Cells.Cast<EditableCellViewModel>().First(c => Commands(c).Count == 1 && Commands(c)[0].CommandDefinition == SpeakNowCommandDefinition.Instance);
            var commands = Commands(cell);
            // Keeps the original text, which the second undo must restore.
            var spoken = SpeakNowCommandDefinition.GetText(commands[0].Parameters);
            var context = new CommandEditingContext(editor, commands, CommandListOwners.CreateSingleNonEmptyCellCommandListOwner(cell), window);
            using var sidebar = new CommandSidebarViewModel(context, "Commands", _ => Task.FromResult(new GridEditActionGroup()));
            // The sidebar has one item per command.
            Assert.Single(sidebar.Items);

            var jump = new Command(JumpBackCommandDefinition.Instance);
            editor.EditingContext.DoAction(new AddCellCommandAction(commands, jump));
            Assert.Equal(2, sidebar.Items.Count);

            var speak = sidebar.Items[0];
            var text = speak.Parameters.Items.Select(i => i.Editor).OfType<CommandParameterEditorViewModel<string>>().First();
            // Setting the editor's value writes straight into the command's parameters, with no
            // separate DoAction call.
            text.Value = "Maybe";
            Assert.Equal("Maybe", SpeakNowCommandDefinition.GetText(commands[0].Parameters));

            // Moves the item at index 0 to index 1, so the jump comes first and the sidebar
            // follows.
            editor.EditingContext.DoAction(new ChangeItemIndexAction(commands, 0, 1));
            Assert.Same(jump, commands[0]);
            Assert.Same(jump, sidebar.Items[0].Model);

            // The first undo reverses the move; the second reverses the text edit, which is
            // therefore in the history too.
            editor.EditingContext.UndoLastAction();
            Assert.Same(jump, commands[1]);
            editor.EditingContext.UndoLastAction();
            Assert.Equal(spoken, SpeakNowCommandDefinition.GetText(commands[0].Parameters));
        }

        [Fact]
        public async Task ACommandAddedOrRemovedIsUndoneAndRedoneAsOftenAsTheUserLikes()
        {
            // Only the window is disposed here; the editor and the Hello cell belong to it.
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Command redo");
            using var open = window;
            var commands = ((IEditableCellCommandsContentViewModel)hello.Content.CommandsContent).CommandsForEdit;
            var history = editor.EditingContext;
            var letter = new Command(InsertLetterCommandDefinition.Instance, p => InsertCharacterCommandDefinition.SetCharacter(p, "b"));

            history.DoAction(new AddCellCommandAction(commands, letter));
            // The cell's caption follows the letter command, so "b" replaces "Hello" while the
            // command is there.
            Assert.Equal("b", hello.Content.CaptionAndImageContent.Caption);
            history.UndoLastAction();
            history.RedoNextAction();
            // After undo, redo and undo, the command is gone again and the caption is back to
            // "Hello".
            history.UndoLastAction();
            Assert.Empty(commands);
            Assert.Equal("Hello", hello.Content.CaptionAndImageContent.Caption);

            history.RedoNextAction();
            // Redo restores the letter first, so the removal acts on that same instance.
            history.DoAction(new RemoveCellCommandAction(commands, letter));
            history.UndoLastAction();
            // Undoing the removal puts back the very instance that was removed.
            Assert.Same(letter, Assert.Single(commands));
            history.RedoNextAction();
            Assert.Empty(commands);
        }
    }
}
