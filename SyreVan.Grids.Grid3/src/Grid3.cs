/*
 * Holds application-wide state as static members of GridApp: the data store set once, lazily
 * loaded locales and computer settings, the users found in the data store, the signed-in user with
 * the services built for them, and the open grid set. Most properties load on first read and cache
 * in a private field. The per-user properties go through _userServices, so they return null while
 * no user is set. SetCurrentGridSetAsync opens a temporary copy, checks it, swaps it in and raises
 * CurrentGridSetChanged. Any failure goes to OnCurrentGridSetException, which clears the grid set,
 * notifies the user and raises the same event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Common.Utility;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.ComputerControl;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Framework.Utilities;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.DeliberateCrash;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Accounts;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.CommandProcessing;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.GridGuide;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Navigation;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Text.MessageBanking;
using SyreVan.Text.Phrases;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Text.TextProcessing.Speller;
using SyreVan.Translation;
using Zip;
using SyreVan.Annotations;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3
{
	/// <summary>
	/// Sent with CurrentGridSetChanged. OpenGridGuide is false whenever the documentation slug
	/// could not be set or the open failed.
	/// </summary>
	public class CurrentGridSetChangedEventArgs : EventArgs
	{
		public CurrentGridSetChangedEventArgs(bool openGridGuide = false)
		{
			OpenGridGuide = openGridGuide;
		}

		public bool OpenGridGuide { get; private set; }
	}

	public static partial class GridApp
	{
		/// <summary>
		/// Handlers return a Task so the raiser can await them. Invoking a multicast delegate of
		/// this type awaits only the Task returned by the last handler.
		/// </summary>
		public delegate Task AsyncEventHandler(object sender, CurrentGridSetChangedEventArgs e);

		public static bool IsExiting = false;

		private static IDataStore _dataStore;
		private static Dictionary<string, Locale> _locales;
		private static ComputerSettings _computerSettings;
		private static EnvironmentControlSettings _environmentControlSettings;
		private static AccessoryArchiveCollection _accessoriesArchive;

		private static string _usersArchivePath;
		private static SortedSet<UserViewModel> _users;
		private static UserServices _userServices;
		private static UserViewModel _user;

		private static GridSet _currentGridSet;
		private static IEnumerable<IPlugInDefinition> _plugInDefinitions;
		private static Dictionary<CommandDefinition, AutoContentInfoDefinitionBase> _autoContentTypes;

		public static event EventHandler ComputerSettingsChanged;

		public static IDataStore DataStore { get { return _dataStore; } }
		/// <summary>
		/// Only the first call that passes a non-null store has any effect. Later calls are
		/// ignored.
		/// </summary>
		public static void OneTimeInitializeDataStore(IDataStore dataStore)
		{
			if (_dataStore == null)
				_dataStore = dataStore;
		}

		public static IReadOnlyDictionary<string, Locale> Locales
		{
			get
			{
				// Each archive name in the locales collection becomes a read-only Locale, keyed by
				// name ignoring case, so "en-GB" and "EN-gb" find the same locale. Two names that
				// differ only in case make ToDictionary throw. The result is cached for the life
				// of the process.
				return _locales ?? (_locales = DataStore
					.GetArchiveCollection(ArchiveContentType.Locales)
					.GetNames()
					.Select(l =>
					{
						return new Locale(DataStore.GetArchiveCollection(ArchiveContentType.Locales).OpenArchive(l, ArchiveMode.ReadOnly), l);

					}).ToDictionary(l => l.Name, StringComparer.OrdinalIgnoreCase));
			}
		}

		public static ComputerSettings ComputerSettings
		{
			get
			{
				// Built by CreateOrLoad from "ComputerSettings.xml" in the computer-settings
				// folder. It stays cached until RevertComputerSettings clears it.
				return _computerSettings ??
					(_computerSettings = SerializableUnknownNodesBase<ComputerSettings>.CreateOrLoad(() => DataStore.GetFolder(ArchiveSingletonType.ComputerSettings), "ComputerSettings.xml"));
			}
		}

		public static EnvironmentControlSettings EnvironmentControlSettings
		{
			get
			{
				// The folder is fetched before the cache check, so every read touches the data
				// store, even one that returns the cached settings.
				var folder = DataStore.GetFolder(ArchiveSingletonType.EnvironmentControlSettings);
				return _environmentControlSettings ??
(_environmentControlSettings = SerializableUnknownNodesBase<EnvironmentControlSettings>.CreateOrLoad(() => folder, "Environment Control.xml"));
			}
		}

		public static AccessoryArchiveCollection AccessoriesArchive
		{
			get { return _accessoriesArchive ?? (_accessoriesArchive = new AccessoryArchiveCollection(true)); }
			// Setting a new collection disposes the old one first. Anyone still holding the old
			// collection must not use it after a set.
			set
			{
				if (_accessoriesArchive != null)
					_accessoriesArchive.Dispose();

				_accessoriesArchive = value;
			}
		}

		/// <summary>
		/// Computer settings are always saved. Environment-control and accessory settings are saved
		/// only when their flag is in settingsToSave. After saving, ComputerSettingsChanged is
		/// raised with the settings object as its sender.
		/// </summary>
		public static void SaveComputerSettings(AdditionalComputerSettings settingsToSave = AdditionalComputerSettings.All)
		{
			StorageContainerPersister.Save(ComputerSettings);

			if (settingsToSave.HasFlag(AdditionalComputerSettings.EnvironmentControlSettings))
				StorageContainerPersister.Save(EnvironmentControlSettings);

			if (settingsToSave.HasFlag(AdditionalComputerSettings.AccessorySettings))
				AccessoriesArchive.Save();

			if (ComputerSettingsChanged != null)
				ComputerSettingsChanged(ComputerSettings, EventArgs.Empty);
		}

		public static void RevertComputerSettings()
		{
			// Clearing the cached objects makes the next read load them again from the data store.
			// The accessories collection is replaced through its setter, which disposes the
			// current one.
			_computerSettings = null;
			_environmentControlSettings = null;
			AccessoriesArchive = new AccessoryArchiveCollection(false);
		}

		public static SortedSet<UserViewModel> Users
		{
			get
			{
				using (var userCollectionFolder = DataStore.GetArchiveCollectionFolder(ArchiveContentType.Users))
				{
					// If the users folder path changes (compared ignoring case), the cached set is
					// dropped, so a different data store is read afresh.
					if (String.Compare(_usersArchivePath, userCollectionFolder.FullName, StringComparison.CurrentCultureIgnoreCase) != 0)
					{
						_usersArchivePath = userCollectionFolder.FullName;
						_users = null;
					}

					if (_users == null)
					{
						// Creates one UserViewModel per subfolder, ordered and kept unique by
						// folder path ignoring case. Two folders whose paths differ only in case
						// keep just one entry.
						_users = new SortedSet<UserViewModel>(userCollectionFolder.GetFolders().Select(f => new UserViewModel(f.FullName, true)), new UserViewModelComparer());

						// Give primary users beyond the licensed one a user type of 'Management'.
						foreach (var user in _users.Where(u => u.IsPrimaryUser).Skip(HasApplicationLicence ? 1 : 0))
						{
							// With a full licence, the first primary user in path order keeps its
							// type and every later one is changed. Without a full licence, every
							// primary user is changed. For three primary users and a full licence,
							// two are saved as Management.
							user.Accounts.UserType = SyreVan.Grids.Storage.Grid3.Accounts.UserType.Management;
							user.SaveLocal();
						}
					}
				}

				return _users;
			}
		}

		/// <summary>
		/// Returns null when no user is primary and throws when more than one is.
		/// </summary>
		public static UserViewModel PrimaryUser => Users.SingleOrDefault(x => x.IsPrimaryUser);
		public static UserViewModel User
		{
			get { return _user; }
			set
			{
				if (_user != value)
				{
					if (_userServices != null)
					{
						// The old user's services are disposed before UserChanging is raised, so
						// during that event the per-user properties already return null.
						_userServices.Dispose();
						_userServices = null;
					}

					var newUserValue = new UserChangingEventArgs(value);
					UserChanging?.Invoke(null, newUserValue);
					var oldUserValue = _user;
					// A handler that sets Cancel leaves no user at all; the old user is not kept.
					_user = newUserValue.Cancel ? null : value;
					if (_user != null)
					{
						_userServices = new UserServices(_user);
						SymbolResolver.CensorSymbols = _user.Settings.SymbolSettings.Censored;

						// Force initialisation of user's Grid Phone
						var fac = ServiceProvider.CreateService<IGridPhoneServiceFactory>();
						// Because || short-circuits, AttemptCallCenterMigration runs only when no
						// phone address is set. The phone service is created here only when there
						// is an address or the migration returns true.
						if (!string.IsNullOrEmpty(_user.Settings.GridPhoneSettings.Address) ||
						    (fac != null && fac.AttemptCallCenterMigration(_user)))
							_userServices.GetGridPhoneService();
					}

					// Raised even after a cancel, with the old user and the resulting null.
					UserChanged?.Invoke(_user, new ValueChangedEventArgs<UserViewModel>(oldUserValue, _user));
				}
			}
		}

		/// <summary>
		/// Each of these forwards to the current user's services and yields null, or does nothing,
		/// while no user is set.
		/// </summary>
		public static IGridPhoneService GridPhoneService => _userServices?.GetGridPhoneService();
		public static GridSetArchiveCollection UserGridSets => _userServices?.UserGridSets;
		public static ContactCacheManager UserContacts => _userServices?.UserContacts;
		public static MessageCacheManager UserMessages => _userServices?.UserMessages;
		public static IFolderWatcher FolderWatcher => _userServices?.SynchronisedFolderWatcher;
		public static DropboxManager DropboxManager => _userServices?.DropboxManager;
		public static TemporarySettings TemporarySettings => _userServices?.TemporarySettings;
		public static void UnloadPhraseRepositories() => _userServices?.UnloadPhraseRepositories();
		public static IPhraseRepository GetUserPhraseRepository(Locale locale) => _userServices?.GetPhraseRepository(locale);
		public static IPredictor GetUserPredictor(Locale locale) => _userServices?.GetPredictor(locale);
		public static ISpeller GetUserSpeller(Locale locale) => _userServices?.GetSpeller(locale);
		public static IMessageBankRepository GetUserMessageBankRepository(Locale locale) => _userServices?.GetMessageBankRepository(locale);
		public static RestStateService RestStates => _userServices?.RestStates;
		public static IndicatorStatusService IndicatorStatus => _userServices?.IndicatorStatus;

		public static NavigationService Navigation => _userServices?.GetNavigationService();

		[ExposedForTesting(Description = "Unfortunately, this is currently the easiest way to set up navigation for testing jump command execution")]
		public static void SetNavigationServiceForUnitTesting(NavigationService navigationService) => _userServices?.SetNavigationServiceForUnitTesting(navigationService);

		public static event AsyncEventHandler CurrentGridSetChanged;
		public static event EventHandler CurrentGridSetChanging;

		public static event EventHandler<UserChangingEventArgs> UserChanging;
		public static event EventHandler<ValueChangedEventArgs<UserViewModel>> UserChanged;

		public static GridSet CurrentGridSet
		{
			get { return _currentGridSet; }
			private set
			{
				// Changing is raised before the old archive folder is disposed, so handlers can
				// still read the old grid set.
				if (CurrentGridSetChanging != null)
					CurrentGridSetChanging(null, EventArgs.Empty);
				if (_currentGridSet?.ArchiveFolder != null) // Usually, the underlying archive is owned by another module. This is an exception.
													        // In this case, the entire archive is reopened each time the grid set changes.
					_currentGridSet.ArchiveFolder.Dispose();
				_currentGridSet = value;

				// Runs on every set, whatever the new value. It is skipped only while no user is
				// set.
				UserGridSets?.LocalFileStateManager.RaiseLocalFileClosed(); // Triggers lock to be lost in GridSetArchiveCollection.LocalFileStateManager_LocalFileClosed(...)
			}
		}

		/// <summary>
		/// Returns true when the slug was already set, or when one was mapped from the grid set's
		/// name and the grid set was saved. On false the caller drops the grid-guide request.
		/// </summary>
		static bool TryEnsureDocumentationSlugIsSet(GridSet gridSet)
		{
			if (!string.IsNullOrWhiteSpace(gridSet.Settings.DocumentationSlug))
				return true;

			using (var gridSetViewModel = new GridSetViewModel(gridSet, null, false))
			{
				gridSet.Settings.DocumentationSlug = GridGuideUrlMapper.MapGridSetNameToUriSlug(gridSet.Name);

				if (gridSet.Settings.DocumentationSlug != null)
				{
					// Save it to the Temporary DataStore
					GridSetPersister.SaveGridSet(gridSetViewModel);
					return true;
				}

				return false;
			}
		}

		// External code should use this to change the current grid set.
		public static async Task SetCurrentGridSetAsync(bool readOnly, GridSetItem gridSetItem, bool openGridGuide = false)
		{
			try
			{
				// The app session is closed whenever a grid set is open, even if the new one then
				// fails to open.
				if (CurrentGridSet != null)
					ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().CloseSession(TelemetrySessionType.App);

				GridSet newGridSet = null;
				if (gridSetItem != null)
				{
					// Release the data store folder for any existing grid set (if any)

					// If one was previously loaded, then release its archive folder if defined
					if (CurrentGridSet?.ArchiveFolder != null)
					{
						// Release the existing grid set
						CurrentGridSet.ArchiveFolder.Dispose();
						// Clearing the folder keeps the CurrentGridSet setter from disposing the
						// same folder a second time.
						CurrentGridSet.ArchiveFolder = null;
					}

					try
					{
						newGridSet = GridSetPersister.OpenTemporaryCopy(gridSetItem.Name);
						// A grid set written in a newer format than this build supports is
						// refused. Its archive folder is disposed before the licence exception,
						// whose message names the file and the app.
						if (newGridSet.Settings.GridSetFileFormatVersion > GridSet.CurrentGridSetFileFormatVersion)
						{
							newGridSet.ArchiveFolder.Dispose();
							throw new GridSetLicenceException(String.Format(
								StringTranslator.T("You need to update {1} to open {0}.", "User Settings"),
								System.IO.Path.GetFileNameWithoutExtension(gridSetItem.Name), PlatformUtility.AppName));
						}

						if (!TryEnsureDocumentationSlugIsSet(newGridSet))
							openGridGuide = false;

						GridSetValidator.Validate(newGridSet);
						newGridSet.IsReadOnly = readOnly;
						// The grid set's language must name an installed locale, matched ignoring
						// case as the Locales dictionary does.
						if (!Locales.ContainsKey(newGridSet.Settings.Language))	// validate Locale
							throw new LocaleNotFoundException(newGridSet.Settings.Language);

					}
					catch
					{
						// On any failure the half-opened grid set is disposed and the exception
						// goes on to the outer catch. The previous grid set has already lost its
						// archive folder by then.
						if (newGridSet != null)
						{
							newGridSet.Dispose();
						}
						throw;
					}
				}
				else
				{
					// Closing when nothing is open returns without raising CurrentGridSetChanged.
					if (CurrentGridSet == null)
						return;
				}

				// The private setter raises CurrentGridSetChanging and disposes the previous grid
				// set's archive folder if it is still set. When gridSetItem is null, this only
				// closes the current grid set.
				CurrentGridSet = newGridSet;
				if (CurrentGridSet != null)
				{
					ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().OpenGridSetSession(CurrentGridSet);
				}
			}
			catch (Exception ex)
			{
				// The return skips the normal changed event, because OnCurrentGridSetException
				// raises its own.
				await OnCurrentGridSetException(ex);
				return;
			}

			await RaiseCurrentGridSetChanged(openGridGuide);
		}

		// NOTE: External code needs to call this if they want to ensure a current grid set
		// is immediately available. It is pretty rare that it is required.
		public static async Task RaiseCurrentGridSetChanged(bool openGridGuide = false)
		{
			try
			{
				if (CurrentGridSetChanged != null)
					await CurrentGridSetChanged(null, new CurrentGridSetChangedEventArgs(openGridGuide));
			}
			catch (Exception csex)
			{
				// An exception from a handler is treated like an open failure. The grid set is
				// cleared and the event is raised again with OpenGridGuide false.
				await OnCurrentGridSetException(csex);
			}
		}

		/// <summary>
		/// On a grid set load failure, clear out the the current grid set then send out a notification so failures can be handled.
		/// </summary>
		/// <param name="gridSetFailure">The exception causing the failure.</param>
		private static async Task OnCurrentGridSetException(Exception gridSetFailure)
		{
			// The deliberate crash-test exception is rethrown unchanged instead of being reported.
			if (gridSetFailure is DeliberateCrashPlugIn.TestingException)
				throw gridSetFailure;

			try
			{
				// This runs before CurrentGridSet is cleared, so the logged name is whatever grid
				// set is still current.
				Logger.Instance.ErrorFormat("Failed to open grid set '{0}': {1}", CurrentGridSet?.Name, gridSetFailure);

				string failureMessage = StringTranslator.T("Failed to open grid set", "Grid Explorer");
				ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().AggregateGridSetExceptions(gridSetFailure);

				CurrentGridSet = null;

				// A licence failure replaces the generic message with its own text. A missing
				// locale appends its message on a new line.
				if (gridSetFailure is GridSetLicenceException)
					failureMessage = gridSetFailure.Message;

				if (gridSetFailure is LocaleNotFoundException)
					failureMessage += Environment.NewLine + gridSetFailure.Message;

				Notification.Enqueue(failureMessage, new LibrarySymbol("[GRID3X]gridexplorer.wmf"), Colors.DarkGray, null, null);

				if (CurrentGridSetChanged != null)
					await CurrentGridSetChanged(null, new CurrentGridSetChangedEventArgs(openGridGuide: false));
			}
			catch (Exception ex)
			{
				// If handling the failure itself fails, both exceptions are wrapped together and
				// thrown to the caller.
				throw new AggregateException("Exception thrown when handling grid set open failure.", gridSetFailure, ex);
			}
		}

		public static Licence ApplicationLicence { get; set; }
		/// <summary>
		/// Only a Full licence state counts, and a null licence counts as no licence.
		/// </summary>
		public static bool HasApplicationLicence => ApplicationLicence?.LicenceState == LicenceStates.Full;

		public static EnabledPlugInSet PlugInSet { get; set; }

		public static ISpecialCellInfoDefinition GetSpecialCellInfo(CellType cellType, string cellSubType)
		{
			// Returns null when no plug-in knows the cell and throws when more than one does.
			return PlugInDefinitions.SelectMany(p => p.GetSpecialCellInfo(cellType, cellSubType)).SingleOrDefault();
		}

		public static Dictionary<CommandDefinition, AutoContentInfoDefinitionBase> AutoContentTypes
		{
			get
			{
				// Only entries with a page command definition are kept, keyed by that definition.
				// Built once on first read.
				return _autoContentTypes ??
					(_autoContentTypes = PlugInDefinitions
						.SelectMany(p => p.AutoContentCellTypes)
						.Select(a => a.Info)
						.Where(i => i.PageCommandDefinition != null)
						.ToDictionary(i => (CommandDefinition)i.PageCommandDefinition, i => i));
			}
		}

		public static event EventHandler<CancelEventArgs> ExitRequested;

		// Asks the handlers whether the app may exit.
		public static bool RequestExit()
		{
			// Every handler gets the same args, so any one of them setting Cancel stops the exit.
			// With no handlers, the exit is allowed.
			var cancelArgs = new CancelEventArgs();
			ExitRequested?.Invoke(null, cancelArgs);
			return !cancelArgs.Cancel;
		}

		private class UserViewModelComparer : IComparer<UserViewModel>
		{
			public int Compare(UserViewModel x, UserViewModel y)
			{
				// Null paths sort before all others, and two nulls compare equal.
				return string.Compare(x?.FolderPath, y?.FolderPath, StringComparison.OrdinalIgnoreCase);
			}
		}
	}




	public class MousePointerDisplaySettings
	{
		public bool AnimateCrosshair { get; set; }
		public bool AnimateAngleVector { get; set; }
		public bool ShowPulse { get; set; }
		public bool ShowCrosshair { get; set; }
		public bool ShowAngleVector { get; set; }
		public Color? MousePointerColour { get; set; }
		public Int32Point Centre { get; set; }
		public Int32Point? Click { get; set; }
		public double GlideAngle { get; set; }
		public double GlideSpeed { get; set; }
		public double RadarSecondsPerRotation { get; set; }
		public double PulseAnimationSpeed { get; set; }
		public MouseClickTypes ClickType { get; set; }

		public RotationAnimationInfo StartRotationAnimationInfo { get; set; }
		public Action ClickAnimationFinishedCallback { get; set; }

		public MousePointerDisplaySettings()
		{
			AnimateAngleVector = true;
		}
	}

	public class RotationAnimationInfo
	{
#region Private Constants

		private const double _minRotationSpeed = Math.PI / 10; // i.e. 1 rotation per 20 seconds
		private const double _maxRotationSpeed = Math.PI / 4; // i.e. 1 rotation per 8 seconds

#endregion
#region Public Properties

		public RotationalDirection RotationDirection { get; private set; }
		public Action FinishedCallback { get; private set; }

		// Radians per Second
		public double RadsPerSec { get; private set; }

#endregion

		private RotationAnimationInfo(RotationalDirection direction, double radsPerSec)
		{
			RotationDirection = direction;
			RadsPerSec = radsPerSec;
		}

		public static RotationAnimationInfo FromSecondsPerRotation(RotationalDirection direction, double radarSecondsPerRotation)
		{
			const double radsPerRotation = 2 * Math.PI;

			// For 4 seconds per rotation this gives 2π / 4 ≈ 1.57 rad/s.
			double radsPerSec = radsPerRotation / radarSecondsPerRotation;
			return new RotationAnimationInfo(direction, radsPerSec);
		}

		public static RotationAnimationInfo FromGlideSpeed(RotationalDirection direction, double glideSpeed)
		{
			// Maps glide speeds 5 to 200 linearly onto π/10 to π/4 rad/s, so 102.5 gives about
			// 0.55 rad/s. Values outside that range are not clamped.
			double radsPerSec = (glideSpeed - 5d) / (200d - 5d) * (_maxRotationSpeed - _minRotationSpeed) + _minRotationSpeed;
			return new RotationAnimationInfo(direction, radsPerSec);
		}
	}

	/// <summary>
	/// Sent with UserChanging. Setting Cancel makes the User setter store null.
	/// </summary>
	public class UserChangingEventArgs : CancelEventArgs
	{
		public UserViewModel NewValue { get; }

		public UserChangingEventArgs(UserViewModel newValue)
		{
			NewValue = newValue;
		}
	}
}
