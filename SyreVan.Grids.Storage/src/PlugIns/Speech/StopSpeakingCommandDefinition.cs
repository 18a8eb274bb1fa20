/*
 * Defines the 'Stop speaking' command as a singleton, with its ID, texts, category, symbol and an
 * asynchronous execution type.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class StopSpeakingCommandDefinition : CommandDefinition
    {
        private static StopSpeakingCommandDefinition _instance;
        /// <summary>
        /// Created on first read of Instance and reused afterwards.
        /// </summary>
        public static StopSpeakingCommandDefinition Instance => _instance ?? (_instance = new StopSpeakingCommandDefinition());

        public override string ID => "Speech.Stop";

        public override string DisplayName => StringTranslator.T("Stop speaking", "Speech");

        /// <summary>
        /// The short text reuses the full description, so both read 'Stop speaking.'.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Stop speaking.", "Speech");

        /// <summary>
        /// Filed under WorkspaceActions, not under the speech voice categories the other speech
        /// commands here use.
        /// </summary>
        public override CommandCategory Category => CommandCategories.WorkspaceActions;

        public override int SortIndex => 3;

        protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speak_stop.wmf";
        }

        private StopSpeakingCommandDefinition()
        {
        }

        /// <summary>
        /// Always asynchronous, unlike the set-value speech commands, which return
        /// SynchronousSingleActivationNonBlocking.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.Asynchronous;
    }
}
