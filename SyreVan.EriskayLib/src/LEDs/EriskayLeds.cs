/*
 * Fades each LED of a HID device from its current color to a requested color on the host side, and
 * streams the whole LED frame to the device. SetLed and SetLeds create one awaitable animation per
 * index under a shared lock and signal a background updating task. That task calls Update, which
 * advances every animation, copies its color into _ledStates, drops finished ones and writes the
 * frame. Once no animations remain, Update reports completion, and the task's completion callback
 * resolves and clears anything still pending.
 */
using System.Runtime.CompilerServices;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.Utils;

namespace SyreVan.EriskayLib.LEDs;

internal class EriskayLeds : IEriskayLeds, IEriskayDeviceFeature
{
    /// <summary>
    /// One fade of one LED. Awaiting it through GetAwaiter finishes when Update reaches the target
    /// color, when Complete is called because a newer animation replaced it, or during
    /// OnUpdateTaskCompleted cleanup. ActualDuration defaults to 400 ms and is scaled by color
    /// distance under MinToMax.
    /// </summary>
    private class LedAnimation(int index, LedColor startingColor, LedColor targetColor, DateTime startTimestamp, TimeSpan? duration = null, AnimationDurationType durationType = AnimationDurationType.Absolute)
    {
        public int Index { get; } = index;
        public DateTime StartTime { get; } = startTimestamp;
        public LedColor TargetColor { get; } = targetColor;
        public LedColor StartingColor { get; } = startingColor;
        public TimeSpan ActualDuration { get; } = (duration ?? _defaultAnimationTime).ToActualDurationTime(durationType, startingColor, targetColor);
        public LedColor CurrentColor { get; private set; } = startingColor;

        private readonly TaskCompletionSource<bool> _taskCompletionSource = new();

        private LedAnimation() : this(-1, default, default, default)
        {
            _taskCompletionSource.TrySetResult(true);
        }

        /// <summary>
        /// A shared, already finished animation with index -1. It is returned for rejected indexes
        /// so callers can still await the result.
        /// </summary>
        public static readonly LedAnimation Completed = new();

        private static readonly TimeSpan _defaultAnimationTime = TimeSpan.FromMilliseconds(400);

        public TaskAwaiter<bool> GetAwaiter()
        {
            return _taskCompletionSource.Task.GetAwaiter();
        }

        public bool IsCompleted => _taskCompletionSource.Task.IsCompleted;

        public void Complete()
        {
            _taskCompletionSource.TrySetResult(true);
        }

        internal void Update(DateTime timestamp)
        {
            var diff = timestamp - StartTime;
            // This check runs before the division, so a zero ActualDuration (MinToMax with
            // identical colors) jumps straight to the target instead of dividing by zero.
            if (diff >= ActualDuration)
            {
                CurrentColor = TargetColor;
                Complete();
                return;
            }

            // Example: frac 0.5 gives an easing of about 0.293, so R fading from 0 to 200 becomes
            // 58 after the byte cast.
            var frac = diff.TotalMilliseconds / ActualDuration.TotalMilliseconds;
            CurrentColor = new()
            {
                R = (byte)(StartingColor.R + (SinEasing(frac) * (TargetColor.R - StartingColor.R))),
                B = (byte)(StartingColor.B + (SinEasing(frac) * (TargetColor.B - StartingColor.B))),
                G = (byte)(StartingColor.G + (SinEasing(frac) * (TargetColor.G - StartingColor.G)))
            };
        }

        /// <summary>
        /// The curve rises from 0 at normalizedTime 0 to 1 at 1. It is slow at the start and
        /// fastest at the end.
        /// </summary>
        private static double SinEasing(double normalizedTime)
        {
            return 1 - Math.Sin(Math.PI / 2 * (1 - normalizedTime));
        }
    }

    private readonly LedColor[] _ledStates;

    private readonly HidReportInfo _report;
    private readonly IHidDeviceFeature _device;
    private readonly InterruptibleContinuousUpdatingTask _updatingTask;
    public int LedCount { get; }

    internal LedColor[] GetLedStates()
    {
        return _ledStates.ToArray();
    }

    // We refresh the LED states of the Eriskay slightly faster than received by the Eriskay.
    // This is used to keep the LEDs in their target configuration.
    // If there are no animations in progress, then the need to refresh will not matter and we can consider the task complete.
    // Even if this does mean the Eriskay never "sleeps"
    private static readonly TimeSpan _refreshDelay = TimeSpan.FromMilliseconds(40);
    private static readonly TimeSpan _preventLEDResetDelay = TimeSpan.FromSeconds(9);

    // Animations are stored on the main app side to minimize coms for small Eriskay µC
    private readonly object _animationsLock = new();

    private readonly Dictionary<int, LedAnimation> _animations = [];

    internal EriskayLeds(IHidDeviceFeature device, HidReportInfo report)
    {
        _device = device;
        _report = report;
        // The first report byte holds the report id, which ToBytes writes first; the remaining
        // bytes are per-LED data.
        LedCount = (_report.Length - 1) / EriskayConsts.BytesPerLed;
        _ledStates = new LedColor[LedCount];
        // The animations lock is shared with the updating task, which drives Update and calls
        // OnUpdateTaskCompleted when it finishes.
        _updatingTask = new("EriskayLeds", _animationsLock, Update, _preventLEDResetDelay, onTaskCompleted: OnUpdateTaskCompleted, refreshDelay: _refreshDelay);
    }

    public async Task SetLed(int index, LedColor color, TimeSpan? time = null)
    {
        await SetLedInternal(index, color, time);
    }

    public Task SetLeds(int[] indexes, LedColor color, TimeSpan? time = null)
    {
        // Each index gets its own animation, and a repeated index replaces and completes the
        // earlier one. The returned task ends when all animations have ended.
        return Task.WhenAll(indexes.Select(async index => await SetLedInternal(index, color, time)).ToArray());
    }

    private LedAnimation SetLedInternal(int index, LedColor color, TimeSpan? time = null)
    {
        if (index < 0 || index >= _ledStates.Length)
        {
            Logger.Instance.Error($"SetLed {nameof(index)} out of range - {index})");
            return LedAnimation.Completed;
        }

        lock (_animationsLock)
        {
            if (_animations.TryGetValue(index, out var previous))
            {
                // This resolves anyone awaiting the replaced fade. The new fade starts from the
                // color last written to _ledStates, so a fade changed midway continues from what
                // is currently shown.
                previous.Complete();
            }
            _animations[index] = new(index, _ledStates[index], color, TimerService.Now, time);
            _updatingTask.Signal();
            return _animations[index];
        }
    }

    private UpdateResult Update()
    {
        var now = TimerService.Now;

        // The loop iterates a snapshot, so finished animations can be removed from the dictionary
        // inside it.
        foreach (var (index, animation) in _animations.ToList())
        {
            animation.Update(now);
            _ledStates[index] = animation.CurrentColor;
            if (animation.IsCompleted)
            {
                _animations.Remove(index);
            }
        }

        // The full frame of every LED is sent on each tick, not only the LEDs that changed.
        _device.TryUsingDeviceStream((stream, _) =>
                                     {
                                         stream.Write(_ledStates.ToBytes(_report.Id));
                                     });

        // Returning Complete lets the updating task stop once every fade has reached its target.
        return !_animations.Any() ? UpdateResult.Complete : UpdateResult.Continue;
    }

    private void OnUpdateTaskCompleted()
    {
        foreach (var (_, animation) in _animations)
        {
            animation.Complete();
        }

        _animations.Clear();
    }
}
