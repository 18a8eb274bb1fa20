/*
 * Shows or hides the Alea SDK status window for a rectangle fitted to the Max limits. SetPosition
 * and the IsShown setter store state and then call UpdateStatusWindow, which makes the native call
 * on a pool thread. While an update is still running, new requests only set _updateRequired, and
 * the continuation then runs one more update with the latest state.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Monitor;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Desktop.Alea;

public class AleaAutoMonitor : IAutoEyeGazeMonitorImplementation
{
    private readonly object _updateLock = new();
    private Rect _rect;
    private bool _isShown;
    private bool _updateRequired;
    private Task? _updateStatusWindowTask;

    public Size ActualSize => _rect.Size;

    public bool IsShown
    {
        get
        {
            return _isShown;
        }
        set
        {
            _isShown = value;
            UpdateStatusWindow();
        }
    }

    public void SetPosition(Rect rect, bool centre)
    {
        _rect = AutoMonitorBounds.FitToRatio(rect, centre, MaxWidth, MaxHeight);
        UpdateStatusWindow();
    }

    private void UpdateStatusWindow()
    {
        // The outer lock is held while the new task is assigned, so the task body's inner lock
        // cannot clear the field before it has been set.
        lock (_updateLock)
        {
            _updateRequired = (_updateStatusWindowTask != null) && !_updateStatusWindowTask.IsCompleted;

            if (_updateRequired)
                return;

            // Run on a separate thread to avoid blocking in native SDK call
            _updateStatusWindowTask = Task.Run(() =>
            {
                var rect = AutoMonitorBounds.ApplyMargin(_rect, 10.0);

                // The size check uses the unmargined rectangle. For example, a 120-wide rect is
                // below MinWidth 125, so the window is hidden even when IsShown is true.
                if (_isShown && (_rect.Width >= MinWidth) && (_rect.Height >= MinHeight))
                {
                    AleaWrapper.ShowStatusWindow(rect);
                }
                else
                {
                    AleaWrapper.HideStatusWindow();
                }

                lock (_updateLock)
                {
                    _updateStatusWindowTask = null;
                }
            })
            .ContinueWith(t =>
            {
                if (_updateRequired)
                {
                    UpdateStatusWindow();
                }
            });
        }
    }

    public double MinWidth { get; } = 125.0;

    public double MinHeight { get; } = 100.0;

    public double MaxWidth { get; } = 960.0;

    public double MaxHeight { get; } = 768.0;

    public Color BackgroundColour { get; } = Color.FromArgb(255, 240, 248, 255);
}
