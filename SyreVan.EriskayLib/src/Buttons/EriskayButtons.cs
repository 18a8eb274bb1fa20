/*
 * Turns HID input reports for one button report ID into queued button events. Adding or removing a
 * ButtonEvent handler takes a shared lock and re-checks the listener: it opens a device stream and
 * starts the input receiver when the first handler arrives, and tears both down when the last one
 * leaves. If the receiver stops on its own, it is also torn down, and OnReboot runs the same check
 * so that it starts again while handlers remain. Each received report is parsed into changed
 * buttons, and each change goes to the work queue as a HidButtonEvent.
 */
using HidSharp;
using HidSharp.Reports;
using HidSharp.Reports.Input;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Buttons;

internal abstract class EriskayButtons : INotifyReboot
{
    private readonly WorkQueueDispatcher _workQueue = new();
    private readonly string _name;
    private readonly Report _report;
    private readonly HidDevice _hidDevice;
    private readonly byte[] _inputReportBuffer;
    private readonly DeviceItemInputParser _inputParser;
    private readonly HidDeviceInputReceiver _inputReceiver;
    private HidStream? _stream;
    private readonly object _lock = new();

    public int ButtonCount { get; }

    internal EriskayButtons(HidDevice device, DeviceItem deviceItem, ReportDescriptor descriptor, Report report)
    {
        _report = report;
        _hidDevice = device;
        _name = this.GetType().Name;
        _inputParser = deviceItem.CreateDeviceItemInputParser();
        _inputReceiver = descriptor.CreateHidDeviceInputReceiver();
        _inputReportBuffer = new byte[_hidDevice.GetMaxInputReportLength()];
        // The count is the element count of the first push-button data item, or 0 if the report
        // has none; ProcessHidEvents uses it to range-check indexes.
        ButtonCount = report.DataItems.FirstOrDefault(d => d.ExpectedUsageType == ExpectedUsageType.PushButton)?.ElementCount ?? 0;
        Logger.Instance.Trace($"Creating EriskayButtonsReport for {_name} with {ButtonCount} buttons");

        // Parses a report that is zero except for its ID byte, so the parser's previous values
        // start from that state and the first real report is compared against it.
        _inputReportBuffer[0] = report.ReportID;
        _inputParser.TryParseReport(_inputReportBuffer, 0, report);
    }

    private event EventHandler<HidButtonEvent>? _buttonEvent;
    /// <summary>
    /// Every add and remove runs under _lock, so the handler list and the receiver's running state
    /// change together.
    /// </summary>
    public event EventHandler<HidButtonEvent>? ButtonEvent
    {
        add
        {
            lock (_lock)
            {
                _buttonEvent += value;
                UpdateEventListener();
            }
        }
        remove
        {
            lock (_lock)
            {
                _buttonEvent -= value;
                UpdateEventListener();
            }
        }
    }

    /// <summary>
    /// The receiver may have stopped and cleaned up around a reboot; re-checking here starts it
    /// again if handlers are still subscribed.
    /// </summary>
    Task INotifyReboot.OnReboot()
    {
        lock (_lock)
        {
            UpdateEventListener();
        }
        return Task.CompletedTask;
    }

    private void UpdateEventListener()
    {
        if (!_inputReceiver.IsRunning && _buttonEvent != null)
        {
            // Drops any stale stream and handlers first, so the receiver never has the same
            // handlers attached twice.
            Cleanup();
            Logger.Instance.Trace($"EriskayButtons.UpdateEventListener starting for {_name}");
            if (!_hidDevice.TryOpen(out _stream))
            {
                Logger.Instance.Error($"{_name} failed to open stream for hid device");
                // On failure nothing is attached, and the listener stays off until the next
                // subscribe, unsubscribe or reboot.
                return;
            }
            _inputReceiver.Stopped += OnInputReceiverStopped;
            _inputReceiver.Received += ProcessHidEvents;
            _inputReceiver.Start(_stream);
            return;
        }

        if (_inputReceiver.IsRunning && _buttonEvent == null)
        {
            Cleanup();
        }
    }

    private void Cleanup()
    {
        if (_stream != null)
        {
            // The handlers come off before the stream is disposed, so a Stopped event raised by
            // disposal does not run OnInputReceiverStopped and re-enter this cleanup.
            _inputReceiver.Stopped -= OnInputReceiverStopped;
            _inputReceiver.Received -= ProcessHidEvents;
            _stream?.Dispose();
            _stream = null;
            Logger.Instance.Trace($"{_name} EriskayButtons.Cleanup complete");
        }
    }

    private void ProcessHidEvents(object _, EventArgs __)
    {
        // Drains every report waiting in the receiver into one shared buffer; an exception in one
        // report is logged and the loop moves on to the next.
        while (_inputReceiver.TryRead(_inputReportBuffer, 0, out Report? report))
        {
            try
            {
                if (_report.ReportID != report.ReportID)
                {
                    Logger.Instance.Error($"{_name} received Eriskay button report with ID {report.ReportID}, expected ID {_report.ReportID}");
                    continue;
                }

                if (!_inputParser.TryParseReport(_inputReportBuffer, 0, report))
                {
                    Logger.Instance.Trace($"{_name} failed to parse report [{string.Join(", ", _inputReportBuffer)}]");
                    continue;
                }

                // Every button that changed in the report, each with its number (1 for the first).
                for (int index = _inputParser.GetNextChangedIndex(); index >= 0; index = _inputParser.GetNextChangedIndex())
                {
                    // Indexes above ButtonCount are logged and skipped; for example, with
                    // ButtonCount 4, index 5 is skipped.
                    if (ButtonCount < index)
                    {
                        Logger.Instance.Error($"{_name} received button index {index} out of expected range for {report.ReportID}");
                        continue;
                    }

                    DataValue value = _inputParser.GetValue(index);
                    DataValue prev = _inputParser.GetPreviousValue(index);
                    // A button counts as pressed when its physical value equals 1; the button
                    // number is the data index plus one, so data index 0 becomes button 1.
                    HidButtonEvent args = new(report.ReportID, value.DataIndex + 1, value.GetPhysicalValue().IsEqualTo(1));

                    Logger.Instance.Trace($"{nameof(EriskayButtons)}.{nameof(ProcessHidEvents)}({args})");
                    // The handler list is read when the queued work runs, not at queue time, so a
                    // handler removed in between is not called.
                    _ = _workQueue.QueueWork(() => _buttonEvent?.Invoke(this, args));
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"{_name} failed to process hid button event - {e}");
            }
        }
    }

    private void OnInputReceiverStopped(object __, EventArgs _)
    {
        Logger.Instance.Warn($"{_name} Eriskay buttons input receiver stopped");
        // Cleans up under the lock; a later subscription change or OnReboot is what starts a new
        // receiver.
        lock (_lock)
        {
            Cleanup();
        }
    }
}
