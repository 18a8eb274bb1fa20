namespace SyreVan.EyeGaze.UI
{
    /// <summary>A view model told whether its window has the keyboard focus.</summary>
    public interface IWindowFocusMonitor
    {
        bool IsWindowFocused { get; set; }
    }
}
