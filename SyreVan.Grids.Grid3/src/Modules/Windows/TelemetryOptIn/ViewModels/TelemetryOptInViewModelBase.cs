/*
 * Data-collection opt-in tab that can close itself after a minute of inactivity. When auto close
 * is requested, the constructor starts two timers together: one fires ten seconds early and sets a
 * warning notice, and the other fires at the full time and calls the overridable AutoClose.
 * StopTimers clears the notice and halts whichever timers are still pending.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Input.Timers;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;
using System;

namespace SyreVan.Grids.Grid3.Modules.Windows.TelemetryOptIn.ViewModels
{
    public class TelemetryOptInViewModelBase : BrowserTabViewModelBase
    {
        /// <summary>
        /// Total idle time before AutoClose runs; the warning timer fires at 60 minus 10, that is
        /// 50 seconds after construction.
        /// </summary>
        private const double _autoCloseSeconds = 60.0;
        private const double _autoCloseWarningSeconds = 10.0;

        #region Fields

        /// <summary>
        /// Both timers stay null when auto close is off, and each is set to null when it completes,
        /// which is why StopTimers uses null-conditional calls.
        /// </summary>
        private IDurationTimer _displayTextTimer;
        private IDurationTimer _autoCloseTimer;
        private string _autoCloseText = "";

        #endregion

        #region Constructors

        public TelemetryOptInViewModelBase(BrowserWindowViewModelBase window, bool autoClose)
            : base(window)
        {

            if (autoClose)
                StartAutoCloseTimers();
        }

        /// <summary>
        /// Both timers come from the globally registered timer factory and start at the same
        /// moment, so their durations count from construction.
        /// </summary>
        private void StartAutoCloseTimers()
        {
            _displayTextTimer = ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(TimeSpan.FromSeconds(_autoCloseSeconds - _autoCloseWarningSeconds));
            _displayTextTimer.Completed += DisplayTextTimerCompleted;
            _displayTextTimer.Start();

            _autoCloseTimer = ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(TimeSpan.FromSeconds(_autoCloseSeconds));
            _autoCloseTimer.Completed += AutoCloseTimerCompleted;
            _autoCloseTimer.Start();
        }

        #endregion

        /// <summary>
        /// Does nothing here; it is called when the sixty-second timer completes, so derived tabs
        /// override it to do the actual close.
        /// </summary>
        public virtual void AutoClose()
        {

        }

        private void DisplayTextTimerCompleted(object sender, TimerCompletedEventArgs e)
        {
            _displayTextTimer = null;
            // The number inserted is the constant warning length, 10, and the property setter
            // raises the change notification so the view shows the notice.
            AutoCloseText = string.Format((StringTranslator.T("Due to inactivity this screen will close in {0} seconds", "Welcome Window")), _autoCloseWarningSeconds);
        }

        private void AutoCloseTimerCompleted(object sender, TimerCompletedEventArgs e)
        {
            _autoCloseTimer = null;
            AutoClose();
        }

        internal void StopTimers()
        {
            // Clearing the text first removes a warning already shown, even when both timers have
            // finished.
            AutoCloseText = string.Empty;
            _autoCloseTimer?.Stop();
            _displayTextTimer?.Stop();
        }

        #region Properties

        public override string Name => StringTranslator.T("Data Collection", "Welcome Window");

        public override bool IsOKEnabled => true;

        public string TelemetryText => StringTranslator.T("Grid collects anonymous data about how the software is used. This data helps Lorladex develop new features and resolve common issues. We do not track any personal data, for example, your messages or speech.", "Welcome Window");

        public string PrivacyPolicyText => StringTranslator.T("For more information, please read our Privacy Policy", "Welcome Window");

        public string AutoCloseText
        {
            get => _autoCloseText;
            set
            {
                _autoCloseText = value;
                NotifyOfPropertyChange(nameof(AutoCloseText));
            }
        }

        public string TelemetryHeader => StringTranslator.T("Telemetry", "Welcome Window");

        public string TelemetryFooterText => StringTranslator.T("You can toggle these features on and off in Settings", "Welcome Window");

        public string EnableTelemetryButtonText => StringTranslator.T("Okay", "Welcome Window");

        public string DisableTelemetryButtonText => StringTranslator.T("No thanks", "Welcome Window");

        #endregion
    }
}
