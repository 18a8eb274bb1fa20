using System.Collections.Generic;
using SyreVan.EyeGaze.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Grid3.Framework.Platform
{
    /// <summary>
    /// The devices the program knows by their hardware ids: their friendly names, their accessible buttons and the
    /// settings a new user gets on them. The list of known devices is not in the sources, so none is known: every
    /// device goes by the name it reports, and new users get the usual settings.
    /// </summary>
    public sealed class KnownHardware : IKnownHardware
    {
        public List<AccessibleHardwareButtonDefinition> AccessibleHardwareButtonDefinitions { get; } = new List<AccessibleHardwareButtonDefinition>();

        public string Get(string id, KnownHardwareType type, string fallback) => fallback;

        public void ApplyKnownDeviceNewUserSettingDefaults(UserSettings userSettings)
        {
        }
    }
}
