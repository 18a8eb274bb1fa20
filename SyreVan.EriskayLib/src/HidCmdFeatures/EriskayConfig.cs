/*
 * Keeps a local copy of the device's global configuration and sends it to the firmware when it
 * changes. Each property setter edits the copy under _configLock, then invalidates an
 * InvalidationTask whose work sends SetConfig with a clone taken under the same lock. After a
 * reboot the copy is replaced by the device's GetConfig answer. SendSaveConfigToFlashRequest sends
 * the current copy with SaveConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Utils;
using SyreVan.Threading;

namespace SyreVan.EriskayLib.HidCmdFeatures;

internal static class ConfigExtensions
{
  private static readonly TimeSpan _maxConfigTime = TimeSpan.FromSeconds(10);
  
  /// <summary>
  /// Clamps to the range 0 to 10 s and drops fractions of a millisecond. For example, 15 s gives
  /// 10000, -1 s gives 0 and 1.5 ms gives 1.
  /// </summary>
  internal static uint ToClampedConfigSettingTimeMs(this TimeSpan time)
  {
    time = time > _maxConfigTime
      ? _maxConfigTime
      : time;
    
    time = time < TimeSpan.Zero
      ? TimeSpan.Zero
      : time;
    
    return (uint) time.TotalMilliseconds;
  }  
}

internal class EriskayConfig : IEriskayConfig, INotifyReboot
{
  private readonly InvalidationTask _configFirmwareSync;
  private readonly object _configLock = new();
  private readonly IEriskayHidCmd _hidCmdFeature;
  private GlobalConfig _config;

  internal EriskayConfig(IEriskayHidCmd hidCmdFeature, GlobalConfig config)
  {
    _hidCmdFeature = hidCmdFeature;
    // Setters dereference BmsConfig, HmiSwitchPortConfig and HmiButtonConfig without null checks,
    // so they rely on the config this call returns. The same call is made again after a reboot.
    _config = config.WithNonNullPropertiesRecursive();
    _configFirmwareSync = new InvalidationTask(async () =>
    {
      await hidCmdFeature.SendHidCommand(HidCommand.SetConfig, GetConfigClone());
    }, ex => Logger.Instance.Error($"Firmware config update request failed - {ex}"));
  }

  async Task INotifyReboot.OnReboot()
  {
    // The device does not require updated config after an update complete flow (nor a start bootloader flow).
    // Only required following a reboot request flow
    var response = await _hidCmdFeature.SendHidCommand(HidCommand.GetConfig);
    // If GetConfig fails or returns no config, the existing local copy is kept.
    if (response?.Config != null)
    {
      lock (_configLock)
      {
        _config = response.Config.WithNonNullPropertiesRecursive();
      }
    }
  }

  public async Task SendSaveConfigToFlashRequest()
  {
    await _hidCmdFeature.SendHidCommand(HidCommand.SaveConfig, GetConfigClone());
  }

  public bool IsBatteryChargingLimitEnabled
  {
    get => _config.BmsConfig.ChargingLimit;
    set => SetConfigProperty(() => _config.BmsConfig.ChargingLimit = value);
  }

  public bool IsFastChargingEnabled
  {
    get => _config.BmsConfig.FastCharging;
    set => SetConfigProperty(() => _config.BmsConfig.FastCharging = value);
  }

  public TimeSpan HoldToTurnOnTime
  {
    // A missing switch port section reads as a zero hold time.
    get => TimeSpan.FromMilliseconds(_config.HmiSwitchPortConfig?.HoldToTurnOnTime ?? 0);
    set => SetConfigProperty(() => _config.HmiSwitchPortConfig.HoldToTurnOnTime = value.ToClampedConfigSettingTimeMs());
  }

  public TimeSpan HoldToTurnOffTime
  {
    get => TimeSpan.FromMilliseconds(_config.HmiSwitchPortConfig?.HoldToTurnOffTime ?? 0);
    set => SetConfigProperty(() => _config.HmiSwitchPortConfig.HoldToTurnOffTime = value.ToClampedConfigSettingTimeMs());
  }

  public bool AreVolumeKeysEnabled
  {
    get => _config.HmiButtonConfig?.VolumeKeysEnabled ?? false;
    set => SetConfigProperty(() => _config.HmiButtonConfig.VolumeKeysEnabled = value);
  }

  private GlobalConfig GetConfigClone()
  {
    lock (_configLock)
      return _config.Clone();
  }

  private void SetConfigProperty(Action setAction)
  {
    lock (_configLock)
      setAction();

    // Invalidation happens after the lock is released, once the edit is complete, so the sync
    // sends a clone that already includes this change.
    _configFirmwareSync.Invalidate();
  }

  /// <summary>
  /// True when the device reports at least one of the five config features listed below.
  /// </summary>
  internal static bool IsSupported(IEnumerable<HidCommandFeature> supportedFeatures) => CommandFeatures
    .Intersect(supportedFeatures)
    .Any();

  internal static IEnumerable<HidCommandFeature> CommandFeatures
  {
    get
    {
      yield return HidCommandFeature.ConfigBmsChargingLimit;
      yield return HidCommandFeature.ConfigBmsFastCharging;
      yield return HidCommandFeature.ConfigHmiButtonsVolumeKeysEnabled;
      yield return HidCommandFeature.ConfigHmiSwitchPortHoldToPowerXTime;
      yield return HidCommandFeature.ConfigHmiSwitchPortSwitchLedEnabled;
    }
  }
}
