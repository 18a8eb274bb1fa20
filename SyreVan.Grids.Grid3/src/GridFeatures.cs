using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3
{
    // Allow features to be enabled/ disabled before release to the public or by Configuration
    public static class GridFeatures
    {
        public static bool IsEnabled(FeatureFlags flags)
        {
            switch (flags)
            {
                case FeatureFlags.GridGuide:
                    return _isGridGuideEnabled.Value;
                case FeatureFlags.Spinnaker:
                    return false;
                default:
                    return false; // Off in the default case so code is impacted if someone misses a case
            }
        }

        private static IEnumerable<string> EnabledGridGuideLanguages()
        {
            yield return "en";
        }

        private static bool IsGridGuideEnabled()
        {
            Locale currentLocale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false);

            return EnabledGridGuideLanguages().Contains(currentLocale.IsoLanguageCode);
        }

        private static readonly Lazy<bool> _isGridGuideEnabled = new Lazy<bool>(IsGridGuideEnabled);
    }
}
