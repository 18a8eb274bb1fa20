/*
 * Exposes how many buttons there are and an event raised for each button change.
 */
using SyreVan.EriskayLib.Buttons;
using System;

namespace SyreVan.EriskayLib.Abstraction;

public interface IEriskayButtons : IEriskayDeviceFeature
{
    int ButtonCount { get; }
    event EventHandler<HidButtonEvent> ButtonEvent;
}
