using System.Collections.Generic;
using Microsoft.Win32;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.Util
{
    /// <summary>
    /// Finds a manufacturer's libraries through the install folder its setup wrote to the registry, and tells
    /// whether they load. Without that registry entry the libraries are looked for beside the program.
    /// </summary>
    internal abstract class DllHelperBase
    {
        protected readonly string _dllDirectory;

        protected DllHelperBase(string registrySubKey, string registryKey, bool use32BitRegistry)
        {
            _dllDirectory = GetRegistryPath(registrySubKey, registryKey, use32BitRegistry);
        }

        protected abstract IEnumerable<string> DllNames { get; }

        /// <summary>True when every library loads, from the install folder where there is one.</summary>
        public bool CanLoadDlls()
        {
            foreach (var dllName in DllNames)
            {
                var path = string.IsNullOrEmpty(_dllDirectory) ? dllName : Path.Combine(_dllDirectory, dllName);
                if (!LibraryExistanceInspector.CanLoad(path))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The value of a key in HKEY_LOCAL_MACHINE, or null where there is none (or no registry).</summary>
        protected static string GetRegistryPath(string registrySubKey, string registryKey, bool use32BitRegistry)
        {
            try
            {
                using var view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, use32BitRegistry ? RegistryView.Registry32 : RegistryView.Registry64);
                using var key = view.OpenSubKey(registrySubKey);
                return key?.GetValue(registryKey) as string;
            }
            catch (Exception e)
            {
                Logger.Instance.Info($"Could not read registry key {registrySubKey}\\{registryKey} - {e.Message}");
                return null;
            }
        }
    }
}
