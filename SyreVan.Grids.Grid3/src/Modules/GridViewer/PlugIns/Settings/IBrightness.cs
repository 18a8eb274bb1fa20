/*
 * Brightness is a nullable int, while the change event carries a plain int.
 */
using System;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
  public interface IBrightness
  {
    int? Brightness { get; set; }
    event EventHandler<ValueEventArgs<int>> BrightnessChanged;
  }
}
