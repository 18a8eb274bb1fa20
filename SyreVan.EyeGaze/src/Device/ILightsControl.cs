namespace SyreVan.EyeGaze.Device;

/// <summary>A device whose lights can be switched on and off.</summary>
public interface ILightsControl
{
    bool GetLightsStatus();
    void SetLightsStatus(bool value);
}
