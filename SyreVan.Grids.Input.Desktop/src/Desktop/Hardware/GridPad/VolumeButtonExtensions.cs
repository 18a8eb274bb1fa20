/*
 * Identifies the volume buttons by fixed index, 4 for up and 3 for down. The checks work on both
 * stored button settings and hardware definitions, and the collection helpers fetch or create the
 * settings for those buttons. Because both kinds of check compare against the same constants, they
 * agree with the volume commands that GetDefaultCommand assigns to indexes 3 and 4.
 */
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Hardware.GridPad
{
    public static class VolumeButtonExtensions
    {
        private const int _volumeUpIndex = 4;
        private const int _volumeDownIndex = 3;

        public static bool IsVolumeUpButton(this AccessibleButtonSettings settings)
        {
            // Reads SwitchId.Number, so settings must be non-null.
            return settings.SwitchId.Number == _volumeUpIndex;            
        }

        public static bool IsVolumeDownButton(this AccessibleButtonSettings settings)
        {
            return settings.SwitchId.Number == _volumeDownIndex;
        }

        public static bool IsVolumeButton(this AccessibleButtonSettings settings)
        {
            // True for index 3 or 4 only.
            return settings.IsVolumeUpButton() || settings.IsVolumeDownButton();
        }

        public static bool IsVolumeUpDefinition(this AccessibleHardwareButtonDefinition def)
        {
            return def.Index == _volumeUpIndex;
        }

        public static bool IsVolumeDownDefinition(this AccessibleHardwareButtonDefinition def)
        {
            return def.Index == _volumeDownIndex;
        }

        public static bool IsVolumeDefinition(this AccessibleHardwareButtonDefinition def)
        {
            // True for definition index 3 or 4 only.
            return def.IsVolumeUpDefinition() || def.IsVolumeDownDefinition();
        }
        /// <summary>
        /// Settings are looked up by the same index, 4, that the definition checks use.
        /// </summary>
        public static AccessibleButtonSettings GetOrCreateVolumeUp(this AccessibleButtonSettingsCollection collection)
        {
            return collection.GetOrCreateById(_volumeUpIndex);
        }
        public static AccessibleButtonSettings GetOrCreateVolumeDown(this AccessibleButtonSettingsCollection collection)
        {
            return collection.GetOrCreateById(_volumeDownIndex);
        }
    }
}
