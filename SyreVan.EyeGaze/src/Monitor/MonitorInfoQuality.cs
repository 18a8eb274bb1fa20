namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>How good a measured position (distance, eye visibility) is for eye tracking.</summary>
    public enum MonitorInfoQuality
    {
        Good,
        Acceptable,
        Poor,
        Ok = Good,
        Found = Good,
        Better = Acceptable,
        NeedsRepositioning = Acceptable,
        BadPosition = Poor,
        Lost = Poor,
    }
}
