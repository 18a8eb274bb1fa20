/*
 * Writes a storage container into an archive folder in stages. First come the loaded static files,
 * each of which may produce dynamic files. Then come those dynamic files, then FileMap.xml, which
 * records the dynamic files of each static file, and then any extra files. Afterwards, an
 * Update-mode destination is cleared of entries no longer known. When the destination differs from
 * the container's own folder, the known entries that were not rewritten are copied across. The
 * static stage reports progress 0–50 and the dynamic stage 50–100.
 */
using System;
using System.Linq;
using SyreVan.IO;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Common;
using System.IO;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Common
{
    public static class StorageContainerPersister
    {
        public static void Save(IStorageContainer storageContainer, Action<double> reportProgress = null, bool includeUnchanged = false, IArchiveFolder destinationArchiveFolder = null, IEnumerable<IStorageSaveable> extraFiles = null)
        {
            reportProgress = reportProgress ?? (p => { });
            IArchiveFolder destination = destinationArchiveFolder ?? storageContainer.ArchiveFolder;

            List<StorageSaveableWrapper> dynamicFiles;
            Dictionary<string, List<string>> staticDynamicFileMap;
            IReadOnlyList<FileMapEntry> fileMapWithPlatformPaths;

            List<IStorageSaveable> files = storageContainer.GetFiles().Where(x => x != null)
                                                           .ToList();
            // Includes unloaded files, so their entries count as known and survive cleanup.
            List<string> fileNames = files.Select(f => f.FileName)
                                          .ToList();

            staticDynamicFileMap = new Dictionary<string, List<string>>();
            dynamicFiles = new List<StorageSaveableWrapper>();

            // The callback runs only for files SaveFiles actually writes. It gathers each file's
            // dynamic files and records their names under the static name. A repeated static name
            // throws.
            List<IStorageSaveable> savedFiles = SaveFiles(files.Where(x => x.IsLoaded),
                                                          destination,
                                                          includeUnchanged,
                                                          f =>
                                                          {
                                                              List<StorageSaveableWrapper> currentDynamicFiles = new List<StorageSaveableWrapper>();
                                                              Stream result = f.Save(currentDynamicFiles);
                                                              dynamicFiles.AddRange(currentDynamicFiles);
                                                              if (staticDynamicFileMap.ContainsKey(f.FileName))
                                                              {
                                                                  throw new ArgumentException(string.Format("Loaded file '{0}' has already been added.", f.FileName));
                                                              }
                                                              staticDynamicFileMap.Add(f.FileName, currentDynamicFiles.Select(x => x.FileName).ToList());
                                                              return result;
                                                          },
                                                          p => reportProgress(p / 2)).ToList();

            // These are unloaded files plus loaded ones that were skipped because they had no
            // content or had not changed.
            var unchangedFiles = files.Except(savedFiles).ToList();

            // The previous mapping is read from the container's own archive, even when saving
            // elsewhere.
            FileMap fileMap = LoadFileMap(storageContainer.ArchiveFolder);

            fileMapWithPlatformPaths = fileMap.ToPlatformPaths();
            // Files that were not rewritten keep their old dynamic files from the stored map, so
            // those names stay known. Loaded files that have no content get no entry.
            foreach (FileMapEntry entry in unchangedFiles.Where(x => !x.IsLoaded || x.HasContent)
                                                         .Select(x => fileMapWithPlatformPaths.FirstOrDefault(y => y.StaticFile == x.FileName))
                                                         .Where(x => x != null))
            {
                staticDynamicFileMap.Add(entry.StaticFile, entry.DynamicFiles);
            }

            // Maps the dynamic stage to 50–100: a stage progress of 40 reports 70.
            savedFiles.AddRange(SaveFiles(dynamicFiles,
                                          destination,
                                          includeUnchanged,
                                          f => f.Save(null),
                                          p => reportProgress(50 + p / 2)));
            fileMap.Update(staticDynamicFileMap);
            if (fileMap.Entries.Any())
            {
                // The map is written only if it has changed or includeUnchanged is set. Its name
                // is added either way, so an existing FileMap.xml is not deleted.
                savedFiles.AddRange(SaveFiles(new IStorageSaveable[] { fileMap }, destination, includeUnchanged, f => f.Save(null), p => { }));
                fileNames.Add(fileMap.FileName);
            }
            if (extraFiles != null)
            {
                savedFiles.AddRange(SaveFiles(extraFiles, destination, includeUnchanged, f => f.Save(null), p => { }));
                fileNames.AddRange(extraFiles.Select(f => f.FileName));
            }

            // Known names are the static files, FileMap.xml, the extra files and every dynamic
            // file in the map.
            List<string> knownFileNames = fileNames.Concat(staticDynamicFileMap.SelectMany(f => f.Value)).ToList();

            if (destination.ArchiveMode == ArchiveMode.Update)
            {
                DeleteOldFiles(knownFileNames,
                               destination);
            }

            if (destinationArchiveFolder != null)
            {
                var savedFileNames = savedFiles.Select(x => x.FileName);

                // Missing source entries are skipped. In-memory deletable entries are unwrapped
                // before copying.
                foreach (var archiveEntry in knownFileNames.Except(savedFileNames).Select(x => storageContainer.ArchiveFolder.GetEntry(x)).Select(x=>UnwrapArchiveEntry(x)).Where(x=>x!=null))
                {
                    destinationArchiveFolder.CopyEntry(archiveEntry);
                }
            }
        }

        private static IArchiveEntry UnwrapArchiveEntry(IArchiveEntry entry)
        {
            return (entry as InMemoryDeletableArchiveEntry)?.Unwrap() ?? entry;
        }

        public static FileMap LoadFileMap(IArchiveFolder archiveFolder)
        {
            return SerializableUnknownNodesBase<FileMap>.CreateOrLoad(()=>archiveFolder,"FileMap.xml",false);
            
        }

        private static void DeleteOldFiles(IList<string> knownFileNames, IArchiveFolder destination)
        {
            // ToList takes a snapshot first, so deleting entries does not disturb the enumeration.
            // Names are matched exactly against FullName.
            foreach (var entry in destination.GetEntries(true).Where(x => !knownFileNames.Contains(x.FullName)).ToList())
            {
                TryDelete(entry);
            }
        }

        /// <summary>
        /// A failed delete is logged as a warning and swallowed, so one locked entry does not abort
        /// the save.
        /// </summary>
        public static void TryDelete(IArchiveEntry entry)
        {
            try
            {
                entry.Delete(false);
            }
            catch (Exception ex)
            {
                Logger.Instance.WarnFormat("Unable to delete '{0}': {1}", entry.FullName, ex);
            }
        }

        /// <summary>
        /// Writes only files with content that have changed, or all files with content when
        /// includeUnchanged is set. It returns the list it wrote, which Save uses to tell saved
        /// files from unchanged ones. Change flags are reset only when includeUnchanged is false.
        /// </summary>
        public static IEnumerable<T> SaveFiles<T>(IEnumerable<T> filesToSave, IArchiveFolder archive, bool includeUnchanged, Func<T, Stream> saveCallback, Action<double> reportProgress) where T : IStorageSaveable
        {
            List<T> contentsToSave = filesToSave.Where(x => x.HasContent && (includeUnchanged || x.HasChanged)).ToList();
            for (int i = 0; i < contentsToSave.Count; i++)
            {
                var fileToSave = contentsToSave[i];
                using (Stream fileToSaveStream = saveCallback(fileToSave))
                {
                    archive.WriteEntry(fileToSaveStream, fileToSave.FileName.Replace('/', Path.DirectorySeparatorChar));

                    if (!includeUnchanged)
                    {
                        fileToSave.ResetChanged();
                    }

                    // Progress is reported before each file finishes. With 4 files it reports 0,
                    // 25, 50 and 75, then 100, and an empty list reports only 100.
                    reportProgress(100.0 * i / contentsToSave.Count);

                    if (fileToSave is IPostSaveHandler)
                    {
                        ((IPostSaveHandler)fileToSave).OnFinishedSave(() => archive.TryReadEntry(fileToSave.FileName));
                    }
                }
            }

            reportProgress(100.0);

            return contentsToSave;
        }

        /// <summary>
        /// Never throws. A missing entry or a read failure is logged and gives Stream.Null.
        /// </summary>
        private static Stream TryReadEntry(this IArchiveFolder folder, string entryName)
        {
            try
            {
                var entry = folder.GetEntry(entryName);
                if (entry == null)
                {
                    Logger.Instance.Warn($"Failed to find {entryName} in archive folder {folder.Name}");
                }
                return entry?.Read() ?? Stream.Null;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to read {entryName} from archive folder {folder.Name} - {ex}");
                return Stream.Null;
            }
        }
    }
}
