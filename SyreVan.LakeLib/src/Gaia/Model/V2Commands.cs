/*
 * Gaia v2 command codes as 16-bit values, covering API version, data endpoint mode, VM upgrade and
 * notification commands.
 */
namespace SyreVan.LakeLib.Gaia.Model;

public enum V2Commands : ushort
{
    GetAPIVersion           = 0x0300,
    SetDataEndPointMode     = 0x022E,
    GetDataEndPointMode     = 0x02AE,
    VmUpgradeConnect        = 0x0640,
    VmUpgradeDisconnect     = 0x0641,
    VmUpgradeControl        = 0x0642,
    /// <summary>
    /// Uses the same code, 0x0642, as VmUpgradeControl, so the two names are one value.
    /// </summary>
    VmUpgradeRWCPData       = VmUpgradeControl,

    RegisterNotification    = 0x4001,
    GetNotification         = 0x4081,
    CancelNotification      = 0x4002,
    EventNotification       = 0x4003,
}
