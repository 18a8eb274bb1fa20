using SyreVan.Common;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public static class ScreenBoundsExtensions
    {
        /// <summary>
        /// The screen rectangle of bounds given as fractions of the monitor (an accessible button's: 1 is the
        /// monitor's bottom edge, below which the buttons sit).
        /// </summary>
        public static Rect ToScreenBounds(this Rect bounds, Int32Rect monitorBounds)
        {
            return new Rect(monitorBounds.X + bounds.X * monitorBounds.Width, monitorBounds.Y + bounds.Y * monitorBounds.Height,
                bounds.Width * monitorBounds.Width, bounds.Height * monitorBounds.Height);
        }
    }
}
