/*
 * Reads the rest of a stream into an array; a memory stream at position zero is copied whole by
 * ToArray, without reading it or moving its position.
 */
using System.IO;

namespace SyreVan.IO
{
    public static class StreamUtility
    {
        /// <summary>The rest of the stream's content.</summary>
        public static byte[] ToBytes(this Stream stream)
        {
            if (stream is MemoryStream memoryStream && memoryStream.Position == 0)
                return memoryStream.ToArray();

            using (var output = new MemoryStream())
            {
                stream.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
