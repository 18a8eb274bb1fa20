/*
 * Drives the Lake switch library against a simulated device. It covers service discovery and
 * switch events, the config characteristic, firmware updates over the Gaia update protocol with
 * data carried by RWCP, and the packet formats underneath. Firmware tests build an upgrade file
 * and hand it to a simulated link or a folder provider. They then run UpdateFirmware and inspect
 * what the device recorded: version, installed image, resume point, bytes received and control
 * requests. The lower-level tests work on RWCPSendDataRequest and the Gaia parsers directly with
 * hand-built byte arrays.
 */
using SyreVan.LakeLib.Gaia;
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Gaia.Utils;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.RWCP;
using SyreVan.LakeLib.Services;
using SyreVan.LakeLib.Utils;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Tests;

public class LakeLibTests
{
    /// <summary>
    /// Discards all log output; it is passed wherever the library takes a logger.
    /// </summary>
    private static readonly ILogger Log = Serilog.Core.Logger.None;

    /// <summary>
    /// Builds a fresh simulated device and a link whose Firmware is the generated upgrade file, so
    /// the link can serve as its own firmware source in UpdateFirmware. length sets the file size
    /// in bytes.
    /// </summary>
    private static (SimulatedLakeDevice Device, SimulatedLakeDeviceLink Link, byte[] File) CreateUpdate(Version version, int length = 3000)
    {
        var device = new SimulatedLakeDevice();
        var file = SimulatedLakeDevice.CreateUpgradeFile(version, length);
        return (device, new SimulatedLakeDeviceLink(device) { Firmware = new FirmwareInfo(file, version) }, file);
    }

    [Fact]
    public async Task Connect_FindsTheLakeServicesAndReportsSwitchPresses()
    {
        var device = new SimulatedLakeDevice();
        var services = (await device.GetServices()).Select(s => s.Uuid).ToList();
        // Every required Lake service must be among those the device offers.
        Assert.True(LakeServiceGuids.RequiredServices.All(services.Contains));

        var events = new List<(int, bool)>();
        using var switches = await LakeSwitches.CreateLakeSwitchListener(device, e => events.Add((e.SwitchId, e.IsPressed)), Log);
        Assert.NotNull(switches);

        // The repeated press of switch 1 produces no second event, because only changes of state
        // are reported.
        device.SetSwitch(1, true);
        device.SetSwitch(1, true);
        device.SetSwitch(0, true);
        device.SetSwitch(1, false);

        Assert.Equal([(1, true), (0, true), (1, false)], events);
    }

    [Fact]
    public async Task Config_IsReadChangedAndWrittenInTheDevicesLength()
    {
        // The device holds a 4-byte config. That same length is read back and used when the change
        // is serialized.
        var device = new SimulatedLakeDevice(configLength: 4);
        var characteristic = await device.GetCharacteristic(LakeServiceGuids.LakeService, LakeServiceGuids.LakeConfigCharacteristic);
        await characteristic.WriteValueAsync([0, 0, 0, 1]);

        var bytes = await characteristic.ReadBytesAsync();
        var config = LakeConfigUtils.DeserializeLakeConfig(bytes, Log)!;
        Assert.Equal(LakeCfgSwitchMode.Keyboard, config.SwitchMode);

        // A record copy that changes only Charger and Tones, so SwitchMode and the factory-reset
        // field keep the values read.
        var changed = config with { Charger = LakeCfgCharger.Data, Tones = LakeCfgTones.Disabled };
        await characteristic.WriteValueAsync(changed.TrySerializeLakeConfig(bytes.Length, Log)!);

        Assert.Equal([0, 1, 1, 1], device.Config);
    }

