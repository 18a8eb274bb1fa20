/*
 * Holds one Find Word hit as the matching tile plus the Route of tiles leading to it, and disposes
 * them all together.
 */
using System.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Grid3.Framework.ViewModels.Media;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels
{
    public class FindWordResultViewModel : SearchResultViewModel<FindWordCellViewModel>
    {
        public FindWordResultViewModel(List<FindWordCellViewModel> route, FindWordCellViewModel item, FindWordCellViewModel parentItem = null)
            : base(string.Empty, null, item)
        {
            // With a parent, the route is copied before the parent is appended, so the caller's
            // list is left unchanged; without one, the same list instance is kept.
            if (parentItem != null)
            {
                Route = new List<FindWordCellViewModel>(route);

                Route.Add(parentItem);
            }
            else Route = route;
        }

        public List<FindWordCellViewModel> Route { get; private set; }

        protected override void OnDispose()
        {
            // Model is disposed first, then every tile in Route, then the base class.
            Model.Dispose();

            foreach (var cell in Route)
                cell.Dispose();

            base.OnDispose();
        }
    }
}
