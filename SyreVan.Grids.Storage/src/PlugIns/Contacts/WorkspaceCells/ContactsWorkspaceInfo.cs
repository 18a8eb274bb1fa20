/*
 * Describes the contacts editing workspace cell type through an instance made by a static field
 * initializer, returning its sub-type key, translated texts, contacts category, edit-mode prompt
 * and sort order 3.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts.WorkspaceCells
{
    public class ContactsWorkspaceInfo:WorkspaceInfoDefinitionBase
    {
        private ContactsWorkspaceInfo()
        {
        }

        /// <summary>
        /// Set by the static field initializer, unlike the lazily built command singletons.
        /// </summary>
        public static ContactsWorkspaceInfo Instance = new ContactsWorkspaceInfo();

        public override string CellSubType
        {
            get { return "Contacts"; }
        }

        public override string DisplayName
        {
            get { return "Contacts editing cell".T("Workspace Types"); }
        }

        public override string ShortDescription
        {
            get { return "View and edit contact names and pictures.".T("Workspace Types"); }
        }

        public override string LongDescription
        {
            get { return "Cell for viewing and editing contact names and pictures.".T("Workspace Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override string EditModeText
        {
            // Translated under "Workspace", not the "Workspace Types" group used by the other
            // texts.
            get { return "Write contact names here".T("Workspace"); }
        }

        public override int SortOrder
        {
            get { return 3; }
        }
    }
}
