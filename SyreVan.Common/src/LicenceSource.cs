namespace SyreVan
{
    /// <summary>Where a licence came from.</summary>
    public enum LicenceSource
    {
        None,
        Education,
        Subscription,
    }
}
