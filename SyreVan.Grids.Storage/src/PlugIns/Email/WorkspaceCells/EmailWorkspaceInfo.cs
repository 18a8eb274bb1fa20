using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email.WorkspaceCells
{
    /// <summary>
    /// Provides basic information for the EmailWorkspace workspace cell type.
    /// </summary>
    public class EmailWorkspaceInfo : WorkspaceInfoDefinitionBase
    {
        /// <summary>
        /// Gets a static instance of the <see cref="EmailWorkspaceInfo"/>.
        /// </summary>
        public static EmailWorkspaceInfo Instance = new EmailWorkspaceInfo();

        private EmailWorkspaceInfo()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the sub-type name of the cell type that this extends.
        /// </summary>
        public override string CellSubType
        {
            get { return "Email"; }
        }

        /// <summary>
        /// Gets the display name for the cell subtype.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Email writing area", "Workspace Types"); }
        }

        /// <summary>
        /// Gets the short description of the cell type.
        /// </summary>
        public override string ShortDescription
        {
            get
            {
                return StringTranslator.T(
                    "Writing area for composing email messages.",
                    "Workspace Types");
            }
        }

        /// <summary>
        /// Gets the long description of the cell type.
        /// </summary>
        public override string LongDescription
        {
            get
            {
                return StringTranslator.T("Writing area for composing email messages.\n\nYou can add recipients using email contacts auto content cells, and edit the text of the email message.",
                    "Workspace Types");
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
        /// Gets short text that is to be displayed on the generic cell representing this cell type
        /// when the grid is in edit mode.
        /// </summary>
        public override string EditModeText
        {
            get { return StringTranslator.T("Write email messages here", "Workspace"); }
        }

        #endregion

    }
}
