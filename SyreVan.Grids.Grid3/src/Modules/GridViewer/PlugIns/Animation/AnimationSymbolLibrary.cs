/*
 * Helpers for the animation content of a scheme's symbol library: finding the installed library by
 * scheme name, opening one animation's folder, listing animation ids, and building the URI of an
 * animation's activity page. Animations live under media/animations/<id> inside the library, and
 * the page is activity.html in that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation
{
    public static class AnimationSymbolLibrary
    {
        private const string MediaFolderName = "media";
        private const string AnimationFolderName = "animations";
        private const string AnimationHtmlFileName = "activity.html";

        /// <summary>
        /// Library ids are the scheme name in square brackets, so scheme S is looked up as "[S]".
        /// Returns null and logs an error when no library has that id.
        /// </summary>
        public static SymbolLibrary Instance(string schemeName)
        {
            var symbolLibraryService = ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();
            if (symbolLibraryService.GetLibraryIds().Contains("[" + schemeName + "]"))
            {
                return symbolLibraryService.GetLibrary("[" + schemeName + "]");
            }
            Logger.Instance.Error(schemeName + " symbol library not found");
            return null;
        }

        /// <summary>
        /// The path is joined with the platform's directory separator, for example media,
        /// animations and id x joined into one relative path.
        /// </summary>
        public static IArchiveFolder GetAnimationFolder(this SymbolLibrary library, string animationId)
        {
            return library.GetArchiveFolder(Path.Combine(MediaFolderName, AnimationFolderName, animationId));
        }

        public static Uri GetAnimationUri(string scheme, string animationId)
        {
            var uriBuilder = new UriBuilder(scheme, MediaFolderName)
            {
                Path = $"{AnimationFolderName}/{animationId}/{AnimationHtmlFileName}",
            };

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Returns the names of the subfolders of media/animations, one per animation id.
        /// </summary>
        public static IEnumerable<string> GetAnimationIds(this SymbolLibrary library)
        {
            using (var mediaFolder = library.GetArchiveFolder(MediaFolderName))
            using (var animationFolder = mediaFolder.GetFolder(AnimationFolderName))
            {
                return animationFolder.GetFolders()
                    .Select(f => f.Name)
                    .ToList();
            }
        }
    }
}
