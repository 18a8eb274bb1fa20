/*
 * Supplies external file data during deserialization, resolving a file name suffix against the
 * current path components and loading each full path at most once. Without a loader, every request
 * returns null.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.XmlSerialization;

public class DeserializationContext : SerializationContextBase
{
    private readonly ExternalFileLoader _fileLoader;
    private readonly Dictionary<string, FileData> _files;

    public DeserializationContext(ExternalFileLoader fileLoader)
    {
        _fileLoader = fileLoader;
        // Keys ignore case, so "A/x" and "a/X" share one entry; a null result from the loader is
        // cached too and is not requested again.
        _files = new Dictionary<string, FileData>(StringComparer.OrdinalIgnoreCase);
    }

    public FileData LoadExternalFile(string fileNameSuffix)
    {
        if (_fileLoader is null)
            return null;

        var fullName = GetFullPath(fileNameSuffix);

        FileData result;
        if (!_files.TryGetValue(fullName, out result))
            _files[fullName] = result = _fileLoader.Load(fullName, fileNameSuffix);

        return result;
    }
}
