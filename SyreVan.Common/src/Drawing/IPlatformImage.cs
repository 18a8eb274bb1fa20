namespace SyreVan.Drawing
{
    /// <summary>A rendered picture (a <see cref="PlatformImage"/>), as the thumbnail renderers hand it on.</summary>
    public interface IPlatformImage
    {
    }
}
