/*
 * Event arguments that carry the raw byte array of a changed GATT characteristic value.
 */
using System;

namespace SyreVan.LakeLib.Abstraction.Bluetooth;

public class SLGattValueChangedEventArgs(byte[] value) : EventArgs
{
    public byte[] Value { get; } = value;
}
