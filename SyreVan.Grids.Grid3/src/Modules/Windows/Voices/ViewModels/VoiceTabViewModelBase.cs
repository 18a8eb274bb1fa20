/*
 * Builds a voice-browser tab that lists voices for the language chosen in the language bar,
 * drawing them from three sources. The constructor loads the speech service's local voices and
 * derives the starting languages from them. Each search shows the local voices first, then in-app
 * downloadable voices from the voice manager, and then shop catalogue voices. Downloadable voices
 * are merged into the shared _nonShopVoices list, which drives version selection and hides shop
 * entries with the same product key. Derived classes supply grouping, purchase type, file pattern,
 * product download and install.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Services;
using SyreVan.Shop.Client;
using SyreVan.Shop.Shared;
using SyreVan.Threading;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels
{
    public abstract class VoiceTabViewModelBase : BrowserTabViewModelBase
    {
        /// <summary>
        /// Holds the local voices plus the voice-manager voices appended by searches. It is the
        /// pool for version comparisons and for hiding shop voices whose product key it already
        /// contains.
        /// </summary>
        private List<SpeechVoiceInfo> _nonShopVoices;
        /// <summary>
        /// Starts as the saved settings Id and follows the selection, so the same voice is
        /// reselected after results are re-added.
        /// </summary>
        private string _selectedVoiceId;
        public override bool CanScroll => false;
        public override string Name => "Voices".T("Voice Window");
        public override ViewModelBase AdditionalButtons { get; }
        public VoiceAdditionalButtonsViewModel TypedAdditionalButtons { get; }
        public VoiceResultViewModel SelectedVoiceResult => SelectedItem as VoiceResultViewModel;
        /// <summary>
        /// OK is only possible for an installed voice; BrowserItemChosen applies the same test.
        /// </summary>
        public override bool IsOKEnabled => SelectedVoiceResult?.InstallState == VoiceInstallState.Installed;
        protected override bool RequiresInternet => true;
        protected virtual bool ShouldGroupVoices => true;
        public UserLanguageSettings.VoiceSettings VoiceSettings { get; }
        private bool _canAccessShop;
        /// <summary>
        /// Holds the cached shop lookup. Once set it is reused for every later search, so the
        /// catalogue is indexed at most once while it holds a task.
        /// </summary>
        private Task<VoiceInfo[]> _getShopVoices;
        private readonly ISpeechService _speechService;
        private readonly IVoiceManager _voiceManager;
        private ICommand _installCommand;

        protected VoiceTabViewModelBase(BrowserWindowViewModelBase window, UserLanguageSettings.UserLanguage languageSettings, UserLanguageSettings.VoiceSettings voiceSettings, string selectedLanguageCode, ISpeechService speechService, IVoiceManager voiceManager)
            : base(window)
        {
            _speechService = speechService;
            _voiceManager = voiceManager;

            AdditionalButtons = TypedAdditionalButtons = AddDisposable(new VoiceAdditionalButtonsViewModel(languageSettings, voiceSettings, this));
            VoiceSettings = voiceSettings;
            _selectedVoiceId = voiceSettings.Id;
            // Local voices must load before the language bar, because its languages come from
            // them.
            _nonShopVoices = GetLocalVoices();

            // Set up the language bar
            var languages = _nonShopVoices.Select(v => v.Language).Where(l => !string.IsNullOrEmpty(l)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            // Without a requested language, the first local language is used; with no local voices
            // this is null.
            LanguageBar = new LanguageBarViewModel(this, languages, selectedLanguageCode ?? languages.FirstOrDefault());

            if (ShouldGroupVoices)
            {
                CreateGroupedAndSortedItems();
            }

            Form.SubmitProgressStyle = FormSubmitProgressStyle.Loading;
            // Starts true so the offline description stays hidden until a shop check fails.
            CanAccessShop = true;
        }

        protected abstract void CreateGroupedAndSortedItems();

        /// <summary>
        /// Orders group names, which must be the translated VoiceInstallState names: Installed,
        /// then Pending, then New, then None. For example, x=Pending and y=New gives -1, and x=New
        /// and y=Installed gives 1. Strings that are not recognised compare as 0.
        /// </summary>
        protected static int GroupedItemsCompare(string x, string y)
        {
            if (x == y) { return 0; }
            // Translations are looked up on each call so the comparison matches names in the
            // current UI language.
            var voiceInstallStateNone = EnumTranslator.GetTranslation(VoiceInstallState.None);
            var newVoiceInst = EnumTranslator.GetTranslation(VoiceInstallState.New);
            var pendingVoiceInst = EnumTranslator.GetTranslation(VoiceInstallState.Pending);
            var installedVoiceInst = EnumTranslator.GetTranslation(VoiceInstallState.Installed);

            if (x == installedVoiceInst) { return -1; } // Installed first
            if (x == pendingVoiceInst)
            {
                if (y == voiceInstallStateNone || y == newVoiceInst)
                {
                    return -1; // pending above new or none
                }
            }
            if (x == pendingVoiceInst)
            {
                if (y == installedVoiceInst) { return 1; } // below installed
            }
            if (x == newVoiceInst && y == voiceInstallStateNone)
            {
                return -1; // new above none
            }
            if (x == newVoiceInst)
            {
                if (y == pendingVoiceInst || y == installedVoiceInst) { return 1; }
            }
            if (x == voiceInstallStateNone) { return 1; } // None last

            return 0;
        }

        public override void OnTabSelected()
        {
            Search(true);
        }

        protected override void OnSelectedItemChanged()
        {
            // A cleared selection keeps the last Id so it can still be reselected later.
            if (SelectedVoiceResult != null)
            {
                _selectedVoiceId = SelectedVoiceResult.Id;
            }
        }

        public bool CanAccessShop
        {
            get { return _canAccessShop; }
            set
            {
                _canAccessShop = value;
                NotifyOfPropertyChange("CanAccessShop");
            }
        }

        [DependsOn("CanAccessShop")]
        public override string TabDescription
        {
            get
            {
                if(!CanAccessShop)
                {
                    return "Visit this page when connected to the Internet to see more voices.".T("Voice Window");
                }
                return string.Empty;
            }
        }

        private List<SpeechVoiceInfo> GetLocalVoices()
        {
            IEnumerable<SpeechVoiceInfo> voices;

            // Refreshing first makes voices installed since the last read visible.
            _speechService.RefreshVoices();
            voices = _speechService.Voices;

            return voices.ToList();
        }

        protected virtual async Task<List<SpeechVoiceInfo>> GetInAppDownloadableVoices()
        {
            var allGenericVoices = new List<SpeechVoiceInfo>();

            _voiceManager.RefreshVoices();
            var downloadableVoices = await _voiceManager.GetVoices();
            allGenericVoices.AddRange(downloadableVoices);

            return allGenericVoices;
        }

        /// <summary>
        /// Bridges the base class's void Search to the awaitable SearchAsync that derived classes
        /// can override.
        /// </summary>
        protected override async void Search(CancellationToken cancellationToken)
        {
            await SearchAsync(cancellationToken);
        }

        protected virtual async Task SearchAsync(CancellationToken cancellationToken)
        {
            // Local voices appear at once, before any network work starts.
            AddVoicesToResultPanel(_nonShopVoices, cancellationToken);

            // Voice Manager
            await Form.SubmitAsync(FormSubmitProgressStyle.Loading, async () =>
            {
                Form.SetStatusSubmitting("Searching for in-app downloadable voices...".T("Voice Window"));
                var inAppDownloadableVoices = await GetInAppDownloadableVoices();
                // Drops downloadable entries that match an existing voice by both Id and Version,
                // so repeated searches do not add duplicates. Existing entries with a null Id
                // never match. For example, if local voice A is at v1, a downloadable A v1 is
                // removed and A v2 is kept.
                inAppDownloadableVoices.RemoveAll(localVoice => _nonShopVoices.Any(
                        genericVoice => genericVoice.Id != null &&
                        genericVoice.Id.Equals(localVoice.Id)
                        && genericVoice.Version.Equals(localVoice.Version)
                        )
                    );

                // Appending before AddVoicesToResultPanel matters: GetUpdatedVersion and
                // IsHighestAvailableVersion look the new voices up in this list.
                _nonShopVoices.AddRange(inAppDownloadableVoices);

                // New languages are de-duplicated ignoring case, then only those not already in
                // the bar are added.
                foreach (var lang in inAppDownloadableVoices.Select(v => v.Language).Where(l => !string.IsNullOrEmpty(l)).Distinct(StringComparer.OrdinalIgnoreCase).Except(LanguageBar.Languages))
                {
                    LanguageBar.Languages.Add(lang);
                }

                // Only the newly found voices are passed, so local ones are not added twice.
                AddVoicesToResultPanel(inAppDownloadableVoices, cancellationToken);

                Form.ResetStatus();
            });

            // Shop
            await Form.SubmitAsync(FormSubmitProgressStyle.Loading, async () =>
            {
                Form.SetStatusSubmitting("Searching for more voices online...".T("Voice Window"));
                // Returns the cached task where one exists. ConfigureAwait(false) means the rest
                // of this block may continue off the UI thread.
                var shopVoices = await GetShopVoices().ConfigureAwait(false);
                _ = shopVoices
                    .ToDictionary(v => v.ProductKey, v => v.PreviewUrl);

                var licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
                // Shop voices appear only for the current language and only when no local or
                // downloadable voice has the same product key.
                ResultPanel.Add(cancellationToken, Sort(shopVoices
                    .Where(v => string.Equals(v.Language, LanguageBar.Language, StringComparison.OrdinalIgnoreCase))
                    .Where(v => !_nonShopVoices.Any(l => l.ProductKey == v.ProductKey))
                    .Select(v => new VoiceResultViewModel(ResolveFilePattern(v), v, licenceManager, GetPurchaseType(v.ProductKey)))));

                Form.ResetStatus();
            });
        }

        private void AddVoicesToResultPanel(List<SpeechVoiceInfo> speechVoiceInfos, CancellationToken cancellationToken)
        {
            // Keeps voices in the current language and, for each Id, only the version
            // IsHighestAvailableVersion picks. Each kept voice is paired with any newer version.
            var localResults = Sort(speechVoiceInfos.Where(v =>
                string.Equals(v.Language, LanguageBar.Language, StringComparison.OrdinalIgnoreCase))
                .Where(IsHighestAvailableVersion)
                .Select(v =>
                {
                    var resultVM = new VoiceResultViewModel(v, GetUpdatedVersion(v), null, v.PreviewUrl);

                    // The handler is registered as a disposable so it is detached with the tab. A
                    // completed download regroups the list and re-evaluates IsOKEnabled.
                    AddDisposableEventHandler(h => resultVM.VoiceDownloadedEvent += h,
                        h => resultVM.VoiceDownloadedEvent -= h,
                        (s, e) =>
                        {
                            GroupedItems.Refresh();
                            NotifyOfPropertyChange("IsOKEnabled");
                        });

                    return resultVM;
                }));

            // Once the results are added, this selects the saved voice Id, or else the first
            // result, but only when nothing is selected yet.
            ResultPanel.Add(cancellationToken, localResults, false, false, () =>
            {
                if (SelectedItem == null)
                {
                    SelectedItem = ResultPanel.Results.FirstOrDefault(v => ((VoiceResultViewModel)v).Id == _selectedVoiceId) ?? ResultPanel.Results.FirstOrDefault();
                }
            });
        }

        private SpeechVoiceInfo GetUpdatedVersion(SpeechVoiceInfo v)
        {
            // First() always finds an entry, because v itself is in _nonShopVoices. For example,
            // with versions 1 and 2 and v at version 1, this returns the version 2 entry; for v at
            // version 2 it returns null.
            SpeechVoiceInfo topVoice = _nonShopVoices.Where(w => w.Id == v.Id).OrderByDescending(w => w.Version).First();
            return v.Version != topVoice.Version ? topVoice : null;
        }

        /// <summary>
        /// Keeps a voice in two cases. If no version is installed and every version is not
        /// downloaded, new or pending, the highest version is kept. If any version is installed,
        /// the highest installed version is kept. For example, with v1 Installed and v2
        /// NotDownloaded, v1 is kept (and offered v2 as an update) and v2 is hidden.
        /// </summary>
        private bool IsHighestAvailableVersion(SpeechVoiceInfo v)
        {
            var voiceVersions = _nonShopVoices.Where(w => w.Id == v.Id);
            return voiceVersions.All(w => w.Status == DownloadStatus.NotDownloaded
                || w.Status == DownloadStatus.NewNotDownloaded
                || w.Status == DownloadStatus.Pending) && (v.Version == voiceVersions.Max(w => w.Version))
                || voiceVersions.Where(w => w.Status == DownloadStatus.Installed).Any()
                && (v.Version == voiceVersions.Where(w => w.Status == DownloadStatus.Installed).Max(w => w.Version));
        }

        private List<VoiceResultViewModel> Sort(IEnumerable<VoiceResultViewModel> results)
        {
            // Higher InstallState values come first, then licensed voices, then personalised
            // voices, then by caption.
            return results.OrderByDescending(v => v.InstallState).ThenByDescending(v => v.IsLicenced).ThenByDescending(v => v.Model?.IsPersonalisedVoice).ThenBy(v => v.Caption).ToList();
        }

        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            // Cancels the choice unless the selected voice is installed.
            if (!IsOKEnabled) { return Task.FromResult(BrowserItemChosenResult.Cancel); }
            return base.BrowserItemChosen(result);
        }

        /// <summary>
        /// Created once on first access. A parameter that is not a VoiceResultViewModel reaches
        /// Install as null.
        /// </summary>
        public ICommand InstallCommand => _installCommand ?? (_installCommand = new RelayCommand(async o =>
            await Install(o as VoiceResultViewModel)));

        protected abstract VoicePurchaseType GetPurchaseType(string productKey);

        protected Task<VoiceInfo[]> GetShopVoices()
        {
            // When offline with nothing cached, this returns an empty array without caching it, so
            // a later search tries again.
            if (_getShopVoices == null && !ServiceContainer.GlobalInstance.GetService<SyreVan.Net.IConnectivityMonitor>().Connected)
            {
                CanAccessShop = false;
                return Task.FromResult(new VoiceInfo[0]);
            }
            if (_getShopVoices == null)
            {
                CanAccessShop = true;
                // The first online call starts the worker and stores its task for all later calls.
                _getShopVoices = GetShopVoicesAsyncWorker();
            }
            return _getShopVoices;
        }

        private async Task<VoiceInfo[]> GetShopVoicesAsyncWorker()
        {
            VoiceInfo[] shopVoices;
            try
            {
                if (!ServiceContainer.GlobalInstance.GetService<SyreVan.Net.IConnectivityMonitor>().Connected)
                {
                    CanAccessShop = false;
                    return new VoiceInfo[0];
                }

                // Order matters: index the catalogue, let the derived class download product data,
                // then filter.
                shopVoices = await IndexVoicesAsync().ConfigureAwait(false);
                await DownloadVoiceProducts(shopVoices).ConfigureAwait(false);
                shopVoices = FilterAvailableVoices(shopVoices);

                // Language additions are queued to the UI thread, because after
                // ConfigureAwait(false) the worker may be running elsewhere.
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() =>
                {
                    foreach (var voice in shopVoices)
                    {
                        if (!LanguageBar.Languages.Contains(voice.Language))
                        {
                            LanguageBar.Languages.Add(voice.Language);
                        }
                    }
                });

                return shopVoices;
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat(@"Failed to index Online Shop voices: {0}", ex);
                CanAccessShop = false;
                return new VoiceInfo[0];
            }
            finally
            {
                // Clears the status on every path, including early return and failure.
                Form.ResetStatus();
            }
        }

        /// <summary>
        /// Queries the shop catalogue using the application and OS identity from a new device
        /// descriptor.
        /// </summary>
        public static async Task<VoiceInfo[]> IndexVoicesAsync()
        {
            var onlineGridsDevice = OnlineGridsService.CreateOnlineGridsDevice();
            return await Catalogue.IndexVoicesAsync(onlineGridsDevice.AppName, onlineGridsDevice.AppVersion, onlineGridsDevice.OsName, onlineGridsDevice.OsVersion);
        }

        protected abstract string ResolveFilePattern(VoiceInfo voiceInfo);

        protected abstract Task Install(VoiceResultViewModel result);

        protected abstract Task DownloadVoiceProducts(VoiceInfo[] shopVoices);

        /// <summary>
        /// Passes every voice through; derived classes override this to narrow the list.
        /// </summary>
        protected virtual VoiceInfo[] FilterAvailableVoices(VoiceInfo[] shopVoices)
        {
            return shopVoices;
        }
    }
}
