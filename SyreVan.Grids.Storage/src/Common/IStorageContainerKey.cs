/*
 * Key that loads an IStorageSaveable through an ExternalFileLoader and reports its file path;
 * SerializableFileKey implements it.
 */
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Common
{
    public interface IStorageContainerKey
    {
        IStorageSaveable LoadFile(ExternalFileLoader fileLoader, bool forceLoadExternalFiles = false);
        string GetFilePath();
    }
}
