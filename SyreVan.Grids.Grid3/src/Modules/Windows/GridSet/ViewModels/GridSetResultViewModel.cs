/*
 * Abstract base for a grid set that can be imported from a search result. Subclasses implement
 * Import and finish by calling CustomiseAndSave, which writes the chosen thumbnail and background
 * into the grid set settings and persists it. The user's choices are held here: NewName (combined
 * with the source file extension into NewFileName), description, language, background colour, and
 * category and requirement collections that start empty.
 */
using System;
using System.ComponentModel;
using SyreVan.Collections.Generic;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Diagnostics;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Text.Phrases;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
    public abstract class GridSetResultViewModel : SearchResultViewModelBase, IRenameResult
    {
        private readonly string _fileExtension;
        private Color? _backgroundColor;

        public override string Caption { get; }

        public override bool ShowCaption => false;

        public abstract void Import(Action<double> progressCallback, GridSetItemViewModel explorerPlaceholder);

        virtual public bool IsGridSetFileFormatNewer => false;

        public string Description { get; set; }

        public string DisplayDescription => String.IsNullOrWhiteSpace(Description) ? StringTranslator.T("This grid set does not have a description.", "Add Grid Set Window") : Description;

        public string AlternativeVersionGroup { get; }

        public ProductPurchase GridSetLicence { get; }

        /// <summary>
        /// Builds the result from an explorer item. The extension comes from the model's file name,
        /// and the description and language come from its settings; missing settings give no
        /// description and "en-GB".
        /// </summary>
        protected GridSetResultViewModel(GridSetItemViewModel gridSetItemViewModel, string alternativeVersionGroup = null, string groupName = null) :
            this(gridSetItemViewModel.Name,
                System.IO.Path.GetExtension(((ExplorerItem)gridSetItemViewModel.Model).Name),
                gridSetItemViewModel.GridSetSettings?.Description,
                GetLanguage(gridSetItemViewModel.GridSetSettings), 
                gridSetItemViewModel.Thumbnail, groupName, gridSetItemViewModel.BackgroundColour, alternativeVersionGroup)
        {
        }


        protected GridSetResultViewModel(string caption, string fileExtension, string description, string language, ISymbol imageSymbol,
            string groupName = null, Color? background = null, string alternativeVersionGroup = null, ProductPurchase gridSetLicence = null) :
            base(groupName)
        {
            _fileExtension = fileExtension;
            Categories = new BulkChangeObservableCollection<GridSetCategoryResultViewModelBase>();
            Requirements = new BulkChangeObservableCollection<GridSetRequirementViewModel>();
            Caption = caption;
            Description = description;
            AlternativeVersionGroup = alternativeVersionGroup;
            GridSetLicence = gridSetLicence;
            ImageSymbol = imageSymbol;
            Language = language;
            // Default layout of 4 rows by 6 columns; callers may overwrite both.
            Rows = 4;
            Columns = 6;
            // Left unset when no colour is given, so HasBackgroundColour stays false and the
            // getter falls back to the default thumbnail background.
            if (background.HasValue) BackgroundColour = background.Value;
        }

        /// <summary>
        /// NewName "Home" with extension ".gridset" gives "Home.gridset"; a null NewName gives just
        /// the extension.
        /// </summary>
        public string NewFileName => NewName + _fileExtension;

        public string Language { get; set; }

        public string NewName { get; set; }

        public int Rows { get; set; }

        public int Columns { get; set; }


        [DependsOn("BackgroundColour")]
        public bool HasBackgroundColour => _backgroundColor.HasValue;

        public Color BackgroundColour
        {
            get { return _backgroundColor ?? Storage.Grid3.GridSet.DefaultThumbnailBackgroundColor; }
            // Any assignment, even of the default colour, makes HasBackgroundColour true.
            set { _backgroundColor = value; NotifyOfPropertyChange("BackgroundColour"); }
        }

        /// <summary>
        /// The thumbnail is only replaced when ImageSymbol is set, but the background is always
        /// written, using the default colour when none was chosen. A null destination is passed on
        /// unchanged to the persister.
        /// </summary>
        protected void CustomiseAndSave(Storage.Grid3.GridSet gridSet, Action<double> progressCallback, IArchiveFolder destinationFolder = null)
        {
            if (ImageSymbol != null)
            {
                gridSet.Settings.Thumbnail.SetFromSymbol(ImageSymbol);
            }

            gridSet.Settings.ThumbnailBackground = BackgroundColour;

            StorageContainerPersister.Save(gridSet, progressCallback, destinationArchiveFolder: destinationFolder);
        }

        private static string GetLanguage(GridSetSettings settngs)
        {
            if (settngs == null) return "en-GB";

            return settngs.Language;
        }

        public BulkChangeObservableCollection<GridSetCategoryResultViewModelBase> Categories { get;  }

        public BulkChangeObservableCollection<GridSetRequirementViewModel> Requirements { get; }
    }
}
