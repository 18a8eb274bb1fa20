/*
 * Supplies fixed lists of picture library identifiers. The default set of four is rebuilt as a new
 * array on each call, while the grid library set of five is built once, when the class's static
 * field is initialised.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.Services
{
    public class GridPictureSources
    {
        public static string[] GetDefaultPictureSources()
        {
            return new List<string>
            {
                KnownPictureLibraryIds.MyPictures,
                KnownPictureLibraryIds.Grid3,
                KnownPictureLibraryIds.InteractiveLearning,
                KnownPictureLibraryIds.Symoji
            }.ToArray();
        }

        private static string[] GetGridPictureLibraries()
        {
            var source = new List<string>
            {
                KnownPictureLibraryIds.Grid2,
                KnownPictureLibraryIds.Grid3,
                KnownPictureLibraryIds.EyeGaze,
                KnownPictureLibraryIds.InteractiveLearning,
                KnownPictureLibraryIds.Symoji,
            }.ToArray();
            return source;
        }

        /// <summary>
        /// Unlike the default set, this list includes Grid2 and EyeGaze and leaves out MyPictures.
        /// </summary>
        public static string[] GridPictureLibraries = GetGridPictureLibraries();
        
    }
}
