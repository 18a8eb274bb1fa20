/*
 * Connects the common brushes to WPF. A brush can wrap a WPF brush as it is, and a solid colour
 * brush can be built from a WPF solid colour brush's colour.
 */
using System.Windows.Media;

namespace SyreVan.Drawing
{
    public partial class PlatformBrush
    {
        /// <summary>A brush that paints with a WPF brush.</summary>
        public PlatformBrush(Brush brush)
        {
            WpfBrush = brush;
        }

        public Brush WpfBrush { get; }
    }

    public sealed partial class PlatformSolidColorBrush
    {
        public PlatformSolidColorBrush(SolidColorBrush brush)
            : this(brush.Color.ToCommonColor())
        {
        }
    }
}
