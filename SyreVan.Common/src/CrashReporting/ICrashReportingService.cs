using System;
using System.Threading.Tasks;

namespace SyreVan.CrashReporting
{
    /// <summary>Sends a crash report (the application that crashed and its exception) to the crash-report server.</summary>
    public interface ICrashReportingService
    {
        Task ReportCrashAsync(string reportingApplication, Exception exception);
    }
}
