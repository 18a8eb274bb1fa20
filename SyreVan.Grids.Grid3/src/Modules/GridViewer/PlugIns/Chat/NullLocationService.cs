/*
 * Location service that does nothing. It always reports Denied, returns a default SpaceTimeMarker,
 * has empty start and stop methods, and never raises its status-change event.
 */
using System;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.Phrases;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class NullLocationService : IGeoLocationService
    {
        public LocationStatus LocationServiceIsAllowed => LocationStatus.Denied;
        public event EventHandler LocationServiceStatusChange;

        public SpaceTimeMarker GetCurrentLocation()
        {
            return new SpaceTimeMarker();
        }

        public void StartService()
        {
        }

        public void StopService()
        {
        }
    }
}
