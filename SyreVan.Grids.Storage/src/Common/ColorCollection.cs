using System.Collections.Generic;
using System.Xml.Linq;
using SyreVan.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Common
{
    public class ColorCollection : List<Color>, IStorageSerializable
    {
        public XElement OriginalElement { get; set; }
    }
}
