/*
 * Stand-in for the Eriskay accessory's USB HID interface, as HidSharp hands it to SyreVan.EriskayLib
 * (HidSharp.HidDevice / HidStream, which the library also wraps as IHidDeviceFeature / IHidStream).
 * Like Windows, it shows each top-level collection as its own HID device: the HidCmd channel
 * (protobuf commands answered from the device's config in RAM and in flash), the SSJ switch ports
 * (input reports, switch output simulation) and the touch buttons (input reports, LED output).
 * Input reports go to every stream open on that device, as the HID driver does.
 */
using System.Collections.Concurrent;
using Google.Protobuf;
using HidSharp;

namespace SyreVan.EriskayLib.Tests;

/// <summary>
/// Keeps one device's state behind one lock: a RAM config, a flash config, the touch-button bits
/// and a reboot deadline. HidSharp opens the three SimulatedHidDevice instances, every write goes
/// through OnOutputReport, and answers or input reports come back through each stream's own queue.
/// </summary>
internal sealed class SimulatedEriskay
{
    /// <summary>
    /// Byte 0 of every report is its report ID; OnOutputReport routes output reports by it, and the
    /// input reports built here start with it.
    /// </summary>
    public const byte HidCmdInId = 1, HidCmdOutId = 2, SwitchInId = 3, SwitchOutId = 4, TouchInId = 6, LedOutId = 7;
    /// <summary>
    /// HidCmd reports are padded to 64 bytes; an LED output report is one ID byte plus three bytes
    /// per LED, 25 bytes in all.
    /// </summary>
    public const int HidCmdReportLength = 64, LedCount = 8;

    /// <summary>
    /// Guards the configs, the recorded lists, the touch bits, the reboot deadline and every
    /// device's stream list, so input fan-out and command answers don't interleave.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Flash starts from NewConfig and changes only on SaveConfig; RAM is reloaded from it on
    /// Reboot.
    /// </summary>
    private GlobalConfig _flashConfig = NewConfig();
    /// <summary>
    /// The default value lies in the past, so the device stays on the bus until the first Reboot
    /// command.
    /// </summary>
    private DateTime _rebootedUntil;
    /// <summary>
    /// Bit i holds touch button i.
    /// </summary>
    private byte _touchButtons;

    public SimulatedEriskay()
    {
        // Clone on a generated protobuf message is a deep copy, so RAM and flash never share
        // sub-messages.
        RamConfig = _flashConfig.Clone();
        // The descriptor bytes embed the report IDs and lengths from the constants above, so the
        // lengths HidSharp parses from them follow those constants.
        HidCmd = new(this, "hidcmd", [
            0x06, 0x01, 0xFF, 0x09, 0x01, 0xA1, 0x01,
            0x85, HidCmdInId, 0x09, 0x02, 0x15, 0x00, 0x26, 0xFF, 0x00, 0x75, 0x08, 0x95, HidCmdReportLength - 1, 0x81, 0x02,
            0x85, HidCmdOutId, 0x09, 0x03, 0x95, HidCmdReportLength - 1, 0x91, 0x02,
            0xC0]);
        Ssj = new(this, "ssj", [
            0x06, 0x02, 0xFF, 0x09, 0x01, 0xA1, 0x01,
            0x09, 0x02, 0xA1, 0x02,
            0x85, SwitchInId, 0x15, 0x00, 0x25, 0x01, 0x75, 0x01,
            0x0A, 0x00, 0x31, 0x95, 0x02, 0x81, 0x02, 0x95, 0x06, 0x81, 0x03,
            0x0A, 0x00, 0x32, 0x95, 0x02, 0x81, 0x02, 0x95, 0x06, 0x81, 0x03,
            0x85, SwitchOutId,
            0x0A, 0x00, 0x33, 0x95, 0x02, 0x91, 0x02, 0x95, 0x06, 0x91, 0x03,
            0x0A, 0x00, 0x34, 0x95, 0x02, 0x91, 0x02, 0x95, 0x06, 0x91, 0x03,
            0xC0, 0xC0]);
        Touch = new(this, "touch", [
            0x06, 0x03, 0xFF, 0x09, 0x01, 0xA1, 0x01,
            0x85, TouchInId, 0x05, 0x09, 0x19, 0x01, 0x29, LedCount, 0x15, 0x00, 0x25, 0x01, 0x75, 0x01, 0x95, LedCount, 0x81, 0x02,
            0x85, LedOutId, 0x06, 0x03, 0xFF, 0x09, 0x10, 0x15, 0x00, 0x26, 0xFF, 0x00, 0x75, 0x08, 0x95, LedCount * 3, 0x91, 0x02,
            0xC0]);
    }

