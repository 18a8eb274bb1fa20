/*
 * Two rotation directions with translated labels; AntiClockwise is an alias equal to
 * CounterClockwise.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Common
{
    public enum RotationalDirection
    {
        [Translate("Clockwise", "General")]
        Clockwise,
        [Translate("Counter-Clockwise", "General")]
        CounterClockwise,
        AntiClockwise = CounterClockwise
    }
}
