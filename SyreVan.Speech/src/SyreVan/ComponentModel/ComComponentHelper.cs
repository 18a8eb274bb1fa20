using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SyreVan.ComponentModel
{
    /// <summary>Tells whether a COM component is registered on this machine.</summary>
    public static class ComComponentHelper
    {
        /// <summary>
        /// True when the COM class of the type (its coclass, or the type itself) is registered.
        /// There is no COM registry off Windows, so nothing is registered there.
        /// </summary>
        public static bool IsRegistered(Type type)
        {
            if (!OperatingSystem.IsWindows())
                return false;

            var comClass = type.GetCustomAttribute<CoClassAttribute>()?.CoClass ?? type;
            using (var key = Registry.ClassesRoot.OpenSubKey($"CLSID\\{{{comClass.GUID}}}"))
                return key != null;
        }
    }
}
