/*
 * Makes a converted grid fit within 25 columns and 20 rows. Columns are handled first, then rows,
 * each in the same way. It repeatedly removes any column or row that contains only empty cells or
 * cells that also span into the next one. When a whole pass finds nothing to remove, it cuts the
 * excess from the far edge and discards the cells there. The grid is changed in place and always
 * ends with at least one column and one row.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    static class LargeGridConverter
    {
        public static void ShrinkOrClip(Grid3.Grids.Grid grid)
        {
            //Remove columns if wide
            while (grid.ColumnDefinitions.Count > 25)
            {
                bool removed = false;
                for (int column = 1; column < grid.ColumnDefinitions.Count; column ++)
                {
                    // These are the cells for which HitTest reports a hit at column-1 on their own
                    // row. Column-1 can be removed only if each of them either also reaches into
                    // column or is empty.
                    var cellsInColumn = grid.Cells.Where(c => c.HitTest(column - 1, c.Y)).ToList();
                    if (cellsInColumn.All(c => c.HitTest(column, c.Y) || IsEmpty(c.Content)))
                    {
                        // Single-width cells in the removed column are deleted. Wider cells lose
                        // one column of span, so the part of them that reaches into column now
                        // sits where column-1 was.
                        foreach(var cell in cellsInColumn)
                        {
                            if (cell.ColumnSpan == 1)
                            {
                                grid.Cells.Remove(cell);
                            }
                            else
                            {
                                cell.ColumnSpan--;
                            }
                        }
                        // Every cell to the right moves left by one so that it stays aligned with
                        // the column definitions.
                        foreach (var cellToMove in grid.Cells.Where(c => c.X >= column))
                        {
                            cellToMove.X--;
                        }
                        // The for loop carries on through the pass against the reduced count, so
                        // one pass can remove several columns.
                        grid.ColumnDefinitions.RemoveAt(column - 1);
                        removed = true;
                    }
                }

                // Nothing in this pass could be merged away. Cells that start at column 25 or
                // beyond are deleted and the trailing definitions are dropped until 25 remain.
                if (!removed)
                {
                    //Can't shrink any more, so just clip column count to 25
                    while (grid.ColumnDefinitions.Count > 25)
                    {
                        foreach (var cell in grid.Cells.Where(c => c.X >= 25).ToList())
                        {
                            grid.Cells.Remove(cell);
                        }
                        grid.ColumnDefinitions.RemoveAt(grid.ColumnDefinitions.Count - 1);
                    }
                    break;
                }
            }

            // The grid keeps at least one column even if the input had none.
            if (grid.ColumnDefinitions.Count < 1)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            
            //Remove rows if tall
            while (grid.RowDefinitions.Count > 20)
            {
                bool removed = false;
                for (int row = 1; row < grid.RowDefinitions.Count; row++)
                {
                    // This is the row equivalent of the column test above: it collects the cells
                    // hit at row-1 in their own column.
                    var cellsInRow = grid.Cells.Where(c => c.HitTest(c.X, row - 1)).ToList();
                    if (cellsInRow.All(c => c.HitTest(c.X, row) || IsEmpty(c.Content)))
                    {
                        foreach (var cell in cellsInRow)
                        {
                            if (cell.RowSpan == 1)
                            {
                                grid.Cells.Remove(cell);
                            }
                            else
                            {
                                cell.RowSpan--;
                            }
                        }
                        foreach (var cellToMove in grid.Cells.Where(c => c.Y >= row))
                        {
                            cellToMove.Y--;
                        }
                        grid.RowDefinitions.RemoveAt(row - 1);
                        removed = true;
                    }
                }

                if (!removed)
                {
                    //Can't shrink any more, so just clip row count to 20
                    while (grid.RowDefinitions.Count > 20)
                    {
                        // Cells that start at row 20 or beyond are deleted. Cells that start above
                        // it but span past it are left as they are.
                        foreach (var cell in grid.Cells.Where(c => c.Y >= 20).ToList())
                        {
                            grid.Cells.Remove(cell);
                        }
                        grid.RowDefinitions.RemoveAt(grid.RowDefinitions.Count - 1);
                    }
                    break;
                }
            }

            if (grid.RowDefinitions.Count < 1)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
        }

        /// <summary>
        /// A cell counts as empty only if it is a Normal cell with no caption, no image and no
        /// commands. A null command collection counts as none.
        /// </summary>
        private static bool IsEmpty(CellContentModel content)
        {
            return content.ContentType == CellType.Normal && string.IsNullOrEmpty(content.CaptionAndImage.Caption) &&
                !content.CaptionAndImage.Image.HasImage && content.Commands?.Any() != true;
        }
    }
}
