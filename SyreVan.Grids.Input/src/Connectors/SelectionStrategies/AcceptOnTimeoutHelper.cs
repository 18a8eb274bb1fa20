/*
 * Runs a countdown on the accept timer and, when it finishes, accepts the processor's current
 * item. Timer progress is passed to the processor, which draws it with the progress displayer.
 * StartCountdown starts the timer, and Cancel or the timer's completion clears the drawn progress
 * again. Dispose detaches both timer handlers.
 */
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using System;

namespace SyreVan.Grids.Input.Connectors.SelectionStrategies
{
    // Manages the starting and completing of the 'accept on timeout' scan stage.

    public class AcceptOnTimeoutHelper : IDisposable
    {
        private readonly IScanningInputProcessor _processor;
        private readonly ITimer _acceptTimer;
        private readonly ProgressDisplayer _progressDisplayer;

        public event EventHandler<EventArgs>? Completed;

        public AcceptOnTimeoutHelper(IScanningInputProcessor processor, ITimer acceptTimer, ProgressDisplayer progressDisplayer)
        {
            _processor = processor;
            _acceptTimer = acceptTimer;
            _progressDisplayer = progressDisplayer;

            _acceptTimer.ProgressChanged += OnAcceptTimerProgressChanged;
            _acceptTimer.Completed += OnAcceptTimerCompleted;
        }

        private void OnAcceptTimerProgressChanged(object? sender, ProgressChangedEventArgs e)
        {
            ShowAcceptProgress(e.Progress);
        }

        private void OnAcceptTimerCompleted(object? sender, EventArgs e)
        {
            // Progress is removed and Completed is raised before Accept runs, so subscribers react
            // while the accepted item is still current.
            RemoveAcceptProgress();
            OnAcceptOnTimeoutHelperCompleted(EventArgs.Empty);
            _processor.Accept();
        }

        private void ShowAcceptProgress(double progress)
        {
            _processor.ShowAcceptProgress(_progressDisplayer, progress);
        }

        private void RemoveAcceptProgress()
        {
            _processor.RemoveAcceptProgress();
        }

        public void StartCountdown()
        {
            // When nothing can be accepted the timer is not started, so neither progress nor
            // Completed will follow.
            if (_processor.IsAcceptAvailable)
            {
                _acceptTimer.Start();
            }
        }

        public void Cancel()
        {
            // Progress is removed even if the countdown never started.
            _acceptTimer.Stop();
            RemoveAcceptProgress();
        }

        private void OnAcceptOnTimeoutHelperCompleted(EventArgs args)
        {
            Completed?.Invoke(this, args);
        }

        public void Dispose()
        {
            _acceptTimer.ProgressChanged -= OnAcceptTimerProgressChanged;
            _acceptTimer.Completed -= OnAcceptTimerCompleted;
        }
    }
}
