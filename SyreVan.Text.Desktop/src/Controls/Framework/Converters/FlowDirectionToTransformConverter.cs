using SyreVan.Drawing;

namespace SyreVan.Text.Controls.Framework.Converters
{
    /// <summary>
    /// WPF mirrors an element whose flow runs right to left; text and symbols drawn in it are mirrored back so that
    /// they read the right way round.
    /// </summary>
    public static class FlowDirectionToTransformConverter
    {
        private static readonly PlatformTransform Mirror = PlatformFactory.CreateScaleTransform(-1, 1);

        public static PlatformTransform Convert(PlatformFlowDirection flowDirection)
        {
            return flowDirection == PlatformFlowDirection.RightToLeft ? Mirror : PlatformFactory.IdentityTransform;
        }
    }
}
