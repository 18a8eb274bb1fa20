/*
 * Base for add-grid-set tabs. When a grid set result is chosen it opens a details page, and it
 * leaves every other result to the browser base class.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public abstract class AddGridSetTabViewModelBase : BrowserTabViewModelBase
    {
        public override bool CanScroll => false;

        protected AddGridSetTabViewModelBase(BrowserWindowViewModelBase window) : base(window)
        {
        }

        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            if(result is GridSetResultViewModel gridSet) 
            {
                GoToPage(AddDisposable(new GridSetDetailsTabViewModel(Window, gridSet, false)));
                // Cancel is returned after opening the details page instead of deferring to the
                // base handling.
                return Task.FromResult(BrowserItemChosenResult.Cancel);
            }
            
            return base.BrowserItemChosen(result);
        }
    }
}
