/*
 * Creates a new user's starting setup: it applies device and switch defaults and, when a language
 * is given, copies that locale's voices, web favourites, contacts and selected grid sets into the
 * user's storage. SetNewUserDefaults gathers grid set bundles into a dictionary, keyed by a
 * category or a single grid set and mapped to the locale folder it comes from, then sorts it by
 * NewUserExplorerOrder. CopyGridSets walks that order and lays the items out on explorer pages,
 * giving each flagged category its own subfolder. AddNewUserGridset copies one archive and sets
 * its language. The user is then saved, and the explorer layout is written only when requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.ContentRedirectFolder;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings.ControlPanel;
using SyreVan.Grids.Storage.Services;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.IO;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
    public static class NewUserUtility
    {
		/// <summary>
		/// When language is not null, publicVoice must not be null because its Id is read below;
		/// gridSetBundles is only enumerated in that case. folderItem is the root explorer layout
		/// that the optional write at the end stores.
		/// </summary>
		public static void SetNewUserDefaults(UserViewModel user, string language, VoiceSettings publicVoice, PrivateVoiceSettings privateVoice, System.Collections.Generic.IEnumerable<OnlineGridsGridBundleCategory> gridSetBundles, bool writeGridSetInfo)
		{
			var folderItem = new FolderItem();
			var explorerPage = new ExplorerPage();
			folderItem.Pages.Add(explorerPage);

			ServiceContainer.GlobalInstance.GetService<IKnownHardware>().ApplyKnownDeviceNewUserSettingDefaults(user.Settings);
			user.Settings.AccessSettings.SwitchSettings.SetDefaults(false);
			if (language != null)
			{
				var data = GridApp.Locales[language];
				var locale = data;

				locale.GetSettings(user).PublicVoice = publicVoice;
				if (privateVoice != null)
					locale.GetSettings(user).PrivateVoice = privateVoice;
				// The private voice always takes the public voice's Id, so when privateVoice is
				// null the existing PrivateVoice from GetSettings is changed instead.
				locale.GetSettings(user).PrivateVoice.Id = publicVoice.Id;

				// The locale's standard favourites are added as clones after any favourites the
				// user already has.
				locale.GetStandardSettings<WebBrowserSettings>("websettings", webSettings =>
				{
					foreach (var item in webSettings.Favourites)
					{
						var userItem = item.Clone();
						user.Settings.WebBrowserSettings.Favourites.Add(userItem);
					}
				});

				locale.GetStandardSettings<ContactCache>("contacts", contacts =>
				{
					// The contact cache manager is created and disposed inside the callback, so
					// the contacts are added before it returns.
					using (var contactCaches = new ContactCacheManager(user))
					{
						var cloned = contacts.Contacts.Select(x => x.Clone()).ToArray();
						contactCaches.GetManager("Contacts").Add(cloned);
					}
				});
				var newUserGridSetArchive = GridApp.DataStore.GetArchiveCollection(ArchiveUserContentType.GridSets, user);
				var userGridSetFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridSets, user);

				// Assigning through the indexer means a key seen twice keeps the last folder
				// rather than throwing.
				var newUserExplorerItems = new Dictionary<IOnlineGridsEntity, IArchiveFolder>();
				foreach (var gridSetBundle in gridSetBundles)
				{
					var newUserGridSetFolder = locale.GetRedirectedFolder(System.IO.Path.Combine("gridsets", gridSetBundle.FolderName));
					if (newUserGridSetFolder != null)
					{
						// The bundle itself is added after its nested categories, so its own grid
						// sets are handled too.
						var categoryList = OnlineGridsGridBundleCategory.GetAllCategoriesRecursive(gridSetBundle.Children).Concat(new OnlineGridsGridBundleCategory[] { gridSetBundle });
						foreach (var category in categoryList)
						{
							if (category.CreateExplorerFolder)
							{
								// This replaces the category's NewUserGridSets with the filtered,
								// sorted list, which changes the object the caller passed in.
								category.NewUserGridSets = category.NewUserGridSets.Where(gs => !gs.ExcludeFromNewUser).OrderBy(gs => gs.NewUserExplorerOrder).ToArray();
								newUserExplorerItems[category] = newUserGridSetFolder;
							}
							else
							{
								// Categories without their own folder put their grid sets directly
								// on the top-level pages, each as a separate key.
								foreach (var gridSet in category.NewUserGridSets.Where(gs => !gs.ExcludeFromNewUser))
									newUserExplorerItems[gridSet] = newUserGridSetFolder;
							}
						}
					}
				}
				// Rebuilding the dictionary from the sorted sequence sets the order CopyGridSets
				// visits items, so the top-level layout follows NewUserExplorerOrder.
				newUserExplorerItems = newUserExplorerItems.OrderBy(gs => gs.Key.NewUserExplorerOrder).ToDictionary(x => x.Key, x => x.Value);
				// explorerPage is passed by ref so that when CopyGridSets starts a new page, this
				// variable points to it.
				CopyGridSets(newUserExplorerItems, userGridSetFolder, newUserGridSetArchive, ref explorerPage, folderItem, language);
			}

			// Saved whether or not a language was given.
			user.Save(true, true);

			// Without a language this writes the root folder with one empty page.
			if (writeGridSetInfo)
			{
				using (var gsInfo = new GridSetArchiveCollection(user))
					gsInfo.GridSetsInfo.Write(folderItem);
			}
		}

		public static bool CanCreatePrimaryUser()
		{
			// True only when an application licence is present and no users exist yet.
			return GridApp.HasApplicationLicence && GridApp.Users.Any() == false;
		}

		public static bool HasPopulatedRedirectedGridSetsFolder()
		{
			// Unlike SetNewUserDefaults, this asks for the grid set folder with a null user.
			var newUserGridSetFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridSets, null);
			if (newUserGridSetFolder != null)
			{
				// Check if there is any actual gridset in this folder

				return newUserGridSetFolder.GetEntries(false).Any(x => SyreVan.Grids.Storage.Grid3.GridSet.IsGridSetFileName(x.FullName));
			}

			return false;
		}

		/// <summary>
		/// Returns the opposite of HasPopulatedRedirectedGridSetsFolder.
		/// </summary>
		public static bool CanAttemptNewUserDropboxConnection()
		{
			// Prevent the prompt from appearing on every launch if we've explicitly added a bunch of gridsets 
			// but the user decided to ignore the connect dropbox prompt (and wasn't connected already)

			return HasPopulatedRedirectedGridSetsFolder() == false;
		}

		/// <summary>
		/// The top-level page is checked before each entry. For example, if MaxItems were 20, the
		/// 21st entry would go on a new page. A category entry counts as one item, and its
		/// subfolder gets one page that holds all of its grid sets.
		/// </summary>
		private static void CopyGridSets(Dictionary<IOnlineGridsEntity, IArchiveFolder> newUserExplorerItems, IArchiveFolder userGridSets, IArchiveCollection userGridSetArchives, ref ExplorerPage explorerPage, FolderItem explorerFolder, string language)
		{
			foreach (var newUserGridSet in newUserExplorerItems)
			{
				int gridSetsPerFolderPage = FolderItem.MaxItems;

				if (explorerPage.Count() >= gridSetsPerFolderPage)
				{
					explorerPage = new ExplorerPage();
					explorerFolder.Pages.Add(explorerPage);
				}

				var currentExplorerPage = explorerPage;
				// If the key is a gridbundle+CreateExplorerFolder==true create a new set of explorer pages for the new category
				if (newUserGridSet.Key is OnlineGridsGridBundleCategory categoryGridSetsToAdd && categoryGridSetsToAdd.CreateExplorerFolder)
				{
					currentExplorerPage = new ExplorerPage();
					var currentExplorerFolder = new FolderItem(categoryGridSetsToAdd.Name);
					explorerPage.Add(currentExplorerFolder);
					currentExplorerFolder.Pages.Add(currentExplorerPage);
					foreach (var gridSet in categoryGridSetsToAdd.NewUserGridSets.Where(gs => !gs.ExcludeFromNewUser))
						AddNewUserGridset(userGridSets, userGridSetArchives, language, newUserGridSet, currentExplorerPage, gridSet);
				}
				else if (newUserGridSet.Key is LocalGridSet newGridSet)
				{
					AddNewUserGridset(userGridSets, userGridSetArchives, language, newUserGridSet, currentExplorerPage, newGridSet);
				}
				else
					throw new ArgumentException($"newUserGridSet.Key {newUserGridSet.Key.Name} is of unsupported type: {newUserGridSet.Key.GetType()}");
			}
		}

		private static void AddNewUserGridset(IArchiveFolder userGridSets, IArchiveCollection userGridSetArchives, string language, KeyValuePair<IOnlineGridsEntity, IArchiveFolder> newUserGridSet, ExplorerPage currentPage, LocalGridSet newGridSet)
		{
			try
			{
				// If the locale folder has no entry with this name, nothing is copied and nothing
				// is added to the page.
				var archiveEntry = newUserGridSet.Value.GetEntry(newGridSet.Name);
				if (archiveEntry != null)
				{
					// The copy is written first and then reopened for update by the same name
					// through the archive collection, which comes from the same content type and
					// user as userGridSets.
					userGridSets.WriteEntry(archiveEntry.Read(), archiveEntry.Name);
					using (var newGridSetAccess = new SyreVan.Grids.Storage.Grid3.GridSet(userGridSetArchives.OpenArchive(archiveEntry.Name, ArchiveMode.Update)))
					{
						// The archive is saved only when its language differs.
						if (newGridSetAccess.Settings.Language != language)
						{
							newGridSetAccess.Settings.Language = language;
							newGridSetAccess.Save();
						}
					}
					// The item is added to the page only after the copy and the language step
					// succeed.
					currentPage.Add(new GridSetItem(archiveEntry.Name));
				}
			}
			catch (Exception ex)
			{
				// Each failure is logged and swallowed, so the remaining grid sets are still
				// copied, but a failed one is left off the explorer page.
				Logger.Instance.ErrorFormat("Failed to copy '{0}': {1}", newGridSet.Name, ex);
			}
		}
    }
}
