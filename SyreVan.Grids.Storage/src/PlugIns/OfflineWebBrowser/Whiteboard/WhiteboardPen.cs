/*
 * Lists the whiteboard pen colours and thicknesses. Each member has a Translate attribute that
 * supplies its display text in the "General" group.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard
{
    #region Enumerations

    public enum WhiteboardPenColour
    {
        [Translate(nameof(Black), "General")]
        Black,

        [Translate(nameof(Blue), "General")]
        Blue,

        /// <summary>
        /// The member is Gray but its display text is "Grey". Likewise, Grape below displays as
        /// "Purple".
        /// </summary>
        [Translate("Grey", "General")]
        Gray,

        [Translate(nameof(Green), "General")]
        Green,

        [Translate(nameof(Orange), "General")]
        Orange,

        [Translate(nameof(Pink), "General")]
        Pink,

        [Translate("Purple", "General")]
        Grape,

        [Translate(nameof(Red), "General")]
        Red,

        [Translate(nameof(Yellow), "General")]
        Yellow
    }

    public enum WhiteboardPenThickness
    {
        [Translate(nameof(Thin), "General")]
        Thin = 1,

        /// <summary>
        /// Display texts are shifted from the member names: Bold shows "Medium" and ExtraBold shows
        /// "Bold". The explicit underlying values are 1, 3 and 6.
        /// </summary>
        [Translate("Medium", "General")]
        Bold = 3,

        [Translate(nameof(Bold), "General")]
        ExtraBold = 6
    }

    #endregion Enumerations
}
