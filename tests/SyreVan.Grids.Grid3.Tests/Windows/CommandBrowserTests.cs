/*
 * Tests making a cell in the editor through the command browser: a search lists a command, OK
 * moves on to the page that asks for its parameter, and the command stored in the empty cell
 * carries what was chosen. Both tests start CreateCellCommand without awaiting it, drive the
 * browser window while it runs, await it only after the last OK, and then read the stored cell
 * from the grid model.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class CommandBrowserTests
    {
        [Fact]
        public async Task CreateCellOpensTheCommandBrowserAndTheCommandChosenWithItsGridBecomesTheNewCell()
        {
            var (window, editor) = await ProgramWindows.OpenEditorAsync();
            using var _ = window;
            // Column 0, row 1 of the editor's grid is empty; focusing it makes it the place the
            // new cell goes.
            var empty = editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == 0 && c.Row == 1);
            empty.IsSelected = CellSelectionType.Focus;

            // Not awaited yet: it finishes only after the browser's last OK.
            var creating = editor.CreateCellCommand.ExecuteAsync(null);
            var browser = await ProgramWindows.WaitForAsync<SelectCommandWindowViewModel>();
            var commands = (SelectCommandTabViewModel)browser.Tabs.CurrentPage;
            commands.SearchBar.DisplaySearchText = "Jump to";
            // The failure message lists the captions found and adds the log.
            await ProgramWindows.WaitUntilAsync(() => commands.ResultPanel.Results.OfType<CommandDefinitionThumbnailViewModel>().Any(r => r.Value == JumpToGridCommandDefinition.Instance), "no Jump to command listed: " + string.Join(", ", commands.ResultPanel.Results.Select(r => r.Caption)) + " LOG " + Editing.ProgramFixture.Log);
            commands.SelectedItem = commands.ResultPanel.Results.OfType<CommandDefinitionThumbnailViewModel>().First(r => r.Value == JumpToGridCommandDefinition.Instance);
            browser.OkCommand.Execute(null);

            // Jump to asks for its grid on the next page.
            await ProgramWindows.WaitUntilAsync(() => browser.Tabs.CurrentPage is ExistingGridTabViewModel, "the grid page did not open");
            var grids = (ExistingGridTabViewModel)browser.Tabs.CurrentPage;
            await ProgramWindows.WaitUntilAsync(() => grids.ResultPanel.Results.Any(r => r.Caption == "More"), "grid More not listed");
            grids.SelectedItem = grids.ResultPanel.Results.First(r => r.Caption == "More");
            browser.OkCommand.Execute(null);
            await creating;

            // The model's cells use X and Y where the editor uses Column and Row, so this is the
            // cell focused above.
            var command = editor.Grid.Model.Grid.Cells.Single(c => c.X == 0 && c.Y == 1).Content.Commands.Single();
            Assert.Equal(JumpToGridCommandDefinition.Instance.ID, command.Id);
            Assert.Equal("More", JumpToGridCommandDefinition.GetGridName(command.Parameters));
            // The browser is closed once the command is made.
            Assert.DoesNotContain(ProgramWindows.Manager.OpenWindows, w => w.ViewModel == browser);
        }

        [Fact]
        public async Task AnAnimationActionOffersTheTenActionsWhereTheLocaleHasNoSearchOfTheAnimationsLibrary()
        {
            // Start gets one live animation cell at 0,0 naming the test's animation library; the
            // new cell goes at 1,0 beside it.
            ProgramFixture.WriteGridSet("Animation actions", ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid().Replace("<Cells>",
                $"<Cells><Cell X=\"0\" Y=\"0\"><Content><ContentType>LiveCell</ContentType><ContentSubType>Animation</ContentSubType><ContentSubSubType>{PlugIns.AnimationLibraries.Animation}</ContentSubSubType></Content></Cell>")));
            var (window, editor) = await ProgramWindows.OpenEditorAsync("Animation actions.gridset");
            using var _ = window;
            editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == 1 && c.Row == 0).IsSelected = CellSelectionType.Focus;

            var creating = editor.CreateCellCommand.ExecuteAsync(null);
            var browser = await ProgramWindows.WaitForAsync<SelectCommandWindowViewModel>();
            var commands = (SelectCommandTabViewModel)browser.Tabs.CurrentPage;
            commands.SearchBar.DisplaySearchText = "Animation action";
            await ProgramWindows.WaitUntilAsync(() => commands.ResultPanel.Results.OfType<CommandDefinitionThumbnailViewModel>().Any(r => r.Value == AnimationActionCommandDefinition.Instance), "no Animation action listed");
            commands.SelectedItem = commands.ResultPanel.Results.OfType<CommandDefinitionThumbnailViewModel>().First(r => r.Value == AnimationActionCommandDefinition.Instance);
            browser.OkCommand.Execute(null);

            // The library's actions can't be named without the locale's search of it: the ten actions stand in.
            await ProgramWindows.WaitUntilAsync(() => browser.Tabs.CurrentPage is InteractiveLearningAnimationActionsTabViewModel { ResultPanel.Results.Count: 10 }, "the ten actions were not offered");
            var actions = (InteractiveLearningAnimationActionsTabViewModel)browser.Tabs.CurrentPage;
            // The actions are captioned by number; caption 3 gives action id 3 below.
            actions.SelectedItem = actions.ResultPanel.Results.Single(r => r.Caption == "3");
            browser.OkCommand.Execute(null);
            await creating;

            var command = editor.Grid.Model.Grid.Cells.Single(c => c.X == 1 && c.Y == 0).Content.Commands.Single();
            Assert.Equal(3, AnimationActionCommandDefinition.GetActionId(command.Parameters));
        }
    }
}
