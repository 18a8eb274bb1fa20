using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    /// <summary>
    /// Indicates how RF and Z-Wave commands can be performed.
    /// </summary>
    public enum TransmitterCommandType
    {
        /// <summary>
        /// Simple single press command.
        /// </summary>
        [Translate( "Single press", "Environment Control" )]
        SinglePress,

        /// <summary>
        /// Repeat the specified message at a fixed rate
        /// for as long as the cell is held down. Repeat
        /// interval can be changed from its default.
        /// </summary>
        [Translate( "Repeat presses", "Environment Control" )]
        RepeatedPress,

        /// <summary>
        /// Repeat the command at a maximum rate for as long
        /// as the cell is held down. No repeat time interval
        /// needed.
        /// </summary>
        [Translate( "Hold down", "Environment Control" )]
        HoldDown,

        /// <summary>
        /// Add the commands to the Environment Control RF action queue,
        /// allowing them to be mixed in with Contacts which have also been
        /// added to the queue.
        /// </summary>
        [Translate( "Add to queue", "Environment Control" )]
        AddToQueue,
        Once = SinglePress, IgnoreDuplicate = AddToQueue, Repeat = RepeatedPress, Hold = HoldDown, Transmit = SinglePress
    }
}
