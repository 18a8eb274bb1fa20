/*
 * Device settings whose defaults are default factory reset, fast charging, tones on and no switch
 * mode.
 */
namespace SyreVan.LakeLib.Model;

public record LakeConfig(
  LakeCfgFactoryReset FactoryReset = LakeCfgFactoryReset.Default,
  LakeCfgCharger Charger = LakeCfgCharger.FastCharging,
  LakeCfgTones Tones = LakeCfgTones.Enabled,
  LakeCfgSwitchMode? SwitchMode = null);
