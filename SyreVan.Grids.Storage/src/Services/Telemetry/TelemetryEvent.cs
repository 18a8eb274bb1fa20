/*
 * Name and string properties of one event, passed from aggregators to their TrackEventHandler.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public class TelemetryEvent
    {
        public string EventName { get; set; }

        public Dictionary<string, string> EventProperties { get; set; }
    }
}
