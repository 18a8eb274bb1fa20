/*
 * Lets any IBrightness apply a SetValueOptions choice with a level by passing its current value, a
 * setter and the screen-brightness command definition to ToggleCommandUtility.SetValueOption.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Settings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings
{
   public static class BrightnessExtensions
   {
      public static void SetBrightness(this IBrightness brightness, SetValueOptions brightnessOption, int brightnessLevel)
      {
         ToggleCommandUtility.SetValueOption(
            brightnessOption,
            brightnessLevel,
            brightness.Brightness, v => brightness.Brightness = v,
            ScreenBrightnessCommandDefinition.Instance);
      }
   }
}
