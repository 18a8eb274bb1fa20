/*
 * Reasons an input can be cancelled; Unknown is first, so it is the default value.
 */
namespace SyreVan.Grids.Input.Hardware;

public enum InputCancelReason
{
    Unknown,
    SwitchPressTooShort,
    SwitchRepeatedTooSoon,
    Disabled,
    Redirected,
    Split
}
