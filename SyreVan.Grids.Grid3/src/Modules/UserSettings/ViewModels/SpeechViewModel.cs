/*
 * Backs the Speech tab of the settings window. Its toggles and notification choice read and write
 * the SpeechSettings passed in, and two VoiceViewModel slots are rebuilt whenever the selected
 * language changes. Its commands open the pronunciation, message-banking and MelmeDex sign-in
 * pages. The message-banking page is created once, kept for the tab's lifetime and disposed with
 * it, and it is the only subpage included in saving and in the unsaved-changes check.
 */
using SyreVan.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class SpeechViewModel : SettingsWindowLanguageTabViewModelBase
{
    #region Fields

    private readonly SpeechSettings _settings;
    private List<NameImageValueViewModel<HighlightAuditoryFeedbackType>> _notificationAuditoryFeedbackOptions;

    #endregion Fields

    #region Properties

    public override string Name => StringTranslator.T("Speech", "Language Settings");
          
    public string SpeakWhilstTypingSectionLabel => StringTranslator.T("Speak as you type", "Speech Settings");

    /// <summary>
    /// After ClearVoices has run, this holds exactly two slots, and entries are replaced by index
    /// rather than added or removed.
    /// </summary>
    public ObservableCollection<VoiceViewModel> Voices { get; private set; }

    public bool SpeakLetters
    {
        get => _settings.SpeakLetters;
        set => _settings.SpeakLetters = value;
    }

    public bool SpeakWords
    {
        get => _settings.SpeakWords;
        set => _settings.SpeakWords = value;
    }

    public bool SpeakSentences
    {
        get => _settings.SpeakSentences;
        set => _settings.SpeakSentences = value;
    }

    public bool SpeakComputerControl
    {
        get => _settings.SpeakComputerControl;
        set => _settings.SpeakComputerControl = value;
    }

    public string NotificationsSectionLabel => StringTranslator.T("Notifications", "Speech Settings");

    /// <summary>
    /// Built on first read; the three options have distinct values, which SingleOrDefault in the
    /// getter below relies on.
    /// </summary>
    public IEnumerable<NameImageValueViewModel<HighlightAuditoryFeedbackType>> NotificationAuditoryFeedbackOptions => _notificationAuditoryFeedbackOptions ??=
    [
        new(HighlightAuditoryFeedbackType.None, StringTranslator.T("No notification sound", "Speech Settings"), string.Empty),
        new(HighlightAuditoryFeedbackType.Audio, StringTranslator.T("Play sound for notifications", "Speech Settings"), "/Modules/UserSettings/Resources/audio.png"),
        new(HighlightAuditoryFeedbackType.Speech, StringTranslator.T("Play sound and speak notifications", "Speech Settings"), "/Modules/UserSettings/Resources/headphones_32.png")
    ];
    public NameImageValueViewModel<HighlightAuditoryFeedbackType> NotificationAuditoryFeedbackOption
    {
        // Picks the option matching the stored feedback type, or falls back to the first option,
        // No notification sound, when none matches.
        get => NotificationAuditoryFeedbackOptions.SingleOrDefault(x => x.Value == _settings.NotificationAuditoryFeedbackType) ?? NotificationAuditoryFeedbackOptions.First();

        set
        {
            _settings.NotificationAuditoryFeedbackType = value.Value;
            NotifyOfPropertyChange();
        }
    }

    public string ConfigurePronunciationLabel => StringTranslator.T("Pronunciation", "Speech Settings");
    public string ConfigurePronunciationDescription => StringTranslator.T("Alter the way that irregular words are pronounced.", "Speech Settings");

    private ICommand _configurePronunciationCommand;
    /// <summary>
    /// Each run builds a new pronunciation page and opens it through the parent's tabs, unlike the
    /// message-banking page, which is reused.
    /// </summary>
    public ICommand ConfigurePronunciationCommand => _configurePronunciationCommand ?? (_configurePronunciationCommand = new RelayCommand(p =>
    {
        Parent.Tabs.GoToPage(new PronunciationViewModel(Parent), false);
    }));

    public string ConfigureMessageBankLabel => StringTranslator.T("Message banking", "Speech Settings");
    public string ConfigureMessageBankDescription => StringTranslator.T("Speak with your personal voice, inflection and intonation.", "Speech Settings");

    private MessageBankRecordingsViewModel _messageBank;
    private ICommand _configureMessageBankCommand;
    public ICommand ConfigureMessageBankCommand => _configureMessageBankCommand ?? (_configureMessageBankCommand = new DelegateCommand(() =>
    {
        // Created on first use and kept, so later runs reopen the same instance, which OnSave and
        // CheckAndConfirmUnsavedChanges consult; AddDisposable ties its disposal to this tab.
        GoToPage(_messageBank ?? (_messageBank = AddDisposable(new MessageBankRecordingsViewModel((SettingsWindowViewModelBase)Parent))), false);
    }));

    private ICommand _melmeDexSignInCommand;
    public ICommand MelmeDexSignInCommand => _melmeDexSignInCommand ?? (_melmeDexSignInCommand = new DelegateCommand(() =>
    {
        GoToPage(new MelmeDexSignInViewModel(Window, ServiceContainer.GlobalInstance.GetService<IVoiceManager>()), false);
    }));

    public string VoiceProviderLabel => StringTranslator.T("MelmeDex", "Speech Settings");
    /// <summary>
    /// Shows the stored MelmeDex username when one is saved, otherwise the translated Login text.
    /// </summary>
    public string LoginLabel => !string.IsNullOrEmpty(GridApp.User.Accounts.MelmeDexSettings.Username) ? GridApp.User.Accounts.MelmeDexSettings.Username : StringTranslator.T("Login", "Speech Settings");
    public string VoiceProviderDescription => StringTranslator.T("Add a voice provider account to use custom and voice banking voices. Once added, your voices\nwill be selectable in Speaking Voice", "Speech Settings");

    public override string ImagePath { get; protected set; } = "speechIcon";

    public override bool IsUserSettingsTab { get; } = true;

    public override bool IsSettingsTab { get; } = true;

    #endregion Properties

    #region Constructors

    public SpeechViewModel(SettingsWindowViewModelBase parent, GridEditingContext editingContext, SpeechSettings settings) : base(parent, editingContext)
    {
        _settings = settings;
        // Disposing the tab also disposes whichever voice view models are in the slots.
        AddDisposeAction(() =>
        {
            ClearVoices();
        });
    }

    #endregion Constructors

    #region Overridden methods

    protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
    {
        // Both slots are disposed and emptied first, so a null language leaves them empty;
        // otherwise slot 0 is built with false and slot 1 with true for the new language.
        ClearVoices();
        if (e != null)
        {
            Voices[0] = new VoiceViewModel(Parent, EditingContext, e, false);
            Voices[1] = new VoiceViewModel(Parent, EditingContext, e, true);
        }
    }

    private void ClearVoices()
    {
        // On first use the collection is created with two null entries, so the index assignments
        // here and in OnSelectedLanguageChanged have slots to fill.
        if (Voices == null)
        {
            Voices = [];
            Voices.Add(null);
            Voices.Add(null);
        }
        Voices[0]?.Dispose();
        Voices[0] = null;
        Voices[1]?.Dispose();
        Voices[1] = null;
    }

    #endregion Overridden methods

    #region Public methods

    /// <summary>
    /// Opens slot 1's voice configuration, so it needs a selected language; without one that slot
    /// is null.
    /// </summary>
    public void GoToAuditoryFeedbackSettings() => Voices[1].ConfigureVoiceCommand.Execute(null);

    public override void OnSave()
    {
        base.OnSave();
        // The message-banking page is saved only if it was opened.
        _messageBank?.OnSave();
    }

    public override async Task<bool> CheckAndConfirmUnsavedChanges()
    {
        // A message-banking page that was never opened has nothing to confirm, so the check
        // passes.
        if (_messageBank == null)
        {
            return true;
        }
        return await _messageBank.CheckAndConfirmUnsavedChanges();
    }

    #endregion Public methods
}
