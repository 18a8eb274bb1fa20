/*
 * Event data for one button change: the report ID, the button number and whether the button is
 * pressed.
 */
using System;

namespace SyreVan.EriskayLib.Buttons;

public class HidButtonEvent : EventArgs
{
    public byte ReportId { get; }
    /// <summary>
    /// Stored as given; EriskayButtons passes numbers that start at 1.
    /// </summary>
    public int ButtonIndex { get; }
    public bool IsPressed { get; }

    public HidButtonEvent(byte id, int buttonIndex, bool isPressed)
    {
        ReportId = id;
        ButtonIndex = buttonIndex;
        IsPressed = isPressed;
    }

    public override string ToString()
    {
        return $"HidButtonEvent ReportId={ReportId} ButtonIndex={ButtonIndex} IsPressed={IsPressed}";
    }
}
