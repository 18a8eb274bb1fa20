using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public interface IHasAudioDescription
    {
        string AudioDescription { get; set; }
    }

    /// <summary>
    /// Translators: Cell Visibility
    /// </summary>
    public enum CellVisibility
    {
        /// <summary>
        /// Normal, visible
        /// </summary>
        [Translate("Fully accessible", "Cell Visibility")]
        Visible,
        /// <summary>
        /// Only activatable by pointing device or touch
        /// </summary>
        [Translate("Pointer and touch only", "Cell Visibility")]
        PointerAndTouchOnly,
        /// <summary>
        /// Not activatable by any input device, but visible
        /// </summary>
        [Translate("Not accessible", "Cell Visibility")]
        Disabled,
        /// <summary>
        /// Not visible and not activatable by any input
        /// </summary>
        [Translate("Hidden", "Cell Visibility")]
        Hidden,
        Deactivated,
        DeactivatedDimmed,
        Empty,
        Obsolete,
        Shown = Visible
    }

    public enum AccessMode
    {
        ReadOnly,
        ReadWrite
    }

    public enum GridPredictionSource
    {

        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Dictionary", "Prediction Sources")]
        Predictor,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Word list", "Prediction Sources")]
        WordList,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Word list, then dictionary", "Prediction Sources")]
        WordListAndPredictor,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Last suggested, then word list", "Prediction Sources")]
        LastSuggestedAndWordList,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Do not predict", "Prediction Sources")]
        None,
    }

    public enum ColumnRowSize
    {
        [Translate("Extra small", "Column Row Sizes")]
        ExtraSmall,
        [Translate("Small", "Column Row Sizes")]
        Small,
        [Translate("Medium", "Column Row Sizes")]
        Medium,
        [Translate("Large", "Column Row Sizes")]
        Large,
        [Translate("Extra large", "Column Row Sizes")]
        ExtraLarge,
    }

    public enum CellType
    {
        Workspace = -1,
        Normal = 0,
        AutoContent = 1,
        LiveCell = 2,
    }
}
