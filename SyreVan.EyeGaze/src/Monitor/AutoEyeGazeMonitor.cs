/*
 * Keeps two inputs, the requested IsShown and a count of outstanding hide tokens, and pushes their
 * combination to the implementation after every change. Position and size pass straight through to
 * the implementation.
 */
using System;
using SyreVan.Common;
using SyreVan.ComponentModel;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>
    /// Shows and places the manufacturer's monitor window; while any hide token is out, the window stays hidden.
    /// </summary>
    public class AutoEyeGazeMonitor : IAutoEyeGazeMonitor
    {
        private readonly IAutoEyeGazeMonitorImplementation _implementation;
        private readonly object _lock = new object();
        private int _hideTokens;
        private bool _isShown;

        public AutoEyeGazeMonitor(IAutoEyeGazeMonitorImplementation implementation)
        {
            _implementation = implementation;
        }

        public bool IsShown
        {
            get => _isShown;
            set
            {
                // The same lock guards the token count, so the flag, the count and the value
                // pushed to the implementation change together.
                lock (_lock)
                {
                    _isShown = value;
                    UpdateShown();
                }
            }
        }

        public Size ActualSize => _implementation.ActualSize;

        public void SetPosition(Rect rect, bool centre)
        {
            _implementation.SetPosition(rect, centre);
        }

        /// <summary>
        /// Each call adds one to the count; disposing the returned token takes one away and
        /// re-evaluates visibility.
        /// </summary>
        public IDisposable GetHideAutoEyeGazeMonitorToken()
        {
            lock (_lock)
            {
                _hideTokens++;
                UpdateShown();
            }
            return new DisposeAction(() =>
            {
                lock (_lock)
                {
                    _hideTokens--;
                    UpdateShown();
                }
            });
        }

        private void UpdateShown()
        {
            // For example, IsShown true with two tokens out gives hidden; disposing one leaves it
            // hidden, and disposing the second shows it again.
            _implementation.IsShown = _isShown && _hideTokens == 0;
        }
    }
}
