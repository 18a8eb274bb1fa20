using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    /// <summary>
    /// Indicates how mouse wheel commands are repeated
    /// </summary>
    public enum MouseWheelCommandType
    {
        /// <summary>
        /// The command will issue one click when activated,
        /// but provide no other repeats.
        /// </summary>
        [Translate( "Single wheel click", "Computer Control" )]
        SingleClick,

        /// <summary>
        /// The command will keep repeating wheel clicks
        /// while at the specified rate, if the cell is
        /// continuously activated, using its repeat timer.
        /// </summary>
        [Translate( "Repeat wheel clicks", "Computer Control" )]
        RepeatedClicks,

        /// <summary>
        /// The command will start issuing wheel messages
        /// and will provide continuous wheel motion until
        /// the cell is activated a 2nd time.
        /// </summary>
        [Translate( "Continuous", "Computer Control" )]
        Continuous,

        SingleUse = SingleClick,
        FiniteRepeat = RepeatedClicks,
        ContinuousRepeat = Continuous,
        HoldStart = 3, HoldEnd = 4
    }
}
