/*
 * Smooths plain Point gaze samples, using each sample directly as its own position.
 */
using SyreVan.Common;

namespace SyreVan.EyeGaze.Device
{
    public class GazeSmoother : GazeSmootherBase<Point>
    {
        public GazeSmoother() : base(p => p)
        {
        }
    }
}
