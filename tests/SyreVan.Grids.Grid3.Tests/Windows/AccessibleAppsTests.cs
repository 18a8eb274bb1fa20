/*
 * Checks that the JavaScript command's editor lists the apps found in the Accessible Apps folder
 * and turns the app and command chosen into the command's id. The test writes one app description
 * and its script, opens the editor for a new ExecuteJavaScript command, then walks the browser
 * window from the app to one of its commands, pressing OK at each step.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class AccessibleAppsTests
    {
        [Fact]
        public async Task TheJavaScriptCommandsWindowListsTheAppsOfTheBucket()
        {
            // The bucket is the data folder's Accessible Apps (the setting SYREVAN_ACCESSIBLE_APPS_FOLDER is not set here).
            var bucket = Directory.CreateDirectory(Path.Combine(Editing.ProgramFixture.Root.DataFolder, "Accessible Apps")).FullName;
            // The app Notes has one category, Page, holding New of type GridAnimation and Title of
            // type GridMetadata; its JavaScriptKey names the script written next.
            File.WriteAllText(Path.Combine(bucket, "notes.json"), @"{ ""Id"": ""Notes"", ""Hosts"": [""notes.example.org""], ""JavaScriptKey"": ""notes.js"", ""BackgroundColor"": ""#336699"",
                ""GridCommandCategories"": [ { ""Id"": ""Page"", ""Commands"": [ { ""Id"": ""New"", ""Type"": ""GridAnimation"" }, { ""Id"": ""Title"", ""Type"": ""GridMetadata"" } ] } ] }");
            File.WriteAllText(Path.Combine(bucket, "notes.js"), "GridCommands = {};");
            // The window and sidebar are disposed when the test ends; parameters is the view model
            // of the new command's parameters.
            var (window, parameters, sidebar) = await ProgramWindows.EditNewCommandAsync("Accessible apps", new Command(ExecuteJavaScriptCommandDefinition.Instance));
            using var _ = window;
            using var __ = sidebar;

            // The command's button (captioned with its command, none yet) opens the apps' commands.
            parameters.Items.Select(i => i.Editor).OfType<ButtonCommandParameterEditorViewModel>().Single().Command.Execute(null);
            // The browser opens in its own time, so the test waits for it and then for the
            // listing.
            var browser = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is SelectJavaScriptCommandTabViewModel);
            var tab = (SelectJavaScriptCommandTabViewModel)browser.Tabs.CurrentPage;
            await ProgramWindows.WaitUntilAsync(() => tab.ResultPanel.Results.Any(r => r.Caption == "Notes"), "the bucket's app is not listed");

            // The app chosen lists its commands that the command runs (not those it speaks); the one chosen becomes the command's.
            tab.SelectedItem = tab.ResultPanel.Results.Single(r => r.Caption == "Notes");
            browser.OkCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => tab.ResultPanel.Results.Any(r => r.Caption == "New"), "the app's commands are not listed");
            Assert.DoesNotContain(tab.ResultPanel.Results, r => r.Caption == "Title");
            tab.SelectedItem = tab.ResultPanel.Results.Single(r => r.Caption == "New");
            browser.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(browser);
            // The id joins app, category and command with slashes: Notes, Page and New give
            // Notes/Page/New.
            await ProgramWindows.WaitUntilAsync(() => ((JavaScriptCommandParametersViewModel)parameters).CommandId == "Notes/Page/New", "the command is not the one chosen");
        }
    }
}
