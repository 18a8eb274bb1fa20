/*
 * Stands in for the 32feet.NET 3.x class that answers pairing requests while it lives. In 4.2.5,
 * BluetoothSecurity.PairRequest answers the confirmation of the pairing it starts itself, so the
 * handler is held for the lifetime of the object and no request reaches it.
 */
using System;

namespace InTheHand.Net.Bluetooth
{
    public sealed class BluetoothWin32Authentication : IDisposable
    {
        private EventHandler<BluetoothWin32AuthenticationEventArgs> _handler;

        public BluetoothWin32Authentication(EventHandler<BluetoothWin32AuthenticationEventArgs> handler)
        {
            _handler = handler;
        }

        public void Dispose() => _handler = null;
    }

    public class BluetoothWin32AuthenticationEventArgs : EventArgs
    {
        public bool Confirm { get; set; }
    }
}
