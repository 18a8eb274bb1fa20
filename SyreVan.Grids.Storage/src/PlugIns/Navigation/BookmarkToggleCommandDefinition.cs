/*
 * Describes the bookmark toggle as a single instance created on first access to Instance. It
 * supplies the translated name, descriptions, indicator text and the on and off option labels a
 * toggle shows, places the command in the Navigation category and names one symbol picture. It
 * declares no parameters of its own, and its execution type is SynchronousSingleActivationBlocking
 * whatever parameters are passed.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Navigation
{
    public class BookmarkToggleCommandDefinition : ToggleCommandDefinition
    {
        private static BookmarkToggleCommandDefinition _instance;
        public static BookmarkToggleCommandDefinition Instance => _instance ?? (_instance = new BookmarkToggleCommandDefinition());
        public override string ID => "Jump.SetBookmark";
        public override string DisplayName => StringTranslator.T("Bookmark grid", "Navigation");
        /// <summary>
        /// The long description is one translatable string with embedded blank-line breaks, so its
        /// paragraphs are looked up and translated together as a single entry.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Set a bookmark on the current grid.\n\nNext time you jump back you will be returned to this grid, even if you have visited several grids in between.\n\nThis also applies when you select a cell on a self-closing grid, which triggers a jump back.", "Navigation");
        public override string DisplayShortDescription => StringTranslator.T("Set a bookmark on the current grid.", "Navigation");
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when there is a bookmark.", "Navigation");
        public override string OnOptionText => StringTranslator.T("Bookmark grid", "Navigation");
        public override string OffOptionText => StringTranslator.T("Remove bookmark", "Navigation");
        public override CommandCategory Category => CommandCategories.Navigation;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "bookmark.wmf";
        }

        /// <summary>
        /// Private so callers go through Instance.
        /// </summary>
        private BookmarkToggleCommandDefinition()
        {
        }
    }
}
