/*
 * Waits for a device to drop its connection and then retries Connect, polling once per second
 * against a shared deadline and reporting elapsed time as a fraction of the expected reboot time.
 */
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Gaia;
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Model;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Utils;

public static class LakeDeviceExtensions
{
    /// <summary>Wait for device to reboot during firmware update process</summary>
    public static async Task<bool> WaitForReboot(this ILakeDevice device, Action<FirmwareUpdateProgress>? onProgress, ILogger logger)
    {
        var timestamp = DateTime.UtcNow;
        var rebootTimeout = DateTime.UtcNow.Add(GaiaConstants.FirmwareRebootTimeout);
        var onProgressAction = GaiaConstants.GetProgressAction(onProgress, GaiaUpdateResumePoint.NewFirmware);

        // Wait for reboot and then connect
        async Task LogWithProgress(string msg)
        {
            logger.Information("{Msg}", msg);
            await Task.Delay(TimeSpan.FromSeconds(1));
            // The fraction is elapsed time divided by ExpectedRebootTime, so it exceeds 1 when the
            // reboot takes longer than expected.
            onProgressAction?.Invoke((DateTime.UtcNow - timestamp) / GaiaConstants.ExpectedRebootTime);
        }

        while (device.IsConnected && DateTime.UtcNow < rebootTimeout)
        {
            await LogWithProgress("Waiting for reboot...");
        }

        // Connect is attempted only after the first loop ends, whether because the device
        // disconnected or because the deadline passed.
        while (!await device.Connect() && DateTime.UtcNow < rebootTimeout)
        {
            await LogWithProgress("Waiting for device to reconnect post reboot...");
        }

        // Only the clock is checked, so a Connect that succeeds just after the deadline still
        // counts as a timeout.
        var timedOut = DateTime.UtcNow > rebootTimeout;

        if (timedOut)
        {
            logger.Error("Timed out waiting for device to reboot after firmware update");
        }

        return !timedOut;
    }
}
