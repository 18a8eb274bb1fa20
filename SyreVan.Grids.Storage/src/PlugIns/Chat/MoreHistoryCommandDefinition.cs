/*
 * The paging command for chat history auto content cells, held as a shared instance. It sets only
 * its ID, sort index, category and content name. The direction parameter, texts, symbols and
 * execution type are inherited from AutoContentPageCommandDefinition.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.PlugIns.Chat
{
    public class MoreHistoryCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MoreHistoryCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; HistoryAutoContentInfo returns this same
        /// instance.
        /// </summary>
        public static MoreHistoryCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new MoreHistoryCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Chat.MoreHistory"; }
        }

        public override int SortIndex
        {
            get { return 11; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Chat; }
        }

        /// <summary>
        /// Fills {0} in the inherited texts, so the name becomes "More chat history". It is
        /// translated again on each read.
        /// </summary>
        protected override string AutoContentName
        {
            get { return StringTranslator.T("chat history", "Auto Content"); }
        }

        private MoreHistoryCommandDefinition()
        {
        }
    }
}
