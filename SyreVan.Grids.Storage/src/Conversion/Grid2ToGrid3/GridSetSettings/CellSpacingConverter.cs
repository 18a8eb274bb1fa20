/*
 * Converts between the Grid 2 integer cell spacing and the Grid 3 CellSpacing enum, with
 * ConvertBack defining the integer value of each enum member.
 */
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using System;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    static class CellSpacingConverter
    {
        public static CellSpacing Convert(int g2CellSpacing)
        {
            // Picks the enum member whose ConvertBack value is nearest to the Grid 2 integer. LINQ
            // OrderBy is stable, so on a tie the member that comes first from GetValues wins.
            return EnumUtility.GetValues<CellSpacing>().OrderBy(s => Math.Abs(ConvertBack(s) - g2CellSpacing)).First();
        }

        public static int ConvertBack(CellSpacing g3CellSpacing)
        {
            // The product is truncated toward zero by the int cast. For example, a metric of 0.3
            // gives 51.2, which becomes 51.
            return (int)(CellSpacingHelper.GetMetric(g3CellSpacing) * 170.66666666666666);
        }
    }
}