    [Fact]
    public void Config_OlderDevicesHaveNoSwitchModeAndUnknownLengthsAreRefused()
    {
        // A 3-byte config has no switch mode, so SwitchMode reads as null.
        var config = LakeConfigUtils.DeserializeLakeConfig([1, 1, 0], Log)!;
        Assert.Equal(new LakeConfig(LakeCfgFactoryReset.Request, LakeCfgCharger.Data, LakeCfgTones.Enabled, null), config);
        // Serializing to 3 bytes drops the SwitchMode that was set and gives back the original
        // three bytes.
        Assert.Equal([1, 1, 0], (config with { SwitchMode = LakeCfgSwitchMode.Keyboard }).TrySerializeLakeConfig(3, Log));

        // A 2-byte config, and serializing with no length or with a length of 5, all give null
        // instead of throwing.
        Assert.Null(LakeConfigUtils.DeserializeLakeConfig([0, 1], Log));
        Assert.Null(config.TrySerializeLakeConfig(null, Log));
        Assert.Null(config.TrySerializeLakeConfig(5, Log));
    }

    [Fact]
    public async Task FirmwareUpdate_TransfersValidatesRebootsAndCommits()
    {
        var (device, link, file) = CreateUpdate(new Version(1, 4));
        var progress = new List<double>();

        // The progress callback records each reported fraction.
        Assert.True(await link.UpdateFirmware(link, p => progress.Add(p.Progress), Log));

        Assert.Equal(new Version(1, 4), device.FirmwareVersion);
        Assert.Equal(file, device.InstalledImage);
        // After the commit, the device's resume point is back at Start.
        Assert.Equal(GaiaUpdateResumePoint.Start, device.ResumePoint);
        // The first report equals the connection share of the bar. Later reports never fall by
        // more than 1e-9 from one to the next and end at 0.99 or more.
        Assert.Equal(GaiaConstants.ConnectionFraction, progress[0], 3);
        Assert.True(progress[^1] >= 0.99);
        Assert.All(progress.Zip(progress.Skip(1)), pair => Assert.True(pair.Second >= pair.First - 1e-9, $"{pair.First} -> {pair.Second}"));
    }

