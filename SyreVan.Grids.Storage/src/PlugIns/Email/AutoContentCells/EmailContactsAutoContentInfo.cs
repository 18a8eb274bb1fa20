using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email.AutoContentCells
{
    /// <summary>
    /// Provides basic information for the email contacts
    /// auto content cell type.
    /// </summary>
    public class EmailContactsAutoContentInfo : AutoContentInfoDefinitionBase
    {
        /// <summary>
        /// Gets an singleton instance of the <see cref="EmailContactsAutoContentInfo"/>.
        /// </summary>
        public static readonly EmailContactsAutoContentInfo Instance = new EmailContactsAutoContentInfo();

        private EmailContactsAutoContentInfo()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the sub-type name of the cell type that this extends.
        /// </summary>
        public override string CellSubType
        {
            get { return "Email.Contacts"; }
        }

        /// <summary>
        /// Gets the display name for the cell subtype.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Email contacts", "Auto Content Cell Types"); }
        }

        /// <summary>
        /// Gets the short description of the cell type.
        /// </summary>
        public override string ShortDescription
        {
            get
            {
                return StringTranslator.T("Displays contacts for sending email messages.",
                    "Auto Content Cell Types");
            }
        }

        /// <summary>
        /// Gets the long description of the cell type.
        /// </summary>
        public override string LongDescription
        {
            get
            {
                return StringTranslator.T(
                    "Email contacts auto content cells display your contacts.  Selecting an email contact auto content cell adds or removes that contact from the message being composed in the Email writing area.",
                    "Auto Content Cell Types");
            }
        }

        /// <summary>
        /// Gets the description for the command that this auto content cell initiates when selected.
        /// </summary>
        public override string CommandDescription
        {
            get
            {
                return StringTranslator.T(
                    "Add or remove this contact from the message being composed in the Email writing area.",
                    "Auto Content Cell Types");
            }
        }

        /// <summary>
        /// Gets a value indicating the category of commands that can be allocated to the cell type.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.EmailWorkspace; }
        }

        /// <summary>
        /// Gets the command definition that this auto content cell initiates when selected.
        /// </summary>
        public override AutoContentPageCommandDefinition PageCommandDefinition
        {
            get { return MoreEmailContactsCommandDefinition.Instance; }
        }

        /// <summary>
        /// Gets the indexing capabilities supported by the auto content cell type.
        /// </summary>
        public override AutoContentIndexing Indexing
        {
            get { return AutoContentIndexing.SortAlphabetical | AutoContentIndexing.Index; }
        }

        /// <summary>
        /// Gets the image for this auto content contents.
        /// </summary>
        public override ISymbol Image
        {
            get { return new LibrarySymbol("[GRID3X]contact.wmf"); }
        }
        #endregion

    }
}
