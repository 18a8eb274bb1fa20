/*
 * Charger setting stored as a byte: FastCharging 0, Data 1.
 */
namespace SyreVan.LakeLib.Model;

public enum LakeCfgCharger : byte
{
    FastCharging,
    Data
}
