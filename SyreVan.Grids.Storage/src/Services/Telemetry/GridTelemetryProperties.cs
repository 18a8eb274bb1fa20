/*
 * Carries the grid session properties, user ids, email and current grid set that
 * TrackTelemetryEnabledState uses to open the grid, user and grid set sessions.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class GridTelemetryProperties
    {
        public Dictionary<string, string> SessionProperties;
        public string TelemetryUserId { get; set; }
        public string OriginalTelemetryUserId { get; set; }
        public string UserEmailAddress { get; set; }
        public GridSet GridSet { get; set; }
    }
}
