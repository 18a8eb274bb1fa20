/*
 * Defines the 'Speak now' command, which takes one string parameter holding the text to speak.
 * Static GetText and SetText read and write that parameter through the same key, so callers never
 * handle the key string themselves.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class SpeakNowCommandDefinition : SpeakNowCommandDefinitionBase
    {
        private static SpeakNowCommandDefinition _instance;
        /// <summary>
        /// Created on first access and cached; the private constructor prevents other instances.
        /// </summary>
        public static SpeakNowCommandDefinition Instance => _instance ?? (_instance = new SpeakNowCommandDefinition());

        public override string ID => "Speech.SpeakNow";

        public override string DisplayName => StringTranslator.T("Speak now", "Speech");

        public override string DisplayShortDescription => StringTranslator.T("Speak some text.", "Speech");

        public override string DisplayDescription => StringTranslator.T("Speak some text. This command does not add to the sentence; it just speaks the text aloud.", "Speech");

        public override int SortIndex => 2;

        /// <summary>
        /// The one key shared by the parameter declaration, GetText and SetText.
        /// </summary>
        private const string TextParameterKey = "text";

        /// <summary>
        /// Casts the stored Value to string: a null value gives null, and any non-string value
        /// throws InvalidCastException.
        /// </summary>
        public static string GetText(ParameterDictionary parameters) => (string)parameters[TextParameterKey].Value;

        /// <summary>
        /// Writes into the existing parameter entry under the same key.
        /// </summary>
        public static void SetText(ParameterDictionary parameters, string value) => parameters[TextParameterKey].Value = value;

        public sealed override System.Collections.Generic.IEnumerable<ParameterDefinition> AdditionalParameterDefinitions
        {
            get
            {
                // Declares the 'text' parameter with an empty-string default, so a new command
                // starts with no text.
                yield return new StringParameterDefinition(TextParameterKey, string.Empty);
            }
        }

        /// <summary>
        /// Sealed, so subclasses can't change the single speak-sentence symbol.
        /// </summary>
        protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speak_sentence.wmf";
        }

        private SpeakNowCommandDefinition()
        {
        }
    }
}
