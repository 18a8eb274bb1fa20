/*
 * Drives a firmware upgrade over a Bluetooth LE GATT service. Initialize finds the service,
 * falling back to legacy ids, registers for notifications on the response and data
 * characteristics, and builds an instance sized to the device's PDU. Each control step writes a V2
 * command to the command characteristic and waits for the shared listener to return the matching
 * response; upgrade steps then also wait for a specific notification. Firmware bytes do not use
 * the command path: they go through the RWCP data characteristic, and each chunk is wrapped by
 * CreateRWCPFirmwareDataPacket. If an error notification arrives while a step is waiting, the step
 * confirms the error, requests an abort and then reports failure.
 */
using SyreVan.ComponentModel;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Gaia.Utils;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.RWCP;
using SyreVan.Utils;
using Serilog;
using System.Runtime.CompilerServices;

namespace SyreVan.LakeLib.Gaia;

public class GaiaServiceComunication : DisposableBase
{
    private readonly ILogger _logger;
    private readonly RWCPCharacteristic _dataRWCP;
    private readonly ISLGattCharacteristic _command;
    /// <summary>
    /// One listener serves every command response and every notification wait, so responses are
    /// matched by command or operation rather than by call order.
    /// </summary>
    private readonly GaiaResponseCharacteristicListener _responseListener;

    private GaiaServiceComunication(ISLGattCharacteristic command, ISLGattCharacteristic response, ISLGattCharacteristic data, ushort maxPduSize, ILogger logger)
    {
        _logger = logger;
        _command = command;

        // Leaves room for GaiaConstants.RWCPDataHeaderSize bytes of header inside one PDU, so each
        // data chunk is at most this size.
        var dataTransferBufferSize = (ushort)(maxPduSize - GaiaConstants.RWCPDataHeaderSize);
        // The RWCP sender is given the packet factory, so each chunk it writes is wrapped as
        // upgrade data before it goes out; AddDisposable ties its lifetime to this instance.
        _dataRWCP = AddDisposable(new RWCPCharacteristic(data, CreateRWCPFirmwareDataPacket, dataTransferBufferSize, logger, RWCPConstants.RWCP_WINDOW_MAX));
        _responseListener = AddDisposable(new GaiaResponseCharacteristicListener(response, logger));
    }

    /// <summary>
    /// Single payload byte sent by RegisterUpgradeNotifications to select upgrade notifications.
    /// </summary>
    public static readonly byte VmUpgradeProtocolPacket = 0x12;

    public async Task<Version?> GetApiVersion()
    {
        GaiaV2GATTPacket? response = await SendCommandWithResponse(V2Commands.GetAPIVersion);
        // Payload bytes 2 and 3 become the major and minor parts, so payload [x, y, 3, 1] yields
        // version 3.1; no length check is made first.
        return response is null ? null : new Version(response.Payload[2], response.Payload[3]);
    }

    public async Task<bool> RegisterUpgradeNotifications()
    {
        return await SendCommandWithAcknowledgement(V2Commands.RegisterNotification, [VmUpgradeProtocolPacket]);
    }

    public async Task<bool> SetDataEndPointMode(bool enableRWCP)
    {
        // The mode is sent as one byte: 1 enables RWCP, 0 disables it.
        return await SendCommandWithAcknowledgement(V2Commands.SetDataEndPointMode, [enableRWCP ? (byte)1 : (byte)0]);
    }

    public async Task<bool> UpgradeConnect()
    {
        return await SendCommandWithAcknowledgement(V2Commands.VmUpgradeConnect);
    }

