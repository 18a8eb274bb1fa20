using System.IO;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>Lets TagLib read and write the tags of a file held in streams; the streams stay open for their owner.</summary>
    public class StreamFileAbstraction : TagLib.File.IFileAbstraction
    {
        public StreamFileAbstraction(string name, Stream readStream, Stream writeStream)
        {
            Name = name;
            ReadStream = readStream;
            WriteStream = writeStream;
        }

        public string Name { get; }

        public Stream ReadStream { get; }

        public Stream WriteStream { get; }

        public void CloseStream(Stream stream)
        {
        }
    }
}
