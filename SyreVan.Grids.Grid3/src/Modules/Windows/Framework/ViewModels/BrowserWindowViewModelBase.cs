/*
 * Base view model for a dialog that browses search results across tabs and closes with the items
 * the user chooses. BrowserTabsViewModel owns the pages. Whenever its selected page changes, the
 * window moves its ItemChosen subscription to the new page, so only the visible page can report a
 * choice. The Ok command always leads to OnItemsChosen, and ItemChosen from a page that isn't a
 * form page does too. OnItemsChosen asks the current tab to accept the selection; unless the tab
 * answers Cancel, it stores Results and closes the window on the UI thread through the dispatcher.
 * A disposable token can hold CanCloseWindow false while work runs that the window must not close
 * during.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Support.Framework.ComponentModel;
using SyreVan.Grids.Shared;
using SyreVan.Grids.Shared.EventHub;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Sensory.Shared;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class BrowserWindowViewModelBase : DialogViewModelBase<SearchResultViewModelBase>
	{
	    private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Re-entry guard for OnItemsChosen. It is set when a choice starts and cleared only when
        /// the tab cancels that choice, so repeated Ok clicks or item events are ignored while a
        /// choice is pending or the window is closing.
        /// </summary>
        private bool _isItemChoosing;

        public abstract string WindowTitle { get; }
        public SymbolSettings SymbolSettings => GridApp.User?.Settings.SymbolSettings; 
		public SettingsLanguagesViewModel Languages { get; protected set; }
		public virtual string WindowIcon => "\\Resources\\WindowIcons\\grid3.png";
		public virtual Common.Size InitialSize => Common.Size.Empty;
		public virtual bool HideMinimizeBox => true;

	    private bool _isCancelVisible = true; 
	    public virtual bool IsCancelVisible
	    {
	        get { return _isCancelVisible; }
	        set { _isCancelVisible= value; NotifyOfPropertyChange(nameof(IsCancelVisible));}
	    }


		/// <summary>
		/// Falls back to the translated default label when there is no current page or the page
		/// supplies no OkText.
		/// </summary>
		public string OkText => Tabs.CurrentPage?.OkText ?? StringTranslator.T("_OK");
		public virtual string CancelText => StringTranslator.T("Cancel");

		/// <summary>
		/// The sidebar is blue while the tab strip is visible and light grey (245,245,245) while it
		/// is hidden.
		/// </summary>
		public virtual Common.Color SidebarBackgroundColor => Tabs.IsVisible ? Common.Color.FromHtmlColor("#2B579AFF") : Common.Color.FromRgb(245,245,245);
		/// <summary>
		/// Defaults to the runtime type, so each concrete window subclass gets its own history key.
		/// </summary>
		public virtual Type HistoryIdentifier => GetType();

		public BrowserTabsViewModel Tabs { get; private set; }

		/// <summary>
		/// The result of the browser window
		/// </summary>
		public IList<SearchResultViewModelBase> Results { get; private set; }

		private ICommand _okCommand;

	
		/// <summary>
		/// The command for the Ok button
		/// </summary>
		public virtual ICommand OkCommand
		{
			// Created once, on first access. Sends the current page's selected results into
			// OnItemsChosen. A NullReferenceException there is rethrown inside an
			// AggregateException whose message names which link of Tabs.CurrentPage.ResultPanel
			// was null, or "Unknown" if that chain was intact, plus the tab view model of a
			// single-tab window; the original exception is kept as the inner one.
			get { return _okCommand ?? (_okCommand = new RelayCommand(async p => {
            	try
            	{
                	await OnItemsChosen(Tabs.CurrentPage.ResultPanel.SelectedResults);
            	}
            	catch (NullReferenceException ex)
            	{
	                var reason = "Unknown";
        	        if(Tabs == null){
            	        reason = "Tabs is null";
        	        }else if(Tabs.CurrentPage == null){
            	        reason = $"Tabs.CurrentPage is null. Tabs have type of {Tabs.GetType()}.";
        	        }else if(Tabs.CurrentPage.ResultPanel == null){
            	        reason = $"Tabs.CurrentPage.ResultPanel is null. Tabs have type of {Tabs.GetType()}. CurrentPage has type of {Tabs.CurrentPage.GetType()}.";
        	        }

        	        var stblType = "";
        	        if(this is SingleTabBrowserWindowViewModel stblvm){
                	    if(stblvm._tabViewModelBase != null){
                            stblType = $"tabView type: {stblvm._tabViewModelBase.GetType()}. tabview name {stblvm._tabViewModelBase.Name}";
                	    }else{
                	        stblType = "_tabViewModelBase is null!";
                	    }
        	        }

            		throw new AggregateException($"GE-238591/GE-548156 extra logging. BrowserWindowViewModelBase of {this.GetType()}. Reason: {reason}. Single tab browser info: {stblType}", ex);
            	}
	        }));}
		}

        public virtual bool IsOKAlwaysEnabled => false;

        /// <summary>
        /// CanCloseWindow starts true. Tabs and the SelectedPageChanged subscription are registered
        /// as disposables, so both are released together with the window.
        /// </summary>
        protected BrowserWindowViewModelBase()
        {
            _canCloseWindow = true;
	        _dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

            Tabs = AddDisposable(new BrowserTabsViewModel(this));

            AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<BrowserTabViewModelBase>>>(h => Tabs.SelectedPageChanged += h, h => Tabs.SelectedPageChanged -= h, OnSelectedPageChanged);
        }

        /// <summary>
        /// Moves the ItemChosen handler from the old page to the new one. Either side may be null
        /// when there was no previous page or the selection was cleared.
        /// </summary>
        private void OnSelectedPageChanged(object sender, ValueChangedEventArgs<BrowserTabViewModelBase> e)
        {
            if (e.OldValue != null)
            {
                e.OldValue.ItemChosen -= HandleItemChosen;
            }

            if (e.NewValue != null)
            {
                e.NewValue.ItemChosen += HandleItemChosen;
            }
        }

        /// <summary>
        /// Declared async void because it is an event handler. Form tabs handle the choice
        /// themselves through BrowserItemChosen, which bypasses the re-entry guard and the closing
        /// of the window; other tabs send the single item through OnItemsChosen as a one-element
        /// list.
        /// </summary>
        private async void HandleItemChosen(object sender, ValueEventArgs<SearchResultViewModelBase> args)
        {
            if (Tabs.CurrentPage is FormBrowserTabViewModelBase)
            {
                await Tabs.CurrentPage.BrowserItemChosen(args.Value);
            }
            else
            {
                await OnItemsChosen(new[] {args.Value}) ;
            }
        }

        private async Task OnItemsChosen(IList<SearchResultViewModelBase> results)
        {
            if (_isItemChoosing)
            {
                return;
            }
            _isItemChoosing = true;

            // Stays Cancel when there is no current page, so the guard is reset and the window
            // stays open.
            var result = BrowserItemChosenResult.Cancel;
            var tab = Tabs.CurrentPage;

            if (tab != null)
            {
               // A single-selection tab gets only the first result (null for an empty list); a
               // multi-selection tab gets the whole list.
               result = tab.SelectionMode == BrowserSelectionMode.Single 
                        ? await tab.BrowserItemChosen(results.FirstOrDefault()) 
                        : await tab.BrowserItemsChosen(results);
            }

            if (result == BrowserItemChosenResult.Cancel)
            {
                _isItemChoosing = false;
                return;
            }

            // The guard stays set on this path, so further choices are ignored while the window
            // closes.
            Results = results;

            // Only the first result becomes the dialog result; the full list remains available
            // through Results.
            await SetResult(Results.FirstOrDefault()) ;
        }

        public async Task SetResult(SearchResultViewModelBase result)
        {
            // Closes the window on the UI thread, whatever thread the choice completed on.
            await _dispatcher.InvokeOnUIThread(async () => { await RequestCloseWindow(result); });
        }

        private bool _canCloseWindow;
        public bool CanCloseWindow
        {
            get { return _canCloseWindow; }
            set
            {
                _canCloseWindow = value;
                NotifyOfPropertyChange("CanCloseWindow");
            }
        }

        /// <summary>
        /// Returns a token that keeps CanCloseWindow false until the token is disposed, for use in
        /// a using block around work the window must not close during.
        /// </summary>
        public IDisposable DisableWindowClosing()
        {
            return new DisableWindowClosingToken(this);
        }

        private class DisableWindowClosingToken : DisposableBase
        {
            public DisableWindowClosingToken(BrowserWindowViewModelBase window)
            {
                // Closing is blocked when the token is created and allowed again when it is
                // disposed. The flag is a plain bool, so disposing any one of several overlapping
                // tokens allows closing again.
                window.CanCloseWindow = false;
                AddDisposeAction(() => { window.CanCloseWindow = true; });
            }
        }
    }
}
