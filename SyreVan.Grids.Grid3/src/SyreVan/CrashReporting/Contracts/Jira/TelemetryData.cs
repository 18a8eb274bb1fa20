namespace SyreVan.CrashReporting.Contracts.Jira
{
    /// <summary>The telemetry identities a crash report carries, so that the crash can be matched to its session.</summary>
    public class TelemetryData
    {
        public string TelemetryInstallationId { get; set; }

        public string TelemetrySessionId { get; set; }
    }
}
