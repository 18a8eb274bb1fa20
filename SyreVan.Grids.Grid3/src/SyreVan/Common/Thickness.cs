namespace SyreVan.Common
{
    /// <summary>The widths of the four sides of a frame, such as a margin.</summary>
    public readonly struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }

        public double Top { get; }

        public double Right { get; }

        public double Bottom { get; }
    }
}
