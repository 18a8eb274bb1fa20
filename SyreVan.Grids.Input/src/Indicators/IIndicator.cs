/*
 * A highlightable indicator that yields its commands for an access method and picks its colour
 * from its locked and rest states.
 */
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Indicators;

public interface IIndicator : IHighlightable
{
    IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod);
    Color GetIndicatorColour(bool isLocked, bool isRestIndicator);
}
