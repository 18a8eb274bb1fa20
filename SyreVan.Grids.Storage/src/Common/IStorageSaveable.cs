/*
 * Contract for an item that reports load, content and change state and saves itself to a Stream;
 * SerializableUnknownNodesBase appends extra files to the list Save receives.
 */
using System.Collections.Generic;
using System.IO;

namespace SyreVan.Grids.Storage.Common
{
    public interface IStorageSaveable
    {
        string FileName { get; }
        bool IsLoaded { get; }
        bool HasContent { get; }
        bool HasChanged { get; }

        void ResetChanged();
        Stream Save(List<StorageSaveableWrapper> dynamicFiles);
    }
}
