/*
 * Generic editor that shows one settings button, where the type argument T names the user settings
 * view to open. One class therefore serves any command whose only parameter UI is that settings
 * link.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AutoContentSettingsCommandParametersViewModel<
        T> : CommandParametersViewModel
    {
        public AutoContentSettingsCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            AddItem(new ButtonCommandParameterEditorViewModel(Edit, StringTranslator.T("Settings", "Auto Content"), ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions));
        }

        private void Edit()
        {
            Command.EditingContext.GridEditor.ShowUserSettings(typeof(T));
            // Summary is re-notified once ShowUserSettings returns.
            NotifyOfPropertyChange(nameof(Summary));
        }
    }
}
