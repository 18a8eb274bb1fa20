/*
 * Defines the command that checks for and installs Grid updates, reached through one shared
 * instance created on first read. Its display texts are fixed literals rather than
 * StringTranslator lookups. It declares no parameters and executes as non-blocking
 * single-activation.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    using System.Collections.Generic;
    using System.Linq;
    using Grids.Storage.Grid3.Common;

    public class UpdateCommandDefinition : CommandDefinition
    {
        private static UpdateCommandDefinition _instance;

        public static UpdateCommandDefinition Instance => _instance ?? (_instance = new UpdateCommandDefinition());

        public override string ID => "Settings.Update";

        public override string DisplayName => "Update Grid";

        public override string DisplayShortDescription => "Checks for and installs Grid updates.";

        public override string DisplayDescription => "Checks for Grid updates and allows the user to install them.";

        public override CommandCategory Category => CommandCategories.Grid3;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters ) =>
            CommandExecutionType.SynchronousSingleActivationNonBlocking;

        /// <summary>
        /// Sealed and empty, so no subclass can add parameters, and callers get a sequence with no
        /// items rather than null.
        /// </summary>
        public override sealed IEnumerable<ParameterDefinition> ParameterDefinitions =>
            Enumerable.Empty<ParameterDefinition>();

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "refresh.wmf";
        }

        private UpdateCommandDefinition() {}
    }
}
