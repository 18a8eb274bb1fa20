/*
 * Returns one path component for an index that may be null.
 */
namespace SyreVan.Grids.Storage.XmlSerialization
{
    public interface IExternalFileHierarchy
    {        
        string GetPathComponent(int? index);
    }
}
