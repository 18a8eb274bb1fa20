/*
 * Holds a picture as either file data or a symbol reference, not both at once. Setting a non-null
 * File clears the symbol reference, and setting a non-empty SymbolReference clears the file.
 * Source reports which of the two is present, checking the file first.
 */
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public class GridImage : StorageSerializableBase
    {
        private FileData _file;
        private string _symbolReference;

        public GridImageSource Source
        {
            get
            {
                if (_file != null)
                {
                    return GridImageSource.File;
                }
                if (!string.IsNullOrEmpty(_symbolReference))
                {
                    return GridImageSource.SymbolReference;
                }
                return GridImageSource.NoPicture;
            }
        }

        public FileData File
        {
            get { return _file; }
            set
            {
                _file = value;
                // Setting null leaves an existing symbol reference as it is, so Source only
                // becomes NoPicture if neither field holds a value.
                if (value != null)
                {
                    _symbolReference = null;
                }
            }
        }

        public string SymbolReference
        {
            get { return _symbolReference; }
            set
            {
                _symbolReference = value;
                // Setting null or an empty string leaves an existing file in place.
                if (!string.IsNullOrEmpty(value))
                {
                    _file = null;
                }
            }
        }

        /// <summary>
        /// Clear is the one member that empties both fields in a single step.
        /// </summary>
        public void Clear()
        {
            _file = null;
            _symbolReference = null;
        }

        public GridImage Clone()
        {
            // Field values are copied directly, bypassing the setters, so the clone reports the
            // same Source as the original.
            return new GridImage { _file = _file, _symbolReference = _symbolReference };
        }

        public override string ToString()
        {
            switch (Source)
            {
                // NoPicture breaks out to the final return, which gives just the enum name.
                case GridImageSource.NoPicture:
                    break;
                case GridImageSource.SymbolReference:
                    return "SymbolReference { " + SymbolReference + " }";
                case GridImageSource.File:
                    return "File" + (File == null ? " { null }" : string.Empty);
                default:
                    return Source.ToString();
            }
            return Source.ToString();
        }
    }
}
