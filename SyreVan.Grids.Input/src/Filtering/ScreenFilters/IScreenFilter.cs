using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.ScreenFilters;

/// <summary>
/// A screen that passes on (some of) the moves of another screen.
/// </summary>
public interface IScreenFilter : IScreen, IDisposable
{
}
