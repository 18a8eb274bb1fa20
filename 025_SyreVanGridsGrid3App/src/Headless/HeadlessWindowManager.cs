using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.KeyCapture.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Logging;
using SyreVan.Symbols;
using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings;

namespace SyreVan.Grids.Grid3.App.Headless
{
    /// <summary>
    /// The window manager of the headless program, which has no screen: each window asked for is logged and
    /// closes at once as if cancelled, so its caller goes on as after a cancel.
    /// </summary>
    public sealed class HeadlessWindowManager : IWindowManager
    {
        private readonly ILogger _logger;

        public HeadlessWindowManager(ILogger logger)
        {
            _logger = logger;
        }

        private T NotShown<T>(string window, T result = default)
        {
            _logger.Warn($"No screen: the {window} window is not shown.");
            return result;
        }

        private Task NotShown(string window) => NotShown(window, Task.CompletedTask);

        public Task ShowLorladexAccountSettings(BrowserWindowViewModelBase window) => NotShown("account settings");
        public string ShowVoices(UserLanguage languageSettings, VoiceSettings voiceSettings, SpeechVoiceInfo voice, BrowserWindowViewModelBase parent) => NotShown<string>("voices");
        public Task<ISymbol> ShowPictureBrowser(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, Locale locale, string text, bool includeMyPictures, bool searchGridPictures, bool defaultToFrontFacing, ClosableViewModelBase parent, bool allowUnlicenced = true, int maxImageBytes = 180000, int maxImageSize = 500) => NotShown("pictures", Task.FromResult<ISymbol>(null));
        public Task<ISymbol> ShowPictureBrowser(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, Locale locale, string text, bool raiseExceptionOnError, bool defaultToFrontFacing, ClosableViewModelBase parent, bool addPeoplePath) => NotShown("pictures", Task.FromResult<ISymbol>(null));
        public Task<ISymbol> ShowPictureBrowser(ClosableViewModelBase windowOwner) => NotShown("pictures", Task.FromResult<ISymbol>(null));
        public ISymbol ShowPictureEditor(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, ISymbol current, Color monochromeSymbolColor, Locale locale, bool searchGridPictures, ClosableViewModelBase parent) => NotShown("picture editor", current);
        public GridEditorViewModelBase FindGridEditorViewModel() => null;
        public Task<T> ShowOpenFileDialog<T>(ClosableViewModelBase parent, IEnumerable<FileExtensionInfo> fileExtensions, string allExtensionsLabel, string defaultPath, Func<string, T> createResult, BrowserTabViewModelBase tab, object triggerButton) where T : SearchResultViewModelBase => NotShown("open file", Task.FromResult<T>(null));
        public Task<string> ShowOpenFileDialog(ClosableViewModelBase parent, IEnumerable<FileExtensionInfo> fileExtensions, string allExtensionsLabel, Type associatedType, string defaultPath, string title, object triggerButton) => NotShown("open file", Task.FromResult<string>(null));
        public Task ShowSaveFileDialog(ClosableViewModelBase parent, Func<string, Task<bool>> saveCallback, IEnumerable<FileExtensionInfo> fileExtensions, string defaultFileName, string title, object triggerButton) => NotShown("save file");
        public void ShowAutoReplaceWindow(GridEditingContext editingContext, DictionariesViewModel parent) => NotShown<object>("auto replace");
        public Task<Color?> ShowColorBrowser(Color initialColor, bool allowTransparency, ClosableViewModelBase parent) => NotShown("colours", Task.FromResult<Color?>(null));
        public Color? ShowScreenColorPicker() => NotShown<Color?>("screen colour picker");
        public Task ShowSingleTabBrowserWindowAsync(SingleTabBrowserWindowViewModel window, ClosableViewModelBase parent = null, int? windowWidthHint = null, bool deferExecution = false) => NotShown(window?.GetType().Name);
        public Task ShowInlineTabsBrowserWindow<TViewModel>(TViewModel viewModel, ClosableViewModelBase parent) where TViewModel : BrowserWindowViewModelBase => NotShown(typeof(TViewModel).Name);
        public Task ShowCommandBrowser(SelectCommandWindowViewModel viewModel, ClosableViewModelBase parent) => NotShown("commands");
        public void ShowUsersWindow(UsersWindowTab selectedTab) => NotShown<object>("users");
        public Task ShowBrowserWindow<TViewModel>(TViewModel viewModel, ClosableViewModelBase parent) where TViewModel : BrowserWindowViewModelBase => NotShown(typeof(TViewModel).Name);
        public Task ShowSettingsWindow(ClosableViewModelBase parent, Type initialTab, Action<BrowserTabViewModelBase> callback, GridEditingContext editingContext, IEnumerable<string> gridSetLanguages = null, bool inEditor = false) => NotShown("settings");
        public Task ShowAddGridSetWindow(GridWindowViewModelBase parent, GridExplorerViewModelBase explorer) => NotShown("add grid set");
        public Task ShowSharedGridSetCategoriesWindow(BrowserTabViewModelBase parent, Func<BrowserWindowViewModelBase, EditSharedGridSetCategoriesTabViewModel> createViewModel) => NotShown("shared grid set categories");
        public HelpTabViewModelBase CreateHelpTabViewModel(BrowserWindowViewModelBase parent) => NotShown<HelpTabViewModelBase>("help");
        public WordListEditorTabViewModelBase CreateWordListEditorTabViewModel(WordList wordList, GridEditingContext editingContext, SingleTabBrowserWindowViewModel parent, WordListItem selection, bool addNew = false) => NotShown<WordListEditorTabViewModelBase>("word list editor");
        public SoundBrowserWindowViewModelBase CreateSoundBrowserWindowViewModel() => NotShown<SoundBrowserWindowViewModelBase>("sounds");
        public SingleTabBrowserWindowViewModel CreateKeyCaptureWindowViewModel(CaptureKeys mode) => NotShown<SingleTabBrowserWindowViewModel>("key capture");
    }
}
