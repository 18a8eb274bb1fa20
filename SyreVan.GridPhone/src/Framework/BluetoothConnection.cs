/*
 * An IBluetoothConnection over a 32feet BluetoothClient: either one that connects to a service of a
 * device (RFCOMM, by service class), or one that a listener has already accepted. BeginConnect
 * hands back the connect task, which is an IAsyncResult; the stream reads and writes the client's
 * network stream. Where the setting of BluetoothStandIn names a device's stand-in, the connection to
 * the service goes to that stand-in in place of the radio.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.Framework
{
    public sealed class BluetoothConnection : IBluetoothConnection
    {
        private readonly BluetoothClient _client;
        private readonly BluetoothAddress _address;
        private readonly Guid _service;
        private IBluetoothStream _stream;
        private Socket _standIn;

        public BluetoothConnection(BluetoothAddress address, Guid service)
        {
            _client = BluetoothStandIn.IsActive ? null : new BluetoothClient();
            _address = address;
            _service = service;
            ServiceName = BluetoothService.GetName(service);
        }

        // An accepted client is connected already; its service is the listener's, so it has no name here.
        public BluetoothConnection(BluetoothClient client)
        {
            _client = client;
        }

        public string ServiceName { get; }

        public bool Connected => _client?.Connected ?? _standIn?.Connected == true;

        public IAsyncResult BeginConnect()
        {
            if (_address == null)
                return Task.CompletedTask;

            var connect = _client?.ConnectAsync(_address, _service) ?? ConnectStandInAsync();
            connect.ContinueWith(t => Logger.Instance.Warn($"Failed to connect {ServiceName} to {_address} - {t.Exception?.GetBaseException().Message}"),
                TaskContinuationOptions.OnlyOnFaulted);
            return connect;
        }

        public IBluetoothStream GetStream() => _stream ??= new Stream(_client?.GetStream() ?? new NetworkStream(_standIn, true));

        public void Dispose()
        {
            _client?.Dispose();
            _standIn?.Dispose();
        }

        private async Task ConnectStandInAsync() => _standIn = await BluetoothStandIn.ConnectAsync(_address, _service);

        private sealed class Stream : IBluetoothStream
        {
            private readonly NetworkStream _stream;

            public Stream(NetworkStream stream) => _stream = stream;

            public bool DataAvailable => _stream.DataAvailable;

            public int Read(byte[] buffer, int offset, int size) => _stream.Read(buffer, offset, size);

            public void Write(byte[] buffer, int offset, int size) => _stream.Write(buffer, offset, size);

            public void Write(byte[] data) => _stream.WriteBytes(data);
        }
    }
}
