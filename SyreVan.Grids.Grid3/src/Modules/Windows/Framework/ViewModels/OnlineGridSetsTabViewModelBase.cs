/*
 * Runs online grid bundle searches off the UI thread and fills in each result's thumbnail from a
 * background queue. Search starts DoSearch on a thread-pool task. DoSearch sets the panel to
 * loading and calls the subclass's DoSearchInternal; if that throws anything other than a
 * cancellation, it logs the error and flags no results. Every RefreshImageQueue call cancels the
 * current queue's token and starts a new queue on a named thread. Results then get enqueued into
 * that new queue, both new search results and, on navigation, results that still have no image.
 * The queue handler downloads the first thumbnail, falls back to the default grid set symbol, and
 * predicts a background colour.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Threading;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Search;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Logging;
using SyreVan.Symbols;
using SyreVan.Text;
using SyreVan.Theming;
using SyreVan.Threading;
using SyreVan.Translation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Imaging;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.Windows.Navigation.ViewModels;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Controls.Navigation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public abstract class OnlineGridSetsTabViewModelBase
		: AddGridSetTabViewModelBase
	{
		/// <summary>
		/// The queue currently feeding thumbnail loads; it is replaced on every RefreshImageQueue
		/// call, and the previous queue's token is cancelled.
		/// </summary>
		private BlockingExecutionQueue<SharedGridSetResultViewModel> _imageQueue;
		protected readonly OnlineGridsClient _onlineGridsClient;

		protected OnlineGridSetsTabViewModelBase(
				BrowserWindowViewModelBase window, OnlineGridsClient client = null)
				: base(window)
		{
			// A client is created for the current user only when none is passed in.
			_onlineGridsClient = client ?? OnlineGridsService.CreateClient(GridApp.User);
		}

		protected abstract void DoSearchInternal(CancellationToken cancellationToken);

		protected override bool RequiresInternet => true;

		/// <summary>
		/// Returns at once without waiting for the search; passing the token to Task.Run means an
		/// already-cancelled token stops the task from starting.
		/// </summary>
		protected override void Search(CancellationToken cancellationToken)
		{
			Task.Run(
					() =>
					{
						DoSearch(cancellationToken);
					},
					cancellationToken
				);
		}

		protected virtual void DoSearch(CancellationToken cancellationToken)
		{
			// Cleared before each search so a flag left by an earlier failed search does not carry
			// over.
			NoSearchResults = false;

			ResultPanel.IsLoading = true;

			try
			{
				DoSearchInternal(cancellationToken);
			}
			catch (Exception e)
			{
				// Cancellation is swallowed quietly; only other failures are logged and shown to
				// the user as no results.
				if (!e.IsCancellation())
				{
					Logger.Instance.ErrorFormat("OnlineGridSetsTabViewModel search failed: {0}", e);
					NoSearchResults = true;
				}
			}
		}

		private void RefreshImageQueue()
		{
			if (_imageQueue != null)
				_imageQueue.CancellationTokenSource.Cancel();
			// AddDisposable ties the queue to this view model's lifetime. The handler is attached
			// before the named thread is created for the queue.
			_imageQueue = AddDisposable(new BlockingExecutionQueue<SharedGridSetResultViewModel>());
			_imageQueue.Execute += OnImageQueueExecute;
			ServiceContainer.GlobalInstance.GetService<INamedThreadFactory>().Create("G3 Online Grids Images", _imageQueue);
		}

		/// <summary>
		/// The fresh queue holds only this result, so thumbnail loads still waiting in the previous
		/// queue are cancelled along with it.
		/// </summary>
		protected void RefreshImageQueue(SharedGridSetResultViewModel result)
		{
			RefreshImageQueue();

			_imageQueue.Enqueue(result);
		}

		protected void AddGridBundleSearchResults(
				IEnumerable<Tuple<OnlineGridsGridBundle, ProductPurchase>> gridBundles, bool showSharedIcon = false,
				CancellationToken cancellationToken = default)
		{
			// Each batch of results gets a new queue, so an earlier batch's pending thumbnails are
			// cancelled.
			RefreshImageQueue();

			ResultPanel.Add(
					cancellationToken,
					gridBundles,
					g =>
					{
						// Each result is enqueued as soon as it is created, so thumbnails can load
						// while the panel is still adding the rest.
						var result = new SharedGridSetResultViewModel(g.Item1, _onlineGridsClient, g.Item2, showSharedIcon);
						_imageQueue.Enqueue(result);
						return result;
					});
		}

		public override void OnNavigated()
		{
			RefreshImageQueue();

			// Only results without an image are queued again, so items whose load was cut off by
			// an earlier refresh get another try.
			foreach (var result in ResultPanel.Results.OfType<SharedGridSetResultViewModel>().Where(r => r.ImageSymbol == null))
				_imageQueue.Enqueue(result);

			base.OnNavigated();
		}

		private void OnImageQueueExecute(object sender, SharedGridSetResultViewModel e)
		{
			// Only the first thumbnail of a bundle is used; a bundle with none goes straight to
			// the default symbol.
			var imageThumbnail = e.GridBundle.Thumbnails.FirstOrDefault();

			if (imageThumbnail != null)
			{
				try
				{
					// Blocks the queue thread on the download. CancellationToken.None means
					// cancelling the queue does not stop a download already under way. Any failure
					// is ignored so that the fallback below applies.
					e.ImageSymbol = new DataSymbol(OnlineGridsImageCache.GetGridBundleThumbnail(_onlineGridsClient, imageThumbnail, CancellationToken.None).Result, ".bmp");
				}
				catch
				{
				}
			}

			if (e.ImageSymbol == null)
				e.ImageSymbol = SyreVan.Grids.Storage.Grid3.GridSet.DefaultGridSetSymbol;

			// A colour is predicted only when no background colour is set yet and the image is a
			// DataSymbol.
			if (!e.HasBackgroundColour && e.ImageSymbol is DataSymbol)
				e.BackgroundColour = ServiceContainer.GlobalInstance.GetService<IThumbnailColourPredictor>().Predict((DataSymbol)e.ImageSymbol);
		}
	}
}
