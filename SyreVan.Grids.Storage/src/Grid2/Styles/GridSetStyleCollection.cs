/*
 * Keeps GridSetStyle items in an observable list, so listeners hear of adds and removes, and
 * carries an OriginalElement XElement for storage.
 */
using SyreVan.Grids.Storage.Common.Serialization;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.Styles;

public class GridSetStyleCollection : ObservableCollection<GridSetStyle>, IStorageSerializable
{
    public XElement OriginalElement { get; set; }

    public GridSetStyleCollection(IEnumerable<GridSetStyle> styles)
        : base(styles)
    {
    }

    public GridSetStyleCollection()
    {
    }
}
