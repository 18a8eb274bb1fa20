/*
 * Abstract base for switch scanning strategies: derived classes react to switch presses, other
 * actions and target activation, and call StopScan to end a scan. The base StopScan raises
 * Cancelled unless told the stop is not a cancellation.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Storage.Grid3.UserSettings;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.Connectors.SelectionStrategies
{
  public abstract class SwitchSelectionStrategy : DisposableBase
  {
    public event EventHandler Cancelled;

    public abstract void OnDown();

    public abstract void OnUp();

    public abstract void OnBeforeOtherAction(SwitchAction action);

    public abstract void OnAfterOtherAction(SwitchAction action);

    public abstract void OnTargetActivated(bool hasChildren, bool isScanning);

    protected virtual void StopScan(bool cancelled = true)
    {
      if (cancelled)
      {
        var handler = Cancelled;
        if (handler != null) handler(this, EventArgs.Empty);
      }
    }
  }
}
