/*
 * Declares the service that view models call to open dialogs and browser windows and to build view
 * models for a few of them. Most methods take the calling view model as a parent, owner or window
 * argument. Results come back in one of three ways: as a Task carrying the choice (a symbol,
 * colour, string or T), as a plain synchronous value, or as a view model from the Find and Create
 * methods. The aliases inside the namespace bind WordList and GridSetSettings to the storage-layer
 * types.
 */
using System;
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.KeyCapture.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Symbols;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.Services
{
    using WordList = SyreVan.Grids.Storage.Grid3.Grids.WordList;
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings;
    public interface IWindowManager
    {
        Task ShowLorladexAccountSettings(BrowserWindowViewModelBase window);
        string ShowVoices(UserLanguageSettings.UserLanguage languageSettings, UserLanguageSettings.VoiceSettings voiceSettings, SpeechVoiceInfo voice, BrowserWindowViewModelBase parent);
        /// <summary>
        /// Callers that stop after parent get allowUnlicenced true, with the byte and size limits
        /// at 180000 and 500; passing these positions overrides the defaults.
        /// </summary>
        Task<ISymbol> ShowPictureBrowser(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, Locale locale, string text, bool includeMyPictures, bool searchGridPictures, bool defaultToFrontFacing, ClosableViewModelBase parent, bool allowUnlicenced = true, int maxImageBytes = 180000, int maxImageSize = 500);
        /// <summary>
        /// Both overloads take eight leading arguments, so their types tell them apart: here the
        /// parent is seventh and a bool is eighth, while the first overload has a bool seventh and
        /// the parent eighth. This overload has no optional parameters, so addPeoplePath is always
        /// passed.
        /// </summary>
        Task<ISymbol> ShowPictureBrowser(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, Locale locale, string text, bool raiseExceptionOnError, bool defaultToFrontFacing, ClosableViewModelBase parent, bool addPeoplePath);
        Task<ISymbol> ShowPictureBrowser(ClosableViewModelBase windowOwner);
        ISymbol ShowPictureEditor(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, ISymbol current, Color monochromeSymbolColor, Locale locale, bool searchGridPictures, ClosableViewModelBase parent);
        GridEditorViewModelBase FindGridEditorViewModel();
        /// <summary>
        /// createResult maps a string to the T that the Task yields, and T must derive from
        /// SearchResultViewModelBase.
        /// </summary>
        Task<T> ShowOpenFileDialog<T>(ClosableViewModelBase parent, IEnumerable<FileExtensionInfo> fileExtensions, string allExtensionsLabel, string defaultPath, Func<string, T> createResult, BrowserTabViewModelBase tab, object triggerButton) where T : SearchResultViewModelBase;
        Task<string> ShowOpenFileDialog(ClosableViewModelBase parent, IEnumerable<FileExtensionInfo> fileExtensions, string allExtensionsLabel, Type associatedType, string defaultPath, string title, object triggerButton);
        /// <summary>
        /// saveCallback takes a string and returns a Task&lt;bool&gt;, while this method's own Task
        /// carries no value, so any outcome comes through the callback.
        /// </summary>
        Task ShowSaveFileDialog(ClosableViewModelBase parent, Func<string, Task<bool>> saveCallback, IEnumerable<FileExtensionInfo> fileExtensions, string defaultFileName, string title, object triggerButton);
        void ShowAutoReplaceWindow(GridEditingContext editingContext, DictionariesViewModel parent);
        /// <summary>
        /// Color? lets the result be null instead of a colour; unlike ShowScreenColorPicker, this
        /// call is awaited and takes an initial colour and a parent.
        /// </summary>
        Task<Color?> ShowColorBrowser(Color initialColor, bool allowTransparency, ClosableViewModelBase parent);
        Color? ShowScreenColorPicker();
        /// <summary>
        /// Every argument after the window is optional, so a call with only the window passes a
        /// null parent, no width hint and deferExecution false.
        /// </summary>
        Task ShowSingleTabBrowserWindowAsync(SingleTabBrowserWindowViewModel window, ClosableViewModelBase parent = null, int? windowWidthHint = null, bool deferExecution = false);
        Task ShowInlineTabsBrowserWindow<TViewModel>(TViewModel viewModel, ClosableViewModelBase parent) where TViewModel : BrowserWindowViewModelBase;
        Task ShowCommandBrowser(SelectCommandWindowViewModel viewModel, ClosableViewModelBase parent);
        void ShowUsersWindow(UsersWindowTab selectedTab);
        Task ShowBrowserWindow<TViewModel>(TViewModel viewModel, ClosableViewModelBase parent) where TViewModel : BrowserWindowViewModelBase;
        /// <summary>
        /// initialTab names the starting tab by Type, and callback receives a
        /// BrowserTabViewModelBase; omitted trailing arguments give null gridSetLanguages and
        /// inEditor false.
        /// </summary>
        Task ShowSettingsWindow(ClosableViewModelBase parent, Type initialTab, Action<BrowserTabViewModelBase> callback, GridEditingContext editingContext, IEnumerable<string> gridSetLanguages = null, bool inEditor = false);
        Task ShowAddGridSetWindow(GridWindowViewModelBase parent, GridExplorerViewModelBase explorer);
        Task ShowSharedGridSetCategoriesWindow(BrowserTabViewModelBase parent, Func<BrowserWindowViewModelBase, EditSharedGridSetCategoriesTabViewModel> createViewModel);
        HelpTabViewModelBase CreateHelpTabViewModel(BrowserWindowViewModelBase parent);
        WordListEditorTabViewModelBase CreateWordListEditorTabViewModel(WordList wordList, GridEditingContext editingContext, SingleTabBrowserWindowViewModel parent, WordListItem selection, bool addNew = false);
        SoundBrowserWindowViewModelBase CreateSoundBrowserWindowViewModel();
        /// <summary>
        /// mode selects one of the CaptureKeys values: SingleKey or KeyCombination.
        /// </summary>
        SingleTabBrowserWindowViewModel CreateKeyCaptureWindowViewModel(CaptureKeys mode);
    }
}
