/*
 * Keeps the Bluetooth service and characteristic UUIDs of a Lake device as strings, which
 * LakeServiceGuids parses.
 */
namespace SyreVan.LakeLib.Model;

public static class LakeServiceIds
{
    /// <summary>
    /// The Lake service and its characteristics share one custom base and differ only in the first
    /// field, E010 to E013.
    /// </summary>
    public static readonly string LakeService              = "0000E010-1212-EFDE-1523-785FEABCD123";
    /// <summary>
    /// Device Information and firmware version use the standard Bluetooth base UUID.
    /// </summary>
    public static readonly string DeviceInfoService        = "0000180A-0000-1000-8000-00805F9B34FB";
    public static readonly string LakeWakeCharacteristic   = "0000E013-1212-EFDE-1523-785FEABCD123";
    public static readonly string LakeConfigCharacteristic = "0000E012-1212-EFDE-1523-785FEABCD123";
    public static readonly string LakeSwitchCharacteristic = "0000E011-1212-EFDE-1523-785FEABCD123";
    public static readonly string FirmwareVersionCharacteristic = "00002A26-0000-1000-8000-00805F9B34FB";

    /// <summary>
    /// The current Gaia identifiers share one base; the first field runs from 1100 for the service
    /// to 1103 for data.
    /// </summary>
    public static readonly string GaiaService              = "1100BCB1-767D-0C8A-4FA4-834FEB7335DF";
    public static readonly string GaiaCommandCharacteristic    = "1101BCB1-767D-0C8A-4FA4-834FEB7335DF";
    public static readonly string GaiaResponseCharacteristic   = "1102BCB1-767D-0C8A-4FA4-834FEB7335DF";
    public static readonly string GaiaDataCharacteristic       = "1103BCB1-767D-0C8A-4FA4-834FEB7335DF";

    /// <summary>
    /// The legacy Gaia identifiers use another shared base with the same 1100 to 1103 numbering.
    /// </summary>
    public static readonly string LegacyGaiaService              = "00001100-D102-11E1-9B23-00025B00A5A5";
    public static readonly string LegacyGaiaCommandCharacteristic    = "00001101-D102-11E1-9B23-00025B00A5A5";
    public static readonly string LegacyGaiaResponseCharacteristic   = "00001102-D102-11E1-9B23-00025B00A5A5";
    public static readonly string LegacyGaiaDataCharacteristic       = "00001103-D102-11E1-9B23-00025B00A5A5";
}
