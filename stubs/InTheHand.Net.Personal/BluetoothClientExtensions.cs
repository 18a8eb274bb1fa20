/*
 * Stands in for the 32feet.NET 3.x property BluetoothClient.RemoteEndPoint: 4.2.5 gives the
 * remote end point through the client's socket.
 */
namespace InTheHand.Net.Sockets
{
    public static class BluetoothClientExtensions
    {
        extension(BluetoothClient client)
        {
            public BluetoothEndPoint RemoteEndPoint => client.Client?.RemoteEndPoint as BluetoothEndPoint;
        }
    }
}
