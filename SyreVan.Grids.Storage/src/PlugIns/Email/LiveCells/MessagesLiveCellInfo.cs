using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email.LiveCells
{
    /// <summary>
    /// Provides basic information for the Messages live cell type.
    /// </summary>
    public class MessagesLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Gets an singleton instance of the <see cref="MessagesLiveCellInfo"/>.
        /// </summary>
        public static readonly MessagesLiveCellInfo Instance = new MessagesLiveCellInfo();

        private MessagesLiveCellInfo()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the sub-type name of the cell type that this extends.
        /// </summary>
        public override string CellSubType
        {
            get { return "Email.Messages"; }
        }

        /// <summary>
        /// Gets the display name for the cell subtype.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Email cell", "Live Cell Types"); }
        }

        /// <summary>
        /// Gets the short description of the cell type.
        /// </summary>
        public override string ShortDescription
        {
            get
            {
                return StringTranslator.T(
                    "Displays messages from your email account.",
                    "Live Cell Types");
            }
        }

        /// <summary>
        /// Gets the long description of the cell type.
        /// </summary>
        public override string LongDescription
        {
            get
            {
                return StringTranslator.T("Displays messages from your email account.",
                    "Live Cell Types");
            }
        }

        /// <summary>
        /// Gets a value indicating the category of commands that can be allocated to the cell type.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.Email; }
        }

        /// <summary>
        /// Gets a value indicating whether the cell has a wider thumbnail.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the cell has a wider thumbnail; otherwise, <c>false</c>.
        /// </value>
        public override bool HasWideThumbnail
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the type of live cell.
        /// </summary>
        public override LiveCellType LiveCellType
        {
            get { return LiveCellType.List; }
        }

        /// <summary>
        /// Gets a value indicating whether this cell caption can be edited.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this cell caption can be edited; otherwise, <c>false</c>.
        /// </value>
        public override bool IsCaptionEditable
        {
            get { return true; }
        }

        #endregion
    }
}
