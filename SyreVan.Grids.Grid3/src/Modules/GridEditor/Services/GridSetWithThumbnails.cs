/*
 * Exports a grid set into a zip archive in a temporary directory, together with freshly rendered
 * thumbnails, and can convert that archive to the Grid 2 form through
 * Grid2ToGrid3Converter.ConvertBack. Create opens the stored set, wraps it in a view model and
 * calls GenerateThumbnails. GenerateThumbnails picks up to six grids reachable from the home grid
 * by jump commands, renders them, and saves the set with the extra thumbnail files. OpenAsStream
 * and CreateGrid2GridSetWithThumbnails both read that saved archive back by the grid-set name, so
 * generation must have finished first. Dispose releases the view model and the temporary storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Threading;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Annotations;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Grids.Annotations;
using SyreVan.Grids.Storage.Grid3.Settings.Annotations;
using SyreVan.Grids.Storage.PlugIns.Actions;
using SyreVan.Grids.Storage.PlugIns.Definitions;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;
using SyreVan.IO.Memory;
using SyreVan.Services;
using SyreVan.Shared;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services
{
    public class GridSetWithThumbnails : IDisposable
    {
        /// <summary>
        /// Pixel size for a grid-set thumbnail drawn from a library symbol; each grid thumbnail
        /// uses the 1024 by 576 size below.
        /// </summary>
        private const int ExportedGridSetThumbnailWidth = 512;
        private const int ExportedGridSetThumbnailHeight = 384;
        private const int ExportedGridThumbnailWidth = 1024;
        private const int ExportedGridThumbnailHeight = 576;

        /// <summary>
        /// Cap passed to SearchGrids, so it limits how many grids get a thumbnail; Create sets it
        /// to 6.
        /// </summary>
        private readonly int _maxThumbnails;
        private readonly ITempDirectory _tempDirectory;
        private readonly GridSetViewModel _gridSet;
        /// <summary>
        /// Read-write view of the temp directory; OpenAsStream reads the saved archive through it.
        /// </summary>
        private readonly IArchiveFolder _tempFolder;
        /// <summary>
        /// Zip archives created here are written into the temp directory, so the same file is
        /// visible through _tempFolder.
        /// </summary>
        private readonly IArchiveCollection _archiveCollection;
        /// <summary>
        /// Rendered thumbnails, matched later by grid name when building the Grid 2 copy.
        /// </summary>
        private readonly List<GridThumbnailViewModel> _thumbnails;
        /// <summary>
        /// Files saved next to the grid set: the set's thumbnail.bmp when it is needed, and one
        /// thumbnail.jpg per rendered grid.
        /// </summary>
        private readonly List<IStorageSaveable> _extraFiles;

        /// <summary>
        /// Counts every grid name in the set once, at construction, not only the grids that get a
        /// thumbnail.
        /// </summary>
        public int GridCount { get; private set; }

        private GridSetWithThumbnails(GridSetViewModel gridSet, int maxThumbnails)
        {
            _tempDirectory = GridApp.DataStore.CreateTempDirectory();
            _gridSet = gridSet;
            _maxThumbnails = maxThumbnails;
            _tempFolder = GridApp.DataStore.GetFolder(_tempDirectory.DirectoryPath, false, ArchiveMode.ReadWrite);
            _thumbnails = [];
            _extraFiles = [];
            // When the selector receives ".gridsetx" it returns the registered IContentEncrypter;
            // for anything else it returns null.
            _archiveCollection = GridApp.DataStore.CreateZipFilesArchiveCollection(
                x =>
                {
                    if (x is ".gridsetx")
                    {
                        return ServiceContainer.GlobalInstance.GetService<IContentEncrypter>();
                    }

                    return null;
                },
                _tempDirectory.DirectoryPath,
                [".gridset", ".gridsetx"]
            );

            GridCount = _gridSet.Grids.GridSet.GridNames.Count();
        }

        private void GenerateThumbnails(GridSetViewModel gridSet, Action<double> progressAction, CancellationToken token)
        {
            using var renderer = ServiceProvider.CreateService<IGridThumbnailRenderer>();

            using var grids = gridSet.StorageGridSet.ArchiveFolder.GetFolder("Grids");
            using var processingThumbnailsFinished = new ManualResetEventSlim();
            var currentGridViewModel = _gridSet.Grids.GetGrid(_gridSet.HomeGridName, AccessMode.ReadOnly);
            // Holds the home grid first, then grids reached from it by jump commands, up to
            // _maxThumbnails in total.
            var gridViewModels = SearchGrids(_gridSet, currentGridViewModel, _maxThumbnails).ToList();

            // The grid-set thumbnail is resolved on a separate named thread, and Wait blocks until
            // that thread ends. This ensures _extraFiles and the settings are updated before the
            // render loop starts.
            ServiceContainer.GlobalInstance.GetService<INamedThreadFactory>().Create("G3 Thumbnail Generation",
                () =>
                {
                    var gridSetThumbnail = GridImageResolver.ResolveImage(_gridSet.ThumbnailFileData, false);

                    Func<Stream> gridSetOutputThumbnailFileAction = gridSetThumbnail is DataSymbol data
                        ? () => data.GetStream()
                        : null;

                    // A library symbol has no raw bytes, so it is drawn to a 512 by 384 bitmap and
                    // stored in the set's thumbnail setting instead of being added as an extra
                    // file.
                    if (gridSetOutputThumbnailFileAction == null && gridSetThumbnail is LibrarySymbol librarySymbol)
                    {
                        var librarySymbolBinaryData = renderer.ConvertLibrarySymbolToBitmap(
                            _gridSet.StorageGridSet.Settings.ThumbnailBackground,
                            gridSetThumbnail,
                            ExportedGridSetThumbnailWidth,
                            ExportedGridSetThumbnailHeight
                        );
                        
                        gridSet.Settings.Thumbnail.File = FileData.FromBytes(".bmp", librarySymbolBinaryData);
                    }

                    // Only a data symbol reaches this point. Its stream is copied to
                    // Settings0/thumbnail.bmp unless that entry already exists, so an existing
                    // file is kept.
                    if (gridSetOutputThumbnailFileAction != null)
                    {
                        using var folderSettings0 = gridSet.StorageGridSet.ArchiveFolder.GetFolder("Settings0");
                        var targetFileName = "thumbnail.bmp";
                        var thumbnailEntry = folderSettings0.GetEntry(targetFileName);

                        if (thumbnailEntry == null)
                        {
                            using var stream = gridSetOutputThumbnailFileAction();
                            var thumbnailFullPath = Path.Combine(folderSettings0.Name, targetFileName);
                            _extraFiles.Add(FileData.FromStream(thumbnailFullPath, stream));
                        }
                    }
                },
                true
            ).Wait();

            // Grids render on a pool thread while this thread waits on the event below. On
            // cancellation the loop returns without setting the event; Wait(token) then throws
            // OperationCanceledException, so nothing is saved.
            _ = Task.Run(() =>
            {
                var count = 0;

                foreach (var gridViewModel in gridViewModels)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    using var folderGrid = grids.GetFolder(gridViewModel.Name);

                    // A grid whose render fails is skipped but still counts toward progress.
                    if (GridThumbnailRenderingUtils.TryRenderThumbnail(gridViewModel, false, out var thumbnailData, ExportedGridThumbnailWidth, ExportedGridThumbnailHeight))
                    {
                        _extraFiles.Add(FileData.FromBytes(Path.Combine(grids.Name, folderGrid.Name, "thumbnail.jpg"), thumbnailData));
                        _thumbnails.Add(new GridThumbnailViewModel(gridViewModel.Model, _gridSet) { ImageSymbol = new DataSymbol(thumbnailData, GridThumbnailStorage.ThumbnailFileExtension) });
                    }

                    // Reports progress as a percentage of the selected grids: with 6 grids,
                    // finishing the third reports 3 * 100.0 / 6 = 50.
                    progressAction(++count * 100.0 / gridViewModels.Count);
                }

                processingThumbnailsFinished.Set();
            });

            processingThumbnailsFinished.Wait(token);

            // The archive is named after the grid set, and that name is what OpenAsStream and
            // CreateGrid2GridSetWithThumbnails use to find it.
            using var archiveFolder = _archiveCollection.CreateArchive(_gridSet.Name);
            
            StorageContainerPersister.Save(gridSet.StorageGridSet, null, false, archiveFolder, _extraFiles);
        }

        /// <summary>
        /// Reads the archive saved by GenerateThumbnails, looked up in the temp folder by the
        /// grid-set name.
        /// </summary>
        public Stream OpenAsStream()
        {
            var entry = _tempFolder.GetEntry(_gridSet.Name);
            
            return entry.Read();
        }

        public MemoryArchiveFolder CreateGrid2GridSetWithThumbnails(Action<double> progressAction)
        {
            var name = Path.GetFileNameWithoutExtension(_gridSet.Name);

            // Conversion fills 0 to 60 percent of overall progress and saving fills 60 to 100:
            // conversion at 50 reports 30, and saving at 50 reports 80.
            void ConversionProgressAction(double p)
            {
                progressAction(p * 0.6);
            }

            void ExportGridSetProgressAction(double p)
            {
                progressAction(60 + p * 0.4);
            }

            var folder = new MemoryArchiveFolder(name);

            using (var gridSet = new GridSet(_archiveCollection.OpenArchive(_gridSet.Name, ArchiveMode.Read)))
            {
                // If the language has no locale, locale stays null and ConvertBack receives a null
                // public voice.
                GridApp.Locales.TryGetValue(gridSet.Settings.Language, out var locale);

                var user = Grid2ToGrid3Converter.ConvertBack(gridSet, GridApp.User.Settings.SpeechSettings,
                    locale?.Settings.PublicVoice, folder, ConversionProgressAction,
                    ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetCultureEncodingName);

                foreach (var g2Grid in user.Grids)
                {
                    // SingleOrDefault would throw if two thumbnails shared a name, but SearchGrids
                    // lists each grid once. Grids without a rendered thumbnail are left as
                    // ConvertBack produced them.
                    var thumbnail = _thumbnails.SingleOrDefault(tn => tn.Model.Name == g2Grid.Name);

                    if (thumbnail != null)
                    {
                        using var stream = thumbnail.GetImageStream();
                        g2Grid.Thumbnail = FileData.FromStream(thumbnail.Caption, stream);
                    }
                }

                // Saves the converted user, which ConvertBack built over folder, with progress
                // scaled into the 60 to 100 range.
                StorageContainerPersister.Save(user, ExportGridSetProgressAction);
            }

            return folder;
        }

        /// <summary>
        /// Returns null when the grid set cannot be opened. Otherwise it blocks until thumbnails
        /// are rendered and saved, or throws on cancellation. The caller owns the result and must
        /// dispose it.
        /// </summary>
        public static GridSetWithThumbnails Create(GridSetItem gridSetItem, Action<double> progressAction, CancellationToken cancellationToken)
        {
            using var gridSet = GridApp.UserGridSets.OpenGridSet(gridSetItem, ArchiveMode.Read, true);

            if (gridSet == null)
            {
                return null;
            }

            var gridSetViewModel = new GridSetViewModel(gridSet, GridEditorViewModelBase.CreateEditableGridViewModel);
            var exportedGridSet = new GridSetWithThumbnails(gridSetViewModel, 6);
            exportedGridSet.GenerateThumbnails(gridSetViewModel, progressAction, cancellationToken);
            return exportedGridSet;
        }

        /// <summary>
        /// Starts the list with startGrid and adds linked grids to it; a positive maxGrids caps the
        /// list size.
        /// </summary>
        private static IEnumerable<GridViewModel> SearchGrids(GridSetViewModel gridSetViewModel, GridViewModel startGrid, int maxGrids = 0)
        {
            var grids = new List<GridViewModel> { startGrid };

            SearchGrids(grids, startGrid, gridSetViewModel.Grids, maxGrids);

            return grids;
        }

        private static void SearchGrids(List<GridViewModel> grids, GridViewModel toSearch, GridViewModelCollection collection, int maxGrids = 0)
        {
            // Stops once a positive cap has been reached.
            if (grids.Count >= maxGrids && maxGrids != 0)
            {
                return;
            }

            // Collects the targets of jump-to-grid commands in this grid's cells, resolved in the
            // collection. Links to missing grids, grids already listed and repeated targets are
            // dropped.
            var toAdd = toSearch
                .Cells
                .Select(c => c.Model.Content)
                .Where(c => c.Commands != null)
                .SelectMany(c => c.Commands)
                .Where(c => c.CommandDefinition == JumpToGridCommandDefinition.Instance)
                .Select(c => collection.GetGrid(JumpToGridCommandDefinition.GetGridName(c.Parameters), AccessMode.ReadOnly))
                .Where(g => g != null)
                .Except(grids)
                .Distinct()
                .ToList();

            // All direct links are added before any of them is searched. With a cap of 6, a home
            // grid linking to A, B and C, and A linking to D, E, F and G, the list becomes home,
            // A, B, C, D, E.
            foreach (var g in toAdd)
            {
                if (grids.Count < maxGrids)
                {
                    grids.Add(g);
                }
            }

            // With a positive cap, recursion also follows links the cap left out; those calls
            // return at once because the list is already full.
            foreach (var g in toAdd)
            {
                SearchGrids(grids, g, collection, maxGrids);
            }
        }

        public void Dispose()
        {
            _gridSet.Dispose();

            // The temp folder is closed before the directory that backs it is disposed.
            _tempFolder.Dispose();
            _tempDirectory.Dispose();
        }
    }
}
