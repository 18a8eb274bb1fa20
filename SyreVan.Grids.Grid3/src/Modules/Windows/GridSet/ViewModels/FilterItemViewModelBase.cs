/*
 * Abstract view-model base whose subclasses must supply a read-only Name string, the only member
 * it adds.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public abstract class FilterItemViewModelBase : ViewModelBase
    {
        public abstract string Name { get; }
    }
}
