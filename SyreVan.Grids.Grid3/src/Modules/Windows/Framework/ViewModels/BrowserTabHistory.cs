/*
 * Remembers, for each window history identifier, the type of the tab last shown, so a reopened
 * window can go back to the same kind of tab. Saving records the current page's type only when
 * that page is one of the window's tabs. Restoring selects the first tab of the remembered type,
 * or the first tab when none matches or nothing was saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

internal static class BrowserTabHistory
{
	private static Dictionary<Type, Type> _recentTabsByWindowType = new Dictionary<Type, Type>();

	public static void Save(BrowserWindowViewModelBase window)
	{
		if (window.Tabs.CurrentPage != null && window.Tabs.Items.Contains(window.Tabs.CurrentPage))
		{
			Save(window.HistoryIdentifier, window.Tabs.CurrentPage.GetType());
		}
	}

	public static void Save(Type historyIdentifier, Type tabType)
	{
		_recentTabsByWindowType[historyIdentifier] = tabType;
	}

	public static void SetSelectedTab(BrowserWindowViewModelBase window)
	{
		_recentTabsByWindowType.TryGetValue(window.HistoryIdentifier, out var value);
		SetSelectedTab(window, value);
	}

	public static void SetSelectedTab(BrowserWindowViewModelBase window, Type? tabType)
	{
		BrowserTabViewModelBase browserTabViewModelBase = null;
		ObservableCollection<BrowserTabViewModelBase> items = window.Tabs.Items;
		if (tabType != null)
		{
			browserTabViewModelBase = items.FirstOrDefault((BrowserTabViewModelBase t) => t.GetType() == tabType);
		}
		// Requires at least one tab, because First throws on an empty collection.
		window.Tabs.SelectedTab = browserTabViewModelBase ?? items.First();
	}
}
