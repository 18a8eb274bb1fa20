/*
 * Sets one LED or several LEDs, chosen by index, to a color, optionally over a time span.
 */
using SyreVan.EriskayLib.LEDs;
using System;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Abstraction;

public interface IEriskayLeds : IEriskayDeviceFeature
{
    int LedCount { get; }
    Task SetLed(int index, LedColor color, TimeSpan? time = null);
    Task SetLeds(int[] indexes, LedColor color, TimeSpan? time = null);
}
