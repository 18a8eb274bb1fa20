/*
 * Holds one user's services and caches. The constructor finds the user's sync folder and builds a
 * folder watcher, the grid set collection and a Dropbox manager that uses both. It then attaches
 * the event handlers and a large file manager, starts syncing, and builds the indicator and
 * rest-state services. Locale-keyed caches create phrase repositories, predictors, spellers and
 * message bank repositories through factories on first request. Each is registered for disposal
 * along with this object. Recording files that change locally update that locale's message bank on
 * a task factory that runs at most three tasks at once. Remote sync events only refresh the user's
 * sync icon. Phone, message, contact, navigation and temporary-settings services are created on
 * first access.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Threading;
using SyreVan.Grids.Grid3.Modules.GridEditor.Contributors.EditOperations.Prediction;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Modules.Windows.Dashboard.ViewModels;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Conversion.BrariNia;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;
using SyreVan.Text.MessageBanking;
using SyreVan.Text.Phrases;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.Speller;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Sms;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Input;

namespace SyreVan.Grids.Grid3
{
    public class UserServices : DisposableBase
    {
        private readonly UserViewModel _user;
        private ContactCacheManager _userContacts;
        private MessageCacheManager _userMessages;
        private TemporarySettings _temporarySettings;
        private IGridPhoneService _gridPhoneService;
        private NavigationService _navigationService;

        public UserServices(UserViewModel user)
        {
            _user = user;

            var folder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveUserContentType.Phrases, _user);
            // The sync root is the parent of the Phrases archive folder, so a phrases folder at
            // X/Phrases gives X. If that folder has an empty full name, the user's own folder path
            // is used.
            var grid3UserFolderPath = !string.IsNullOrEmpty(folder.FullName) ? Path.GetDirectoryName(folder.FullName) : _user.FolderPath;
            var syncFolder = GridApp.DataStore.GetFolder(grid3UserFolderPath, false, ArchiveMode.Update);

            // The order matters: the watcher and UserGridSets are made first because
            // DropboxManager takes the watcher and the grid sets' LocalFileStateManager.
            SynchronisedFolderWatcher = AddDisposable(GridApp.DataStore.CreateFolderWatcher(syncFolder));

            UserGridSets = AddDisposable(new GridSetArchiveCollection(_user, this));

            DropboxManager = AddDisposable(new DropboxManager(_user, syncFolder, UserGridSets.LocalFileStateManager, SynchronisedFolderWatcher, DropboxAccountUtility.DropboxUnauthorizedNotification));

            // Each remove lambda is passed along with its add lambda so the handler can be
            // detached again through the disposable mechanism.
            AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => DropboxManager.RemoteFileEvent += x, x => DropboxManager.RemoteFileEvent -= x, OnRemoteFileEvent);
            AddDisposableEventHandler<EventHandler>(x => DropboxManager.IsWaitingChanged += x, x => DropboxManager.IsWaitingChanged -= x, OnRemoteWaitingChanged);
            AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => SynchronisedFolderWatcher.Changed += x, x => SynchronisedFolderWatcher.Changed -= x, OnLocalFileChangeEvent);

            AddDisposable(new LargeFileManager(this));

            // Syncing starts only after the remote and local handlers are attached.
            DropboxManager.RestartSync();

            IndicatorStatus = new IndicatorStatusService().WithInitalizedIndicatorStatus(_user.Settings);
            var service = ServiceContainer.GlobalInstance.GetService<IAuditoryFeedback>();
            // The voice-recognition check is passed as a method, so RestStateService can call it
            // again each time rather than getting a fixed value.
            RestStates = new RestStateService(IndicatorStatus, service, IsVoiceRecognitionAccessEnabled);
        }

        internal DropboxManager DropboxManager { get; }

        internal GridSetArchiveCollection UserGridSets { get; }

        internal IFolderWatcher SynchronisedFolderWatcher { get; }
        public RestStateService RestStates { get; }

        /// <summary>
        /// Shared by every local change event. Its scheduler lets at most three message bank
        /// updates run at once, and further ones wait in a queue.
        /// </summary>
        private readonly TaskFactory _limitedConcurrencyTaskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(3));

        public IndicatorStatusService IndicatorStatus { get; }

        #region Local file watching event handler

        // The local file change event handler handles monitoring of file changes to trigger updates in a message bank manager
        // Files can be added, removed or updated


        private void OnLocalFileChangeEvent(object sender, FileEventArgs e)
        {
            // Only files that SyncFileFilter classes as recordings are handled; every other change
            // is ignored.
            if (SyncFileFilter.IsRecording(e.Name))
            {
                _limitedConcurrencyTaskFactory.StartNew(() => ModifyMessageBankRepository(e));
            }
        }

        private void ModifyMessageBankRepository(FileEventArgs e)
        {
            Locale locale;
            
            // The first five characters of the name are the locale key, so "en-GB/…" looks up
            // "en-GB". Files for locales that are not loaded are ignored.
            if (GridApp.Locales.TryGetValue(e.Name.Substring(0, 5), out locale) == false)
            {
                return;
            }

            // Deleted files are removed by file name, in_sync files are added or updated, and
            // files in any other sync state are left alone.
            if (e.SyncState == FileSyncState.deleted)
            {
                GetMessageBankRepository(locale).DeleteRecording(Path.GetFileName(e.Name));
            }
            else if (e.SyncState == FileSyncState.in_sync)
            {
                using (var folder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveLanguageContentType.RecordedMessages, _user, locale.Name))
                {
                    var messageBank = GetMessageBankRepository(locale);
                    // .zip and .zipx archives are expanded into many recordings. Any other file is
                    // one recording.
                    if (e.Name.EndsWith(".zipx") || e.Name.EndsWith(".zip"))
                    {
                        // The global lock is held for the whole read of the archive entry.
                        using (GlobalReadWriteLock.Acquire())
                        {
                            var entry = folder.GetEntry(Path.GetFileName(e.Name));
                            if (entry == null)
                            {
                                return;
                            }

                            using (var stream = entry?.Read())
                            {
                                try
                                {
                                    using (var zipFolder = new CompressedArchiveFolder(entry.FullName, stream, ArchiveMode.Read, false, null, ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().GetLocalEncoding(false)))
                                    {
                                        var entries = zipFolder.GetEntries(false); // not messing around with nested zip folders

                                        // Each top-level .mp3 becomes a recording whose transcript
                                        // is parsed from its file name, with its path made from
                                        // the archive name plus the entry name.
                                        var messages = entries.Where(x => Path.GetExtension(x.Name) == ".mp3").ToList().Select(x => new RecordingItem(MessageBankTagging.GetTranscriptFromFilename(x.Name), Path.Combine(zipFolder.Name, x.Name), null, null));
                                        messageBank.CreateOrUpdateRecordings(messages);
                                    }
                                }
                                catch (InvalidDataException ex)
                                {
                                    // A corrupt archive is logged and skipped, so the other files
                                    // in the queue still get processed.
                                    Logger.Instance.Warn($"Error opening zip file: {entry.FullName} : {ex}");
                                }
                            }
                        }
                    }
                    else
                    {
                        var entry = folder.GetEntry(Path.GetFileName(e.Name));
                        if (entry != null)
                        {
                            // A single file is turned into a recording by
                            // MessageBankTagging.TryParse, then added or updated.
                            messageBank.CreateOrUpdateRecording(MessageBankTagging.TryParse(entry));
                        }
                    }
                }
            }
        }

        #endregion Local file watching event handler

        #region Remote file change event handler

        private void OnRemoteFileEvent(object sender, FileEventArgs e)
        {
            // Remote file events and changes to the waiting state only refresh the user's sync
            // icon.
            _user.UpdateSyncStateIcon();
        }

        private void OnRemoteWaitingChanged(object sender, EventArgs e)
        {
            _user.UpdateSyncStateIcon();
        }

        #endregion Remote file change event handler


        /// <summary>
        /// Gets or creates the object for a locale, keyed by locale name, while holding a lock on
        /// the given cache. A new object is registered for disposal with this instance. When
        /// cacheSingleInstance is set, every cached predictor is disposed and _predictors is
        /// emptied before the new one is added. GetPredictor is the only caller that sets this
        /// flag, and it passes _predictors, so at most one predictor stays cached.
        /// </summary>
        private T GetLocaleObject<T>(Locale locale, IDictionary<string, T> cache, Func<Locale, T> create, bool cacheSingleInstance = false) where T : class, IDisposable
        {
            lock (cache)
            {
                if (!cache.ContainsKey(locale.Name))
                {
                    if (cacheSingleInstance)
                    {
                        foreach (var other in _predictors)
                        {
                            other.Value.Dispose();
                        }

                        _predictors.Clear();
                    }
                    
                    cache[locale.Name] = AddDisposable(create(locale));
                }

                return cache[locale.Name];
            }
        }

        /// <summary>
        /// Removes entries one at a time until FirstOrDefault returns the default pair, whose Key
        /// is null, which means the dictionary is empty. Each repository is disposed before it is
        /// removed.
        /// </summary>
        public void UnloadPhraseRepositories()
        {
            while (true)
            {
                var item = _phraseRepositories.FirstOrDefault();
                if (item.Key == null)
                {
                    break;
                }

                item.Value.Dispose();
                _phraseRepositories.Remove(item.Key);
            }
        }

        public IPhraseRepository GetPhraseRepository(Locale locale)
        {
            return GetLocaleObject(locale, _phraseRepositories, l => ServiceProvider.CreateService<ILocaleFactory>().CreatePhraseRepository(l, _user));
        }

        public IPredictor GetPredictor(Locale locale)
        {
            // On WinRT only one predictor is kept at a time. Asking for a new locale disposes the
            // previous locale's predictor.
            var shouldOnlyCacheOneInstance = PlatformUtility.PlatformType == PlatformType.WINRT;
            return GetLocaleObject(locale, _predictors, l => ServiceProvider.CreateService<ILocaleFactory>().CreatePredictor(l, _user), shouldOnlyCacheOneInstance);
        }

        public ISpeller GetSpeller(Locale locale)
        {
            return GetLocaleObject(locale, _spellers, l => ServiceProvider.CreateService<ISpellerFactory>().CreateSpeller(l, _user));
        }

        /// <summary>
        /// If creation fails, the error is logged and a dummy repository is returned. The dummy is
        /// not cached, so the next call tries to create the real one again.
        /// </summary>
        public IMessageBankRepository GetMessageBankRepository(Locale locale)
        {
            try
            {
                return GetLocaleObject(locale, _messageBankRepositories, l => ServiceProvider.CreateService<ILocaleFactory>().CreateMessageBankRepository(l, _user));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Error getting Message bank repository: " + ex);
                return ServiceProvider.CreateService<ILocaleFactory>().CreateDummyMessageBankRepository();
            }
        }


        public IGridPhoneService GetGridPhoneService()
        {
            // Created on first call and registered for disposal. Later calls return the same
            // instance.
            return _gridPhoneService ?? (_gridPhoneService = AddDisposable(ServiceProvider.CreateService<IGridPhoneServiceFactory>().Create(_user)));
        }

        public TemporarySettings TemporarySettings => _temporarySettings ?? (_temporarySettings = new TemporarySettings());

        /// <summary>
        /// Maps a message cache name to the validator for it. Only "Sms" has one.
        /// </summary>
        private static Dictionary<string, Action<MessageCache>> CreateMessageCacheValidators()
        {
            return new Dictionary<string, Action<MessageCache>>
            {
                {"Sms", mc => SmsPlugIn.ValidateSmsCache(mc) }
            };
        }

        public MessageCacheManager UserMessages => _userMessages ?? (_userMessages = AddDisposable(new MessageCacheManager(_user, CreateMessageCacheValidators())));


        public NavigationService GetNavigationService()
        {
            // On first use it is created with a null argument, unless a unit test has already
            // supplied one.
            return _navigationService ?? (_navigationService = new NavigationService(null));
        }

        internal void SetNavigationServiceForUnitTesting(NavigationService unitTestingNavigationService)
        {
            _navigationService = unitTestingNavigationService;
        }

        public ContactCacheManager UserContacts => _userContacts ?? (_userContacts = AddDisposable(new ContactCacheManager(_user)));

        private readonly Dictionary<string, IPhraseRepository> _phraseRepositories = new Dictionary<string, IPhraseRepository>();
        private readonly Dictionary<string, IPredictor> _predictors = new Dictionary<string, IPredictor>();
        private readonly Dictionary<string, ISpeller> _spellers = new Dictionary<string, ISpeller>();
        /// <summary>
        /// This cache is a ConcurrentDictionary because it is also filled from the background tasks
        /// that handle local file changes.
        /// </summary>
        private readonly IDictionary<string, IMessageBankRepository> _messageBankRepositories = new ConcurrentDictionary<string, IMessageBankRepository>();

        /// <summary>
        /// Reads the global GridApp.User, not this instance's user. Returns false when no voice
        /// recognition access method exists. SingleOrDefault throws if more than one exists.
        /// </summary>
        private static bool IsVoiceRecognitionAccessEnabled()
        {
            var mostRecentVoiceRecAccessMethod = GridApp.User.Settings.AccessSettings.AccessMethods
                .OfType<VoiceRecognitionAccessMethod>()
                .SingleOrDefault();
            return mostRecentVoiceRecAccessMethod?.IsEnabled ?? false;
        }
    }
}
