/*
 * Represents one GATT service, identified by its UUID, from which a single characteristic is
 * fetched by its own UUID.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SyreVan.LakeLib.Abstraction.Bluetooth;

public interface ISLBluetoothService
{
    Guid Uuid { get; }
    Task<ISLGattCharacteristic> GetCharacteristic(Guid characteristicId, [CallerMemberName] string caller = null);
}
