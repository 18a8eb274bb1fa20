/*
 * Base view model for one page (tab) of a browser window. It combines a result list, the current
 * selection, category navigation with a back step, a swappable filter bar and a form for
 * asynchronous submission. The constructor shares the Items collection with a ResultPanel and
 * turns changes in items, selection and form state into property notifications and events.
 * Search() clears the no-results flag, takes a fresh token from the panel and hands it to the
 * overridable Search(CancellationToken), then refreshes the category captions and the back
 * command. Picking a category result navigates into it, double-clicking an item raises ItemChosen,
 * and subclass setup runs lazily through InitializationTask.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Annotations;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Net;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    /// <summary>
    /// Subclasses supply Name and override the virtual hooks (Search, Initialization,
    /// BrowserItemChosen and the many flag properties) to shape one kind of page.
    /// </summary>
    public abstract class BrowserTabViewModelBase : ClosableViewModelBase, ITransitioningContent
    {
        private CategoryNavigationViewModel _categoryNavigator;
        private RelayCommand _backCommand;
        private OverlayViewModelBase _overlay;
        private ViewModelBase _customSideBar;
        private ViewModelBase _filterBar;
        private IBindingCollectionView<SearchResultViewModelBase> _groupedItems;
        private bool _noSearchResults;
        private bool _isCancelVisible = true;
        private bool _isEnabled = true;
        /// <summary>
        /// Stays null until InitializationTask is first read, and DidInitialize tests exactly this.
        /// </summary>
        private Task _initializationTask;

        public abstract string Name { get; }

        public event EventHandler SelectedItemsChanged;
        public event EventHandler<ValueEventArgs<SearchResultViewModelBase>> ItemChosen;
        public event EventHandler Navigated;

        /// <summary>
        /// SearchResultBatchSize is virtual and read here, so a derived override runs before the
        /// derived constructor body and sees only that class's default field values.
        /// </summary>
        protected BrowserTabViewModelBase(BrowserWindowViewModelBase window)
        {
            Window = window;
            Items = new BulkChangeObservableCollection<SearchResultViewModelBase>();
            ResultPanel = AddDisposable(new SearchResultPanelViewModel<SearchResultViewModelBase>(Items, SearchResultBatchSize));
            // Each helper call takes an add delegate, a remove delegate and the handler, so the
            // subscription is expressed in both directions.
            AddDisposableEventHandler(e => Items.CollectionChanged += e, e => Items.CollectionChanged -= e, HandleItemsCollectionChanged);
            AddDisposableEventHandler(x => ResultPanel.SelectedResults.CollectionChanged += x, x => ResultPanel.SelectedResults.CollectionChanged -= x, OnSelectedItemsChanged);
            Form = new FormViewModel();
            AddDisposableEventHandler(x => Form.PropertyChanged += x, x => Form.PropertyChanged -= x, OnFormPropertyChanged);
        }

        /// <summary>
        /// IsOKEnabled reads Form.IsSubmitting, but its DependsOn lists only CanSubmit and
        /// HasSelectedItem, so this bridge re-raises it when submission starts or ends.
        /// </summary>
        private void OnFormPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSubmitting")
            {
                NotifyOfPropertyChange(nameof(IsOKEnabled));
            }
        }

        public BrowserWindowViewModelBase Window { get; }
        public SearchResultPanelViewModel<SearchResultViewModelBase> ResultPanel { get; }
        public virtual string ImagePath { get; protected set; }
        public virtual bool HasImage => !string.IsNullOrWhiteSpace(ImagePath);
        public virtual bool IsSettingsTab => false;
        public virtual bool IsUserSettingsTab => false;
        public virtual string TabDescription => null;
        public virtual bool IsFooterTextVisible => !string.IsNullOrEmpty(FooterText);
        public virtual string FooterText => string.Empty;

        /// <summary>
        /// Priority order: a running submission disables OK, form tabs defer to CanSubmit, and
        /// other tabs need either the window's always-enabled flag or an enabled selection, e.g. no
        /// selection plus IsOKAlwaysEnabled gives true.
        /// </summary>
        [DependsOn("CanSubmit", "HasSelectedItem")]
        public virtual bool IsOKEnabled
        {
            get
            {
                if (Form.IsSubmitting)
                {
                    return false;
                }

                if (this is FormBrowserTabViewModelBase)
                {
                    return CanSubmit;
                }

                return (Window != null && Window.IsOKAlwaysEnabled) || HasSelectedItem;
            }
        }

        /// <summary>
        /// BackCommand is created on first read and so never null here; the pattern therefore
        /// reduces to "back is disabled", meaning no in-tab step (clearing search or going up a
        /// category) remains and history should pop instead.
        /// </summary>
        public override bool ShouldPopHistory => !(BackCommand is { IsEnabled: true });
        public virtual bool CanSubmit => true;
        public virtual bool IsOKVisible => true;
        public virtual bool CanScroll => true;
        public virtual bool CanAnimateTransition => true;

        public virtual bool HasRibbon => false;
        
        public virtual bool HasLanguageSettings => false;

        public virtual bool FocusSearchBarOnLoad { get; }

        public virtual Task<bool> CheckAndConfirmUnsavedChanges()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns the key bindings for this <see cref="BrowserTabViewModelBase"/> window.
        /// </summary>
        public virtual IEnumerable<InputKeyBinding> InputBindings { get; } = Array.Empty<InputKeyBinding>();

        /// <summary>
        /// Gets a value indicating whether the back button should be displayed.
        /// </summary>
        public virtual bool IsBackButtonVisible { get; } = true;

        /// <summary>
        /// Gets a value indicating whether to double click items when they are chosen.
        /// </summary>
        protected virtual bool CanDoubleClickItems => true;
        protected virtual bool RequiresInternet => false;

        /// <summary>
        /// The old navigator is unsubscribed before the new one is hooked, so a replaced navigator
        /// can no longer drive this tab's notifications; the back command is then recomputed for
        /// the new root state.
        /// </summary>
        public CategoryNavigationViewModel CategoryNavigator
        {
            get => _categoryNavigator;
            protected set
            {
                if (_categoryNavigator != null)
                {
                    _categoryNavigator.CurrentCategoryChanged -= HandleCurrentCategoryChanged;
                }

                _categoryNavigator = value;

                if (_categoryNavigator != null)
                {
                    _categoryNavigator.CurrentCategoryChanged += HandleCurrentCategoryChanged;
                }
                
                NotifyOfPropertyChange(() => CategoryNavigator);
                UpdateBackCommandIsEnabled();
            }
        }

        /// <summary>
        /// CategoryName and ParentCategoryName depend on Name, so raising Name also refreshes the
        /// captions after navigation.
        /// </summary>
        private void HandleCurrentCategoryChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(() => InputBindings);
            NotifyOfPropertyChange(() => Name);
        }

        /// <summary>
        /// Caption rules: with search text it reads "Search", inside a non-root category it is that
        /// category's name, otherwise the tab Name, which is also the result when there is no
        /// navigator.
        /// </summary>
        [DependsOn(nameof(CategoryNavigator), nameof(Name))]
        public virtual string CategoryName
        {
            get
            {
                if (CategoryNavigator != null)
                {
                    if (SearchBar is { HasSearchText: true })
                    {
                        return StringTranslator.T("Search");
                    }
                    else if (!CategoryNavigator.IsRoot)
                    {
                        return CategoryNavigator.CurrentCategory.DisplayName;
                    }
                }

                return Name;
            }
        }

        /// <summary>
        /// For Root &gt; Food &gt; Fruit at Fruit, Fruit's parent Food has a parent, so "Food" is
        /// returned; at Food the parent is the root, so the tab Name is used; at the root with no
        /// search the result is null.
        /// </summary>
        [DependsOn(nameof(CategoryNavigator), nameof(Name))]
        public string ParentCategoryName
        {
            get
            {
                if (CategoryNavigator != null)
                {
                    if (SearchBar is { HasSearchText: true })
                    {
                        return CategoryNavigator.CurrentCategory.DisplayName;
                    }
                    if (!CategoryNavigator.IsRoot)
                    {
                        if (CategoryNavigator.CurrentCategory.Parent?.Parent != null)
                        {
                            return CategoryNavigator.CurrentCategory.Parent.DisplayName;
                        }
                        else
                        {
                            return Name;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Created lazily and disabled until UpdateBackCommandIsEnabled sets its state.
        /// </summary>
        public RelayCommand BackCommand => _backCommand ??= new RelayCommand(x => BackCommandImplementation()) { IsEnabled = false };

        /// <summary>
        /// Search text is cleared first when the search is global or at the root; a search scoped
        /// to a non-root category instead moves up a level. At the root with nothing to clear it
        /// returns without refreshing the command.
        /// </summary>
        protected virtual void BackCommandImplementation()
        {
            if (CategoryNavigator != null)
            {
                if (SearchBar is { HasSearchText: true } && (!SearchBar.SearchCurrentCategory || CategoryNavigator.IsRoot))
                {
                    SearchBar.ClearCommand.Execute(null);
                }
                else if (!CategoryNavigator.IsRoot)
                {
                    CategoryNavigator.NavigateToParent();
                }
                else
                {
                    return;
                }

                UpdateBackCommandIsEnabled();
            }
        }

        /// <summary>
        /// Mirrors the two actionable branches of BackCommandImplementation: there is search text,
        /// or the navigator is not at the root.
        /// </summary>
        protected virtual bool IsBackCommandEnabled => CategoryNavigator != null &&
                                          (SearchBar is { HasSearchText: true } ||
                                           !CategoryNavigator.IsRoot);

        /// <summary>
        /// Marshalled to the UI thread because it is called from setters and from Search, which may
        /// run elsewhere; InputBindings is re-raised because key bindings can depend on back
        /// availability.
        /// </summary>
        protected void UpdateBackCommandIsEnabled()
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                BackCommand.IsEnabled = IsBackCommandEnabled;
                NotifyOfPropertyChange(()=>InputBindings);
            });
        }

        public OverlayViewModelBase Overlay
        {
            get => _overlay;
            set
            {
                _overlay = value;
                NotifyOfPropertyChange(() => Overlay);
            }
        }

        public ViewModelBase CustomSideBar
        {
            get => _customSideBar;
            protected set
            {
                _customSideBar = value;
                NotifyOfPropertyChange(() => CustomSideBar);
            }
        }
        /// <summary>
        /// SearchBar and LanguageBar are typed views of the single FilterBar slot: setting one
        /// replaces the other, and each reads null when the slot holds the other type. Only
        /// FilterBar raises a change notification.
        /// </summary>
        public SearchBarViewModel SearchBar
        {
            get => FilterBar as SearchBarViewModel;
            protected set => FilterBar = value;
        }
        public LanguageBarViewModel LanguageBar
        {
            get => FilterBar as LanguageBarViewModel;
            protected set => FilterBar = value;
        }

        public ViewModelBase FilterBar
        {
            get => _filterBar;
            protected set
            {
                _filterBar = value;
                NotifyOfPropertyChange(() => FilterBar);
            }
        }

        public BulkChangeObservableCollection<SearchResultViewModelBase> Items { get; }
        public IBindingCollectionView<SearchResultViewModelBase> GroupedItems => _groupedItems;

        /// <summary>
        /// Replaces the cached view outright, including one built earlier by CreateGroupedItems.
        /// </summary>
        protected void SetGroupedItems(IBindingCollectionView<SearchResultViewModelBase> groupedItems)
        {
            _groupedItems = groupedItems;
        }
        
        /// <summary>
        /// Builds the view over Items once through the registered factory and caches it; later
        /// calls return the cached view, including one given to SetGroupedItems.
        /// </summary>
        protected IBindingCollectionView<SearchResultViewModelBase> CreateGroupedItems()
        {
            return _groupedItems ?? (_groupedItems = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>()
                .Create<ObservableCollection<SearchResultViewModelBase>, SearchResultViewModelBase>(Items));
        }

        public virtual BrowserSelectionMode SelectionMode => BrowserSelectionMode.Single;
        /// <summary>
        /// Reading returns the first selected result. Writing clears the selection and adds the
        /// value, so it always leaves a single selection; the Clear and Add calls also fire
        /// OnSelectedItemsChanged through the collection event.
        /// </summary>
        public SearchResultViewModelBase SelectedItem
        {
            get => ResultPanel.SelectedResults.FirstOrDefault();
            set
            {
                ResultPanel.SelectedResults.Clear();
                ResultPanel.SelectedResults.Add(value);
                NotifyOfPropertyChange(() => SelectedItem);
                NotifyOfPropertyChange(() => HasNextPage);
                OnSelectedItemChanged();
            }
        }

        protected virtual void OnSelectedItemChanged()
        {
        }

        /// <summary>
        /// A selected but disabled item counts as no selection, which keeps OK disabled for it.
        /// </summary>
        [DependsOn("SelectedItem")]
        public bool HasSelectedItem => (SelectedItem != null && SelectedItem.IsEnabled);

        public virtual ViewModelBase AdditionalButtons => null;

        /// <summary>
        /// Desktop loads results 20 at a time and other platforms load one at a time; the value is
        /// fixed when the constructor builds ResultPanel.
        /// </summary>
        protected virtual int SearchResultBatchSize => PlatformUtility.PlatformType == PlatformType.Desktop
            ? 20
            : 1;

        /// <summary>
        /// A category result is consumed here by navigating into it and returning Cancel, so the
        /// caller does not treat it as a final choice; without a navigator even categories return
        /// Continue.
        /// </summary>
        internal virtual Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            if (result is CategoryResultViewModelBase category && CategoryNavigator != null)
            {
                CategoryNavigator.CurrentCategory = category;
                return Task.FromResult(BrowserItemChosenResult.Cancel);
            }

            return Task.FromResult(BrowserItemChosenResult.Continue);
        }

        /// <summary>
        /// Only the first result is checked; an empty list gives null from FirstOrDefault and so
        /// returns Continue.
        /// </summary>
        internal virtual Task<BrowserItemChosenResult> BrowserItemsChosen(IList<SearchResultViewModelBase> results)
        {
            if (results.FirstOrDefault() is CategoryResultViewModelBase category && CategoryNavigator != null)
            {
                CategoryNavigator.CurrentCategory = category;
                return Task.FromResult(BrowserItemChosenResult.Cancel);
            }

            return Task.FromResult(BrowserItemChosenResult.Continue);
        }
        
        /// <summary>
        /// Setting true also turns off the panel's loading indicator, while setting false leaves it
        /// as it is.
        /// </summary>
        public bool NoSearchResults
        {
            get => _noSearchResults;
            set
            {
                _noSearchResults = value;
                NotifyOfPropertyChange(() => NoSearchResults);
                if (value)
                {
                    ResultPanel.IsLoading = false;
                }
            }
        }

        protected virtual string NoSearchResultsText => StringTranslator.T("No search results", "Picture Browser Window");
        protected virtual string NoInternetText => StringTranslator.T("No internet connection", "Picture Browser Window");

        /// <summary>
        /// Order of checks: manual-search bars that have not searched yet show a prompt worded per
        /// platform; then tabs that need no internet, or are online, get the no-results text; only
        /// offline internet tabs get NoInternetText.
        /// </summary>
        [DependsOn(nameof(NoSearchResults))]
        public virtual string NoResultsText
        {
            get
            {
                if (SearchBar is { SearchOnType: false } && !ResultPanel.HasSearched)
                {
                    return PlatformUtility.PlatformType == PlatformType.Desktop
                        ? StringTranslator.T("Click button to search", "Picture Browser Window")
                        : StringTranslator.T("Tap Search button to search", "Picture Browser Window");
                }

                if (!RequiresInternet || ServiceContainer.GlobalInstance.GetService<IConnectivityMonitor>().Connected)
                {
                    return NoSearchResultsText;
                }

                return NoInternetText;
            }
        }

        /// <summary>
        /// The flag is reset before the subclass search so a new query starts without the
        /// empty-state message; the captions and back command are refreshed after it because search
        /// text changes both.
        /// </summary>
        public void Search(bool clear = true)
        {
            NoSearchResults = false;
            Search(ResultPanel.CreateSearchToken(clear));
            NotifyOfPropertyChange(()=>CategoryName);
            NotifyOfPropertyChange(()=>ParentCategoryName);
            OnSelectedItemChanged();
            UpdateBackCommandIsEnabled();
        }

        /// <summary>
        /// Subclasses run the query here and should watch the token, which the panel issues per
        /// search.
        /// </summary>
        protected virtual void Search(CancellationToken cancellationToken)
        {
        }

        protected void InvokeOnUIThread(Action action)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(action);
        }

        protected void QueueOnUIThread(Action action, InvokePriority invokePriority = InvokePriority.Normal)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(action, invokePriority);
        }

        /// <summary>
        /// No is the default button, so only an explicit Yes returns true.
        /// </summary>
        protected async Task<bool> CanCloseDespiteUnsavedChanges(string message = null)
        {
            return await MessageBoxUtility.ShowAsync(message ??
                                                 StringTranslator.T(
                                                     "You will lose unsaved changes. Are you sure you want to leave this page?"
                                                 ), null, PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) == PlatformMessageBoxResult.Yes;
        }

        /// <summary>
        /// Category history is saved while the navigator is still intact, before the panel is
        /// cleared and base disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            CategoryNavigationHistory.SaveCategoryHistory(this);
            ResultPanel.Clear();
            base.OnDispose();
        }

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyOfPropertyChange(() => SelectedItem);
            NotifyOfPropertyChange(() => HasSelectedItem);
            NotifyOfPropertyChange(() => HasNextPage);
            SelectedItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// New items get ItemDoubleClicked hooked and removed items are unhooked, so removed items
        /// no longer raise ItemChosen; tabs with CanDoubleClickItems false hook nothing.
        /// </summary>
        private void HandleItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && CanDoubleClickItems)
            {
                foreach (SearchResultViewModelBase item in e.NewItems)
                {
                    item.ItemDoubleClicked += HandleItemDoubleClicked;
                }
            }

            if (e.OldItems != null && CanDoubleClickItems)
            {
                foreach (SearchResultViewModelBase item in e.OldItems)
                {
                    item.ItemDoubleClicked -= HandleItemDoubleClicked;
                }
            }
        }

        protected void HandleItemDoubleClicked(object sender, ValueEventArgs<SearchResultViewModelBase> e)
        {
            ItemChosen?.Invoke(this, e);
        }

        /// <summary>
        /// Page changes go through the UI thread because the window's tab collection is UI-bound.
        /// </summary>
        public void GoToPage(BrowserTabViewModelBase page, bool clearHistory = false)
        {
            InvokeOnUIThread(() =>
            {
                Window.Tabs.GoToPage(page, clearHistory);
            });
        }

        public void GoToRoot(bool animate = true)
        {
            InvokeOnUIThread(() =>
            {
                Window.Tabs.PageManager.GoToRoot(animate);
            });
        }

        public async Task GoBack()
        {
            await Window.Tabs.GoBack();
        }

        #region Results

        /// <summary>
        /// The item is added before it is selected so HandleItemsCollectionChanged has already
        /// hooked its ItemDoubleClicked; its double-click command is then executed.
        /// </summary>
        public void SetResult(SearchResultViewModelBase result)
        {
            Items.Add(result);
            SelectedItem = result;
            SelectedItem.ItemDoubleClickedCommand.Execute(null);
        }

        public virtual void OnTabSelected()
        {
        }

        public virtual void OnTabDeselected()
        {
        }

        public virtual void OnNavigated()
        {
            Navigated?.Invoke(this, EventArgs.Empty);
        }

        public virtual void OnSave()
        {
        }

        #endregion

        #region IHistoryStateData

        /// <summary>
        /// True only when a category is selected and a navigator exists to enter it, which turns
        /// the OK caption into "_Next".
        /// </summary>
        public virtual bool HasNextPage => SelectedItem is CategoryResultViewModelBase && (CategoryNavigator != null);

        
        [DependsOn(nameof(HasNextPage))]
        public virtual string OkText => HasNextPage ? StringTranslator.T("_Next") : null;

        public virtual string CancelText => StringTranslator.T("Cancel");

        public virtual bool IsCancelVisible
        {
            get => _isCancelVisible;
            set
            {
                _isCancelVisible = value;
                NotifyOfPropertyChange(() => IsCancelVisible);
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                NotifyOfPropertyChange(nameof(IsEnabled));
            }
        }

        #endregion

        /// <summary>
        /// Disables the window's tab strip and this tab for as long as the object lives; Dispose
        /// sets both back to true rather than restoring earlier values.
        /// </summary>
        private class DisableNavigationHelper : IDisposable
        {
            private readonly BrowserTabViewModelBase _tab;

            public DisableNavigationHelper(BrowserTabViewModelBase tab)
            {
                _tab = tab;
                _tab.Window.Tabs.IsEnabled = false;
                _tab.IsEnabled = false;
            }

            void IDisposable.Dispose()
            {
                _tab.IsEnabled = true;
                _tab.Window.Tabs.IsEnabled = true;
            }
        }
        
        /// <summary>
        /// Production code always gets a DisableNavigationHelper; tests can override this seam
        /// while DisableNavigation itself stays non-virtual.
        /// </summary>
        [ExposedForTesting(Description = "Although public DisableNavigation() could have been made virtual to support testing, due to the many levels of inheritence a derivative of this class can go through, it gets tricky protecting the initial intent that all derived classes should just return DisableNavigationHelper when the method is called. For instance, if it was made virtual and an unwitting developer thought it is intended to be overwritten, and they did such in AccountTabViewModel, without proper due diligence, they would change the behaviour of 5 other class that derive from it. Therefore, wrapping the original method in this test seam allows us to bypass it for testing while protecting existing production implementation.")]
        protected virtual IDisposable TriggerDisableNavigation() => new DisableNavigationHelper(this);
        public IDisposable DisableNavigation()  => TriggerDisableNavigation();
        public FormViewModel Form { get; }

        /// <summary>
        /// DisableNavigation is passed as a factory, so the form decides when navigation is locked
        /// during the action.
        /// </summary>
        public Task DoAsyncAction(FormSubmitProgressStyle progressStyle, Func<Task> action)
        {
            return Form.DoAsyncAction(progressStyle, action, DisableNavigation);
        }

        internal virtual void OnDisplayingItem(SearchResultViewModelBase searchResult)
        {

        }

        /// <summary>
        /// Gets the tab item automation id
        /// </summary>
        public virtual string TabItemAutomationId { get; } = string.Empty;

        protected bool DidInitialize => _initializationTask != null;

        /// <summary>
        /// The first read starts Initialization and caches the task, so later reads share one run;
        /// a continuation re-raises the property once the task ends, whether it succeeded or
        /// failed.
        /// </summary>
        public Task InitializationTask
        {
            get
            {
                if (_initializationTask == null)
                {
                    _initializationTask = Initialization();
                    _initializationTask.ContinueWith(t => NotifyOfPropertyChange(() => InitializationTask));
                }
                return _initializationTask;
            }
        }

        protected virtual Task Initialization()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Carries the same page and clear-history pair that GoToPage passes to the window's tabs.
    /// </summary>
    public class GoToPageEventArgs : EventArgs
    {
        public BrowserTabViewModelBase Page { get; }
        public bool ClearHistory { get; }

        public GoToPageEventArgs(BrowserTabViewModelBase page, bool clearHistory)
        {
            Page = page;
            ClearHistory = clearHistory;
        }
    }
}
