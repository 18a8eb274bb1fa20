/*
 * Base for a browser tab that edits a list of text items in place. The models live in an
 * ObservableCollection supplied by the caller. TextItems mirrors them as view models built by
 * createViewModel, and TextItemsView wraps TextItems to provide multi-selection. Any change to the
 * items or to the selection runs HandleSelectionChanged, which recomputes SingleSelectedItem and
 * whether the Add, Delete and Clear commands are enabled. Add inserts or reuses a blank row and
 * selects it, Delete removes the selection or every item, and both set IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Support.Framework.ComponentModel;
using SyreVan.Grids.Shared;
using SyreVan.Grids.Shared.EventHub;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Reflection;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
    public abstract class EditableTextListTabViewModelBase<TItemViewModel, TItemModel> : BrowserTabViewModelBase
        where TItemViewModel : SearchResultViewModel<TItemModel>
        where TItemModel : new()
    {
        private TItemViewModel _singleSelectedItem;

        /// <summary>
        /// OK is enabled on this tab whatever the selection or edits.
        /// </summary>
        public override bool IsOKEnabled => true;

        protected ObservableCollection<TItemModel> ModelCollection { get; }
        public IBindingMultiSelectCollectionView<TItemViewModel> TextItemsView { get; }
        public ObservableViewModelSynchronisingCollection<TItemViewModel, TItemModel> TextItems { get; }
        public bool IsDirty { get; set; }

        /// <summary>
        /// Non-null only while exactly one item is selected. The setter acts only when the value
        /// actually changes, and it runs OnSingleSelectedItemChanged before the property-changed
        /// notification.
        /// </summary>
        public TItemViewModel SingleSelectedItem
        {
            get { return _singleSelectedItem; }
            private set
            {
                if (_singleSelectedItem != value)
                {
                    _singleSelectedItem = value;
                    OnSingleSelectedItemChanged(value);
                    NotifyOfPropertyChange("SingleSelectedItem");
                }
            }
        }
        protected virtual void OnSingleSelectedItemChanged(TItemViewModel value)
        {
        }

        [DependsOn("SingleSelectedItem")]
        public bool HasSingleSelectedItem => SingleSelectedItem != null;

        public bool HasSelectedItems => TextItemsView.SelectedItems.Any();

        private RelayCommand _addCommand;
        public RelayCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new RelayCommand(async p => { await Add(); })); }
        }

        protected void RefreshAddCommand()
        {
            // allow add when:
            // - we don't have any items or
            // - we don't have an item selected or
            // - the selected item is not empty
            AddCommand.IsEnabled = !TextItems.Any()
                || SingleSelectedItem == null
                || !string.IsNullOrEmpty(SingleSelectedItem.Caption);
        }

        /// <summary>
        /// First honours CanAdd. An existing row with an empty caption is reused rather than adding
        /// a second blank row; otherwise a new model is created, appended and moved into place. In
        /// both cases the row is selected, IsDirty is set and OnAdd(viewModel) runs, but
        /// OnAdd(model) runs only when a model was created.
        /// </summary>
        public async Task Add()
        {
            if (!await CanAdd())
            {
                return;
            }
            
            // A new item goes right after the selected item, if there is one
            int indexToAdd = HasSingleSelectedItem ? TextItems.IndexOf(SingleSelectedItem) + 1 : -1;

            //If there's already an active row, unselect it
            TextItemsView.MoveCurrentTo(null);

            // ReSharper disable once PossibleNullReferenceException
            var newItem = TextItems.FirstOrDefault(i => string.IsNullOrEmpty(i.Caption));

            if (newItem == null)
            {
                // Create new model object
                var model = new TItemModel();
                // Lets a subclass initialise the model before it is added, so TextItems creates
                // the view model from the initialised state.
                OnAdd(model);

	            // Add to the collection
	            TextItems.AddModel(model);

                // AddModel appends at the end. Example: with three items and the first one
                // selected, indexToAdd is 1; after adding, Count is 4, so the new item moves from
                // index 3 to 1. With the last item selected, indexToAdd equals Count - 1 and the
                // item is already there. With no selection, -1 leaves it at the end.
                if (indexToAdd >= 0 && indexToAdd < TextItems.Count - 1)
                {
                    var lastItemIndex = TextItems.Count - 1;
                    TextItems.Move(lastItemIndex, indexToAdd);
                }

                // Get the newly added from the viewmodel collection
                newItem = AddDisposable(TextItems.Single(x => x.Model.Equals(model)));
            }
			
			// Move our selection to the new item
            TextItemsView.MoveCurrentTo(newItem);
            IsDirty = true;

            OnAdd(newItem);
        }

	    /// <summary>
	    /// Async hook that can veto Add; the default always allows it.
	    /// </summary>
	    protected virtual Task<bool> CanAdd()
	    {
			return Task.FromResult(true);
	    }

        protected virtual void OnAdd(TItemModel model)
        {
        }

        protected virtual void OnAdd(TItemViewModel viewModel)
        {
        }

        private RelayCommand _deleteCommand;
        public RelayCommand DeleteCommand
        {
            // Deletes only the selected items. It starts disabled until HandleSelectionChanged
            // sees a selection.
            get { return _deleteCommand ?? (_deleteCommand = new RelayCommand(p => Delete(false)) { IsEnabled = false }); }
        }

        public string ClearLabel
        {
            get { return "Remove A_ll".T("Auto Replace Window"); }
        }

        private RelayCommand _clearCommand;
        public RelayCommand ClearCommand
        {
            get
            {
                // Asks for confirmation with No as the default button, and only an explicit Yes
                // clears the list. It starts disabled until the list has items.
                return _clearCommand ?? (_clearCommand = new RelayCommand(async p =>
                {
                    if (await MessageBoxUtility.ShowAsync("Are you sure you want to remove all the items?".T(), "Remove All".T("Word List Editor"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No, null) ==
                        PlatformMessageBoxResult.Yes)
                    {
                        Delete(true);
                    }
                }) { IsEnabled = false });
            }
        }

        /// <summary>
        /// Does nothing on an empty list and leaves IsDirty as it was. With all set it clears every
        /// item. Otherwise it copies the selection first and removes from that copy, because
        /// removing items can change SelectedItems while it is being enumerated.
        /// </summary>
        private void Delete(bool all)
        {
            if (!TextItems.Any())
            {
                return;
            }

            if (all)
            {
                TextItems.Clear();
                IsDirty = true;
                return;
            }

            var itemsToDelete = TextItemsView.SelectedItems.ToList();
            foreach (var item in itemsToDelete)
            {
                TextItems.Remove(item);
            }

            IsDirty = itemsToDelete.Any();
        }

        /// <summary>
        /// ModelCollection is the caller's collection itself, and TextItems is built over it with
        /// createViewModel registered as the factory for TItemModel. Changes to the items and
        /// changes to the selection both lead to HandleSelectionChanged.
        /// SetCollectionViewProperties runs last, so a subclass can configure the finished view
        /// from the grid set settings.
        /// </summary>
        protected EditableTextListTabViewModelBase(BrowserWindowViewModelBase window, ObservableCollection<TItemModel> modelCollection, GridSetSettings gridSetSettings, Func<TItemModel, TItemViewModel> createViewModel) :
                base(window)
        {
	        ModelCollection = modelCollection;

            // Initialize the TextItems collection (ObservableViewModelSynchronisingCollection) that we will use in the view
            var viewModelToModelType = new Dictionary<Type, Func<TItemModel, TItemViewModel>>();
            viewModelToModelType[typeof(TItemModel)] = createViewModel;
            TextItems = AddDisposable(new ObservableViewModelSynchronisingCollection<TItemViewModel, TItemModel>(viewModelToModelType, modelCollection, true));
			
			AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(h => TextItems.CollectionChanged += h, h => TextItems.CollectionChanged -= h, (sender, e) => HandleCollectionChanged());

            // Initialize the TextItemsView. We'll use this to track our observable collection and select items
            TextItemsView = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>()
                    .CreateMultiSelect<ObservableCollection<TItemViewModel>, TItemViewModel>(TextItems);

            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(h => TextItemsView.SelectedItems.CollectionChanged += h, h => TextItemsView.SelectedItems.CollectionChanged -= h, (sender, e) => HandleSelectionChanged());

            SetCollectionViewProperties(gridSetSettings, TextItemsView);
        }

		/// <summary>
		/// Replaces the selection with a single item; null just clears the selection.
		/// </summary>
		protected void SelectItem(TItemViewModel viewModel)
		{
			TextItemsView.SelectedItems.Clear();

			if (viewModel != null)
				TextItemsView.SelectedItems.Add(viewModel);
		}

        protected virtual void SetCollectionViewProperties(GridSetSettings settings, IBindingListCollectionView<TItemViewModel> collectionView)
        {
        }

        /// <summary>
        /// The base version refreshes the state that depends on the selection; an override that
        /// does not call base skips that refresh.
        /// </summary>
        protected virtual void HandleCollectionChanged()
        {
			HandleSelectionChanged();
        }

        protected void HandleSelectionChanged()
        {
            // Exactly one selected item becomes SingleSelectedItem. Zero or several give null,
            // which also lets RefreshAddCommand enable Add.
            var selectedItem = TextItemsView.SelectedItems.Count == 1 ? TextItemsView.SelectedItems.Single() : default(TItemViewModel);
            SingleSelectedItem = selectedItem;
			NotifyOfPropertyChange("HasSelectedItems");
            DeleteCommand.IsEnabled = HasSelectedItems;
            // Clear depends on whether there are any items, not on the selection.
            ClearCommand.IsEnabled = TextItems.Count > 0;
            
            RefreshAddCommand();
        }
    }
}
