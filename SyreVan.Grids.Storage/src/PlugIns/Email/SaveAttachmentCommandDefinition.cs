using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Save Attachment command.
    /// </summary>
    public class SaveAttachmentCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static SaveAttachmentCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="SaveAttachmentCommandDefinition"/>.
        /// </summary>
        public static SaveAttachmentCommandDefinition Instance
        {
            get
            {
                return _instance ??= new SaveAttachmentCommandDefinition();
            }
        }
        #endregion

        #region Constructors

        private SaveAttachmentCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.SaveAttachment"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Save attachment", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Save email attachment.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Save the selected attachment in the email live cell to your photos folder.",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 7; }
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
            yield return "paperclip.wmf";
        }


        #endregion
    }
}
