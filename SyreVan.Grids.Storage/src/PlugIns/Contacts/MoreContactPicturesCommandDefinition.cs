/*
 * Defines the paging command for the contact pictures auto content cell as one lazily created
 * instance, supplying its ID, sort index 9, contacts category and the translated name handed to
 * the base class through AutoContentName.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class MoreContactPicturesCommandDefinition:AutoContent.AutoContentPageCommandDefinition
    {
        private static MoreContactPicturesCommandDefinition _instance;
        public static MoreContactPicturesCommandDefinition Instance
        {
            get
            {
                // ContactPicturesAutoContentInfo.PageCommandDefinition reads this instance.
                return _instance ?? (_instance = new MoreContactPicturesCommandDefinition());
            }
        }

        private MoreContactPicturesCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.MoreContactPictures"; }
        }

        public override int SortIndex
        {
            get { return 9; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        protected override string AutoContentName
        {
            // Lower-case, translated with "Auto Content" rather than "Contacts".
            get { return "contact pictures".T("Auto Content"); }
        }
    }
}
