using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the More Email Contacts command.
    /// </summary>
    public class MoreEmailContactsCommandDefinition : AutoContentPageCommandDefinition
    {
        #region Singleton

        private static MoreEmailContactsCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="MoreEmailContactsCommandDefinition"/>.
        /// </summary>
        public static MoreEmailContactsCommandDefinition Instance
        {
            get
            {
                return _instance ??= new MoreEmailContactsCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private MoreEmailContactsCommandDefinition()
        {
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for this command.
        /// </summary>
        public override string ID
        {
            get { return "Email.MoreContacts"; }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 3; }
        }

        /// <summary>
        /// Gets the category that the command belongs to.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.EmailWorkspace; }
        }

        protected override string AutoContentName
        {
            get
            {
                return StringTranslator.T("email contacts", "Auto Content");
            }
        }

        #endregion
    }
}
