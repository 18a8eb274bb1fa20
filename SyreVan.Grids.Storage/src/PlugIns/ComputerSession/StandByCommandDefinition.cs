/*
 * Defines the command that puts the computer into standby, sharing the sealed power category with
 * shutdown and screen off. It is flagged as not valid as a grid command, executes as blocking
 * single-activation and references one symbol. Instance creates the only object on its first read
 * and returns that object from then on.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerSession
{
    using System.Collections.Generic;
    using Grids.Storage.Services;
    using Grid3.Common;
    using Services;
    using Translation;

    public class StandByCommandDefinition : CommandDefinition
    {
        private static StandByCommandDefinition _instance;

        public static StandByCommandDefinition Instance => _instance ?? (_instance = new StandByCommandDefinition());

        public override string ID => "Settings.Sleep";

        public override string DisplayName => StringTranslator.T("Standby computer", "Settings");

        /// <summary>
        /// The short description reuses the full one, so both show the same translated sentence.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Put the computer into standby.", "Settings");

        public override sealed CommandCategory Category => CommandCategories.ComputerControlPower;

        public override bool IsValidGridCommand => false;

        public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }

        protected override sealed IEnumerable<string> GetSymbolReferences( string language )
        {
            yield return "standby.wmf";
        }

        private StandByCommandDefinition() {}
    }
}
