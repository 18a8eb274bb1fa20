using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email.LiveCells
{
    /// <summary>
    /// Provides basic information for the NOtification live cell type.
    /// </summary>
    public class NotificationLiveCellInfo : LiveCellInfoDefinitionBase
    {
        /// <summary>
        /// Gets an singleton instance of the <see cref="NotificationLiveCellInfo"/>.
        /// </summary>
        public static readonly NotificationLiveCellInfo Instance = new NotificationLiveCellInfo();

        private NotificationLiveCellInfo()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the sub-type name of the cell type that this extends.
        /// </summary>
        public override string CellSubType
        {
            get { return "Email.Notifications"; }
        }

        /// <summary>
        /// Gets the display name for the cell subtype.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Unread emails", "Live Cell Types"); }
        }

        /// <summary>
        /// Gets the short description of the cell type.
        /// </summary>
        public override string ShortDescription
        {
            get
            {
                return StringTranslator.T("Indicates how many email messages are unread.",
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
                return StringTranslator.T("Indicates how many email messages are unread.",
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

        public override int SortOrder
        {
            get
            {
                return 9;
            }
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
