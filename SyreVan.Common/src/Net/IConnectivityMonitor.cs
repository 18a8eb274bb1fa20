using System;

namespace SyreVan.Net
{
    /// <summary>Whether this computer is connected to a network, and when that changes.</summary>
    public interface IConnectivityMonitor
    {
        bool Connected { get; }

        event EventHandler ConnectivityChanged;
    }
}
