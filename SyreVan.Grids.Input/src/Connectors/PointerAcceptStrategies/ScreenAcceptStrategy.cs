/*
 * Base accept strategy with Down and Up events that only derived classes can raise. A plain
 * instance never raises them, and its Dispose does nothing.
 */
using System;
using SyreVan.Grids.Input.Hardware;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.PointerAcceptStrategies
{
  public class ScreenAcceptStrategy : IDisposable
  {
    protected void OnDown(InputDeviceButtonEventArgs args)
    {
      var handler = Down;
      if (handler != null) handler(this, args);
    }

    protected void OnUp(InputDeviceButtonEventArgs args)
    {
      var handler = Up;
      if (handler != null) handler(this, args);
    }

    public event EventHandler<InputDeviceButtonEventArgs> Down;
    public event EventHandler<InputDeviceButtonEventArgs> Up;

    public virtual void Dispose() { }
  }
}
