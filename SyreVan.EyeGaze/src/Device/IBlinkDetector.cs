/*
 * Raises BlinkDetected with a Point value when a blink is detected.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Device;

public interface IBlinkDetector
{
    event EventHandler<ValueEventArgs<Point>> BlinkDetected;
}
