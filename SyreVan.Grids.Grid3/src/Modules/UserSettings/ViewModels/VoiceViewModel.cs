/*
 * Shows a summary entry for one voice profile of a language. It owns a VoiceSettingsViewModel,
 * disposed along with this view model, and a command that opens that view model as a page in the
 * parent window's tabs. AutomationId is built from the translated tab name, for example
 * "SpeakingVoiceSummary" in English.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Automation;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.User;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Translation;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class VoiceViewModel : ViewModelBase, IAutomationIdProvider
{
    private readonly BrowserWindowViewModelBase _userSettingsViewModel;
    private readonly VoiceSettingsViewModel _settings;

    public VoiceSettingsViewModel Settings => _settings;

    public string Language { get; private set; }

    public string ConfigureVoiceLabel => "Configure".T("Speech Settings");

    public ICommand ConfigureVoiceCommand { get; private set; }

    public string AutomationId => $"{_settings.Name}VoiceSummary";

    public VoiceViewModel(BrowserWindowViewModelBase userSettingsViewModel, GridEditingContext editingContext, UserLanguage languageSettings, bool isPrivateSettings)
    {
        _userSettingsViewModel = userSettingsViewModel;
        // The language is captured once, when this view model is constructed.
        Language = languageSettings.Language;
        _settings = AddDisposable(new VoiceSettingsViewModel(userSettingsViewModel, editingContext, languageSettings, isPrivateSettings));
        ConfigureVoiceCommand = new RelayCommand(ConfigureVoice);
    }

    private void ConfigureVoice(object param)
    {
        // The owned settings view model is itself the page that is navigated to.
        _userSettingsViewModel.Tabs.GoToPage(_settings);
    }
}
