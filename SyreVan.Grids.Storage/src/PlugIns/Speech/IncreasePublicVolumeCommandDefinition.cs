/*
 * Describes a volume-raising speech command that is marked obsolete and hidden from the browser.
 * It supplies its ID, translated texts, the SpeechPublicVoice category, sort index, auto-repeat
 * flag, asynchronous execution type and three symbol names. It carries no execution logic of its
 * own.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    /// <summary>
    /// The false flag makes remaining references a build warning, so code that names this type
    /// keeps building.
    /// </summary>
    [Obsolete("Replaced by SpeechPublicVolumeCommandDefinition", false)]
    public class IncreasePublicVolumeCommandDefinition : CommandDefinition
	{
        private static IncreasePublicVolumeCommandDefinition _instance;

        public override bool IsDisplayedInBrowser
        {
            get
            {
                // Not shown in the browser, though Instance still hands out the definition.
                return false;
            }
        }

        public static IncreasePublicVolumeCommandDefinition Instance
        {
            get
            {
                // The first read constructs the object and subsequent reads reuse it; the private
                // constructor blocks other instances.
                return _instance ?? (_instance = new IncreasePublicVolumeCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "Speech.SpeechVolumeUp";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Louder", "Speech");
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
                return StringTranslator.T("Increase the speaking voice volume by 10%.", "Speech");
            }
        }

        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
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
                // Same value as ChangePublicVoiceCommandDefinition in the same category, and one
                // below DecreasePublicVolumeCommandDefinition at 4.
                return 3;
            }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Yields three names in this order; the language argument is not read, so the list
            // never varies by language.
            yield return "speaker_plus.wmf";
            yield return "add.wmf";
            yield return "lion.wmf";
        }

        private IncreasePublicVolumeCommandDefinition()
        {
        }
	}
}
