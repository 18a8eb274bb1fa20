/*
 * Accept strategy that forwards every Down and Up of the given mouse-button switches unchanged to
 * its own events. It subscribes in the constructor, so Dispose must run to detach it from the
 * switches.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.PointerAcceptStrategies
{
  public class MouseButtonAcceptStrategy : ScreenAcceptStrategy
  {
    private readonly ISwitches _mouseButtons;

    public MouseButtonAcceptStrategy(ISwitches mouseButtons)
    {
      _mouseButtons = mouseButtons;
      _mouseButtons.Down += OnMouseDown;
      _mouseButtons.Up += OnMouseUp;
    }

    private void OnMouseDown(object sender, InputDeviceButtonEventArgs args)
    {
      OnDown(args);
    }

    private void OnMouseUp(object sender, InputDeviceButtonEventArgs args)
    {
      OnUp(args);
    }

    public override void Dispose()
    {
      _mouseButtons.Down -= OnMouseDown;
      _mouseButtons.Up -= OnMouseUp;
      base.Dispose();
    }
  }
}
