/*
 * Defines the 'Set speed' command for the public voice on top of SetValueOptionCommandDefinition,
 * supplying only the ID, texts, category, execution type and symbol list.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class SpeechPublicSpeedCommandDefinition : SetValueOptionCommandDefinition
    {
        private static SpeechPublicSpeedCommandDefinition _instance;
        /// <summary>
        /// Created lazily on first read of Instance and reused afterwards.
        /// </summary>
        public static SpeechPublicSpeedCommandDefinition Instance => _instance ?? (_instance = new SpeechPublicSpeedCommandDefinition());

        public override string ID => "Speech.SpeechSpeed";

        public override string DisplayName => StringTranslator.T("Set speed", "Speech");

        public override string DisplayShortDescription => StringTranslator.T("Set the speaking voice speed.", "Speech");

        /// <summary>
        /// Combines the translated sentence with the option text from the base class.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Set the speaking voice speed in one of several ways.", "Speech") + GetOptionDisplayDescription();

        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when using the selected speed.", "Speech");

        /// <summary>
        /// SortIndex 11 matches the speed live cell's sort order.
        /// </summary>
        public override int SortIndex => 11;

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Execution type is fixed; the parameters aren't examined.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

        /// <summary>
        /// Not sealed, unlike the volume command's override, so a subclass could change these
        /// symbols.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "meter_1.wmf";
            yield return "add.wmf";
            yield return "subtract.wmf";
        }

        private SpeechPublicSpeedCommandDefinition()
        {
        }
    }
}