    public SimulatedHidDevice HidCmd { get; }
    public SimulatedHidDevice Ssj { get; }
    public SimulatedHidDevice Touch { get; }
    public GlobalConfig RamConfig { get; private set; }
    /// <summary>
    /// Returns a copy, so a test can read flash but can change it only through SaveConfig.
    /// </summary>
    public GlobalConfig FlashConfig { get { lock (_lock) return _flashConfig.Clone(); } }
    /// <summary>
    /// Starts with every HidCommandFeature value; a test can remove entries, and each
    /// GetSupportedFeatures answer copies the list as it stands at that moment.
    /// </summary>
    public List<HidCommandFeature> SupportedFeatures { get; } = [.. Enum.GetValues<HidCommandFeature>()];
    /// <summary>
    /// How long new opens fail after a Reboot command.
    /// </summary>
    public TimeSpan RebootTime { get; set; } = TimeSpan.FromMilliseconds(300);
    /// <summary>
    /// Every accepted LED report in arrival order, with the ID byte included; Leds reads the last
    /// one.
    /// </summary>
    public List<byte[]> LedFrames { get; } = [];
    public List<byte[]> SwitchOutputReports { get; } = [];
    /// <summary>
    /// Every request that parsed, in order, including unsupported ones.
    /// </summary>
    public List<HidCommand> Commands { get; } = [];

    /// <summary>
    /// Returns the three colour bytes of LED index (0 to LedCount - 1) from the latest frame, or
    /// three zeros before any frame arrives; for index 2 it returns bytes 7, 8 and 9, skipping the
    /// ID byte.
    /// </summary>
    public byte[] Leds(int index)
    {
        lock (_lock)
        {
            return LedFrames.Count == 0 ? [0, 0, 0] : LedFrames[^1][(1 + index * 3)..(4 + index * 3)];
        }
    }

    public void SetTouchButton(int index, bool pressed) => SetTouchButtons(index, pressed);

    /// <summary>
    /// Sets or clears one or two bits, then sends the whole state to every stream open on Touch;
    /// with otherIndex null the array holds a null that OfType&lt;int&gt; drops. Example: pressing
    /// 0 and 2 gives state 5 and the report [TouchInId, 5]; releasing 0 then sends [TouchInId, 4].
    /// A report goes out even when no bit changed, and it is lost if no stream is open.
    /// </summary>
    public void SetTouchButtons(int index, bool pressed, int? otherIndex = null)
    {
        lock (_lock)
        {
            foreach (var i in new[] { index, otherIndex }.OfType<int>())
            {
                _touchButtons = (byte)(pressed ? _touchButtons | 1 << i : _touchButtons & ~(1 << i));
            }
            Touch.SendInputReport([TouchInId, _touchButtons]);
        }
    }

    /// <summary>
    /// While this is true, OpenDeviceDirectly throws for all three devices; streams that are
    /// already open stay open.
    /// </summary>
    private bool IsRebooting => DateTime.UtcNow < _rebootedUntil;

    /// <summary>
    /// The initial flash contents; every new instance starts from these values.
    /// </summary>
    private static GlobalConfig NewConfig() => new()
    {
        BmsConfig = new BMSConfig { ChargingLimit = true },
        HmiButtonConfig = new HMIButtonsConfig { VolumeKeysEnabled = true },
        HmiSwitchPortConfig = new HMISwitchPortConfig { HoldToTurnOnTime = 2000, HoldToTurnOffTime = 4000 },
    };

