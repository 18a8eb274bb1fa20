/*
 * Treats grid coordinates as equal when all four fields match, and hashes the same comma-joined
 * text that GridCoordinates.ToString builds, so equal values hash alike.
 */
using System.Collections.Generic;

namespace SyreVan.Grids.Input.Targets
{
    public class GridCoordinatesEqualityComparer : IEqualityComparer<GridCoordinates>
    {
        public bool Equals(GridCoordinates x, GridCoordinates y)
        {
            return x.Column == y.Column && x.Row == y.Row && x.ColumnSpan == y.ColumnSpan && x.RowSpan == y.RowSpan;
        }

        public int GetHashCode(GridCoordinates obj)
        {
            return $"{obj.Column},{obj.Row},{obj.ColumnSpan},{obj.RowSpan}".GetHashCode();
        }
    }
}
