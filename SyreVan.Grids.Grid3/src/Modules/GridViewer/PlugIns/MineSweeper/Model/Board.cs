/*
 * Rectangular board of spaces stored row by row in a list, each made by a factory from its x and
 * y.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;

class Board<T>: List<T>
    where T: BoardSpace
{
    public int Rows { get; private set; }
    public int Columns { get; private set; }
    
    public Board(int rows, int columns, Func<int, int, T> createInstance)
    {
        Rows = rows;
        Columns = columns;
        for (var yIndex = 0; yIndex < rows; yIndex++)
        {
            for (var xIndex = 0; xIndex < columns; xIndex++)
            {
                Add(createInstance(xIndex, yIndex));
            }
        }
    }
    
    /// <summary>
    /// Linear search. Single throws when no space, or more than one, has these coordinates.
    /// </summary>
    public T this[int x, int y] => this.Single(s => s.X == x && s.Y == y);
}