    [Fact]
    public async Task FirmwareUpdate_InstallsTheNewestFirmwareFileOfTheFolder()
    {
        var folder = Directory.CreateTempSubdirectory("lake-firmware-").FullName;
        try
        {
            // 1.10 must win over 1.9. That holds only when names are compared as versions, since
            // as text "1.10" sorts before "1.9".
            var newest = SimulatedLakeDevice.CreateUpgradeFile(new Version(1, 10), 800);
            File.WriteAllBytes(Path.Combine(folder, "Lake-1.9.bin"), SimulatedLakeDevice.CreateUpgradeFile(new Version(1, 9), 800));
            File.WriteAllBytes(Path.Combine(folder, "Lake-1.10.bin"), newest);
            // A .bin file with no version in its name is ignored.
            File.WriteAllBytes(Path.Combine(folder, "notes.bin"), [1, 2, 3]);
            var device = new SimulatedLakeDevice();

            Assert.True(await new SimulatedLakeDeviceLink(device).UpdateFirmware(new FolderFirmwareProvider(folder), null, Log));

            Assert.Equal(new Version(1, 10), device.FirmwareVersion);
            Assert.Equal(newest, device.InstalledImage);
            // A folder that does not exist yields null instead of throwing.
            Assert.Null(await new FolderFirmwareProvider(Path.Combine(folder, "none")).GetLatestFirmware());
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task FirmwareFolder_WithoutAVersionedFileOffersNone()
    {
        var folder = Directory.CreateTempSubdirectory("lake-firmware-").FullName;
        try
        {
            // The only file has no version in its name, so the provider has nothing to offer.
            File.WriteAllBytes(Path.Combine(folder, "Lake.bin"), SimulatedLakeDevice.CreateUpgradeFile(new Version(1, 4), 800));

            Assert.Null(await new FolderFirmwareProvider(folder).GetLatestFirmware());
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task FirmwareUpdate_ResumesFromTheDevicesPointAfterALostRequest()
    {
        var (device, link, file) = CreateUpdate(new Version(2, 0), 1000);
        // The device drops the validate request, so the link has to resynchronise and carry on
        // from the device's point.
        device.LostControlRequests.Add(UpdateControlOperations.UPGRADE_VALIDATE_REQ);

        Assert.True(await link.UpdateFirmware(link, null, Log));

        // The retry synchronised at the Validate point: no byte was sent twice.
        Assert.Equal(file.Length, device.BytesReceived);
        Assert.Equal(new Version(2, 0), device.FirmwareVersion);
    }

    [Fact]
    public async Task FirmwareUpdate_DeviceErrorIsConfirmedAndTheUpgradeAborted()
    {
        var (device, link, _) = CreateUpdate(new Version(1, 5), 500);
        // The low battery makes the simulated device refuse the update, so UpdateFirmware returns
        // false.
        device.BatteryPercent = 10;

        Assert.False(await link.UpdateFirmware(link, null, Log));

        // The device records two error responses and two abort requests. The firmware stays at its
        // starting version of 1.0.
        Assert.Equal(2, device.ControlRequests.Count(o => o == UpdateControlOperations.UPGRADE_ERROR_RES));
        Assert.Equal(2, device.ControlRequests.Count(o => o == UpdateControlOperations.UPGRADE_ABORT_REQ));
        Assert.Equal(new Version(1, 0), device.FirmwareVersion);
    }

    [Fact]
    public async Task Rwcp_LostDataSegmentsAreResentAfterTheGap()
    {
        var (device, link, file) = CreateUpdate(new Version(1, 6), 2500);
        // Segments 3, 20 and 21 are lost in transit. The installed image still matches the file,
        // so each of them was sent again.
        device.LostDataSegments.UnionWith([3, 20, 21]);

        Assert.True(await link.UpdateFirmware(link, null, Log));

        Assert.Equal(file, device.InstalledImage);
    }

    [Fact]
    public async Task Gaia_FallsBackToTheLegacyServiceAndReadsTheApiVersion()
    {
        // legacyGaia makes the device offer the legacy Gaia service, which Initialize has to fall
        // back to.
        var device = new SimulatedLakeDevice(legacyGaia: true);

        using var gaia = await GaiaServiceComunication.Initialize(device, Log);

        Assert.NotNull(gaia);
        Assert.Equal(new Version(2, 0), await gaia!.GetApiVersion());
    }

    [Fact]
    public void Rwcp_GapRequeuesTheUnacknowledgedSegmentsAndHalvesTheWindow()
    {
        // The window starts at RWCP_WINDOW_MAX, and the Synchronize segment is created before any
        // data is queued.
        var request = new RWCPSendDataRequest(Log, RWCPConstants.RWCP_WINDOW_MAX);
        request.CreateNextSegment(RWCPOpCode.Synchronize);
        for (var i = 0; i < 20; i++)
        {
            request.EnqueueDataToSend([(byte)i]);
        }
        var sent = new List<RWCPSegment>();
        while (request.TryDequeueDataToSend(out var segment))
        {
            sent.Add(segment);
        }
        // Of the 20 queued segments, only 15 are handed out before the window is full.
        Assert.Equal(15, sent.Count);
        Assert.True(request.IsSentDataQueueFull);

        // The first data segment is acknowledged by echoing it back with an empty payload. A Gap
        // at that same sequence then marks the other 14 for resending.
        Assert.True(request.HandleResponse(sent[0] with { Payload = [] }));
        Assert.True(request.HandleResponse(new RWCPSegment(RWCPOpCode.Gap, sent[0].Sequence, [])));

        Assert.Equal(14, request.ResentPackets);
        var resent = new List<RWCPSegment>();
        while (request.TryDequeueDataToSend(out var segment))
        {
            resent.Add(segment);
        }
        // Only 7 of those 14 come out now, because the window has halved. They are sent[1] to
        // sent[7], in their original order.
        Assert.Equal(sent.Skip(1).Take(7), resent);
    }

    [Fact]
    public void Rwcp_SequenceNumbersWrapAtSixtyFourAndHeadersSplitOpcodeAndSequence()
    {
        var request = new RWCPSendDataRequest(Log, RWCPConstants.RWCP_WINDOW_MAX);
        // A new request gives its first segment sequence 1, so the 63rd gets 63 and the 64th wraps
        // to 0.
        var sequences = Enumerable.Range(0, 65).Select(_ => request.CreateNextSegment(RWCPOpCode.Data).Sequence).ToList();
        Assert.Equal(63, sequences[62]);
        Assert.Equal(0, sequences[63]);

        var bytes = new RWCPSegment(RWCPOpCode.Gap, 37, [9]).ToBytes();
        // A single header byte holds the Gap opcode in its top bits together with the six-bit
        // sequence 37, followed by the payload byte.
        Assert.Equal([0xC0 | 37, 9], bytes);
        Assert.True(bytes.TryParseRWCPSegment(out var parsed, Log));
        Assert.Equal((RWCPOpCode.Gap, (byte)37), (parsed!.OpCode, parsed.Sequence));
        // An empty array has no header byte and is refused.
        Assert.False(Array.Empty<byte>().TryParseRWCPSegment(out _, Log));
    }

    [Fact]
    public void Gaia_PacketsAndNotificationsAreParsedAndCheckedAsTheDeviceSendsThem()
    {
        // A complete update-control notification in the form the device sends it.
        byte[] notification = [0x00, 0x0A, 0x40, 0x03, 0x12, 0x03, 0x00, 0x08, 0, 0, 0, 16, 0, 0, 0, 4];
        Assert.True(notification.TryParseGaiaPacket(out var packet, Log));
        Assert.True(packet!.TryReadUpdateControlNotification(out var control, Log));
        Assert.Equal(UpdateControlOperations.UPGRADE_DATA_BYTES_REQ, control!.Operation);
        // Extraction is checked against the size passed in: 20 yields a request of (16, 4), while
        // 19 is refused.
        Assert.True(control.TryExtractGaiaDataRequest(20, out var request, Log));
        Assert.Equal(new GaiaDataRequest(16, 4), request);
        Assert.False(control.TryExtractGaiaDataRequest(19, out _, Log));

        // A copy with one byte changed still parses as a Gaia packet but not as an update-control
        // notification, and so does the copy missing its last byte. Three bytes are too few for
        // any packet.
        byte[] wrongProtocol = [.. notification];
        wrongProtocol[4] = 0x11;
        Assert.True(wrongProtocol.TryParseGaiaPacket(out var other, Log));
        Assert.False(other!.TryReadUpdateControlNotification(out _, Log));
        Assert.True(notification[..^1].TryParseGaiaPacket(out var shortPacket, Log));
        Assert.False(shortPacket!.TryReadUpdateControlNotification(out _, Log));
        Assert.False(new byte[] { 0, 0x0A, 0x80 }.TryParseGaiaPacket(out _, Log));

        // An acknowledgement for GetAPIVersion. The builder below must produce exactly these bytes
        // for a VmUpgradeControl packet that wraps a sync request.
        Assert.True(new byte[] { 0x00, 0x0A, 0x83, 0x00, 0, 3, 2, 1 }.TryParseGaiaPacket(out var ack, Log));
        Assert.Equal((V2Commands.GetAPIVersion, true), (ack!.CommandID, ack.Ack));
        Assert.Equal([0x00, 0x0A, 0x06, 0x42, 0x13, 0x00, 0x01, 0x07],
            new GaiaV2GATTPacket(V2Commands.VmUpgradeControl, new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_SYNC_REQ, [7]).ToBytes()).ToBytes());

        var sync = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_SYNC_CFM, [2, 1, 2, 3, 4, 3]);
        // The sync confirmation is accepted only when it carries the expected four bytes and is
        // refused when the last one differs. The state it reports is Reboot.
        Assert.True(sync.TryExtractUpgradeSyncResponse([1, 2, 3, 4], out var syncResponse, Log));
        Assert.Equal(GaiaUpdateResumePoint.Reboot, syncResponse!.State);
        Assert.False(sync.TryExtractUpgradeSyncResponse([1, 2, 3, 5], out _, Log));

        // This two-byte error payload is read as ErrorBatteryLow.
        var error = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_ERROR_IND, [0x00, 0x21]);
        Assert.True(error.TryExtractErrorNotificationResponseCode(out var code, Log));
        Assert.Equal(UpdateResponseCodes.ErrorBatteryLow, code);
    }
}
