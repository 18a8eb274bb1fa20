/*
 * Defines the command that changes the private (audio feedback) voice. It builds on
 * ChangeVoiceCommandDefinitionBase, setting its own ID, category, texts and symbol set.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.SpeechPrivate
{
    public class ChangePrivateVoiceCommandDefinition : SyreVan.Grids.Storage.PlugIns.Speech.ChangeVoiceCommandDefinitionBase
    {
        private static ChangePrivateVoiceCommandDefinition _instance;
        /// <summary>
        /// Created on first access and cached; the private constructor prevents other instances.
        /// </summary>
        public static ChangePrivateVoiceCommandDefinition Instance => _instance ?? (_instance = new ChangePrivateVoiceCommandDefinition());

        /// <summary>
        /// The ID string says 'ChangeAuditoryVoice' and does not follow the class name, so search
        /// for this string when tracing where it is used.
        /// </summary>
        public override string ID => "Speech.ChangeAuditoryVoice";

        /// <summary>
        /// Filed under the private voice category, not the public one that the Speech folder
        /// commands use.
        /// </summary>
        public override CommandCategory Category => CommandCategories.SpeechPrivateVoice;

        public override string DisplayName => StringTranslator.T("Change voice", "Speech");

        /// <summary>
        /// The short description reuses the full description text.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Change the audio feedback voice.", "Speech");

        /// <summary>
        /// Sealed: a headphones symbol followed by contact and contact_2 through contact_8, nine
        /// references in all.
        /// </summary>
        protected sealed override System.Collections.Generic.IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "headphones.wmf";
            yield return "contact.wmf";
            yield return "contact_2.wmf";
            yield return "contact_3.wmf";
            yield return "contact_4.wmf";
            yield return "contact_5.wmf";
            yield return "contact_6.wmf";
            yield return "contact_7.wmf";
            yield return "contact_8.wmf";
        }

        private ChangePrivateVoiceCommandDefinition()
        {
        }
    }
}
