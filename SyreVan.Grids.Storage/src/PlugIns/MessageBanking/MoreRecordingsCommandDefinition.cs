using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;


namespace SyreVan.Grids.Storage.PlugIns.MessageBanking
{
    /// <summary>
    /// Defines the "More Recordings" command.
    /// </summary>
    public class MoreRecordingsCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MoreRecordingsCommandDefinition? _instance;

        /// <summary>
        /// Gets the command definition singleton.
        /// </summary>
        public static MoreRecordingsCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoreRecordingsCommandDefinition());
            }
        }

        /// <summary>
        /// Gets the string ID for the command.
        /// </summary>
        public override string ID
        {
            get
            {
                return "MessageBanking.MoreRecordings";
            }
        }

        /// <summary>
        /// Gets the category for the command.
        /// </summary>
        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.MessageBanking;
            }
        }

        /// <summary>
        /// Gets the tag name associated with the specified auto content cell type.
        /// </summary>
        protected override string AutoContentName
        {
            get
            {
                return "messages".T("Auto Content");
            }
        }

        private MoreRecordingsCommandDefinition()
        {
        }

        /// <summary>
        /// Gets a number indicating the sort order of the command.
        /// </summary>
        public override int SortIndex
        {
            get
            {
                return -2;
            }
        }
    }
}
