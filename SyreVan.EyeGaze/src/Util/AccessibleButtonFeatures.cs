/*
 * Bit flags that combine with OR; for example, Activation | Rest is 17. ButtonPresses,
 * ButtonHasLEDs and Customisation reuse existing bits.
 */
using System;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>What an accessible hardware button can do.</summary>
    [Flags]
    public enum AccessibleButtonFeatures
    {
        None = 0,
        Activation = 1,
        Backlight = 2,
        UserInteraction = 4,
        ActionHandling = 8,
        Rest = 16,
        Hold = 32,
        ButtonPresses = Activation,
        ButtonHasLEDs = Backlight,
        Customisation = UserInteraction,
    }
}
