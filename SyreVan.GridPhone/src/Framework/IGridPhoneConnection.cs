/*
 * One service link, driven by repeated DoProcessing calls until it reports disconnection, with an
 * asynchronous request to close it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.Framework
{
    public interface IGridPhoneConnection
    {
        GridPhoneStatus ConnectionStatus { get; }

        /// <returns>false when the connection has disconnected.</returns>
        bool DoProcessing(CancellationToken token);

        Task SendDisconnectionRequest();
    }
}
