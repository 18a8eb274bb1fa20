/*
 * Elimination access patterns: two ways splitting top/bottom or left/right first, or four ways;
 * VH, HV and Directed alias these.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum EliminationMethod
{
    [Translate("Two way (top/bottom first)", "Elimination Method")]
    TwoWayHorizontal,
    [Translate("Two way (left/right first)", "Elimination Method")]
    TwoWayVertical,
    [Translate("Four way", "Elimination Method")]
    FourWay,
    // Names the input code uses.
    VH = TwoWayHorizontal,
    HV = TwoWayVertical,
    Directed = FourWay
}
