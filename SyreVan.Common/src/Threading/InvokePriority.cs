namespace SyreVan.Threading
{
    /// <summary>The order in which queued UI work runs: higher values run first.</summary>
    public enum InvokePriority
    {
        Idle = 1,
        ApplicationIdle,
        Background,
        RenderBackground,
        Low,
        Loaded,
        Render,
        Normal,
        Highest,
        Send,
    }
}
