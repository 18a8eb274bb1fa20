namespace SyreVan.Grids.Storage
{
    public enum PlatformType
    {
        Windows,
        iOS,
        iOSArm64 = iOS,
        Union = iOS,
        // Names the input code uses.
        Android
    }
}
