/*
 * Defines the command that shuts down Windows, with translated name and description, one symbol,
 * and the computer power category, which is sealed here. It is not valid as a grid command and
 * executes as blocking single-activation. Only one instance is made, on the first read of
 * Instance, and the private constructor prevents others.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    using System.Collections.Generic;
    using Grids.Storage.Services;
    using Grid3.Common;
    using Services;
    using Translation;

    public class ShutDownCommandDefinition : CommandDefinition
    {
        private static ShutDownCommandDefinition _instance;

        public static ShutDownCommandDefinition Instance => _instance ?? (_instance = new ShutDownCommandDefinition());

        public override string ID => "Settings.ShutDown";

        public override string DisplayName => StringTranslator.T("Turn off computer", "Settings");

        /// <summary>
        /// The short and full descriptions are the same translated sentence.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Shut down Windows.", "Settings");

        public override sealed CommandCategory Category => CommandCategories.ComputerControlPower;

        public override bool IsValidGridCommand => false;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "shutdown.wmf";
        }

        private ShutDownCommandDefinition() {}
    }
}
