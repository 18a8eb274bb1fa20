/*
 * Runs a firmware update on a device over a Gaia session. It loads the latest image and takes a
 * confirmation slice of its MD5, then runs resumable update passes. Each pass opens its own
 * session, checks the API version, syncs to learn the device's resume point and runs the step for
 * that point. The top-level flow runs one pass, retried once, then waits for a reboot and runs a
 * final pass that must resume at PostReboot.
 */
using Serilog;
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.Services;
using SyreVan.LakeLib.Utils;

namespace SyreVan.LakeLib.Gaia;

public static class GaiaFirmwareUpdater {
    /// <summary>
    /// Returns false on a null device, a missing image, an MD5 failure or any failed pass. An
    /// unknown resume state throws instead.
    /// </summary>
    public static async Task<bool> UpdateFirmware(this ILakeDevice device, IFirmwareProvider firmwareProvider, Action<FirmwareUpdateProgress>? onProgress, ILogger loggerBase) {
        if (device == null) {
            return false;
        }

        var logger = loggerBase.ForContext<GaiaServiceComunication>();

        var firmwareBinary = await firmwareProvider.GetLatestFirmware();
        if (firmwareBinary == null
            || !firmwareBinary.TryCalculateMd5(out var md5, logger)) {
            return false;
        }

        logger.Information("Starting firmware update to: ({FirmwareBinary}, {Md5})", firmwareBinary, md5);
        // Skips 12 bytes of the digest, then takes up to Md5ConfirmationSize bytes. With a 16-byte
        // MD5, at most four bytes remain.
        var md5Section = md5.Skip(12)
                            .Take(GaiaConstants.Md5ConfirmationSize)
                            .ToArray();
        
        // The retry syncs again from scratch, so the device's reported state decides where the
        // second attempt resumes.
        if (!await device.ContinueFirmwareUpdateAsync(onProgress, firmwareBinary, md5Section, logger))
        {
            logger
                .Warning("Failed to update firmware, attempting single retry");

            if (!await device.ContinueFirmwareUpdateAsync(onProgress, firmwareBinary, md5Section, logger)) {
                return false;
            }
        }

        if (!await device.WaitForReboot(onProgress, logger)) {
            return false;
        }
        
        // After the reboot, any state other than PostReboot fails the update instead of running
        // another step.
        if (!await device.ContinueFirmwareUpdateAsync(onProgress, firmwareBinary, md5Section, logger, expectedResumePoint: GaiaUpdateResumePoint.PostReboot)) {
            return false;
        }
        
        logger.Information("Completed firmware update to: ({FirmwareBinary}, {Md5})", firmwareBinary, md5);
        return true;
    }

    /// <summary>
    /// The session is disposed when this pass returns, so every pass reconnects and syncs on its
    /// own.
    /// </summary>
    static async Task<bool> ContinueFirmwareUpdateAsync(this ILakeDevice device,
                                                        Action<FirmwareUpdateProgress>? onProgress,
                                                        FirmwareInfo firmwareBinary,
                                                        byte[] firmwareMd5Section,
                                                        ILogger logger,
                                                        GaiaUpdateResumePoint? expectedResumePoint = null) {
        using var gaia = await device.InitializeGaiaServiceComunication();
        if (gaia == null) {
            return false;
        }

        if (!await gaia.EstablishGaiaConnection(logger)) {
            return false;
        }

        // The sync result must be non-null and UpgradeStart must succeed before the resume state
        // is trusted.
        if (await gaia.UpgradeSync(firmwareMd5Section) is not {} syncPoint
            || !await gaia.UpgradeStart()) {
            return false;
        }

        var state = syncPoint.State;
        // The check applies only when a caller names an expected point. The first passes accept
        // whatever state the device reports.
        if (expectedResumePoint is not null 
            && state != expectedResumePoint) {
            return false;
        }

        logger.Information("Established gaia connection, continuing firmware update from {State}", state);

        // The action may be null, hence the null-conditional call. Reporting 0 marks the start of
        // this stage.
        var progressAction = GaiaConstants.GetProgressAction(onProgress, state);
        progressAction?.Invoke(0);
        
        // Only Start transfers data, and the transfer also validates. Every other point runs just
        // one remaining step.
        return state switch {
            GaiaUpdateResumePoint.Start => await gaia.TransferFirmwareBinary(firmwareBinary, progressAction, logger),
            GaiaUpdateResumePoint.Validate => await gaia.ValidateTransferredFirmwareBinary(),
            GaiaUpdateResumePoint.Reboot => await gaia.UpgradeTransferConfirmRequest(),
            GaiaUpdateResumePoint.PostReboot => await gaia.ProceedToCommitFirmwareUpgrade(),
            GaiaUpdateResumePoint.Commit => await gaia.CommitFirmwareUpgrade(),
            _ => throw new NotImplementedException($"Unexpected sync state - {syncPoint.State}")
        };
    }

