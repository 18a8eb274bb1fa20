/*
 * Defines the single shared command definition for changing the speaking voice. It fills in the
 * ID, category, translated texts, sort position and symbol list. The voice parameter, its
 * accessors and the asynchronous execution type come from ChangeVoiceCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class ChangePublicVoiceCommandDefinition : ChangeVoiceCommandDefinitionBase
	{
        private static ChangePublicVoiceCommandDefinition _instance;
        public static ChangePublicVoiceCommandDefinition Instance
        {
            get
            {
                // Creates the instance on first read and returns the same object afterwards. The
                // private constructor leaves this property as the only way to obtain one.
                return _instance ?? (_instance = new ChangePublicVoiceCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.ChangeSpeechVoice";
            }
        }

        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.SpeechPublicVoice;
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Change voice", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                // Reuses the full description, so editing that text changes both.
                return this.DisplayDescription;
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Change the speaking voice.", "Speech");
            }
        }

        public override int SortIndex
        {
            get
            {
                return 3;
            }
        }
        /// <summary>
        /// Yields the file names lazily in this fixed order. The language argument is not read, so
        /// every language gets the same nine names. Sealing stops subclasses from replacing the
        /// list.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "contact_6.wmf";
            yield return "speaker.wmf";
            yield return "contact.wmf";
            yield return "contact_2.wmf";
            yield return "contact_3.wmf";
            yield return "contact_4.wmf";
            yield return "contact_5.wmf";
            yield return "contact_7.wmf";
            yield return "contact_8.wmf";
        }

        private ChangePublicVoiceCommandDefinition()
        {
        }
	}
}
