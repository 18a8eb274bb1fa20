/*
 * Every Show method ends in ShowWindowAsync. It registers a close handler, records the window in a
 * list guarded by a lock, raises WindowOpened, and then waits on the OpenWindow's Closed task.
 * That task completes only when a close request passes CanCloseAsync. Modal variants block the
 * caller on that wait through Task.Run. ShowAndDispose variants are started and left running, and
 * they dispose the view model once it closes. Dialog results are read from the view model after
 * the wait, inside a using block, so they are read before disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.AutoReplaceList.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.KeyCapture.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.Services
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings;
    using WordList = SyreVan.Grids.Storage.Grid3.Grids.WordList;
    using WordListItem = SyreVan.Grids.Storage.Grid3.Grids.WordListItem;

    /// <summary>
    /// The program's window manager. It creates the window asked for, holds it as an open window (with the window
    /// that opened it) until its view model asks to close, and hands back what the view model chose. A window that
    /// asks to close is closed only when each of its pages agrees (a page with unsaved changes may keep it open).
    /// Message boxes are windows too. Without a screen (the headless program) a window is logged when it opens and closes; a screen host puts it on
    /// screen when <see cref="WindowOpened"/> is raised and closes it through <see cref="CloseAsync"/>.
    /// </summary>
    public class WindowManager : IWindowManager, ITranslatedMessageBoxService
    {
        /// <summary>
        /// Guards _openWindows, because windows open and close from different threads.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Kept in opening order, so the newest window is last.
        /// </summary>
        private readonly List<OpenWindow> _openWindows = new List<OpenWindow>();

        /// <summary>Raised when a window opens, after it is held as open.</summary>
        public event EventHandler<ValueEventArgs<OpenWindow>> WindowOpened;

        /// <summary>The windows open now, the most recently opened last.</summary>
        public IReadOnlyList<OpenWindow> OpenWindows
        {
            // Returns a copy taken under the lock, so callers can enumerate it while windows keep
            // opening and closing.
            get { lock (_lock) return _openWindows.ToList(); }
        }

        /// <summary>Closes a window as its close box does: its view model is asked to close, with no result.</summary>
        public static Task<bool> CloseAsync(ClosableViewModelBase window) => window.RequestCloseWindow();

        /// <summary>Shows a window until its view model has asked to close and every page agreed.</summary>
        public async Task ShowWindowAsync(ClosableViewModelBase viewModel, ClosableViewModelBase parent)
        {
            var window = new OpenWindow(viewModel, parent);
            // A close request that any check refuses is cancelled through e.Cancel. The window
            // then stays open and its Closed task stays pending.
            AsyncCancelEventHandler onRequestClose = async (s, e) =>
            {
                if (!await CanCloseAsync(viewModel))
                {
                    e.Cancel = true;
                    return;
                }
                // Completing Closed is what releases the await in ShowWindowAsync below.
                window.SetClosed();
            };
            // The handler is attached before the window is listed or announced, so a close request
            // made straight after WindowOpened is still handled.
            viewModel.RequestClose += onRequestClose;
            lock (_lock)
            {
                _openWindows.Add(window);
            }
            Logger.Instance.Info($"Window opened: {window.Title}");
            // Raised outside the lock, so a handler can read OpenWindows without deadlocking.
            WindowOpened?.Invoke(this, new ValueEventArgs<OpenWindow>(window));
            try
            {
                // The finally block always detaches the handler and removes the window from the
                // list.
                await window.Closed;
            }
            finally
            {
                viewModel.RequestClose -= onRequestClose;
                lock (_lock)
                {
                    _openWindows.Remove(window);
                }
                Logger.Instance.Info($"Window closed: {window.Title}");
            }
        }

        /// <summary>
        /// Windows that are not browser windows always close. A browser window refuses while
        /// CanCloseWindow is false. After that, each page is asked in turn, and the first page that
        /// refuses stops the loop, so later pages are not asked.
        /// </summary>
        private static async Task<bool> CanCloseAsync(ClosableViewModelBase viewModel)
        {
            if (viewModel is not BrowserWindowViewModelBase browser)
            {
                return true;
            }
            if (!browser.CanCloseWindow)
            {
                return false;
            }
            // Takes both the open tabs and the page history. Distinct makes sure a page found in
            // both is asked only once.
            var pages = browser.Tabs.Items.Concat(browser.Tabs.PageManager.PageHistory).Distinct().ToList();
            foreach (var page in pages)
            {
                if (!await page.RequestCloseWindow())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Shows a window modally: the caller waits until it has closed (off the UI thread, which the window needs).</summary>
        private void ShowModal(ClosableViewModelBase viewModel, ClosableViewModelBase parent)
        {
            // Task.Run keeps the wait off the calling thread. GetAwaiter().GetResult() then blocks
            // the caller until the window has closed, and rethrows any exception as it is, not
            // wrapped.
            Task.Run(() => ShowWindowAsync(viewModel, parent)).GetAwaiter().GetResult();
        }

        private async Task ShowAndDispose(ClosableViewModelBase viewModel, ClosableViewModelBase parent)
        {
            // The view model is disposed only after its window has closed.
            using (viewModel)
            {
                await ShowWindowAsync(viewModel, parent);
            }
        }

        public async Task<PlatformMessageBoxResult> ShowAsync(string message, string windowTitle, PlatformMessageBoxButton messageBoxButton, PlatformMessageBoxResult defaultResult, Func<PlatformMessageBoxResult, string> getButtonText)
        {
            using (var box = new MessageBoxViewModel(windowTitle, message, messageBoxButton, defaultResult))
            {
                await ShowWindowAsync(box, null);
                // IsChosen tells whether a button was picked. If none was, as when the close box
                // is used, the box's closed result is returned.
                return box.IsChosen ? box.DialogResult : box.ClosedResult;
            }
        }

        public async Task<Tuple<PlatformMessageBoxResult, string>> ShowTextBoxAsync(string message, string windowTitle, string initialTextBoxText, string placeholderTextBoxText, bool textBoxIsPassword, PlatformMessageBoxButton messageBoxButton, PlatformMessageBoxResult defaultResult, Func<PlatformMessageBoxResult, string> getButtonText)
        {
            using (var box = new MessageBoxViewModel(windowTitle, message, messageBoxButton, defaultResult, true, initialTextBoxText, placeholderTextBoxText, textBoxIsPassword))
            {
                await ShowWindowAsync(box, null);
                // The text is returned alongside the button result, whichever button closed the
                // box.
                return Tuple.Create(box.IsChosen ? box.DialogResult : box.ClosedResult, box.Text);
            }
        }

        public Task ShowLorladexAccountSettings(BrowserWindowViewModelBase window)
        {
            // Opens Settings on the accounts tab and runs the Configure command of the first
            // account page the accounts view model holds.
            return ShowSettingsWindow(window, typeof(UserSettings.ViewModels.Accounts.AccountsViewModelBase), t => ((UserSettings.ViewModels.Accounts.AccountsViewModel)t).Lorladex.ConfigureCommand.Execute(null), null);
        }

        public string ShowVoices(UserLanguageSettings.UserLanguage languageSettings, UserLanguageSettings.VoiceSettings voiceSettings, SpeechVoiceInfo voice, BrowserWindowViewModelBase parent)
        {
            using (var window = new SingleTabBrowserWindowViewModel(w => new VoiceTabViewModel(w, languageSettings, voiceSettings, voice?.Language ?? languageSettings?.Language), @"\Resources\WindowIcons\voices.png"))
            {
                ShowModal(window, parent);
                // Falls back to the current voice's Id when the window did not close with a chosen
                // voice.
                return (window.DialogResult as VoiceResultViewModel)?.Id ?? voiceSettings.Id;
            }
        }

        public async Task<ISymbol> ShowPictureBrowser(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, Locale locale, string text, bool includeMyPictures, bool searchGridPictures, bool defaultToFrontFacing, ClosableViewModelBase parent, bool allowUnlicenced = true, int maxImageBytes = 180000, int maxImageSize = 500)
        {
            using (var window = new PictureBrowserWindowViewModel(editingContext, settings, locale, text, includeMyPictures, searchGridPictures, defaultToFrontFacing, allowUnlicenced, maxImageSize))
            {
                await ShowWindowAsync(window, parent);
                // The image is fetched after the window has closed, limited by the byte and pixel
                // caps.
                return await window.GetChosenImageAsync(maxImageBytes, maxImageSize);
            }
        }

        public Task<ISymbol> ShowPictureBrowser(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, Locale locale, string text, bool raiseExceptionOnError, bool defaultToFrontFacing, ClosableViewModelBase parent, bool addPeoplePath)
        {
            // Always searches both My Pictures and the grid pictures.
            return ShowPictureBrowser(editingContext, settings, locale, text, true, true, defaultToFrontFacing, parent);
        }

        public Task<ISymbol> ShowPictureBrowser(ClosableViewModelBase windowOwner)
        {
            // Opens with no editing context, settings, locale or search text.
            return ShowPictureBrowser(null, null, null, null, true, false, false, windowOwner);
        }

        public ISymbol ShowPictureEditor(GridEditingContext editingContext, GridSetSettings.PictureSearchSettings settings, ISymbol current, Color monochromeSymbolColor, Locale locale, bool searchGridPictures, ClosableViewModelBase parent)
        {
            using (var window = new DialogWindowViewModel<ISymbol>(StringTranslator.T("Picture Editor", "Picture Editor Window"), current))
            {
                ShowModal(window, parent);
                return window.DialogResult;
            }
        }

        public GridEditorViewModelBase FindGridEditorViewModel()
        {
            // Looks at the windows that opened other windows, keeps the grid windows whose active
            // view is the editor, and returns the first in opening order, or null.
            return OpenWindows.Select(w => w.Parent).OfType<GridWindowViewModelBase>()
                .Select(w => w.ActiveView as GridEditorViewModelBase)
                .FirstOrDefault(e => e != null);
        }

        public async Task<T> ShowOpenFileDialog<T>(ClosableViewModelBase parent, IEnumerable<FileExtensionInfo> fileExtensions, string allExtensionsLabel, string defaultPath, Func<string, T> createResult, BrowserTabViewModelBase tab, object triggerButton) where T : SearchResultViewModelBase
        {
            var path = await ShowOpenFileDialog(parent, fileExtensions, allExtensionsLabel, typeof(T), defaultPath, null, triggerButton);
            // A null path means no file was chosen, so there is no result.
            if (path == null)
            {
                return null;
            }
            T result;
            try
            {
                // Only exceptions that PersisterExceptionHandler classes as file errors are caught
                // here. Any other exception propagates to the caller.
                result = createResult(path);
            }
            catch (Exception e) when (PersisterExceptionHandler.IsFileException(e))
            {
                // A file that does not open as what was asked for (a text file named .gridset) is refused, not opened.
                Logger.Instance.Warn($"'{path}' was not opened: {e.Message}");
                // The message names only the file, not its folder.
                await ShowAsync(string.Format(StringTranslator.T("'{0}' is not a grid set.", "Add Grid Set Window"), System.IO.Path.GetFileName(path)), null, PlatformMessageBoxButton.OK, PlatformMessageBoxResult.OK, null);
                return null;
            }
            // With a tab given, its items are replaced by the single result, which is then
            // selected.
            if (result != null && tab != null)
            {
                tab.Items.Clear();
                tab.Items.Add(result);
                tab.SelectedItem = result;
            }
            return result;
        }

        public async Task<string> ShowOpenFileDialog(ClosableViewModelBase parent, IEnumerable<FileExtensionInfo> fileExtensions, string allExtensionsLabel, Type associatedType, string defaultPath, string title, object triggerButton)
        {
            using (var dialog = new FileDialogViewModel(title ?? StringTranslator.T("Open"), fileExtensions, defaultPath, false))
            {
                await ShowWindowAsync(dialog, parent);
                // DialogResult is the chosen path, or null when nothing was chosen.
                return dialog.DialogResult;
            }
        }

        public async Task ShowSaveFileDialog(ClosableViewModelBase parent, Func<string, Task<bool>> saveCallback, IEnumerable<FileExtensionInfo> fileExtensions, string defaultFileName, string title, object triggerButton)
        {
            using (var dialog = new FileDialogViewModel(title ?? StringTranslator.T("Save"), fileExtensions, defaultFileName, true))
            {
                await ShowWindowAsync(dialog, parent);
                // The save callback runs only when a file name was chosen.
                if (dialog.DialogResult != null)
                {
                    await saveCallback(dialog.DialogResult);
                }
            }
        }

        public void ShowAutoReplaceWindow(GridEditingContext editingContext, DictionariesViewModel parent)
        {
            // Started without awaiting. ShowAndDispose disposes the window after it closes.
            _ = ShowAndDispose(AutoReplaceListTabViewModel.CreateBrowserWindowViewModel(editingContext), parent.Window);
        }

        public async Task<Color?> ShowColorBrowser(Color initialColor, bool allowTransparency, ClosableViewModelBase parent)
        {
            using (var dialog = new DialogWindowViewModel<Color?>(StringTranslator.T("Colours"), initialColor))
            {
                await ShowWindowAsync(dialog, parent);
                return dialog.DialogResult;
            }
        }

        public Color? ShowScreenColorPicker()
        {
            using (var dialog = new DialogWindowViewModel<Color?>(StringTranslator.T("Pick a colour from the screen"), null))
            {
                ShowModal(dialog, null);
                return dialog.DialogResult;
            }
        }

        public async Task ShowSingleTabBrowserWindowAsync(SingleTabBrowserWindowViewModel window, ClosableViewModelBase parent = null, int? windowWidthHint = null, bool deferExecution = false)
        {
            if (deferExecution)
            {
                // Yielding lets the caller carry on before the window is opened.
                await Task.Yield();
            }
            await ShowWindowAsync(window, parent);
        }

        public Task ShowInlineTabsBrowserWindow<TViewModel>(TViewModel viewModel, ClosableViewModelBase parent) where TViewModel : BrowserWindowViewModelBase => ShowWindowAsync(viewModel, parent);

        public Task ShowCommandBrowser(SelectCommandWindowViewModel viewModel, ClosableViewModelBase parent) => ShowWindowAsync(viewModel, parent);

        public void ShowUsersWindow(UsersWindowTab selectedTab)
        {
            _ = ShowAndDispose(new UsersWindowViewModel(selectedTab), null);
        }

        public Task ShowBrowserWindow<TViewModel>(TViewModel viewModel, ClosableViewModelBase parent) where TViewModel : BrowserWindowViewModelBase => ShowWindowAsync(viewModel, parent);

        public async Task ShowSettingsWindow(ClosableViewModelBase parent, Type initialTab, Action<BrowserTabViewModelBase> callback, GridEditingContext editingContext, IEnumerable<string> gridSetLanguages = null, bool inEditor = false)
        {
            using (var window = new SettingsWindowViewModel(editingContext, gridSetLanguages, inEditor))
            {
                // The settings window's own Show selects the starting tab and runs the callback on
                // it.
                await window.Show(parent, initialTab, callback);
            }
        }

        public async Task ShowAddGridSetWindow(GridWindowViewModelBase parent, GridExplorerViewModelBase explorer)
        {
            using (var window = new AddGridSetWindowViewModel(explorer))
            {
                await ShowWindowAsync(window, parent);
                // The grid set the window closed with (a file, a copy, a blank one) is added to the explorer under its new name.
                if (window.DialogResult is GridSetResultViewModel gridSet)
                {
                    // Runs only after the window has closed, and only for a grid-set result.
                    await explorer.DoImportAsync(gridSet);
                }
            }
        }

        public Task ShowSharedGridSetCategoriesWindow(BrowserTabViewModelBase parent, Func<BrowserWindowViewModelBase, EditSharedGridSetCategoriesTabViewModel> createViewModel)
        {
            // Shows the window in the tab's own window and disposes it when it closes.
            return ShowAndDispose(new SingleTabBrowserWindowViewModel(createViewModel), parent.Window);
        }

        public HelpTabViewModelBase CreateHelpTabViewModel(BrowserWindowViewModelBase parent) => new HelpTabViewModel(parent);

        public WordListEditorTabViewModelBase CreateWordListEditorTabViewModel(WordList wordList, GridEditingContext editingContext, SingleTabBrowserWindowViewModel parent, WordListItem selection, bool addNew = false)
        {
            return new WordListEditorTabViewModel(wordList, editingContext, parent, selection, addNew);
        }

        public SoundBrowserWindowViewModelBase CreateSoundBrowserWindowViewModel() => new SoundBrowserWindowViewModel();

        public SingleTabBrowserWindowViewModel CreateKeyCaptureWindowViewModel(CaptureKeys mode)
        {
            return new SingleTabBrowserWindowViewModel(w => new KeyCaptureTabViewModel(w, mode), @"\Resources\WindowIcons\keyboard.png");
        }
    }

    /// <summary>A window the window manager holds open.</summary>
    public sealed class OpenWindow
    {
        /// <summary>
        /// RunContinuationsAsynchronously keeps the awaiting code in ShowWindowAsync from running
        /// inline inside SetClosed, which is called from within the close handler.
        /// </summary>
        private readonly TaskCompletionSource<bool> _closed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal OpenWindow(ClosableViewModelBase viewModel, ClosableViewModelBase parent)
        {
            ViewModel = viewModel;
            Parent = parent;
        }

        public ClosableViewModelBase ViewModel { get; }

        public ClosableViewModelBase Parent { get; }

        /// <summary>
        /// Uses the browser window's title, then a dialog's title, then the view model's type name.
        /// </summary>
        public string Title => (ViewModel as BrowserWindowViewModelBase)?.WindowTitle ?? (ViewModel as IDialogWindow)?.Title ?? ViewModel.GetType().Name;

        public Task Closed => _closed.Task;

        /// <summary>
        /// TrySetResult makes a repeated close harmless: only the first call completes the task.
        /// </summary>
        internal void SetClosed() => _closed.TrySetResult(true);
    }
}
