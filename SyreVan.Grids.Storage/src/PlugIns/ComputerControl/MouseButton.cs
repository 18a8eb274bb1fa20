using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    /// <summary>
    /// Identifies the various mouse button functions available on the mouse click command.
    /// </summary>
    public enum MouseButton
    {
        /// <summary>
        /// No mouse button
        /// </summary>
        [Translate( "None", "Computer Control Short Descriptions" )]
        None,

        /// <summary>
        /// The left mouse button
        /// </summary>
        [Translate( "Left", "Computer Control Short Descriptions" )]
        Left,

        /// <summary>
        /// The middle mouse button
        /// </summary>
        [Translate( "Middle", "Computer Control Short Descriptions" )]
        Middle,

        /// <summary>
        /// The right mouse button
        /// </summary>
        [Translate( "Right", "Computer Control Short Descriptions" )]
        Right,
    }
}
