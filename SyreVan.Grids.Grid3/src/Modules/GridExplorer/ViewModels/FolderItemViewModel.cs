/*
 * View model for one folder in the grid explorer. It wraps a FolderItem model and owns the
 * FolderPageViewModel that holds the folder's child items, plus a close button at column 4, row 0.
 * It watches the page's collection so it can forward each child's SyncState change, and it reports
 * the first syncing or failed child as its own state. A rename is made unique against folder names
 * across all explorer pages. Drops are accepted only for gridset items while the page has room.
 * Activating the folder makes it the explorer's active folder.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.ViewModels;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Resource;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings.Change;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    public class FolderItemViewModel : GridExplorerItemTargetViewModel,
                                       ISynchronisingViewModel<FolderItem>
                                       
    {
        private readonly GridExplorerViewModelBase _explorer;
        private readonly FolderItem _folderItem;

        private bool _isTextBoxFocused;
        private bool _isAnimating;

        public FolderItem Model
        {
            get { return _folderItem; }
        }

        public override ExplorerItem ExplorerItem
        {
            get { return _folderItem; }
        }

        public FolderPageViewModel Page { get; private set; }
        public CloseFolderButtonViewModel CloseFolderButton { get; private set; }

        public FolderItemViewModel(FolderItem folderItem, GridExplorerViewModelBase explorer)
            : base(explorer.ExplorerMenu.DeleteCommand)
        {
            _explorer = explorer;
            _folderItem = folderItem;
            Page = new FolderPageViewModel();
            // This handler is removed when the view model is disposed. Through it, per-item
            // PropertyChanged handlers follow children as they are added and removed.
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(
                h => Page.Items.CollectionChanged += h,
                h => Page.Items.CollectionChanged -= h,
                OnItemsChanged
            );

            CloseFolderButton = AddDisposable(new CloseFolderButtonViewModel(
                                 _explorer, new LibrarySymbol("[GRID3X]cross.wmf"),
                                 new GridCoordinates(4, 0, 1, 1)));
            CloseFolderButton.IsVisible = false;

            BackgroundColour = CommonColors.FolderBackgroundColor;
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Detaching from removed items and attaching to added ones keeps one handler per child
            // across ordinary adds and removes.
            if(e.OldItems != null)
            {
                foreach(GridExplorerTargetViewModel item in e.OldItems)
                {
                    item.PropertyChanged -= OnItemPropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (GridExplorerTargetViewModel item in e.NewItems)
                {
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }

            // Any change in membership can change the folder's aggregate state, so SyncState is
            // announced again even when no child property changed.
            NotifyOfPropertyChange("SyncState");
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SyncState is forwarded, because other child properties do not affect the
            // folder.
            if (e.PropertyName == "SyncState")
            {
                NotifyOfPropertyChange(e.PropertyName);
            }
        }

        public override string Name
        {
            get
            {
                return _folderItem.Name;
            }
            set
            {
                // Unchanged or blank names are ignored. Otherwise, the list handed to
                // GetUniqueItemName is built from every folder on every explorer page, wrapped in
                // temporary FolderItem objects. Entries that Matches this folder under a
                // current-culture, case-insensitive comparison are left out.
                if (_folderItem.Name != value && !string.IsNullOrWhiteSpace(value))
                {
                    _folderItem.Name = value.GetUniqueItemName(false,
                                                               from g in from p in _explorer.Pages
                                                                         from e in p.Items.OfType<FolderItemViewModel>()
                                                                         select new FolderItem(e.Name)
                                                               where !g.Matches(_folderItem, StringComparison.CurrentCultureIgnoreCase)
                                                               select g,
                                                               f => f.Name);
                    NotifyOfPropertyChange("Name");
                }
            }
        }

        public override FileSyncState SyncState
        {
            get 
            {
                // Just find the first group member which is in a syncing or a failed state
                // and return its state. Otherwise, Sync State is None.
                var child = Page.Items.FirstOrDefault(x => x.SyncState == FileSyncState.Syncing || x.SyncState == FileSyncState.Failed);
                if (child != null)
                {
                    return child.SyncState;
                }

                return FileSyncState.None;
            }
        }

        public override FolderPageViewModel GetDropPage(GridExplorerItemTargetViewModel item)
        {
            // Anything other than a GridSetItemViewModel is refused as a drop into a folder.
            if (!(item is GridSetItemViewModel))
            {
                return null;
            }

            // A page that already holds FolderItem.MaxItems entries refuses further drops.
            if (Page.Items.Count >= FolderItem.MaxItems)
            {
                return null;
            }

            return Page;
        }

        public bool IsTextBoxFocused
        {
            get
            {
                return _isTextBoxFocused;
            }
            set
            {
                if (_isTextBoxFocused != value)
                {
                    _isTextBoxFocused = value;
                    NotifyOfPropertyChange("IsTextBoxFocused");
                }
            }
        }

        public bool IsAnimating
        {
            get
            {
                return _isAnimating;
            }
            set
            {
                _isAnimating = value;
                // While the folder animates, it is raised to the top of the z-order. Setting the
                // property to false clears the override. Every assignment raises a change
                // notification, even when the value is unchanged.
                ZIndexOverride = value ? (int?) int.MaxValue : null;
                NotifyOfPropertyChange("IsAnimating");
            }
        }

        /// <summary>
        /// Editing is suppressed during animation, and the DependsOn attribute ties IsEditing to
        /// IsAnimating.
        /// </summary>
        [DependsOn("IsAnimating")]
        public override bool IsEditing
        {
            get
            {
                return base.IsEditing && !IsAnimating;
            }
        }

        public override async Task OnActivated()
        {
            ProgressStyle = CountdownIndicatorStyle.Collapse;

            // Activation opens this folder through the explorer's page collection.
            await _explorer.Pages.SetActiveFolder(this);
        }
    }
}
