using System.Collections.Generic;

namespace SyreVan.Services
{
    /// <summary>Sends telemetry events on behalf of the application session and its user.</summary>
    public interface ITelemetryClient
    {
        string ApplicationSessionId { get; }

        /// <summary>The user the events are sent for; empty sends them anonymously.</summary>
        string UserId { get; set; }

        void TrackEvent(string eventName, IDictionary<string, string> properties);
    }
}
