/*
 * Extension that, only on OS X with an English locale, removes underscores and upper-cases each
 * character that follows a space, unless that character is last or is followed by another space.
 * Otherwise the string is returned unchanged. With no locale given, the UI locale name from the
 * translation service is used.
 */
using System;

namespace SyreVan.Translation
{
    public static class CasingHelper
    {
        public static string GetOperatingSystemCase(this string s, string locale = null)
        {
            var operatingSystem = SyreVan.Grids.Storage.PlatformUtility.PlatformType;

            if (operatingSystem == SyreVan.Grids.Storage.PlatformType.OSX)//OS X specific capitalization
            {
                if (locale == null)
                {
                    locale = SyreVan.Services.ServiceContainer.GlobalInstance.GetService<SyreVan.Grids.Grid3.Framework.Translation.ITranslationService>().GetUiLocale(false).Name;
                }

                if (locale.StartsWith("en", StringComparison.OrdinalIgnoreCase))
                {
                    // Underscores are stripped before the scan, so "open the_folder" becomes "open
                    // thefolder" and then "open Thefolder"; index 0 is never changed.
                    char[] strArr = s.Replace("_", string.Empty).ToCharArray();

                    for (int i = 1; i < strArr.Length; i++)
                    {
                        // The length check keeps strArr[i + 1] in range, so a lone final letter
                        // stays lowercase, e.g. "plan a".
                        if (strArr[i - 1] == ' ' && i < strArr.Length - 1)
                        {
                            if (strArr[i + 1] != ' ')
                            {
                                strArr[i] = strArr[i].ToString().ToUpper()[0];
                            }
                        }
                    }

                    return new string(strArr);
                }
            }
            return s;
        }
    }
}
