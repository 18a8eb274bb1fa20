/*
 * Stand-in for a Lake Bluetooth LE switch interface, as Windows' Bluetooth LE API hands it to
 * SyreVan.LakeLib through ISLBluetoothLEDevice / ISLBluetoothService / ISLGattCharacteristic.
 * It keeps its own GATT state (switch ports, configuration, wake request, firmware version) and
 * answers what the caller writes as the device does: GAIA v2 commands on the command
 * characteristic, upgrade notifications on the response characteristic, and RWCP on the data
 * characteristic (one acknowledgement per data segment, a GAP naming the last good sequence when a
 * segment is missing). The upgrade file is read section by section (8-byte id, big-endian length,
 * body) up to its footer section, the way the device asks for it with DATA_BYTES_REQ.
 */
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Model;

namespace SyreVan.LakeLib.Tests;

internal sealed class SimulatedLakeDevice : ISLBluetoothLEDevice
{
    /// <summary>
    /// Section ids are eight ASCII characters, exactly filling the id field of a section's 12-byte
    /// header.
    /// </summary>
    public const string HeaderId = "APPUHDR5";
    public const string FooterId = "APPUPFTR";
    /// <summary>
    /// Each incoming GAIA command must carry this vendor id, or it gets a status-1 acknowledgement.
    /// Every packet sent on the response characteristic carries it too.
    /// </summary>
    private const ushort VendorV2 = 0x000A;
    private const byte ProtocolVersion = 3;

    /// <summary>
    /// The GAIA and RWCP write handlers, SetSwitch and the end of a reboot take this lock. Each
    /// handler raises its replies synchronously inside the write call, so the host sees them before
    /// the write's completed task returns.
    /// </summary>
    private readonly object _lock = new();
    private readonly List<SimulatedService> _services = [];
    private readonly SimulatedCharacteristic _switch, _config, _wake, _firmwareVersion;
    private readonly SimulatedCharacteristic _gaiaCommand, _gaiaResponse, _gaiaData;
    /// <summary>
    /// Only reported through GetMaxPduSize; the simulated characteristics accept writes of any
    /// length.
    /// </summary>
    private readonly ushort _maxPduSize;

    // Switch ports: pressed, inserted, simulation enabled, simulated press (one bit per port).
    private readonly byte[] _switchState = [0, 0b11, 0, 0];

    // Upgrade state, kept across links and reboots like the device's persistent store.
    private byte[] _syncId = [0, 0, 0, 0];
    /// <summary>
    /// Moves Start → Validate → Reboot → PostReboot → Commit and returns to Start only through
    /// ResetUpgrade. A guarded control request whose resume point doesn't match falls through to
    /// the unexpected-message error.
    /// </summary>
    private GaiaUpdateResumePoint _resumePoint = GaiaUpdateResumePoint.Start;
    /// <summary>
    /// Upgrade file bytes in arrival order, section headers included; its length is the skip offset
    /// offered when data is requested after START_DATA_REQ.
    /// </summary>
    private readonly MemoryStream _received = new();
    /// <summary>
    /// Offset in _received where the section being read ends; it equals _received.Length at a
    /// section boundary.
    /// </summary>
    private long _sectionEnd;
    private bool _footerRequested;
    /// <summary>
    /// Bytes still owed for the last DATA_BYTES_REQ. It is kept across a link loss, so a resumed
    /// transfer asks only for the remainder.
    /// </summary>
    private uint _pendingBytes;
    private byte[]? _pendingImage;
    /// <summary>
    /// Set by VmUpgradeConnect and cleared by a reboot; while false, VmUpgradeControl is refused
    /// with status 1.
    /// </summary>
    private bool _upgradeConnected;

    // RWCP receiver
    private int _expectedSequence = -1;
    /// <summary>
    /// Limits the receiver to one GAP per run of out-of-order segments; an in-order segment, reset
    /// or synchronise clears it.
    /// </summary>
    private bool _gapReported;
    /// <summary>
    /// Counts every data segment ever written, lost ones and resends included, and is never reset.
    /// LostDataSegments numbers are therefore positions over the device's lifetime, not within one
    /// transfer.
    /// </summary>
    private int _dataSegmentsSeen;

