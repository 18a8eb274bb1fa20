/*
 * Contract with one method that receives a factory for a Stream rather than a stream.
 */
using System.IO;

namespace SyreVan.Grids.Storage.Common
{
    public interface IPostSaveHandler
    {
        void OnFinishedSave(System.Func<Stream> getStream);
    }
}
