/*
 * Holds a browser window's tabs and drives navigation between them through a page manager that
 * keeps page history. Selecting a tab moves the page manager and saves the choice to the tab
 * history. The manager's page-changed event then runs the tab callbacks, moves back-command
 * subscriptions to the new page and refreshes the back state. Going back first lets the current
 * page handle it, and pops the manager's history only otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

public class BrowserTabsViewModel : ViewModelBase
{
	private readonly BrowserWindowViewModelBase _window;

	private readonly PageManager<BrowserTabViewModelBase> _pageManager;

	private readonly ObservableCollection<BrowserTabViewModelBase> _items;

	private BrowserTabViewModelBase? _selectedTab;

	private ICommand? _selectTabCommand;

	private bool _isEnabled = true;

	private double _contentScrollPosition;

	private bool? _isVisible;

	private bool _isBackEnabledOverride = true;

	private RelayCommand? _backCommand;

	public event EventHandler<ValueChangedEventArgs<BrowserTabViewModelBase?>>? SelectedPageChanged;

	public PageManager<BrowserTabViewModelBase> PageManager => _pageManager;

	public ObservableCollection<BrowserTabViewModelBase> Items => _items;

	[DependsOn("SelectedTab")]
	public int SelectedTabIndex
	{
		get
		{
			return Items.IndexOf(SelectedTab);
		}
		set
		{
			// An index of -1, as IndexOf gives when nothing matches, is ignored so the current tab
			// stays selected.
			if (value != -1)
			{
				SelectedTab = Items[value];
			}
		}
	}

	public BrowserTabViewModelBase? SelectedTab
	{
		get
		{
			return _selectedTab;
		}
		set
		{
			if (_selectedTab != value)
			{
				_selectedTab = value;
				// Navigating raises the manager's PageChanged, which runs HandlePageChanged.
				// History is saved after navigation so it records the new page.
				_pageManager.GoToPage(value, PageTransitionType.Auto, animateIfBack: true);
				BrowserTabHistory.Save(_window);
				NotifyOfPropertyChange("SelectedTab");
			}
		}
	}

	public virtual ICommand SelectTabCommand => _selectTabCommand ?? (_selectTabCommand = new RelayCommand(async delegate(object p)
	{
		BrowserTabViewModelBase tab = (BrowserTabViewModelBase)p;
		// When the tab equals the last entry of the page history, back runs repeatedly and stops
		// only once the back command is disabled. Only then is the tab selected.
		if (PageManager.PageHistory.LastOrDefault() == tab)
		{
			while (BackCommand.IsEnabled)
			{
				await GoBack();
			}
		}
		SelectedTab = tab;
	}));

	private void RaiseSelectedPageChanged(ValueChangedEventArgs<BrowserTabViewModelBase?> args)
	{
		this.SelectedPageChanged?.Invoke(this, args);
	}

	public double ContentScrollPosition
	{
		get
		{
			return _contentScrollPosition;
		}
		set
		{
			_contentScrollPosition = value;
			NotifyOfPropertyChange("ContentScrollPosition");
		}
	}

	public bool IsEnabled
	{
		get
		{
			return _isEnabled;
		}
		set
		{
			_isEnabled = value;
			NotifyOfPropertyChange("IsEnabled");
		}
	}

	public bool IsVisible
	{
		get
		{
			// With no explicit value, the tab strip shows only when there is more than one tab, so
			// a single tab gives false.
			return _isVisible ?? (Enumerable.Count(Items) > 1);
		}
		set
		{
			_isVisible = value;
			NotifyOfPropertyChange("IsVisible");
		}
	}

	[DependsOn("CurrentPage")]
	public IEnumerable<InputKeyBinding> InputBindings
	{
		get
		{
			List<InputKeyBinding> list = new List<InputKeyBinding>();
			// The list is rebuilt on each read and is notified again whenever the back state
			// changes.
			if (IsBackEnabled)
			{
				list.Add(new InputKeyBinding(BackCommand, InputKey.NavigateBack));
			}
			return list;
		}
	}

	public BrowserTabViewModelBase? CurrentPage => _pageManager.CurrentPage;

	public RelayCommand BackCommand
	{
		get
		{
			if (_backCommand == null)
			{
				return _backCommand = new RelayCommand(async delegate ()
				{
					await GoBack();
				});
			}
			return _backCommand;
		}
	}

	internal async Task GoBack()
	{
		// Back handled by the page comes first, but nothing happens while the page's overlay is
		// visible, which matches IsBackEnabled.
		if (CanCurrentPageNavigateBack)
		{
			if (CurrentPage.Overlay == null || !CurrentPage.Overlay.IsVisible)
			{
				CurrentPage.BackCommand.Execute(null);
			}
		}
		else if (IsBackPossible)
		{
			await _pageManager.GoBack(animate: true);
		}
	}

	public bool IsBackEnabled
	{
		get
		{
			if (CanCurrentPageNavigateBack)
			{
				if (CurrentPage.Overlay != null)
				{
					return !CurrentPage.Overlay.IsVisible;
				}
				return true;
			}
			return IsBackPossible;
		}
	}

	private bool IsBackPossible
	{
		get
		{
			// Popping needs at least two history entries, and the current page can still block it
			// by hiding its back button.
			if (Enumerable.Count(_pageManager.PageHistory) > 1)
			{
				return CurrentPage.IsBackButtonVisible;
			}
			return false;
		}
	}

	public bool CanCurrentPageNavigateBack
	{
		get
		{
			if (CurrentPage != null && CurrentPage.IsBackButtonVisible && CurrentPage.BackCommand != null)
			{
				return CurrentPage.BackCommand.CanExecute(null);
			}
			return false;
		}
	}

	public bool IsBackEnabledOverride
	{
		get
		{
			return _isBackEnabledOverride;
		}
		set
		{
			// The command is enabled only when both this override and the computed back state
			// allow it. OnCanBackCommandExecuteChanged applies the same rule later.
			BackCommand.IsEnabled = value && IsBackEnabled;
			_isBackEnabledOverride = value;
			NotifyOfPropertyChange("IsBackEnabledOverride");
		}
	}

	public BrowserTabsViewModel(BrowserWindowViewModelBase window)
	{
		_items = new ObservableCollection<BrowserTabViewModelBase>();
		_pageManager = new PageManager<BrowserTabViewModelBase>();
		AddDisposableEventHandler(delegate(EventHandler<ValueChangedEventArgs<BrowserTabViewModelBase>> e)
		{
			_pageManager.PageChanged += e;
		}, delegate(EventHandler<ValueChangedEventArgs<BrowserTabViewModelBase>> e)
		{
			_pageManager.PageChanged -= e;
		}, HandlePageChanged);
		_window = window;
	}

	internal void GoToPage(BrowserTabViewModelBase page, bool clearHistory = false)
	{
		_pageManager.GoToPage(page, PageTransitionType.Pop, clearHistory);
	}

	private void HandlePageChanged(object? sender, ValueChangedEventArgs<BrowserTabViewModelBase?> e)
	{
		// Each new page starts scrolled to the top. The back-command subscription moves from the
		// old page to the new one, so the back state follows the visible page.
		ContentScrollPosition = 0.0;
		if (e.OldValue != null)
		{
			e.OldValue.OnTabDeselected();
			if (e.OldValue.BackCommand != null)
			{
				e.OldValue.BackCommand.CanExecuteChanged -= OnCanBackCommandExecuteChanged;
			}
		}
		if (e.NewValue != null)
		{
			e.NewValue.OnTabSelected();
			if (e.NewValue.BackCommand != null)
			{
				e.NewValue.BackCommand.CanExecuteChanged += OnCanBackCommandExecuteChanged;
			}
		}
		NotifyOfPropertyChange("CurrentPage");
		RaiseSelectedPageChanged(e);
		// Back state is refreshed after listeners have heard of the change, and OnNavigated runs
		// last, once everything is updated.
		OnCanBackCommandExecuteChanged(sender, e);
		if (e.NewValue != null)
		{
			e.NewValue.OnNavigated();
		}
	}

	private void OnCanBackCommandExecuteChanged(object? sender, EventArgs e)
	{
		NotifyOfPropertyChange("IsBackEnabled");
		NotifyOfPropertyChange("InputBindings");
		BackCommand.IsEnabled = _isBackEnabledOverride && IsBackEnabled;
	}

	protected override void OnDispose()
	{
		// The selection is cleared before the tabs are disposed, which moves the page manager to
		// no page.
		SelectedTab = null;
		foreach (BrowserTabViewModelBase item in Items)
		{
			item.Dispose();
		}
		base.OnDispose();
	}
}
