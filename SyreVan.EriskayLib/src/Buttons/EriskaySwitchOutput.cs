/*
 * Simulates switch presses and switch-output enabling by writing output reports to a HID device.
 * Each request copies the newest report in a queue, changes one switch's bit, and appends the copy
 * only if it differs, then signals an updating task. That task is given the queue lock and Update,
 * which drops the report already sent and writes the next one. GetSwitchOutputEnabledState reads
 * the newest entry, so it already sees changes that have not been written yet.
 * TryParseSwitchOutputFeature finds the enable and simulate byte positions from the report layout
 * and builds the instance.
 */
using HidSharp.Reports;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.LEDs;
using SyreVan.EriskayLib.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SyreVan.EriskayLib.Buttons;

internal class EriskaySwitchOutput : IEriskaySwitchOutput
{
    private static readonly TimeSpan _ssjResetTime = TimeSpan.FromSeconds(4);

    private readonly IHidDeviceFeature _hidDevice;
    private readonly int _enableSimulateByteIndex;
    private readonly int _simulateByteIndex;
    private readonly InterruptibleContinuousUpdatingTask _updatingTask;

    private readonly object _reportQueueLock = new();
    /// <summary>
    /// The head is the report last written, or the seed report before any write, and later entries
    /// wait to be written in order; the list is never empty.
    /// </summary>
    private readonly List<byte[]> _reportBufferQueue = [];

    public int SwitchCount { get; }

    internal EriskaySwitchOutput(IHidDeviceFeature device, SwitchOutputOptions options, ITimerService? timerService = null)
    {
        _hidDevice = device;
        _simulateByteIndex = options.SimulateByteIndex;
        _enableSimulateByteIndex = options.EnableSimulateByteIndex;
        SwitchCount = options.SwitchCount;

        // Seeds the queue with a zeroed report that carries only the report ID in byte 0.
        _reportBufferQueue.Add(new byte[options.ReportLength]);
        _reportBufferQueue[0][0] = options.ReportID;
        _updatingTask = new InterruptibleContinuousUpdatingTask
        (
            "EriskaySwitchOutput",
            _reportQueueLock,
            Update,
            _ssjResetTime,
            timerService ?? TimerService.Instance
        );
    }

    public void UpdateSwitchOutputEnabledState(int index, bool enabled)
    {
        EnqueueSwitchOutputEvent(index, (reportBuffer) =>
        {
            reportBuffer[_enableSimulateByteIndex].EnableBit(index, enabled);
        });
    }

    public bool GetSwitchOutputEnabledState(int index)
    {
        lock (_reportQueueLock)
        {
            // Reads the newest queued state, so an enable that is still waiting to be written
            // already counts as set.
            return _reportBufferQueue.Last()[_enableSimulateByteIndex].HasBit(index);
        }
    }

    public void SendDownEvent(int index)
    {
        EnqueueSwitchOutputEvent(index, (report) =>
        {
            report[_simulateByteIndex].EnableBit(index, true);
        });
    }

    public void SendUpEvent(int index)
    {
        EnqueueSwitchOutputEvent(index, (report) =>
        {
            report[_simulateByteIndex].EnableBit(index, false);
        });
    }

    public void SendPressEvent(int index)
    {
        // Holding the lock across both calls keeps the down and up reports next to each other in
        // the queue; the lock is reentrant, so the nested lock in EnqueueSwitchOutputEvent does
        // not block. If the switch is already down, the down step changes nothing and only the up
        // report is queued.
        lock (_reportQueueLock)
        {
            SendDownEvent(index);
            SendUpEvent(index);
        }
    }

    private void EnqueueSwitchOutputEvent(int index, Action<byte[]> updateReportBuffer)
    {
        // Out-of-range indexes are logged and dropped; for example, with SwitchCount 4 only
        // indexes 0 to 3 are accepted.
        if (index < 0 || index >= SwitchCount)
        {
            Logger.Instance.Warn($"Attempted to send switch output for out of bounds switch index {index}");
            return;
        }

        lock (_reportQueueLock)
        {
            // Changes apply to a copy of the newest report, so reports already queued keep their
            // own bit states.
            byte[] lastReport = (byte[])_reportBufferQueue.Last().Clone();
            updateReportBuffer(lastReport);
            // A change that leaves the bytes equal, such as a second down event for a switch that
            // is already down, queues nothing and sends no signal.
            if (!_reportBufferQueue.Last().SequenceEqual(lastReport))
            {
                _reportBufferQueue.Add(lastReport);
                _updatingTask.Signal();
            }
        }
    }

