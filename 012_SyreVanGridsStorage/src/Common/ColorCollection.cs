using System.Collections.Generic;
using SyreVan.Common;

namespace SyreVan.Grids.Storage.Common
{
    public class ColorCollection : List<Color>
    {
    }
}
