/*
 * Checks MultiImageUtility.Measure, which scales a picture to fit a constraint and keeps its
 * aspect ratio. An infinite side leaves the other side to decide the scale, and a zero side gives
 * Size.Empty.
 */
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Tests
{
    public class MultiImageUtilityTests
    {
        [Fact]
        public void A_picture_fits_its_constraint_keeping_its_aspect_ratio()
        {
            var wide = new Size(200, 100);

            Assert.Equal(new Size(100, 50), MultiImageUtility.Measure(new Size(100, 100), wide));
            Assert.Equal(new Size(100, 50), MultiImageUtility.Measure(new Size(100, double.PositiveInfinity), wide));
            // Height binds here: 200 × 100 scaled by 30 / 100 = 0.3 gives 60 × 30.
            Assert.Equal(new Size(60, 30), MultiImageUtility.Measure(new Size(double.PositiveInfinity, 30), wide));
            Assert.Equal(new Size(25, 50), MultiImageUtility.Measure(new Size(100, 50), new Size(50, 100)));
            Assert.Equal(Size.Empty, MultiImageUtility.Measure(new Size(100, 100), new Size(0, 100)));
        }
    }
}
