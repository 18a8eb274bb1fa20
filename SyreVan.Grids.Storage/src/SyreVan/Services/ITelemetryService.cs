using System.Collections.Generic;

namespace SyreVan.Services
{
    public interface ITelemetryService<TSessionType>
    {
        /// <summary>The user's opt-in: while false, only critical events are sent.</summary>
        bool TelemetryEnabled { get; set; }

        void CloseSession(TSessionType sessionType);

        void IncrementSessionCounter(string counterName);

        void TrackEvent(string eventName, Dictionary<string, string> properties = null);
    }
}
