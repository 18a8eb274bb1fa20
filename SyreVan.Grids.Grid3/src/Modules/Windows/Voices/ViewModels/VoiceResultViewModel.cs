/*
 * View model for one voice entry in a voice results list, built either from a speech voice the
 * speech service already knows or from a voice package file path plus its licence and purchase
 * type. Each constructor fills caption, symbol, key, licence and a description line, then
 * subscribes to a maintenance notifier, and on some paths to licence changes, so the bound flags
 * refresh as state moves. When a matching download finishes, the entry swaps its model for the
 * newest installed voice and drops its file path, preview and pending update. Install state is
 * derived on each read from the model's download status, the pending update or the package file's
 * presence in the data store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Security;
using SyreVan.Grids.Input.Properties;
using SyreVan.Grids.Storage;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Shop.Shared;
using SyreVan.Speech;
using SyreVan.Symbols;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Voices.ViewModels
{
	public class VoiceResultViewModel : SearchResultViewModel<SpeechVoiceInfo>
	{
		/// <summary>
		/// Joins the description parts, so three details become "A | B | C"; an empty detail list
		/// gives an empty string.
		/// </summary>
		private const string DescriptionSeparator = " | ";
		private readonly IMaintenanceNotifier _downloadNotifier;
		private string _previewUrl;
		private bool _isPlayingPreview;
		/// <summary>
		/// Newer voice version offered as an update: non-null enables CanUpdate, its Pending status
		/// feeds InstallState, and it is cleared once a matching download finishes.
		/// </summary>
		private SpeechVoiceInfo _updateVoiceVersion;

		/// <summary>
		/// Only one subscription path is taken: iOS listens for finished downloads,
		/// provider-download voices listen for finished downloads with a voice refresh, and all
		/// others rebuild licence and description when the licence manager reports a change.
		/// </summary>
		public VoiceResultViewModel(SpeechVoiceInfo voice, SpeechVoiceInfo? updateVoiceVersion = null, string description = null, string previewUrl = null)
			: base(voice.Name, new LibrarySymbol(VoiceSymbolChooser.GetPictureReference(voice)), voice)
		{
			// This rewrites Description, so a caller-supplied description must be applied after it
			// to survive.
			this.SetPropertiesFromModel(voice, voice.Licence);
			this._previewUrl = previewUrl;

			if (description != null)
				this.Description = description;


			// Assigned before the subscription calls below, which attach their handlers through
			// this field.
			this._downloadNotifier = CreateDownloadNotifier(voice);
			this._updateVoiceVersion = updateVoiceVersion;

			this.SubscribeDownloadIsUpdatingEvents();

			if (PlatformUtility.PlatformType == PlatformType.iOS)
			{
				this.SubscribeFinishedDownloadEvent();
				return;
			}

			if (voice.UseSpeechProviderDownload)
			{
				this.SubscribeFinishedDownloadEvent(true);
				return;
			}

			IProductLicenceManager licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
			// The handler re-reads the licence by ProductKey rather than using voice.Licence,
			// which may hold the value from before the change.
			this.AddDisposableEventHandler<EventHandler<ValueEventArgs<string>>>((x => licenceManager.LicenceChanged += x), (x => licenceManager.LicenceChanged -= x), (s, e) =>
			{
				this.SetPropertiesFromModel(voice, licenceManager.GetLicence(this.ProductKey));
				this.NotifyOfPropertyChange("Licence");
				this.NotifyOfPropertyChange("Description");
			});
		}

		private static IMaintenanceNotifier CreateDownloadNotifier(SpeechVoiceInfo voice)
		{
			// Provider-download voices get their events from the voice manager; the direct cast
			// throws if that service does not implement IMaintenanceNotifier.
			if (voice.UseSpeechProviderDownload)
				return (IMaintenanceNotifier)ServiceContainer.GlobalInstance.GetService<IVoiceManager>();

			return ServiceContainer.GlobalInstance.GetService<IMaintenanceNotifier>();
		}

		private void SetPropertiesFromModel(SpeechVoiceInfo voice, Licence licence)
		{
			this.ProductKey = voice.ProductKey;
			this.Licence = licence;
			this.Description = GetVoiceDescription(voice, null, licence);
			this.VoiceProviderDownloadStatus = voice.Status;
			this.Id = voice.Id;
		}

		/// <summary>
		/// Always hides Licenced and SupportExpired. E.g. a non-Activate purchase that is Pending
		/// hides NotLicensed but shows DemoExpired; one that is not Pending shows NotLicensed and
		/// hides DemoExpired; Activate hides both. InstallState is read here, so FilePath must
		/// already be set.
		/// </summary>
		private void SetPropertiesFromModel(VoiceInfo voice, VoicePurchaseType purchaseType, IProductLicenceManager licenceManager)
		{
			this.Licence = licenceManager.GetLicence(voice.ProductKey);

			List<LicenceStates> ignore = new List<LicenceStates>
			{
				LicenceStates.Licenced,
				LicenceStates.SupportExpired
			};

			if (purchaseType == VoicePurchaseType.Activate || this.InstallState == VoiceInstallState.Pending)
				ignore.Add(LicenceStates.NotLicensed);

			if (purchaseType == VoicePurchaseType.Activate || this.InstallState != VoiceInstallState.Pending)
				ignore.Add(LicenceStates.DemoExpired);

			this.Description = GetVoiceDescription(voice, null, this.Licence, ignore);
		}



		public VoiceResultViewModel(string filePath, VoiceInfo voice, IProductLicenceManager licenceManager, VoicePurchaseType purchaseType)
			: base(voice.Name, new LibrarySymbol(VoiceSymbolChooser.GetPictureReference(voice)))
		{
			// Set before SetPropertiesFromModel, because InstallState falls back to checking this
			// path in the data store.
			this.FilePath = filePath;
			this.PurchaseType = purchaseType;

			this._previewUrl = voice.PreviewUrl;
			this._downloadNotifier = ServiceContainer.GlobalInstance.GetService<IMaintenanceNotifier>();

			this.Id = this.ProductKey = voice.ProductKey;

			this.SetPropertiesFromModel(voice, purchaseType, licenceManager);
			this.SubscribeDownloadIsUpdatingEvents();

			if (PlatformUtility.PlatformType == PlatformType.iOS)
			{
				this.SubscribeFinishedDownloadEvent();
			}
			else
			{
				this.AddDisposableEventHandler<EventHandler<ValueEventArgs<string>>>((x => licenceManager.LicenceChanged += x), (x => licenceManager.LicenceChanged -= x), (s, e) =>
				{
					this.SetPropertiesFromModel(voice, purchaseType, licenceManager);
					this.NotifyOfPropertyChange("Licence");
					this.NotifyOfPropertyChange("Description");
				});
			}

			this.AddDisposableEventHandler<EventHandler>((h => SyreVan.Grids.Storage.Notifications.NotificationsChanged += h), (h => SyreVan.Grids.Storage.Notifications.NotificationsChanged -= h), (s, e) =>
			{
				this.NotifyOfPropertyChange("IsReadyToInstall");
			});
		}

		/// <summary>
		/// E.g. ProductKey "abc_voice" gives "abc"; with no key, a speech voice Id "abc:voice"
		/// gives "abc"; otherwise the ProductKey itself comes back, null or empty included.
		/// </summary>
		private static string GetVendor(VoiceInfo voice)
		{
			if (string.IsNullOrEmpty(voice.ProductKey))
			{
				if (voice is SpeechVoiceInfo sv)
				{
					string[] idParts = sv.Id.Split(':');
					if (idParts.Length >= 2)
						return idParts.First();
				}
				return voice.ProductKey;
			}

			string[] keyParts = voice.ProductKey.Split('_');

			if (keyParts.Length >= 2)
				return keyParts.First();

			return voice.ProductKey;
		}

		private void SubscribeFinishedDownloadEvent(bool platformIsWindows = false)
		{
			this.AddDisposableEventHandler<EventHandler<FinishedDownloadingProductEventArgs>>(h => this._downloadNotifier.FinishedDownloadingProduct += h,
				h => this._downloadNotifier.FinishedDownloadingProduct -= h, new EventHandler<FinishedDownloadingProductEventArgs>((s, e) =>
				{
					// Ignores downloads for other voices: with a ProductKey the event key must
					// start with it, otherwise the event VoiceId must start with Id; an event with
					// a null VoiceId passes when there is no key.
					if (!string.IsNullOrEmpty(this.ProductKey) && !e.ProductKey.StartsWith(this.ProductKey, StringComparison.Ordinal) ||
					    string.IsNullOrEmpty(this.ProductKey) && e.VoiceId != null && !e.VoiceId.StartsWith(this.Id, StringComparison.Ordinal))
						return;

					var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
					if (platformIsWindows) speechService.RefreshVoices();

					// Picks the highest Version among voices matching by key prefix or Id prefix,
					// so an installed newer version wins over the old one.
					var downloadedSpeechVoiceInfo = speechService.Voices
						.Where(x => ProductKeyMatches(x) || x.Id != null && x.Id.StartsWith(this.Id, StringComparison.Ordinal))
						.OrderByDescending(x => x.Version)
						.FirstOrDefault();

					// FilePath is tested first, so package entries qualify without reading Model;
					// other entries qualify only when their model is a provider download.
					if (downloadedSpeechVoiceInfo != null && (this.FilePath != null || this.Model.UseSpeechProviderDownload))
					{
						// Marking the found voice Installed makes InstallState report Installed
						// once it becomes the model, and clearing _updateVoiceVersion stops a
						// stale pending update from keeping it Pending.
						downloadedSpeechVoiceInfo.Status = DownloadStatus.Installed;

						this.FilePath = null;
						this.PreviewUrl = null;
						this.Model = downloadedSpeechVoiceInfo;
						this._updateVoiceVersion = null;

						this.SetPropertiesFromModel(downloadedSpeechVoiceInfo, downloadedSpeechVoiceInfo.Licence);
						this.SetCaption(downloadedSpeechVoiceInfo.Name);
						this.NotifyOfPropertyChange("InstallState");
						this.NotifyOfPropertyChange("Licence");

						if (platformIsWindows)
						{
							// Raised through the dispatcher so listeners run on the UI thread.
							ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
								{
									this.VoiceDownloadedEvent.Invoke(this, new EventArgs());
								}
							);
						}

						// Once the installed voice is fully licensed, licences are transferred for
						// the current user without awaiting the result.
						if (downloadedSpeechVoiceInfo.Licence.LicenceState == LicenceStates.Licenced)
							LorladexAccountUtility.TransferLicencesAsync(GridApp.User);
					}
				}));
		}

		/// <summary>
		/// Both keys must be non-empty; e.g. this key "abc" matches a voice key "abc_v2" by ordinal
		/// prefix.
		/// </summary>
		private bool ProductKeyMatches(SpeechVoiceInfo speechVoiceInfo) =>
			!string.IsNullOrEmpty(speechVoiceInfo.ProductKey) && !string.IsNullOrEmpty(this.ProductKey) &&
			speechVoiceInfo.ProductKey.StartsWith(this.ProductKey, StringComparison.Ordinal);

		private void SubscribeDownloadIsUpdatingEvents()
		{
			// IsDownloading and IsReadyToInstall read the notifier's IsUpdating, which DependsOn
			// cannot observe, so their change is raised here.
			this.AddDisposableEventHandler<EventHandler>(h => this._downloadNotifier.IsUpdatingChanged += h,
				h => this._downloadNotifier.IsUpdatingChanged -= h,
				(s, e) =>
					{
						this.NotifyOfPropertyChange("IsDownloading");
						this.NotifyOfPropertyChange("IsReadyToInstall");
					}
				);
		}

		public event EventHandler VoiceDownloadedEvent;

		public string PreviewUrl
		{
			get { return _previewUrl; }
			set
			{
				_previewUrl = value;
				NotifyOfPropertyChange("PreviewUrl");
			}
		}

		public bool IsPlayingPreview
		{
			get { return this._isPlayingPreview; }
			set
			{
				this._isPlayingPreview = value;
				this.NotifyOfPropertyChange("IsPlayingPreview");
			}
		}

		public VoiceInstallState InstallState
		{
			// Checked in order: a non-provider model is Installed; a provider model is Installed
			// when its status is Installed and no update is Pending, Pending when it or the update
			// is Pending, New when NewNotDownloaded; otherwise FilePath decides.
			get
			{
				if (this.Model != null)
				{
					if (!this.Model.UseSpeechProviderDownload || this.Model.Status == DownloadStatus.Installed && this.LatestSpeechVoiceInfo?.Status != DownloadStatus.Pending)
						return VoiceInstallState.Installed;
				}

				if (this.Model != null && this.Model.UseSpeechProviderDownload)
				{
					if (this.Model.Status == DownloadStatus.Pending || this.LatestSpeechVoiceInfo?.Status == DownloadStatus.Pending)
						return VoiceInstallState.Pending;
				}
				
				if (this.Model != null && this.Model.UseSpeechProviderDownload && this.Model.Status == DownloadStatus.NewNotDownloaded)
				{
					return VoiceInstallState.New;
				}

				if (this.FilePath == null)
					return VoiceInstallState.None;

				// Every read opens the file's folder read-only, so this getter touches storage on
				// each call; a missing entry gives None.
				using (IArchiveFolder folder = GridApp.DataStore.GetFolder(Path.GetDirectoryName(this.FilePath), false, ArchiveMode.ReadOnly))
				{
					return folder.GetEntry(Path.GetFileName(this.FilePath)) == null ? VoiceInstallState.None : VoiceInstallState.Installed;
				}
			}
		}

		public override bool ShowCaption => false;

		[DependsOn("InstallState")]
		public override string GroupName => EnumTranslator.GetTranslation(this.InstallState);

		[DependsOn("InstallState", "IsLicencedOrDemo")]
		public bool CanSpeak => this.InstallState == VoiceInstallState.Installed  && this.IsLicencedOrDemo;

		[DependsOn("PreviewUrl")]
		public bool CanPreview => !string.IsNullOrEmpty(PreviewUrl);

		[DependsOn("CanPreview", "CanSpeak")]
		public bool CanSpeakOrPreview => CanPreview || CanSpeak;

		[DependsOn("InstallState", "Licence")]
		public bool CanTry =>
			this.Licence.LicenceState != LicenceStates.DemoExpired &&
			(
				this.InstallState == VoiceInstallState.None || this.InstallState == VoiceInstallState.New ||
				this.InstallState == VoiceInstallState.Installed && this.Licence.LicenceState == LicenceStates.NotLicensed
			);

		[DependsOn("InstallState", "IsLicenced", "IsDownloading")]
		public bool CanGet => this.InstallState == VoiceInstallState.None || this.InstallState == VoiceInstallState.New ||
			(!this.IsLicenced && this.PurchaseType != VoicePurchaseType.NotRequired);

		[DependsOn("IsDownloading")]
		public bool CanUpdate => this._updateVoiceVersion != null && !this._downloadNotifier.IsUpdating;

		public SpeechVoiceInfo LatestSpeechVoiceInfo => this._updateVoiceVersion;

		[DependsOn("Licence")]
		public bool IsLicenced => this.Licence.LicenceState == LicenceStates.Licenced ||
								  this.Licence.LicenceState == LicenceStates.SupportExpired ||
								  PlatformUtility.PlatformType == PlatformType.iOS &&
										  this.PurchaseType == VoicePurchaseType.NotRequired;

		[DependsOn("Licence")]
		public bool IsLicencedOrDemo => IsLicenced || this.Licence.LicenceState == LicenceStates.Demo;

		public bool IsDownloading => this.InstallState == VoiceInstallState.Pending && this._downloadNotifier.IsUpdating;

		/// <summary>
		/// Pending, idle notifier and not a provider-download voice; provider voices are downloaded
		/// through the voice manager instead.
		/// </summary>
		public bool IsReadyToInstall => this.InstallState == VoiceInstallState.Pending && !this._downloadNotifier.IsUpdating &&
										this.Model?.UseSpeechProviderDownload != true;

		public string ProductKey { get; private set; }
		public string Description { get; private set; }
		public string Id { get; private set; }
		public Licence Licence { get; private set; }
		public string FilePath { get; private set; }

		public DownloadStatus VoiceProviderDownloadStatus { get; set; } = DownloadStatus.NotDownloaded;

		public bool ShouldSelectAfterInstall { get; set; }

		public VoicePurchaseType PurchaseType { get; }

		/// <summary>
		/// Returns true when already installed or when a download was started; false when nothing
		/// could begin.
		/// </summary>
		public bool BeginInstall(bool placeMarkerFile)
		{
			if (this.InstallState == VoiceInstallState.Installed)
				return true;

			// Provider-download voices that are not personalised go straight to the voice manager,
			// skipping the marker file and notifier.
			if (Model is { UseSpeechProviderDownload: true, IsPersonalisedVoice: false })
			{
				ServiceContainer.GlobalInstance.GetService<IVoiceManager>()
					.DownloadGenericVoiceFile(Model);
				return true;
			}
			
			// Without a marker file requested, download is enabled without calling
			// EnsureMarkerFile; otherwise its result decides.
			bool enableDownload = !placeMarkerFile || ServiceContainer.GlobalInstance.GetService<IUpdateHelper>().EnsureMarkerFile(FilePath);

			if (this.InstallState == VoiceInstallState.Pending && enableDownload)
			{
				this._downloadNotifier.BeginPreparingUpdates();
				return true;
			}

			return false;
		}

		internal static string GetVoiceDescription(VoiceInfo voice, string? languageCode, Licence licence = null, IEnumerable<LicenceStates>? ignore = null)
		{
			List<string> details = GetVoiceDescriptionDetails(voice, languageCode, licence, ignore);
			return string.Join(DescriptionSeparator, details);
		}

		/// <summary>
		/// Parts are added in a fixed order: iOS device note, language, gender, age, voice
		/// description, then licence text; unspecified or empty values are skipped.
		/// </summary>
		private static List<string> GetVoiceDescriptionDetails(VoiceInfo voice, string? languageCode, Licence? licence, IEnumerable<LicenceStates>? ignore)
		{
			List<string> details = new List<string>();
			// The device note applies on iOS to keyless voices that are not provider-download
			// speech voices.
			if (PlatformUtility.PlatformType == PlatformType.iOS && string.IsNullOrEmpty(voice.ProductKey) && 
			    voice is not SpeechVoiceInfo { UseSpeechProviderDownload: true })
			{
				details.Add(StringTranslator.T("From your iPad", "Voice Window"));
			}

			if (!string.IsNullOrWhiteSpace(languageCode))
				details.Add(LocaleNotFoundException.GetLanguageDisplayName(languageCode));
			
			if (voice.Gender != VoiceGender.Unspecified)
				details.Add(EnumTranslator.GetTranslation(voice.Gender));
			
			if (voice.Age != VoiceAge.Unspecified)
				details.Add(EnumTranslator.GetTranslation(voice.Age));
			
			if (!string.IsNullOrEmpty(voice.Description))
				details.Add(voice.Description);
			
			if (licence != null)
			{
				// With no ignore list, Licenced and SupportExpired licences add no text, so only
				// states such as demo or unlicensed appear.
				if (!(ignore ?? new[] { LicenceStates.Licenced, LicenceStates.SupportExpired }).Contains(licence.LicenceState))
				{
					details.Add(LicenceItem.GetLicenceText(licence, false));
				}
			}

			return details;
		}
	}
}