    public SimulatedLakeDevice(int configLength = 4, bool legacyGaia = false, ushort maxPduSize = 64)
    {
        Config = configLength == 3 ? [0, 0, 0] : new byte[configLength];
        _maxPduSize = maxPduSize;
        _switch = new(LakeServiceGuids.LakeSwitchCharacteristic, () => _switchState.ToArray());
        // A config write stores the written array itself; reads hand out copies of it.
        _config = new(LakeServiceGuids.LakeConfigCharacteristic, () => Config.ToArray(), data => Config = data);
        // Only the first written byte is kept; reads return an empty array.
        _wake = new(LakeServiceGuids.LakeWakeCharacteristic, () => [], data => LastWakeRequest = (LakeWakeRequest)data[0]);
        // Read as the ASCII text of Version.ToString, e.g. "1.0" before any upgrade.
        _firmwareVersion = new(LakeServiceGuids.FirmwareVersionCharacteristic, () => Encoding.ASCII.GetBytes(FirmwareVersion.ToString()));
        _services.Add(new(LakeServiceGuids.LakeService, _switch, _config, _wake));
        _services.Add(new(LakeServiceGuids.DeviceInfoService, _firmwareVersion));

        // Only the GUIDs differ between the two GAIA variants; both get the same handlers.
        var gaiaIds = legacyGaia ? LakeServiceGuids.LegacyGaiaServiceIds : LakeServiceGuids.GaiaServiceIds;
        _gaiaCommand = new(gaiaIds.Command, () => [], OnGaiaCommand);
        _gaiaResponse = new(gaiaIds.Response, () => []);
        _gaiaData = new(gaiaIds.Data, () => [], OnRWCPSegment);
        _services.Add(new(gaiaIds.Service, _gaiaCommand, _gaiaResponse, _gaiaData));
    }

    public byte[] Config { get; private set; }
    public LakeWakeRequest? LastWakeRequest { get; private set; }
    public Version FirmwareVersion { get; private set; } = new(1, 0);
    public byte[]? InstalledImage { get; private set; }
    /// <summary>
    /// False only from a TRANSFER_COMPLETE_REQ until the reboot delay has passed.
    /// </summary>
    public bool IsConnected { get; private set; } = true;
    public GaiaUpdateResumePoint ResumePoint => _resumePoint;
    /// <summary>
    /// Below 20, UPGRADE_START_REQ fails with ErrorBatteryLow; exactly 20 passes.
    /// </summary>
    public int BatteryPercent { get; set; } = 80;
    public TimeSpan RebootTime { get; set; } = TimeSpan.FromSeconds(1.5);
    /// <summary>Data segments (counted from 1) that are lost on the air once.</summary>
    public HashSet<int> LostDataSegments { get; } = [];
    /// <summary>Upgrade control requests that are lost on the air once: neither acknowledged nor handled.</summary>
    public HashSet<UpdateControlOperations> LostControlRequests { get; } = [];
    /// <summary>
    /// Not cleared by ResetUpgrade, so a test can see whether a resumed transfer resent data.
    /// </summary>
    public long BytesReceived { get; private set; }
    /// <summary>
    /// Records each request that reached OnUpgradeControl, including ones answered with an error.
    /// Lost requests and those refused before VmUpgradeConnect are not recorded.
    /// </summary>
    public List<UpdateControlOperations> ControlRequests { get; } = [];

    public void SetSwitch(int port, bool pressed)
    {
        lock (_lock)
        {
            // Only byte 0 changes, e.g. pressing port 1 with nothing pressed gives 0b10. The full
            // four-byte state is then notified.
            _switchState[0] = (byte)(pressed ? _switchState[0] | 1 << port : _switchState[0] & ~(1 << port));
            _switch.Notify(_switchState.ToArray());
        }
    }

    public Task<List<ISLBluetoothService>> GetServices(string caller = null) =>
        Task.FromResult(IsConnected ? _services.Cast<ISLBluetoothService>().ToList() : []);

    public Task<ISLBluetoothService> GetService(Guid serviceId, string caller = null) =>
        Task.FromResult<ISLBluetoothService>(IsConnected ? _services.FirstOrDefault(s => s.Uuid == serviceId) : null);

