/*
 * Holds a category type and slug pair, set once in the constructor and read-only afterwards.
 */
using System;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class SelectedCategory
    {
        public CategoryType Type { get; }

        public string Slug { get; }

        public SelectedCategory(CategoryType type, string slug)
        {
            Type = type;
            Slug = slug;
        }
    }
}
