/*
 * Displays dwell progress at a point. Start runs it for a duration with a completion callback,
 * Move follows the pointer, and Cancel stops it.
 */
using SyreVan.Common;

namespace SyreVan.Grids.Input.Targets;

public interface IDesktopDwellDisplayer : IProgressProperties
{
    void Start(Point point, TimeSpan duration, Action<Point> onCompleted);
    void Move(Point point);
    bool IsDwelling { get; }
    void Cancel();
}
