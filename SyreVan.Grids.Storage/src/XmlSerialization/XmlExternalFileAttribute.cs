/*
 * Marks a property whose value is saved as an external file under the given name;
 * GetSerializationType maps such properties to ExternalFile.
 */
using System;

namespace SyreVan.Grids.Storage.XmlSerialization;

[AttributeUsage(AttributeTargets.Property)]
public class XmlExternalFileAttribute : Attribute
{
    private readonly string _fileName;

    public string FileName
    {
        get { return _fileName; }
    }

    public XmlExternalFileAttribute(string fileName)
    {

        // Any dot is rejected, so a name such as "photo.png" throws.
        if (fileName.Contains("."))
            throw new ArgumentException("Filename can't contain file extension; the file extension should be set on each instance of StorageSaveableData.");

        _fileName = fileName;
    }
}
