/*
 * Keeps an obsolete, browser-hidden command definition that sets the speaking voice volume. The
 * integer volume parameter, its accessors and the synchronous non-blocking execution type come
 * from SetVolumeCommandDefinitionBase. This class adds the ID, category, sort index, texts and
 * symbols.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>
    /// Marked obsolete with false, so code that still names this type gets a build warning but
    /// compiles.
    /// </summary>
    [Obsolete("Replaced by SpeechPublicVolumeCommandDefinition", false)]
    public class SetPublicVolumeCommandDefinition : SetVolumeCommandDefinitionBase
	{
        private static SetPublicVolumeCommandDefinition _instance;
        public static SetPublicVolumeCommandDefinition Instance
        {
            get
            {
                // The first read constructs the object and later reads return it; the private
                // constructor blocks any other instance.
                return _instance ?? (_instance = new SetPublicVolumeCommandDefinition());
            }
        }

        public override bool IsDisplayedInBrowser
        {
            get
            {
                return false;
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeechSetVolume";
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
                return 2;
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Set volume", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                return this.DisplayDescription;
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Set the speaking voice volume.", "Speech");
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Five symbol names yielded in this order; the language argument is not read.
            yield return "speaker_3.wmf";
            yield return "speaker_2.wmf";
            yield return "speaker_1.wmf";
            yield return "speaker_0.wmf";
            yield return "speaker.wmf";
        }

        private SetPublicVolumeCommandDefinition()
        {
        }
	}
}
