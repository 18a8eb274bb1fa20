/*
 * Renders grid thumbnails one at a time on a single background task, fed by a locked queue of
 * requests. Scheduling adds requests and starts the worker if none is running; the worker keeps
 * dequeuing until the queue is empty, then clears its task field and ends so the next schedule
 * starts a fresh one. For each request it skips grids that already have a stored thumbnail,
 * renders a private clone of the grid and saves the image. Disposal sets a flag and empties the
 * queue under the same lock, which stops further scheduling and ends the worker loop.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public sealed class GridThumbnailGenerator : DisposableBase
{
    private readonly int? _width;
    private readonly int? _height;
    /// <summary>
    /// Called once per request with the grid name; each returned clone is disposed right after
    /// rendering.
    /// </summary>
    private readonly Func<string, ISupportsThumbnailGeneration> _getGridViewModelClone;
    /// <summary>
    /// Guards the queue, the disposed flag and the worker task field so scheduling and the worker's
    /// exit cannot interleave.
    /// </summary>
    private readonly object _gridQueueLock = new();
    private readonly Queue<GridThumbnailInfo> _gridQueue = new();

    private bool _disposed;

    Task _thumbnailGenerationTask;

    public event EventHandler<GridThumbnailInfo> ProcessedThumbnail;

    /// <param name="getGridViewModelClone">
    /// A function that returns a clone of the grid view model to render.
    /// Each clone must not share any resources with either the original grid instance or other instances.
    /// </param>
    /// <param name="width">The width of the desired thumbnail image.</param>
    /// <param name="height">The height of the desired thumbnail image.</param>
    public GridThumbnailGenerator(Func<string, ISupportsThumbnailGeneration> getGridViewModelClone, int? width = null, int? height = null)
    {
        _getGridViewModelClone = getGridViewModelClone;
        _width = width;
        _height = height;
    }

    public void Schedule(GridContainer grid) => ScheduleRange([grid]);

    public void ScheduleRange(IEnumerable<GridContainer> grids)
    {
        lock (_gridQueueLock)
        {
            if (_disposed)
                return;

            foreach (GridContainer gridName in grids)
                _gridQueue.Enqueue(new GridThumbnailInfo(gridName));

            // A null field means the worker has drained the queue and exited, so a new task is
            // needed; otherwise the running worker will pick up the new entries.
            if (_thumbnailGenerationTask == null || _thumbnailGenerationTask.IsCompleted)
                _thumbnailGenerationTask = Task.Run(this.ProcessThumbnailGenerationRequests);
        }
    }

    private void ProcessThumbnailGenerationRequests()
    {
        // The disposed flag is checked before every dequeue, so disposal stops the loop before the
        // next request starts.
        while(!_disposed && this.GetNextThumbnailGenerationRequest(out GridThumbnailInfo thumbnailRequest))
        {
            try
            {
                if (GridThumbnailStorage.ThumbnailExists(thumbnailRequest))
                    continue;

                using (ISupportsThumbnailGeneration gridCopyForRendering = _getGridViewModelClone.Invoke(thumbnailRequest.GridName))
                {
                    if (gridCopyForRendering == null)
                    {
                        Logger.Instance.Warn($"Attempted to create thumbnail for {thumbnailRequest.GridSetName}.{thumbnailRequest.GridName} but failed to acquire grid clone");
                        continue;
                    }

                    // The thumbnail is saved only when rendering reports success.
                    if (GridThumbnailRenderingUtils.RenderOnSTAThread(gridCopyForRendering, false, out byte[] bytes, _width, _height))
                        GridThumbnailStorage.SaveThumbnail(gridCopyForRendering, bytes);
                }

                // Raised on the worker thread, even when rendering failed. It is not raised for
                // skipped requests or when no clone was returned.
                this.ProcessedThumbnail?.Invoke(this, thumbnailRequest);
            }
            catch (Exception x)
            {
                // The failure is logged and the loop moves on to the next request.
                Logger.Instance.Error(x, $"Error generating thumbnail for '{thumbnailRequest.GridName}'");
            }
        }
    }

    private bool GetNextThumbnailGenerationRequest(out GridThumbnailInfo info)
    {
        lock (_gridQueueLock)
        {
            if (_gridQueue.TryDequeue(out info))
                return true;
            
            // Cleared inside the lock, so a ScheduleRange call that comes after this sees no
            // worker and starts a new one.
            _thumbnailGenerationTask = null;
            return false;
        }
    }

    protected override void OnDispose()
    {
        lock (_gridQueueLock)
        {
            _disposed = true;
            _gridQueue.Clear();
        }

        // Runs outside the lock, after the queue has been emptied.
        GridThumbnailStorage.CleanUpGridSetThumbnailFolders();
    }
}

public class GridThumbnailInfo
{
    public GridThumbnailInfo(GridContainer grid) : this(grid.GridSetName, grid.Name, grid.GridGuid) { }

    public GridThumbnailInfo(string gridSetName, string gridName, string gridGuid)
    {
        this.GridSetName = gridSetName;
        this.GridName = gridName;
        this.GridGuid = gridGuid;
    }

    public string GridSetName { get; }
    public string GridName { get; }
    public string GridGuid { get; }
    /// <summary>
    /// A GridGuid of X gives the file name "X.jpg".
    /// </summary>
    public string ThumbnailFileName => this.GridGuid + ".jpg";
}
