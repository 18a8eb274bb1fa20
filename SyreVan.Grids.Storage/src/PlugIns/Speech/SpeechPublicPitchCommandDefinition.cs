/*
 * Defines the 'Set pitch' command for the public voice. Option handling comes from
 * SetValueOptionCommandDefinition, and this class adds the ID, texts, category, execution type and
 * symbols.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class SpeechPublicPitchCommandDefinition : SetValueOptionCommandDefinition
    {
        private static SpeechPublicPitchCommandDefinition _instance;
        /// <summary>
        /// Created lazily on first read of Instance and reused afterwards.
        /// </summary>
        public static SpeechPublicPitchCommandDefinition Instance => _instance ?? (_instance = new SpeechPublicPitchCommandDefinition());

        public override string ID => "Speech.SpeechPitch";

        public override string DisplayName => StringTranslator.T("Set pitch", "Speech");

        public override string DisplayShortDescription => StringTranslator.T("Set the speaking voice pitch.", "Speech");

        /// <summary>
        /// The full description is the translated sentence followed by the base class's option text
        /// from GetOptionDisplayDescription.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Set the speaking voice pitch in one of several ways.", "Speech") + GetOptionDisplayDescription();

        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when using the selected pitch.", "Speech");

        public override int SortIndex => 21;

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// Returns the same execution type whatever the parameters are; the argument is never read.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

        /// <summary>
        /// Meter, add and subtract symbols, the same three that the speed command lists.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "meter_1.wmf";
            yield return "add.wmf";
            yield return "subtract.wmf";
        }

        private SpeechPublicPitchCommandDefinition()
        {
        }
    }
}
