using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    /// <summary>
    /// The definition for the ClearPhoto command.
    /// </summary>
    public class ClearPhotoCommandDefinition : CommandDefinition
    {
        #region Singleton

        private static ClearPhotoCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="ClearPhotoCommandDefinition"/>.
        /// </summary>
        public static ClearPhotoCommandDefinition Instance
        {
            get
            {
                return _instance ??= new ClearPhotoCommandDefinition();
            }
        }
        #endregion

        #region Constructors

        private ClearPhotoCommandDefinition()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Contacts.ClearPhoto"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Remove photo", "Contacts"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Remove contact photo", "Contacts"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Remove the photo from the contact being edited in the Contact editing cell.",
                    "Contacts");
            }
        }

        /// <summary>
        /// Gets the category that the command belongs to.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 9; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the execution strategy that Grid 3 should use when commands based on this definition are executed.
        /// </summary>
        /// <param name="parameters">The specific instance of commands to get the execution strategy for.</param>
        /// <returns>A value indicating the execution strategy that Grid 3 should implement when commands of this type
        /// are executed.</returns>
        /// <remarks>
        /// This method gives a command definition an opportunity to decide how an individual command instance is
        /// executed based on parameters specified for the command.
        /// </remarks>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        /// <summary>
        /// Gets a sequence of names of embedded resources representing symbol image files that represent this command.
        /// </summary>
        /// <returns>A sequence of symbol resource names.</returns>
        /// <remarks>Symbol resource names are in the format "mylibrary:Subfolder.Image".</remarks>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "photo_off.wmf";
        }
        #endregion
    }
}
