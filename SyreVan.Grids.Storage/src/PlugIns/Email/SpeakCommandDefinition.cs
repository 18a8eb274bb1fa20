using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Email Speak command.
    /// </summary>
    public class SpeakCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static SpeakCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="SpeakCommandDefinition"/>.
        /// </summary>
        public static SpeakCommandDefinition Instance
        {
            get
            {
                return _instance ??= new SpeakCommandDefinition();
            }
        }

        #endregion
        #region Constructors

        private SpeakCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.Speak"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Speak", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Speak email.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Speak the selected email message.",
                    "Email");
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is okay to initiate this command when the command key is held down.
        /// </summary>
        public override bool IsValidAutoRepeatCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 5; }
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
            yield return "speak_all.wmf";
        }
        #endregion
    }
}
