/*
 * Location service that supplies the current position as a SpaceTimeMarker, can be started and
 * stopped, reports whether it is allowed, and raises an event when its status changes.
 */
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.Phrases;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat;

public interface IGeoLocationService
{
    SpaceTimeMarker GetCurrentLocation();
    event EventHandler LocationServiceStatusChange;

    LocationStatus LocationServiceIsAllowed { get;}

    void StartService();
    void StopService();
}

public enum LocationStatus
{
    NotDetermined, Authorised, Denied
}