    static async Task<bool> EstablishGaiaConnection(this GaiaServiceComunication gaia, ILogger logger) {
        var version = await gaia.GetApiVersion();
        // A null version also fails here, because its Major compares as null and so differs from
        // the expected value.
        if (version?.Major != GaiaConstants.ExpectedApiVersion) {
            logger.Error("Unexpected Gaia API version - {Version}", version);
            return false;
        }

        if (!await gaia.RegisterUpgradeNotifications()) {
            return false;
        }
        
        if (!await gaia.SetDataEndPointMode(true)) {
            return false;
        }
        
        if (!await gaia.UpgradeConnect()) {
            return false;
        }

        return true;
    }

    static async Task<bool> TransferFirmwareBinary(this GaiaServiceComunication gaia, FirmwareInfo firmwareInfo, Action<double>? onProgress, ILogger logger) {
        // Holds the absolute position in the image. It advances past skipped bytes and sent bytes.
        uint processedBytes = 0;
        var start = DateTime.UtcNow;
        
        if (!await gaia.UpgradeStartData()) {
            return false;
        }
        
        bool complete;
        do {
            if (await gaia.NextDataRequestAsync(firmwareInfo.Data.Length) is not { } dataRequest) {
                return false;
            }
            
            logger.Information("Got data request for {NumberOfBytes} bytes with a FileOffset of {FileOffset}", dataRequest.NumberOfBytes, dataRequest.FileOffset);

            // FileOffset is skipped from the current position. For example, with 1000 bytes
            // processed, an offset of 200 and a request of 500 send bytes 1200 to 1699.
            if (dataRequest.FileOffset > 0) {
                logger.Information("Skipping {FileOffset} bytes from index {TotalBytesSend}", dataRequest.FileOffset, processedBytes);
                processedBytes += dataRequest.FileOffset;
            }

            if (processedBytes + dataRequest.NumberOfBytes > firmwareInfo.Data.Length) {
                logger.Error("Data request out of bounds");
                return false;
            }
            
            var dataSection = firmwareInfo.Data.Skip((int)processedBytes)
                                          .Take((int)dataRequest.NumberOfBytes)
                                          .ToArray();
            // The closure reads processedBytes, which is updated only after the send. Chunk
            // progress therefore counts from the start of this section.
            void OnDataChunkProgress(uint bytes) => onProgress?.Invoke((double)(processedBytes + bytes) / firmwareInfo.Data.Length);
            
            // The packet is marked final only when this request ends exactly at the image end.
            // Shorter requests keep the loop going.
            complete = processedBytes + dataRequest.NumberOfBytes == firmwareInfo.Data.Length;
            if (!await gaia.SendFirmwareBinaryPacket(dataSection, OnDataChunkProgress, complete)) {
                logger.Error("Failed to send firmware binary packet");
                return false;
            }
            
            processedBytes += dataRequest.NumberOfBytes;
            
        } while (!complete);

        logger.Information("Firmware binary transfer complete in {Time}s", (DateTime.UtcNow - start).TotalSeconds);
        return await gaia.ValidateTransferredFirmwareBinary();
    }
}
