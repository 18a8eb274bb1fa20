using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;


namespace SyreVan.Grids.Storage.PlugIns.MessageBanking
{
    /// <summary>
    /// Defines the 'Show category <name>' command.
    /// </summary>
    public class CategoryCommandDefinition : CommandDefinition
    {
        private static CategoryCommandDefinition? _instance;
        const string CategoryParameterKey = "category";

        /// <summary>
        /// Gets the command definition singleton.
        /// </summary>
        public static CategoryCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new CategoryCommandDefinition());
            }
        }

        /// <summary>
        /// Gets the category of a command instance.
        /// </summary>
        /// <param name="parameters">The parameters for this command instance.</param>
        /// <returns>A string.</returns>
        public static string GetCategory(ParameterDictionary parameters)
        {
            return (string)parameters[CategoryParameterKey].Value!;
        }

        /// <summary>
        /// Sets the category of a command instance.
        /// </summary>
        /// <param name="parameters">The parameters for a command instance.</param>
        /// <param name="value">The value to set.</param>
        public static void SetCategory(ParameterDictionary parameters, string value)
        {
            parameters[CategoryParameterKey].Value = value;
        }

        /// <summary>
        /// Gets the parameter definitions for this command definition.
        /// </summary>
        public override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The category into which writing is recorded.
                yield return new StringParameterDefinition(CategoryParameterKey, string.Empty);
            }
        }

        /// <summary>
        /// Gets the string ID for the command.
        /// </summary>
        public override string ID
        {
            get
            {
                return "MessageBanking.MessageCategory";
            }
        }

        /// <summary>
        /// Gets a user visible name for the command.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Show category".T("Message Banking");
            }
        }

        /// <summary>
        /// Gets a short but descriptive string that describes the command in more detail.
        /// </summary>
        public override string DisplayShortDescription
        {
            get
            {
                return "Show a specific category in message banking auto content cells.".T("Message Banking");
            }
        }

        /// <summary>
        /// Gets an describing this command definition.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return this.DisplayShortDescription;
            }
        }

        /// <summary>
        /// Gets the category for the command.
        /// </summary>
        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.MessageBanking;
            }
        }

        /// <summary>
        /// Gets the type of execution for this command based on the specified parameters.
        /// </summary>
        /// <param name="parameters">A <see cref="SyreVan.Grids.Storage.Grid3.Common.ParameterDictionary"/>.</param>
        /// <returns>The <see cref="CommandExecutionType"/> for the command.</returns>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        /// <summary>
        /// Gets the symbols associated with the specified language that are integral to the correct execution of this command definition.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>A <c>IEnumerable&lt;<see cref="Symbols.LibrarySymbol"/>&gt;</c> instance, that may or may not contain any elements, but will never be <b>null</b>.</returns>
        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "folder_recording.wmf";
        }

        private CategoryCommandDefinition()
        {
        }
    }
}
