using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader
{
    internal static class TransformHelper
    {
        public static PlatformTransform GetTransformBetweenRects(Rect rectFrom, Rect rectTo)
        {
            //Returns a transform which will map coordinates in the source rect to
            //coordinates in the target rect.  Both rectangle are expected to be in the same
            //coordinate space e.g. both local, both in the same canvas, etc.

            if (rectTo == new Rect() || rectFrom == new Rect())
                return PlatformFactory.IdentityTransform;

            var result = PlatformFactory.CreateTransformGroup();
            result.AddChild(PlatformFactory.CreateTranslateTransform(
                -rectFrom.Left,
                -rectFrom.Top));
            result.AddChild(PlatformFactory.CreateScaleTransform(
                rectTo.Width / rectFrom.Width,
                rectTo.Height / rectFrom.Height));
            result.AddChild(PlatformFactory.CreateTranslateTransform(
                rectTo.Left,
                rectTo.Top));
            return result;
        }
    }
}
