using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    /// <summary>
    /// Identifies the various ways buildup commands can display their select cell labels
    /// in content cells.
    /// </summary>
    public enum ShowInCellLabel
    {
        /// <summary>
        /// The undefined.
        /// </summary>
        Undefined,

        /// <summary>
        /// Do not display in content cell label.
        /// </summary>
        [Translate( "No", "Workspace" )]
        No,

        /// <summary>
        /// Display in content cell label.
        /// </summary>
        [Translate( "Yes", "Workspace" )]
        Yes,
        Once, Always = Yes, Never = No,
        Automatic = Undefined, SameAsCellLabel = Yes, DifferentToCellLabel = No
    }
}
