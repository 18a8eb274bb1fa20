/*
 * Defines the toggle that readies adding the page in the web browser cell to the web favourites,
 * and holds two command parameters, a location and an item index. Callers read and write these
 * through the static accessors. The definitions give each key its default, and the accessors look
 * the values up by the same private keys, so renaming a key means changing it in both places.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class InsertInternetFavouriteToggleCommandDefinition : ToggleCommandDefinition
    {
        /// <summary>
        /// The definitions and the accessors both use these keys, so the two must match.
        /// </summary>
        private const string LocationParameterKey = "location";
        private const string ItemIndexParameterKey = "itemindex";

        private static InsertInternetFavouriteToggleCommandDefinition _instance;

        public static InsertInternetFavouriteToggleCommandDefinition Instance => _instance ?? (_instance = new InsertInternetFavouriteToggleCommandDefinition());

        /// <summary>
        /// A new command starts with location ChooseCell and item index 0.
        /// </summary>
        protected sealed override IEnumerable<ParameterDefinition> ToggleParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<AddToAutoContentLocation>(LocationParameterKey, AddToAutoContentLocation.ChooseCell);
                yield return new IntParameterDefinition(ItemIndexParameterKey, 0);
            }
        }

        public static AddToAutoContentLocation GetLocation(ParameterDictionary parameters)
        {
            // The unboxing cast needs the stored value to be an AddToAutoContentLocation; a value
            // of any other type throws InvalidCastException.
            return (AddToAutoContentLocation)parameters[LocationParameterKey].Value;
        }

        public static void SetLocation(ParameterDictionary parameters, AddToAutoContentLocation value)
        {
            parameters[LocationParameterKey].Value = value;
        }

        public static int GetItemIndex(ParameterDictionary parameters)
        {
            // The stored value must be a boxed int; unboxing a null or a value of another type
            // fails.
            return (int)parameters[ItemIndexParameterKey].Value;
        }

        public static void SetItemIndex(ParameterDictionary parameters, int value)
        {
            parameters[ItemIndexParameterKey].Value = value;
        }

        public override string ID => "WebBrowser.InsertFavourite";

        public override string DisplayName => StringTranslator.T("Add favourite", "Web Browser");

        public override string DisplayShortDescription => StringTranslator.T("Add to web favourites", "Web Browser");

        public override string DisplayDescription => StringTranslator.T("Add the page in the web browser cell to your web favourites.", "Web Browser");

        /// <summary>
        /// Describes the indicator that goes with the On text "Ready to add" and the Off text
        /// "Cancel adding".
        /// </summary>
        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when ready to add.", "Web Browser");

        public override string OnOptionText => StringTranslator.T("Ready to add", "Web Browser");

        public override string OffOptionText => StringTranslator.T("Cancel adding", "Web Browser");

        public override CommandCategory Category => CommandCategories.WebBrowserFavourites;

        /// <summary>
        /// The same sort index as MoreFavouritesCommandDefinition, which is in the same favourites
        /// category.
        /// </summary>
        public override int SortIndex => 11;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"star.wmf";
        }

        private InsertInternetFavouriteToggleCommandDefinition()
        {
        }
    }
}
