/*
 * There are only six distinct indicator states: Off, Temporary, Locked, Transmitting, TargetAdd
 * and TargetRemove. Every other name is an alias that shares one of those values.
 */
namespace SyreVan.Grids.Input.Indicators;

public enum IndicatorStatus { Off, Temporary, Locked, Transmitting, TargetAdd, TargetRemove, Selectable = Temporary, CurrentSelection = Transmitting,
    /// <summary>
    /// Aliases compare equal to their base value, so Red == Locked and Green == Off. A switch
    /// statement therefore cannot list an alias and its base as separate cases.
    /// </summary>
    None = Off, Green = Off, Inactive = Off, Normal = Off, Released = Off, False = Off, Unshifted = Off,
    Momentary = Temporary, ActiveEnabled = Temporary, Shifted = Temporary, Capital = Temporary, Partial = Temporary,
    /// <summary>
    /// Many names share the Locked value, and Enum.ToString on a shared value may return any one of
    /// those names.
    /// </summary>
    On = Locked, ActiveDisabled = Locked, Active = Locked, Enabled = Locked, Latched = Locked, CapsLock = Locked, Toggled = Locked, True = Locked, Selected = Locked, Available = Locked, Red = Locked, Flashing = Locked, BlinkGreenRed = Locked,
    Busy = Transmitting, Insert = TargetAdd, Delete = TargetRemove,
    ActiveSecondary = Temporary, Pressed = Temporary, Disabled = Off, OffCommandSuccess = Off, Fixed = Locked, OnCommandSuccess = Locked, Executing = Transmitting }
