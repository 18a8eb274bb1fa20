/*
 * Provides HID helpers built on HidSharp. They enumerate Eriskay devices by vendor and product ID
 * and pick reports out of a report descriptor. They also map a report to its parent collection's
 * known usage. TryUsingDeviceStream opens a feature's stream, runs an action and disposes the
 * stream. It retries until a deadline, and errors from all attempts are logged only if the action
 * never returns a non-null result.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using HidSharp;
using HidSharp.Reports;
using HidSharp.Reports.Encodings;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Framework;

namespace SyreVan.EriskayLib.Utils;

public static class HidExtensions
{
    /// <summary>
    /// Holds every EriskayUsageId value as a raw number, used to filter collection usages down to
    /// known ones.
    /// </summary>
    private static readonly System.Collections.Generic.List<uint> _knownUsageIds =
        Enum.GetValues(typeof(EriskayUsageId)).Cast<uint>().ToList();

    /// <summary>
    /// Longest single pause between retry attempts.
    /// </summary>
    private const int _defaultRetryTimeMs = 400;
    
    /// <summary>
    /// Byte order follows the machine, so 0x01020304 becomes "04-03-02-01" on little-endian
    /// systems.
    /// </summary>
    public static string ToHexString(this uint value) => 
        BitConverter.ToString(BitConverter.GetBytes(value));

    public static System.Collections.Generic.IEnumerable<HidDevice> GetEriskayHidDevices(this DeviceList deviceList) =>
        deviceList.GetAllDevices(new DeviceFilter(device =>
        {
            try
            {
                return device is HidDevice { ProductID: EriskayConsts.ProductId, VendorID: EriskayConsts.VendorID };
            }
            catch
            {
                // A device whose properties throw while being read is skipped instead of stopping
                // enumeration.
                return false;
            }
        })).OfType<HidDevice>();

    internal static HidReportInfo ToReportInfo(this Report report) => new(report.ReportID, report.Length);

    internal static bool
        TryGetFeatureFromParentCollectionUsage(this Report report,
            [NotNullWhen(true)] out EriskayUsageId? usageId)
    {
        // Only the first child collection of the report's device item is inspected.
        var parentCollection = report.DeviceItem.ChildItems.OfType<DescriptorCollectionItem>().FirstOrDefault();
        var matches = parentCollection?.Usages.GetAllValues().Where(_knownUsageIds.Contains).Cast<EriskayUsageId>()
            .ToList();
        // With several known usages, the first one is still returned after the warning.
        if (matches?.Count > 1)
        {
            Logger.Instance.Warn(
                $"Report {report.ReportID} detected more than one known EriskayUsageId: {string.Join(", ", matches)}");
        }
        usageId = matches?.Cast<EriskayUsageId?>().FirstOrDefault();
        if (usageId == null)
        {
            Logger.Instance.Warn($"Expected parent collection usage definition for report {report.ReportID}");
            return false;
        }
        return true;
    }

    internal static bool TryGetSingleReport(this ReportDescriptor reportDescriptor, ReportType type, EriskayUsageId usageId, [NotNullWhen(true)] out Report? report)
    {
        var allReports = reportDescriptor.Reports.Where(r => r.ReportType == type).ToList();
        // Reports of zero length are skipped, and usageId appears only in the log messages, not in
        // the selection.
        report = allReports.FirstOrDefault(r => r.Length > 0);
        if (report == null)
        {
            Logger.Instance.Error($"Failed to find expected single {type} report for {usageId}");
            return false;
        }
        if (allReports.Count > 1)
        {
            Logger.Instance.Warn($"ReportDescriptor for {usageId} contains more than one {type} report, taking first with ID {report.ReportID} only");
        }
        return true;
    }

    public static void TryUsingDeviceStream(this IHidDeviceFeature device,
        Action<IHidStream, System.Collections.Generic.List<string>> action, TimeSpan? retryTime = null, [CallerMemberName] string caller = null)
            => TryUsingDeviceStream(device, (stream, errors) =>
            {
                action(stream, errors);
                // A non-null placeholder makes a completed action count as success, so void
                // actions are not retried.
                return new object();
            }, retryTime, caller);

    public static T? TryUsingDeviceStream<T>(this IHidDeviceFeature device,
        Func<IHidStream, System.Collections.Generic.List<string>, T>? action, TimeSpan? retryTime = null, [CallerMemberName] string caller = null) where T : class
    {
        var errors = new System.Collections.Generic.List<string>();
        // Without retryTime the loop makes exactly one attempt.
        var endRetryAt = retryTime.HasValue ? TimerService.Now.Add(retryTime.Value) : (DateTime?)null;
        do
        {
            // do a single attempt at the device task
            var result = TryUsingDeviceStreamInternal(device, action, errors, caller);
            if (result != null)
            {
                return result;
            }
            
            // pause for a short time if retrying
            if (endRetryAt != null)
            {
                var toWaitMs = (endRetryAt.Value - TimerService.Now).TotalMilliseconds;
                // Waits the remaining time but at most 400 ms, so a 1 s retryTime gives roughly
                // three attempts.
                TimerService.Sleep((int)Math.Min(Math.Max(0, toWaitMs), _defaultRetryTimeMs));
            }
        } while (endRetryAt != null && TimerService.Now < endRetryAt);

        // Errors collect across all attempts and are discarded when any attempt succeeds.
        foreach (var error in errors)
        {
            Logger.Instance.Error(error);
        }
        return null;
    }

    private static T? TryUsingDeviceStreamInternal<T>(this IHidDeviceFeature device,
        Func<IHidStream, System.Collections.Generic.List<string>, T>? action, System.Collections.Generic.List<string> errors, [CallerMemberName] string? caller = null) where T : class
    {
        try
        {
            if (device.TryOpen(out var deviceStream))
            {
                using (deviceStream)
                {
                    // A null result from the action counts as a failure, and the stream is
                    // disposed before the next attempt.
                    return action(deviceStream, errors);
                }
            }
            errors.Add("Failed to open device to execute action " + caller);
        }
        catch (Exception e)
        {
            errors.Add($"Failed to execute action {caller} using device stream - {e}");
        }
        return null;
    }
    
    public static bool IsEqualTo(this double value, int second, double tolerance = .0001)
    {
        // For example, 2.00005 compared with 2 returns true with the default tolerance.
        return Math.Abs(value - second) < tolerance;
    }
}
