namespace SyreVan.CrashReporting.Contracts.Jira
{
    /// <summary>The crash-report server's answer to a report; telemetry records the crash with it.</summary>
    public class CrashReporterResponseDto
    {
    }
}
