/*
 * Minimal byte stream over a link; DataAvailable lets callers poll before reading.
 */
namespace SyreVan.GridPhone.Framework
{
    public interface IBluetoothStream
    {
        bool DataAvailable { get; }
        int Read(byte[] buffer, int offset, int size);
        void Write(byte[] buffer, int offset, int size);
        void Write(byte[] data);
    }
}
