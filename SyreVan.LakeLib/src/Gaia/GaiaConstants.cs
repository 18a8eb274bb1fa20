/*
 * Holds fixed Gaia firmware-update values: an expected API version, a protocol version, byte sizes
 * of packet parts, timeouts, and each update phase's share of overall progress. GetProgressAction
 * turns one phase's own progress into overall progress by scaling it into that phase's band,
 * chosen by the resume point.
 */
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Model;

namespace SyreVan.LakeLib.Gaia;

public static class GaiaConstants
{
    // Check this on every firmware update
    public const int ExpectedApiVersion = 2;

    // Protocol version for "silent" commit.
    public const byte ProtocolVersionForSilentCommit = 4;

    public const ushort Md5ConfirmationSize = 4;
    public const ushort ATTHeaderSize = 3;
    public const ushort IsLastPacketFlagSize = 1;
    public const ushort RWCPDataHeaderSize = 12;

    public static readonly TimeSpan GaiaCommandTimeout = TimeSpan.FromSeconds(5);
    public static readonly TimeSpan GaiaNotificationTimeout = TimeSpan.FromSeconds(5);
    public static readonly TimeSpan GaiaDataRequestTimeout = TimeSpan.FromSeconds(10);
    public static readonly TimeSpan GaiaAbortRequestTimeout = TimeSpan.FromSeconds(15);
    public static readonly TimeSpan FirmwareRebootTimeout = TimeSpan.FromSeconds(35);
    public static readonly TimeSpan ExpectedRebootTime = TimeSpan.FromSeconds(25);

    /// <summary>
    /// The four fractions add up to 1.0: connection fills 0 to 0.04, transfer 0.04 to 0.79, reboot
    /// 0.79 to 0.99 and confirmation 0.99 to 1.0.
    /// </summary>
    public const double ConnectionFraction = 0.04;
    public const double BinaryTransferFraction = 0.75;
    public const double RebootFraction = 0.20;
    public const double ConfirmationFraction = 0.01;

    /// <summary>
    /// Returns null when no callback is given, and a null or unlisted resume point falls to the
    /// connection band. Validate and Reboot share one band, as do PostReboot and Commit, and 0.79
    /// and 0.99 are running sums of the earlier fractions. Example: at Start, p = 0.5 reports 0.04
    /// + 0.5 × 0.75 = 0.415.
    /// </summary>
    public static Action<double>? GetProgressAction(this Action<FirmwareUpdateProgress>? onProgress, GaiaUpdateResumePoint? state) =>
        onProgress is null
          ? null
          : state switch
          {
              GaiaUpdateResumePoint.Start         => p => onProgress?.Invoke(new(ConnectionFraction + p * BinaryTransferFraction)),
              GaiaUpdateResumePoint.Validate      => p => onProgress?.Invoke(new(0.79 + p * RebootFraction)),
              GaiaUpdateResumePoint.Reboot        => p => onProgress?.Invoke(new(0.79 + p * RebootFraction)),
              GaiaUpdateResumePoint.PostReboot    => p => onProgress?.Invoke(new(0.99 + p * ConfirmationFraction)),
              GaiaUpdateResumePoint.Commit        => p => onProgress?.Invoke(new(0.99 + p * ConfirmationFraction)),
              _                                   => p => onProgress?.Invoke(new(p * ConnectionFraction)),
          };
}
