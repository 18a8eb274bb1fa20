/*
 * Shows the message-bank recordings for the selected language as a grouped, searchable list and
 * holds file changes back until the settings are saved. Search reads from the CachedRepository on
 * a background task. It flags recordings that share a transcription, turns each recording into one
 * row per category tag, sorts the rows and hands them to ResultPanel. Removing and importing
 * update the cache at once, so the list refreshes straight away, and they queue EditAction objects
 * that OnSave runs in order. The details, add and import flows open single-tab browser windows and
 * search again once those windows close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Collections;
using SyreVan.Grids.Grid3.Framework.ErrorHandling;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.MultilingualComponents;
using SyreVan.Grids.Grid3.Framework.UI.Services;
using SyreVan.Grids.Grid3.Framework.UI.Services.Messaging;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.MessageBanking;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;
using SyreVan.Common;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Text.MessageBanking;
using StringTranslator = SyreVan.Translation.StringTranslator;
using IWindowManager = SyreVan.Grids.Grid3.Modules.Windows.Framework.Services.IWindowManager;
using SyreVan.Grids.Grid3.Framework.Licencing;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public class MessageBankRecordingsViewModel : SettingsWindowLanguageTabViewModelBase
    {
        /// <summary>
        /// A null or empty category is shown under the top-level caption; any other tag is shown as
        /// it is, so "" becomes the translated "Top-level messages" and "Family" stays "Family".
        /// </summary>
        internal static string GetCaptionForCategory(string category) => string.IsNullOrEmpty(category) ? _rootCategoryCaption : category;

        private static readonly string _uncategorised = StringTranslator.T("Uncategorised", "Speech Settings");
        private static readonly string _rootCategoryCaption = StringTranslator.T("Top-level messages", "Speech Settings");

        /// <summary>
        /// Set inside the background task in Search and read by VoiceBankHeader, which is notified
        /// right after the count is set.
        /// </summary>
        private int _voiceBankCount = 0;
        /// <summary>
        /// Pending file edits in the order they were made. Remove and ImportMessageBankFile fill it
        /// through AddToActionQueue, OnSave drains it, and CheckAndConfirmUnsavedChanges reads it.
        /// </summary>
        private Queue<EditAction<FileData>> _actionQueue;
        public string TranscriptionHeader => StringTranslator.T("Transcription", "Language Settings");
        public string FilenameHeader => StringTranslator.T("Filename", "Language Settings");
        public string CategoryHeader => StringTranslator.T("Category", "Language Settings");
        public string ClearLabel => StringTranslator.T("Remove All", "Language Settings");
        public string DeleteLabel => StringTranslator.T("Delete", "Language Settings");

        public ListenAudioViewModel ListenViewModel { get; }

        public override string Name => StringTranslator.T("Message banking", "Language Settings");

        /// <summary>
        /// With no voice-bank recordings, Windows shows the plain "Message" header and other
        /// platforms get null. Otherwise the count is put into a plural-aware sentence whose
        /// wording depends on the licence state, and on Windows that sentence is wrapped inside
        /// "Message (...)".
        /// </summary>
        public string VoiceBankHeader
        {
            get
            {
                if (_voiceBankCount == 0)
                {
                    if (PlatformUtility.PlatformType == PlatformType.Windows)
                    {
                        return StringTranslator.T("Message", "Language Settings");
                    }

                    return null;
                }
                // The licence lookup happens only when the count is nonzero, and it uses the
                // language currently selected in the parent window.
                var licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
                bool isUnknownState = licenceManager.GetVoiceBankingLicence(Parent.Languages.Selected.Language).LicenceState == LicenceStates.UnknownError;
                string text = StringTranslator.GetPlural(isUnknownState ? StringTranslator.T("{0} recordings in voice bank not shown", "Language Settings") : StringTranslator.T("{0} recordings in voice bank not licenced or shown", "Language Settings"), _voiceBankCount);
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    text = string.Format(StringTranslator.T("Message ({0})", "Language Settings"), text);
                }

                return text;
            }
        }
        public override bool CanScroll => false;

        public override BrowserSelectionMode SelectionMode => BrowserSelectionMode.Extended;

        /// <summary>
        /// Both selection flags are recomputed on SelectedItem change notifications, and the
        /// commands below use them to enable themselves.
        /// </summary>
        [DependsOn(nameof(SelectedItem))]
        public bool HasSelectedItems => ResultPanel.SelectedResults.Count > 0;

        [DependsOn(nameof(SelectedItem))]
        public bool HasSingleSelectedItem => ResultPanel.SelectedResults.Count == 1;

        private CachedRepository _cachedRepository;
        public CachedRepository CachedRepository => _cachedRepository;

        public MessageBankRecordingsViewModel(SettingsWindowViewModelBase parent, GridEditingContext editingContext = null)
            : base(parent, editingContext)
        {
            SearchBar = new SearchBarViewModel(this);
            // The three delegates are evaluated only when listening starts, so they pick up the
            // language, selection and voice in effect at that moment rather than at construction.
            ListenViewModel = new ListenAudioViewModel(() => GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.MessageBankingRecordings, GridApp.User, Parent.Languages.Selected.Language), () =>
            {
                // The first selected result is cast straight to MessageBankSearchResultViewModel,
                // so playback relies on every row in this panel being of that type.
                MessageBankSearchResultViewModel item = (MessageBankSearchResultViewModel)ResultPanel.SelectedResults.FirstOrDefault();
                return item.Model;
            }, () => Parent.Languages.Selected.PublicVoice);
            // Rows are grouped by GroupName, which Search fills with the category caption.
            CreateGroupedItems().SetGroupDescription(x => x.GroupName);
            _actionQueue = new Queue<EditAction<FileData>>();
            _cachedRepository = new CachedRepository();
            // The repository must exist before this first search, because Search returns early
            // while _cachedRepository is null.
            Search(true);
        }

        /// <summary>
        /// Choosing items opens the details screen when exactly one row is selected. It always
        /// returns Cancel, so choosing never counts as a final selection.
        /// </summary>
        internal override Task<BrowserItemChosenResult> BrowserItemsChosen(IList<SearchResultViewModelBase> results)
        {
            if (DetailsCommand.CanExecute(null))
            {
                DetailsCommand.Execute(null);
            }
            return Task.FromResult(BrowserItemChosenResult.Cancel);
        }

        /// <summary>
        /// Enabled only for a single selected row; when the details screen reports a result, the
        /// list is searched again.
        /// </summary>
        public ICommand DetailsCommand => _detailsCommand ?? (_detailsCommand = new DelegateCommand(async () =>
        {
            RecordingStreamItem item = (ResultPanel.SelectedResults.FirstOrDefault() as MessageBankSearchResultViewModel)?.Model;
            if (item != null && await ShowDetailsScreen(item, FolderSource.Recordings, false))
            {
                Search(true);
            }
        }, () => HasSingleSelectedItem).WithNotifier(this, AddDisposable, x => x.HasSelectedItems));

        private ICommand _detailsCommand;

        /// <summary>
        /// Returns true when the details window ended with any non-null DialogResult. The window is
        /// disposed once it has closed.
        /// </summary>
        public async Task<bool> ShowDetailsScreen(RecordingStreamItem item, FolderSource sourceFolder, bool isNew)
        {
            using (var singleTabWindow = new SingleTabBrowserWindowViewModel(w => new MessageDetailsViewModel(w, item, this, previousPage: null, folderSource: sourceFolder, isNew: isNew), @"\Resources\WindowIcons\grid3.png", new Size(700, 570)))
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync(singleTabWindow, Window);
                return singleTabWindow.DialogResult != null;
            }
        }

        /// <summary>
        /// The prompt counts rows, and a recording tagged with several categories has one row for
        /// each tag. On Yes each row queues a removal and drops the recording from the cache, so
        /// the refreshed list no longer shows it before save.
        /// </summary>
        private async Task Remove(Collection<SearchResultViewModelBase> results, string prompt)
        {
            var result = await MessageBoxUtility.ShowAsync(StringTranslator.GetPlural(StringTranslator.T("Are you sure you want to remove {0} messages?", "Language Settings"), results.Count), prompt, PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No);
            if (result == PlatformMessageBoxResult.Yes)
            {
                // Stays disabled until the following Search finishes and finds rows.
                ClearCommand.IsEnabled = false;
                foreach (var searchResult in results)
                {
                    var item = (searchResult as MessageBankSearchResultViewModel)?.Model;
                    if (item != null)
                    {
                        AddToActionQueue(new RemoveFileAction(Parent.Languages.Selected.Language, item.Item.Mp3FileName));
                        _cachedRepository.RemoveRecording(Parent.Languages.Selected.Language, item.Item.Mp3FileName);
                    }
                }
                Search(true);
            }
        }

        public ICommand RemoveCommand => _removeCommand ?? (_removeCommand = new DelegateCommand(
            async () => await Remove(ResultPanel.SelectedResults, StringTranslator.T("Remove", "Language Settings")),
            () => HasSelectedItems).WithNotifier(this, AddDisposable, x => x.HasSelectedItems));
        private ICommand _removeCommand;

        /// <summary>
        /// Starts disabled and is turned on only by a completed Search that produced at least one
        /// row.
        /// </summary>
        public RelayCommand ClearCommand => _clearCommand ?? (_clearCommand = new RelayCommand(
            async () => await Remove(ResultPanel.Results, StringTranslator.T("Remove All", "Language Settings")))
            { IsEnabled = false });
        private RelayCommand _clearCommand;

        protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
        {
            Search(true);
        }

        /// <summary>
        /// Runs the queued actions first in, first out, so an add followed by a remove of the same
        /// file happens in that order. The queue is empty afterwards.
        /// </summary>
        public override void OnSave()
        {
            while (_actionQueue.Count > 0)
            {
                EditAction<FileData> action = _actionQueue.Dequeue();
                action.Execute(null);
            }
        }

        /// <summary>
        /// The language and search text are read on the calling thread before the work moves to a
        /// background task.
        /// </summary>
        protected override void Search(CancellationToken cancellationToken)
        {
            ClearCommand.IsEnabled = false;
            string language = Parent.Languages.Selected.Language;
            if (_cachedRepository == null)
            {
                return;  //Should be impossible, but just to be safe.
            }

            ResultPanel.IsLoading = true;

            string searchText = SearchBar == null ? string.Empty : SearchBar.SearchText;
            Task.Run(() =>
            {
                _voiceBankCount = _cachedRepository.GetVoiceBankRecordingsCount(Parent.Languages.Selected.Language);
                NotifyOfPropertyChange(nameof(VoiceBankHeader));

                List<RecordingStreamItem> filteredRecordings = string.IsNullOrEmpty(searchText) ?
                   _cachedRepository.GetCachedRepository(language).Values.ToList() : _cachedRepository.GetFilteredCachedRecordings(searchText, language).ToList();

                // Set only when the search was not cancelled and found nothing; this method never
                // sets it back to false.
                if (!cancellationToken.IsCancellationRequested && filteredRecordings.Count == 0)
                {
                    NoSearchResults = true;
                }

                // Any transcript shared by two or more recordings is marked, so two recordings
                // both transcribed "Hello" are each shown as duplicates.
                List<string> duplicateTranscriptions = filteredRecordings.GroupBy(x => x.Item.Transcript)
                    .Where(g => g.Count() > 1)
                    .Select(y => y.Key).ToList();

                List<MessageBankSearchResultViewModel> bulkResults = new List<MessageBankSearchResultViewModel>();
                foreach (RecordingStreamItem result in filteredRecordings)
                {
                    bool isDuplicate = duplicateTranscriptions.Contains(result.Item.Transcript);

                    // Each category tag becomes its own row. An empty tag gets the top-level
                    // caption and sort order -1, and named tags get 0. For example, tags "" and
                    // "Family" give two rows, with the top-level row sorted first.
                    List<MessageBankSearchResultViewModel> categories = result.Item.CategoryTags.Select(tag => { return new MessageBankSearchResultViewModel(result, isDuplicate, GetCaptionForCategory(tag), string.IsNullOrEmpty(tag) ? -1 : 0); }).ToList();
                    // A recording with no tags still appears once, under the Uncategorised caption
                    // with sort order 1, so it sorts after every tagged row.
                    if (!categories.Any())
                    {
                        categories.Add(new MessageBankSearchResultViewModel(result, isDuplicate, _uncategorised, 1));
                    }

                    bulkResults.AddRange(categories);
                }

                SyreVan.Text.LocaleStringComparer comparer = GridApp.Locales[language].GetStringComparer(false, true);
                // Rows are sorted by sort order, then by group and caption using the selected
                // language's locale comparer.
                bulkResults = bulkResults.OrderBy(r => r.SortOrder).ThenBy(r => r.GroupName, comparer).ThenBy(r => r.Caption, comparer).ToList();

                // When the panel has finished adding rows, ClearCommand is enabled on the UI
                // thread only if there are rows.
                ResultPanel.Add(cancellationToken, bulkResults, onComplete: () =>
                {
                    InvokeOnUIThread(() => ClearCommand.IsEnabled = bulkResults.Any());
                });
            });
        }

        /// <summary>
        /// Opens the recording browser for this view model and searches again only if that window's
        /// current page ended with a selection.
        /// </summary>
        public RelayCommand AddCommand => _addCommand ?? (_addCommand = new RelayCommand(async p =>
        {
            using (var singleTabWindow = new SingleTabBrowserWindowViewModel(w => new MessageBankRecordingBrowserViewModel(w, this), @"\Resources\WindowIcons\grid3.png", new Size(700, 570)))
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync(singleTabWindow, Window);
                if (singleTabWindow.Tabs.CurrentPage.ResultPanel.SelectedResults.Any())
                {
                    Search(true);
                }
            }
        }));
        private RelayCommand _addCommand;

        /// <summary>
        /// Imports media files into the temporary archive folder and then queues each extracted
        /// recording as a pending addition.
        /// </summary>
        public async Task ImportMessageBankFile(List<IMediaFileResult> files)
        {
            NoSearchResults = false;
            ResultPanel.IsLoading = true;
            IArchiveFolder tempFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.Temp);
            var language = Parent.Languages.Selected.Language;
            var importFileList = new List<string>();
            var countFailed = 0;

            bool actionSuccess = await PersisterExceptionHandler.TryActionWithRetry(async () =>
            {
                // The converter runs on the thread pool inside the retry handler, so every retry
                // reopens the streams of all files. Existing recordings are passed in keyed by MP3
                // file name without its extension, and failures are counted through countFailed.
                importFileList = await Task.Run(() => MessageBankToGrid3Converter.Import(new List<FileData>(files.Select(x => FileData.FromStream(x.FileName, x.GetStream()))), tempFolder, _cachedRepository.GetCachedRepository(language).ToDictionary(r => System.IO.Path.GetFileNameWithoutExtension(r.Value.Item.Mp3FileName), r => r.Value.Item), PlatformUtility.CrossPlatformEncoding, ref countFailed));
            }, StringTranslator.T("Failed to import this message bank. Would you like to try again?", "Language Settings"));
            string invalidFormatImportString = StringTranslator.T("{0} recordings were not imported due to an invalid format.", "Language Settings");

            if (importFileList.Count > 0)
            {
                foreach (string filename in importFileList)
                {
                    IArchiveEntry entry = tempFolder.GetEntry(filename);
                    // A name the converter returned but the temp folder cannot find counts as a
                    // failure and is skipped.
                    RecordingItem recordingItem = entry == null ? null : MessageBankTagging.TryParse(entry);
                    if (entry == null)
                    {
                        countFailed += 1;
                        continue;
                    }

                    // When only one file was imported, the details screen opens on the temp folder
                    // as a new recording and the method ends there. Nothing is queued here and no
                    // summary message is shown.
                    if (importFileList.Count == 1)
                    {
                        await ShowDetailsScreen(new RecordingStreamItem(recordingItem, null), FolderSource.Temp, true);
                        Search(true);
                        return;
                    }

                    // With several files, each entry's content is read into FileData, queued as an
                    // AddFileAction and added to the cache. The temp entry is then deleted.
                    using (var stream = entry.Read())
                    {
                        FileData file = FileData.FromStream(entry.FullName, stream);
                        AddToActionQueue(new AddFileAction(language, file));
                        _cachedRepository.AddRecording(language, recordingItem, file);
                    }
                    entry.Delete(false);
                }

                Search(true);
                // Shows a success message when there were no failures, and otherwise the number
                // that failed.
                if (countFailed == 0)
                {
                    await MessageBoxUtility.ShowAsync(StringTranslator.GetPlural(StringTranslator.T("{0} recordings were successfully imported.", "Language Settings"), importFileList.Count));
                }
                else
                {
                    await MessageBoxUtility.ShowAsync(StringTranslator.GetPlural(invalidFormatImportString, countFailed));
                }
            }
            else
            {
                // Nothing came back, so messages are shown only when the import action itself
                // succeeded rather than being abandoned in the retry handler.
                Search(true);
                if (actionSuccess)
                {
                    if (countFailed > 0)
                    {
                        await MessageBoxUtility.ShowAsync(StringTranslator.GetPlural(invalidFormatImportString, countFailed));
                    }
                    else if (countFailed == 0)
                    {
                        // Reached when the import succeeded with no failures but produced no
                        // files.
                        await MessageBoxUtility.ShowAsync(StringTranslator.T("No recordings were found to import.", "Language Settings"));
                    }
                }
            }
        }

        public void AddToActionQueue(EditAction<FileData> action)
        {
            _actionQueue.Enqueue(action);
        }

        /// <summary>
        /// Only pending additions trigger the discard prompt; queued removals alone let the tab
        /// close without asking.
        /// </summary>
        public override async Task<bool> CheckAndConfirmUnsavedChanges()
        {
            return !_actionQueue.OfType<AddFileAction>().Any() || await CanCloseDespiteUnsavedChanges(StringTranslator.T("You will lose unsaved recordings. Are you sure you want to discard your changes?", "General"));
        }
    }
}
