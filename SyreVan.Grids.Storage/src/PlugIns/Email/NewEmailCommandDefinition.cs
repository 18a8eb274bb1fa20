using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the new email command.
    /// </summary>
    public class NewEmailCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static NewEmailCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="NewEmailCommandDefinition"/>.
        /// </summary>
        public static NewEmailCommandDefinition Instance
        {
            get
            {
                return _instance ??= new NewEmailCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private NewEmailCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.New"; }
        }

        /// <summary>
        /// Gets the category that the command belongs to.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.EmailWorkspace; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("New", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("New email.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Clear the email writing area and recipient to start a new email message.",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 1; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets a sequence of names of embedded resources representing symbol image files that represent this command.
        /// </summary>
        /// <returns>A sequence of symbol resource names.</returns>
        /// <remarks>Symbol resource names are in the format "mylibrary:Subfolder.Image".</remarks>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
        }


        #endregion
    }
}
