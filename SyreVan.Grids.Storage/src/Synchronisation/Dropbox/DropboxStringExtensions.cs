/*
 * Converts paths between the Dropbox form, rooted with '/', and the relative form that uses the
 * platform separator.
 */
using SyreVan.Text;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.EyeGaze.IO;
using System;
using System.IO;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox
{
    internal static class DropboxStringExtensions
    {
        public static string ToRelativePath(this string value)
        {
            // Only one leading slash is removed, so "//a" becomes "/a".
            return value.StartsWith("/") ? value.Substring(1) : value;
        }

        public static string ToDropboxPath(this string value)
        {
            // Leading separators are trimmed before a single '/' is added. On Windows, "a\b" and
            // "\a\b" both give "/a/b", and null gives "/".
            return "/" + value?.Replace(Path.DirectorySeparatorChar, '/').TrimStart('/');
        }

        public static string ToLocalPath(this string value)
        {
            return value.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
