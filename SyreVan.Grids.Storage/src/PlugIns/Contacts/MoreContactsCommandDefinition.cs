/*
 * Defines the paging command for the contacts auto content cell, returned by
 * ContactsAutoContentInfo.PageCommandDefinition, as one lazily created instance.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class MoreContactsCommandDefinition : AutoContent.AutoContentPageCommandDefinition
    {
        private static MoreContactsCommandDefinition _instance;
        public static MoreContactsCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new MoreContactsCommandDefinition());
            }
        }

        private MoreContactsCommandDefinition()
        {
        }

        /// <summary>
        /// Unlike the pictures variant it overrides no SortIndex, so the base class value applies.
        /// </summary>
        public override string ID
        {
            get { return "Contacts.MoreContacts"; }
        }

        protected override string AutoContentName
        {
            // Translated under "Auto Content", matching the pictures variant.
            get { return "contacts".T("Auto Content"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }
    }
}
