/*
 * Treats an entry assembly with major version 3 or above as a production build; for example, 2.9
 * gives false and 3.0 gives true.
 */
using SyreVan.Grids.Storage;
using System;

namespace SyreVan.Grids.Storage
{
    public static class PlatformSettingsExtensions
    {
        public static bool IsProductionBuild(this IPlatformSettings settings)
        {
            // v3.0.0.0
            return settings.EntryAssembly.GetName().Version.Major >= 3;
        }
    }
}
