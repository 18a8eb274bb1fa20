/*
 * Exposes the charging, volume-key and hold-to-power settings as read/write properties, plus a
 * request that saves the configuration to flash.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Abstraction;

public interface IEriskayConfig : IEriskayDeviceFeature
{
    bool IsBatteryChargingLimitEnabled { get; set; }
    bool IsFastChargingEnabled { get; set; }
    bool AreVolumeKeysEnabled { get; set; }
    TimeSpan HoldToTurnOnTime { get; set; }
    TimeSpan HoldToTurnOffTime { get; set; }
    Task SendSaveConfigToFlashRequest();
}
