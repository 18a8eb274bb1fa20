/*
 * Base for settings pages that show an editable list of items per user language, with add and
 * remove commands and a sorted view for binding. Items holds the raw collection, and SortedItems
 * is a view over it from the registered factory. Initial selection and language changes select
 * from the sorted view. Subclasses supply item creation, removal and the add-enabled rule, and
 * this class keeps both commands' enabled state in step by recomputing it on every property
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Services;
using StringTranslator = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
    public abstract class EditableListViewModel<TItem> : 
        SettingsWindowLanguageTabViewModelBase 
    where TItem : class
    {
        private readonly RelayCommand _addCommand;
        private readonly RelayCommand _removeCommand;
        private readonly Func<UserLanguage, IEnumerable<TItem>> _getItems;
        private TItem _selectedItem;

        public abstract string AddCommandText { get; }
        public abstract string RemoveCommandText { get; }
        public abstract string TextWatermark { get; }
        protected abstract TItem CreateItem();
        protected abstract void RemoveSelectedItem();
        protected abstract bool IsAddCommandEnabled();
        public override bool CanScroll => false;

        public event EventHandler ItemAdded;

        public BulkChangeObservableCollection<TItem> Items { get; }
        public IBindingCollectionView<TItem> SortedItems { get; }

        public TItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                NotifyOfPropertyChange(nameof(SelectedItem));
            }
        }

        public ICommand AddCommand => _addCommand;
        public ICommand RemoveCommand => _removeCommand;

        /// <summary>
        /// Whatever CreateItem returns becomes the selection, which notifies a SelectedItem change
        /// and so re-evaluates both commands before ItemAdded fires.
        /// </summary>
        protected virtual void Add(object param)
        {
            SelectedItem = CreateItem();
            ItemAdded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The subclass hook runs first, while SelectedItem still refers to the item, and then that
        /// same item is taken out of Items. SelectedItem itself is not cleared here.
        /// </summary>
        private void Remove(object param)
        {
            RemoveSelectedItem();
            Items.Remove(SelectedItem);
        }

        /// <summary>
        /// Any property change recomputes both flags. Remove is enabled exactly when something is
        /// selected.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _addCommand.IsEnabled = IsAddCommandEnabled();
            _removeCommand.IsEnabled = SelectedItem != null;
        }

        protected EditableListViewModel(BrowserWindowViewModelBase parent,
            Func<UserLanguage, IEnumerable<TItem>> getItems)
        : base(parent, null)
        {
            _getItems = getItems;
            _addCommand = new RelayCommand(Add);
            _removeCommand = new RelayCommand(Remove);
            Items = new BulkChangeObservableCollection<TItem>();
            SortedItems = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>().Create<ObservableCollection<TItem>, TItem>(Items);
            SelectedItem = SortedItems.FirstOrDefault();
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Replaces the whole list with the items for the newly selected language and selects the
        /// first one in sorted order, or null if there are none. With no item source the current
        /// list is kept as it is.
        /// </summary>
        protected override void OnSelectedLanguageChanged(object sender, UserLanguage e)
        {
            if (_getItems != null)
            {
                Items.Clear();
                Items.AddRange(_getItems(e), false);
                SelectedItem = SortedItems.FirstOrDefault();
            }
        }
    }
}
