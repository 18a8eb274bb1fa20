/*
 * Represents one named grid inside a grid set and reaches its stored grid through a single
 * GridContainerGridKey, which places it at Grids/<name>/grid.xml. The grid is read from and
 * written to the owning GridSet by that key, so the container itself holds only the set, the name
 * and the key. It also copies a grid into another set under a new name, lists the symbol libraries
 * its pictures use, and splits group-prefixed names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class GridContainer
    {
        #region Constructors

        public GridContainer(GridSet gridSet, string gridName)
        {
            _gridSet = gridSet;
            _name = gridName;

            // The key refers back to this container, so its path follows Name and its equality
            // follows this instance.
            _gridKey = new GridContainerGridKey(this);
        }

        #endregion

        #region Private Members

        private readonly IStorageContainerKey _gridKey;
        private readonly GridSet _gridSet;
        private readonly string _name;

        #endregion

        #region Public Members

        public static string DefaultStartGridName
        {
            get
            {
                return StringTranslator.T(
                    group: "General",
                    text: "Start",
                    context: "Home grid name");
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public string GridSetName
        {
            get { return _gridSet.Name; }
        }

        public string GridGuid
        {
            get
            {
                // A Grid the set returns for this key supplies the GUID directly; otherwise
                // grid.xml at the key's path is read as a GridThumbnail, and null comes back when
                // that yields nothing.
                var gridFile = _gridSet.FindFile<Grid>(_gridKey);
                if (gridFile != null)
                {
                    return gridFile.GridGuid;
                }
                var gridPath = _gridKey.GetFilePath();
                var gridThumbnail = ExternalFileDeserializer.Deserialize<GridThumbnail>(() => _gridSet.ArchiveFolder, gridPath, Path.GetDirectoryName(gridPath), false);
                if (gridThumbnail != null)
                {
                    return gridThumbnail.GridGuid;
                }
                return null;
            }
        }

        public Grid Grid
        {
            get { return _gridSet.GetFile<Grid>(_gridKey); }

            set
            {
                // A grid saves its pictures beside it, in its container's folder.
                if (value != null)
                    value.RootFolder = Path.GetDirectoryName(_gridKey.GetFilePath());
                _gridSet.SetFile(_gridKey, value);
            }
        }

        public GridContainer Copy(GridSet destinationGridSet, string newGridName)
        {
            var newContainer = new GridContainer(destinationGridSet, newGridName);

            var newRootFolder = Path.Combine("Grids", newGridName);
            // Assigning through the Grid setter sets the clone's root folder and stores it in the
            // destination set under the new name's key; the fresh GUID keeps the copy distinct
            // from its source.
            newContainer.Grid = BinarySerializer.Clone(Grid, newRootFolder);
            newContainer.Grid.RootFolder = newRootFolder;
            newContainer.Grid.GenerateGuid();

            return newContainer;
        }

        public IEnumerable<string> GetActiveLibraryKeys()
        {
            // Only library symbols count, and their keys are lower-cased before Distinct, so keys
            // that differ only in case appear once.
            return
                Grid.GetImages()
                    .Select(img => img.GetSymbol())
                    .OfType<LibrarySymbol>()
                    .Select(symbol => symbol.SymbolReference.LibraryKey.ToLower())
                    .Distinct();
        }

        public bool HasGroupName()
        {
            return Name.Contains(" - ");
        }

        public string ExtractGroupName()
        {
            if (!HasGroupName())
                return StringTranslator.T("Grids", "Grid Editor");
            // Takes the text before the first " - ", trimmed, so "Food - Fruit" gives "Food";
            // names without that separator get the translated Grid Editor group.
            return Name.Substring(0, Name.IndexOf(" - ")).Trim();
        }

        #endregion

        #region Internal Members
        internal IEnumerable<IStorageContainerKey> GetFileKeys()
        {
            // A container stores exactly one file, its grid.
            yield return _gridKey;
        }

        #endregion
    }
}
