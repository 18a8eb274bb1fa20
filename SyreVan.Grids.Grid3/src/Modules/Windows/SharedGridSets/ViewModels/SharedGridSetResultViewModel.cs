/*
 * Presents an online grid bundle as a search result. The bundle constructor passes the bundle's
 * metadata to the base class, builds the category list with the author first, and adds licence
 * requirements for the symbol libraries the bundle uses. The second constructor wraps a local grid
 * set item and has no bundle, so the bundle-based properties return null or false. Import
 * downloads the bundle synchronously while reporting progress. Bundles newer than V3 are opened as
 * a compressed archive and saved as a customised copy. Older bundles are written to a temporary
 * .bdl entry, loaded as a Grid2 user set and imported through Grid2UserSearchResultViewModel.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSets.ViewModels;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using System;
using System.Collections.Generic;
using System.IO;
using GridBundleFormat = SyreVan.Grids.Storage.Synchronisation.OnlineGrids.GridBundleFormat;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class SharedGridSetResultViewModel : OnlineGridSetResultViewModelBase
    {
        private readonly OnlineGridsClient _onlineGridsClient;

        #region Properties

        public OnlineGridsGridBundle GridBundle { get; }
        public GridSetCategoryResultViewModelBase Author { get; }
        public string SearchKey { get { return GridBundle?.SearchKey; } }
        public override string GroupName { get { return GridBundle == null || string.IsNullOrEmpty(GridBundle.TranslatedSearchKey) ? null : GridBundle.TranslatedSearchKey; } }
        /// <summary>
        /// True only when the bundle's format comes after Json in the GridBundleFormat ordering.
        /// </summary>
        public override bool IsGridSetFileFormatNewer { get { return GridBundle != null && GridBundle.Format > GridBundleFormat.Json; } }
        public override bool AlreadyShared { get { return GridBundle != null; } }
        public override ISymbol SharedIcon { get; }

        #endregion

        #region Constructor

        public SharedGridSetResultViewModel(OnlineGridsGridBundle gridBundle, OnlineGridsClient onlineGridsClient, ProductPurchase gridSetLicence = null, bool showSharedIcon = false)
            : base(gridBundle.DisplayName, GetExtension(gridBundle), gridBundle.Description, gridBundle.Locale, null,
                  gridBundle.BackgroundColorTyped, gridBundle.AlternativeVersionGroup, gridSetLicence)
        {
            _onlineGridsClient = onlineGridsClient;
            GridBundle = gridBundle;
            // The cloud icon is created only when the caller asks for it, and is otherwise null.
            SharedIcon = showSharedIcon ? new LibrarySymbol("[GRID3X]cloud.wmf") : null;
            // Categories with the slug "grid3" are left out. Each remaining category is wrapped in
            // a result view model, and OfType yields them as the base category type for AddRange.
            Categories.AddRange(gridBundle.Categories
                .Where(c => c.Slug != "grid3")
                .Select(x => new OnlineGridsCategoryResultViewModel(x, _onlineGridsClient))
                .OfType<GridSetCategoryResultViewModelBase>());

            Author = new AuthorCategoryResultViewModel(GridBundle, _onlineGridsClient);
            // The author is inserted at index 0, so it comes before every bundle category.
            Categories.Insert(0, Author);

            Requirements.AddRange(SymbolLibraryRequriements());
        }

        /// <summary>
        /// Builds one requirement for each installed SymbolLibrary licence whose product key
        /// matches the licence key of a library named in the bundle's symbol-library categories.
        /// Library ids the local service does not know are dropped before GetLibrary is called.
        /// </summary>
        private IEnumerable<GridSetRequirementViewModel> SymbolLibraryRequriements()
        {
            var licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();
            var symbolLibraryService = ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();

            var symbolLibraryIds = symbolLibraryService.GetLibraryIds();
            var symbolLibraryLicenceKeysInBundle = GridBundle.Categories
                .Where(x => x.CategoryType == CategoryType.SymbolLibraries)
                .SelectMany(x => x.SymbolLibraries)
                .Where(x => symbolLibraryIds.Contains(x))
                .Select(x => symbolLibraryService.GetLibrary(x))
                .Select(x => x.LicenceKey);

            return licenceManager.GetLicences()
                .Where(x => x.LicenceType == LicenceType.SymbolLibrary)
                .Where(x => symbolLibraryLicenceKeysInBundle.Contains(x.ProductKey))
                .Select(x => new GridSetRequirementViewModel(x));
        }

        public SharedGridSetResultViewModel(GridSetItemViewModel gridSetItemViewModel) : base(gridSetItemViewModel)
        {
            // Without a bundle there are no online categories or requirements, only a local author
            // entry.
            Author = new LocalAuthorCategoryResultViewModel();
        }

        #endregion

        public override void Import(Action<double> progressCallback, GridSetItemViewModel explorerPlaceholder)
        {
            // For V3 the download fills 0–70% of the bar, leaving 70–100 for the Grid2 import
            // step. For other formats it fills 0–90.
            var progressMultiplier = GridBundle.Format == GridBundleFormat.V3 ? 0.7 : 0.9;

            long progress = 0;
            var task = _onlineGridsClient.GetGridBundleAsync(GridBundle, p =>
            {
                // Each callback value is added to a running total, so it is treated as a byte
                // delta. For example, 5,000 of 10,000 bytes on a V3 bundle reports 0.5 × 100 × 0.7
                // = 35.
                progress += p;
                progressCallback(((double)progress / GridBundle.File.Size) * 100d * progressMultiplier);
            });
            // Result blocks the calling thread until the download task completes.
            var bytes = task.Result;

            // With no data, nothing is written or created; only a warning is logged.
            if (bytes == null || bytes.Length == 0)
            {
                Logger.Instance.WarnFormat("Could not import '{0}' from Online Grids because it contained no data", GridBundle.DisplayName);
                return;
            }


            if (GridBundle.Format > GridBundleFormat.V3)
            {
                // The content encrypter is chosen by extension, which is ".gridsetx" for character
                // bundles and ".gridset" otherwise.
                var getJsonGridSetContentEncrypter = Storage.Grid3.GridSet.GetContentEncrypterFunc(ServiceContainer.GlobalInstance.GetService<IContentEncrypter>());
                var contentEncrypter = getJsonGridSetContentEncrypter(GetExtension(GridBundle));

                using (var memoryStream = new MemoryStream(bytes))
                using (var compressedArchive = new CompressedArchiveFolder(GridBundle.DisplayName, memoryStream, ArchiveMode.Read, false, contentEncrypter: contentEncrypter))
                using (var gridSet = new Storage.Grid3.GridSet(compressedArchive))
                using (var newArchive = GridApp.UserGridSets.CreateGridSet(NewFileName))
                {
                    // Customising and saving covers the last 10% of the bar. For example, p = 50
                    // reports 95.
                    CustomiseAndSave(gridSet, p => progressCallback(90d + p * 0.1), newArchive);
                }
                return;
            }


            using (var userData = GridApp.DataStore.GetArchiveCollectionFolder(Storage.ArchiveContentType.User))
            {
                // The bundle is stored temporarily as a .bdl entry named after NewName under
                // "Imported Grid Sets".
                var fileName = Path.Combine("Imported Grid Sets", NewName + ".bdl");

                try
                {
                    using (var memoryStream = new MemoryStream(bytes))
                    {
                        userData.WriteEntry(memoryStream, fileName);
                    }

                    var userEntry = userData.GetEntry(fileName);
                    using (var entryStream = userEntry.Read())
                    using (var archiveFolder = new Storage.Grid2.IO.SensoryArchiveFolder(fileName, entryStream))
                    {
                        var importedGridSet = new Storage.Grid2.User(archiveFolder,
                            ServiceContainer.GlobalInstance.GetService<Grid3.Framework.Locales.ILocaleService>().GetCultureEncodingName);

                        // A bundle with no grids imports nothing. The finally block still removes
                        // the temporary entry.
                        if (!importedGridSet.GridNames.Any()) return;

                        // The new name, symbol and colour chosen for this result are passed on, so
                        // the Grid2 import uses them.
                        var selectedResult = new Grid2UserSearchResultViewModel(importedGridSet, null, null)
                        {
                            NewName = NewName,
                            ImageSymbol = ImageSymbol,
                            BackgroundColour = BackgroundColour
                        };
                        // The Grid2 import maps onto 70–100%. For example, p = 50 reports 85.
                        selectedResult.Import(p => progressCallback(70d + p * 0.3), null);
                    }
                }
                finally
                {
                    // The temporary entry is removed on success, on early return and on exception.
                    // The null check covers a write that failed before the entry existed.
                    userData.GetEntry(fileName)?.Delete();
                }
            }
        }

        private static string GetExtension(OnlineGridsGridBundle gridBundle)
        {
            return gridBundle.Categories.Any(x => x.KnownCategory == OnlineGridsKnownCategory.Characters) ? ".gridsetx" : ".gridset";
        }

        public int GetSortOrder(string categorySlug)
        {
            // Gives the bundle's sort order within the category with the given slug. When no
            // category has that slug, the bundle Id is used instead.
            return GridBundle.Categories.FirstOrDefault(c => c.Slug == categorySlug)?.GridBundleSortOrder ?? GridBundle.Id;
        }
    }
}
