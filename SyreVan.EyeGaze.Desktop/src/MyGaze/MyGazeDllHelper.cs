/*
 * Locates the native eye-tracking DLL through the registry, preferring the directory stored under
 * one value name and falling back to a second one.
 */
using System.Collections.Generic;
using System.IO;
using SyreVan.EyeGaze.Desktop.Util;

namespace SyreVan.EyeGaze.Desktop.MyGaze
{
    class MyGazeDllHelper : DllHelperBase
    {
        private const string RegistrySubKey = "SOFTWARE\\Visual Interaction";
        private const string EyeMousePlayregistryKey = "EyeMouseAPI";
        private const string EyeMousePowerApiRegistyKey = "EyeMousePowerAPI";

        /// <summary>
        /// Exposes the base class DLL directory; the device uses it as the working directory while
        /// starting the server.
        /// </summary>
        internal string InstallDirectory
        {
            get { return _dllDirectory; }
        }

        internal static MyGazeDllHelper Create()
        {
            // That directory is used only when its registry path is non-empty and exists on disk;
            // the fallback value is not checked here.
            var path = GetRegistryPath(RegistrySubKey, EyeMousePlayregistryKey, true);
            var useEyeMousePlay = !string.IsNullOrEmpty(path) && Directory.Exists(path);
            if (!useEyeMousePlay)
            {
                Logger.Instance.Info("MyGazeDllHelper: Unable to find eye mouse play directory, resorting to fallback power directory");
            }
            return new MyGazeDllHelper(useEyeMousePlay ? EyeMousePlayregistryKey : EyeMousePowerApiRegistyKey);
        }
        
        private MyGazeDllHelper(string registryKey) : base(RegistrySubKey, registryKey, true)
        {
        }

        /// <summary>
        /// Yields a single DLL name for the base class to load.
        /// </summary>
        protected override IEnumerable<string> DllNames
        {
            get
            {
                yield return "myGazeAPI.dll";
            }
        }
    }
}
