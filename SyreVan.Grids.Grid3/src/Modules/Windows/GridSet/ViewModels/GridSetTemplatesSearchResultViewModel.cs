/*
 * Imports a grid set from a template archive entry. The template is opened and loaded, its
 * language is replaced by the requested one if any, and it is saved with the chosen thumbnail and
 * background into a new user grid set named NewFileName. The explorer item it came from is kept
 * for callers.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Web;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Diagnostics;
using System;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class GridSetTemplatesSearchResultViewModel : GridSetResultViewModel
    {
        private readonly IArchiveEntry _archiveEntry;
        private readonly string _requestedLanguage;

        public GridSetItemViewModel GridSetItemViewModel { get; }
        
        public GridSetTemplatesSearchResultViewModel(IArchiveEntry archiveEntry, string requestedLanguage,
            GridSetItemViewModel gridSetItemViewModel, string groupName = null, string alternativeVersionGroup = null) :
            base(gridSetItemViewModel, alternativeVersionGroup, groupName)
        {
            _archiveEntry = archiveEntry;
            _requestedLanguage = requestedLanguage;
            GridSetItemViewModel = gridSetItemViewModel;
        }

        public override void Import(Action<double> progressCallback, GridSetItemViewModel explorerPlaceholder)
        {
            // Following the nesting of the using blocks, the destination is disposed first, then
            // the loaded grid set, then the source archive.
            using (IArchiveFolder archiveFolder = Storage.Grid3.GridSet.OpenArchive(_archiveEntry))
            using (var gridSet = new Storage.Grid3.GridSet(archiveFolder))
            {
                // set the language, since the settings were loaded A-OK...
                if (_requestedLanguage != null)
                {
                    gridSet.Settings.Language = _requestedLanguage;
                }

                using (IArchiveFolder destination = GridApp.UserGridSets.CreateGridSet(NewFileName))
                {
                    CustomiseAndSave(gridSet, progressCallback, destination);
                }
            }
        }
    }
}
