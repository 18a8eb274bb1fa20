/*
 * Holds one page of explorer items and lays them out in a four-column grid. Every item is placed
 * again whenever the collection changes or the page opens or closes. The page also remembers which
 * page is being edited, and marks its own items editable only when that page is itself. Layout and
 * editability updates run on the UI thread through the dispatcher service.
 */
using System;
using System.Collections.ObjectModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    public class FolderPageViewModel : ViewModelBase
    {
        #region Fields
        private FolderPageViewModel _activeEditingPage;
        private bool _isOpen;
        #endregion

        #region Properties
        public ObservableCollection<GridExplorerItemTargetViewModel> Items { get; private set; }
        public virtual int RowOffset
        {
            get { return 1; }
        }
        #endregion

        #region Constructor
        public FolderPageViewModel(Func<FolderPageViewModel> nextPageAction = null, 
                                    Func<FolderPageViewModel> previousPageAction = null)
        {
            Items = new ObservableCollection<GridExplorerItemTargetViewModel>();
            AddDisposableEventHandler<System.Collections.Specialized.NotifyCollectionChangedEventHandler>(
                h => Items.CollectionChanged += h,
                h => Items.CollectionChanged -= h,
                OnItemsCollectionChanged
            );
        }
        #endregion

        #region Methods
        protected virtual void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Rerunning the layout with the remembered editing page keeps coordinates contiguous
            // after inserts and removals.
            SetActiveEditingPage(_activeEditingPage);
        }

        public void SuspendHighlight(bool isSuspended)
        {
            foreach (var item in Items)
            {
                item.HighlightViewModel.IsSuspended = isSuspended;
            }
        }

        public void SetActiveEditingPage(FolderPageViewModel page)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                _activeEditingPage = page;

                for (int i = 0; i < Items.Count; ++i)
                {
                    Items[i].InvalidateScreenBounds();

                    // Items fill rows left to right from column 1. For example, index 5 gives
                    // column 5 % 4 + 1 = 2 and row RowOffset + 5 / 4, which is row 2 with the
                    // default offset of 1.
                    Items[i].GridCoordinates = new GridCoordinates(
                        (i % 4) + 1, RowOffset + (i / 4), 1, 1);

                    SetIsEditable(Items[i], _activeEditingPage);
                }
            });
        }

        /// <summary>
        /// Subclasses can override this to change editability. By default, only items on the active
        /// editing page are editable, and a null page makes none editable.
        /// </summary>
        protected virtual void SetIsEditable(GridExplorerTargetViewModel child, FolderPageViewModel activeEditingPage)
        {
            child.IsEditable = activeEditingPage == this;
        }


        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                _isOpen = value;
                NotifyOfPropertyChange("IsOpen");

                // Every assignment raises the change notification and reapplies layout, even when
                // the value did not change.
                SetActiveEditingPage(_activeEditingPage);
            }
        }
        #endregion
    }
}
