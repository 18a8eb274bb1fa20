/*
 * Pointer processor that takes timestamped moves, downs and ups and exposes the highlighted
 * target, which may be null. Move can be told not to activate.
 */
using SyreVan.Common;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors.Pointer;

public interface IScreenProcessor : IInputProcessor
{
    ITarget? HighlightedTarget { get; }
    void Move(Point point, DateTime timestamp, bool allowActivation = true);
    void Down(DateTime timestamp);
    void Up(DateTime timestamp);
}
