/*
 * Serves the desktop voices page on top of the shared voice page logic. Each shop product's
 * purchase type comes from the licence manager. Shop voices are installed by asking the licence
 * manager to ensure each product is installed. Install refuses a shop voice that has no model and
 * no licence here, and tells the user whether to activate or buy it. A voice's file path lies in
 * the on-demand data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using SyreVan.Shop.Shared;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels
{
    /// <summary>
    /// The voices page of the desktop program: the computer's voices, the voice provider's downloadable voices and
    /// the shop's voices, grouped by install state. A shop voice installs only once it is licensed here (bought, or
    /// included with the program's licence and activated).
    /// </summary>
    public class VoiceTabViewModel : VoiceTabViewModelBase
    {
        /// <summary>
        /// Fetched once in the constructor and used by DownloadVoiceProducts.
        /// </summary>
        private readonly IProductLicenceManager _licenceManager;

        public VoiceTabViewModel(BrowserWindowViewModelBase window, UserLanguageSettings.UserLanguage languageSettings, UserLanguageSettings.VoiceSettings voiceSettings, string selectedLanguageCode)
            : base(window, languageSettings, voiceSettings, selectedLanguageCode,
                   ServiceContainer.GlobalInstance.GetService<ISpeechService>(), ServiceContainer.GlobalInstance.GetService<IVoiceManager>())
        {
            _licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
        }

        protected override void CreateGroupedAndSortedItems()
        {
            // Groups items by GroupName with ordinal comparison and orders the groups with
            // GroupedItemsCompare.
            CreateGroupedItems().SetGroupDescription(x => x.GroupName, StringComparison.Ordinal, Comparer<string>.Create(GroupedItemsCompare));
        }

        /// <summary>
        /// The result is NotRequired when the licence state says so. Otherwise it is Activate if
        /// the product comes with the program's licence, and Purchase if not.
        /// </summary>
        protected override VoicePurchaseType GetPurchaseType(string productKey)
        {
            var licence = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>().GetLicence(productKey);
            if (licence.LicenceState == LicenceStates.NotRequired)
            {
                return VoicePurchaseType.NotRequired;
            }
            return ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>().ProductLicenceIncludedWithGrid3Licence(productKey)
                ? VoicePurchaseType.Activate
                : VoicePurchaseType.Purchase;
        }

        protected override string ResolveFilePattern(VoiceInfo voiceInfo)
        {
            // The file is the product key plus ".voice" in the on-demand folder. For example, key
            // "abc" gives <on-demand folder>\abc.voice.
            return Path.Combine(GridApp.DataStore.GetPath(ArchiveContentType.OnDemand), voiceInfo.ProductKey + ".voice");
        }

        /// <summary>
        /// Runs synchronously for each voice in turn and returns an already completed task.
        /// </summary>
        protected override Task DownloadVoiceProducts(VoiceInfo[] shopVoices)
        {
            foreach (var voice in shopVoices)
            {
                _licenceManager.EnsureProductInstalled(voice.ProductKey);
            }
            return Task.CompletedTask;
        }

        protected override async Task Install(VoiceResultViewModel result)
        {
            if (result == null)
            {
                return;
            }
            // Blocks the install only when all three hold: no model, no licence, and a purchase
            // type that needs one. Activate picks the activation message, and Purchase picks the
            // buying message.
            if (result.Model == null && !result.IsLicenced && result.PurchaseType != VoicePurchaseType.NotRequired)
            {
                var message = result.PurchaseType == VoicePurchaseType.Activate
                    ? StringTranslator.T("{0} is not activated on this computer. Activate its licence, then install it.", "Voice Window")
                    : StringTranslator.T("{0} is not licensed on this computer. Buy it from the shop, then install it.", "Voice Window");
                await MessageBoxUtility.ShowAsync(string.Format(message, result.Caption), StringTranslator.T("Voices", "Voice Window"));
                return;
            }
            // Set before BeginInstall starts the install.
            result.ShouldSelectAfterInstall = true;
            // A failed start is only logged as a warning; the user sees no message.
            if (!result.BeginInstall(true))
            {
                Logger.Instance.Warn($"The voice {result.Caption} could not be installed.");
            }
            // The install may change whether OK is enabled, so the property is re-notified.
            NotifyOfPropertyChange(nameof(IsOKEnabled));
        }
    }
}
