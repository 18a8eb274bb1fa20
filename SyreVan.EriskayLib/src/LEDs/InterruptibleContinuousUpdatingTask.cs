using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.EriskayLib;
using SyreVan.EriskayLib.LEDs;
using SyreVan.EriskayLib.Utils;
using SyreVan.EriskayLib.Framework;

namespace SyreVan.EriskayLib.LEDs;

/// <summary>
/// Typically used to update a hid device with the latest data, but with an interruptible sleep time.
/// 
/// When signaled, will immediately update the device.
/// 
/// After an update completes, will wait for _resetDelay (interrupted early by a signal) before updating again.
/// For other update results, will wait for the _refreshDelay before retrying the update.
/// The task ends when the update returns UpdateResult.EndTask.
/// 
/// Particularly useful for refreshing led colors after device reconnects or firmware resets during data entry.
/// </summary>
public class InterruptibleContinuousUpdatingTask
{
  private readonly string _name;
  private readonly object _updateTaskLock;
  private readonly Action? _onTaskCompleted;
  private readonly ITimerService _timerService;
  
  private readonly Func<UpdateResult> _doUpdate;
  private readonly TimeSpan _refreshDelay;
  private readonly TimeSpan _resetDelay;
  
  private Task? _updateTask;
  private CancellationTokenSource? _delayCancelSource;

  public InterruptibleContinuousUpdatingTask(string name, object updateTaskLock, Func<UpdateResult> doUpdate, TimeSpan? resetDelay,
    ITimerService? timerService = null, Action? onTaskCompleted = null, TimeSpan? refreshDelay = null)
  {
    _name = name;
    _updateTaskLock = updateTaskLock;
    _doUpdate = doUpdate;
    _timerService = timerService ?? TimerService.Instance;
    _onTaskCompleted = onTaskCompleted;
    _resetDelay = resetDelay ?? TimeSpan.Zero;
    _refreshDelay = refreshDelay ?? TimeSpan.Zero;
  }

  public void Signal()
  {
    lock (_updateTaskLock)
    {
      if (_updateTask == null || _updateTask.IsCompleted)
        _updateTask = Task.Run(RunUpdateInternal);
      else if (_delayCancelSource != null)
      {
        _delayCancelSource.Cancel();
        _delayCancelSource.Dispose();
        _delayCancelSource = null;
      }
    }
  }

  private async Task RunUpdateInternal()
  {
    Logger.Instance.Trace($"Started {_name} interruptible continuous updating task");
    try
    {
      while (true)
      {
        var delayCancelToken = CancellationToken.None;
        lock (_updateTaskLock)
        {
          switch (_doUpdate())
          {
            case UpdateResult.Complete:
              delayCancelToken = (_delayCancelSource = new CancellationTokenSource()).Token;
              break;
            case UpdateResult.EndTask:
              Logger.Instance.Trace($"Received UpdateResult.EndTask for {_name}, exiting update task");
              EndUpdateTask();
              return;
          }
        }

        try
        {
          await (delayCancelToken != CancellationToken.None ? _timerService.Delay(_resetDelay, delayCancelToken) : _timerService.Delay(_refreshDelay));
        }
        catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException)
        {
          // continue
        }
      }
    }
    catch (Exception ex)
    {
      Logger.Instance.Error($"{_name} unexpected error - {ex}");
      lock (_updateTaskLock)
      {
        EndUpdateTask();
      }
    }
    finally
    {
      Logger.Instance.Trace($"Exiting {_name} interruptible continuous updating task");
    }
  }

  private void EndUpdateTask()
  {
    _delayCancelSource?.Dispose();
    _delayCancelSource = null;
    _updateTask = null;
    _onTaskCompleted?.Invoke();
  }
}
