/*
 * Storage key for a container's grid file: it builds the path Grids/<container name>/grid.xml with
 * the platform separator and loads a Grid from the loader's archive folder when asked. Equality
 * and hashing defer to the wrapped GridContainer, which does not override them, so two keys are
 * equal only when they wrap the same container instance.
 */
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class GridContainerGridKey : IStorageContainerKey
    {
        private readonly GridContainer _gridContainer;

        public GridContainerGridKey(GridContainer gridContainer)
        {
            _gridContainer = gridContainer;
        }

        #region Equality

        protected bool Equals(GridContainerGridKey other)
        {
            return _gridContainer.Equals(other._gridContainer);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((GridContainerGridKey)obj);
        }

        public override int GetHashCode()
        {
            return _gridContainer.GetHashCode();
        }
        #endregion

        protected string GetFullPath(string fileName)
        {
            // For a container named Food this gives Grids\Food\grid.xml on Windows.
            return "Grids" + Path.DirectorySeparatorChar +
                (_gridContainer.Name) + Path.DirectorySeparatorChar + fileName;
        }

        public override string ToString()
        {
            return "Grid " + _gridContainer.Name;
        }

        IStorageSaveable IStorageContainerKey.LoadFile(ExternalFileLoader fileLoader, bool forceLoadExternalFiles)
        {
            return (IStorageSaveable)SerializableUnknownNodesBase<Grid>.CreateOrLoad(() => fileLoader.ArchiveFolder, GetFullPath("grid.xml"), forceLoadExternalFiles);
        }
        string IStorageContainerKey.GetFilePath()
        {
            return GetFullPath("grid.xml");
        }
    }
}
