/*
 * Remembers, per tab type, the last category a browser tab showed, so that a later tab of the same
 * type can reopen there. The dictionary is static and shared by all windows: SaveCategoryHistory
 * writes an entry and LoadCategoryHistory consumes it once.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public static class CategoryNavigationHistory
    {
        private static Dictionary<Type, string> _categoryHistory = new Dictionary<Type, string>();
        public static void SaveCategoryHistory(BrowserTabViewModelBase tab)
        {
            if (tab.CategoryNavigator != null && tab.CategoryNavigator.CurrentCategory != null)
            {
		            var objectType =tab.GetType();
                _categoryHistory[objectType] = tab.CategoryNavigator.CurrentCategory.FullName;
            }
        }

        /// <summary>
        /// Navigates to the saved FullName and then removes the entry, so each save restores at
        /// most once. A tab without a navigator leaves the entry in place.
        /// </summary>
        public static void LoadCategoryHistory(BrowserTabViewModelBase tab)
        {
            var objectType =tab.GetType();

            if (tab.CategoryNavigator != null && _categoryHistory.ContainsKey(objectType))
            {
                tab.CategoryNavigator.NavigateTo(_categoryHistory[objectType]);
                _categoryHistory.Remove(objectType);
            }
        }
    }
}
