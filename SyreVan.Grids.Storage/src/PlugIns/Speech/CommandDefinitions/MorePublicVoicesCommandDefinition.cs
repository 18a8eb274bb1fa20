/*
 * Page command definition for the voice auto-content cells. It supplies the ID, category and
 * translated item name that the base page command uses.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech.CommandDefinitions
{
    public class MorePublicVoicesCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MorePublicVoicesCommandDefinition _instance;
        /// <summary>
        /// Built on the first access and cached in _instance; later reads return the same object.
        /// </summary>
        public static MorePublicVoicesCommandDefinition Instance => _instance ?? (_instance = new MorePublicVoicesCommandDefinition());

        private MorePublicVoicesCommandDefinition()
        {
        }

        public override string ID => "Speech.MorePublicVoices";

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        protected override string AutoContentName => StringTranslator.T("voices", "Auto Content");

        /// <summary>
        /// SortIndex 2 sits just after the voice cell's sort order of 1.
        /// </summary>
        public override int SortIndex => 2;
    }
}
