using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Email Previous command.
    /// </summary>
    public class PreviousCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static PreviousCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="PreviousCommandDefinition"/>.
        /// </summary>
        public static PreviousCommandDefinition Instance
        {
            get
            {
                return _instance ??= new PreviousCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private PreviousCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.Previous"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Previous", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Show the previous email message or conversation.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Update the email cell to display the previous message or conversation.",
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

        /// <summary>
        /// Gets a value indicating whether it is okay to initiate this command when the command key is held down.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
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
            yield return "arrow_up.wmf";
        }

        #endregion
    }
}
