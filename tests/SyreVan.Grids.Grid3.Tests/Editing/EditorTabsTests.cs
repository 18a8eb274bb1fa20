using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    /// <summary>The editor's ribbon tabs as the user works them.</summary>
    public class EditorTabsTests
    {
        private static EditableCellViewModel CellAt(GridEditorViewModelBase editor, int column, int row) =>
            editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == column && c.Row == row);

        [Fact]
        public async Task ACellCopiedIsPastedOntoAnotherCell()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Cells copied");
            using var _ = window;

            editor.HomeTab.CopyCommand.Execute(null);
            Assert.True(editor.HomeTab.PasteCommand.CanExecute(null));
            hello.IsSelected = CellSelectionType.None;
            CellAt(editor, 2, 1).IsSelected = CellSelectionType.Focus;
            editor.HomeTab.PasteCommand.Execute(null);

            await ProgramWindows.WaitUntilAsync(() => CellAt(editor, 2, 1).Content.CaptionAndImageContent?.Caption == "Hello", "the cell was not pasted");
            Assert.Equal("Hello", CellAt(editor, 0, 0).Content.CaptionAndImageContent.Caption);
        }

        [Fact]
        public async Task AColourChosenFromTheStyleTabsBackgroundMenuGoesOnTheCell()
        {
            var (window, editor, hello) = await PictureTests.EditHelloAsync("Style background");
            using var _ = window;

            var menu = editor.StyleTab.BackgroundColors;
            Assert.NotNull(menu.Single(i => i.Header == "None").HeaderImage);
            var colour = menu.First(i => i.Value != hello.Content.StyleContent.BackgroundColor && i.Header == null);
            colour.Command.Execute(null);

            Assert.Equal(colour.Value, hello.Content.StyleContent.BackgroundColor);
        }
    }
}
