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
            while (_acceptLock.Wait(0)) { }
            _acceptedClient = null;
            StartBluetoothListener(targetAddress);
            // On timeout or cancellation the listener is stopped; a timeout returns null and
            // cancellation throws instead.
            bool acquired = false;
            try
            {
                acquired = await _acceptLock.WaitAsync(timeout, token);
            }
            finally
            {
                if (!acquired)
                {
                    _listener.Stop();
                }
            }
            return _acceptedClient;
        }

        private void StartBluetoothListener(BluetoothAddress? targetAddress = null)
        {
            _listener.Start(_maxPendingConnections);
            _listener.BeginAcceptBluetoothClient((IAsyncResult result) =>
            {
                BluetoothClient client;
                try
                {
                    client = _listener.EndAcceptBluetoothClient(result);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }
                // A connection from another device is closed and listening restarts with the
                // same address filter.
                if (targetAddress != null && targetAddress != client.RemoteEndPoint.Address)
                {
                    Logger.Instance.Error($"Recieved message notification server connection request from unexpected client {client.RemoteEndPoint.Address}");
                    client.Dispose();
                    StartBluetoothListener(targetAddress);
                    return;
                }
                _acceptedClient = client;
                _acceptLock.Release();
                _listener.Stop();
            }, null);
        }
    }
}
