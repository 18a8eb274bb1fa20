/*
 * Stand-in for the crash-report server's client: the server can't be had, so nothing is sent.
 * Each report is written as a text file (application, time, exception) into a folder on this machine.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace SyreVan.CrashReporting
{
    public sealed class CrashReportingService : ICrashReportingService
    {
        public CrashReportingService(string reportFolder)
        {
            ReportFolder = reportFolder;
        }

        public string ReportFolder { get; }

        public async Task ReportCrashAsync(string reportingApplication, Exception exception)
        {
            Directory.CreateDirectory(ReportFolder);
            var time = DateTime.UtcNow;
            var path = Path.Combine(ReportFolder, $"crash-{time:yyyyMMdd-HHmmss-fff}-{Guid.NewGuid():N}.txt");
            await File.WriteAllTextAsync(path, $"Application: {reportingApplication}{Environment.NewLine}Time: {time:O}{Environment.NewLine}{exception}{Environment.NewLine}");
            Logger.Instance.Info($"Crash report written to '{path}' (no crash-report server here).");
        }
    }
}
