/*
 * Edits each language's pronunciation replacements through TextReplacementViewModel and adds a
 * Test command that speaks the trimmed replacement text in the selected language, using the
 * globally registered speech service.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class PronunciationViewModel : TextReplacementViewModel
{
    #region Constructors

    /// <summary>
    /// Subscribes to its own property changes so Test is enabled only while Replacement has
    /// non-whitespace text, then runs the handler once to set the starting state.
    /// </summary>
    public PronunciationViewModel(BrowserWindowViewModelBase parent) : base(parent, l => l.Pronunciations)
    {
        _testCommand = new RelayCommand(Test);
        PropertyChanged += OnPropertyChanged;
        OnPropertyChanged(this, null);
    }

    #endregion Constructors

    #region Fields

    private readonly RelayCommand _testCommand;

    #endregion Fields

    #region Properties

    public bool IsTestCommandVisible => true;

    public ICommand TestCommand => _testCommand;

    #endregion Properties

    #region Methods

    private void Test(object param)
    {
        // Runs only while enabled, so Replacement has text here; the language is the parent's
        // current selection.
        ServiceContainer.GlobalInstance.GetService<ISpeechService>().Speak(Replacement.Trim(), Parent.Languages.Selected);
    }

    #endregion Methods

    #region Overloaded properties

    public override string Name => StringTranslator.T("Pronunciation", "Language Settings");
    public override string AddCommandText => StringTranslator.T("Add Pronunciation", "Language Settings");
    public override string RemoveCommandText => StringTranslator.T("Remove Pronunciation", "Language Settings");
    public override string TextWatermark => StringTranslator.T("Word", "Language Settings");
    public override string ReplacementWatermark => StringTranslator.T("Pronunciation", "Language Settings");

    /// <summary>
    /// Ignores which property changed and re-checks Replacement on every notification, so sender
    /// and args can be null, as in the constructor's call.
    /// </summary>
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_testCommand != null)
        {
            _testCommand.IsEnabled = !string.IsNullOrWhiteSpace(Replacement);
        }
    }

    #endregion Overloaded methods
}
