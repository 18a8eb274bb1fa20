/*
 * Stands in for the 32feet.NET 3.x field BluetoothService.ObexProtocol, which 4.2.5 keeps in
 * BluetoothProtocol.
 */
using System;

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothServiceExtensions
    {
        extension(BluetoothService)
        {
            public static Guid ObexProtocol => BluetoothProtocol.ObexProtocol;
        }
    }
}