    /// <summary>
    /// Called from a stream's Write. It accepts only the report IDs that belong to the device, and
    /// an LED frame only at exactly 25 bytes. Anything else throws IOException, which reaches the
    /// writer's Write call.
    /// </summary>
    private void OnOutputReport(SimulatedHidDevice device, SimulatedHidStream stream, byte[] report)
    {
        lock (_lock)
        {
            if (device == HidCmd && report[0] == HidCmdOutId)
            {
                // The answer goes only to the stream that wrote the request, whereas
                // SendInputReport reaches every open stream.
                stream.Enqueue(Answer(report));
            }
            else if (device == Touch && report[0] == LedOutId && report.Length == 1 + LedCount * 3)
            {
                // Write hands over a fresh array, so the stored frame keeps the bytes exactly as
                // they were written.
                LedFrames.Add(report);
            }
            else if (device == Ssj && report[0] == SwitchOutId)
            {
                SwitchOutputReports.Add(report);
            }
            else
            {
                throw new IOException("The device refused the report.");
            }
        }
    }

    /// <summary>
    /// Runs under _lock from OnOutputReport. A request holds the ID in byte 0, the protobuf length
    /// in byte 1 and the message from byte 2 on. The answer uses the same layout, zero-padded to 64
    /// bytes, so an encoded answer must fit in 62 bytes.
    /// </summary>
    private byte[] Answer(byte[] request)
    {
        // Stays Success unless the switch or a decode error changes it; Command is echoed only
        // once the request has parsed.
        var response = new HidCmdMessage { ReturnCode = HidCommandReturnCode.Success };
        try
        {
            // A length byte of 5 reads bytes 2 to 6; anything after them is padding and is
            // ignored.
            var message = HidCmdMessage.Parser.ParseFrom(request, 2, request[1]);
            Commands.Add(message.Command);
            response.Command = message.Command;
            switch (message.Command)
            {
                case HidCommand.GetSupportedFeatures:
                    response.SupportedFeatures = new SupportedFeatures { Features = { SupportedFeatures } };
                    break;
                case HidCommand.GetConfig:
                    response.Config = RamConfig.Clone();
                    break;
                // Without a Config the request falls through to default and is answered with
                // UnsupportedCommand.
                case HidCommand.SetConfig when message.Config != null:
                    RamConfig = message.Config.Clone();
                    break;
                case HidCommand.SaveConfig:
                    // With a Config it applies that to RAM first and then saves; without one it
                    // saves the current RAM.
                    RamConfig = message.Config?.Clone() ?? RamConfig;
                    _flashConfig = RamConfig.Clone();
                    break;
                // RAM is reloaded from flash, so unsaved changes are lost; the answer is still
                // queued to the writing stream.
                case HidCommand.Reboot:
                    _rebootedUntil = DateTime.UtcNow + RebootTime;
                    RamConfig = _flashConfig.Clone();
                    break;
                default:
                    response.ReturnCode = HidCommandReturnCode.UnsupportedCommand;
                    break;
            }
        }
        catch (InvalidProtocolBufferException)
        {
            response.ReturnCode = HidCommandReturnCode.ProtobufDecodeError;
        }
        var data = response.ToByteArray();
        var report = new byte[HidCmdReportLength];
        report[0] = HidCmdInId;
        // Fits in one byte because the answer must fit in the 64-byte report.
        report[1] = (byte)data.Length;
        data.CopyTo(report, 2);
        return report;
    }

    /// <summary>
    /// Exposes one top-level collection as a HidSharp device; each opened stream is registered here
    /// so that input reports can be sent to all of them.
    /// </summary>
    internal sealed class SimulatedHidDevice(SimulatedEriskay owner, string name, byte[] reportDescriptor) : HidDevice
    {
        private readonly List<SimulatedHidStream> _streams = [];

