namespace SyreVan.EyeGaze.Device;

/// <summary>
/// For devices that can auto-detect the camera,
/// make the interface and return the correct value
/// </summary>
public interface IAutoDetectable
{
    bool IsAvailable();
}
