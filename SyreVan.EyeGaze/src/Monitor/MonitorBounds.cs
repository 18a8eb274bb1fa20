namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>The edges of the camera's view.</summary>
    public enum MonitorBounds
    {
        Left,
        Right,
        Top,
        Bottom,
    }
}
