/*
 * Picks the accept strategy for a screen selection method: mouse-button forwarding, switch
 * filtering, or a plain strategy that raises nothing. None yields null, which callers must handle,
 * and any unlisted value throws.
 */
using System;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Storage.Grid3.UserSettings;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.PointerAcceptStrategies
{
  public static class ScreenAcceptStrategyFactory
  {
    public static ScreenAcceptStrategy GetScreenAcceptStrategy(ISwitches mouseButtons, ScreenSelectionMethod selectionMethod, ISwitches switches, SwitchActionDictionary switchActions)
    {
      switch (selectionMethod)
      {
        case ScreenSelectionMethod.TouchPadTap:
        case ScreenSelectionMethod.TouchPadHold:
        case ScreenSelectionMethod.TouchScreenTap:
        case ScreenSelectionMethod.RawMouseButtons:
          return new MouseButtonAcceptStrategy(mouseButtons);

        case ScreenSelectionMethod.RawSwitch:
          // Falls back to mouse buttons when no switch device is given, so RawSwitch still yields
          // a strategy that raises events.
          return switches != null ? (ScreenAcceptStrategy)new SwitchAcceptStrategy(switches, switchActions) : new MouseButtonAcceptStrategy(mouseButtons);

        case ScreenSelectionMethod.TouchScreenHold:
        case ScreenSelectionMethod.GazeTracker:
          return new ScreenAcceptStrategy();

        case ScreenSelectionMethod.None:
          return null;
      }

      throw new ArgumentOutOfRangeException("selectionMethod");
    }
  }
}
