/*
 * Describes the auto content cell type that shows entries from the contact list, as a singleton
 * made by a static field initializer. Besides texts and category it names
 * MoreContactsCommandDefinition as its paging command, asks for alphabetical sorting plus an
 * index, and returns a fresh library symbol as its image.
 */
using System;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts.AutoContentCells
{
    public class ContactsAutoContentInfo : AutoContentInfoDefinitionBase
    {
        public static readonly ContactsAutoContentInfo Instance = new ContactsAutoContentInfo();

        private ContactsAutoContentInfo()
        {
        }

        public override string CellSubType
        {
            get { return "Contacts.Contacts"; }
        }

        public override string DisplayName { get { return "Contacts".T("Auto Content Cell Types"); } }

        public override string ShortDescription { get { return "Displays contacts from the user's contact list.".T("Auto Content Cell Types"); } }

        public override string LongDescription
        {
            get { return "Contacts auto content cells display the users from your contact list.  Selecting a contacts auto content cell opens that contact in the Contacts editing cell so that you can see the contact details and make changes.".T("Auto Content Cell Types"); }
        }

        public override string CommandDescription
        {
            get { return "Select this contact in the contact editing cell.".T("Auto Content Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override AutoContentPageCommandDefinition PageCommandDefinition
        {
            get { return MoreContactsCommandDefinition.Instance; }
        }

        public override AutoContentIndexing Indexing
        {
            // Bitwise OR combines two flags, so the returned value carries both SortAlphabetical
            // and Index; dropping either operand removes that flag from this cell type.
            get { return AutoContentIndexing.SortAlphabetical | AutoContentIndexing.Index; }
        }

        public override ISymbol Image
        {
            // A new LibrarySymbol is built on every read, so callers do not share one symbol
            // object; the bracketed prefix is part of the reference string.
            get { return new LibrarySymbol("[GRID3X]contact.wmf"); }
        }
    }
}
