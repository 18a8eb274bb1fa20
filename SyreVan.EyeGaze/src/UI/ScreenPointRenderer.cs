using System;
using SyreVan.Common;

namespace SyreVan.EyeGaze.UI
{
    /// <summary>
    /// The dot that shows where the user is looking or pointing: each move or hide is raised to the views that draw it.
    /// </summary>
    public class ScreenPointRenderer
    {
        public Color DotColor { get; set; }

        public int DotSize { get; set; }

        public event EventHandler<ScreenPointEventArgs> ScreenPointChanged;

        public void Move(Point position)
        {
            ScreenPointChanged?.Invoke(this, new ScreenPointEventArgs(position, DotSize, DotColor));
        }

        /// <summary>Hides the dot: its position becomes not-a-number.</summary>
        public void Hide()
        {
            Move(new Point(double.NaN, double.NaN));
        }
    }

    public class ScreenPointEventArgs : EventArgs
    {
        public ScreenPointEventArgs(Point position, int dotSize, Color color)
        {
            Position = position;
            DotSize = dotSize;
            Color = color;
        }

        public Point Position { get; }

        public int DotSize { get; }

        public Color Color { get; }
    }
}
