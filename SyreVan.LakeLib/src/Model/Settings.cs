/*
 * Mutable user settings; each property stays null until it is set.
 */
namespace SyreVan.LakeLib.Model;

public class Settings
{
  public bool? IsTelemetryEnabled { get; set; }
  public SupportProvider? SupportProvider { get; set; }
  public string? SelectedLakeDeviceId { get; set; }
}
