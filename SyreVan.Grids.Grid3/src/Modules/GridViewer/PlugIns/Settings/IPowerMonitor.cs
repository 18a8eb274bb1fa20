/*
 * PowerStatusChanged carries no data, so listeners call GetPowerStatus to get a fresh PowerStatus
 * snapshot.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  public interface IPowerMonitor
  {
    event EventHandler PowerStatusChanged;

    bool SetPowerOption(PowerOption option);
    PowerStatus GetPowerStatus();
    void TurnScreenOff();
  }
}
