/*
 * Loads a thumbnail image for each queued shared grid set result on a background execution queue.
 * The constructor hooks OnExecute, enqueues any initial results, and creates a named thread for
 * the queue without starting it. For each executed item, OnExecute fetches the first bundle
 * thumbnail from the image cache. If there is none, or the fetch fails, it falls back to the
 * default grid set symbol, then predicts a background colour when the item has none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Annotations.Extensions;
using SyreVan.Grids.Grid3.Framework.Imaging;
using SyreVan.Grids.Grid3.Framework.Threading;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class OnlineGridsImageDownloadQueue : BlockingExecutionQueue<SharedGridSetResultViewModel>
    {
        private readonly OnlineGridsClient _onlineGridsClient;

        public OnlineGridsImageDownloadQueue(OnlineGridsClient onlineGridsClient, IEnumerable<SharedGridSetResultViewModel> sharedGridSetResults = null)
        {
            _onlineGridsClient = onlineGridsClient;

            Execute += OnExecute;

            sharedGridSetResults?.ForEach(Enqueue);

            ServiceContainer.GlobalInstance.GetService<INamedThreadFactory>().Create("G3 Online Grids Images", this, autoStart: false);
        }

        private void OnExecute(object sender, SharedGridSetResultViewModel e)
        {
            var gridBundleThumbnail = e.GridBundle.Thumbnails.FirstOrDefault();
            
            if (gridBundleThumbnail != null)
            {
                try
                {
                    // Blocks this queue's thread until the fetch finishes; any exception is
                    // swallowed, leaving ImageSymbol unchanged.
                    e.ImageSymbol = new DataSymbol(OnlineGridsImageCache.GetGridBundleThumbnail(_onlineGridsClient, gridBundleThumbnail, CancellationToken.None).Result, ".bmp");
                }
                catch
                {
                }
            }

            if (e.ImageSymbol == null)
            {
                e.ImageSymbol = SyreVan.Grids.Storage.Grid3.GridSet.DefaultGridSetSymbol;
            }

            // An existing background colour is kept, and only data symbols get a predicted one.
            if (e.HasBackgroundColour == false && e.ImageSymbol is DataSymbol dataSymbol)
            {
                e.BackgroundColour = ServiceContainer.GlobalInstance.GetService<IThumbnailColourPredictor>().Predict(dataSymbol);
            }
        }
    }
}
