using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HidSharp;
using HidSharp.Reports;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Buttons;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.HidCmdFeatures;
using SyreVan.EriskayLib.LEDs;
using SyreVan.EriskayLib.MCUmgr;
using SyreVan.EriskayLib.Utils;

namespace SyreVan.EriskayLib;

/// <summary>
/// Service for discovering and retrieving all Eriskay device features on the system, included firmware update support.
/// These features can then be individually referenced and used through their well-known hooks:
/// LEDs (supported), Bar Graphs (planned), Remote Power Button (supported), Touch Buttons (supported) and the 
/// protected and dangerous MCUbootloader access (supported).
/// When using / testing this API, please be mindful that USB HID buffers are non-existent - use with a 
/// single Task responsible for all access and represent the device to rest of the application as a single
/// point-of-truth, and as an Eriskay firmware developer, please always return the full HID request length for
/// all request messages in order to keep the data flow consistent between USB enumeration handling calls.
/// </summary>
public class EriskayService : IEriskayService
{
    private readonly object _lock = new object();
    private Task<List<IEriskayDeviceFeature>>? _getFeaturesTask;

    public async Task<T?> GetFeature<T>() where T : class, IEriskayDeviceFeature =>
        (await GetDeviceFeatures()).OfType<T>().FirstOrDefault();

    public async Task<MCUmgr.FirmwareImageInfo?> GetCurrentFirmwareImageInfo() =>
        await McuMgrWrapper.GetCurrentFirmwareImageInfo();

    public async Task<FirmwareUpdateInfo?> GetFirmwareUpdateInfo(string firmwarePath) =>
        await McuMgrWrapper.IsFirmwareUpdateAvailable(firmwarePath);
    
    public async Task<bool> UpdateFirmware(string firmwarePath, Action<FirmwareUpdateProgress>? updateProgressCallback = null)
    {
        var updateStarted = await McuMgrWrapper.UpdateFirmware(firmwarePath, updateProgressCallback);
        await NotifyFeaturesOfReboot();
        return updateStarted;
    }

    public async Task Reboot()
    {
        var hidCmd = await GetFeature<EriskayHidCmd>();
        if (hidCmd == null)
        {
            return;
        }
        await hidCmd.RequestReboot();
        await NotifyFeaturesOfReboot();
    }
    
    private async Task NotifyFeaturesOfReboot()
    {
        var featureList = await GetDeviceFeatures();
        foreach (var notifyReboot in featureList.OfType<INotifyReboot>())
        {
            await notifyReboot.OnReboot();
        }
    }

    private Task<List<IEriskayDeviceFeature>> GetDeviceFeatures()
    {
        lock (_lock)
        {
            return _getFeaturesTask ??= Task.Run(() => CreateDeviceFeatureList());
        }
    }

    /// <summary>
    /// Handles the setup and allocation of all discovered device features specific to a physical eriskay device and
    /// its report descriptor. 
    /// </summary>
    private static async Task<List<IEriskayDeviceFeature>> CreateDeviceFeatureList()
    {
        Logger.Instance.Trace("Starting Eriskay device feature refresh");
        var timestamp = TimerService.Now;
        var cache = new List<IEriskayDeviceFeature>();
        foreach (var hidDevice in DeviceList.Local.GetEriskayHidDevices())
        {
            // gets the report descriptor from the Windows standard HID driver.
            try
            {
                var descriptor = hidDevice.GetReportDescriptor();
                foreach (DeviceItem deviceItem in descriptor.DeviceItems)
                {
                    foreach (var featureUsage in ((DescriptorItem)deviceItem).Usages.GetAllValues().Cast<EriskayUsageId>())
                    {
                        await AddFeatureServices(cache, featureUsage, hidDevice, deviceItem, descriptor);
                    }
                }
            }
            catch
            {
                Logger.Instance.Error($"Failed to process Eriskay HID device \"{hidDevice.DevicePath}\"");
            }
        }
        Logger.Instance.Trace($"Finished Eriskay device feature refresh in {(TimerService.Now - timestamp).TotalMilliseconds}ms, {cache.Count} device features found");
        return cache;
    }

    /// <summary>
    /// Dictates how the different Eriskay HID feature descriptors are handled for their feature usages.
    /// </summary>
    private static async Task AddFeatureServices(
        List<IEriskayDeviceFeature> cache,
        EriskayUsageId usageId,
        HidDevice device,
        DeviceItem deviceItem,
        ReportDescriptor descriptor)
    {
        switch (usageId)
        {
            case EriskayUsageId.HidCmd:
                Logger.Instance.Trace($"Detected Eriskay HidCmd ({usageId}) descriptor reports:");
                if (descriptor.TryGetSingleReport(ReportType.Input, usageId, out var cmdInReport) &&
                    descriptor.TryGetSingleReport(ReportType.Output, usageId, out var cmdOutReport))
                {
                    var hidCmd = new EriskayHidCmd(new HidDeviceFeature(device), cmdInReport.ToReportInfo(),
                        cmdOutReport.ToReportInfo());
                    cache.Add(hidCmd);

                    // create and link all related HidCmd sub features from the parent
                    foreach (var subFeature in await hidCmd.CreateSubFeatures())
                    {
                        cache.Add(subFeature);
                    }
                }
                break;

            case EriskayUsageId.SSJFeature:
                Logger.Instance.Info("Found Eriskay SSJ descriptor");
                foreach (var report in descriptor.InputReports)
                {
                    if (report.TryGetFeatureFromParentCollectionUsage(out var featureUsageId))
                    {
                        switch (featureUsageId)
                        {
                            case EriskayUsageId.Switches:
                                cache.Add(new EriskaySwitches(device, deviceItem, descriptor, report));
                                break;
                            case EriskayUsageId.RemotePowerButton:
                                cache.Add(new EriskayRemotePowerButton(device, deviceItem, descriptor, report));
                                break;
                            default:
                                Logger.Instance.Warn($"Unexpected SSJ.Input parent collection feature usage detected - {featureUsageId}");
                                break;
                        }
                    }
                }
                foreach (var report in descriptor.OutputReports)
                {
                    if (report.TryGetFeatureFromParentCollectionUsage(out var featureUsageId))
                    {
                        switch (featureUsageId)
                        {
                            case EriskayUsageId.Switches:
                                if (EriskaySwitchOutput.TryParseSwitchOutputFeature(new HidDeviceFeature(device), report, out var switchOutputFeature))
                                {
                                    cache.Add(switchOutputFeature);
                                }
                                break;
                            default:
                                Logger.Instance.Warn($"Unexpected SSJ.Output parent collection feature usage detected - {featureUsageId}");
                                break;
                        }
                    }
                }
                break;

            case EriskayUsageId.TouchButtons:
            {
                Logger.Instance.Info("Found Eriskay Touch Buttons descriptor");
                if (descriptor.TryGetSingleReport(ReportType.Input, usageId, out var reportIn))
                {
                    var touchButton = new EriskayTouchButtons(device, deviceItem, descriptor, reportIn);
                    cache.Add(touchButton);
                }

                if (descriptor.TryGetSingleReport(ReportType.Output, usageId, out var reportOut))
                {
                    var leds = new EriskayLeds(new HidDeviceFeature(device), reportOut.ToReportInfo());
                    cache.Add(leds);
                }
                break;
            }

            default:
                Logger.Instance.Info($"Detected report descriptor with unknown usage {usageId}");
                break;
        }
    }
}
