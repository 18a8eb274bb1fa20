/*
 * An indicator with a settable colour, content that signals when its executable commands change,
 * and a method that returns its state key.
 */
using SyreVan.Common;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
namespace SyreVan.Grids.Input.Indicators;

public interface IIndicatorTarget : IIndicator
{
    Color IndicatorTargetColor { get; set; }
    IIndicatorTargetContent IndicatorTargetContent { get; }
    IIndicatorStateKey GetIndicatorStateKey();
}

public interface IIndicatorTargetContent
{
    event EventHandler CommandsForExecuteChanged;
}
