/*
 * An immutable cell position with its column and row spans. The Effective* sequences list every
 * column or row the cell covers. For example, Column 2 with ColumnSpan 3 yields 2, 3, 4. A default
 * struct has zero spans, so it yields empty ranges.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Input.Targets
{
    public struct GridCoordinates
    {
        public int Column { get; }
        public int Row { get; }
        public int ColumnSpan { get; }
        public int RowSpan { get; }

        public IEnumerable<int> EffectiveColumns => Enumerable.Range(Column, ColumnSpan);

        public IEnumerable<int> EffectiveRows => Enumerable.Range(Row, RowSpan);

        /// <summary>
        /// Spans default to 1, a single cell. A negative span makes Enumerable.Range throw when
        /// EffectiveColumns or EffectiveRows is enumerated.
        /// </summary>
        public GridCoordinates(int column, int row, int columnSpan = 1, int rowSpan = 1) : this()
        {
            Column = column;
            Row = row;
            ColumnSpan = columnSpan;
            RowSpan = rowSpan;
        }

        public override string ToString()
        {
            return $"{Column},{Row},{ColumnSpan},{RowSpan}";
        }
    }
}
