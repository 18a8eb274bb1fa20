/*
 * Describes a Bluetooth LE peripheral that callers use to check the connection, list services,
 * look up a service or characteristic by UUID, and read the maximum PDU size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SyreVan.LakeLib.Abstraction.Bluetooth;

public interface ISLBluetoothLEDevice : IDisposable
{
    bool IsConnected { get; }
    /// <summary>
    /// When caller is omitted, the compiler fills it with the calling member's name.
    /// </summary>
    Task<List<ISLBluetoothService>> GetServices([CallerMemberName] string caller = null);
    Task<ISLBluetoothService> GetService(Guid serviceId, [CallerMemberName] string caller = null);
    Task<ISLGattCharacteristic> GetCharacteristic(Guid serviceId, Guid characteristicId, [CallerMemberName] string caller = null);
    Task<ushort> GetMaxPduSize();
}