        public override string DevicePath => $"sim://eriskay/{name}";
        public override int ProductID => 0x1001;
        public override int VendorID => 0x3706;
        public override int ReleaseNumberBcd => 0x0100;
        /// <summary>
        /// HidSharp parses the raw descriptor to get these lengths.
        /// </summary>
        public override int GetMaxInputReportLength() => GetReportDescriptor().MaxInputReportLength;
        public override int GetMaxOutputReportLength() => GetReportDescriptor().MaxOutputReportLength;
        /// <summary>
        /// Zero because the streams refuse feature reports.
        /// </summary>
        public override int GetMaxFeatureReportLength() => 0;
        public override byte[] GetRawReportDescriptor() => reportDescriptor;
        public override string GetFileSystemName() => DevicePath;
        public override string GetFriendlyName() => $"Eriskay {name}";

        /// <summary>
        /// Fails while the owner is rebooting; otherwise each open gets a new stream, which is
        /// added to the fan-out list.
        /// </summary>
        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            lock (owner._lock)
            {
                if (owner.IsRebooting)
                {
                    throw new IOException("The device is not on the bus.");
                }
                var stream = new SimulatedHidStream(this);
                _streams.Add(stream);
                return stream;
            }
        }

        public void SendInputReport(byte[] report)
        {
            lock (owner._lock)
            {
                foreach (var stream in _streams)
                {
                    stream.Enqueue(report);
                }
            }
        }

        /// <summary>
        /// Routes through the owner, so all three devices share one lock and one state.
        /// </summary>
        public void Write(SimulatedHidStream stream, byte[] report) => owner.OnOutputReport(this, stream, report);

        /// <summary>
        /// Called from the stream's Dispose; after it, SendInputReport no longer reaches that
        /// stream.
        /// </summary>
        public void Close(SimulatedHidStream stream)
        {
            lock (owner._lock)
            {
                _streams.Remove(stream);
            }
        }
    }

    /// <summary>
    /// Each stream has its own FIFO queue of input reports, and Read takes one whole report at a
    /// time.
    /// </summary>
    internal sealed class SimulatedHidStream(SimulatedHidDevice device) : HidStream(device)
    {
        private readonly BlockingCollection<byte[]> _input = [];
        private readonly CancellationTokenSource _closed = new();

        /// <summary>
        /// In milliseconds, as TryTake takes them; Infinite makes Read wait until a report arrives
        /// or the stream is disposed.
        /// </summary>
        public override int ReadTimeout { get; set; } = Timeout.Infinite;
        public override int WriteTimeout { get; set; } = Timeout.Infinite;

        public void Enqueue(byte[] report) => _input.Add(report);

        public override int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                // A timeout throws TimeoutException; disposal cancels the token, and the resulting
                // OperationCanceledException becomes an IOException below.
                if (!_input.TryTake(out var report, ReadTimeout, _closed.Token))
                {
                    throw new TimeoutException();
                }
                // A buffer shorter than the report receives only its first count bytes, and the
                // rest of that report is dropped.
                var length = Math.Min(count, report.Length);
                Array.Copy(report, 0, buffer, offset, length);
                return length;
            }
            catch (OperationCanceledException)
            {
                throw new IOException("The stream is closed.");
            }
        }

        /// <summary>
        /// The range copies the bytes into a new array before routing them.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count) => device.Write(this, buffer[offset..(offset + count)]);

        public override void GetFeature(byte[] buffer, int offset, int count) => throw new IOException("No feature reports.");
        public override void SetFeature(byte[] buffer, int offset, int count) => throw new IOException("No feature reports.");

        /// <summary>
        /// The flag check makes a second Dispose skip the cleanup. Removal from the device comes
        /// before Cancel, and Cancel wakes any Read blocked in TryTake.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_closed.IsCancellationRequested)
            {
                device.Close(this);
                _closed.Cancel();
            }
            base.Dispose(disposing);
        }
    }
}
