using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Email Open  command.
    /// </summary>
    public class OpenCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static OpenCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="OpenCommandDefinition"/>.
        /// </summary>
        public static OpenCommandDefinition Instance
        {
            get
            {
                return _instance ??= new OpenCommandDefinition();
            }
        }
        #endregion

        #region Constructors

        private OpenCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.Open"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Open", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Open the selected email.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Open the selected item in the email cell.",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 3; }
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
            yield return "chevron_next.wmf";
        }
        #endregion
    }
}
