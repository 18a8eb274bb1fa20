/*
 * Base for any piece of an OBEX packet that serializes itself. ToBytes runs the subclass's
 * WriteBytes into a big-endian writer and returns the bytes, while Size reports the length
 * separately.
 */
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.ObexFramework
{
    public abstract class ObexPacketBase
    {
        public ObexPacketBase(byte id)
        {
            ID = id;
        }

        public byte ID { get; protected set; }

        public abstract int Size { get; }

        public byte[] ToBytes()
        {
            using (var binaryWriter = new BigEndianBinaryWriter())
            {
                WriteBytes(binaryWriter);
                return binaryWriter.ToBytes();
            }
        }

        public abstract void WriteBytes(BigEndianBinaryWriter writer);
    }
}
