/*
 * Names the two GATT write modes, with WriteWithResponse as 0.
 */
namespace SyreVan.LakeLib.Abstraction.Bluetooth;

public enum SLGattWriteOption : int
{
    WriteWithResponse,
    WriteWithoutResponse,
}
