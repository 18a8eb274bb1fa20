/*
 * Presents the writing settings tab as a set of entries, each with a label, a description and a
 * command that opens a sub-page. Each command is built once on first read. Its page view model is
 * built on first execution and then kept, so later clicks return to the same page and its edits.
 * Auto replace depends on the grid editing context passed in: without one the command is null and
 * the message explains why, and on iOS with an open grid the list is embedded directly as a tab
 * view model. On save, only the chat history page and the embedded auto-replace list are asked to
 * save.
 */
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels;
using SyreVan.Translation;
using static SyreVan.Translation.CasingHelper;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class DictionariesViewModel : BrowserTabViewModelBase
    {
        private readonly SettingsWindowViewModelBase _parent;
        private readonly DictionarySettings _dictionarySettings;
        private readonly GridEditingContext _editingContext;
        private PredictionSpellingViewModel _predictionSpelling;
        private ICommand _configurePredictionSpellingCommand;
        private ChatHistoryViewModel _phrases;
        private ICommand _configurePhrasesCommand;
        private CapitalisationViewModel _capitalisations;
        private ICommand _configureCapitalisationsCommand;
        private AbbreviationExpansionViewModel _abbreviationExpansions;
        private ICommand _configureAbbreviationExpansionsCommand;
        private TextItemListViewModel _smallWordsViewModel;
        private ICommand _configureSmallWordsCommand;
        private ICommand _configureAutoReplaceCommand;
        
        public override string ImagePath { get; protected set; } = "writingIcon";

        public override string Name =>
            T("Writing", "Language Settings");

        public AutoReplaceListTabViewModel AutoReplaceListTabViewModel { get; }

        public string ConfigurePredictionSpellingLabel =>
            CasingHelper.GetOperatingSystemCase(T("_Dictionary", "Language Settings"));

        public string ConfigurePredictionSpellingDescription =>
            T("Change settings for prediction and add or remove words from the dictionary.",
                "Language Settings");

        public ICommand ConfigurePredictionSpellingCommand =>
            _configurePredictionSpellingCommand ??
            (_configurePredictionSpellingCommand = new DelegateCommand(() =>
                {
                    // The null-coalescing assignment makes repeated clicks reuse the first page
                    // instance. AddDisposable registers that page with this tab.
                    GoToPage(_predictionSpelling ?? (_predictionSpelling =
                        AddDisposable(new PredictionSpellingViewModel(_parent, _dictionarySettings))), false);
                }));

        public string ConfigurePhrasesLabel =>
            CasingHelper.GetOperatingSystemCase(T("Chat _history", "Language Settings"));

        public string ConfigurePhrasesDescription =>
            T("Change settings for chat history and remove unwanted messages.",
                "Language Settings");

        public ICommand ConfigurePhrasesCommand =>
            _configurePhrasesCommand ??
            (_configurePhrasesCommand = new DelegateCommand(() =>
                {
                    // Chat history is the only one of these pages that OnSave forwards to, and
                    // only once it has been created here. If the user never opens it, _phrases
                    // stays null and nothing is saved for it.
                    GoToPage(_phrases ?? (_phrases = AddDisposable(
                        new ChatHistoryViewModel(_dictionarySettings, _parent))), false);
                }));

        public string ConfigureCapitalisationsLabel =>
            CasingHelper.GetOperatingSystemCase(T("_Capitalisation", "Language Settings"));

        public string ConfigureCapitalisationsDescription =>
            T("Define automatic capitalisation of words typed in lower case.",
                "Language Settings");

        public ICommand ConfigureCapitalisationsCommand =>
            _configureCapitalisationsCommand ??
            (_configureCapitalisationsCommand = new DelegateCommand(() =>
                {
                    GoToPage(_capitalisations ?? (_capitalisations =
                        AddDisposable(new CapitalisationViewModel(_parent))), false);
                }));

        public string ConfigureAbbreviationExpansionsLabel =>
            CasingHelper.GetOperatingSystemCase(T("_Abbreviations", "Language Settings"));

        public string ConfigureAbbreviationExpansionsDescription =>
         T("Define phrases to be suggested when abbreviations are typed, to save time when typing.", "Language Settings");

        public ICommand ConfigureAbbreviationExpansionsCommand =>
            _configureAbbreviationExpansionsCommand ??
            (_configureAbbreviationExpansionsCommand = new DelegateCommand(() =>
                {
                    GoToPage(_abbreviationExpansions ?? (_abbreviationExpansions =
                        AddDisposable(new AbbreviationExpansionViewModel(_parent))), false);
                }));

        public string ConfigureSmallWordsLabel =>
            CasingHelper.GetOperatingSystemCase(T("Small _words", "Language Settings"));

        public string ConfigureSmallWordsDescription =>
            T("Specify common words which are not symbolised to improve readability.",
                "Language Settings");

        public ICommand ConfigureSmallWordsCommand =>
            _configureSmallWordsCommand ?? (_configureSmallWordsCommand = 
                new DelegateCommand(() =>
                {
                    // The field is typed as the base TextItemListViewModel but holds a
                    // SmallWordsViewModel, built once and reused on later clicks.
                    GoToPage(_smallWordsViewModel ?? (_smallWordsViewModel = 
                        new SmallWordsViewModel(_parent)), false);
                }));

        public string ConfigureAutoReplaceLabel => CasingHelper.GetOperatingSystemCase(T("Auto _replace",
            "Language Settings"));

        /// <summary>
        /// Yields no command at all when there is no editing context, so a bound control has
        /// nothing to execute. The check covers only the context and not its Grid, so a context
        /// without a grid still gets a command that opens the auto-replace window with this tab
        /// passed along.
        /// </summary>
        public ICommand ConfigureAutoReplaceCommand => _editingContext == null 
            ? null 
            : _configureAutoReplaceCommand ?? (_configureAutoReplaceCommand =
            new DelegateCommand(() => ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                .ShowAutoReplaceWindow(_editingContext, this)));

        /// <summary>
        /// True only when an editing context exists and it has a grid open. It selects the
        /// AutoReplaceMessage text and decides whether the iOS embedded list is built.
        /// </summary>
        public bool CanAutoReplace => _editingContext?.Grid != null;

        public string AutoReplaceMessage => !CanAutoReplace ? 
            T("Auto replace is not available because you do not have a grid set open.",
                "Auto Replace Window") : 
            T("Auto replace words or phrases.  Your auto replace list is stored separately for each grid set.",
            "Auto Replace Window");

        public override bool IsUserSettingsTab { get; } = true;

        public override bool IsSettingsTab { get; } = true;

        public DictionariesViewModel(
            SettingsWindowViewModelBase parent, DictionarySettings dictionarySettings, 
            GridEditingContext editingContext) :
            base(parent)
        {
            _parent = parent;
            _dictionarySettings = dictionarySettings;
            _editingContext = editingContext;

            // Runs after the fields are assigned because CanAutoReplace reads _editingContext. On
            // other platforms, or without an open grid, AutoReplaceListTabViewModel stays null,
            // which OnSave tolerates through its null-conditional call.
            if (CanAutoReplace && PlatformUtility.PlatformType == PlatformType.Ios)
                AutoReplaceListTabViewModel = 
                    new AutoReplaceListTabViewModel(editingContext, parent, true);
        }

        public override void OnSave()
        {
            // Both calls are null-conditional, so a page that was never opened or a list that was
            // never built is skipped.
            _phrases?.OnSave();
            AutoReplaceListTabViewModel?.OnSave();
        }
    }
}