    /// <summary>
    /// While rebooting, GetService gives null, which this turns into a null characteristic instead
    /// of an exception.
    /// </summary>
    public async Task<ISLGattCharacteristic> GetCharacteristic(Guid serviceId, Guid characteristicId, string caller = null) =>
        await ((await GetService(serviceId, caller))?.GetCharacteristic(characteristicId, caller) ?? Task.FromResult<ISLGattCharacteristic>(null));

    public Task<ushort> GetMaxPduSize() => Task.FromResult(_maxPduSize);

    public void Dispose()
    {
    }

    private void OnGaiaCommand(byte[] packet)
    {
        lock (_lock)
        {
            // A packet is a big-endian vendor id, a big-endian command id, then the payload from
            // byte 4.
            var vendor = BinaryPrimitives.ReadUInt16BigEndian(packet);
            var command = (V2Commands)BinaryPrimitives.ReadUInt16BigEndian(packet.AsSpan(2));
            var payload = packet[4..];
            if (vendor != VendorV2)
            {
                Acknowledge(command, 1);
                return;
            }

            switch (command)
            {
                case V2Commands.GetAPIVersion:
                    Acknowledge(command, 0, ProtocolVersion, 2, 0);
                    break;
                case V2Commands.RegisterNotification:
                case V2Commands.SetDataEndPointMode:
                    Acknowledge(command, 0);
                    break;
                case V2Commands.VmUpgradeConnect:
                    _upgradeConnected = true;
                    Acknowledge(command, 0);
                    break;
                // Guards are tried in order: a listed operation is removed from the set and
                // dropped unacknowledged even when the upgrade isn't connected. A repeat of it is
                // handled normally.
                case V2Commands.VmUpgradeControl when LostControlRequests.Remove((UpdateControlOperations)payload[0]):
                    break;
                case V2Commands.VmUpgradeControl when _upgradeConnected:
                    Acknowledge(command, 0);
                    // The control payload is the operation byte, two skipped bytes, then the data.
                    // The acknowledgement goes out before the operation's own notification.
                    OnUpgradeControl((UpdateControlOperations)payload[0], payload[3..]);
                    break;
                default:
                    Acknowledge(command, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs under the lock from OnGaiaCommand and answers on the response characteristic.
    /// UPGRADE_ERROR_RES only gets recorded, and UPGRADE_TRANSFER_COMPLETE_REQ starts a reboot
    /// instead of replying.
    /// </summary>
    private void OnUpgradeControl(UpdateControlOperations operation, byte[] data)
    {
        ControlRequests.Add(operation);
        switch (operation)
        {
            case UpdateControlOperations.UPGRADE_SYNC_REQ:
                // A repeated id keeps the received bytes and resume point, which is how a dropped
                // transfer resumes. A new id wipes them and is stored.
                if (!data.SequenceEqual(_syncId))
                {
                    ResetUpgrade();
                    _syncId = data;
                }
                Notify(UpdateControlOperations.UPGRADE_SYNC_CFM, [(byte)_resumePoint, .. _syncId, ProtocolVersion]);
                break;
            case UpdateControlOperations.UPGRADE_START_REQ:
                if (BatteryPercent < 20)
                {
                    NotifyError(UpdateResponseCodes.ErrorBatteryLow);
                    break;
                }
                Notify(UpdateControlOperations.UPGRADE_START_CFM, [0]);
                break;
            case UpdateControlOperations.UPGRADE_START_DATA_REQ when _resumePoint == GaiaUpdateResumePoint.Start:
                // E.g. after a link loss holding a 12-byte section header plus 5 of its 12-byte
                // body, this asks for the remaining 7 bytes with skip 17.
                RequestNextBytes((uint)_received.Length);
                break;
            case UpdateControlOperations.UPGRADE_VALIDATE_REQ when _resumePoint == GaiaUpdateResumePoint.Validate:
                var image = _received.ToArray();
                // Passes when the last four bytes of the MD5 of everything received, header and
                // footer sections included, equal the sync id. On failure the resume point stays
                // Validate.
                if (!MD5.HashData(image).Skip(12).SequenceEqual(_syncId))
                {
                    NotifyError(UpdateResponseCodes.ErrorOEMValidationFailedFooter);
                    break;
                }
                _pendingImage = image;
                _resumePoint = GaiaUpdateResumePoint.Reboot;
                Notify(UpdateControlOperations.UPGRADE_VALIDATE_CFM, [0, 0]);
                break;
            // Data not starting with 0 falls to the default error. Reboot is not awaited, so the
            // device stays disconnected for RebootTime after this returns.
            case UpdateControlOperations.UPGRADE_TRANSFER_COMPLETE_REQ when _resumePoint == GaiaUpdateResumePoint.Reboot && data is [0, ..]:
                _resumePoint = GaiaUpdateResumePoint.PostReboot;
                _ = Reboot();
                break;
            case UpdateControlOperations.UPGRADE_COMMIT_REQ when _resumePoint == GaiaUpdateResumePoint.PostReboot:
                _resumePoint = GaiaUpdateResumePoint.Commit;
                Notify(UpdateControlOperations.UPGRADE_COMMIT_CFM, [0]);
                break;
            case UpdateControlOperations.UPGRADE_IN_PROGRESS_REQ when _resumePoint == GaiaUpdateResumePoint.Commit:
                // The version comes from the image's header section. Sync id and transfer state
                // are cleared, while the installed image and version remain.
                InstalledImage = _pendingImage;
                FirmwareVersion = ReadImageVersion(InstalledImage!);
                _syncId = [0, 0, 0, 0];
                ResetUpgrade();
                Notify(UpdateControlOperations.UPGRADE_TRANSFER_COMPLETE_IND, []);
                break;
            // Host error responses are acknowledged and recorded but change nothing.
            case UpdateControlOperations.UPGRADE_ERROR_RES:
                break;
            case UpdateControlOperations.UPGRADE_ABORT_REQ:
                // Abort clears the transfer state but keeps the sync id.
                ResetUpgrade();
                Notify(UpdateControlOperations.UPGRADE_ABORT_CFM, []);
                break;
            // Also reached by guarded cases whose state or data doesn't match, e.g. START_DATA_REQ
            // once validation is reached.
            default:
                NotifyError(UpdateResponseCodes.ErrorUnexpectedLoaderMessage);
                break;
        }
    }

    /// <summary>
    /// Leaves the sync id, BytesReceived, InstalledImage, the upgrade connection and the RWCP
    /// receiver alone; the sync handler stores its new id after calling this.
    /// </summary>
    private void ResetUpgrade()
    {
        _resumePoint = GaiaUpdateResumePoint.Start;
        _received.SetLength(0);
        _sectionEnd = 0;
        _footerRequested = false;
        _pendingBytes = 0;
        _pendingImage = null;
    }

    /// <summary>
    /// Asks for the rest of the current request, else the next section's header, else the body of the
    /// header just read. The offset tells the host how many bytes to skip of what it has not sent on
    /// this link: on a resumed transfer, all that the device already holds.
    /// </summary>
    private void RequestNextBytes(uint skip = 0)
    {
        // A nonzero remainder is asked for again unchanged, which happens only when START_DATA_REQ
        // arrives mid-request.
        if (_pendingBytes == 0)
        {
            if (_received.Length == _sectionEnd)
            {
                _pendingBytes = 12;
            }
            else
            {
                // Exactly the 12 header bytes lie past _sectionEnd here. For a CreateUpgradeFile
                // file with 100 data bytes, _sectionEnd goes 0 → 24 → 136 → 164, the file length.
                var header = _received.ToArray()[(int)_sectionEnd..];
                var length = BinaryPrimitives.ReadUInt32BigEndian(header.AsSpan(8));
                // Reassigned at each header read; the footer is read last, so it stays set.
                _footerRequested = Encoding.ASCII.GetString(header, 0, 8) == FooterId;
                _sectionEnd += 12 + length;
                _pendingBytes = length;
            }
        }
        var data = new byte[8];
        BinaryPrimitives.WriteUInt32BigEndian(data, _pendingBytes);
        // Calls from OnFirmwareData pass skip 0.
        BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(4), skip);
        Notify(UpdateControlOperations.UPGRADE_DATA_BYTES_REQ, data);
    }

    private void OnFirmwareData(byte[] data)
    {
        // The first byte of the firmware part is dropped; the rest is stored.
        var bytes = data[1..];
        _received.Write(bytes);
        BytesReceived += bytes.Length;
        // Min keeps the unsigned remainder from wrapping when a segment carries more than was
        // asked.
        _pendingBytes -= (uint)Math.Min(_pendingBytes, bytes.Length);
        if (_pendingBytes > 0)
        {
            return;
        }
        // The flag is set once the footer's header is read, but the transfer stops only after its
        // body arrives. No DATA_BYTES_REQ follows; the next step is the host's VALIDATE_REQ.
        if (_footerRequested && _received.Length == _sectionEnd)
        {
            _resumePoint = GaiaUpdateResumePoint.Validate;
            return;
        }
        RequestNextBytes();
    }

    private void OnRWCPSegment(byte[] segment)
    {
        lock (_lock)
        {
            // Top two bits give the operation, the low six a sequence from 0 to 63. Reset,
            // synchronise and in-order data are echoed back as acknowledgements.
            var opCode = segment[0] & 0b11000000;
            var sequence = segment[0] & 0b00111111;
            switch (opCode)
            {
                case 0b10000000: // reset
                    _expectedSequence = -1;
                    _gapReported = false;
                    _gaiaData.Notify([segment[0]]);
                    break;
                case 0b01000000: // synchronise
                    // Synchronising at 63 makes 0 the next expected sequence.
                    _expectedSequence = (sequence + 1) % 64;
                    _gapReported = false;
                    _gaiaData.Notify([segment[0]]);
                    break;
                case 0: // data
                    // The counter moves before the lookup, so a lost segment still takes a number.
                    // Since it is removed from the set, its resend is delivered.
                    if (LostDataSegments.Remove(++_dataSegmentsSeen))
                    {
                        return;
                    }
                    // Out-of-order segments are discarded, not buffered, so the host must resend
                    // from the gap. Before any synchronise, -1 matches no sequence.
                    if (sequence != _expectedSequence)
                    {
                        if (!_gapReported)
                        {
                            _gapReported = true;
                            // Reports the last in-order sequence, wrapped: expecting 0 gives 63,
                            // expecting 10 gives 9.
                            _gaiaData.Notify([(byte)(0b11000000 | (_expectedSequence + 63) % 64)]);
                        }
                        return;
                    }
                    _gapReported = false;
                    _expectedSequence = (sequence + 1) % 64;
                    _gaiaData.Notify([segment[0]]);
                    var packet = segment[1..];
                    // Byte 4 holds the update operation and firmware data starts at byte 7.
                    // In-order segments of other commands are acknowledged and ignored.
                    if ((V2Commands)BinaryPrimitives.ReadUInt16BigEndian(packet.AsSpan(2)) == V2Commands.VmUpgradeRWCPData
                        && (UpdateControlOperations)packet[4] == UpdateControlOperations.UPGRADE_DATA_BYTES_IND)
                    {
                        OnFirmwareData(packet[7..]);
                    }
                    break;
            }
        }
    }

    private async Task Reboot()
    {
        // Runs synchronously inside the caller's lock up to the delay.
        IsConnected = false;
        await Task.Delay(RebootTime);
        lock (_lock)
        {
            // The host must then register for notifications and send VmUpgradeConnect again;
            // upgrade and RWCP state survive the reboot.
            foreach (var characteristic in _services.SelectMany(s => s.Characteristics))
            {
                characteristic.IsNotifying = false;
            }
            _upgradeConnected = false;
            IsConnected = true;
        }
    }

    private static Version ReadImageVersion(byte[] image)
    {
        // The header section's body: 8-byte variant, then big-endian major and minor.
        return new Version(BinaryPrimitives.ReadUInt16BigEndian(image.AsSpan(20)), BinaryPrimitives.ReadUInt16BigEndian(image.AsSpan(22)));
    }

    private void Acknowledge(V2Commands command, params byte[] payload)
    {
        var packet = new byte[4 + payload.Length];
        BinaryPrimitives.WriteUInt16BigEndian(packet, VendorV2);
        // The reply repeats the command id with its top bit set; the first payload byte is the
        // status, 0 or 1 here.
        BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)((ushort)command | 0x8000));
        payload.CopyTo(packet, 4);
        _gaiaResponse.Notify(packet);
    }

    private void Notify(UpdateControlOperations operation, byte[] data)
    {
        // 8-byte header: vendor, command, fixed 0x12, operation, 16-bit data length. An 8-byte
        // DATA_BYTES_REQ body gives a 16-byte packet.
        var packet = new byte[8 + data.Length];
        BinaryPrimitives.WriteUInt16BigEndian(packet, VendorV2);
        BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)V2Commands.EventNotification);
        packet[4] = 0x12;
        packet[5] = (byte)operation;
        BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(6), (ushort)data.Length);
        data.CopyTo(packet, 8);
        _gaiaResponse.Notify(packet);
    }

    private void NotifyError(UpdateResponseCodes code)
    {
        var data = new byte[2];
        BinaryPrimitives.WriteUInt16BigEndian(data, (ushort)code);
        Notify(UpdateControlOperations.UPGRADE_ERROR_IND, data);
    }

    /// <summary>Builds an upgrade file: a header section carrying the version, the data sections, a footer.</summary>
    public static byte[] CreateUpgradeFile(Version version, int dataLength, int seed = 1)
    {
        // The seed fixes the data bytes; files are 64 + dataLength bytes: header section 24, data
        // 12 + dataLength, footer 28.
        var random = new Random(seed);
        var body = new byte[dataLength];
        random.NextBytes(body);
        var header = new byte[12];
        Encoding.ASCII.GetBytes("LAKEVAR1").CopyTo(header, 0);
        // Version parts are cut to the 16 bits ReadImageVersion reads back.
        BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(8), (ushort)version.Major);
        BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(10), (ushort)version.Minor);
        return [.. Section(HeaderId, header), .. Section("PARTDATA", body), .. Section(FooterId, new byte[16])];

        static byte[] Section(string id, byte[] content)
        {
            // Ids must be 8 ASCII characters, or id and length would overlap.
            var section = new byte[12 + content.Length];
            Encoding.ASCII.GetBytes(id).CopyTo(section, 0);
            BinaryPrimitives.WriteUInt32BigEndian(section.AsSpan(8), (uint)content.Length);
            content.CopyTo(section, 12);
            return section;
        }
    }

    private sealed class SimulatedService(Guid uuid, params SimulatedCharacteristic[] characteristics) : ISLBluetoothService
    {
        public Guid Uuid { get; } = uuid;
        public SimulatedCharacteristic[] Characteristics { get; } = characteristics;

        public Task<ISLGattCharacteristic> GetCharacteristic(Guid characteristicId, string caller = null) =>
            Task.FromResult<ISLGattCharacteristic>(Characteristics.FirstOrDefault(c => c.Uuid == characteristicId));
    }

    private sealed class SimulatedCharacteristic(Guid uuid, Func<byte[]> read, Action<byte[]>? write = null) : ISLGattCharacteristic
    {
        public Guid Uuid { get; } = uuid;
        public bool IsNotifying { get; set; }

        public event EventHandler<SLGattValueChangedEventArgs>? ValueChanged;

        public void Notify(byte[] value)
        {
            // Notifications before RegisterForNotifications, or after a reboot clears IsNotifying,
            // are dropped, not queued.
            if (IsNotifying)
            {
                ValueChanged?.Invoke(this, new SLGattValueChangedEventArgs(value));
            }
        }

        public Task<byte[]> ReadBytesAsync() => Task.FromResult(read());
        public Task<string?> ReadStringAsync() => Task.FromResult<string?>(Encoding.ASCII.GetString(read()));

        public Task<bool> RegisterForNotifications()
        {
            IsNotifying = true;
            return Task.FromResult(true);
        }

        /// <summary>
        /// withResponse is ignored; both kinds run the handler synchronously.
        /// </summary>
        public Task<bool> WriteValueAsync(byte[] data, bool withResponse = true) => WriteValueWithResultAsync(data);

        public Task<bool> WriteValueWithResultAsync(byte[] data)
        {
            // Characteristics built without a write function report false and change nothing.
            if (write == null)
            {
                return Task.FromResult(false);
            }
            write(data);
            return Task.FromResult(true);
        }
    }
}
