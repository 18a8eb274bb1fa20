/*
 * Stand-in for the telemetry service's client: the service can't be had, so nothing is sent
 * anywhere. Each event that would be sent is written to the program's log, with its name and the
 * names of its properties only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Services
{
    public sealed class TelemetryClient : ITelemetryClient
    {
        public string ApplicationSessionId { get; } = Guid.NewGuid().ToString();

        public string UserId { get; set; }

        public void TrackEvent(string eventName, IDictionary<string, string> properties)
        {
            Logger.Instance.Info($"Telemetry event '{eventName}' ({string.Join(", ", properties.Keys.OrderBy(k => k))}) not sent: no telemetry service here.");
        }
    }
}
