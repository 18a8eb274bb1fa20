namespace SyreVan.EriskayLib.Abstraction;

/// <summary>A feature of an Eriskay device, as handed out by <see cref="IEriskayService.GetFeature{T}"/>.</summary>
public interface IEriskayDeviceFeature
{
}
