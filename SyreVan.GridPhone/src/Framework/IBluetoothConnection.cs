/*
 * A disposable Bluetooth link that connects asynchronously and then exposes a byte stream.
 */
using System;

namespace SyreVan.GridPhone.Framework
{
    public interface IBluetoothConnection : IDisposable
    {
        bool Connected { get; }
        IAsyncResult BeginConnect();

        IBluetoothStream GetStream();

        string ServiceName { get; }
    }
}
