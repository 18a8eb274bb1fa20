/*
 * Stand-in for the operating system's screen brightness control. There is no screen here: it holds the
 * brightness it is set to (0 to 100, full at first) and tells of each change, as the display does (and logs it).
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  public class ScreenBrightness : IBrightness
  {
    private int _brightness = 100;

    public event EventHandler<ValueEventArgs<int>> BrightnessChanged;

    int? IBrightness.Brightness
    {
      get => _brightness;
      set
      {
        var brightness = Math.Clamp(value ?? _brightness, 0, 100);
        if (brightness != _brightness)
        {
          _brightness = brightness;
          Logger.Instance.Info($"Screen brightness {brightness}.");
          BrightnessChanged?.Invoke(this, new ValueEventArgs<int>(brightness));
        }
      }
    }
  }
}
