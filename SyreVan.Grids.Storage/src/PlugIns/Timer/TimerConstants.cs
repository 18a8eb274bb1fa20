namespace SyreVan.Grids.Storage.PlugIns.Timer
{
    /// <summary>
    /// Constants associated with the timer plugin.
    /// </summary>
    public abstract class TimerConstants
    {
        #region PlugIn
        /// <summary>
        /// The timer plugin name.
        /// </summary>
        public const string TimerPlugIn = "Timer";
        #endregion

        #region Live cells
        /// <summary>
        /// The ID of the Digital Timer live cell.
        /// </summary>
        public const string DigitalTimerLiveCellID = "Timer.Digital";

        /// <summary>
        /// The ID of the Analogue Timer live cell.
        /// </summary>
        public const string AnalogueTimerLiveCellID = "Timer.Analogue";

        /// <summary>
        /// The ID of the play/pause indicator live cell.
        /// </summary>
        public const string PlayPauseLiveCellID = "Timer.PlayPause";
        #endregion

        #region Command definitions

        /// <summary>
        /// ID of the start command.
        /// </summary>
        internal const string StartCommandId = "Timer.Start";

        /// <summary>
        /// ID of the set command.
        /// </summary>
        internal const string SetCommandId = "Timer.Set";

        /// <summary>
        /// ID of the reset command.
        /// </summary>
        internal const string ResetCommandId = "Timer.Reset";

        /// <summary>
        /// ID of the increase command.
        /// </summary>
        internal const string IncreaseCommandId = "Timer.Increase";

        /// <summary>
        /// ID of the decrease command.
        /// </summary>
        internal const string DecreaseCommandId = "Timer.Decrease";

        #endregion
    }
}
