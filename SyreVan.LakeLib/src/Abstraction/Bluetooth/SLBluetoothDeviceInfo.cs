/*
 * Immutable pair of a Bluetooth device's name and its identifier string.
 */
namespace SyreVan.LakeLib.Abstraction.Bluetooth;

public record SLBluetoothDeviceInfo(
    string Name,
    string Id);
