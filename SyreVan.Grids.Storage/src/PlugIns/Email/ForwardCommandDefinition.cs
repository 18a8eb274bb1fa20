using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Forward command.
    /// </summary>
    public class ForwardCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static ForwardCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="ForwardCommandDefinition"/>.
        /// </summary>
        public static ForwardCommandDefinition Instance
        {
            get
            {
                return _instance ??= new ForwardCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private ForwardCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.Forward"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Forward", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Forward an email.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Copies the message selected in the Email cell into the writing area and clears the recipients.\n\n",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 6; }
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
            yield return "forward.wmf";
        }


        #endregion
    }
}
