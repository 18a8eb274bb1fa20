/*
 * Routes the strike and new-game commands to the plug-in, and runs each one on the calling thread.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

public class BattleShipsCommandHandler : PlugInCommandHandlerBase<BattleShipsPlugInDefinition, BattleShipsPlugIn>
{
  public BattleShipsCommandHandler(BattleShipsPlugInDefinition definition) : base(definition)
  {
    AddCommandImplementation(StrikeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) =>
    {
      // The target space arrives as the X and Y command parameters, which the strike definition's
      // typed getters read back.
      int x = StrikeCommandDefinition.GetX(parameters);
      int y = StrikeCommandDefinition.GetY(parameters);

      plugIn.Strike(x, y);
    });

    AddCommandImplementation(NewGameCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, _, _) => plugIn.NewGame());
  }
}
