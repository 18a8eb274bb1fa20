/*
 * Updates an EyeTech camera's firmware by running the vendor's command-line updaters from one
 * folder, one after another. Run rejects a second update while one is in progress and checks that
 * the folder and all six files exist. It then stops the device if it was running, sets
 * RunningFirmwareUpdate, disables EyeTechWrapper, runs four update steps and a reset, re-enables
 * the wrapper, waits for a device to reappear, and restarts the device if Run stopped it.
 * RunProcess starts each tool hidden, logs its output, and turns a timeout or an unaccepted exit
 * code into an exception.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Desktop.EyeTech;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    internal static class EyeTechFirmwareUpdate
    {
        private const string UpdaterExeName = "EyeTech_IFU.exe";
        private const string FeatureUpdaterExeName = "AEyeFeature.exe";

        /// <summary>
        /// Set from just before the wrapper is disabled until after the wait for the device to come
        /// back; Run throws while it is set.
        /// </summary>
        internal static bool RunningFirmwareUpdate { get; private set; } = false;

        internal static void Run(string firmwarePath, EyeTechDevice device)
        {
            var start = DateTime.Now;

            if (RunningFirmwareUpdate)
                throw new InvalidOperationException("A firmware update is already running.");

            if (string.IsNullOrEmpty(firmwarePath) || !Directory.Exists(firmwarePath))
                throw new DirectoryNotFoundException();

            var updater = Path.Combine(firmwarePath, UpdaterExeName);
            var updaterFeature = Path.Combine(firmwarePath, FeatureUpdaterExeName);
            var ifu = Path.Combine(firmwarePath, "QuickLink2_ifu.bin");
            var fsbl = Path.Combine(firmwarePath, "QuickLink2_fsbl.bin");
            var ref_bin = Path.Combine(firmwarePath, "QuickLink2.bin");
            var strobeDefaults = Path.Combine(firmwarePath, "StrobingDefaults.bin");

            // Every file is checked before the device is touched, so a missing one throws
            // FileNotFoundException while the camera is still running.
            foreach (var file in new[] { updater, updaterFeature, ifu, fsbl, ref_bin, strobeDefaults })
            {
                if (!File.Exists(file))
                    throw new FileNotFoundException();
            }

            var isStarted = device.Status != EyeGazeDeviceStatus.Stopped;
            if (isStarted)
                device.Stop(true);

            // Thrown before the try blocks, so the wrapper stays enabled, the flag stays clear and
            // the device is not restarted.
            if (device.Status != EyeGazeDeviceStatus.Stopped)
                throw new Exception("Failed to disconnect EyeTech camera.");

            try
            {
                RunningFirmwareUpdate = true;
                EyeTechWrapper.Disable();

                Logger.Instance.Info($"Attempting run EyeTech firmware update");

                // The steps run in this order, and a failing step skips the ones after it, but the
                // finally block still sends the reset.
                try
                {
                    RunProcess(updater, $"/TYPE QL2 \"{ref_bin}\"");
                    RunProcess(updater, $"/TYPE FSBL \"{fsbl}\"");
                    RunProcess(updater, $"/TYPE IFU \"{ifu}\"");
                    // The feature tool's exit codes 9 and 13 count as success.
                    RunProcess(updaterFeature, $"/FO 07FC2C /FWSS \"{strobeDefaults}\"", [9, 13]);
                }
                finally
                {
                    RunProcess(updater, $"/RESET");
                }
            }
            finally
            {
                EyeTechWrapper.Enable();
                try
                {
                    var resetTimeout = DateTime.Now + TimeSpan.FromSeconds(15);
                    // Polls every 400 ms for up to 15 seconds until the wrapper lists a device id;
                    // if that time runs out, Run carries on without an error.
                    while (DateTime.Now < resetTimeout && !EyeTechWrapper.GetDeviceIds().Any())
                    {
                        Task.Delay(400).Wait();
                    }
                }
                finally
                {
                    RunningFirmwareUpdate = false;
                    // An update that takes 2 minutes 5 seconds logs 02:05.
                    Logger.Instance.Info($"EyeTech firmware update completed after {(DateTime.Now - start):mm\\:ss}");
                    if (isStarted)
                        device.Start();
                }
            }
        }

        private static void RunProcess(string exe, string args, params int[] ignoredErrorCodes)
        {
            var updateProcess = new Process()
            {
                EnableRaisingEvents = true,
                StartInfo = new ProcessStartInfo
                {
                    FileName = exe,
                    UseShellExecute = false,
                    Arguments = args,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            string? lastDataReceived = null;
            DataReceivedEventHandler handleMsg = (object s, DataReceivedEventArgs e) => { if (!string.IsNullOrWhiteSpace(e.Data)) { lastDataReceived = e.Data; Logger.Instance.Info($"EyeTech Firmware: {e.Data}"); } };

            try
            {
                updateProcess.OutputDataReceived += handleMsg;
                updateProcess.ErrorDataReceived += handleMsg;

                Logger.Instance.Info($"RunProcess:{exe} {args}");
                updateProcess.Start();
                updateProcess.BeginOutputReadLine();
                updateProcess.BeginErrorReadLine();
                // Three minutes in milliseconds (180000). A tool still running after that is
                // killed and reported as a TimeoutException.
                updateProcess.WaitForExit(3 * 60 * 1000);

                if (!updateProcess.HasExited)
                {
                    updateProcess.Kill();
                    throw new TimeoutException();
                }
                else if (updateProcess.ExitCode != 0 && !ignoredErrorCodes.Contains(updateProcess.ExitCode))
                {
                    // The message is the tool's last non-blank output line. Without one it is the
                    // arguments before the first quote: a "/TYPE FSBL \"...\"" step exiting with 5
                    // gives "/TYPE FSBL failed with error 5". The exit code also becomes the
                    // exception's ErrorCode.
                    throw new ExternalException(lastDataReceived ?? $"{args.Split('"')[0].Trim()} failed with error {updateProcess.ExitCode}", updateProcess.ExitCode);
                }
            }
            finally
            {
                updateProcess.OutputDataReceived -= handleMsg;
                updateProcess.ErrorDataReceived -= handleMsg;
                updateProcess.Dispose();
            }
        }
    }
}
