using System;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

/// <summary>
/// Callback returns true if callback was successful and false if callback indicates that actions have ended
/// </summary>
public struct MouseCommandEvent
{
    /// <summary>
    /// whether mouse action was successful
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// where the mouse point has been moved to
    /// </summary>
    public Int32Point MousePointMoved { get; set; }
}

class ProlongedMouseCommandHelper
{
    public ProlongedMouseCommandHelper(Func<TimeSpan, MouseCommandEvent> callback, CancellationToken cancellationToken, TimeSpan interval, Action finishAction = null)
    {
        var computerControlImplementation = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
        computerControlImplementation.MousePointer.ShowMouse();

        var startTime = DateTime.Now;

        TimeSpan interruptedTime = TimeSpan.Zero;
        var correctForInterruptedTime = TimeSpan.Zero;

        while (!_cancelled && !cancellationToken.IsCancellationRequested)
        {
            switch (_mouseInterruptMonitor.CheckForInterrupt())
            {
                case MouseInterrupt.Continue:
                    if (interruptedTime > TimeSpan.Zero)
                    {
                        // we've just been interrupted - record amount of interrupted time so far
                        correctForInterruptedTime += interruptedTime;
                        interruptedTime = TimeSpan.Zero;
                    }

                    var mouseCommandResult = callback(DateTime.Now - startTime - correctForInterruptedTime);
                    _cancelled = !mouseCommandResult.Success;

                    _mouseInterruptMonitor.SetPreviousPosition(mouseCommandResult.MousePointMoved);
                    break;
                case MouseInterrupt.Suspend:
                    interruptedTime = _mouseInterruptMonitor.SuspendedTime;
                    break;
                case MouseInterrupt.Cancel:
                    _cancelled = true;
                    break;
                default:
                    // unexpected enum value
                    throw new ArgumentOutOfRangeException();
            }

            if (!_cancelled && !cancellationToken.IsCancellationRequested)
            {
                Task.Delay(interval).Wait();
            }
        }

        finishAction?.Invoke();
    }

    private bool _cancelled;
    private readonly MouseInterruptMonitor _mouseInterruptMonitor = new();
}
