/*
 * Declares lookups for known hardware: button definitions, a string value by id and hardware type
 * with a caller-supplied fallback, and applying device defaults to new user settings.
 */
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Services
{
    public interface IKnownHardware
    {
        #region Properties

        List<AccessibleHardwareButtonDefinition> AccessibleHardwareButtonDefinitions { get; }

        #endregion Properties

        #region Methods

        string Get(string id, KnownHardwareType type, string fallback);

        void ApplyKnownDeviceNewUserSettingDefaults(UserSettings userSettings);

        #endregion Methods
    }

    public enum KnownHardwareType
    {
        Speaker,
        Switch,
        Camera,
        TransmitterLearningMessage,
        CameraAspectRatio,
        DefaultSpeakers,
        DefaultAccess,
        /// <summary>
        /// Audio and AudioDevice alias Speaker (0), and WebCamera aliases Camera (2), so those
        /// names parse to the same values.
        /// </summary>
        Audio = Speaker, AudioDevice = Speaker,
        WebCamera = Camera
    }
}