    private UpdateResult Update()
    {
        // The head is dropped only once a newer report exists; otherwise the same report is
        // written again and the queue keeps at least one entry.
        if (_reportBufferQueue.Count > 1)
        {
            _reportBufferQueue.RemoveAt(0);
        }
        _hidDevice.TryUsingDeviceStream((stream, _) => stream.Write(_reportBufferQueue[0]), caller: nameof(Update));

        // Example: queue [A, B, C] writes B and returns Continue, then writes C; with C left
        // alone, the result is EndTask if C's enable byte is zero and Complete otherwise.
        if (_reportBufferQueue.Count > 1)
        {
            return UpdateResult.Continue;
        }
        else if (_reportBufferQueue.Single()[_enableSimulateByteIndex] == 0)
        {
            return UpdateResult.EndTask;
        }
        else
        {
            return UpdateResult.Complete;
        }
    }

    internal bool HasCommandsToProcess()
    {
        lock (_reportQueueLock)
        {
            // True while any report beyond the head is still waiting to be written.
            return _reportBufferQueue.Count > 1;
        }
    }

    public static bool TryParseSwitchOutputFeature(IHidDeviceFeature device, Report report, [NotNullWhen(true)] out IEriskaySwitchOutput? feature)
    {
        feature = null;
        // The bit offset starts at 8 to step over the report ID in byte 0.
        int offset = 8;
        int enableSimByteIndex = -1;
        int switchCount = 0;
        int switchSimByteIndex = -1;
        int switchSimCount = 0;
        // Lengths under 3 are rejected before any data item is examined.
        if (report.Length < 3)
        {
            Logger.Instance.Error($"Unexpected interpretation of switch output report, report length too small - {report.Length}");
            return false;
        }

        foreach (var item in report.DataItems)
        {
            if (item.Usages.ContainsValue((uint)EriskayUsageId.SSJUsageOutputEnable))
            {
                // The byte index is the item's starting bit offset divided by 8, rounded down.
                // Example: an 8-element, 1-bit enable item first gives byte 1, and a like output
                // item after it gives byte 2.
                enableSimByteIndex = offset / 8;
                switchCount = item.ElementCount;
            }
            else if (item.Usages.ContainsValue((uint)EriskayUsageId.SSJUsageOutput))
            {
                switchSimByteIndex = offset / 8;
                switchSimCount = item.ElementCount;
            }

            // Every item advances the offset, whether it matched or not, so later positions
            // account for all earlier items.
            offset += item.ElementBits * item.ElementCount;
        }
        // Both items must be found and start inside the report, and their element counts must
        // agree; otherwise no feature is built.
        if (enableSimByteIndex < 0 || enableSimByteIndex >= report.Length)
        {
            Logger.Instance.Error($"Unexpected interpretation of switch output report {nameof(enableSimByteIndex)}:{enableSimByteIndex}");
            return false;
        }
        if (switchSimByteIndex < 0 || switchSimByteIndex >= report.Length)
        {
            Logger.Instance.Error($"Unexpected interpretation of switch output report {nameof(switchSimByteIndex)}:{switchSimByteIndex}");
            return false;
        }
        if (switchCount != switchSimCount)
        {
            Logger.Instance.Error($"Unexpected interpretation of switch output report mismatching switch counts: {switchSimCount} != {switchCount}");
            return false;
        }

        Logger.Instance.Trace($"Parsed switch output report[{report.ReportID}], {switchCount} switches");
        SwitchOutputOptions options = new(report.ReportID, report.Length, switchSimByteIndex, enableSimByteIndex, switchCount);
        feature = new EriskaySwitchOutput(device, options);
        return true;
    }
}

/// <summary>
/// Byte positions count from 0, where byte 0 holds the report ID. SimulateByteIndex holds the
/// down/up bits, and EnableSimulateByteIndex holds the per-switch enable bits.
/// </summary>
public record SwitchOutputOptions(byte ReportID, int ReportLength, int SimulateByteIndex, int EnableSimulateByteIndex, int SwitchCount);
