/*
 * Describes the auto content cell type that lists contact pictures: a singleton supplies its
 * sub-type key, translated texts, category, the command that pages through more pictures and its
 * image. Every member is a fixed value except Image, which builds a new symbol object on each
 * read.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts.AutoContentCells
{
    public class ContactPicturesAutoContentInfo : AutoContentInfoDefinitionBase
    {
        /// <summary>
        /// Created by the static field initializer rather than on first access like the command
        /// singletons.
        /// </summary>
        public static readonly ContactPicturesAutoContentInfo Instance = new ContactPicturesAutoContentInfo();

        private ContactPicturesAutoContentInfo()
        {
        }

        public override string CellSubType
        {
            get { return "Contacts.Pictures"; }
        }

        public override string DisplayName
        {
            get { return "Contact pictures".T("Auto Content Cell Types"); }
        }

        public override string ShortDescription
        {
            get { return "Displays pictures that you can choose when editing a contact.".T("Auto Content Cell Types"); }
        }

        public override string LongDescription
        {
            // Identical to ShortDescription; both pass the same string through T.
            get { return "Displays pictures that you can choose when editing a contact.".T("Auto Content Cell Types"); }
        }

        public override string CommandDescription
        {
            get { return "Use this picture and name for the contact being edited.".T("Auto Content Cell Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override AutoContentPageCommandDefinition PageCommandDefinition
        {
            // Links this cell type to the MoreContactPictures paging command singleton.
            get { return MoreContactPicturesCommandDefinition.Instance; }
        }

        public override ISymbol Image
        {
            get { return new LibrarySymbol("[GRID3X]photo.wmf"); }
        }
    }
}