    public async Task<GaiaUpgradeSyncResponse?> UpgradeSync(byte[] firmwareMd5Section, GaiaUpdateResumePoint? requiredResumePoint = null)
    {
        var syncV2GATT = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_SYNC_REQ, firmwareMd5Section);
        // The sync request carries the MD5 section, which the device must echo back in
        // UPGRADE_SYNC_CFM for the response to be accepted.
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, syncV2GATT.ToBytes()))
        {
            return null;
        }

        var packet = await WaitForNotification(UpdateControlOperations.UPGRADE_SYNC_CFM);
        if (packet is null)
        {
            return null;
        }

        // Verify GaiaNotification response.
        if (!packet.TryExtractUpgradeSyncResponse(firmwareMd5Section, out GaiaUpgradeSyncResponse? response, _logger))
        {
            return null;
        }

        // A newer protocol version is only logged; the sync still succeeds.
        if (response.ProtocolVersion >= GaiaConstants.ProtocolVersionForSilentCommit)
        {
            //Protocol 4 extends the resume point to including post_validation which means we don't have to commit during the reboot process
            _logger.Warning("Unexpected protocol version {ProtocolVersion}, \"silent commit\" supported.", response.ProtocolVersion);
        }

        // If we're on a specific resume point, confirm it is the same as we expected.
        if (requiredResumePoint.HasValue && requiredResumePoint != response.State)
        {
            _logger.Error("Unexpected resume point - expected {Expected} but got {Actual}", requiredResumePoint, response.State);
            return null;
        }

        return response;
    }

    public async Task<bool> UpgradeStart()
    {
        var startV2GATT = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_START_REQ);
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, startV2GATT.ToBytes()))
        {
            return false;
        }

        var packet = await WaitForNotification(UpdateControlOperations.UPGRADE_START_CFM);
        // Fails if there is no data or if the first byte is nonzero; empty data counts as success.
        // For example, [0] gives true, [1] gives false and [] gives true.
        if (packet?.Data is null || packet.Data.Any() && packet.Data[0] != 0)
        {
            return false;
        }

        return true;
    }

    public async Task<bool> UpgradeStartData()
    {
        var startDataV2GATT = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_START_DATA_REQ);
        return await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, startDataV2GATT.ToBytes());
    }

    public async Task<GaiaDataRequest?> NextDataRequestAsync(int firmwareBinarySize)
    {
        // firmware upgrade sequence indicates the device will request data after [controlUpgradeStartResponse] is sent
        var packet = await WaitForNotification(UpdateControlOperations.UPGRADE_DATA_BYTES_REQ, GaiaConstants.GaiaDataRequestTimeout);
        if (packet is null)
        {
            return null;
        }

        // The request is checked against firmwareBinarySize, so a request that would read past the
        // end of the image returns null.
        return packet.TryExtractGaiaDataRequest(firmwareBinarySize, out GaiaDataRequest? dataRequest, _logger) ? dataRequest : null;
    }

    public async Task<bool> SendFirmwareBinaryPacket(byte[] data, Action<uint>? onPayloadProcessed, bool isLastRequest)
    {
        // isLastRequest and the progress callback pass straight to the RWCP sender, which sets the
        // last-packet flag on the chunks it builds.
        return await _dataRWCP.SendData(data, onPayloadProcessed, isLastRequest);
    }

    public async Task<bool> ValidateTransferredFirmwareBinary()
    {
        var validateV2GATT = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_VALIDATE_REQ);
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, validateV2GATT.ToBytes()))
        {
            return false;
        }

        // The contents of UPGRADE_VALIDATE_CFM are not inspected; any matching notification leads
        // on to the transfer-complete request.
        var response = await WaitForNotification(UpdateControlOperations.UPGRADE_VALIDATE_CFM);
        if (response is null)
        {
            return false;
        }

        return await UpgradeTransferConfirmRequest();
    }

    public async Task<bool> UpgradeTransferConfirmRequest()
    {
        // The request payload is a single zero byte.
        var bytes = new byte[1];

        var confirmNotificationPacket = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_TRANSFER_COMPLETE_REQ, bytes);
        // Success here means only that the device acknowledged the command; no notification is
        // awaited.
        return await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, confirmNotificationPacket.ToBytes());
    }

    public async Task<bool> ProceedToCommitFirmwareUpgrade()
    {
        var bytes = new byte[1];

        var confirmNotificationPacket = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_COMMIT_REQ, bytes);
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, confirmNotificationPacket.ToBytes()))
        {
            return false;
        }

        // After the commit confirmation arrives, the sequence moves on to the in-progress request
        // in CommitFirmwareUpgrade.
        var response = await WaitForNotification(UpdateControlOperations.UPGRADE_COMMIT_CFM);
        if (response is null)
        {
            return false;
        }

        return await CommitFirmwareUpgrade();
    }

    public async Task<bool> CommitFirmwareUpgrade()
    {
        var bytes = new byte[1];

        var commitNotificationPacket = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_IN_PROGRESS_REQ, bytes);
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, commitNotificationPacket.ToBytes()))
        {
            return false;
        }

        // Completion is signalled by UPGRADE_TRANSFER_COMPLETE_IND; a timeout or an error
        // notification returns false.
        var response = await WaitForNotification(UpdateControlOperations.UPGRADE_TRANSFER_COMPLETE_IND);
        return response is not null;
    }

    /// <summary>
    /// An acknowledgement is any matching response; its payload is ignored. Passing caller through
    /// keeps the public method's name in the log, not this helper's.
    /// </summary>
    private async Task<bool> SendCommandWithAcknowledgement(V2Commands command, byte[]? payload = null, [CallerMemberName] string? caller = null)
    {
        return await SendCommandWithResponse(command, payload, caller) is not null;
    }

    private async Task<GaiaV2GATTPacket?> SendCommandWithResponse(V2Commands command, byte[]? payload = null, [CallerMemberName] string? caller = null)
    {
        // A null payload becomes an empty array, so every command is sent with a payload field.
        var packet = new GaiaV2GATTPacket(command, payload ?? [], false);
        _logger.Information("[{Caller}] Sending GaiaV2GATTPacket {Packet}", caller, packet);

        // If the write fails, the method returns at once without waiting on the listener.
        if (!await _command.WriteValueWithResultAsync(packet.ToBytes()))
        {
            return null;
        }

        return await _responseListener.NextMatchingResponse(command);
    }

    /// <summary>
    /// Returns the notification only if its operation matches. Otherwise, if the notification is a
    /// valid error indication, it confirms the error, aborts, and still returns null, so the
    /// calling step always fails.
    /// </summary>
    private async Task<GaiaNotificationPacket?> WaitForNotification(UpdateControlOperations expectedOperation, TimeSpan? timeoutOverride = null)
    {
        var timeout = timeoutOverride ?? GaiaConstants.GaiaNotificationTimeout;
        var notificationResponse = await _responseListener.NextMatchingNotification(expectedOperation, timeout);

        // The response is null if there is a timeout and didn't receive a response.
        if (notificationResponse?.Operation == expectedOperation)
        {
            return notificationResponse;
        }

        // A timeout, or a mismatched notification that is not a readable error, ends here without
        // any abort exchange.
        if (notificationResponse is null || !notificationResponse.TryExtractErrorNotificationResponseCode(out UpdateResponseCodes code, _logger))
        {
            return null;
        }

        _logger.Error("Received error notification {Code}", code);

        // The error response echoes the device's error data back as the confirmation.
        var confirmErrorPacket = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_ERROR_RES, notificationResponse.Data);
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, confirmErrorPacket.ToBytes()))
        {
            return null;
        }

        var abortPacket = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_ABORT_REQ);
        if (!await SendCommandWithAcknowledgement(V2Commands.VmUpgradeControl, abortPacket.ToBytes()))
        {
            return null;
        }

        // The abort confirmation is awaited directly on the listener with its own timeout, not
        // through WaitForNotification, so a second error notification here does not start another
        // abort.
        var abortResponse = await _responseListener.NextMatchingNotification(UpdateControlOperations.UPGRADE_ABORT_CFM, GaiaConstants.GaiaAbortRequestTimeout);
        if (abortResponse is null)
        {
            return null;
        }

        _logger.Information("Successfully handled error notification and aborted firmware update");
        // Null even after a clean abort, because the step the caller asked for did not complete.
        return null;
    }

    private static byte[] CreateRWCPFirmwareDataPacket(byte[] payload, bool isLastPacket)
    {
        // Prepends the last-packet flag, so payload [A, B] with isLastPacket true becomes [1, A,
        // B].
        payload = [isLastPacket ? (byte)1 : (byte)0, .. payload];
        var packet = new GaiaNotificationPacket(UpdateControlOperations.UPGRADE_DATA_BYTES_IND, payload);

        // The flagged payload is wrapped twice: first as an UPGRADE_DATA_BYTES_IND notification,
        // then inside a VmUpgradeRWCPData V2 packet.
        var dataV2GATT = new GaiaV2GATTPacket(V2Commands.VmUpgradeRWCPData, packet.ToBytes(), false);
        return dataV2GATT.ToBytes();
    }

    public static async Task<GaiaServiceComunication?> Initialize(ISLBluetoothLEDevice device, ILogger loggerBase)
    {
        var logger = loggerBase.ForContext<GaiaServiceComunication>();

        var uuidConstants = LakeServiceGuids.GaiaServiceIds;
        var gaiaService = await device.GetService(uuidConstants.Service);
        if (gaiaService is null)
        {
            logger.Information("Failed to get Gaia service, trying legacy service ids");
            // The legacy ids replace the current ones, so the characteristic lookups below use the
            // same id set as the service that was found.
            uuidConstants = LakeServiceGuids.LegacyGaiaServiceIds;
            gaiaService = await device.GetService(uuidConstants.Service);
            if (gaiaService is null)
            {
                return null;
            }
        }

        var data = await gaiaService.GetCharacteristic(uuidConstants.Data);
        var command = await gaiaService.GetCharacteristic(uuidConstants.Command);
        var response = await gaiaService.GetCharacteristic(uuidConstants.Response);

        // All three characteristics must exist and both notification registrations must succeed;
        // because of short-circuiting, data notifications are not registered if the response
        // registration fails.
        if (command is null || response is null || data is null || !await response.RegisterForNotifications() || !await data.RegisterForNotifications())
        {
            return null;
        }

        // The PDU size sets how large each RWCP data chunk can be.
        var maxPduSize = await device.GetMaxPduSize();
        return new GaiaServiceComunication(command, response, data, maxPduSize, logger);
    }
}
