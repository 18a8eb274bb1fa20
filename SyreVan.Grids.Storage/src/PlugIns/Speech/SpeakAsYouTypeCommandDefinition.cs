/*
 * Describes the single toggle command that turns speak-as-you-type on or off, built on
 * ToggleCommandDefinition. It supplies the ID, the SpeechPublicVoice category, sort index,
 * translated texts including an indicator text tied to the disabled state, one symbol, and
 * asynchronous execution.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class SpeakAsYouTypeCommandDefinition : ToggleCommandDefinition
	{
        private static SpeakAsYouTypeCommandDefinition _instance;

        public static SpeakAsYouTypeCommandDefinition Instance
        {
            get
            {
                // Created on first access and shared afterwards; the private constructor leaves
                // Instance as the only way in.
                return _instance ?? (_instance = new SpeakAsYouTypeCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeakAsYouType";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Set Speak as you type", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                // Reuses the full description, so both texts stay the same.
                return this.DisplayDescription;
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Set whether speak as you type is enabled.", "Speech");
            }
        }

        public override string DisplayIndicatorDescription
        {
            get
            {
                // The indicator is tied to the disabled state, while
                // MutePublicVolumeCommandDefinition ties its indicator to the muted state.
                return StringTranslator.T("Change colour when disabled.", "Speech");
            }
        }

        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.SpeechPublicVoice;
            }
        }

        public override int SortIndex
        {
            get
            {
                return 10;
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Always asynchronous, whatever the parameters.
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speak_as_you_type.wmf";
        }

        private SpeakAsYouTypeCommandDefinition()
        {
        }
	}
}
