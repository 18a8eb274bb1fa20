/*
 * Accept strategy that passes on a switch's Down or Up only when the action configured for that
 * button index and hold state is CalibratedActivate. Every other switch press is ignored here.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings.Behaviour;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.PointerAcceptStrategies
{
  public class SwitchAcceptStrategy : ScreenAcceptStrategy
  {
    private readonly ISwitches _switches;
    private readonly SwitchActionDictionary _switchActions;

    public SwitchAcceptStrategy(ISwitches switches, SwitchActionDictionary switchActions)
    {
      _switches = switches;
      _switchActions = switchActions;
      _switches.Down += OnSwitchDown;
      _switches.Up += OnSwitchUp;
    }

    private void OnSwitchDown(object sender, InputDeviceButtonEventArgs args)
    {
      // The same lookup runs separately for Down and Up, so if it gives different answers for the
      // two halves of one press, only one of them is forwarded.
      if (_switchActions.GetSwitchAction(args.ButtonIndex, args.IsLongHold) == SwitchAction.CalibratedActivate)
        OnDown(args);
    }

    private void OnSwitchUp(object sender, InputDeviceButtonEventArgs args)
    {
      if (_switchActions.GetSwitchAction(args.ButtonIndex, args.IsLongHold) == SwitchAction.CalibratedActivate)
        OnUp(args);
    }

    public override void Dispose()
    {
      _switches.Down -= OnSwitchDown;
      _switches.Up -= OnSwitchUp;
      base.Dispose();
    }
  }
}
