/*
 * Wraps one user's grid set archives: GridApp.DataStore supplies the archive collection and its
 * folder, and grid sets are named, validated, opened, created and deleted through them. The
 * constructor taking UserServices also watches the synchronised folder. It reloads the archives
 * when their folder is deleted, and it re-raises file changes that GridSetPersister did not
 * recently save as GridSetChangedEvent. GridSetsInfo holds this object to reach the folder that
 * stores the layout file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Translation;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.GridSetValidator;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
  public class GridSetArchiveCollection : DisposableBase
  {
    private readonly UserViewModel _user;

    private IArchiveCollection _archives;

    public IArchiveFolder ArchiveFolder { get; private set; }

    public GridSetsInfo GridSetsInfo { get; }

    /// <summary>
    /// Only the constructor taking UserServices sets this; with the other constructor it stays
    /// null.
    /// </summary>
    public ILocalFileStateManager LocalFileStateManager { get; }

    public GridSetArchiveCollection(UserViewModel user)
    {
      _user = user;
      LoadArchives(user);
      GridSetsInfo = new GridSetsInfo(this);
    }

    public GridSetArchiveCollection(UserViewModel user, UserServices userServices) : this(user)
    {
      LocalFileStateManager = ServiceContainer.GlobalInstance.GetService<ILocalFileStateManager>();
      IFolderWatcher folderWatcher = userServices.SynchronisedFolderWatcher; 
      AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => folderWatcher.FolderDeleted += x, x => folderWatcher.FolderDeleted -= x, OnSynchronisedFolderDeleted);
      AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => folderWatcher.Changed += x, x => folderWatcher.Changed -= x, OnFileChanged);
    }

    public event EventHandler<FileEventArgs> GridSetChangedEvent;

    private void OnFileChanged(object sender, FileEventArgs e)
    {
      // File changes that GridSetPersister reports as recently saved are dropped, so those writes
      // do not raise GridSetChangedEvent.
      if (GridSetPersister.WasRecentlySaved(e.Name))
        return;

      GridSetChangedEvent?.Invoke(this, e);
    }

    private void OnSynchronisedFolderDeleted(object sender, FileEventArgs e)
    {
      // Only a deletion of this collection's own folder, compared by name, triggers a reload.
      if (e.Name == ArchiveFolder.Name)
        LoadArchives(_user);
    }

    private void LoadArchives(UserViewModel user)
    {
      // The old folder is disposed before it is replaced; the new one is registered with
      // AddDisposable.
      ArchiveFolder?.Dispose();
      _archives = GridApp.DataStore.GetArchiveCollection(ArchiveUserContentType.GridSet, user);
      ArchiveFolder = AddDisposable(GridApp.DataStore.GetArchiveCollectionFolder(ArchiveUserContentType.GridSet, user));
    }

    public string GetNewGridSetName(string name, bool isCopy = false)
      => CollectionHelper.GetUniqueItemName(name, isCopy, GetGridSets(), g => g.DisplayName);

    public bool IsValidAndAvailableGridSetName(string name, GridSet gridSet, out string errorMessage)
    {
      GridSetItem existingName = gridSet == null ? null : new GridSetItem(gridSet.Name);
      // The grid set's own name, matched case-insensitively, is left out of the taken names, so
      // keeping the current name or changing only its case passes; with a null grid set every
      // existing name counts.
      IEnumerable<string> existingNames = GetGridSets().Where(g => existingName == null || !g.Matches(existingName, StringComparison.CurrentCultureIgnoreCase)).Select(g => g.DisplayName);
      return CollectionHelper.ValidateName(name, StringTranslator.T("grid set", "Grid Set Settings"), false, existingNames, out errorMessage);
    }

    /// <summary>
    /// Lazy: every enumeration asks the archives for their names again, so the result follows the
    /// current contents.
    /// </summary>
    public IEnumerable<GridSetItem> GetGridSets() => _archives.GetNames().Select(g => new GridSetItem(g));

		/// <summary>
		/// Gets the full paths of all existing <see cref="GridSet" />s in this collection.
		/// </summary>
		/// <returns><see cref="IEnumerable{String}" />.</returns>
		public IEnumerable<string> GetFullGridSetPaths() => _archives.GetNames().Select(n => Path.Combine(ArchiveFolder.FullName, n));

    /// <summary>
    /// Compares display names case-insensitively in the current culture and returns null when none
    /// match.
    /// </summary>
    public GridSetItem GetGridSet(string nameWithoutExtension) => GetGridSets().FirstOrDefault(g => string.Equals(g.DisplayName, nameWithoutExtension, StringComparison.CurrentCultureIgnoreCase));

    /// <summary>
    /// Opens the grid set archive.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="archiveMode">The archive mode.</param>
    /// <returns><see cref="IArchiveFolder" />.</returns>
    public IArchiveFolder OpenGridSetArchive(string name, ArchiveMode archiveMode = ArchiveMode.ReadOnly) => _archives.OpenArchive(name, archiveMode);

    public GridSet OpenGridSet(GridSetItem gridSet, ArchiveMode archiveMode = ArchiveMode.ReadOnly, bool bypassGridSetLicenceCheck = false)
    {
      // The licence check runs on the opened grid set unless bypassed; the archive is opened by
      // Name, whereas GetGridSet matches on DisplayName.
      GridSet output = new GridSet(OpenGridSetArchive(gridSet.Name, archiveMode));

      if (!bypassGridSetLicenceCheck)
        GridSetValidator.Validate(output);

      return output;
    }

    public IArchiveFolder CreateGridSet(string name) => _archives.CreateArchive(name);

    public IArchiveEntry GetGridSetEntry(string name) => ArchiveFolder.GetEntry(name);

    public void DeleteGridSet(string name, bool moveToRecyclebin = false) => _archives.DeleteArchive(name, moveToRecyclebin);

    /// <summary>
    /// Joins the folder's Name rather than its FullName, unlike GetFullGridSetPaths;
    /// GridSetsInfo.Write passes the result when announcing a save.
    /// </summary>
    public string GetRelativeGridSetPath(string name) => Path.Combine(ArchiveFolder.Name, name);
  }
}
