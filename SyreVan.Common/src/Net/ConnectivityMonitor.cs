/*
 * Keeps a connected flag, seeded from the current network availability and updated from the
 * system's availability events; its own event is raised only when the flag actually changes.
 */
using System;
using System.Net.NetworkInformation;

namespace SyreVan.Net
{
    /// <summary>Watches the operating system's network availability.</summary>
    public sealed class ConnectivityMonitor : IConnectivityMonitor, IDisposable
    {
        /// <summary>
        /// Volatile because the system event can arrive on a different thread from the readers.
        /// </summary>
        private volatile bool _connected;

        public ConnectivityMonitor()
        {
            _connected = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        public bool Connected => _connected;

        public event EventHandler ConnectivityChanged;

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (_connected == e.IsAvailable)
                return;
            _connected = e.IsAvailable;
            Logger.Instance.Info(e.IsAvailable ? "Network connected." : "Network disconnected.");
            ConnectivityChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // Until this unsubscribe, the static system event keeps a reference to the monitor,
            // which keeps it alive and still notified.
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }
    }
}
