/*
 * Assigns Grid 3 scan block numbers to cells. In custom mode it reads the Grid 2 bit flags.
 * Otherwise it derives quadrants from the cell's position in a grid of known size. A new instance
 * is created for each grid, with its dimensions and mode, and Convert is then called for each
 * cell. The static ConvertBack turns a Grid 3 block number back into its Grid 2 bit value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public class ScanBlockConverter
    {
        /// <summary>
        /// Maps each Grid 3 block from 1 to 8 to its Grid 2 bit: 1 maps to 1, 2 to 2, 3 to 4, and
        /// so on up to 8, which maps to 128. It is filled once by the static constructor.
        /// </summary>
        private static readonly Dictionary<int, int> G2BlockValues = new Dictionary<int, int>();

        private int _rowCount;
        private int _columnCount;
        private bool _customBlockScan;
        private const int _blockScanThreshold = 5;

        static ScanBlockConverter()
        {
            for (var i = 1; i <= 8; i++)
            {
                G2BlockValues[i] = GetGrid2ScanBlock(i);
            }
        }

        private static int GetGrid2ScanBlock(int g3ScanBlock)
        {
            return (int)Math.Pow(2, g3ScanBlock - 1);
        }

        public static int ConvertBack(int g3ScanBlock)
        {
            return GetGrid2ScanBlock(g3ScanBlock);
        }

        public ScanBlockConverter(int rowCount, int columnCount, bool customBlockScan)
        {
            _rowCount = rowCount;
            _columnCount = columnCount;
            _customBlockScan = customBlockScan;
        }

        public int Convert(int g2ScanBlock, int row, int column, int rowSpan, int columnSpan)
        {
            var blocks = new List<int>();
            
            // Every set bit adds its block, and the lowest is returned. For example, a Grid 2
            // value of 6 sets bits 2 and 4, which gives blocks 2 and 3 and returns 2. A value with
            // none of the eight bits set returns 1.
            if (_customBlockScan)
            {
                for (var i = 1; i <= 8; i++)
                {
                    if ((g2ScanBlock & G2BlockValues[i]) == G2BlockValues[i])
                    {
                        blocks.Add(i);
                    }
                }
            }
            else
            {
                // The four corners of the cell's span are tested, so a cell that crosses a
                // half-way line collects several quadrants and gets the lowest one.
                blocks.AddRange(GetAutoBlock(row, column));
                blocks.AddRange(GetAutoBlock(row + rowSpan - 1, column));
                blocks.AddRange(GetAutoBlock(row, column + columnSpan - 1));
                blocks.AddRange(GetAutoBlock(row + rowSpan - 1, column + columnSpan - 1));
            }

            // The auto branch always yields at least one block, so this fallback to 1 is reached
            // only in custom mode.
            if (!blocks.Any())
            {
                return 1;
            }
            else
            {
                return blocks.OrderBy(b => b).First();
            }
        }

        private IEnumerable<int> GetAutoBlock(int row, int column)
        {
            // Below 5 rows every row is in the first half and none is in the second. In an odd
            // count the middle row is in both halves. For example, with 5 rows, rows 0 to 2 are in
            // the first half and rows 2 to 4 are in the second. Quadrants are numbered 2
            // (top-left), 3 (top-right), 4 (bottom-left) and 5 (bottom-right).
            bool inRow1 = _rowCount < _blockScanThreshold || row < Math.Ceiling(0.5 * _rowCount);
            bool inRow2 = _rowCount >= _blockScanThreshold && row >= Math.Floor(0.5 * _rowCount);
            bool inColumn1 = _columnCount < _blockScanThreshold || column < Math.Ceiling(0.5 * _columnCount);
            bool inColumn2 = _columnCount >= _blockScanThreshold && column >= Math.Floor(0.5 * _columnCount);

            if (inRow1)
            {
                if (inColumn1)
                    yield return 2;
                if (inColumn2)
                    yield return 3;
            }

            if (inRow2)
            {
                if (inColumn1)
                    yield return 4;
                if (inColumn2)
                    yield return 5;
            }
        }
    }
}
