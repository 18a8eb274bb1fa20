/*
 * Describes the single mute command for the speaking voice as a toggle built on
 * ToggleCommandDefinition. Besides its ID, category, sort index and one symbol, it supplies the on
 * and off option texts and an indicator text. It reports asynchronous execution.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class MutePublicVolumeCommandDefinition : ToggleCommandDefinition
	{
        private static MutePublicVolumeCommandDefinition _instance;
        public static MutePublicVolumeCommandDefinition Instance
        {
            get
            {
                // Created on first read and returned unchanged afterwards; the private constructor
                // leaves Instance as the only source.
                return _instance ?? (_instance = new MutePublicVolumeCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeechMute";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Mute", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                // Returns the full description, so the two texts always match.
                return this.DisplayDescription;
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Mute speaking voice.", "Speech");
            }
        }

        public override string DisplayIndicatorDescription
        {
            get
            {
                // Text describing the indicator option, which is tied to the muted state.
                return StringTranslator.T("Change colour when muted.", "Speech");
            }
        }

        public override string OnOptionText
        {
            get
            {
                // Labels for the toggle's two states; like the other texts here, each is
                // translated again on every read rather than stored.
                return StringTranslator.T("Mute on", "Speech");
            }
        }

        public override string OffOptionText
        {
            get
            {
                return StringTranslator.T("Mute off", "Speech");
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
                return 8;
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Ignores the parameters and always reports asynchronous execution.
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "speaker_mute.wmf";
        }

        private MutePublicVolumeCommandDefinition()
        {
        }
	}
}
