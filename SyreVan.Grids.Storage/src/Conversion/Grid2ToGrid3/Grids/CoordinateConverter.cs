using SyreVan.Grids.Storage.Grid2;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public class CoordinateConverter
    {
        private readonly int _columnCount;

        private readonly bool _flipLeftToRight;

        public CoordinateConverter(int columnCount, bool flipLeftToRight)
        {
            _columnCount = columnCount;
            _flipLeftToRight = flipLeftToRight;
        }

        public int ConvertX(int g2X, int columnSpan)
        {
            if (_flipLeftToRight)
            {
                // g2 is 1 based, g3 is zero based, 1 based to convert to base zero subtract by 1, though we want 1 row reflected, so add 1
                return _columnCount - (g2X + columnSpan - 1);
            }
            return g2X - 1;
        }

        public int ConvertXBack(int g3X, int columnSpan)
        {
            if (_flipLeftToRight)
            {
                // g2 is 1 based, g3 is zero based, 1 based to convert to base zero subtract by 1, though we want 1 row reflected, so add 1
                return _columnCount - (g3X + columnSpan - 1);
            }
            return g3X + 1;
        }

        public int ConvertY(int g2Y)
        {
            return g2Y - 1;
        }

        public int ConvertYBack(int g3Y)
        {
            return g3Y + 1;
        }
    }
}
