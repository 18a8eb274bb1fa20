/*
 * Defines the 'Set volume' command for the public voice on top of SetValueOptionCommandDefinition.
 * It is the command that the volume live cell returns from Commands.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class SpeechPublicVolumeCommandDefinition : SetValueOptionCommandDefinition
    {
        private static SpeechPublicVolumeCommandDefinition _instance;
        /// <summary>
        /// Created on first access and cached in _instance.
        /// </summary>
        public static SpeechPublicVolumeCommandDefinition Instance => _instance ?? (_instance = new SpeechPublicVolumeCommandDefinition());

        public override string ID => "Speech.SpeechVolume";

        public override CommandCategory Category => CommandCategories.SpeechPublicVoice;

        /// <summary>
        /// SortIndex 7 comes right after the volume live cell's sort order of 6.
        /// </summary>
        public override int SortIndex => 7;

        public override string DisplayName => StringTranslator.T("Set volume", "Speech");

        public override string DisplayShortDescription => StringTranslator.T("Set the speaking voice volume.", "Speech");

        /// <summary>
        /// The base class's option description is appended to the translated sentence.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Set the speaking voice volume in one of several ways.", "Speech") + GetOptionDisplayDescription();

        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when using the selected volume.", "Speech");

        /// <summary>
        /// Execution type is the same for every parameter set.
        /// </summary>
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) => CommandExecutionType.SynchronousSingleActivationNonBlocking;

        /// <summary>
        /// Sealed: three speaker levels plus speaker_plus and speaker_minus, five symbols in all.
        /// </summary>
        protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speaker_3.wmf";
            yield return "speaker_2.wmf";
            yield return "speaker_1.wmf";
            yield return "speaker_plus.wmf";
            yield return "speaker_minus.wmf";
        }

        private SpeechPublicVolumeCommandDefinition()
        {
        }
    }
}
