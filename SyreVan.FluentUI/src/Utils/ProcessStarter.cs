/*
 * Starts an external program through Process.Start and logs the attempt. It can block until the
 * program exits. Any exception thrown while starting or waiting is logged as an error and returns
 * null, so callers must handle a null result.
 */
using System;
using System.Diagnostics;

namespace SyreVan.FluentUI.Utils
{
    /// <summary>Starts a process and logs the start, or the failure to start.</summary>
    public static class ProcessStarter
    {
        public static Process StartWithLogging(string fileName, string arguments, bool useShellExecute, bool waitForExit)
        {
            try
            {
                Logger.Instance.Info($"Starting process '{fileName}' {arguments}");
                // A null argument string becomes empty. Process.Start itself can return null,
                // which is why the wait below is null-conditional.
                var process = Process.Start(new ProcessStartInfo(fileName, arguments ?? string.Empty) { UseShellExecute = useShellExecute });
                if (waitForExit)
                {
                    process?.WaitForExit();
                }
                return process;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error($"Failed to start process '{fileName}' - {ex}");
                return null;
            }
        }
    }
}
