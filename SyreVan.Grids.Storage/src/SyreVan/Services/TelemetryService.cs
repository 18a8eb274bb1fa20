using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Services
{
    /// <summary>
    /// Telemetry through a client, behind the user's opt-in: while telemetry is disabled no session
    /// opens and no event is sent, except the critical ones (such as the opt-out itself). Open
    /// sessions name themselves in the session events, and their counters are sent when they close.
    /// </summary>
    public abstract class TelemetryService<TSessionType> : ITelemetryService<TSessionType>
    {
        protected readonly ITelemetryClient _telemetryClient;
        private readonly object _lock = new object();
        private readonly Dictionary<TSessionType, Session> _sessions = new Dictionary<TSessionType, Session>();
        private bool _telemetryEnabled;

        protected TelemetryService(ITelemetryClient telemetryClient, bool telemetryEnabled)
        {
            _telemetryClient = telemetryClient;
            _telemetryEnabled = telemetryEnabled;
        }

        public bool TelemetryEnabled
        {
            get => _telemetryEnabled;
            set
            {
                if (_telemetryEnabled != value)
                {
                    _telemetryEnabled = value;
                    if (!value)
                    {
                        lock (_lock)
                        {
                            _sessions.Clear();
                        }
                    }
                    TelemetryEnabledChanged(value);
                }
            }
        }

        public virtual void TelemetryEnabledChanged(bool telemetryEnabled)
        {
        }

        protected virtual Guid OpenSession(TSessionType sessionType, Dictionary<string, string> openSessionProperties = null)
        {
            if (!TelemetryEnabled)
            {
                return Guid.Empty;
            }

            var session = new Session(Guid.NewGuid(), DateTime.UtcNow);
            lock (_lock)
            {
                _sessions[sessionType] = session;
            }
            var properties = new Dictionary<string, string>(openSessionProperties ?? new Dictionary<string, string>()) { ["SessionId"] = session.Id.ToString() };
            Send($"{sessionType}.Start", properties);
            return session.Id;
        }

        public void CloseSession(TSessionType sessionType)
        {
            Session session;
            lock (_lock)
            {
                if (!_sessions.Remove(sessionType, out session))
                {
                    return;
                }
            }

            var properties = session.Counters.ToDictionary(c => c.Key, c => c.Value.ToString());
            properties["SessionId"] = session.Id.ToString();
            properties["Duration"] = (DateTime.UtcNow - session.Started).ToString();
            TrackEvent($"{sessionType}.End", properties);
        }

        public void CloseAllSessions()
        {
            List<TSessionType> open;
            lock (_lock)
            {
                open = _sessions.Keys.ToList();
            }
            foreach (var sessionType in open)
            {
                CloseSession(sessionType);
            }
        }

        public void IncrementSessionCounter(string counterName)
        {
            lock (_lock)
            {
                foreach (var session in _sessions.Values)
                {
                    session.Counters[counterName] = session.Counters.TryGetValue(counterName, out var count) ? count + 1 : 1;
                }
            }
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties = null)
        {
            if (TelemetryEnabled)
            {
                Send(eventName, properties);
            }
        }

        /// <summary>An event of the open sessions: it carries their ids.</summary>
        protected void TrackSessionEvent(string eventName, Dictionary<string, string> properties = null)
        {
            var sessionProperties = new Dictionary<string, string>(properties ?? new Dictionary<string, string>());
            lock (_lock)
            {
                foreach (var session in _sessions)
                {
                    sessionProperties[$"{session.Key}Id"] = session.Value.Id.ToString();
                }
            }
            TrackEvent(eventName, sessionProperties);
        }

        /// <summary>An event sent whatever the opt-in, e.g. the choice to opt out.</summary>
        protected void TrackCriticalEvent(string eventName, Dictionary<string, string> properties = null)
        {
            Send(eventName, properties);
        }

        private void Send(string eventName, Dictionary<string, string> properties)
        {
            try
            {
                _telemetryClient?.TrackEvent(eventName, properties ?? new Dictionary<string, string>());
            }
            catch (Exception ex)
            {
                Logger.Instance.Warn($"Telemetry event '{eventName}' was not sent: {ex.Message}");
            }
        }

        private sealed class Session
        {
            public Session(Guid id, DateTime started)
            {
                Id = id;
                Started = started;
            }

            public Guid Id { get; }

            public DateTime Started { get; }

            public Dictionary<string, int> Counters { get; } = new Dictionary<string, int>();
        }
    }
}
