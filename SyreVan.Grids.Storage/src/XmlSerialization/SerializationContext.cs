using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.XmlSerialization;

/// <summary>
/// Collects external files during serialization. Each added file is given its full path from the
/// current path components, updated with that path and wrapped for saving, in the order added.
/// </summary>
public class SerializationContext : SerializationContextBase
{
    private readonly List<StorageSaveableWrapper> _externalFiles;

    public IEnumerable<StorageSaveableWrapper> ExternalFiles => _externalFiles;

    public SerializationContext()
    {
        _externalFiles = new List<StorageSaveableWrapper>();
    }

    public void AddExternalFile(FileData file)
    {
        var fullName = GetFullPath(file.FileName);
        file.UpdateFullPath(fullName);

        _externalFiles.Add(new StorageSaveableWrapper(file, fullName));
    }
}
