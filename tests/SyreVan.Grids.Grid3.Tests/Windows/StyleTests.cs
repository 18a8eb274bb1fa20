/*
 * Drives the grid editor's style tab from start to finish. Each test opens an editor on the hello
 * picture through PictureTests.EditHelloAsync, runs a style command, works the browser window that
 * command opens, and then waits on the editor's view model for the result. NameWindowAsync and
 * NewStyleAsync share the naming round trip: run a command, find the window showing the rename
 * page, set the name and submit. The helper then waits for that window to close and for the
 * selected style to change. Each test disposes its editor window through a using declaration.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Style.ViewModels;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class StyleTests
    {
        /// <summary>
        /// The new and rename commands both open the rename page, so one helper serves both. The
        /// cast cannot fail because the wait's predicate has already checked the page type.
        /// </summary>
        private static async Task<RenameStyleTabViewModel> NameWindowAsync() =>
            (RenameStyleTabViewModel)(await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is RenameStyleTabViewModel)).Tabs.CurrentPage;

        /// <summary>A new style of the name for the selected cell, made through the style tab's name window.</summary>
        private static async Task NewStyleAsync(GridEditorViewModelBase editor, string name)
        {
            editor.StyleTab.NewStyleCommand.Execute(null);
            var naming = await NameWindowAsync();
            naming.NewName = name;
            naming.SubmitCommand.Execute(null);
            // The close is awaited before the selection is checked, so the check runs only after
            // the submit has been handled. The second wait polls until the selected style's
            // display name matches, and its string describes the failure.
            await ProgramWindows.WaitForClosedAsync(naming.Window);
            await ProgramWindows.WaitUntilAsync(() => editor.StyleTab.SelectedGridSetStyle?.DisplayName == name, "the cell has not the new style");
        }

        [Fact]
        public async Task ANewStyleNamedInItsWindowGoesOnTheCellAndRenamingItKeepsItThere()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Style new");
            using var __ = window;

            await NewStyleAsync(editor, "Greeting");
            editor.StyleTab.RenameStyleCommand.Execute(null);
            // Renaming opens the same page filled in with the current name, so the next assert
            // checks that prefill before the name is overwritten.
            var naming = await NameWindowAsync();
            Assert.Equal("Greeting", naming.NewName);
            naming.NewName = "Welcome";
            naming.SubmitCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(naming.Window);

            await ProgramWindows.WaitUntilAsync(() => editor.StyleTab.SelectedGridSetStyle?.DisplayName == "Welcome", "the style was not renamed");
            // The old display name must be gone from the style list, which shows the style itself
            // was renamed rather than a second one added.
            Assert.DoesNotContain(editor.StyleTab.GridSetStyles, s => s.DisplayName == "Greeting");
        }

        [Fact]
        public async Task ADeletedStylesCellsTakeTheStyleChosenInItsPlace()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Style deleted");
            using var __ = window;
            await NewStyleAsync(editor, "Greeting");
            // The reference is kept so the deleted style can be looked for among the replacement
            // choices and in the style list afterwards.
            var greeting = editor.StyleTab.SelectedGridSetStyle;

            editor.StyleTab.DeleteStyleCommand.Execute(null);
            var replacing = (ReplaceStyleTabViewModel)(await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is ReplaceStyleTabViewModel)).Tabs.CurrentPage;
            Assert.True(replacing.ShowReplacements);
            // The replacement results fill in asynchronously, so the list is read only once it has
            // at least one entry.
            await ProgramWindows.WaitUntilAsync(() => replacing.ResultPanel.Results.Count > 0, "no style to put in its place");
            var choices = replacing.ResultPanel.Results.Cast<SearchResultViewModel<GridSetStyleViewModel>>().ToList();
            // The style being deleted must not be offered as its own replacement.
            Assert.DoesNotContain(choices, c => c.Model == greeting);
            // The built-in style is chosen by its key rather than its display name.
            replacing.SelectedItem = choices.First(c => c.Model.Key == "Default");
            replacing.Window.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(replacing.Window);

            await ProgramWindows.WaitUntilAsync(() => editor.StyleTab.SelectedGridSetStyle?.Key == "Default", "the cell did not take the style chosen");
            Assert.DoesNotContain(greeting, editor.StyleTab.GridSetStyles);
        }

        [Fact]
        public async Task AStyleCannotTakeANameInUseOrABuiltInStylesName()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Style names");
            using var __ = window;
            await NewStyleAsync(editor, "Greeting");

            editor.StyleTab.NewStyleCommand.Execute(null);
            var naming = await NameWindowAsync();
            // Two names are tried in turn: the style just created and the built-in default's
            // display name. Each one must disable submit and put a validation status on the form.
            foreach (var taken in new[] { "Greeting", editor.StyleTab.GridSetStyles.First(s => s.Key == "Default").DisplayName })
            {
                naming.NewName = taken;
                Assert.False(naming.SubmitCommand.CanExecute(null));
                Assert.IsType<FormStatusViewModel.Validation>(naming.Form.Status);
            }
            naming.NewName = "Farewell";
            Assert.True(naming.SubmitCommand.CanExecute(null));
            // The window is closed without submitting, so no second style is created. The wait
            // that follows lets the next test start with no rename window open.
            await Modules.Windows.Framework.Services.WindowManager.CloseAsync(naming.Window);
            await ProgramWindows.WaitForClosedAsync(naming.Window);
        }
    }
}
