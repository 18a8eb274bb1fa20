/*
 * Drives the tab where the user picks a grid set file from disk. BrowseCommand shows an open-file
 * dialog for Grid 3 and Grid 2 files and turns each picked path into a search result through
 * CreateSearchResult. If that leaves a selection, it immediately runs the first item's
 * double-click command. When an item is chosen, a grid set result gets a fresh unique name before
 * the browser continues.
 */
using SyreVan.Services;
namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using ComponentModel;
    using Framework.ViewModels;
    using GridExplorer.ViewModels;
    using IO;
    using Services;
    using Storage.Grid2.IO;
    using Storage.Grid3;
    using Storage.PlugIns.Speech;
    using Path = System.IO.Path;
    using static Translation.StringTranslator;
    
    public class BrowseGridSetTabViewModelBase : AddGridSetTabViewModelBase
    {
        private ICommand _browseCommand;

        public BrowseGridSetTabViewModelBase(BrowserWindowViewModelBase window)
            : base(window)
        {
        }

        public static string BrowseGridSetTabName => Storage.PlatformUtility.PlatformType == Storage.PlatformType.Desktop
            ? T("Grid set file", "Add Grid Set Window")
            : T("Browse for grid sets", "Add Grid Set Window");

        public override string Name => BrowseGridSetTabName;

        /// <summary>
        /// Created on first access and cached in _browseCommand.
        /// </summary>
        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new RelayCommand(async p =>
        {
            var fileExtensions = new List<FileExtensionInfo>
            {
                new FileExtensionInfo(new[] { ".gridset", ".gridsetx" }, T("Grid 3 Files", "File Extensions")),
                new FileExtensionInfo(".bdl", T("The Grid 2 Files", "File Extensions"))
            };

            var service = ServiceContainer.GlobalInstance.GetService<Framework.Services.IWindowManager>();
            // The dialog gets CreateSearchResult as the factory for each picked file, along with
            // this tab and the command parameter. The command then checks SelectedItem once the
            // dialog completes.
            await service.ShowOpenFileDialog(Window, fileExtensions, T("All Grid Set Files", "File Extensions"), null, f =>
                            CreateSearchResult(f), this, p);

            // A non-null selection after the dialog means a file was picked. The selection is
            // replaced by the first item, and its double-click command is run to move straight on
            // to that set.
            if (SelectedItem != null)
            {
                // A grid set was chosen
                SelectedItem = Items.FirstOrDefault();
                SelectedItem.ItemDoubleClickedCommand.Execute(null);
            }
        }));

        /// <summary>
        /// Opens the file's folder in the data store, takes the entry for the file name and picks
        /// the result type by extension, compared case-insensitively. .gridset and .gridsetx become
        /// template results, .bdl becomes a Grid 2 user result, and any other extension returns
        /// null. Each result is put in the Recent files category.
        /// </summary>
        protected static SearchResultViewModelBase CreateSearchResult(string fileName)
        {
            IArchiveEntry fileEntry;
            // The folder is disposed as soon as the entry is obtained, and the entry is used after
            // that.
            using (var baseFolder = GridApp.DataStore.GetFolder(Path.GetDirectoryName(fileName)))
            {
                fileEntry = baseFolder.GetEntry(Path.GetFileName(fileName));
            }

            var category = T("Recent files", "Add Grid Set Window");
            switch (Path.GetExtension(fileEntry.Name).ToLowerInvariant())
            {
                case ".gridset":
                case ".gridsetx":
                    // The archive and the explorer placeholder exist only while the result is
                    // constructed; both are disposed as the method returns.
                    using (var folder = GridSet.OpenArchive(fileEntry))
                    using (var explorerPlaceholder = new GridSetItemViewModel(folder, true))
                    {
                        return new GridSetTemplatesSearchResultViewModel(fileEntry, null, explorerPlaceholder, category);
                    }
                case ".bdl":
                    // The factory is passed to the result, which can build a fresh folder from it.
                    // The folder made here is disposed after UserInfo is constructed.
                    Func<IArchiveFolder> f = () => new SensoryArchiveFolder(Path.GetFileNameWithoutExtension(fileEntry.Name), fileEntry.Read());
                    using (var rootFolder = f())
                    {
                        return new SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels.Grid2UserSearchResultViewModel(new Storage.Grid2.UserInfo(rootFolder), f, category);
                    }
            }
            return null;
        }

        /// <summary>
        /// Gives a grid set result a name based on its caption that does not clash with existing
        /// user grid sets. Other results pass through unchanged, and the browser is always told to
        /// continue.
        /// </summary>
        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            if (result is GridSetResultViewModel gridSetResult)
            {
                gridSetResult.NewName = GridApp.UserGridSets.GetNewGridSetName(gridSetResult.Caption);
            }

            return Task.FromResult(BrowserItemChosenResult.Continue);

        }
    }
}
