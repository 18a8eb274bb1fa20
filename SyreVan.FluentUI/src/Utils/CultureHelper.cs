using System;

namespace SyreVan.FluentUI.Utils
{
    /// <summary>The Windows version the program runs on.</summary>
    public static class CultureHelper
    {
        public static bool IsWindows8OrAbove => OperatingSystem.IsWindowsVersionAtLeast(6, 2);

        public static bool IsWindows10OrAbove => OperatingSystem.IsWindowsVersionAtLeast(10);
    }
}
