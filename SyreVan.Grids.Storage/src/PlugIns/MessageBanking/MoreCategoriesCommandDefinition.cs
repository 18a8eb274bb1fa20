using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;


namespace SyreVan.Grids.Storage.PlugIns.MessageBanking
{
    /// <summary>
    /// Defines the "More Categories" command.
    /// </summary>
    public class MoreCategoriesCommandDefinition : AutoContentPageCommandDefinition
    {

        private static MoreCategoriesCommandDefinition? _instance;

        /// <summary>
        /// Gets the command definition singleton.
        /// </summary>
        public static MoreCategoriesCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoreCategoriesCommandDefinition());
            }
        }

        /// <summary>
        /// Gets the string ID for the command.
        /// </summary>
        public override string ID
        {
            get
            {
                return "MessageBanking.MoreCategories";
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
                return "categories".T("Auto Content");
            }
        }
        private MoreCategoriesCommandDefinition()
        {
        }
    }
}
