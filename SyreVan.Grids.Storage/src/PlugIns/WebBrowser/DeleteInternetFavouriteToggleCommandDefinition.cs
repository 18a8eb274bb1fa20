/*
 * Defines a shared toggle command that removes web favourites. It supplies the ID, category, sort
 * position and symbol, plus display texts for the command, its colour indicator and its on and off
 * states. As its description says, the user turns the toggle on and then picks the favourite to
 * remove, so the on state means "ready to remove" and the off state cancels. Instance creates the
 * one object lazily on its first read.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class DeleteInternetFavouriteToggleCommandDefinition : ToggleCommandDefinition
    {
        private static DeleteInternetFavouriteToggleCommandDefinition _instance;

        public static DeleteInternetFavouriteToggleCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new DeleteInternetFavouriteToggleCommandDefinition());
            }
        }

        private DeleteInternetFavouriteToggleCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "WebBrowser.DeleteFavourite"; }
        }

        public override string DisplayName
        {
            get { return T("Remove favourite", "Web Browser"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Remove from web favourites.", "Web Browser"); }
        }

        public override string DisplayDescription
        {
            get { return T("Remove from web favourites.  After selecting this command, select the web favourite that you want to remove.", "Web Browser"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when ready to remove", "Web Browser"); }
        }

        /// <summary>
        /// Label for the armed state, in which the next favourite the user picks is removed;
        /// OffOptionText labels leaving that state.
        /// </summary>
        public override string OnOptionText
        {
            get { return T("Ready to remove", "Web Browser"); }
        }

        public override string OffOptionText
        {
            get { return T("Cancel removing", "Web Browser"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WebBrowserFavourites; }
        }

        public override int SortIndex => 12;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language is ignored; every language uses this symbol.
            yield return "star_off.wmf";
        }
    }
}
