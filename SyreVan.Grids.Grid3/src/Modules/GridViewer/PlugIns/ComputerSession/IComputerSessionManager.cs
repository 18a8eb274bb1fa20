/*
 * Ends or suspends the computer session in several ways, each taking the grid set view model the
 * request comes from.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;

public interface IComputerSessionManager
{
    void Exit(GridSetViewModel gridSetViewModel);
    void LogOff(GridSetViewModel gridSetViewModel);
    void StandBy(GridSetViewModel gridSetViewModel);
    void Restart(GridSetViewModel gridSetViewModel);
    void ShutDown(GridSetViewModel gridSetViewModel);
}
