/*
 * Parses upgrade notification payloads into typed values. Each Try method first checks the
 * packet's operation, then a minimum data length, and then reads fields in big-endian order; on
 * any failure it logs and returns false. Extra trailing bytes are ignored.
 */
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.Utils;
using Serilog;
using System.Diagnostics.CodeAnalysis;

namespace SyreVan.LakeLib.Gaia.Utils;

public static class GaiaNotificationDataExtensions
{
    public static bool TryExtractErrorNotificationResponseCode(this GaiaNotificationPacket packet, out UpdateResponseCodes responseCode, ILogger logger)
    {
        // Set before the checks because an out parameter must be assigned; a false return leaves
        // Success here, so callers must check the return value.
        responseCode = UpdateResponseCodes.Success;
        if (packet.Operation != UpdateControlOperations.UPGRADE_ERROR_IND && packet.Operation != UpdateControlOperations.UPGRADE_ERROR_RES)
        {
            logger.Error("Tried to extract error code from non error notification packet - {Operation}", packet.Operation);
            return false;
        }

        if (packet.Data.Length < 2)
        {
            logger.Error("Received invalid {Operation} notification - [{Data}]", packet.Operation, string.Join(", ", packet.Data));
            return false;
        }

        using var reader = new BigEndianBinaryReader(packet.Data);
        // The code is the first two bytes, big-endian, so data [0x00, 0x21] gives 0x0021.
        responseCode = (UpdateResponseCodes)reader.ReadUInt16();
        return true;
    }

    public static bool TryExtractGaiaDataRequest(this GaiaNotificationPacket packet, int firmwareBinarySize, [NotNullWhen(true)] out GaiaDataRequest? dataRequest, ILogger logger)
    {
        dataRequest = null;

        if (packet.Operation != UpdateControlOperations.UPGRADE_DATA_BYTES_REQ)
        {
            logger.Error("Attempted to extract GaiaDataRequest from non UPGRADE_DATA_BYTES_REQ notification packet");
            return false;
        }

        // UPGRADE_DATA_BYTES_REQ response data has two 4 byte (uint32) fields that we need to process here
        if (packet.Data.Length < GaiaDataRequest.Size)
        {
            logger.Error("Received invalid UPGRADE_DATA_BYTES_REQ notification - [{Data}]", string.Join(", ", packet.Data));
            return false;
        }

        using var reader = new BigEndianBinaryReader(packet.Data);
        // Reads the byte count first and then the file offset.
        var numberOfBytesReq = reader.ReadUInt32();
        var fileOffsetReq = reader.ReadUInt32();

        // ensure we don't have a negative index request overflow
        if ((long)fileOffsetReq + numberOfBytesReq > firmwareBinarySize)
        {
            logger.Error("Invalid data request for {NumberOfBytesReq} bytes at offset {FileOffsetReq} from firmware of size {FirmwareBinarySize}", numberOfBytesReq, fileOffsetReq, firmwareBinarySize);
            return false;
        }

        dataRequest = new GaiaDataRequest(numberOfBytesReq, fileOffsetReq);
        return true;
    }

    public static bool TryExtractUpgradeSyncResponse(this GaiaNotificationPacket packet, byte[] expectedMd5Confirmation, [NotNullWhen(true)] out GaiaUpgradeSyncResponse? response, ILogger logger)
    {
        response = null;
        if (packet.Operation != UpdateControlOperations.UPGRADE_SYNC_CFM)
        {
            logger.Error("Attempted to extract GaiaUpgradeSyncResponse from non UPGRADE_SYNC_CFM notification packet");
            return false;
        }

        if (packet.Data.Length < GaiaUpgradeSyncResponse.Size)
        {
            logger.Error("Received invalid UPGRADE_SYNC_CFM notification - [{Data}]", string.Join(", ", packet.Data));
            return false;
        }

        using var reader = new BigEndianBinaryReader(packet.Data);
        // Layout: one resume-point byte, then Md5ConfirmationSize bytes of MD5 confirmation, then
        // one protocol-version byte.
        var resumePoint = (GaiaUpdateResumePoint)reader.ReadByte();
        var md5Confirmation = reader.ReadBytes(GaiaConstants.Md5ConfirmationSize);
        var protocolVersion = reader.ReadByte();

        // The echoed bytes must equal the section sent in the sync request byte for byte, so a
        // length difference also fails.
        if (!md5Confirmation.SequenceEqual(expectedMd5Confirmation))
        {
            logger.Error("UPGRADE_SYNC_REQ request md5 [{ExpectedMd5}] does not match UPGRADE_SYNC_CFM response md5 [{Md5Confirmation}]", string.Join(", ", expectedMd5Confirmation), string.Join(", ", md5Confirmation));
            return false;
        }

        response = new GaiaUpgradeSyncResponse(resumePoint, md5Confirmation, protocolVersion);
        return true;
    }
}
