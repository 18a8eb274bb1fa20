/*
 * Wraps one GATT characteristic with reads as bytes or a nullable string, writes with or without
 * response, notification registration and a ValueChanged event.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.LakeLib.Abstraction.Bluetooth;

public interface ISLGattCharacteristic
{
    Task<byte[]> ReadBytesAsync();
    Task<string?> ReadStringAsync();
    Task<bool> RegisterForNotifications();
    Task<bool> WriteValueAsync(byte[] data, bool withResponse = true);
    Task<bool> WriteValueWithResultAsync(byte[] data);

    event EventHandler<SLGattValueChangedEventArgs>? ValueChanged;
}
