/*
 * The computer session commands. Leaving the program asks the open windows first and then shuts the program
 * down through its platform. The operating system's session control (shut down, restart, log off, stand by) is
 * stood in for: there is no session to end here, so each request is recorded and logged, and the program is
 * left as the request would leave it: closed, except after stand-by.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;

public class ComputerSessionManager : IComputerSessionManager
{
    /// <summary>What the operating system was asked to do with the session, in order.</summary>
    public List<string> SessionRequests { get; } = new List<string>();

    public void Exit(GridSetViewModel gridSetViewModel)
    {
        if (GridApp.RequestExit())
        {
            GridApp.IsExiting = true;
            ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().Shutdown();
        }
    }

    public void LogOff(GridSetViewModel gridSetViewModel) => EndSession(nameof(LogOff), gridSetViewModel);

    public void StandBy(GridSetViewModel gridSetViewModel) => Request(nameof(StandBy));

    public void Restart(GridSetViewModel gridSetViewModel) => EndSession(nameof(Restart), gridSetViewModel);

    public void ShutDown(GridSetViewModel gridSetViewModel) => EndSession(nameof(ShutDown), gridSetViewModel);

    private void EndSession(string request, GridSetViewModel gridSetViewModel)
    {
        Request(request);
        Exit(gridSetViewModel);
    }

    private void Request(string request)
    {
        lock (SessionRequests)
        {
            SessionRequests.Add(request);
        }
        Logger.Instance.Info($"The computer was asked to {request}.");
    }
}
