/*
 * Defines the old 'Lower' private-pitch command. It is marked obsolete and hidden from the command
 * browser, but it still declares its ID, category, texts, execution type and symbols.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.SpeechPrivate
{
    [System.Obsolete("Replaced by PrivatePitchCommandDefinition")]
    public class DecreasePrivatePitchCommandDefinition : CommandDefinition
    {
        private static DecreasePrivatePitchCommandDefinition _instance;
        /// <summary>
        /// Returning false keeps this command out of the browser listing.
        /// </summary>
        public override bool IsDisplayedInBrowser => false;

        /// <summary>
        /// Created on first access and cached in _instance.
        /// </summary>
        public static DecreasePrivatePitchCommandDefinition Instance => _instance ?? (_instance = new DecreasePrivatePitchCommandDefinition());

        public override string ID => "Speech.AuditoryPitchDown";

        public override string DisplayName => StringTranslator.T("Lower", "Speech");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Decrease the audio feedback pitch by 10%.", "Speech");

        /// <summary>
        /// Flagged as a valid auto-repeat command; no other definition in these files overrides
        /// this property.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        public override CommandCategory Category => CommandCategories.SpeechPrivateVoice;

        /// <summary>
        /// SortIndex 22 sits right after the public pitch command's SortIndex of 21.
        /// </summary>
        public override int SortIndex => 22;

        /// <summary>
        /// Always asynchronous, whatever the parameters are.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.Asynchronous;

        /// <summary>
        /// Sealed: subtract and elephant symbols.
        /// </summary>
        protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "elephant.wmf";
        }

        private DecreasePrivatePitchCommandDefinition()
        {
        }
    }
}
