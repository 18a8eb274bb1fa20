/*
 * Loads and saves the explorer layout, a serialized FolderItem stored as the GridSetsInfo.info
 * entry in the collection's archive folder, while holding the global read/write lock. Read falls
 * back to an empty layout, and Write logs errors rather than throwing them. BeforeRename edits the
 * stored layout so that a renamed grid set keeps its place.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.IO;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
  public class GridSetsInfo
  {
    private readonly GridSetArchiveCollection _archiveCollection;

    public GridSetsInfo(GridSetArchiveCollection archiveCollection) => _archiveCollection = archiveCollection;

    public FolderItem Read()
    {
      using (GlobalReadWriteLock.Acquire())
      {
        IArchiveEntry gridSetInfoEntry = _archiveCollection.GetGridSetEntry("GridSetsInfo.info");
        // A missing entry and a logged deserialization failure both result in an empty FolderItem.
        if (gridSetInfoEntry != null)
          using (Stream stream = gridSetInfoEntry.Read())
            try
            {
              return SerializationHelper.Deserialize<FolderItem>(stream);
            }
            catch (Exception ex)
            {
              Logger.Instance.ErrorFormat("Failed to read '{0}': {1}", "GridSetsInfo.info", ex);
            }

        return new FolderItem();
      }
    }

    public void Write(FolderItem value)
    {
      try
      {
        using (GlobalReadWriteLock.Acquire())
        {
          using (MemoryStream stream = new MemoryStream())
          {
            SerializationHelper.Serialize(value, stream, false);
            stream.Seek(0, SeekOrigin.Begin);

            IArchiveEntry gridSetInfoEntry = _archiveCollection.GetGridSetEntry("GridSetsInfo.info");

            if (gridSetInfoEntry != null)
              using (Stream currentStream = gridSetInfoEntry.Read())
              {
                // Writing is skipped when the serialized bytes equal the stored ones, so an
                // unchanged layout leaves the file untouched.
                byte[] newBytes = stream.ToBytes();
                byte[] currentBytes = currentStream.ToBytes();
                if (newBytes.SequenceEqual(currentBytes))
                  return;
              }

            // Rewound again because the comparison may have read the stream to its end.
            stream.Seek(0, SeekOrigin.Begin);

            // Announced before writing; the manager is null for a collection built without
            // UserServices.
            _archiveCollection.LocalFileStateManager?.RaiseLocalFileSaving(_archiveCollection.GetRelativeGridSetPath("GridSetsInfo.info"));
            GridSetPersister.TryWriteEntryWithRetry(_archiveCollection.ArchiveFolder, "GridSetsInfo.info", stream);
          }
        }
      }
      catch (Exception ex) { Logger.Instance.ErrorFormat("Failed to write to grid sets info - {0}", ex); }
    }

    public void BeforeRename(GridSetItem gridSet, string newName)
    {
      FolderItem explorer = Read();
      GridSetItem newGridSet = new GridSetItem(newName);

      // Removes every existing entry that already uses the new name, one per pass until FindPage
      // finds none; this is skipped when only the case changes.
      if (!newGridSet.Matches(gridSet, StringComparison.CurrentCultureIgnoreCase))
        while (FindPage(explorer, new GridSetItem(newName)) is ExplorerPage page)
          page.Remove(page.First(g => g.Matches(newGridSet, StringComparison.CurrentCultureIgnoreCase)));

      // With no entry for the old name the method returns without saving, so the removals above
      // are not stored.
      if (FindPage(explorer, gridSet) is not ExplorerPage pageToRename)
        return;

      ExplorerItem itemToRename = pageToRename.First(g => g.Matches(gridSet, StringComparison.CurrentCultureIgnoreCase));

      // Example: renaming 'Food' to 'food' changes the entry in place, while renaming 'Food' to
      // 'Drinks' inserts 'Drinks' just before 'Food', which stays in the layout.
      if (newGridSet.Matches(gridSet, StringComparison.CurrentCultureIgnoreCase))
        itemToRename.Name = newGridSet.Name;
      else
        pageToRename.Insert(pageToRename.IndexOf(itemToRename), newGridSet);

      // Saves through GridApp.UserGridSets, not through this instance's collection.
      GridApp.UserGridSets.GridSetsInfo.Write(explorer);
    }

    /// <summary>
    /// Searches the first page of every folder before the top-level pages, and returns the first
    /// page with a match, or null.
    /// </summary>
    private ExplorerPage FindPage(FolderItem explorer, GridSetItem gridSet)
      => explorer.Pages.SelectMany(p => p).OfType<FolderItem>().Select(f => f.Pages[0]).Concat(explorer.Pages).FirstOrDefault(p => p.ContainsMatch(gridSet));
  }
}
