/*
 * Tests the auto replace list reached from the editor's dictionaries settings: a replacement
 * stored in the grid set on OK, the list kept sorted as an original is edited, and an invalid
 * entry held until the user agrees to drop it. OpenAutoReplaceAsync opens the settings and then
 * the list window from them; Replace fills in the current entry, and Replacements reads what the
 * grid set stores. Each test closes the list window first, then the settings, and awaits the
 * settings' task last.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class AutoReplaceTests
    {
        /// <summary>The editor's settings on the dictionaries page, and the auto replace window opened from it.</summary>
        private static async Task<(Task Shown, SettingsWindowViewModel Settings, SingleTabBrowserWindowViewModel Window, AutoReplaceListTabViewModel List)> OpenAutoReplaceAsync(GridEditorViewModelBase editor)
        {
            // The task is kept and awaited by each test after the settings' OK, so the test does
            // not end before the settings are done.
            var shown = editor.ShowUserSettings(typeof(DictionariesViewModel));
            var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
            settings.Tabs.Items.OfType<DictionariesViewModel>().Single().ConfigureAutoReplaceCommand.Execute(null);
            var window = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is AutoReplaceListTabViewModel);
            return (shown, settings, window, (AutoReplaceListTabViewModel)window.Tabs.CurrentPage);
        }

        private static void Replace(AutoReplaceListTabViewModel list, string original, string replacement)
        {
            list.Original = original;
            // The replacement goes in through the text box's controller as inserted text, not
            // through a property.
            list.TextEditing.SymbolTextBoxViewModel.Controller.Insert(TextBase.FromString(replacement), true);
        }

        /// <summary>
        /// Each stored pair reads original = replacement, so brb and be right back give brb = be
        /// right back.
        /// </summary>
        private static string[] Replacements(GridEditorViewModelBase editor) =>
            editor.EditingContext.Grid.GridSet.StorageGridSet.AutoReplacements.AutoReplacements.Select(a => a.Original + " = " + a.Replacement.Text).ToArray();

        [Fact]
        public async Task AReplacementAddedFromTheSettingsIsStoredInTheGridSetOnOk()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Auto replace");
            using var __ = window;
            var (shown, settings, autoReplace, list) = await OpenAutoReplaceAsync(editor);

            Replace(list, "brb", "be right back");
            autoReplace.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(autoReplace);
            settings.OkCommand.Execute(null);
            await shown;

            Assert.Equal(new[] { "brb = be right back" }, Replacements(editor));
            // The change is in the grid set being edited but not yet saved.
            Assert.True(editor.EditingContext.HasUnsavedChanges);
        }

        [Fact]
        public async Task AnOriginalChangedToComeEarlierMovesToItsPlaceInTheList()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Auto replace sorted");
            using var __ = window;
            var (shown, settings, autoReplace, list) = await OpenAutoReplaceAsync(editor);
            // The first Replace fills the entry the list already has; each Add then makes a new
            // current entry for the next Replace.
            Replace(list, "afk", "away from keyboard");
            foreach (var original in new[] { "brb", "cat", "dog" })
            {
                await list.Add();
                Replace(list, original, original + "!");
            }

            // Makes dog the current entry, so that setting Original renames it.
            list.TextItemsView.MoveCurrentTo(list.TextItems.Single(i => i.Original == "dog"));
            list.Original = "bye";

            // Renamed to bye, the entry moves from after cat to between brb and cat, and dog is no
            // longer listed.
            Assert.Equal(new[] { "afk", "brb", "bye", "cat" }, list.TextItemsView.Select(i => i.Original));
            autoReplace.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(autoReplace);
            settings.OkCommand.Execute(null);
            await shown;
        }

        [Fact]
        public async Task AnInvalidReplacementKeepsTheWindowOpenUntilTheUserAgreesToDropIt()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Auto replace invalid");
            using var __ = window;
            var (shown, settings, autoReplace, list) = await OpenAutoReplaceAsync(editor);

            // The trailing full stop makes this original invalid.
            Replace(list, "brb.", "be right back");
            autoReplace.OkCommand.Execute(null);
            // Cancel on the message keeps the window open with the entry still in it.
            var box = await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.Cancel, saying: "invalid");
            Assert.Contains("invalid", box.Message);
            Assert.Contains(ProgramWindows.Manager.OpenWindows, w => w.ViewModel == autoReplace);

            // OK again once the window has taken the first answer (it ignores OK while it is still choosing)
            await ProgramWindows.WaitUntilAsync(() =>
            {
                autoReplace.OkCommand.Execute(null);
                // Only a new, unanswered message mentioning invalid counts, so the first box,
                // already chosen, is not taken for it.
                return ProgramWindows.Manager.OpenWindows.Any(w => w.ViewModel is MessageBoxViewModel { IsChosen: false } b && b.Message.Contains("invalid"));
            }, "OK asked nothing");
            // OK agrees to drop the invalid entry, and the window then closes.
            await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.OK, saying: "invalid");
            await ProgramWindows.WaitForClosedAsync(autoReplace);
            settings.OkCommand.Execute(null);
            await shown;
            // Nothing was stored, as the only entry was dropped.
            Assert.Empty(Replacements(editor));
        }
    }
}
