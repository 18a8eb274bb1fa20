/*
 * Waits for one incoming Bluetooth connection to a service, optionally from a specific device.
 * AcceptClient clears the previous result, starts the listener and waits on a semaphore. The
 * accept callback stores the client, releases the semaphore and stops listening. Calls share the
 * single result field and semaphore.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.Utils
{
    public class BluetoothClientListener
    {
        const int _maxPendingConnections = 1;
        private readonly BluetoothListener _listener;
        private BluetoothClient? _acceptedClient = null;
        /// <summary>
        /// Starts at zero, so the wait blocks until the callback releases it once per accepted
        /// client.
        /// </summary>
        private readonly SemaphoreSlim _acceptLock = new SemaphoreSlim(0);
         
        public BluetoothClientListener(Guid bluetoothService, ServiceRecord messageAccessConnection)
        {
            _listener = new BluetoothListener(bluetoothService, messageAccessConnection);
        }

        public async Task<BluetoothClient?> AcceptClient(TimeSpan timeout, CancellationToken token, BluetoothAddress? targetAddress = null)
        {
            _acceptedClient = null;
            StartBluetoothListener(targetAddress);
            // On timeout the wait returns false, which is ignored, so the method returns null;
            // cancellation throws instead.
            await _acceptLock.WaitAsync(timeout, token);
            return _acceptedClient;
        }

        private void StartBluetoothListener(BluetoothAddress? targetAddress = null)
        {
            _listener.Start(_maxPendingConnections);
            _listener.BeginAcceptBluetoothClient((IAsyncResult result) =>
            {
                var client = _listener.EndAcceptBluetoothClient(result);
                // A connection from another device is closed and listening restarts with no
                // address filter, so the next connection from any device is accepted.
                if (targetAddress != null && targetAddress != client.RemoteEndPoint.Address)
                {
                    Logger.Instance.Error($"Recieved message notification server connection request from unexpected client {client.RemoteEndPoint.Address}");
                    client.Dispose();
                    StartBluetoothListener(null);
                    return;
                }
                _acceptedClient = client;
                _acceptLock.Release();
                _listener.Stop();
            }, null);
        }
    }
}
