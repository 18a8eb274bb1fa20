using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Email EditContact command.
    /// </summary>
    public class EditContactCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static EditContactCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="EditContactCommandDefinition"/>.
        /// </summary>
        public static EditContactCommandDefinition Instance
        {
            get
            {
                return _instance ??= new EditContactCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private EditContactCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.EditContact"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Edit contact", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Edit the email sender's contact information.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Open the sender of an email in the contacts editor.  If this person is not in your contacts, they will be added.",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 8; }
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
            yield return "contact.wmf";
        }

        #endregion
    }
}
