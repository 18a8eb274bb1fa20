using System.IO;

namespace SyreVan.Shared.IO
{
    /// <summary>The characters this platform allows in neither file names nor paths.</summary>
    public static class PathService
    {
        public static char[] GetInvalidFileNameChars()
        {
            return Path.GetInvalidFileNameChars();
        }

        public static char[] GetInvalidPathChars()
        {
            return Path.GetInvalidPathChars();
        }
    }
}
