/*
 * Editor for the auto content messages command that offers a single settings button. The button
 * opens the speech user settings and runs their message bank command. Remote users get no button,
 * so for them the editor has no items.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AutoContentMessagesCommandParametersViewModel : CommandParametersViewModel
    {
        public AutoContentMessagesCommandParametersViewModel(CommandViewModel command) : base(command)
        {
            if (!GridApp.User.IsRemoteUser)
            {
                AddItem(new ButtonCommandParameterEditorViewModel(Edit, T("Settings", "Auto Content"), Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors.ButtonCommandParameterEditorViewModel.ButtonIcons.MoreOptions));
            }
        }

        private void Edit()
        {
            Command.EditingContext.GridEditor.ShowUserSettings(typeof(SpeechViewModel), t => ((SpeechViewModel)t).ConfigureMessageBankCommand.Execute(null));
            // Summary is re-notified after the settings call returns so its text is read again.
            NotifyOfPropertyChange(nameof(Summary));
        }
    }
}
