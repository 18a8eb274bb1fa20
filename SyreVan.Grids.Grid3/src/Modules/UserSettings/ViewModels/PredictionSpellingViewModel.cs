/*
 * Backs the Dictionary tab of language settings: toggles that read and write DictionarySettings
 * directly, plus a word checker for the selected language. Choosing a language fetches that
 * language's user speller and predictor. The checker asks them whether the typed word is known
 * and, through one button, adds an unknown word to both or removes a known one. After each press
 * the word is re-assigned to itself, so the verdict, symbol and button text are read again.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.Speller;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

public class PredictionSpellingViewModel : SettingsWindowLanguageTabViewModelBase
{
    #region Fields

    private readonly DictionarySettings _dictionarySettings;
    private ISpeller _speller;
    private IPredictor _predictor;
    private string _spellingWord;
    private readonly ISymbol _addWordImage = new LibrarySymbol("[GRID3X]tick.wmf");
    private readonly ISymbol _removeWordImage = new LibrarySymbol("[GRID3X]cross.wmf");

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Setting SpellingWord here also creates the add/remove command and leaves it disabled,
    /// because the empty word fails the enable check.
    /// </summary>
    public PredictionSpellingViewModel(SettingsWindowViewModelBase parent, DictionarySettings dictionarySettings) : base(parent, null)
    {
        _dictionarySettings = dictionarySettings;
        SpellingWord = string.Empty;
    }

    #endregion Constructors

    /// <summary>
    /// Executed when the selected language is changed.
    /// </summary>
    protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
    {
        // With no language selected both are null: IsSpellerAvailable turns false and any
        // non-empty word reads as misspelled.
        _speller = e == null
            ? null
            : GridApp.GetUserSpeller(GridApp.Locales[e.Language]);
        _predictor = e == null
            ? null
            : GridApp.GetUserPredictor(GridApp.Locales[e.Language]);
        NotifyOfPropertyChange(nameof(IsSpellerAvailable));
        NotifyOfPropertyChange(nameof(IsSpelledCorrectly));
    }

    #region Properties

    public override string Name => StringTranslator.T("Dictionary", "Language Settings");

    public string PredictionSectionLabel => StringTranslator.T("Prediction", "Language Settings");

    public string SpellingSectionLabel => StringTranslator.T("Spelling", "Language Settings");

    public string SpellCheckWorkspacesLabel => StringTranslator.T("Spell check writing in workspaces", "Language Settings");

    public bool SpellCheckWorkspaces
    {
        get => _dictionarySettings.SpellCheckWorkspaces;
        set
        {
            _dictionarySettings.SpellCheckWorkspaces = value;
            NotifyOfPropertyChange();
        }
    }

    public string SpellingWord
    {
        get => _spellingWord;
        set
        {
            // Null becomes empty and surrounding spaces are dropped, e.g. " cat " is stored as
            // "cat". The button is enabled only when something remains.
            _spellingWord = (value ?? string.Empty).Trim();
            AddRemoveButtonCommand.IsEnabled = !string.IsNullOrWhiteSpace(SpellingWord);
            NotifyOfPropertyChange();
        }
    }

    public bool IsSpellerAvailable => _speller != null;

    [DependsOn(nameof(SpellingWord), nameof(SpellCheckBeforeLearningWords))]
    public bool IsSpelledCorrectly
    {
        // A word counts as correct when it is empty, when the speller accepts it, or when
        // spell-check-before-learning is off and the predictor already knows it. Example: the
        // speller rejects "brb", the predictor knows it and the option is off, so the result is
        // true and the button offers Remove; turning the option on makes it false and the button
        // offers Add.
        get
        {
            if (string.IsNullOrWhiteSpace(SpellingWord))
            {
                return true;
            }
            if (_speller != null && _speller.IsSpelledCorrectly(SpellingWord))
            {
                return true;
            }
            return _predictor != null && !SpellCheckBeforeLearningWords && _predictor.QueryTerm(SpellingWord);
        }
    }

    [DependsOn(nameof(IsSpelledCorrectly))]
    public ISymbol SpellingImage
    {
        get
        {
            // An empty word shows no symbol; otherwise a correct word shows the tick and a
            // misspelled one the cross.
            if (string.IsNullOrWhiteSpace(SpellingWord))
            {
                return null;
            }
            return IsSpelledCorrectly ? _addWordImage : _removeWordImage;
        }
    }

    private RelayCommand _addRemoveButtonCommand;
    public RelayCommand AddRemoveButtonCommand => _addRemoveButtonCommand ?? (_addRemoveButtonCommand = new RelayCommand(() =>
    {
        // The direction is fixed before either dictionary changes, so the speller and the
        // predictor are both told to add or both to remove.
        var add = !IsSpelledCorrectly;
        if (_speller != null)
        {
            _speller.SetSpelling(SpellingWord, add);
        }
        if (_predictor != null)
        {
            if (add)
            {
                _predictor.Learn(SpellingWord);
            }
            else
            {
                _predictor.Remove(SpellingWord);
            }
        }
        // Re-assigning the same value raises change notification, so the verdict, symbol and
        // button text reflect the updated dictionaries.
        SpellingWord = SpellingWord;
    }));

    [DependsOn(nameof(IsSpelledCorrectly))]
    public string AddRemoveButtonContent => IsSpelledCorrectly
        ? StringTranslator.T("_Remove Word", "User Settings")
        : StringTranslator.T("_Add Word", "User Settings");

    public string LearnWordsLabel => StringTranslator.T("Learn words and usage when typing", "Language Settings");

    public bool LearnWords
    {
        get => _dictionarySettings.LearnWords;
        set
        {
            _dictionarySettings.LearnWords = value;
            NotifyOfPropertyChange();
        }
    }

    public string SpellCheckBeforeLearningWordsLabel => StringTranslator.T("Spell check before learning or suggesting", "Language Settings");

    public bool SpellCheckBeforeLearningWords
    {
        get => _dictionarySettings.SpellCheck;
        set
        {
            _dictionarySettings.SpellCheck = value;
            NotifyOfPropertyChange();
        }
    }

    public string PredictSmallWordsLabel => StringTranslator.T("Suggest small words in prediction", "Language Settings");

    public bool PredictSmallWords
    {
        get => _dictionarySettings.PredictSmallWords;
        set
        {
            _dictionarySettings.PredictSmallWords = value;
            NotifyOfPropertyChange();
        }
    }

    public string AutoCompleteLabel => StringTranslator.T("Automatically type the best suggestion by typing space or punctuation", "Language Settings");

    public bool AutoComplete
    {
        get => _dictionarySettings.AutoComplete;
        set
        {
            _dictionarySettings.AutoComplete = value;
            NotifyOfPropertyChange();
        }
    }

    public string IgnoreWordsOnCurrentGridLabel => StringTranslator.T("Skip words on the current grid", "Language Settings");

    public bool IgnoreWordsOnCurrentGrid
    {
        get => _dictionarySettings.IgnoreWordsOnCurrentGrid;
        set
        {
            _dictionarySettings.IgnoreWordsOnCurrentGrid = value;
            NotifyOfPropertyChange();
        }
    }

    #endregion Properties
}
