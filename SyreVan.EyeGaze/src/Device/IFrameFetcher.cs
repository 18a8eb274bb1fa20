/*
 * Exposes a FrameReceived event that carries FrameEventArgs to its subscribers.
 */
using System;

namespace SyreVan.EyeGaze.Device;

public interface IFrameFetcher
{
    event EventHandler<FrameEventArgs> FrameReceived;
}
