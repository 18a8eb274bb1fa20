using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.MessageBanking.AutoContentCells;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MessageBanking
{
    /// <summary>
    /// Defines the 'Record' command.
    /// </summary>
    public class RecordCommandDefinition : CommandDefinition
    {
        public const int TimeoutInSeconds = 60;

        private static RecordCommandDefinition? _instance;

        /// <summary>
        /// Gets the command definition singleton.
        /// </summary>
        public static RecordCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new RecordCommandDefinition());
            }
        }

        /// <summary>
        /// Gets the string ID for the command.
        /// </summary>
        public override string ID
        {
            get
            {
                return "MessageBanking.Record";
            }
        }

        /// <summary>
        /// Gets a user visible name for the command.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Record message".T("Message Banking");
            }
        }

        /// <summary>
        /// Gets a short but descriptive string that describes the command in more detail.
        /// </summary>
        public override string DisplayShortDescription
        {
            get
            {
                return "Record the text in the writing area to your message bank using your microphone.".T("Message Banking");
            }
        }

        /// <summary>
        /// Gets an describing this command definition.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return this.DisplayShortDescription + Environment.NewLine + string.Format(StringTranslator.T("Recording starts immediately and continues until you activate again, or for {0} seconds maximum.", "Message Banking"), TimeoutInSeconds);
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
        /// Gets the current requirement for the command.
        /// </summary>
        public override CommandRequirement Requirement
        {
            get
            {
                return CommandRequirement.WritingGrid;
            }
        }

        /// <summary>
        /// Gets the type of execution for this command based on the specified parameters.
        /// </summary>
        /// <param name="parameters">A <see cref="SyreVan.Grids.Storage.Grid3.Common.ParameterDictionary"/>.</param>
        /// <returns>The <see cref="CommandExecutionType"/> for the command.</returns>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousProlongedActivation;
        }

        /// <summary>
        /// Gets the symbols associated with the specified language that are integral to the correct execution of this command definition.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>A <c>IEnumerable&lt;<see cref="Symbols.LibrarySymbol"/>&gt;</c> instance, that may or may not contain any elements, but will never be <b>null</b>.</returns>
        protected override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "recording.wmf";
        }

        private RecordCommandDefinition() 
        {
        }
    }
}
