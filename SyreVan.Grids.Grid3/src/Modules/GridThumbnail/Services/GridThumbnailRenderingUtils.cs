/*
 * Renders grid thumbnails on one dedicated background thread that takes requests from a shared
 * queue, while callers block on a per-request event instead of rendering themselves. The thread is
 * started on demand and runs until its queue has been empty for five seconds. It is abandoned when
 * a caller's wait passes fifteen seconds; that grid is then remembered and not tried again, and a
 * fresh thread is started the next time one is needed. The thread field, the queue and the
 * failed-name set are static state shared by all callers, each guarded by its own lock or by the
 * blocking queue.
 */
using System.Collections.Concurrent;

using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Services;
using System.Threading;


namespace SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;

public static class GridThumbnailRenderingUtils
{
  private const int _defaultWidth = 256;
  private static readonly int _defaultHeight = PlatformUtility.PlatformType == PlatformType.WindowsDesktop ? 181 : 192;

  private static readonly TimeSpan _renderTimeoutDefault = TimeSpan.FromSeconds(15);
  private static readonly TimeSpan _renderLoopTakeTimeout = TimeSpan.FromSeconds(5);

  private static readonly object _renderingThreadUpdateLock = new object();
  private static readonly BlockingCollection<RenderRequest> _renderingThreadQueue = new BlockingCollection<RenderRequest>();
  private static readonly HashSet<string> _failedRenderingGridNames = new HashSet<string>();
  private static Thread _renderingThread;

  private static void EnsureRenderLoopRunning()
  {
    // Unlocked check first for the common case, then repeated under the lock so two callers cannot
    // both start a thread.
    if (_renderingThread != null)
    {
      return;
    }

    lock (_renderingThreadUpdateLock)
    {
      if (_renderingThread != null)
      {
        return;
      }

      _renderingThread = new Thread(RenderLoop);

      // On Windows the render thread gets a single-threaded apartment; other platforms keep the
      // default.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT)
      {
        _renderingThread.SetApartmentState(ApartmentState.STA);
      }

      _renderingThread.Priority = ThreadPriority.Lowest;
      _renderingThread.IsBackground = true; // Don't prevent the app from closing
      _renderingThread.Name = "G3 Thumbnail Renderer";
      _renderingThread.Start();
    }
  }

  public static bool TryRenderThumbnail(
    IGridViewModel grid,
    bool showHiddenCells,
    out byte[] imageData,
    int? width = default,
    int? height = default)
  {
    try
    {
      return RenderOnSTAThread(grid, showHiddenCells, out imageData, width, height);
    }
    catch (Exception ex)
    {
      // Any exception from queuing or waiting is logged and reported as false with null data
      // rather than thrown.
      Logger.Instance.ErrorFormat($"Error generating thumbnail for '{grid.Name}': {ex}");
      imageData = null;
      return false;
    }
  }

  public static bool RenderOnSTAThread(
    ISupportsThumbnailGeneration grid,
    bool showHiddenCells,
    out byte[] imageData,
    int? width = default,
    int? height = default)
  {
    bool failedBefore;
    lock (_failedRenderingGridNames)
    {
      failedBefore = _failedRenderingGridNames.Contains(grid.Name);
    }

    // A grid that timed out once gets false straight away, without being queued.
    if (failedBefore)
    {
      imageData = null;
      return false;
    }

    EnsureRenderLoopRunning();

    using (var request = new RenderRequest(grid, showHiddenCells, width, height))
    {
      _renderingThreadQueue.Add(request);

      // Bytes stays null when the renderer threw, so such a request returns false but, unlike a
      // timeout, does not mark the grid as failed.
      if (request.Completion.Wait(_renderTimeoutDefault))
      {
        return (imageData = request.Bytes) != null;
      }

      Logger.Instance.WarnFormat($"Rendering thread for '{grid.Name}' timed out");
      lock (_failedRenderingGridNames)
      {
        _failedRenderingGridNames.Add(grid.Name);
      }

      // Set this thread to null so that it isn't considered as a restartable
      // thread. A new one will be started next time a thumbnail render is
      // needed.
      lock (_renderingThreadUpdateLock)
      {
        if (_renderingThread == null)
        {
          Logger.Instance.Warn("Rendering thread now not running despite being stuck not a moment ago");
        }
        else
        {
          _renderingThread.Name = $"G3 Thumbnail Renderer (timeout at {DateTime.Now})";
          _renderingThread = null;
        }
      }

      if (_renderingThreadQueue.Count > 0)
      {
        // In case we're the thread that was processing a bunch of work,
        // preemptively ensure a new one is started to pick up where we left
        // off. This will happen at worst case after the render loop has timed
        // out looking for more work that it will never find while we're not
        // actively waiting for it.
        EnsureRenderLoopRunning();
      }

      imageData = null;
      return false;
    }
  }

  private static void RenderLoop()
  {
    using (var renderer = ServiceProvider.CreateService<IGridThumbnailRenderer>())
    {
      // TryTake returns false after five seconds with nothing queued, which ends the loop and
      // disposes the renderer.
      while (_renderingThreadQueue.TryTake(out var request, _renderLoopTakeTimeout))
      {
        try
        {
          request.Render(renderer);
        }
        catch (Exception ex)
        {
          Logger.Instance.ErrorFormat($"Error generating thumbnail for '{request.Grid.Name}': {ex}");
        }
        finally
        {
          // Set in finally so the waiting caller always wakes, even when rendering throws.
          request.Completion.Set();
        }
      }
    }

    lock (_renderingThreadUpdateLock)
    {
      if (_renderingThread == null)
      {
        Logger.Instance.Warn("Rendering thread completed despite being abandoned");
      }

      // Only the current thread clears the field; an abandoned thread finds it null or pointing at
      // its replacement and leaves it alone.
      if (_renderingThread == Thread.CurrentThread)
      {
        _renderingThread = null;
      }
    }
  }

  private class RenderRequest : IDisposable
  {
    private readonly bool _showHiddenCells;
    private readonly int _width;
    private readonly int _height;

    public ISupportsThumbnailGeneration Grid { get; }
    public byte[] Bytes { get; private set; }
    public ManualResetEventSlim Completion { get; }

    public void Render(IGridThumbnailRenderer renderer)
    {
      Bytes = renderer.Render(Grid, _showHiddenCells, _width, _height);
    }

    public void Dispose()
    {
      Completion?.Dispose();
    }

    public RenderRequest(
      ISupportsThumbnailGeneration grid,
      bool showHiddenCells,
      int? width, int? height)
    {
      Grid = grid;
      _showHiddenCells = showHiddenCells;
      // Missing sizes fall back to the defaults: 256 wide and the platform-dependent height.
      _width = width ?? _defaultWidth;
      _height = height ?? _defaultHeight;

      Completion = new ManualResetEventSlim(false);
    }
  }
}
