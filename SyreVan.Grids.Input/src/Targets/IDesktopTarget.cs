/*
 * Disposable desktop target used for zoom-to-click. It has a zoom radius and zoom bounds and knows
 * the processor that owns it. It handles input from a processor and can be cancelled, optionally
 * for one processor. It moves the mouse for a device type and exposes the last point it moved to.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Input.Processors.Pointer;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Targets;

public interface IDesktopTarget : ITarget, IScreenBounds, IDisposable
{
    double ZoomRadius { get; }
    Int32Rect ZoomBounds { get; }
    ZoomToClickDesktopProcessor ZoomOwner { get; }
    void HandleInput(Point point, ZoomToClickDesktopProcessor processor);
    void Cancel(ZoomToClickDesktopProcessor? processor = null);
    void MoveMouse(Point point, AccessDeviceType deviceType);
    Int32Point LastMouseMovePoint { get; }
}
