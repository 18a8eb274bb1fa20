using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>Tells whether a native library is installed, by loading it (it stays loaded for the calls that follow).</summary>
    internal static class LibraryExistanceInspector
    {
        public static bool CanLoad(string dllName)
        {
            return Path.IsPathRooted(dllName)
                ? NativeLibrary.TryLoad(dllName, out _)
                : NativeLibrary.TryLoad(dllName, typeof(LibraryExistanceInspector).Assembly, null, out _);
        }
    }
}
