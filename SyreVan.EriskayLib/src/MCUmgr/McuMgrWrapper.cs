/*
 * Checks and updates the Eriskay firmware by running the mcumgr command line tool over a serial
 * connection profile named by ConnectionName. The three public calls go through
 * ThreadSafeStartTask, which, under one lock, hands back an in-flight task of the same kind and
 * refuses to start while a different kind is running. Each operation first attempts to set up the
 * connection, then issues image list, upload, test, reset and confirm commands through
 * RunMcuMgrProcess. That method streams the tool's output lines and turns an "Error:" line or a
 * non-zero exit code into false. A full update uploads the image if it is missing, marks it for
 * test, resets the device, waits for it to answer, then confirms the image.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.Utils;

namespace SyreVan.EriskayLib.MCUmgr;

internal static class McuMgrWrapper
{
    private const string ConnectionName = "current";
    private const string ExeName = "mcumgr.exe";
    private const string ErrorKey = "error";

    /// <summary>
    /// Captures the text after a leading "Error:" in a tool output line. Any such line makes the
    /// command count as failed.
    /// </summary>
    private static readonly Regex _errorRegex = new("^Error:(?<error>.*)");
    /// <summary>
    /// Used to scale reset progress: after 20 s of waiting, Update reports 0.5.
    /// </summary>
    private static readonly TimeSpan _firmwareUpdateResetTimeApproximate = TimeSpan.FromSeconds(40);
    private static readonly TimeSpan _firmwareUpdateResetTimeout = TimeSpan.FromMinutes(1);
    private static readonly object _lock = new();

    /// <summary>
    /// Each of these three fields holds the last task of its kind. ThreadSafeStartTask reads and
    /// replaces them only under _lock.
    /// </summary>
    private static Task<bool> _updateTask;
    private static Task<FirmwareUpdateInfo> _getFirmwareUpdateInfo;
    private static Task<FirmwareImageInfo> _getCurrentInfoTask;

    public static async Task<FirmwareImageInfo> GetCurrentFirmwareImageInfo()
    {
        return await ThreadSafeStartTask(GetActiveFirmwareImageInfoInternal, ref _getCurrentInfoTask);
    }

    public static async Task<FirmwareUpdateInfo> IsFirmwareUpdateAvailable(string firmwarePath)
    {
        return await ThreadSafeStartTask(() => IsFirmwareUpdateAvailableInternal(firmwarePath), ref _getFirmwareUpdateInfo);
    }

    public static async Task<bool> UpdateFirmware(string firmwarePath, Action<FirmwareUpdateProgress> updateProgressCallback = null)
    {
        return await ThreadSafeStartTask(() => UpdateFirmwareInternal(firmwarePath, updateProgressCallback), ref _updateTask);
    }

    private static Task<T> ThreadSafeStartTask<T>(Func<Task<T>> startTask, ref Task<T> currentTask, [System.Runtime.CompilerServices.CallerMemberName] string caller = null)
    {
        lock (_lock)
        {
            // A second caller of the same operation gets the running task instead of starting a
            // duplicate.
            if (currentTask != null && !currentTask.IsCompleted)
            {
                return currentTask;
            }

            // These are the tasks of the other two kinds, excluding currentTask and unset fields.
            // For example, calling UpdateFirmware while GetCurrentFirmwareImageInfo is running
            // returns a faulted task without starting anything.
            var otherTasks = new Task[] { _getFirmwareUpdateInfo, _updateTask, _getCurrentInfoTask }.Except(new Task[] { currentTask, null });
            if (otherTasks.Any(task => !task.IsCompleted))
            {
                return Task.FromException<T>(new Exception($"Failed to start {nameof(McuMgrWrapper)}.{caller} task, another task is already running"));
            }

            currentTask = Task.Run(startTask);
            // Logs the exception of a faulted run, together with the caller's name.
            currentTask.ContinueWith(t =>
                                     {
                                         if (!t.IsFaulted)
                                         {
                                             return t.Result;
                                         }

                                         Logger.Instance.Error($"{nameof(McuMgrWrapper)} failed to run {caller} task - {t.Exception}");
                                         return default;
                                     });
            return currentTask;
        }
    }

    private static async Task<FirmwareImageInfo> GetActiveFirmwareImageInfoInternal()
    {
        // The connection profile is re-added on every query, so it points at the COM port found
        // now. Returns null when no port is found.
        if (!await SetupConnection())
        {
            return null;
        }

        var images = await GetImages();
        var activeImage = images.FirstOrDefault(i => i.Flags.HasFlag(ImageFlags.Active));
        if (activeImage == null)
        {
            Logger.Instance.Error("McuMgr unable to get active image");
            return null;
        }

        // An unconfirmed active image is confirmed here, and the list is then read again so the
        // returned flags reflect the change. If the hash is no longer listed, the earlier info is
        // kept.
        if (!activeImage.Flags.HasFlag(ImageFlags.Confirmed))
        {
            Logger.Instance.Warn($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Detected unconfirmed active image, confirming active image \"{activeImage.Hash}\"");
            if (await ConfirmImage(activeImage.Hash))
            {
                Logger.Instance.Info($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Confirmed image \"{activeImage.Hash}\"");
                var confirmedHash = activeImage.Hash;
                activeImage = (await GetImages()).FirstOrDefault(i => i.Hash == confirmedHash) ?? activeImage;
            }
            else
            {
                Logger.Instance.Error($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Failed to confirm image \"{activeImage.Hash}\"");
            }
        }

        return activeImage;
    }

    private static async Task<FirmwareUpdateInfo> IsFirmwareUpdateAvailableInternal(string firmwarePath)
    {
        var currentImage = await GetActiveFirmwareImageInfoInternal();
        // Null means the device could not be reached. A result whose second value is null means
        // there is no update, either because the file was unreadable or because the hashes are
        // equal.
        if (currentImage == null)
        {
            return null;
        }

        if (!File.Exists(firmwarePath) || !FirmwareImage.ImageInfo.ReadFromFile(firmwarePath, out var fileImage))
        {
            Logger.Instance.Error($"Failed to read Eriskay firmware binary at \"{firmwarePath}\"");
            return new FirmwareUpdateInfo(currentImage, null);
        }

        if (currentImage.Hash == fileImage.Hash)
        {
            Logger.Instance.Trace($"Loaded firmware hash matches binary image at \"{firmwarePath}\", no update required");
            return new FirmwareUpdateInfo(currentImage, null);
        }

        Logger.Instance.Trace($"Firmware update available from {currentImage.Hash} to {fileImage.Hash}");
        return new FirmwareUpdateInfo(currentImage, FirmwareImageInfo.FromBinaryFileImage(fileImage));
    }

    private static async Task<bool> UpdateFirmwareInternal(string firmwarePath, Action<FirmwareUpdateProgress> updateProgressCallback = null)
    {
        Logger.Instance.Trace($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)}(\"{firmwarePath}\")");

        var activeImage = await GetActiveFirmwareImageInfoInternal();
        // Stops when the running image is still unconfirmed, which happens when confirming it in
        // GetActiveFirmwareImageInfoInternal failed. A null active image does not stop the update.
        if (activeImage != null && !activeImage.Flags.HasFlag(ImageFlags.Confirmed))
        {
            return false;
        }

        if (!FirmwareImage.ImageInfo.ReadFromFile(firmwarePath, out var imageInfo))
        {
            return false;
        }

        var existingImage = (await GetImages()).FirstOrDefault(i => i.Hash == imageInfo.Hash);
        // An image with this hash is already on the device. If it carries Installed, the update is
        // done; otherwise the upload is skipped and the image goes straight to testing.
        if (existingImage != null)
        {
            Logger.Instance.Trace($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Already installed");
            if (existingImage.Flags.HasFlag(ImageFlags.Installed))
            {
                return true;
            }
        }
        else
        {
            Logger.Instance.Trace($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Uploading image");
            // Upload percent, from 0 to 100, is mapped to a fraction from 0 to 1.
            await Upload(firmwarePath, args => updateProgressCallback?.Invoke(new FirmwareUpdateProgress { Upload = args.Percent * 0.01 }));

            // The upload's own result is not checked; instead, the image list is read back to see
            // whether the image arrived.
            if (!await ImageExists(imageInfo.Hash))
            {
                return Logger.Instance.FalseWithLogging($"Failed to upload target firmware \"{firmwarePath}\"");
            }
        }

        Logger.Instance.Trace($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Testing image {imageInfo.Hash}");
        // The image is marked for test before the reset, and it is confirmed only after the device
        // lists it as Active.
        if (!await TestImage(imageInfo.Hash))
        {
            return Logger.Instance.FalseWithLogging("Failed to set firmware image to test for firmware update");
        }

        Logger.Instance.Trace($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Resetting device");
        if (!await ResetDevice(updateProgressCallback))
        {
            return Logger.Instance.FalseWithLogging("Failed to reset the device for firmware update");
        }

        if (!await ImageExists(imageInfo.Hash, ImageFlags.Active))
        {
            return Logger.Instance.FalseWithLogging("Failed load test image as active image post reset for firmware update");
        }

        Logger.Instance.Trace($"{nameof(McuMgrWrapper)}.{nameof(UpdateFirmwareInternal)} - Confirming new image {imageInfo.Hash}");
        if (!await ConfirmImage(imageInfo.Hash))
        {
            return Logger.Instance.FalseWithLogging("Failed to confirm image post reset");
        }

        if (!await ImageExists(imageInfo.Hash, ImageFlags.Installed))
        {
            return Logger.Instance.FalseWithLogging("Failed to complete firmware update, target image not marked with both Active and Confirmed flags");
        }

        Logger.Instance.Info($"Successfully finished Eriskay firmware update to {imageInfo.Hash}");
        // The final report sets both fractions to 1; ResetDevice caps Update at 0.95 until this
        // point.
        updateProgressCallback?.Invoke(new FirmwareUpdateProgress { Upload = 1, Update = 1 });
        return true;
    }

    private static async Task<bool> SetupConnection()
    {
        // The COM port is found by the Eriskay USB vendor and product ids.
        if (!ComPortUtil.FindComPort(out var comPort, EriskayConsts.VendorID, EriskayConsts.ProductId))
        {
            Logger.Instance.Trace("Unable to find Eriskay hardware COM port for McuMgr");
            return false;
        }

        // The logging call runs only when the profile command fails.
        return await SetConnectionProfile(comPort) || Logger.Instance.FalseWithLogging("McuMgr failed to setup connection profile");
    }

    private static async Task<bool> SetConnectionProfile(string comPort)
    {
        // Creates a serial profile at 115200 baud with a 512 byte MTU, stored under ConnectionName
        // for the -c option of later commands.
        return await RunMcuMgrProcess(["conn", "add", ConnectionName, "type=serial", $"connstring=dev={comPort},baud=115200,mtu=512"]);
    }

    private static async Task<bool> ImageExists(string imageHash, ImageFlags? flags = null)
    {
        // Images are matched by hash. When flags are given, a matching image must also carry every
        // bit of those flags.
        var images = (await GetImages()).Where(i => i.Hash == imageHash);
        if (flags.HasValue)
        {
            images = images.Where(i => i.Flags.HasFlag(flags.Value));
        }

        return images.Any();
    }

    private static async Task<List<FirmwareImageInfo>> GetImages()
    {
        var lines = new List<string>();
        // All output lines, including those read from standard error, are parsed as the image
        // list; the command's success result is not used.
        await RunMcuMgrProcess(["-c", ConnectionName, "image", "list"], lines.Add);
        return FirmwareImageInfo.ParseFromText(lines);
    }

    private static async Task Upload(string firmwarePath, Action<ImageUploadStatus> uploadStatusChangedCallback = null)
    {
        var unparsedLines = new List<string>();
        // Lines that parse as upload status go to the callback. Other lines are gathered, and up
        // to three of them are logged.
        await RunMcuMgrProcess(["-c", ConnectionName, "image", "upload", "-e", firmwarePath], line =>
                                                                                                 {
                                                                                                     if (ImageUploadStatus.TryParse(line, out var status))
                                                                                                     {
                                                                                                         uploadStatusChangedCallback?.Invoke(status);
                                                                                                         return;
                                                                                                     }

                                                                                                     unparsedLines.Add(line);
                                                                                                 });

        if (unparsedLines.Any())
        {
            Logger.Instance.Trace($"While uploading, failed to parse {unparsedLines.Count} lines of console info:\n\t{string.Join("\n\t", unparsedLines.Take(3))}");
        }
    }

    private static async Task<bool> TestImage(string imageHash)
    {
        return await RunMcuMgrProcess(["-c", ConnectionName, "image", "test", imageHash]);
    }

    private static async Task<bool> ResetDevice(Action<FirmwareUpdateProgress> updateProgressCallback = null)
    {
        if (!await RunMcuMgrProcess(["-c", ConnectionName, "reset"]))
        {
            return false;
        }

        var timestamp = TimerService.Now;
        // Polls every 500 ms for up to one minute. The device counts as back once image list
        // returns any image.
        while (TimerService.Now < timestamp.AddMinutes(1))
        {
            var elapsed = TimerService.Now - timestamp;
            if (elapsed > _firmwareUpdateResetTimeout)
            {
                break;
            }

            // Progress is elapsed time over the approximate reset time, capped at 0.95. For
            // example, 20 s gives 0.5, and 38 s or more gives 0.95.
            var progress = Math.Min(elapsed.TotalSeconds / _firmwareUpdateResetTimeApproximate.TotalSeconds, 0.95);
            updateProgressCallback?.Invoke(new FirmwareUpdateProgress { Upload = 1, Update = progress });
            Logger.Instance.Trace("Waiting for Eriskay device to reset...");
            await Task.Delay(TimeSpan.FromMilliseconds(500));

            if ((await GetImages()).Any())
            {
                return true;
            }
        }

        return Logger.Instance.FalseWithLogging("Reset device timeout during firmware update, unable to contact device");
    }

    private static async Task<bool> ConfirmImage(string imageHash)
    {
        return await RunMcuMgrProcess(["-c", ConnectionName, "image", "confirm", imageHash]);
    }

    private static async Task<bool> RunMcuMgrProcess(IReadOnlyList<string> args, Action<string> processOutput = null)
    {
        var commandLine = string.Join(" ", args);
        Logger.Instance.Trace($"Running mcumgr {commandLine}");

        // The relative name is looked up from the current working directory. A missing tool throws
        // instead of returning false.
        if (!File.Exists(ExeName))
        {
            throw new Exception($"Failed to {nameof(RunMcuMgrProcess)}, installation error, could not find {ExeName}");
        }

        var startInfo = new ProcessStartInfo
        {
            FileName = ExeName,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true
        };
        // ArgumentList passes each argument as is, so paths with spaces need no quoting.
        foreach (var arg in args)
        {
            startInfo.ArgumentList.Add(arg);
        }

        using var process = Process.Start(startInfo);
        if (process == null)
        {
            return false;
        }

        string errorMessage = null;
        // Standard error is read whole in the background while standard output is read line by
        // line, so neither stream blocks the other.
        var errorTask = process.StandardError.ReadToEndAsync();
        Queue<string> errorLines = null;
        // Loops until the process has exited, standard output is drained, and standard error has
        // been split into errorLines and emptied.
        while (!process.HasExited || !process.StandardOutput.EndOfStream || errorLines == null || errorLines.Count > 0)
        {
            var line = await process.StandardOutput.ReadLineAsync();
            if (line == null)
            {
                // When standard output runs out, the buffered standard error is split into lines
                // once and fed through the same handling. Callers therefore see error lines after
                // the output lines.
                errorLines ??= new Queue<string>((await errorTask).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                line = errorLines.Count > 0 ? errorLines.Dequeue() : null;
            }

            Logger.Instance.Trace($"{ExeName}: {line}");

            var match = line != null ? _errorRegex.Match(line) : null;
            if (match != null && match.Success && match.Groups.ContainsKey(ErrorKey))
            {
                // When several lines match, the last matching error line wins.
                errorMessage = match.Groups[ErrorKey].Value;
            }

            if (line != null)
            {
                processOutput?.Invoke(line);
            }
        }

        await process.WaitForExitAsync();

        // An error line makes the call fail even when the exit code is 0.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            return Logger.Instance.FalseWithLogging($"McuMgr cmd \"{commandLine}\" returned error: \"{errorMessage}\"");
        }

        return process.ExitCode == 0;
    }
}
