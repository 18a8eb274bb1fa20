/*
 * Declares a parameterless command in the prediction auto content category that displays suggested
 * phrases, as a lazily created single instance with one add symbol. It is invalid as a switch
 * command and runs synchronously, single-activation and non-blocking.
 */
namespace SyreVan.Grids.Storage.PlugIns.Prediction
{
    using System.Collections.Generic;
    using Grid3.Common;
    using Translation;

    public class GenerateSpinnakerSuggestionsCommandDefinition : CommandDefinition
    {
        private GenerateSpinnakerSuggestionsCommandDefinition()
        {

        }

        private static GenerateSpinnakerSuggestionsCommandDefinition _instance;
        public static GenerateSpinnakerSuggestionsCommandDefinition Instance => _instance ?? (_instance = new GenerateSpinnakerSuggestionsCommandDefinition());

        /// <summary>
        /// The ID has no "Prediction." prefix, so this exact string is what identifies the command.
        /// </summary>
        public override string ID => "GenerateSpinnakerSuggestions";
        public override string DisplayName => StringTranslator.T("Generate Spinnaker Suggestions", "Prediction");
        public override string DisplayShortDescription => StringTranslator.T("Feature in development: Display AI-suggested phrases.", "Prediction");
        public override string DisplayDescription => DisplayShortDescription;
        public override CommandCategory Category => CommandCategories.AutoContentPrediction;
        public override bool IsValidSwitchCommand => false;
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
        }
        /// <summary>
        /// The execution type is constant and the parameters are ignored.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;
    }
}
