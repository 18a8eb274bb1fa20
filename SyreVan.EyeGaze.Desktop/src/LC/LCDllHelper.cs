/*
 * Gives the base helper the EyegazeEdge registry subkey and the InstallDirectory value, and names
 * lctigaze.dll as the only required DLL. LCDevice.Connect checks it through LCWrapper.DllHelper.
 */
using System.Collections.Generic;
using SyreVan.EyeGaze.Desktop.Util;

namespace SyreVan.EyeGaze.Desktop.LC
{
    class LCDllHelper : DllHelperBase
    {
        private const string RegistrySubKey = @"SOFTWARE\EyegazeEdge";
        private const string RegistryKey = "InstallDirectory";
        public LCDllHelper()
        : base(RegistrySubKey, RegistryKey, false)
        {
            
        }

        protected override IEnumerable<string> DllNames
        {
            get
            {
                yield return LCWrapper.dllName;
            }
        }
    }
}
