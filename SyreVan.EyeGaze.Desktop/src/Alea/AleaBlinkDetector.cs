/*
 * Forwards Alea SDK blink callbacks as blink events that carry the blink position, and drops
 * repeated callbacks with the same timestamp.
 */
using System;
using Alea.Api;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.Alea;

public class AleaBlinkDetector : EventDrivenBlinkDetector
{
    /// <summary>
    /// Holds -1 before any blink arrives, so the first callback is forwarded unless its timestamp
    /// is also -1. Only the immediately preceding timestamp is remembered.
    /// </summary>
    private int _blinkTimeStamp = -1;

    protected override bool EventHandlerAttached => AleaWrapper.BlinkEventAttached;

    protected override void AttachEvents()
    {
        AleaWrapper.BlinkReceived += HandleBlinkReceived;
    }

    protected override void DetachEvents()
    {
        AleaWrapper.BlinkReceived -= HandleBlinkReceived;
    }

    private void HandleBlinkReceived(ref Blink data, IntPtr userData)
    {
        // Ignore repeated events with same timestamp
        if (_blinkTimeStamp == data.timeStamp)
            return;

        _blinkTimeStamp = data.timeStamp;

        FireBlinkEvent(new ValueEventArgs<Point>(new Point(data.positionX, data.positionY)));
    }
}
