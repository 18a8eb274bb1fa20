/*
 * Parses the string identifiers of LakeServiceIds into Guid values once, when the type is first
 * used. The four Gaia identifiers of each protocol generation are grouped into a GaiaServiceIds
 * record, so callers can take the current or the legacy set as a whole. It also lists the services
 * a device must advertise and the services it must offer.
 */
namespace SyreVan.LakeLib.Model;

public record GaiaServiceIds(
  Guid Service,
  Guid Command,
  Guid Response,
  Guid Data);

public static class LakeServiceGuids
{
    public static readonly Guid LakeService              = new(LakeServiceIds.LakeService);
    public static readonly Guid DeviceInfoService        = new(LakeServiceIds.DeviceInfoService);
    public static readonly Guid LakeWakeCharacteristic   = new(LakeServiceIds.LakeWakeCharacteristic);
    public static readonly Guid LakeConfigCharacteristic = new(LakeServiceIds.LakeConfigCharacteristic);
    public static readonly Guid LakeSwitchCharacteristic = new(LakeServiceIds.LakeSwitchCharacteristic);
    public static readonly Guid FirmwareVersionCharacteristic = new(LakeServiceIds.FirmwareVersionCharacteristic);

    /// <summary>
    /// Current Gaia set; LegacyGaiaServiceIds below has the same shape for older firmware
    /// identifiers.
    /// </summary>
    public static readonly GaiaServiceIds GaiaServiceIds = new(
      new(LakeServiceIds.GaiaService),
      new(LakeServiceIds.GaiaCommandCharacteristic),
      new(LakeServiceIds.GaiaResponseCharacteristic),
      new(LakeServiceIds.GaiaDataCharacteristic));
    public static readonly GaiaServiceIds LegacyGaiaServiceIds = new(
      new(LakeServiceIds.LegacyGaiaService),
      new(LakeServiceIds.LegacyGaiaCommandCharacteristic),
      new(LakeServiceIds.LegacyGaiaResponseCharacteristic),
      new(LakeServiceIds.LegacyGaiaDataCharacteristic));

    /// <summary>
    /// Carries the same E010 first field as LakeService but on the Bluetooth base UUID.
    /// RequiredAdvertisedServices lists this short form, while RequiredServices lists the full
    /// custom LakeService.
    /// </summary>
    public static readonly Guid LakeServiceBase = new("0000E010-0000-1000-8000-00805f9B34FB");

    public static readonly IEnumerable<Guid> RequiredAdvertisedServices = [LakeServiceBase, DeviceInfoService];
    public static readonly IEnumerable<Guid> RequiredServices = [LakeService, DeviceInfoService];
}
